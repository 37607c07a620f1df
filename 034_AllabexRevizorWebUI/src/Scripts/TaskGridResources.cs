using System.Web.UI;

// The task grid's client script, served through WebResource.axd (TaskGridControl.GetJavaScript).
[assembly: WebResource("Allabex.Revizor.Web.UI.Scripts.taskgrid.js", "text/javascript")]
