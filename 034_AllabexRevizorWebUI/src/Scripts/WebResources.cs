using System.Web.UI;

// The client scripts of the footer bar (NavigatorFooterToolBar.GetJavaScript) and of the grid cell's
// drop-down editor (DropDownEditor.GetJavaScript), served through WebResource.axd.
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.footerbar.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js", "text/javascript")]
