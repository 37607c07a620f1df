/*
 * Drives the edit form for one document record that is held in session, using Infragistics grids
 * and AjaxPro calls from client script. On the first request, Page_Load finds the
 * DocumentsUpdController, opens or adds the document given by the query string, and fills the
 * header fields, dictionaries and tab visibility from its row. Each grid's InitializeDataSource
 * and InitializeLayout handlers bind a table of DUC.DSEdit or DUC.DTDocMoney, and they do nothing
 * for tabs that Page_Load hid. Client script then calls the Ajax methods, which write changes
 * straight into the session-held rows. OnUnload ends the edit by saving or cancelling and then
 * clears DUC.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Core.WebResources;
using AjaxPro;
using Infragistics.WebUI.WebDropDown;
using System.Web.UI.WebControls;
using Allabex.Core.Logging;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Cache;
using Convert = System.Convert;

public partial class FormUpdDocuments : IBasePageRevizEdit
{
    /// <summary>
    /// The document controller is kept in session so that every Ajax call works on the same rows
    /// Page_Load loaded. Page_Load sets it on the first request, and OnUnload sets it to null once
    /// the form closes.
    /// </summary>
    public DocumentsUpdController DUC { 
        get { return Session["FormUpdDocuments_DocumentsUpdController"] as DocumentsUpdController; }
        set { Session["FormUpdDocuments_DocumentsUpdController"] = value; }
    }

    /// <summary>
    /// The link of the edited document comes from the query string and is kept for OnUnload's
    /// check. The getter returns "0" when nothing is stored under the key.
    /// </summary>
    public string DocumentLink
    {
        get { return Session["FormUpdDocuments_DocumentLink"] as string ?? "0"; }
        set { Session["FormUpdDocuments_DocumentLink"] = value; }
    }

    /// <summary>
    /// The property table for the document-property grid is kept between requests. It is stored
    /// under a key without the "FormUpdDocuments_" prefix the other properties use.
    /// </summary>
    public DataTable DocPropDT 
    {
        get { return Session["DocPropDT"] as DataTable; }
        set { Session["DocPropDT"] = value; }
    }

    /// <summary>
    /// Page view state is read from session rather than from the page's hidden field. It pairs with
    /// SavePageStateToPersistenceMedium under the same key.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Session["Plugins_Revisions_FormUpdDocuments"];
    }

    /// <summary>
    /// Session.Add replaces any earlier value under this key, so only the latest view state of this
    /// form is kept in the session.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session.Add("Plugins_Revisions_FormUpdDocuments", viewState);
    }

    /// <summary>
    /// InitializeComponent runs before base.OnInit so the grid event handlers are attached before
    /// the grids raise InitializeDataSource and InitializeLayout.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.uwgDocProp.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDocProp_InitializeDataSource);
        this.uwgDocProp.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDocProp_InitializeLayout);
        this.uwgNarSumm.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgNarSumm_InitializeDataSource);
        this.uwgNarSumm.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgNarSumm_InitializeLayout);
        this.uwgNarRemove.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgNarRemove_InitializeDataSource);
        this.uwgNarRemove.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgNarRemove_InitializeLayout);
        this.uwgRespons.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgRespons_InitializeDataSource);
        this.uwgRespons.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgRespons_InitializeLayout);
    }

    /// <summary>
    /// Обработчик загрузки страницы
    /// </summary>
    [JavaScriptLoad(ScriptsAllKey.JsUtils,
                            ScriptsAllKey.GridUtilsJs, 
                            ScriptsAllKey.DictionaryFormLink,
                            ScriptsAllKey.FormUpdDocumentsJs,
                            ScriptsAllKey.DictModeLib,
                            ScriptsAllKey.WDInputHelperJs,
                            ScriptsAllKey.FrameWindow)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registering the type lets the client script call the [AjaxMethod] members of this page.
        AjaxPro.Utility.RegisterTypeForAjax(typeof (FormUpdDocuments));
        //Проверка наличия стилей jquery
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery_style",
                                                        string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                                                        WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        // Scripts are registered on every request, postbacks included, because they sit outside
        // the IsPostBack branch.
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(Page);

        Page.Title = Misc.PadString(Page.Title);

        // Both query values are required: the document link selects the record, and PageId is
        // appended to dictionary client ids to build the session keys of their list controllers.
        DocumentLink = Request.QueryString["DocumentLink"];
        if (String.IsNullOrEmpty(DocumentLink))
            throw new ArgumentException("Не присвоен идентификатор связи");

        PageId = Request.QueryString["PageID"];
        if (String.IsNullOrEmpty(PageId))
            throw new ArgumentException("Не присвоен идентификатор страницы");

        // Controls are filled only on the first request. Postbacks and Ajax calls rely on the
        // session-held DUC and on the view state kept in session.
        if (!Page.IsPostBack)
        {
            // When the base controller is a RevizUpdController, the document controller is reached
            // through its DLC. Otherwise the base controller itself is taken as the document
            // controller.
            GetData();
            if (UpdController is RevizUpdController)
                DUC = (UpdController as RevizUpdController).DLC.UpdController as DocumentsUpdController;
            else
                DUC = UpdController as DocumentsUpdController;
            // A first request opens the requested document, also over the row of another document
            // whose form was closed without OK or Cancel; the row of this document (the grids are
            // shown again by a first request) and a new one the task grid has made (New) are kept.
            if (DUC.Row == null || (string.IsNullOrEmpty(Request.QueryString["New"]) && Convert.ToInt32(DUC.Row["LINK"]) != Convert.ToInt32(DocumentLink)))
            {
                // A non-empty "New" query value adds a document under the given link. Otherwise
                // the existing document with that link is opened for editing.
                if (!string.IsNullOrEmpty(Request.QueryString["New"]))
                    DUC.Add(Convert.ToInt32(DocumentLink));
                else
                    DUC.Edit(Convert.ToInt32(DocumentLink));
            }
            // The files button is filled from the same controller, so its file list follows the
            // document opened above.
            btnFiles.FUC.Fill(DUC);

            // Any failure while filling the controls is logged and the controller's edit is
            // cancelled, so the form does not keep a half-opened document.
            var row = DUC.Row;
            try
            {
                #region Секция по вывода значений на страницу
                // The document kind is shown as the NAME of its dictionary row and cannot be
                // changed here. GetDocPropTable below also depends on it.
                if (!row.IsNull("S_DOCVID"))
                {
                    var docvidRow = SDOCVIDUpdController.Instance.GetRowSimple(Convert.ToInt32(row["S_DOCVID"]));
                    if (docvidRow != null)
                        cmbDocVid.Value = docvidRow["NAME"];
                }
                cmbDocVid.ReadOnly = true;
                // A blank or whitespace-only number calls SetAutoNumeric first, so NUMBER.Value
                // reads the row after that call has run.
                if (row["NUMBER"].ToString().Trim() == string.Empty)
                    DUC.SetAutoNumeric();
                NUMBER.Value = row["NUMBER"];
                // The revision period is shown only when a revision controller with a row exists.
                // Each date is formatted day.month.year; for example, 5 March 2021 is shown as
                // "05.03.2021".
                if (DUC.RUC != null && DUC.RUC.Row != null)
                {
                    DT1.Value = ((DateTime)DUC.RUC.Row["dt1"]).ToString("dd.MM.yyyy");
                    DT2.Value = ((DateTime)DUC.RUC.Row["dt2"]).ToString("dd.MM.yyyy");
                }
                DT.Value = row["DT"];
                // DT_ValueChanged is a client-side function name that the date control calls by
                // name.
                DT.ClientSideEvents.ValueChanged = "DT_ValueChanged";
                StyleProject.ApplyStyle(DT);

                //Источник документа(проверяем)
                dictSPERSON.DataSource = DUC.Row;
                dictSPERSON.DataSourceFieldLinks = "S_PERSON";
                dictSPERSON.WhereArgs = DUC.GetPersonWhereArgs(false);
                dictSPERSON.DataBind();
                //Дело
                dictSDELO.DataSource = DUC.Row;
                dictSDELO.DataSourceFieldLinks = "S_DELO";
                dictSDELO.DataBind();
                VOL.Value = row["VOL"];
                //Организация
                if (DUC.Plan)
                    dictSORG.Links = DUC.GetOrgs();
                else if (DUC.RUC != null && DUC.RUC.Row != null)
                {
                    // Inside a revision, the organisations come from the REVIZDOCORG child rows of
                    // the revision's entry for this document. CheckSave uses the same fallback
                    // when the client sends no organisation list.
                    DataRow orgRow = DUC.RUC.GetRevizDocRow((int)DUC.Row["LINK"]);
                    if (orgRow != null)
                        dictSORG.Links = DataUtils.GetLinks(orgRow.GetChildRows("REVIZDOCORG"), "S_ORG");
                }
                else
                    dictSORG.Links = DUC.SelectedOrgs;
                dictSORG.WhereArgs = DUC.OrgWhereArgs;
                // ReadOnly is combined with OR, so read-only set in markup stays, and plan
                // documents or controller-locked organisations are also locked.
                dictSORG.ReadOnly = dictSORG.ReadOnly || DUC.Plan || DUC.OrgReadOnly;
                dictSORG.DataBind();
                // A non-zero SelectedOrgPerson swaps the organisation dictionary for a read-only
                // person dictionary. CheckSave uses the same value when no person list is posted.
                if (DUC.SelectedOrgPerson != 0)
                {
                    dictSORG.Visible = false;
                    dictOrgPerson.Visible = true;
                    dictOrgPerson.Link = DUC.SelectedOrgPerson;
                    dictOrgPerson.ReadOnly = true;
                }
                else
                {
                    dictSORG.Visible = true;
                    dictOrgPerson.Visible = false;
                }
                //Замечания
                if (!row.IsNull("COMMENT"))
                    COMMENT.Text = row["COMMENT"].ToString();
                // Each text box calls TXT_ValueChanged with its own client id on change, so the
                // script knows which field to send.
                COMMENT.Attributes.Add("onChange", string.Format("TXT_ValueChanged('{0}')", COMMENT.ClientID));
                //Отзыв организации
                if (!row.IsNull("RESULT"))
                    RESULT.Text = row["RESULT"].ToString();
                RESULT.Attributes.Add("onChange", string.Format("TXT_ValueChanged('{0}')", RESULT.ClientID));
                //Дата утверждения
                DTUTV.Value = row["DTUTV"];
                DTUTV.ClientSideEvents.ValueChanged = "DT_ValueChanged";
                StyleProject.ApplyStyle(DTUTV);
                //Дата окончания
                dbDtEnd.Value = row["DTEND"];
                dbDtEnd.ClientSideEvents.ValueChanged = "DT_ValueChanged";
                StyleProject.ApplyStyle(dbDtEnd);
                //Лица проводившие документ
                dictSPERSONP.DataSource = DUC.Row;
                dictSPERSONP.DataSourceFieldLinks = "S_PERSONP";
                //если нет ревизии то выбираем доступных персоналий по тек орг-иям
                dictSPERSONP.ClientOnClick = "dictPersonP_OnClick()";
                // After a choice in the dictionary, OnChange_CallBack runs. This pattern repeats
                // for the correspondent dictionaries below.
                dictSPERSONP.ClientOnAfterClick = "OnChange_CallBack()";
                dictSPERSONP.DataBind();

                // The person tab lists the revision's persons, shown by their visible value and
                // keyed by link. Persons already attached to this document through REVIZDOCPERSON
                // are preselected. CheckSave later maps the selected text back to links.
                if (DUC.IsTabVisible("PERSON", DUC.DocVid))
                {
                    uwtDocuments.Tabs.FromKey("tabPerson").Visible = true;
                    if (DUC.RUC != null && DUC.RUC.Row != null)
                    {
                        lbPerson.Items.Clear();
                        foreach (int splink in DUC.RUC.SPLC.Links)
                            lbPerson.Items.Add(new ListItem(DUC.RUC.SPLC.GetVisibleValue(DUC.RUC.SPLC.Data.DataSet.Tables["S_PERSON"].Rows.Find(splink)), splink.ToString()));
                        var rRow = DUC.RUC.GetRevizDocRow((int)DUC.Row["LINK"]);
                        if (rRow != null)
                            foreach (var rRow_person in rRow.GetChildRows("REVIZDOCPERSON"))
                                try
                                {
                                    // The first list item whose value equals the person link is
                                    // selected and the search stops. Errors for a single person
                                    // row are swallowed, so one bad row does not abort the rest.
                                    foreach (ListItem lbItem in lbPerson.Items)
                                        if (lbItem.Value == rRow_person["S_PERSON"].ToString())
                                        {
                                            lbItem.Selected = true;
                                            break;
                                        }
                                }
                                catch { }
                    }
                }
                else
                    uwtDocuments.Tabs.FromKey("tabPerson").Visible = false;


                // When Respons is false, both the responsibility tab and the reimbursement tab are
                // hidden. Their grid handlers then return early and bind nothing.
                if (!DUC.Respons)
                {
                    uwtDocuments.Tabs.FromKey("tabRespons").Visible = false;
                    uwtDocuments.Tabs.FromKey("tabNar").Visible = false;
                }

                // Only outgoing documents show the tab of violations taken into the report, along
                // with its date and text editors. For other types these editors are hidden.
                if (DUC.Type != DocType.Outgoing)
                {
                    uwtDocuments.Tabs.FromKey("tabNarRemove").Visible = false;
                    wdcUtil.Visible = false;
                    narResultEditor.Visible = false;
                    narContentEditor.Visible = false;
                }
                else
                    wdcUtil.ClientSideEvents.EditKeyDown = "GridUtils.gridDT_KeyDown";

                // Response letters have no correspondent tab. For all other types the three
                // correspondent dictionaries are filled from the controller, and their server
                // ValueChanged handlers are attached.
                if (DUC.Type == DocType.LetterResp)
                    uwtDocuments.Tabs.FromKey("tabCorr").Visible = false;
                else
                {
                    dictOrgCorr.Link = DUC.OrgCorr;
                    dictOrgCorr.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictOrgCorr_ValueChanged);
                    dictOrgCorr.ClientOnAfterClick = "OnChange_CallBack();";
                    dictOrgCorr.DataBind();
                    dictOtdelCorr.Link = DUC.OtdelCorr;
                    dictOtdelCorr.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictOtdelCorr_ValueChanged);
                    dictOtdelCorr.ClientOnAfterClick = "OnChange_CallBack();";
                    // The department dictionary is filtered by the correspondent organisation only
                    // when one is set. A value of 0 leaves it unfiltered.
                    if (DUC.OrgCorr != 0)
                        dictOtdelCorr.WhereArgs.Add("SOrg", DUC.OrgCorr);
                    dictOtdelCorr.DataBind();
                    dictPersonCorr.Link = DUC.PersonCorr;
                    dictPersonCorr.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictPersonCorr_ValueChanged);
                    dictPersonCorr.ClientOnAfterClick = "OnChange_CallBack();";
                    dictPersonCorr.WhereArgs = DUC.CorrPersonWhereArgs;
                    dictPersonCorr.DataBind();
                }

                // The property table is stored for the grid only when the document kind has at
                // least one property row. Otherwise the property tab is hidden.
                if (!row.IsNull("S_DOCVID"))
                {
                    var propTable = DUC.GetDocPropTable((int)row["S_DOCVID"]);

                    if (propTable != null && propTable.Rows.Count > 0)
                        DocPropDT = propTable;
                    else
                        uwtDocuments.Tabs.FromKey("tabDocprop").Visible = false;
                }
                //Признак личного документа(для отключения вкладки Общие и сведений по проверенным)
                hfTaskPass.Value = (STASKUpdController.STaskPass == Convert.ToInt32(row["S_TASK"])).ToString();
                #endregion
            }
            catch (Exception ex)
            {
                // Loggers and cancels. The exception is not rethrown, so the page still renders
                // with whatever controls were filled before the failure.
                Loggers.Main.Error("Ошибка установки параметров FormUpdDocuments", ex);
                DUC.Cancel();
            }
        }
    }

    /// <summary> Инициализация представления по умолчанию грида нарушений, выносимых в справку
    /// </summary>
    private void uwgNarRemove_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // A hidden tab gets no data source, so its grid stays empty.
        if (!uwtDocuments.Tabs.FromKey("tabNarRemove").Visible)
            return;
        if (DUC != null)
            ((UltraWebGrid)sender).DataSource = DUC.DSEdit.Tables["NARREMOVE"];
    }

    /// <summary> Задание параметров грида нарушений, выносимых в справку
    /// </summary>
    private void uwgNarRemove_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // The layout is built on the first request only. On postbacks it comes back with the view
        // state kept in session.
        if (IsPostBack)
            return;
        if (!uwtDocuments.Tabs.FromKey("tabNarRemove").Visible)
            return;
        var ugrd = (UltraWebGrid)sender;
        GridUtilits.SetColumnProperties(DUC.DSEdit.Tables["NARREMOVE"], ugrd);

        //При работах над ЗНР источника, для работы колонки 'Докуметы' задаем фильтрацию
        var clm_DOCUMENTS = ugrd.DisplayLayout.Bands[0].Columns.FromKey("DOCUMENTS");
        clm_DOCUMENTS.AllowRowFiltering = true;
        ugrd.Rows.ColumnFilters.Add(clm_DOCUMENTS);
        ColumnFilter cf = ugrd.Rows.ColumnFilters.GetFilterByColumn(clm_DOCUMENTS);
        cf.FilterConditions.Add(FilterComparisionOperator.Equals, DUC.Row["LINK"]);

        // The content and result columns get the text editor controls set up in markup.
        ugrd.Columns.FromKey("CONTENT").SetPreviousColumn(narContentEditor);
        ugrd.Columns.FromKey("RESULT").SetPreviousColumn(narResultEditor);

        wdcUtil.RedInput = false;

        // Date columns are bound to the shared date editor, which has its red-input mode turned
        // off just before.
        GridUtilits.SetColumnToDate(ugrd, wdcUtil);

    }

    /// <summary> Инициализация представления по умолчанию грида санкций по документу
    /// </summary>
    private void uwgDocProp_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // On postbacks the property table is rebuilt from the controller on each request. On the
        // first request, the table Page_Load stored is used. A null S_DOCVID keeps the last stored
        // table.
        if (IsPostBack && !DUC.Row.IsNull("S_DOCVID"))
            DocPropDT = DUC.GetDocPropTable((int)DUC.Row["S_DOCVID"]);
        if (DocPropDT != null)
            ((UltraWebGrid)sender).DataSource = DocPropDT;
    }

    /// <summary> Задание параметров грида санкций по документу
    /// </summary>
    private void uwgDocProp_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Unlike most other layout handlers here, this one has no IsPostBack guard and runs on
        // every request. GridUtilits.SetDocPropEditor and the column setup below are reapplied
        // each time.
        var ugrd_sanc = (UltraWebGrid)sender;
        //Создаёт визуальный редактор для таблицы DOCPROP
        GridUtilits.SetDocPropEditor(ugrd_sanc, DocPropDT);
        WebDictionaryManager.SetDictionaryColumn(ugrd_sanc, ugrd_sanc.DisplayLayout.Bands[0].Columns.FromKey("S_PROP"), new string[] { "NAME" }, null, true);
        ugrd_sanc.DisplayLayout.Bands[0].SortedColumns.Clear();
        // Existing sort columns are cleared and ORD is set ascending, so properties appear in
        // their defined order and not in the order the user clicked. uwgDocProp is the sender of
        // this handler.
        var tmpColumn = uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("ORD");
        //Сортировка по порядку отображения в гриде
        tmpColumn.SortIndicator = SortIndicator.Ascending;
        ugrd_sanc.DisplayLayout.Bands[0].SortedColumns.Add(tmpColumn);

        ugrd_sanc.DisplayLayout.Bands[0].ColHeadersVisible = ShowMarginInfo.Yes;
        // The TYPE column shows the names of the CalcType enum rather than raw numbers.
        GridUtilits.SetColumnEnumList(ugrd_sanc, "TYPE", typeof(CalcType));
        //Установка формата дат
        GridUtilits.SetColumnProperties(DocPropDT, ugrd_sanc);

        // The property name column is widened and shaded to set it apart from the editable value
        // cells.
        ugrd_sanc.Columns.FromKey("S_PROP_NAME").Width = Unit.Pixel(300);
        ugrd_sanc.Columns.FromKey("S_PROP_NAME").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");
    }

    /// <summary> Инициализация представления по умолчанию грида возмещения
    /// </summary>
    private void uwgNarSumm_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The grid is bound only when the reimbursement tab is visible and the controller has a
        // money table.
        if (!uwtDocuments.Tabs.FromKey("tabNar").Visible)
            return;
        if (DUC.DTDocMoney != null)
            ((UltraWebGrid)sender).DataSource = DUC.DTDocMoney;
    }

    /// <summary> Задание параметров грида возмещения
    /// </summary>
    private void uwgNarSumm_InitializeLayout(object sender, LayoutEventArgs e)
    {
        if (IsPostBack)
            return;
        if (!uwtDocuments.Tabs.FromKey("tabNar").Visible)
            return;
        //Устанавливаем размер хранимой величины 
        var ugrd_NarSumm = (UltraWebGrid)sender;
        //Создаёт визуальный редактор для таблицы DOCMONEY
        GridUtilits.SetColumnProperties(DUC.DTDocMoney, ugrd_NarSumm);

        // Headers are hidden on this grid. CHECKED is narrowed only when the column exists, and
        // CODE, NAME and SUMNAR are shaded.
        ugrd_NarSumm.Bands[0].ColHeadersVisible = ShowMarginInfo.No;

        //Устанавка спец.формата колонки 
        if (ugrd_NarSumm.Bands[0].Columns.FromKey("CHECKED") != null)
            ugrd_NarSumm.Bands[0].Columns.FromKey("CHECKED").Width = Unit.Pixel(30);
        ugrd_NarSumm.Bands[0].Columns.FromKey("CODE").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");
        ugrd_NarSumm.Bands[0].Columns.FromKey("NAME").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");
        ugrd_NarSumm.Bands[0].Columns.FromKey("SUMNAR").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");

        // Only SUMMA is editable, and only when the document is not read-only. Edits reach the
        // server through UpdateSumma.
        ugrd_NarSumm.Bands[0].Columns.FromKey("SUMMA").AllowUpdate = DUC.IsReadOnly() ? AllowUpdate.No : AllowUpdate.Yes;

        //Устанавка спец.формата колонки 
        GridUtilits.SetColumnToCurrency(ugrd_NarSumm, "SUMMA", CurrencyBox);
    }

    /// <summary> Инициализация представления по умолчанию грида ответственных
    /// </summary>
    private void uwgRespons_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The grid is bound only when the responsibility tab is visible and the controller has a
        // DSEdit.
        if (!uwtDocuments.Tabs.FromKey("tabRespons").Visible)
            return;
        if (DUC.DSEdit != null)
            uwgRespons.DataSource = DUC.DSEdit.Tables["RESPONS"];
    }

    /// <summary> Задание параметров грида ответственных
    /// </summary>
    private void uwgRespons_InitializeLayout(object sender, LayoutEventArgs e)
    {
        if (!uwtDocuments.Tabs.FromKey("tabRespons").Visible)
            return;
        var ugrd_Respons = (UltraWebGrid)sender;
        // When the document is read-only, every cell of the grid is locked by default.
        ugrd_Respons.DisplayLayout.AllowUpdateDefault = DUC.IsReadOnly() ? AllowUpdate.No : AllowUpdate.Yes;

        //Устанавливаем размер хранимой величины Ответственных
        GridUtilits.SetColumnProperties(DUC.DSEdit.Tables["RESPONS"], ugrd_Respons);
       //Установка спец.формата колонки
        WebDictionaryManager.SetDictionaryColumn(ugrd_Respons, ugrd_Respons.DisplayLayout.Bands[0].Columns.FromKey("S_NAR"), DUC.RespNarWhereArgs, true);
        // S_NAR and S_PERSON dictionaries are limited by the controller's where-args, while
        // S_RESPONS is not filtered here. PrepareSReponsDLC can filter its list by violation
        // before the dictionary is opened.
        WebDictionaryManager.SetDictionaryColumn(ugrd_Respons, ugrd_Respons.DisplayLayout.Bands[0].Columns.FromKey("S_RESPONS"), null, true);
        WebDictionaryManager.SetDictionaryColumn(ugrd_Respons, ugrd_Respons.DisplayLayout.Bands[0].Columns.FromKey("S_PERSON"), DUC.RespPersonWhereArgs, true);
        // Code-entry columns are linked to their dictionary columns only when the document can be
        // edited.
        if (!DUC.IsReadOnly())
            GridUtilits.SetColumnToDict(ugrd_Respons, new string[] {"S_PERSON_CODE_0",
                                                                        "S_RESPONS_CODE_0",
                                                                        "S_NAR_CODE_0"},
                                                       new string[] {"S_PERSON",
                                                                        "S_RESPONS",
                                                                        "S_NAR"});

        // Columns that hold the fine bounds are read-only when they exist. UpdateRespons asks the
        // controller to refill them through FillMinMax.
        if (ugrd_Respons.Columns.FromKey("TEMP_MIN_VAL") != null)
            ugrd_Respons.Columns.FromKey("TEMP_MIN_VAL").AllowUpdate = AllowUpdate.No;
        if (ugrd_Respons.Columns.FromKey("TEMP_MAX_VAL") != null)
            ugrd_Respons.Columns.FromKey("TEMP_MAX_VAL").AllowUpdate = AllowUpdate.No;
        GridUtilits.SetColumnToCurrency(ugrd_Respons, "VAL", CurrencyBox);

        // Name columns are widened only when they exist.
        if (ugrd_Respons.Columns.FromKey("S_PERSON_NAME_1") != null)
            ugrd_Respons.Columns.FromKey("S_PERSON_NAME_1").Width = Unit.Pixel(200);
        if (ugrd_Respons.Columns.FromKey("S_RESPONS_NAME_1") != null)
            ugrd_Respons.Columns.FromKey("S_RESPONS_NAME_1").Width = Unit.Pixel(200);
        if (ugrd_Respons.Columns.FromKey("S_NAR_NAME_1") != null)
            ugrd_Respons.Columns.FromKey("S_NAR_NAME_1").Width = Unit.Pixel(200);
    }

    /// <summary> Callback метод выбора значений из справочника организаций корреспондента
    /// </summary>
    /// <param name="value">
    /// Значение: value[0] - идентификатор выбранной организации
    /// </param>
    private void dictOrgCorr_ValueChanged(string[] value)
    {
        // An empty array means nothing was chosen and changes nothing. A non-numeric value[0]
        // makes int.Parse throw.
        if (value.Length > 0)
        {
            var org = int.Parse(value[0]);
            // After the organisation changes, the department list controller is re-queried for
            // that organisation and the person list controller gets the controller's
            // CorrPersonWhereArgs again. Each is written back to session under the dictionary
            // client id plus PageId.
            DUC.OrgCorr = org;
            //Выставление для словаря подразделений корреспондента параметров фильтра в разрезе выбранной организации
            SOTDELListController tmpDLC = Session[dictOtdelCorr.ClientID + PageId] as SOTDELListController;
            if (tmpDLC != null)
            {
                tmpDLC.SOrg = org;
                tmpDLC.GetData();
                Session[dictOtdelCorr.ClientID + PageId] = tmpDLC;
            }

            //Выставление для словаря представителей(персоналий) корреспондента параметров фильтра в разрезе выбранной организации
            var persDLC = Session[dictPersonCorr.ClientID + PageId] as DictionaryListController;
            if (persDLC != null)
            {
                persDLC.SetPropertyFromWhereArgs(DUC.CorrPersonWhereArgs);
                persDLC.GetData();
                Session[dictPersonCorr.ClientID + PageId] = persDLC;
            }
        }
    }

    /// <summary> Callback метод выбора значения из справочника подразделений корреспондента
    /// </summary>
    private void dictOtdelCorr_ValueChanged(string[] value)
    {
        // An empty array leaves the department unchanged.
        if (value.Length > 0)
            DUC.OtdelCorr = int.Parse(value[0]);
    }

    /// <summary> Callback метод выбора значения из справочника представителей(персоналий) корреспондента
    /// </summary>
    private void dictPersonCorr_ValueChanged(string[] value)
    {
        // An empty array leaves the representative unchanged.
        if (value.Length > 0)
            DUC.PersonCorr = int.Parse(value[0]);
    }

    #region Ajax methods
    /// <summary> Обработчик закрытия формы документа.
    /// </summary>
    /// <param name="oEvent">true - сохранить изменения в документе, false - нет</param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string OnUnload(bool oEvent)
    {
        // The result is the saved document link, such as "42", on success; "#" followed by the
        // message on a save error or exception; or null after a cancel. The client tells these
        // apart by the leading "#".
        string res = null;
        try
        {
            if(string.IsNullOrEmpty(DocumentLink))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            // OnUnload checks the stored link and page id before touching the controller.
            var duc = DUC;
            if (oEvent)
            {
                // Save errors are read from the controller's HasErrors and ErrorMessage.
                duc.Save();
                if (!duc.HasErrors)
                    res = duc.SavedLink.ToString();
                else
                    res = "#" + duc.ErrorMessage;
            }
            else
                duc.Cancel();
            // The controller reference is cleared after both save and cancel. When an exception
            // occurs before this line, DUC stays in session.
            DUC = null;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при сохранении документа ", ex);
            res = "#" + ex.Message;
        }
        return res;
    }

    /// <summary> Применение данных на странице в документ
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ApplyCommit()
    {
        // Ajax methods write directly into DUC rows, and this call hands those changes to
        // DUC.Apply.
        DUC.Apply();
    }

    /// <summary> Обработчик изменения значения поля документа
    /// </summary>
    /// <param name="column">Название колонки</param>
    /// <param name="value">Значение</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ColumnValueChanged(string column, object value)
    {
        try
        {
            // A null value from the client becomes DBNull so the DataRow accepts it as empty.
            if (value == null)
                value = DBNull.Value;

            // The column name comes from the client unchecked. An unknown column or a wrong type
            // ends in the catch below, where the message is logged and rethrown as an
            // ApplicationException.
            DUC.Row[column] = value;
        }
        catch (Exception ex)
        {
            string msg = string.Format("Ошибка при изменении значения поля документа, {0}", ex.Message);
            Loggers.Main.ErrorFormat(msg);
            throw new ApplicationException(msg);
        }
    }


    /// <summary> Обработчик изменения значения реквизита документа
    /// </summary>
    /// <param name="document">Документ</param>
    /// <param name="docprop">Реквизит</param>
    /// <param name="type">Тип</param>
    /// <param name="value">Значение</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateDocPropValue(int document, int docprop, int type, object value)
    {
        try
        {
            if (value == null)
                value = DBNull.Value;

            // The filter is built from two integers, so no quoting is needed. For example,
            // document 10 and property 3 give "DOCUMENTS = 10 and S_PROP = 3".
            DataRow[] rows = DUC.DSEdit.Tables["DOCPROP"].Select(String.Format("DOCUMENTS = {0} and S_PROP = {1}", document, docprop));
            DataRow row = rows.Length == 0 ? null : rows[0];
            // A missing property row is created and added first, so the first edit of a property
            // inserts it and later edits update it.
            if (row == null)
            {
                row = DUC.DSEdit.Tables["DOCPROP"].NewRow();
                row["DOCUMENTS"] = document;
                row["S_PROP"] = docprop;
                DUC.DSEdit.Tables["DOCPROP"].Rows.Add(row);
            }
            // DBNull is stored as is. Any other value is converted from its displayed text to the
            // database form of the given CalcType code.
            row["VAL"] = Convert.IsDBNull(value) ? value : SettingsManager.DisplayValToDB(value.ToString(), Calc.ToType(type));
            row.EndEdit();
        }
        catch (Exception ex)
        {
            string msg = string.Format("Ошибка при изменении реквизита документа, {0}", ex.Message);
            Loggers.Main.ErrorFormat(msg);
            throw new ApplicationException(msg);
        }
    }

    /// <summary> Обновление значения хранимой величины грида санкций на сервере
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateSumma(int nar, decimal summa)
    {
        // Only the first row for the violation is changed. An unknown violation is ignored without
        // error.
        DataRow[] rows = DUC.DTDocMoney.Select(string.Format("S_NAR={0}", nar));
        if (rows.Length > 0)
            rows[0]["SUMMA"] = summa;
    }

    /// <summary> Обновление значения чекбокса грида санкций на сервере
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateCheck(int nar, bool check)
    {
        // Only the first row for the violation is changed. An unknown violation is ignored without
        // error.
        DataRow[] rows = DUC.DTDocMoney.Select(String.Format("S_NAR={0}", nar));
        if (rows.Length > 0)
            rows[0]["CHECKED"] = check;
    }

    /// <summary> Обновление значения в таблице ответственных на сервере
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateRespons(int respons, string column, object value)
    {
        // Rows.Find uses the table's primary key, so an unknown link changes nothing.
        DataRow row = DUC.DSEdit.Tables["RESPONS"].Rows.Find(respons);
        if (row != null)
        {
            row[column] = value == null ? DBNull.Value : value;
            //при изменении статьи или должности переискиваем границы допустимых значений штрафов
            if (column == "S_NAR" || column == "S_RESPONS")
                DUC.FillMinMax(row);
        }
    }

    /// <summary> Добавление строки в RESPONS
    /// </summary>
    /// <returns>Идентификатор новой строки</returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public int AddRespons()
    {
        // The new row is tied to the current document before it is added.
        var row = DUC.DSEdit.Tables["RESPONS"].NewRow();
        row["DOCUMENTS"] = DUC.Row["LINK"];
        DUC.DSEdit.Tables["RESPONS"].Rows.Add(row);
        // AfterAddRespons runs after the row is added, and the returned LINK is read only after
        // that. The client gets whatever key the table or controller assigned.
        DUC.AfterAddRespons(row);
        return Convert.ToInt32(row["LINK"]);
    }

    /// <summary> Удаление строки из RESPONS
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DeleteRespons(int link)
    {
        DataRow row = DUC.DSEdit.Tables["RESPONS"].Rows.Find(link);
        if (row != null)
            row.Delete();
    }

    /// <summary> Добавление строки в NARREMOVE
    /// </summary>
    /// <returns>Идентификатор новой строки</returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public int AddNarRemove()
    {
        // The new row is tied to the current document, which keeps it inside the DOCUMENTS filter
        // set in uwgNarRemove_InitializeLayout.
        var row = DUC.DSEdit.Tables["NARREMOVE"].NewRow();
        row["DOCUMENTS"] = DUC.Row["LINK"];
        DUC.DSEdit.Tables["NARREMOVE"].Rows.Add(row);
        return Convert.ToInt32(row["LINK"]);
    }

    /// <summary> Удаление строки из NARREMOVE
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DeleteNarRemove(int link)
    {
        // Delete marks an existing row as deleted, and an unknown link does nothing.
        DataRow row = DUC.DSEdit.Tables["NARREMOVE"].Rows.Find(link);
        if (row != null)
            row.Delete();
    }

    /// <summary> Обновление значения в таблице NARREMOVE на сервере
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateNarRemove(int link, string column, object val)
    {
        // Null becomes DBNull. For columns whose name starts with "DT", the text is parsed as a
        // date in the server's current culture, and text that does not parse is stored as DBNull.
        object value = val == null ? DBNull.Value : val;
        DateTime outdt;
        if (val != null && column.StartsWith("DT"))
            value = DateTime.TryParse(val.ToString(), out outdt) ? outdt : DBNull.Value;
        DataRow row = DUC.DSEdit.Tables["NARREMOVE"].Rows.Find(link);
        if (row != null)
            row[column] = value;
    }
    #region DLC methods

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareLC(string listID, string code)
    {
        // The list controller is prepared for the given code by the shared Misc helper.
        Misc.PrepareLC(listID, code);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareSReponsDLC(int nar, string listID)
    {
        // Without a stored list controller there is nothing to filter, and the call returns
        // quietly.
        if (Session[listID] == null) return;
        var dlc = (ListController)Session[listID];
        // The responsibility list is limited to entries for the chosen violation through the
        // "SNar" argument.
        var whereArgs = new System.Collections.Generic.Dictionary<string, object> { { "SNar", nar } };
        dlc.SetPropertyFromWhereArgs(whereArgs);
        Session[listID] = dlc;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareSNarDLC(string listID)
    {
        if (Session[listID] == null) return;
        var dlc = (ListController)Session[listID];
        // The violation list gets the same where-args as the S_NAR grid column.
        dlc.SetPropertyFromWhereArgs(DUC.RespNarWhereArgs);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictPersonP_BeforeCallDictionary(string listID, string pageID)
    {
        // The session key is the list id plus page id, matching the ClientID plus PageId keys used
        // by the correspondent dictionaries.
        var dlc = HttpContext.Current.Session[listID + pageID] as DictionaryListController;
        if (dlc == null)
            throw new Exception("Нет данных!");
        // Before the dictionary opens, its list controller gets GetPersonWhereArgs(true).
        dlc.SetPropertyFromWhereArgs(DUC.GetPersonWhereArgs(true));
    }

    #endregion

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CheckSave(string sOrgLinks, string sOrgPersonLinks, string persons)
    {
        // Collects the organisations, the organisation person and the selected persons, then
        // passes them to the revision controller for this document.
        int linkDocument = (int)DUC.Row["LINK"];
        // список подразделений
        List<int> orgLinks = null;
        // With no posted list, organisations come from the revision's document row or, outside a
        // revision, from SelectedOrgs, as in Page_Load.
        if (String.IsNullOrEmpty(sOrgLinks))
        {
            if (DUC.RUC != null && DUC.RUC.Row != null)
            {
                DataRow orgRow = DUC.RUC.GetRevizDocRow((int)DUC.Row["LINK"]);
                if (orgRow != null)
                    orgLinks = DataUtils.GetLinks(orgRow.GetChildRows("REVIZDOCORG"), "S_ORG");
            }
            else
                orgLinks = DUC.SelectedOrgs;
        }
        else
            orgLinks = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(sOrgLinks);
        // список сотрудников(для контролёров)
        List<int> orgPersonLinks = null;
        // With no posted list, the only entry is SelectedOrgPerson, which may be 0. Only the first
        // entry is passed on.
        if (String.IsNullOrEmpty(sOrgPersonLinks))
            orgPersonLinks = new List<int> { DUC.SelectedOrgPerson };
        else
            orgPersonLinks = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(sOrgPersonLinks);
        // список персоналий
        List<int> personLinks = new List<int>();
        // persons holds entries like "A:true;B:false". Entries without exactly one colon are
        // skipped. For each "true" entry, the first revision person whose visible value matches
        // the text, ignoring case, is added by link.
        foreach(string item in persons.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries))
            if (item.Split(new char[] { ':' }).Length == 2)
            {
                string[] arr = item.Split(new char[] { ':' });
                if (Convert.ToBoolean(arr[1]))
                    foreach (int link in DUC.RUC.SPLC.Links)
                        if (DUC.RUC.SPLC.GetVisibleValue(DUC.RUC.SPLC.Data.DataSet.Tables["S_PERSON"].Rows.Find(link)).Equals(arr[0], StringComparison.InvariantCultureIgnoreCase))
                        {
                            personLinks.Add(link);
                            break;
                        }
            }
        // FillRevizDoc is called only inside a revision. Without one, the collected lists are not
        // used.
        if (DUC.RUC != null)
            DUC.RUC.FillRevizDoc(linkDocument, orgLinks, orgPersonLinks[0], personLinks, true, true);
    }
    #endregion
}
