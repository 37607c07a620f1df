using System.Web.UI;

// The client scripts this assembly serves through WebResource.axd (Page.ClientScript.GetWebResourceUrl):
// the footer bar (NavigatorFooterToolBar), the grid cell's drop-down editor (DropDownEditor), the task
// grid (TaskGridControl), the auto-correspondent, document type, date period and sum-in-currency controls;
// the footer bar's button images, the dictionary field's button, the file button's arrow and the document
// control's wait image.
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.footerbar.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.taskgrid.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.autocorr.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.doctype.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.dateperiod.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.sumValControl.js", "text/javascript")]
[assembly: WebResource("Allabex.Revizor.Web.UI.begin.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.prev.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.next.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.end.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Controls.dict.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.Controls.Down.png", "image/png")]
[assembly: WebResource("Allabex.Revizor.Web.UI.loading.gif", "image/gif")]
