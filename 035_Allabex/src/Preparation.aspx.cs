/*
 * Runs the preparation tab of a revision being edited: the list of audit programs, the people
 * responsible for each program, and a grid of preparation tasks. The page and all its Ajax methods
 * first call the inherited GetData, then work through m_dataSet and UpdController. Page_Load
 * configures the dictionary picker, the task grid and the person checklist, and changes the layout
 * depending on UpdController.IsRProg. The Ajax methods let client script filter the program
 * dictionary, replace the revision's program links, read and save the per-program responsible
 * persons, and call controller operations. After any change they store m_dataSet back in session
 * under Link. Errors are mostly returned as a message string rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using System.IO;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Web.UI;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.DomainControllers;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using AjaxPro;
using Allabex.Revizor.Web.UI.Scipts;

[AjaxNamespace("Module_Reviz_preparation")]
public partial class Module_Reviz_preparation : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SRTEMA;
    protected global::System.Web.UI.WebControls.Button Questions;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgProg;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.CheckBoxList lbRevizorsProg;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel WARP_lbRevizorsProg;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl MySplitter;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow Regions;
    protected global::Allabex.Revizor.Web.UI.Controls.TaskGridControl gridPrepare;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel WARP_gridPrepare;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow Documents;
    protected global::System.Web.UI.HtmlControls.HtmlTable tblPreparation;
    protected global::System.Web.UI.HtmlControls.HtmlForm Preparation;

    /// <summary>
    /// View state is kept in session, not in the page, through a new SessionPageStatePersister on
    /// each access.
    /// </summary>
    protected override System.Web.UI.PageStatePersister PageStatePersister
    {
        get
        {
            return new SessionPageStatePersister(this);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:Init"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnInit(EventArgs e)
    {
        // The grid handlers must be attached before base.OnInit, so they are in place when the
        // grid raises its layout and data source events.
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// Initializes the component.
    /// </summary>
    private void InitializeComponent()
    {
        uwgProg.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(uwgProg_InitializeLayout);        
        uwgProg.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwgProg_InitializeDataSource);
    }


    protected override void OnLoadComplete(EventArgs e)
    {
        base.OnLoadComplete(e);
        //проверка на выбранную строку в гриде программ
        if ((uwgProg.DisplayLayout.SelectedRows.Count == 0) && (uwgProg.Rows.Count > 0))
        {
            uwgProg.DisplayLayout.SelectedRows.Add(uwgProg.Rows[0]);
            uwgProg.DisplayLayout.ActiveRow = uwgProg.Rows[0];
        }
    }

    /// <summary>
    /// Page_s the load.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    [JavaScriptLoad(ScriptsAllKey.All_scrips_webtoolbars,
                    ScriptsAllKey.Grid_general_library,
                    ScriptsAllKey.Ext_grid_library,
                    ScriptsAllKey.wwa_sh_da,
                    ScriptsAllKey.da_wwa,
                    ScriptsAllKey.All_scripts_Revizor,
                    ScriptsAllKey.Library_GridFunction)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Reviz_preparation));
        ClientScriptManager ClientScript = this.Page.ClientScript;
        Type cstype = this.GetType();
        if (!ClientScript.IsClientScriptIncludeRegistered(cstype, "DictionaryControl"))
            ClientScript.RegisterClientScriptInclude(cstype, "DictionaryControl", ResolveClientUrl("~/scripts/Dictionary.js"));
        Scripts.RegisterAllScripts(this);
        Link = Request.QueryString["Link"];
        // GetData needs Link to be set first. When it leaves m_dataSet null, the page renders
        // without configuring any of the controls below.
        GetData();
        if (m_dataSet == null)
            return;
        DictionaryControl_SRTEMA.ClientOnAfterClick = "RTema_AfterChanged();";
        // The theme picker is bound to the S_RTEMA field of the current revision row.
        // RTema_AfterChanged runs on the client after each pick.
        DictionaryControl_SRTEMA.DataSource = UpdController.Row;
        DictionaryControl_SRTEMA.DataSourceFieldLinks = "S_RTEMA";
        DictionaryControl_SRTEMA.Code = DictionaryControllerBase.DICTIONARY_SRTEMA;
        DictionaryControl_SRTEMA.DataBind();
        FillProgPersonValueList();
        // The task grid shows only the STaskPrepare task type, with the access rules and work data
        // taken from the controller.
        gridPrepare.Configure(new List<int> {STASKUpdController.STaskPrepare},  UpdController.DLC,  UpdController.PrepareTaskGridAccess, UpdController.SWork);
        Questions.Attributes["ClientOnBeforeClick"] = "BtnQuestionsOnBefore()";
        Questions.Attributes["ClientOnAfterClick"] = "BtnQuestionsOnAfter()";
        Questions.Attributes["SelectedState"] = "MultiSelect";
        // Opens the SRPROG dictionary with a callback form. A non-null result is passed straight
        // to BtnQuestionsOnAfter.
        Questions.Attributes["ClientOnClick"] = string.Format("var ret=SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnQuestionsOnAfter(ret)", DictionaryControllerBase.DICTIONARY_SRPROG, Questions.ClientID);
        // This replaces the ClientOnAfterClick value set a few lines above, so only an empty value
        // is rendered.
        Questions.Attributes["ClientOnAfterClick"] = "";
        Questions.Attributes["onclick"] = String.Format("return NewEventBtnClick({0})", Questions.ClientID);

        // если программа не ред., то растягиваем на весь экран
        if (!UpdController.IsRProg)
        {
            // Without program editing, the splitter and program area are hidden and the task grid
            // takes the full 800 px height.
            MySplitter.Style.Add("display","none");
            Documents.Style.Add("height", "800px");
            Documents.Style.Add("width", "100%");
            gridPrepare.Height = Unit.Pixel(800);
        }
        else
        {
            // With program editing, the height is split: 400 px for the program area and 400 px
            // for the task grid.
            MySplitter.Style.Add("height", "400px");
            Regions.Style.Add("height", "400px");
            Regions.Style.Add("width", "100%");
            Documents.Style.Add("height", "400px");
            Documents.Style.Add("width", "100%");
            gridPrepare.Height = Unit.Pixel(400);
        }
    }
         

    #region Руководитель программы
    /// <summary>
    /// Fills the prog person value list.
    /// </summary>
    private void FillProgPersonValueList()
    {
        // The checklist is filled only when programs are editable, which matches the hidden
        // program area in the other mode.
        if (!UpdController.IsRProg)
            return;

        //очистим список
        lbRevizorsProg.Items.Clear();

        //наполним значениями из справочника
        DataRow[] rows = UpdController.Row.GetChildRows("T_REVIZ_SPERSON");
        foreach (DataRow r in rows)
        {
            // Child rows marked Deleted are skipped. They still appear in GetChildRows until the
            // changes are accepted, and reading their fields would throw.
            if (r.RowState != DataRowState.Deleted)
            {
                // Each item shows the person's display text from the person list controller,
                // looked up by primary key, and carries the S_PERSON key as its value.
                lbRevizorsProg.Items.Add(new ListItem(UpdController.SPLC.GetVisibleValue(UpdController.SPLC.Data.DataSet.Tables[0].Rows.Find(r["S_PERSON"])),
                                                                    r["S_PERSON"].ToString()));
            }
        }
        CheckRevizorsProg();

    }

    private void CheckRevizorsProg()
    {
        if (!UpdController.IsRProg)
            return;

        //проставка чекбоксов с ответственными за программу
        foreach (ListItem item in lbRevizorsProg.Items)
        {
            if (m_dataSet.Tables[UpdControllerBase.T_REVIZ_SRPROG].Rows.Count > 0)
            {
                // Only the first program row is checked. Example: program LINK 12 and item value
                // 34 give "T_REVIZ_SRPROG = 12 and S_PERSON = 34", and any matching PROGPERSON row
                // ticks the box. With no program rows, the boxes keep their current state.
                item.Selected = UpdController.DSEdit.Tables["PROGPERSON"].Select(string.Format("T_REVIZ_SRPROG = {0} and S_PERSON = {1}",
                                                                                            m_dataSet.Tables[UpdControllerBase.T_REVIZ_SRPROG].Rows[0]["LINK"].ToString(), item.Value)).Length == 0 ? false : true;
            }
        }       
    }
    #endregion

    /// <summary>
    /// Информация по сертификату
    /// </summary>
    /// <param name="cell"></param>
    private void InfoCertif(UltraGridCell cell)
    { 
      StringBuilder str = new StringBuilder();

      DataRow[] rows = UpdController.Row.GetChildRows("CERTIF");
      foreach (DataRow r in rows)
      {
      }

      cell.Value = str.ToString();
    }

    private void uwgProg_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Sets localized captions, a dictionary column for S_RPROG, a drop-down for METHOD, and
        // column properties taken from the T_REVIZ_SRPROG table schema.
        GridUtils.LocalizeGrid((UltraWebGrid)sender);
        WebDictionaryManager.SetDictionaryColumn(uwgProg, "S_RPROG", null, false);
        WebDictionaryManager.SetDropDownColumn(uwgProg, "METHOD", false);

        GridUtilits.SetColumnProperties(UpdController.DSEdit.Tables["T_REVIZ_SRPROG"], uwgProg);
    }

    private void uwgProg_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The data source event can come before or outside Page_Load, so the data is loaded again
        // here. When it is null, the grid is left unbound.
        GetData();
        if (m_dataSet != null)
           uwgProg.DataSource = m_dataSet.Tables["T_REVIZ_SRPROG"];
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnQuestionsOnBefore(string ID, string _Grid_ID)
    {
        // This check is outside the try block, so an empty ID reaches the client as an exception,
        // not as a message string.
        if (string.IsNullOrEmpty(ID))
        {
            throw new ArgumentException("ID");
        }

        try
        {
            GetData();
            // The dictionary controller is expected in session under "{grid id}_{dictionary
            // code}_S_RPROG" in upper case. When it is absent, the cast yields null and the next
            // line's failure is returned as the message.
            DictionaryListController DictionaryCtrl = (DictionaryListController)Session[string.Format("{0}_{1}_{2}", _Grid_ID, DictionaryControllerBase.DICTIONARY_SRPROG, "S_RPROG").ToUpper()];

            //установка фильтра по Links
            DictionaryCtrl.Action = SelectListAction.OnReferenceSelect;
            List<int> links = new List<int>();
            foreach (DataRow r in UpdController.Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG) )
            {
                // The dictionary is limited to the programs already linked to the current revision
                // row.
                links.Add(int.Parse(r["S_RPROG"].ToString()));
            }
            DictionaryCtrl.Links = links;
            DictionaryCtrl.GetData();

            // The prepared controller is stored under the caller's ID, where the client-side
            // dictionary form can find it.
            Session[ID] = DictionaryCtrl;
            return string.Empty;
        }
        catch(Exception ex)
        {
            return ex.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnQuestionsOnAfter(string newlinks)
    {
        try
        {
            GetData();
            List<int> oldlinks = new List<int>();
            // Records the program links currently on the revision row, so DeleteAdd can compare
            // them with the chosen set.
            foreach (DataRow r in UpdController.Row.GetChildRows(T_REVIZ_SRPROG))
            {
                oldlinks.Add((int)r["S_RPROG"]);
            }

            List<int> newlinkslist = new List<int>();
            //замена связей в UpdController.Row
            foreach (string num in newlinks.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (num != string.Empty)
                {
                    try
                    {
                        // Entries that are not integers are dropped silently. Example: "3,,x,5"
                        // gives [3, 5], with the empty entry removed by the split option.
                        newlinkslist.Add(int.Parse(num));
                    }
                    catch (Exception) { }
                }
            }
            DeleteAdd(oldlinks, newlinkslist, UpdControllerBase.T_REVIZ_SRPROG, "S_RPROG");
            // The changed DataSet is stored back in session under the revision key, so later
            // requests see the new links.
            Session[Link] = m_dataSet;

            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }


    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string LoadCheckedInfo(string work_key)
    {
        StringBuilder sb = new StringBuilder();
        GetData();
        // The full person dictionary is loaded to turn S_PERSON keys into names. The using block
        // disposes the controller.
        using (ListController ctrl = (ListController)ListManager.Create(DictionaryControllerBase.DICTIONARY_SPERSON))
        {
            ctrl.Action = SelectListAction.OnSelect;
            ctrl.GetData();
            foreach (DataRow r in UpdController.DSEdit.Tables[T_REVIZ_SPERSON].Rows)
            {
                DataRow[] Rows = ctrl.Data.DataSet.Tables[0].Select("link =" + r["S_PERSON"]);
                if (Rows.Length > 0)
                {
                    // Appends "LastName FirstName Patronymic:True," or "...:False," for each
                    // person, depending on whether a PROGPERSON row links that person to program
                    // work_key. People missing from the dictionary are left out.
                    sb.AppendFormat("{1}:{0},",
                                    UpdController.DSEdit.Tables["PROGPERSON"].Select(string.Format("T_REVIZ_SRPROG = {0} and S_PERSON = {1}", work_key, Rows[0]["Link"])).Length == 0 ? false.ToString() : true.ToString(),
                                    string.Format("{0} {1} {2}", Rows[0]["LastName"].ToString(), Rows[0]["FirstName"].ToString(), Rows[0]["Patronymic"].ToString()));
                }
            }
        }
        return sb.ToString();
    }
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveCheckedInfo(string link_key, string param)
    {
        try
        {
            GetData();
            // Each entry is "full name:True" or "full name:False", separated by ';'. Removing
            // empty entries drops the trailing separator.
            foreach (string str in param.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) // убиватель последнего разделителя ;
            {
                int link = -1;
                // People are matched by name, not by key. The name is compared case-insensitively
                // with the trimmed "LastName FirstName Patronymic" of each revision person who is
                // not deleted.
                var name = str.Split(':')[0].Trim();
                using (ListController ctrl = (ListController)ListManager.Create(DictionaryControllerBase.DICTIONARY_SPERSON))
                {
                    ctrl.Action = SelectListAction.OnSelect;
                    ctrl.GetData();
                    foreach (DataRow r in UpdController.DSEdit.Tables[T_REVIZ_SPERSON].Rows)
                    {
                        if (r.RowState != DataRowState.Deleted)
                        {
                            DataRow[] Rows = ctrl.Data.DataSet.Tables[0].Select("link =" + r["S_PERSON"]);
                            if (Rows.Length > 0)
                            {
                                var fio = string.Format("{0} {1} {2}", Rows[0]["LastName"].ToString(), Rows[0]["FirstName"].ToString(), Rows[0]["Patronymic"].ToString()).Trim();
                                if (fio.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    link = int.Parse(r["S_PERSON"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
                // Link stays -1 when no name matches, and then the entry is ignored. For a match,
                // the controller sets or clears the person for program link_key.
                if (link > 0)
                    UpdController.CheckRevizorForProg(link, System.Convert.ToInt32(link_key), System.Convert.ToBoolean(str.Split(':')[1]));
            }
        }
        catch (Exception ex)
        {
            Loggers.Main.ErrorFormat("Error in SaveCheckedInfo {0}", ex);
            // Unlike the other Ajax methods, a failure is logged and rethrown, so the client sees
            // an exception rather than a message string.
            throw ex;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public bool GetAutoQuestion()
    {
        GetData();
        // Returns true only when the revision row has at least one linked program.
        if (UpdController.Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG).Length > 0)
            return true;
        else 
            return false;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetAutoQuestion()
    {
        try
        {
            GetData();

            // GetData is needed first so that UpdController refers to the current session data.
            UpdController.SetAutoProg();
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ChangeProgPeriod()
    {
        try
        {
            GetData();

            // As elsewhere, a failure is returned as its message, and an empty string means
            // success.
            UpdController.ChangeProgPeriod();
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }
}
