/*
 * Edits one document-kind record (the controller's current row) together with its
 * additional-property child rows in table T_SDOCVID_SPROP. On the first request, Page_Load copies
 * the record's fields into the tab controls, and the property grid binds to the child table. The
 * grid's layout handler stores a dictionary picker controller in session, and
 * dictDocProp_OnAfterClick later reads it back under the same key to work out which properties
 * were added or removed. Row initialization collects the client IDs of checked value boxes into
 * m_checked, and OnPreRender hands these to the client dialog together with m_autosign. The AJAX
 * methods write edits into the controller's rows, and SaveCommit and CancelCommit finish the edit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.Misc;
using Allabex.Core.WebControls;
using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using AjaxPro;
using Allabex.Revizor.Web.UI.Scipts;
using System.Web.UI;
using Allabex.Core.Logging;
using Infragistics.WebUI.UltraWebGrid;
using Convert = System.Convert;

/// <summary>
/// Client script reaches the AJAX methods below under this namespace name.
/// </summary>
[AjaxNamespace("Module_Dictionary_EditSDOCVID")]
public class Module_Dictionary_EditSDOCVID : Allabex.Revizor.Web.UI.Utils.PageDictionaryEdit, IRequiresSessionState
{
    protected Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected Allabex.Revizor.Web.UI.Controls.DocTypesControl TYPE;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit OKUD;
    protected System.Web.UI.WebControls.DropDownList AUTOSIGN;
    protected System.Web.UI.HtmlControls.HtmlGenericControl dropdownouter;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit AUTOSIGNFORMULA;
    protected System.Web.UI.HtmlControls.HtmlGenericControl AutoSignBoxD;
    protected System.Web.UI.WebControls.CheckBox chkMask;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit NUMMASK;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit WebTextEdit1;
    protected System.Web.UI.WebControls.CheckBox NUMDOCVID;
    protected Infragistics.WebUI.Misc.WebGroupBox AUTONUMGROUP;
    protected Allabex.Core.WebControls.KSWebToolbar toolbarDOCPROP;
    protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDocProp;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel5;
    protected Allabex.Revizor.Web.UI.Controls.AutoCorrControl AUTOCORR;
    protected Infragistics.WebUI.UltraWebTab.UltraWebTab uwt;
    protected System.Web.UI.WebControls.PlaceHolder PH;
    protected Allabex.Revizor.Web.UI.Controls.FilesDropDownButtonControl FILES;
    protected System.Web.UI.WebControls.Button btnOK;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.Button btnApply;
    protected System.Web.UI.HtmlControls.HtmlForm DictEdit;

    /// <summary>
    /// Index of the selected auto-sign option, or -1 when the record has none; it is set only on
    /// the first request and stays 0 on postbacks.
    /// </summary>
    private int m_autosign;
    /// <summary>
    /// Semicolon-terminated client IDs of checked value boxes, e.g. "id1;id2;"; it stays null when
    /// none is checked, and string.Format then writes it as an empty string.
    /// </summary>
    private string m_checked;

    #region свойства

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile) Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) Context.ApplicationInstance; }
    }

    #endregion

    /// <summary>
    /// настройка грида доп.свойств
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        //настройка грида "Доп. свойства"
        uwgDocProp.InitializeDataSource += uwgDocProp_InitializeDataSource;
        uwgDocProp.InitializeLayout += uwgDocProp_InitializeLayout;
    }

    /// <summary>
    /// Binds only when the controller and its edit DataSet exist; otherwise the grid's data source
    /// is left unchanged.
    /// </summary>
    private void uwgDocProp_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid) sender;
        if (Controller != null && Controller.DSEdit != null)
        {
            grid.DataSource = Controller.DSEdit.Tables["T_SDOCVID_SPROP"];
        }
    }

    private void uwgDocProp_InitializeLayout(object sender, LayoutEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid) sender;
        GridUtilits.SetColumnProperties(Controller.DSEdit.Tables["T_SDOCVID_SPROP"], grid);
        // Turns S_PROP into a dictionary-picker column that shows the CODE, NAME and TYPE fields.
        WebDictionaryManager.SetDictionaryColumn(grid, grid.Bands[0].Columns.FromKey("S_PROP"),
                                                 new string[] {"CODE", "NAME", "TYPE"}, (Dictionary<string, object>) null, false);
        var controller = WebDictionaryManager.GetRefController(grid.DisplayLayout.Bands[0].Columns.FromKey("S_PROP")) as DictionaryListController;
        if (controller != null)
        {
            controller.Action = SelectListAction.Structure;
            // Links of the properties already attached to the record, so the picker starts from
            // the current set.
            List<int> links = DataUtils.GetLinks(Controller.Row.GetChildRows("T_SDOCVID_SPROP"), "S_PROP");
            controller.Links = links;
            // With grid client ID "uwgDocProp" and PageId "7" this gives
            // "UWGDOCPROP_DICTIONARY_SDOCPROP7"; dictDocProp_OnAfterClick must build the identical
            // uppercased key to find this controller.
            string keyName = string.Format("{0}_DICTIONARY_SDOCPROP{1}", grid.ClientID, PageId).ToUpper();
            Session[keyName] = controller;
        }
        GridUtilits.SetColumnEnumList(grid, "S_PROP_TYPE", typeof (CalcType));
        // Sorting ascending on ORD makes the shown order follow the ORD values that ReorderRow
        // maintains.
        UltraGridColumn column = grid.DisplayLayout.Bands[0].Columns.FromKey("ORD");
        grid.DisplayLayout.Bands[0].SortedColumns.Add(column);
        column.SortIndicator = SortIndicator.Ascending;
        grid.Columns.FromKey("VAL").AllowUpdate = AllowUpdate.Yes;
    }

    /// <summary>
    /// Finds the data row by the primary key held in the LINK cell and wires client handlers to the
    /// templated VAL control of the row.
    /// </summary>
    public void uwgDocProp_InitializeRow(object sender, RowEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid) sender;
        TemplatedColumn tc = (TemplatedColumn) grid.Columns.FromKey("VAL");
        object link = e.Row.Cells.FromKey("LINK").Value;
        DataRow row = Controller.DSEdit.Tables["T_SDOCVID_SPROP"].Rows.Find(link);
        // Rows whose VAL cell holds no control are skipped.
        if (((CellItem) tc.CellItems[e.Row.Index]).Controls.Count == 0) return;
        Control c = ((CellItem) tc.CellItems[e.Row.Index]).Controls[0];
        // Dispatches on the runtime type name, so control types other than TextBox and CheckBox
        // are left untouched.
        switch (c.GetType().Name)
        {
            case "TextBox":
                System.Web.UI.WebControls.TextBox textbox = (System.Web.UI.WebControls.TextBox) c;
                textbox.Attributes.Add("onchange",
                                       string.Format("Cell_ValueChanged({0},'{1}');", e.Row.Index, textbox.ClientID));
                textbox.Attributes.Add("onkeydown", "return Cell_Validate(event.keyCode);");
                if (!Convert.IsDBNull(row["VAL"])) textbox.Text = row["VAL"].ToString();
                break;
            case "CheckBox":
                System.Web.UI.WebControls.CheckBox checkbox = (System.Web.UI.WebControls.CheckBox) c;
                checkbox.Attributes.Add("onClick",
                                        string.Format("Cell_ValueChanged({0},'{1}');", e.Row.Index, checkbox.ClientID));
                bool val;
                // The box is not checked on the server; its ID is recorded so the client dialog
                // checks it. "True" parses and is recorded, while a value such as "1" fails
                // TryParse and is not.
                if (!Convert.IsDBNull(row["VAL"]) && bool.TryParse(row["VAL"].ToString(), out val) && val)
                {
                    m_checked += checkbox.ClientID + ";";
                }
                break;
        }
    }
    protected override void OnLoadComplete(EventArgs e)
    {
        // If nothing is selected yet, the first row becomes both selected and active.
        if (uwgDocProp.DisplayLayout.SelectedRows.Count == 0 && uwgDocProp.Rows.Count > 0)
        {
            uwgDocProp.DisplayLayout.SelectedRows.Add(uwgDocProp.Rows[0]);
            uwgDocProp.DisplayLayout.ActiveRow = uwgDocProp.Rows[0];
        }
        // Grid layout is restored only on the first request, under "GRID_EditSDOCVID_uwgDocProp2".
        if (!IsPostBack) GridUtils.LoadProfile(uwgDocProp, string.Format("GRID_{0}" ,ProfileKey));
    }

    #region PersistViewState

    /// <summary>
    /// View state is kept in session under a key built from this page name and the PageId of the
    /// request rather than in the page.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // The key is the page name plus the PageId query value; with no PageId it is the page name
        // alone, because concatenating null adds nothing.
        return Session["Module_Dictionary_EditSDOCVID" + Request.QueryString["PageId"]];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces any earlier state stored under the same key.
        Session.Add("Module_Dictionary_EditSDOCVID" + Request.QueryString["PageId"], viewState);
    }

    #endregion

    #region обработчики страницы

    [JavaScriptLoad(new[]{ 
          ScriptsAllKey.JqBlockUI
        , ScriptsAllKey.JqDatePicker
        , ScriptsAllKey.JqCtlContextMenu
        , ScriptsAllKey.RfcDictionaryDialog
        , ScriptsAllKey.RfcKSWebToolbar
        , ScriptsAllKey.RfcGridHelper
        , ScriptsAllKey.RfcDragRowsGrid
        , ScriptsAllKey.RfcRevizorHelpers })]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof (Module_Dictionary_EditSDOCVID));
        AjaxPro.Utility.RegisterTypeForAjax(typeof (PageDictionaryEdit));
        // The GridUtils script include is emitted once per page even when Page_Load runs again.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "GridUtils",
                                                        string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", 
                                                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
        }

        Scripts.RegisterAllScripts(this);

        // ProfileKey is a fixed string and does not depend on PageId.
        PageId = Request.QueryString["PageId"];
        ProfileKey = string.Format("EditSDOCVID_uwgDocProp{0}", 2);

        // Fields are filled only on the first request; on postbacks the controls keep their posted
        // state.
        if (!IsPostBack)
        {
            DataRow row = Controller.Row;
            ((WebTextEdit)uwt.FindControl("CODE")).Value = row["CODE"].ToString();
            ((WebTextEdit)uwt.FindControl("NAME")).Value = row["NAME"].ToString();
            ((WebTextEdit)uwt.FindControl("OKUD")).Value = row["OKUD"].ToString();
            DropDownList autoSign = (DropDownList)uwt.FindControl("AUTOSIGN");
            WebUtils.FillComboByEnum(autoSign, typeof(AutoSignMethod));
            autoSign.SelectedValue = Convert.IsDBNull(row["AUTOSIGN"]) ? autoSign.SelectedValue = string.Empty 
                                                                       : autoSign.SelectedValue = row["AUTOSIGN"].ToString();
            autoSign.Attributes.Add("onChange", string.Format("dictionaryDialog.Combo_SelectionChanged('{0}')", autoSign.ClientID));  
            autoSign.Attributes.Add("onkeydown", "dictionaryDialog.Combo_KeyDown(event)");
            // A null AUTOSIGN gives -1; otherwise this is the position of the stored value in the
            // filled list.
            m_autosign = Convert.IsDBNull(row["AUTOSIGN"]) ? -1 : autoSign.SelectedIndex;
            
            AUTOSIGNFORMULA.Value = row["AUTOSIGNFORMULA"].ToString();
            // A non-empty formula checks the mask box and hides the drop-down; otherwise the
            // formula box is hidden, so only one of the two shows.
            chkMask.Checked = !String.IsNullOrEmpty(row["AUTOSIGNFORMULA"].ToString());
            if (chkMask.Checked) dropdownouter.Style.Add("display", "none");
            else AutoSignBoxD.Style.Add("display", "none");
            DocTypesControl docTypes = (DocTypesControl)uwt.FindControl("TYPE");
            // The unboxing cast requires the TYPE column to hold a byte value.
            docTypes.DBTypes = (byte) Controller.Row["TYPE"];
            docTypes.ClientOnAfterClick = string.Format("docType_OnAfterClick('{0}'); return false;", docTypes.ClientID);

            ((WebTextEdit)uwt.FindControl("NUMMASK")).Value = row["NUMMASK"].ToString();
            System.Web.UI.WebControls.CheckBox numDocVid = (System.Web.UI.WebControls.CheckBox)uwt.FindControl("NUMDOCVID");
            // A null NUMDOCVID leaves the box unchecked.
            numDocVid.Checked = !row.IsNull("NUMDOCVID") ? (bool) row["NUMDOCVID"] : false;
            numDocVid.Attributes["onclick"] = "dictionaryDialog.Check_ValueChanged(this)";

            Tab tabAutoCorr = (Tab)(uwt.Tabs.FromKey("tabAutoCorr"));
            AutoCorrControl auto = (AutoCorrControl)tabAutoCorr.FindControl("AUTOCORR");
            auto.ClientOnAfterClick = string.Format("dictionaryDialog.OnChange(); return false;");
            auto.DataSource = Controller.Row;
            auto.DataBind();

            FILES.FUC.Fill(row["FILES"]);

            // Base load handling runs only inside the first-request branch.
            base.OnLoad(sender, e);
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type type = GetType();
        ClientScriptManager cs = Page.ClientScript;
        // backArgs from GetBaseArgs becomes the dialog's third argument; e.g. m_autosign 2 and
        // m_checked "a;b;" yield new DialogSDocvid(2,'a;b;',...).
        if (!cs.IsClientScriptBlockRegistered(type, string.Format("{0}_Init", ClientID)))
        {
            string backArgs = GetBaseArgs();
            Page.ClientScript.RegisterClientScriptBlock(type, string.Format("{0}_init", ClientID),
                            string.Format("<script type=\"text/javascript\">var dialog = new DialogSDocvid({0},'{1}',{2});</script>", m_autosign, m_checked, backArgs));
        }
        base.OnPreRender(e);
    }

    #endregion

    #region AJAX-методы

    /// <summary>
    /// Entries are split on commas and empty ones dropped, so "3,,5" becomes [3,5]; a non-numeric
    /// entry makes int.Parse throw. The old list comes from the session controller stored during
    /// grid layout, and DeleteAddProp receives both the old and the new lists. PageId is set from
    /// the argument before Controller is used.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictDocProp_OnAfterClick(string links, string gridId, string pageid)
    {
        string keyName = string.Format("{0}_DICTIONARY_SDOCPROP{1}", gridId, pageid).ToUpper();
        var controller = (DictionaryListController) Session[keyName];
        List<int> oldLinks = controller.Links;
        List<int> newLinks = new List<int>();
        foreach (string link in links.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            newLinks.Add(int.Parse(link));
        PageId = pageid;
        ((DictionaryUpdController) Controller).DeleteAddProp(oldLinks, newLinks);
    }

    /// <summary>
    /// Finds the child property row whose LINK equals the given value; if none matches, null is
    /// passed on to DataUtils.ReorderRow. The status integer is cast to ReorderStatus unchecked,
    /// and a non-numeric link makes Convert.ToInt32 throw.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ReorderRow(string link, int status)
    {
        ReorderStatus stat = (ReorderStatus) status;
        DataRow propRow = null;
        DataRow[] propRows = Controller.Row.GetChildRows("T_SDOCVID_SPROP");
        foreach (DataRow row in propRows)
        {
            if (Convert.ToInt32(link) == Convert.ToInt32(row["LINK"]))
            {
                propRow = row;
                break;
            }
        }
        DataUtils.ReorderRow(Controller.Row, propRow, stat, "ORD", "S_DOCVID");
    }

    /// <summary>
    /// Looks the row up by primary key; an unknown link changes nothing.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateDocPropValue(int link, object value)
    {
        DataRow row = Controller.DSEdit.Tables["T_SDOCVID_SPROP"].Rows.Find(link);
        if (row != null)
            row["VAL"] = value;
    }

    /// <summary>
    /// A link of 0 clears FILES to DBNull; any other value is stored as the file link.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateFiles(int link)
    {
        Loggers.Main.InfoFormat("EditSDocvid.aspx, update link to FILES = {0}", link);
        if (Controller != null)
        {
            var row = Controller.Row;
            row["FILES"] = link != 0 ? (object) link : DBNull.Value;
        }
    }

    /// <summary>
    /// args[1] carries the grid settings, which are saved before the record is saved with args[0];
    /// the array needs at least two elements.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(string[] args)
    {
        SaveGridSettings(args[1]);
        return Save(args[0]);
    }

    /// <summary>
    /// As with SaveCommit, the grid settings in args[1] are saved first, and then the edit is
    /// cancelled with args[0].
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CancelCommit(string[] args)
    {
        SaveGridSettings(args[1]);
        Cancel(args[0]);
    }

    #endregion
}
