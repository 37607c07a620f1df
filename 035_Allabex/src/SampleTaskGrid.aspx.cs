/*
 * Shows a task grid for the prepare stage once the page's data has loaded, configured for update
 * access with a certificate column whose cell text is supplied by a callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Controls;
using Infragistics.WebUI.UltraWebGrid;

public partial class Plugins_SampleTaskGrid : IBasePageRevizEdit
{
    #region Properties
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion


    protected void Page_Load(object sender, EventArgs e)
    {
        // GetData is expected to fill m_dataSet, and if it stays null the page returns before the
        // grid is configured.
        base.GetData();
        if (m_dataSet == null)
            return;

        // Configures the grid with the prepare task id, the controller's DLC, update access, the
        // certificate control with empty commands, and InfoCertif as the cell callback.
        gridPrepare.Configure(new List<int> {STASKUpdController.STaskPrepare},
                                Controller.DLC,
                                ObjAccessMask.Update,
                                new Dictionary<int, TaskCommands>() {{(int)ControlId.CertificCtl, new TaskCommands(null, null, String.Empty) }},
                                InfoCertif,
                                new List<int>() { 986});

    }

    /// <summary>
    /// Invoked by the grid for a cell, it reads the current controller row's CERTIF child rows and
    /// writes the StringBuilder's text into that cell.
    /// </summary>
    private void InfoCertif(UltraGridCell cell)
    {
        var sb = new System.Text.StringBuilder();
        var results = ((RevizorDataController)Controller).Row.GetChildRows("CERTIF");
        cell.Value = sb.ToString();
    }
}
