using System.Web.UI;

// The footer bar's client script, served through WebResource.axd (NavigatorFooterToolBar.GetJavaScript).
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.footerbar.js", "text/javascript")]
