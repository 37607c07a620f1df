using System.Web.UI;

// The scripts this assembly serves through WebResource.axd (Page.ClientScript.GetWebResourceUrl).
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.autocorr.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.doctype.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.dateperiod.js", "text/javascript")]
