/*
 * Backs the page that edits the general data of one audit, held in a DataSet that GetData fills
 * and in Controller's single Row and DSEdit tables. Page_Load binds the header fields and
 * dictionary pickers to Row, and the two grids bind to the auditor and cost tables. Grid cell
 * edits and AJAX date setters write straight back into that data. Each picker button works as a
 * pair of AJAX calls. The Before call prepares a DictionaryListController in Session with the
 * current ids, and the After call parses the comma-separated ids chosen on the client and passes
 * old and new id lists to DeleteAdd. Session also holds view state, the list controllers under
 * grid-based keys, and the DataSet under the Link key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Infragistics.WebUI.UltraWebGrid;
using AjaxPro;
using System.Web.UI.WebControls;
using Allabex.Core.WebControls;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Core.Logging;


[AjaxNamespace("Module_Reviz_Common")]
public partial class Module_Reviz_Common : IBasePageRevizEdit
{

    #region Const
    /// <summary>
    /// Name of the auditors table, used both to bind uwgRevizor and to look up rows in DSEdit when
    /// a cell changes.
    /// </summary>
    private const string NameTableOfUwgRevizor = "T_REVIZ_SPERSON";
    /// <summary>
    /// Name of the cost table, used for uwgZatr binding and row lookup, and passed to DeleteAdd
    /// when the cost selection changes.
    /// </summary>
    private const string NameTableOfUwgZatr = "REVIZCOST";
    /// <summary>
    /// Casts the inherited UpdController on each access, so every use of Controller sees whatever
    /// UpdController currently holds.
    /// </summary>
    private RevizUpdController Controller { get { return (RevizUpdController)UpdController; } }
    /// <summary>
    /// Returns m_dataSet, which GetData fills; Page_Load treats a null value after GetData as an
    /// error.
    /// </summary>
    private DataSet ds { get { return m_dataSet; } }
    #endregion

    #region Override methods

    /// <summary>
    /// View state is kept in the session under a key with the page id instead of in the page. Two
    /// copies of this page open in one session (two audits) each keep their own slot.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // The session indexer returns null when nothing has been saved under this key yet, as on
        // the first request for a page id.
        return Session["Module_Reviz_Common_" + PageId];
    }
    /// <summary>
    /// Uses the same key that LoadPageStateFromPersistenceMedium reads.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add overwrites an existing entry with the same key, so each postback replaces
        // the previous view state rather than adding a new one.
        Session.Add("Module_Reviz_Common_" + PageId, viewState);
    }

    #endregion

    #region  Event

    /// <summary>
    /// Подгзрузка данных для таблицы сотрудников.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgRevizor_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // GetData is called here too, so ds is filled whenever the grid asks for data, without
        // relying on Page_Load having run first.
        GetData();
        uwgRevizor.DataSource = ds.Tables[NameTableOfUwgRevizor];
    }
    /// <summary>
    /// Подгзрузка данных для расходов на проверку.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgZatr_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // Same as for the auditors grid: GetData fills ds before the cost table is handed to the
        // grid.
        GetData();
        uwgZatr.DataSource = ds.Tables[NameTableOfUwgZatr];
    }

    /// <summary>
    /// Устанавливает свойства для таблицы сотрудников
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void uwgRevizor_InitializeLayout(object sender, LayoutEventArgs e)
    {
        uwgRevizor.DisplayLayout.AllowUpdateDefault = AllowUpdate.Yes;
        // Shows STATUS as a drop-down; uwgRevizor_UpdateCell accepts edits only from this column.
        WebDictionaryManager.SetDropDownColumn(uwgRevizor, "STATUS", false);
        Dictionary<string, object> ht = Controller.PersonWhereArgs;
        // Adds the S_PERSON values of every row already in the DSEdit auditors table under
        // InLinks. Dictionary.Add throws if the dictionary returned by PersonWhereArgs already has
        // that key.
        ht.Add("InLinks", DataUtils.GetLinks(((RevizorDataController)Controller).DSEdit.Tables[NameTableOfUwgRevizor].Select(), "S_PERSON"));
        WebDictionaryManager.SetDictionaryColumn(uwgRevizor, "S_PERSON", ht, true);
        // Column properties come from the DSEdit table, not from ds, which is the grid's data
        // source.
        GridUtilits.SetColumnProperties(((RevizorDataController)Controller).DSEdit.Tables[NameTableOfUwgRevizor], uwgRevizor);
    }
    /// <summary>
    /// Устанавливает свойства для таблицы расходов на проверку.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void uwgZatr_InitializeLayout(object sender, LayoutEventArgs e)
    {
        uwgZatr.DisplayLayout.AllowUpdateDefault = AllowUpdate.Yes;
        // The S_RNORM column gets no where-arguments, so no filter is applied to it.
        WebDictionaryManager.SetDictionaryColumn(uwgZatr, "S_RNORM", null, true);
        GridUtilits.SetColumnProperties(((RevizorDataController)Controller).DSEdit.Tables[NameTableOfUwgZatr], uwgZatr);
    }

    [JavaScriptLoad(ScriptsAllKey.Core, ScriptsAllKey.AjaxProRevizor, ScriptsAllKey.Dictionary,ScriptsAllKey.NeedMonitoring)]
    public void Page_Load(object sender, EventArgs e)
    {
        // Registers the page type with AjaxPro so the client can call the methods marked
        // AjaxMethod below.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Reviz_Common));
        // The include check keeps dictionary.js from being registered twice for this page type.
        if (!this.Page.ClientScript.IsClientScriptIncludeRegistered(this.GetType(), "DictionaryControl"))
        {
            this.Page.ClientScript.RegisterClientScriptInclude(this.GetType(),
            "DictionaryControl", ResolveClientUrl("~/scripts/dictionary.js"));
        }
        Scripts.RegisterAllScripts(Page);
        // Link from the query string is later used as the session key under which
        // BtnRevizorOnAfter stores ds.
        Link = Request.QueryString["Link"];
        GetData();
        if (ds == null)
        {
            throw new ArgumentException("DataSet is NULL");
        }
        Name.Value = ((RevizorDataController)Controller).Row["NUMBER"].ToString();
        DateTime dt;
        // TryParse leaves dt at DateTime.MinValue when DT is empty or unparsable, for example when
        // it holds DBNull, which gives an empty string. The four fields below use
        // Convert.ToDateTime instead, which throws FormatException on an empty string, so those
        // columns must hold dates.
        DateTime.TryParse(((RevizorDataController)Controller).Row["DT"].ToString(), out dt);
        NamDate.Value = dt;
        DateIn.Value = System.Convert.ToDateTime(((RevizorDataController)Controller).Row["DT1"].ToString());
        DateTo.Value = System.Convert.ToDateTime(((RevizorDataController)Controller).Row["DT2"].ToString());
        DatePeriodIn.Value = System.Convert.ToDateTime(((RevizorDataController)Controller).Row["DTMONEY1"].ToString());
        DatePeriodTo.Value = System.Convert.ToDateTime(((RevizorDataController)Controller).Row["DTMONEY2"].ToString());
      
        DictionaryControl_SORG.DataSource = ((RevizorDataController)Controller).Row;
        DictionaryControl_SORG.Action = SelectListAction.ShowSelectedFirst;
        DictionaryControl_SORG.DataSourceFieldLinks = "S_ORGC";
        DictionaryControl_SORG.Code = "DICTIONARY_SORG";
        DictionaryControl_SORG.Relation = "T_REVIZ_SORG";
        // Cleared first so the picker starts each load with just the two arguments added next.
        DictionaryControl_SORG.WhereArgs.Clear();
        DictionaryControl_SORG.WhereArgs.Add("SRegion", Allabex.Revizor.Misc.User.Region);
        // NotInLinks holds only the current user's organisation id.
        DictionaryControl_SORG.WhereArgs.Add("NotInLinks", new List<int>() { Allabex.Revizor.Misc.User.Org });
        // The handler is attached on every load; DictionaryControl_SORG_ValueChanged fills S_ORGP
        // on new organisation rows.
        DictionaryControl_SORG.ValueChanged += new DictionaryControl.CheckChangedDelegate(DictionaryControl_SORG_ValueChanged);
        DictionaryControl_SORG.ClientOnAfterClick = "RefreshSORC();";
        DictionaryControl_SORG.DataBind();
               
        // A work value is filled in only when S_WORK is empty and the list controller's Default is
        // not zero. An existing choice is never overwritten.
        if (((RevizorDataController)Controller).Row.IsNull("S_WORK") &&
            Controller.SWLC.UpdController.Default != 0)
            ((RevizorDataController)Controller).Row["S_WORK"] = Controller.SWLC.UpdController.Default;

        DictionaryControl_SWORK.DataSource = ((RevizorDataController)Controller).Row;
        DictionaryControl_SWORK.DataSourceFieldLinks = "S_WORK";
        DictionaryControl_SWORK.Code = "DICTIONARY_SWORK";
        DictionaryControl_SWORK.ValueChanged += new DictionaryControl.CheckChangedDelegate(DictionaryControl_SWORK_ValueChanged);
        DictionaryControl_SWORK.ClientOnAfterClick = "RefreshSWORK();";
        DictionaryControl_SWORK.DataBind();
        
        DictionaryControl_SROSNOV.DataSource = ((RevizorDataController)Controller).Row;
        DictionaryControl_SROSNOV.DataSourceFieldLinks = "S_ROSNOV";
        DictionaryControl_SROSNOV.Code = "DICTIONARY_SROSNOV";
        DictionaryControl_SROSNOV.ValueChanged += new DictionaryControl.CheckChangedDelegate(DictionaryControl_SROSNOV_ValueChanged);
        DictionaryControl_SROSNOV.DataBind();

        docOsnov.DUC.FillOsnov(Controller);
        // Files are filled only when FillOsnov left a saved row; otherwise the file list stays as
        // it is.
        if (docOsnov.DUC.SavedRow != null)
        {
            docOsnov.DUC.FUC.Fill(docOsnov.DUC.SavedRow["FILES"]);
        }
        docOsnov.DataBind();
       
        // The three buttons get the same set of attributes, which the client function
        // NewEventBtnClick works from. The buttons differ only in their Before and After functions
        // and in their dictionary code.
        btnRevizors.Attributes["ClientOnBeforeClick"] = "BtnRevizorsOnBefore()";
        btnRevizors.Attributes["SelectedState"] = "MultiSelect";
        btnRevizors.Attributes["links"] = "";
        // The client opens the person dictionary with this button's id and calls
        // BtnRevizorsOnAfter only when a result comes back, so a cancelled dialog changes nothing.
        btnRevizors.Attributes["ClientOnClick"] = string.Format("var ret= SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnRevizorsOnAfter(ret)",
            RevizorDictionaryCodes.SPERSON, btnRevizors.ClientID);
        btnRevizors.Attributes["ClientOnAfterClick"] = "";
        // The onclick returns the value of NewEventBtnClick, so that function decides whether the
        // button posts back.
        btnRevizors.Attributes["onclick"] = "return NewEventBtnClick(" + btnRevizors.ClientID + ")";

        btnCombine.Attributes["ClientOnBeforeClick"] = "BtnCombineOnBefore()";
        btnCombine.Attributes["SelectedState"] = "MultiSelect";
        btnCombine.Attributes["links"] = "";
        btnCombine.Attributes["ClientOnClick"] = string.Format("var ret=SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnCombineOnAfter(ret)",
            RevizorDictionaryCodes.SORG, btnCombine.ClientID);
        btnCombine.Attributes["ClientOnAfterClick"] = "";
        btnCombine.Attributes["onclick"] = "return NewEventBtnClick(" + btnCombine.ClientID + ")";

        btnZatraty.Attributes["ClientOnBeforeClick"] = "BtnZatratyOnBefore()";
        btnZatraty.Attributes["SelectedState"] = "MultiSelect";
        btnZatraty.Attributes["ClientOnClick"] = string.Format("var ret=SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnZatratyOnAfter(ret)",
            RevizorDictionaryCodes.SRNORM, btnZatraty.ClientID);
        btnZatraty.Attributes["ClientOnAfterClick"] = "";
        btnZatraty.Attributes["links"] = "";
        btnZatraty.Attributes["onclick"] = "return NewEventBtnClick(" + btnZatraty.ClientID + ")";
    }

    /// <summary>
    /// Stores the first selected id. An empty array throws IndexOutOfRangeException, and a
    /// non-numeric value throws FormatException.
    /// </summary>
    private void DictionaryControl_SROSNOV_ValueChanged(string[] value)
    {
        ((RevizorDataController)this.Controller).Row["S_ROSNOV"] = int.Parse(value[0]);
    }
    private void DictionaryControl_SWORK_ValueChanged(string[] value)
    {
        ((RevizorDataController)this.Controller).Row["S_WORK"] = int.Parse(value[0]);
    }
    /// <summary>
    /// Ignores the selected values and fills S_ORGP on every organisation row where it is still
    /// null with the user's organisation id.
    /// </summary>
    private void DictionaryControl_SORG_ValueChanged(string[] value)
    {
        foreach (DataRow dr in Controller.DSEdit.Tables["T_REVIZ_SORG"].Select("S_ORGP is null"))//новые строки
        {
            dr["S_ORGP"] = Allabex.Revizor.Misc.User.Org;
        }
    }
    #endregion

    #region Web Form Designer generated code
    /// <summary>
    /// InitializeComponent runs before base.OnInit, so the grid and control handlers are attached
    /// before the base page's initialisation.
    /// </summary>
    override protected void OnInit(EventArgs e)
    {
        //
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        //
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.uwgRevizor.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(uwgRevizor_InitializeLayout);
        this.uwgRevizor.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgRevizor_InitializeDataSource);
        this.uwgRevizor.UpdateCell += new Infragistics.WebUI.UltraWebGrid.UpdateCellEventHandler(this.uwgRevizor_UpdateCell);

        this.uwgZatr.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(uwgZatr_InitializeLayout);
        this.uwgZatr.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgZatr_InitializeDataSource);
        this.uwgZatr.UpdateCell += new Infragistics.WebUI.UltraWebGrid.UpdateCellEventHandler(this.uwgZatr_UpdateCell);
        
        this.Name.ValueChange += new Infragistics.WebUI.WebDataInput.ValueChangeHandler(Name_ValueChange);

        docOsnov.OnLoadDocument += new DocumentBeforeLoad(docOsnov_OnLoadDocument);
    }

    void docOsnov_OnLoadDocument(object sender, FilesEventArgs args)
    {
    }

    /// <summary>
    /// Only edits to VAL are applied; other columns return at once.
    /// </summary>
    private void uwgZatr_UpdateCell(object sender, CellEventArgs e)
    {
        if (e.Cell.Key != "VAL")
            return;
        // The filter puts the values in without quotes. For example, REVIZ 5, S_RNORM 12 and S_ORG
        // 3 give "REVIZ=5 and S_RNORM=12 and S_ORG=3".
        DataRow[] rows = Controller.DSEdit.Tables[NameTableOfUwgZatr].Select(
            string.Format("REVIZ={0} and S_RNORM={1} and S_ORG={2}",
            e.Cell.Row.Cells.FromKey("REVIZ").Value,
            e.Cell.Row.Cells.FromKey("S_RNORM").Value,
            e.Cell.Row.Cells.FromKey("S_ORG").Value));
        // The value is copied only when exactly one row matches. With zero or several matches
        // nothing changes and only a warning is logged.
        if (rows.Length == 1)
        {
            rows[0]["VAL"] = e.Cell.Value;
        }
        else
        {
            Loggers.Main.WarnFormat("Слишком много найденных строк или вообще ничего не найденно для изменении данных uwgZatr.Всего {0}", rows.Length);
        }
    }
    /// <summary>
    /// Mirrors uwgZatr_UpdateCell for the auditors grid: only STATUS is applied, to the single row
    /// matched by REVIZ and S_PERSON.
    /// </summary>
    private void uwgRevizor_UpdateCell(object sender, CellEventArgs e)
    {
        if (e.Cell.Key != "STATUS")
            return;
        DataRow[] rows = Controller.DSEdit.Tables[NameTableOfUwgRevizor].Select(
            string.Format("REVIZ={0} and S_PERSON={1}",
            e.Cell.Row.Cells.FromKey("REVIZ").Value,
            e.Cell.Row.Cells.FromKey("S_PERSON").Value));
        if (rows.Length == 1)
        {
            rows[0][e.Cell.Key] = e.Cell.Value;
        }
        else
        {
            Loggers.Main.WarnFormat("Слишком много найденных строк или вообще ничего не найденно для изменении данных uwgRevizor.Всего {0}", rows.Length);
        }
    }

    void Name_ValueChange(object sender, Infragistics.WebUI.WebDataInput.ValueChangeEventArgs e)
    {
        System.Text.Encoding srcEncoding = Request.ContentEncoding; 
        // Gets the UTF-8 bytes of the value, converts them to the request encoding and decodes
        // them with that encoding. When the request encoding is UTF-8, the value comes back
        // unchanged.
        string val = srcEncoding.GetString(System.Text.Encoding.Convert(System.Text.Encoding.UTF8, srcEncoding, System.Text.Encoding.UTF8.GetBytes(e.Value.ToString())));
        ((RevizorDataController)Controller).Row["NUMBER"] = val;
        // The converted text goes both into NUMBER and back into the control, so the two show the
        // same value.
        Name.Value = val;
    }
    #endregion

    #region AJAX

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnRevizorOnBefore(string ID, string _links_REVIZOR, string _Grid_ID)
    {
        // These argument checks sit outside the try, so they throw to the AJAX caller instead of
        // returning a message.
        if (string.IsNullOrEmpty(ID))
            throw new ArgumentException("ID");
        if (string.IsNullOrEmpty(_Grid_ID))
            throw new ArgumentException("_Grid_ID");
        try
        {
            // The key must be the one the list controller was stored under. For example, grid ID
            // "uwgRevizor" gives "UWGREVIZOR_DICTIONARY_SPERSON_S_PERSON", the key of the grid's person column. If nothing is stored there, SLC
            // is null, and the exception's message is returned to the client.
            string keyList = String.Format("{0}_{1}_S_PERSON", _Grid_ID, "DICTIONARY_SPERSON").ToUpper();
            DictionaryListController SLC = (DictionaryListController)Session[keyList];
            SLC.Action = SelectListAction.ShowSelectedFirst;
            List<int> _links_REVIZ = new List<int>();
            // Empty pieces are skipped and non-integers are dropped silently. For example,
            // "4,,x,7" gives [4, 7].
            foreach (string s in _links_REVIZOR.Split(','))
            {
                if (s == string.Empty) continue;
                try
                {
                    _links_REVIZ.Add(int.Parse(s));
                }
                catch (Exception)
                {
                }
            }
            SLC.Links = _links_REVIZ;
            // The filter is set from the same PersonWhereArgs the grid's person column uses, and
            // GetData then loads the list.
            SLC.SetPropertyFromWhereArgs(Controller.PersonWhereArgs);
            SLC.GetData();
            // The prepared controller is also stored under the client-supplied ID, where the
            // client dialog can find it.
            Session[ID] = SLC;
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnRevizorOnBefore", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnRevizorOnAfter(string newlinks, string _Grid_ID)
    {
        string keyList = String.Format("{0}_{1}_S_PERSON", _Grid_ID, "DICTIONARY_SPERSON").ToUpper();
        // Read outside the try. If no controller is stored under this key, the
        // NullReferenceException reaches the caller instead of being returned as a message.
        DictionaryListController SPLC = (DictionaryListController)Session[keyList];
        // The previous selection is taken before Links is overwritten below; DeleteAdd needs it as
        // the old list.
        List<int> oldLinks = SPLC.Links;
        List<int> _links_REVIZ = new List<int>();
        foreach (string s in newlinks.Split(','))
        {
            if (s == string.Empty) continue;
            try
            {
                _links_REVIZ.Add(int.Parse(s));
            }
            catch (Exception)
            {
            }
        }
        try
        {
            GetData();
            // DeleteAdd gets the old and new person id lists for the S_PERSON column of the
            // auditors table.
            DeleteAdd(oldLinks, _links_REVIZ, NameTableOfUwgRevizor, "S_PERSON");
            Controller.SPLC.Links = _links_REVIZ;
            // Both Controller.SPLC and the session controller get the new list, so the next After
            // call compares against this selection.
            SPLC.Links = _links_REVIZ;
            Session[keyList] = SPLC;
            // The updated DataSet is saved under the page's Link value.
            Session[Link] = ds;
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnRevizorOnAfter", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnCombineOnBefore(string ID)
    {
        if (String.IsNullOrEmpty(ID))
            throw new ArgumentException("ID");
        try
        {
            // The current selection is the S_ORGP of each organisation row the controller returns.
            List<int> _links_REVIZ = DataUtils.GetLinks(Controller.GetRevizOrgRows(), "S_ORGP");
            // The session key is the ID argument upper-cased; String.Format with only "{0}" just
            // gives ID back.
            DictionaryListController SLC = (DictionaryListController)Session[String.Format(@"{0}", ID).ToUpper()];
            SLC.Action = SelectListAction.ShowSelectedFirst;
            SLC.Links = _links_REVIZ;
            // The Where appends a condition that leaves the user's own organisation out of the
            // list.
            SLC.Where = string.Format(" {0} and LINK <> {1}", RevizorDictionaryConditions.ORG_REVIZ, Allabex.Revizor.Misc.User.Org);
            // Stored under the fixed key "btnCombine", not under ID.
            Session["btnCombine"] = SLC;
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnCombineOnBefore", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnCombineOnAfter(string newlinks)
    {
        try
        {
            List<int> _links_REVIZ = DataUtils.GetLinks(Controller.GetRevizOrgRows(), "S_ORGP");
            List<int> _links_CODE = new List<int>();
            foreach (string s in newlinks.Split(','))
            {
                if (s == string.Empty) continue;
                try
                {
                    _links_CODE.Add(int.Parse(s));
                }
                catch (Exception)
                {
                }
            }

            // The user's organisation is always kept. For example, newlinks "8,9" with user
            // organisation 2 gives [8, 9, 2], so DeleteAdd never receives a list without it.
            if (!_links_CODE.Contains(Allabex.Revizor.Misc.User.Org))
            {
                _links_CODE.Add(Allabex.Revizor.Misc.User.Org);
            }
                       
            // The old list is read again from the organisation rows at this call rather than taken
            // from the Before call.
            DeleteAdd(_links_REVIZ, _links_CODE, "T_REVIZ_SORG", "S_ORGP");
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnCombineOnAfter", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnZatratyOnBefore(string ID, string _links_cost, string _Grid_ID)
    {
        // GetData runs before the ID check; _Grid_ID is not checked at all, and a missing
        // controller under the built key ends in the catch.
        GetData();
        if (string.IsNullOrEmpty(ID))
            throw new ArgumentException("ID");
        try
        {
            string keyList = String.Format("{0}_{1}_S_RNORM", _Grid_ID, "DICTIONARY_SRNORM").ToUpper();
            DictionaryListController SLC = (DictionaryListController)Session[keyList];
            SLC.Action = SelectListAction.ShowSelectedFirst;
            // Refreshing first makes the links and Where copied from SRNLC match the current cost
            // rows.
            Controller.RefreshNormLinks();
            
            SLC.Links = DataUtils.Copy(Controller.SRNLC.Links);
            SLC.Where = Controller.SRNLC.Where;
            SLC.GetData();

            Session[ID] = SLC;
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnZatratyOnBefore", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string BtnZatratyOnAfter(string newlinks, string swork, string _Grid_ID)
    {
        try
        {
            GetData();
            string keyList = String.Format("{0}_{1}_S_RNORM", _Grid_ID, "DICTIONARY_SRNORM").ToUpper();
            DictionaryListController SRN = (DictionaryListController)Session[keyList];
            List<int> _links = new List<int>();
            foreach (string s in newlinks.Split(','))
            {
                if (s == string.Empty) continue;
                try
                {
                    _links.Add(int.Parse(s));
                }
                catch (Exception)
                {
                }
            }
            List<int> _SW = new List<int>();
            // The work ids may arrive with an "L:" prefix, which is stripped. For example, "L:3,5"
            // gives [3, 5].
            string str_sw = swork.Replace("L:", "");
            foreach (string s in str_sw.Split(','))
            {
                if (s == string.Empty) continue;
                try
                {
                    _SW.Add(int.Parse(s));
                }
                catch (Exception)
                {
                }
            }
            // Old links come from SRNLC and new links from the client. The parsed work ids go in
            // as an extra argument to the controller's own DeleteAdd.
            Controller.DeleteAdd(Controller.SRNLC.Links, _links, NameTableOfUwgZatr, "S_RNORM", _SW);
            // RefreshNormLinks runs after DeleteAdd, so RecalcCost gets the links of the cost rows
            // as they now stand.
            Controller.RefreshNormLinks();
            Controller.RecalcCost(Controller.SRNLC.Links);
            return String.Empty;
        }
        catch (Exception er)
        {
            Loggers.Main.Error("BtnZatratyOnAfter", er);
            return er.Message;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void NamDate_ValueChanged(string val)
    {
        // An empty value clears DT to DBNull; otherwise the string is converted to a date.
        if (!String.IsNullOrEmpty(val))
        {
            ((RevizorDataController)Controller).Row["DT"] =
                Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
        }
        else
        {
            ((RevizorDataController)Controller).Row["DT"] = DBNull.Value;
        }
    }

    /// <summary>
    /// Unlike NamDate, there is no empty check: whatever ConvertStringToDate returns for val is
    /// stored. The three setters below work the same way for DT2, DTMONEY1 and DTMONEY2.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DateIn_ValueChanged(string val)
    {
        ((RevizorDataController)Controller).Row["DT1"]
            = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DateTo_ValueChanged(string val)
    {
        ((RevizorDataController)Controller).Row["DT2"]
            = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DatePeriodIn_ValueChanged(string val)
    {
        ((RevizorDataController)Controller).Row["DTMONEY1"]
            = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DatePeriodTo_ValueChanged(string val)
    {
        ((RevizorDataController)Controller).Row["DTMONEY2"]
            = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
    }
    #endregion
}
