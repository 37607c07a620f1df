/*
 * Edits one certificate row (table CERTIF) of an audit, together with the audit document it
 * belongs to, and keeps all working state in session between requests. On the first request
 * Page_Load copies the audit's edit dataset, finds or creates the certificate row, and opens it
 * and the document row for editing. It then fills the page controls and stores index-to-link maps
 * for the person and organisation lists. Later AJAX calls write field, member and property changes
 * into these session-held rows. OnUnload either merges the copy back and saves the document, or
 * rolls both back, and then clears the per-page session entries. SavePersonsAndOrgs and the
 * value-change methods rely on session entries that Page_Load created, so they only work after it.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Allabex.Core;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.Exceptions;
using Allabex.Core.Logging;
using Allabex.Core.WebControls;
using Allabex.Core.WebResources;
using Allabex.Core.WebViews;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;

using Convert = System.Convert;

using Infragistics.WebUI.UltraWebGrid;
using AjaxPro;

public partial class FormRowCertif : IBasePageRevizEdit
{
    /// <summary>
    /// Reinterprets the base page controller as the audit controller; its Row is the audit row and
    /// its DSEdit holds the audit's CERTIF, T_CERTIF_SPERSON and T_CERTIF_SORG tables used below.
    /// </summary>
    protected new RevizUpdController UpdController { get { return (RevizUpdController)base.UpdController; } }

    /// <summary>
    /// Stored under the session key "DOCPROP", which the static layout handler reads directly
    /// because it has no page instance.
    /// </summary>
    public DataTable DTDocProp
    {
        get { return Session["DOCPROP"] as DataTable; }
        set { Session["DOCPROP"] = value; }
    }

    /// <summary>
    /// Keyed by PageId, so each open page keeps its own document controller across postbacks and
    /// AJAX calls.
    /// </summary>
    public DocumentsUpdController DUC
    {
        get { return Session["DUC_CERTIF_" + PageId] as DocumentsUpdController; }
        set { Session["DUC_CERTIF_" + PageId] = value; }
    }

    /// <summary>
    /// Falls back to "0" when nothing is stored, so callers get a parseable link even before the
    /// query string was read.
    /// </summary>
    public string DocumentLink
    {
        get { var val = Session["FormRowCertif_Link"] as string; return val ?? "0"; }
        set { Session["FormRowCertif_Link"] = value; }
    }

    /// <summary>
    /// Maps a person's position in listPerson, after filtered items are removed, to its S_PERSON
    /// link; SavePersonsAndOrgs turns client positions back into links through it.
    /// </summary>
    private Dictionary<int, int> PersonItems
    {
        get { return Session["PersonItems"] as Dictionary<int, int>; }
        set { Session["PersonItems"] = value; }
    }

    /// <summary>
    /// Same position-to-link map as PersonItems, built for listOrg with S_ORG links.
    /// </summary>
    private Dictionary<int, int> OrgItems
    {
        get { return Session["OrgItems"] as Dictionary<int, int>; }
        set { Session["OrgItems"] = value; }
    }

    /// <summary>
    /// Keyed by both PageId and DocumentLink, so the row being edited is found again only for the
    /// same page and document pair.
    /// </summary>
    private DataRow RowCertif
    {
        get { return Session["RowCertif_" + PageId + "_" + DocumentLink] as DataRow; }
        set { Session["RowCertif_" + PageId + "_" + DocumentLink] = value; }
    }

    /// <summary>
    /// True when the page opened an existing certificate and false for a new one; OnUnload uses it
    /// to decide between removing and rolling back the row. An absent session value reads as false.
    /// </summary>
    private bool ForEdit
    {
        get { return Session["ForEdit"] == null ? false : Convert.ToBoolean(Session["ForEdit"]); }
        set { Session["ForEdit"] = value; }
    }

    //контроллер лк для получения признака наличия подписи у сотрудника

    private SDOCVIDListController DocvidLC
    {
        get { return Session["DocvidLC"] as SDOCVIDListController; }
        set { Session["DocvidLC"] = value; }
    }

    /// <summary>
    /// View state is kept in the session under one fixed key instead of being sent to the client;
    /// SavePageStateToPersistenceMedium writes to the same key.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Session["Plugins_Revisions_FormRowCertif"];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session.Add("Plugins_Revisions_FormRowCertif", viewState);
    }



    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e)
    {
        //
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        //
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {    
        this.uwgDocProp.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDocProp_InitializeDataSource);
        this.uwgDocProp.InitializeLayout += new InitializeLayoutEventHandler(uwgDocProp_InitializeLayout);
    }
    #endregion


    #region Events

    /// <summary>
    /// Инициализация страницы
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [JavaScriptLoad(ScriptsAllKey.ListControlItemObject, ScriptsAllKey.DropDownGrid, ScriptsAllKey.PopupImageMenu, ScriptsAllKey.WebDictionary, ScriptsAllKey.WebDictionaryUI)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers the page type with AjaxPro so the client can call the methods marked
        // AjaxMethod below.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormRowCertif));

        Scripts.RegisterAllScripts(Page);

        Page.Title = Misc.PadString(Page.Title);
        try
        {
            // Read on every request, so the session value always follows the link of the page now
            // being served.
            DocumentLink = Request.QueryString["DocumentLink"];
            GetData();
            DataRow row = UpdController.Row;

            UpdController.RefreshPersonLinks();
            SPERSONListController lc = UpdController.SPLC;            

            SORGListController lcORG = Session["DictionaryControl_SORG" + PageId] as SORGListController;

            // The certificate's document is edited by the audit's document controller (as in
            // FormUpdDocuments), taken from the audit on each first request (not the one of a
            // certificate closed without OK or Cancel; a field's callback keeps it) and opened on
            // DocumentLink unless it already holds a new document.
            if (!IsPostBack && (Request.Form[ControlManager.ControlField] == null || DUC == null))
                DUC = UpdController.DLC.UpdController as DocumentsUpdController;
            // Opens the document only when the controller has no current row, so a new document
            // that is already being edited is not replaced.
            if (!IsPostBack && DUC != null && DUC.Row == null)
                DUC.Edit(int.Parse(DocumentLink));

            //контроллер документа, по которому строится отчет
            DocumentsUpdController docUC = DUC;
            if (docUC == null)
                throw new ArgumentException("Нет данных!");

            DataRow rowCertif = null;
            if (!IsPostBack)
            {

                bool bNew = false;
                if (RowCertif == null)
                {
                    // Clone plus merge gives a private copy of the audit dataset; the certificate
                    // is edited in this copy and reaches UpdController.DSEdit only through the
                    // merges in OnUnload and ApplyCommit.
                    DataSet ds = UpdController.DSEdit.Clone();
                    DataUtils.MergeHard(ds, UpdController.DSEdit);
                    DataTable tbl = ds.Tables["CERTIF"];

                    // Puts the document row into edit mode, so the later DUC.Save or DUC.Cancel
                    // ends or discards the field changes made through the AJAX methods.
                    DUC.Row.BeginEdit();

                    // A non-empty "New" parameter creates a certificate linked to the current
                    // audit and document; otherwise the existing one is looked up by the same two
                    // links.
                    if (!string.IsNullOrEmpty(Request.QueryString["New"]))
                    {
                        ForEdit = false;
                        rowCertif = tbl.NewRow();
                        rowCertif["REVIZ"] = UpdController.Row["LINK"];
                        rowCertif["DOCUMENTS"] = DUC.Row["LINK"];
                        bNew = true;

                        tbl.Rows.Add(rowCertif);
                    }
                    else
                    {
                        ForEdit = true;
                        int doc = int.Parse(DocumentLink);
                        // Both links are numeric, so they go into the filter unquoted, e.g.
                        // "DOCUMENTS = 42 and REVIZ = 7".
                        DataRow[] rows = tbl.Select(String.Format("DOCUMENTS = {0} and REVIZ = {1}", doc, UpdController.Row["LINK"]));
                        if (rows.Length > 0)
                            rowCertif = rows[0];
                    }
                    // Cached so that later requests for the same page and document reuse this row
                    // and copy instead of building new ones.
                    RowCertif = rowCertif;
                }
                else
                    rowCertif = RowCertif;

                // Reached when an existing certificate was requested but the filter matched no
                // row.
                if (rowCertif == null)
                {
                    Loggers.Main.ErrorFormat("Не найден линк в таблице CERTIF, DOCUMENTS = {0}, REVIZ = {1}", DocumentLink, UpdController.Row["LINK"]);
                    throw new ArgumentException("Нет данных!");
                }

                // Opening the row for editing lets OnUnload undo every change with CancelEdit, or
                // accept them with EndEdit.
                rowCertif.BeginEdit();

                btnFiles.FUC.Fill(docUC);
                btnFiles.ClientOnBeforeClick = "btnFiles_BeforeClick();";
                btnFiles.ClientOnAfterClick = "btnFiles_AfterClick();";

                NUMBER.Value = docUC.Row["NUMBER"];
                DT.Value = docUC.Row["DT"];
                DT.ClientSideEvents.ValueChanged = "DT_ValueChanged";
                // Audit period dates are shown for reference only and cannot be changed here.
                DTMONEY1.Value = row["DTMONEY1"];
                DTMONEY1.ReadOnly = true;
                DTMONEY2.Value = row["DTMONEY2"];
                DTMONEY2.ReadOnly = true;
                DT1.Value = rowCertif["DT1"];
                // DT1 and DT2 share one client handler; their values reach the certificate row
                // through DTCertifColumnValueChanged.
                DT1.ClientSideEvents.ValueChanged = "DTCertif_ValueChanged";
                DT2.Value = rowCertif["DT2"];
                DT2.ClientSideEvents.ValueChanged = "DTCertif_ValueChanged";

                // Only persons whose links are in lc.Links are listed, taken from the S_PERSON
                // table.
                listPerson.FillList<int>(lc.Data.DataSet.Tables["S_PERSON"], lc.Links);

                List<ListItem> itemsToRemove = new List<ListItem>();

                // формируем тултипы
                foreach (ListItem item in listPerson.Items)
                {
                    string message = string.Empty;
                    // Walks the audit's other certificates. The first one that contains this
                    // person decides the result. If its DT1..DT2 covers the audit row's DT1..DT2
                    // (for example 01.01-31.12 against 01.03-30.06), the person is queued for
                    // removal. Otherwise the item is greyed and one tooltip line
                    // "dd.MM.yyyy-dd.MM.yyyy: organisation" is added for each organisation of that
                    // certificate.
                    foreach (DataRow chRow in row.GetChildRows("CERTIF"))
                    {
                        if (!chRow["LINK"].Equals(rowCertif["LINK"]))
                        {
                            foreach (DataRow chChRow in chRow.GetChildRows("T_CERTIF_SPERSON"))
                            {
                                if (chChRow["S_PERSON"].ToString() == item.Value)
                                {
                                    if (((DateTime)chRow["DT1"]) <= ((DateTime)row["DT1"]) && ((DateTime)chRow["DT2"]) >= ((DateTime)row["DT2"]))
                                    {
                                        itemsToRemove.Add(item);
                                        break;
                                    }
                                    else
                                    {
                                        foreach (DataRow chChChRow in chRow.GetChildRows("T_CERTIF_SORG"))
                                        {
                                            item.Attributes["style"] = "background-color:lightgray";
                                            ListItem orgItem = listOrg.Items.FindByValue(chChChRow["S_ORG"].ToString());
                                            if (orgItem != null)
                                                message = String.Format("{0}{1}-{2}: {3}\n", message, ((DateTime)chRow["DT1"]).ToString("dd.MM.yyyy"), ((DateTime)chRow["DT2"]).ToString("dd.MM.yyyy"), orgItem.Text);

                                        }
                                    }
                                    // Only one match per certificate is possible, so the scan of
                                    // that certificate's members stops here.
                                    break;
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(message))
                        item.Attributes["title"] = message;
                }

                // Preselects the persons already linked to the edited certificate.
                foreach (DataRow chRow in rowCertif.GetChildRows("T_CERTIF_SPERSON"))
                {
                    ListItem item = listPerson.Items.FindByValue(chRow["S_PERSON"].ToString());
                    if (item != null)
                        item.Selected = true;
                }

                if (lcORG != null)
                    listOrg.FillList<int>(lcORG.Data.DataSet, lcORG.Links);

                // Same scan as for persons, reversed: an organisation used by another certificate
                // is greyed, and the tooltip lists that certificate's period with each of its
                // persons. Organisations are never removed from the list.
                foreach (ListItem item in listOrg.Items)
                {
                    string message = string.Empty;                   
                    foreach (DataRow chRow in row.GetChildRows("CERTIF"))
                    {
                        if (!chRow["LINK"].Equals(rowCertif["LINK"]))
                        {
                            foreach (DataRow chChRow in chRow.GetChildRows("T_CERTIF_SORG"))
                            {
                                if (chChRow["S_ORG"].ToString() == item.Value)
                                {
                                    foreach (DataRow chChChRow in chRow.GetChildRows("T_CERTIF_SPERSON"))
                                    {
                                        item.Attributes["style"] = "background-color:lightgray";
                                        ListItem orgItem = listPerson.Items.FindByValue(chChChRow["S_PERSON"].ToString());
                                        if (orgItem != null)
                                            message = String.Format("{0}{1}-{2}: {3}\n", message, ((DateTime)chRow["DT1"]).ToString("dd.MM.yyyy"), ((DateTime)chRow["DT2"]).ToString("dd.MM.yyyy"), orgItem.Text);                                           
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(message))
                        item.Attributes["title"] = message.TrimEnd('\n');
                }

                foreach (DataRow chRow in rowCertif.GetChildRows("T_CERTIF_SORG"))
                {
                    ListItem item = listOrg.Items.FindByValue(chRow["S_ORG"].ToString());
                    if (item != null)
                        item.Selected = true;
                }

                // Removal must happen before the position maps below are built, otherwise the
                // positions sent back by the client would point at the wrong links.
                foreach (ListItem item in itemsToRemove)
                    listPerson.Items.Remove(item);

                Dictionary<int, int> personItems = new Dictionary<int, int>();
                int personIndex = 0;
                foreach (ListItem item in listPerson.Items)
                {
                    // A new certificate starts with every remaining person selected.
                    if (bNew)
                        item.Selected = true;

                    // Example: after one removal the list keeps items with links 15, 9 and 40,
                    // giving the map 0→15, 1→9 and 2→40.
                    personItems.Add(personIndex, Convert.ToInt32(item.Value));
                    personIndex++;
                }
                PersonItems = personItems;

                Dictionary<int, int> orgItems = new Dictionary<int, int>();
                int orgIndex = 0;
                foreach (ListItem item in listOrg.Items)
                {
                    if (bNew)
                        item.Selected = true;
                    orgItems.Add(orgIndex, Convert.ToInt32(item.Value));
                    orgIndex++;
                }
                OrgItems = orgItems;

                // The audit basis is shown read-only from the audit row; the responsible person is
                // bound to S_PERSONP of the document row and filtered by RukWhereArgs.
                dictOsnov.ReadOnly = true;
                dictOsnov.DataSource = row;
                dictOsnov.DataSourceFieldLinks = "S_ROSNOV";
                dictOsnov.DataBind();

                dictPerson.DataSource = docUC.Row;
                dictPerson.DataSourceFieldLinks = "S_PERSONP";
                dictPerson.WhereArgs = SPERSONListController.RukWhereArgs;
                // Attached only on the first request, because this whole branch runs only when the
                // page is not posted back.
                dictPerson.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictPerson_ValueChanged);
                dictPerson.DataBind();

                // контроллер лк для получения признака наличия подписи у сотрудника
                DocvidLC = new SDOCVIDListController();

                // Loaded from the document's type (S_DOCVID) so the property grid shows the
                // properties defined for that type.
                DTDocProp = DUC.GetDocPropTable((int)DUC.Row["S_DOCVID"]);
            }
        }
        catch (Exception ex)
        {
            // Logs the full exception and rethrows it wrapped, keeping the original as the inner
            // exception.
            Loggers.Main.ErrorFormat("Ошибка при загрузке страницы {0}{1}{2}", ex.Message, Environment.NewLine, ex);
            throw new ApplicationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Инициализация источника данных реквизитов документа
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgDocProp_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // On postbacks the property table is rebuilt from the document controller, so the grid
        // reflects rows added or changed by UpdateDocPropValue. With no table the grid stays
        // unbound.
        if (IsPostBack)
            DTDocProp = DUC.GetDocPropTable((int)DUC.Row["S_DOCVID"]);

        if (DTDocProp == null)
            return;

        UltraWebGrid uwg = sender as UltraWebGrid;
        uwg.DataSource = DTDocProp;
    }

    /// <summary>
    /// Инициализация представления реквизитов документа
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void uwgDocProp_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Static handler, so the property table is read straight from the session under the same
        // key that DTDocProp uses.
        UltraWebGrid uwg = sender as UltraWebGrid;
        DataTable dtDocProp = System.Web.HttpContext.Current.Session["DOCPROP"] as DataTable;

        GridUtilits.SetDocPropEditor(uwg, dtDocProp);

        WebDictionaryManager.SetDictionaryColumn(uwg,
            uwg.DisplayLayout.Bands[0].Columns.FromKey("S_PROP"),
            new string[] { "NAME" }, null, true);

        // Rows are shown in ORD order. Only the VAL column is explicitly made editable here, and
        // the TYPE column displays CalcType names.
        uwg.DisplayLayout.Bands[0].SortedColumns.Clear();
        UltraGridColumn col = uwg.DisplayLayout.Bands[0].Columns.FromKey("ORD");
        col.SortIndicator = SortIndicator.Ascending;
        uwg.DisplayLayout.Bands[0].SortedColumns.Add(col);

        uwg.DisplayLayout.Bands[0].ColHeadersVisible = ShowMarginInfo.No;
        uwg.Columns.FromKey("VAL").AllowUpdate = AllowUpdate.Yes;
        GridUtilits.SetColumnEnumList(uwg, "TYPE", typeof(CalcType));

        if (dtDocProp != null)
            GridUtilits.SetColumnProperties(dtDocProp, uwg);
        uwg.Columns.FromKey("S_PROP_NAME").Width = Unit.Pixel(200);
    }

    /// <summary>
    /// Смена ответственного лица
    /// </summary>
    /// <param name="value"></param>
    void dictPerson_ValueChanged(string[] value)
    {
        // The first selected value is parsed. A missing, unparsable or non-positive link, e.g. ""
        // giving 0, clears S_PERSONP to DBNull; "15" stores 15.
        if (value.Length > 0)
        {
            int linkPerson;
            int.TryParse(value[0], out linkPerson);
            DUC.Row["S_PERSONP"] = linkPerson > 0 ? (object)linkPerson : DBNull.Value;
        }
    }

    #endregion


    #region Methodes

    /// <summary>
    /// Изменение значения в одноименной колонке карты реквизитов документа
    /// при изменении значения в западающем списке
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DUCColumnValueChanged(string column, string value)
    {
        // Only the "DT" column is converted from string to a date; any other column gets the raw
        // string. A null value clears the column to DBNull.
        object newVal = (value != null ? (column == "DT" ? Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(value) : (object)value) : DBNull.Value);
        DUC.Row[column] = newVal;
    }

    /// <summary>
    /// Изменение значения в одноименной колонке карты реквизитов документа
    /// при изменении значения в западающем списке
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void DTCertifColumnValueChanged(string column, string value)
    {
        // Every value is treated as a date, so this is meant for the certificate's date columns
        // such as DT1 and DT2. Null clears the column.
        object newVal = (value != null ? Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(value) : (object)DBNull.Value);
        RowCertif[column] = newVal;
    }

    /// <summary>
    /// Выгрузка страницы редактирования сведений о проведении проверки документа
    /// </summary>
    /// <param name="oEvent">true - по кнопке ОК, false - по кнопке Отмена
    /// (параметр передается ajax методу, чтобы зафиксировать завершение транзакции
    /// на возвращаемом объекте транзакции)</param>
    /// <returns>При оEvent = true связь введенной проверки</returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string OnUnload(bool oEvent)
    {
        string res = null;
        try
        {
            // Дополнительная проверка из-за того, что страница открывается в нескольких вкладках
            if (string.IsNullOrEmpty(DocumentLink))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");

            // OK accepts the certificate edits, merges the private copy back into the audit
            // dataset, and then saves the document. The result is the saved link on success, or
            // "#" followed by the error text.
            if (oEvent)
            {
                RowCertif.EndEdit();
                DataUtils.MergeHard(UpdController.DSEdit, RowCertif.Table.DataSet);

                bool blnRet = DUC.Save();
                res = blnRet ? DUC.SavedLink.ToString() : "#" + DUC.ErrorMessage;
            }
            else
            {
                // A certificate created on this page is dropped from the copy; an existing one
                // gets its values from before BeginEdit back. Either way the document edit is
                // cancelled too.
                if(RowCertif.RowState == DataRowState.Added && !ForEdit)
                    RowCertif.Table.Rows.Remove(RowCertif);
                else
                    RowCertif.CancelEdit();
                DUC.Cancel();
            }
            // Clearing both entries makes the next open of this page and document start from a
            // fresh controller and a fresh copy.
            DUC = null;
            RowCertif = null;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            // The rethrown exception carries only the message; the details are in the log.
            throw new ApplicationException(ex.Message);
        }
        return res;
    }

    /// <summary>
    /// Сохранение персон и организаций
    /// </summary>
    /// <param name="personValues">Человечки состав-той комиссии</param>
    /// <param name="orgValues">Оргианизации-участницы комиссии</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SavePersonsAndOrgs(string personValues, string orgValues)
    {
        Dictionary<int, bool> personDictionary = new Dictionary<int, bool>();

        // Each input is a list like "0#true;2#false;" of list position and selected flag. Empty
        // entries are skipped. A position absent from the stored map, or one repeated twice,
        // throws.
        foreach (string pair in personValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int key = Convert.ToInt32(pair.Split(new char[] { '#' })[0]);
            bool value = Convert.ToBoolean(pair.Split(new char[] { '#' })[1]);
            int linkPerson = PersonItems[key];
            personDictionary.Add(linkPerson, value);
        }

        Dictionary<int, bool> orgDictionary = new Dictionary<int, bool>();

        foreach (string pair in orgValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int key = Convert.ToInt32(pair.Split(new char[] { '#' })[0]);
            bool value = Convert.ToBoolean(pair.Split(new char[] { '#' })[1]);
            int linkOrg = OrgItems[key];
            orgDictionary.Add(linkOrg, value);
        }

        // Link rows of the certificate are updated from the link-to-flag dictionaries by
        // RevizUpdController.SetCertifLinks.
        RevizUpdController.SetCertifLinks(RowCertif, "T_CERTIF_SPERSON", "S_PERSON", personDictionary);
        RevizUpdController.SetCertifLinks(RowCertif, "T_CERTIF_SORG", "S_ORG", orgDictionary);

        // The document's approval date is set equal to its document date whenever the members are
        // saved.
        DUC.Row["DTUTV"] = DUC.Row["DT"];
    }

    /// <summary>
    /// Подтверждение проверки документа
    /// </summary>
    /// <returns>пустая строка если все прошло успешно, иначе строка ошибки</returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ApplyCommit()
    {
        // Same merge as in OnUnload, but the row is opened again afterwards, so a later OK or
        // Cancel still finds it in edit mode. An empty string means the apply succeeded.
        RowCertif.EndEdit();
        DataUtils.MergeHard(UpdController.DSEdit, RowCertif.Table.DataSet);
        RowCertif.BeginEdit();

        bool blnRet = DUC.Apply();
        return !blnRet ? "#" + DUC.ErrorMessage : "";
    }

    /// <summary>
    /// Обновление реквизита документа
    /// </summary>
    /// <param name="document">связь документа</param>
    /// <param name="docprop">связь реквизита</param>
    /// <param name="type">тип реквизита</param>
    /// <param name="value">значение</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateDocPropValue(int document, int docprop, int type, object value)
    {
        try
        {
            // Если на клиенте вернулось значение "", то технические шаблоны
            // передают null, что вызывает рассинхронизацию значения в БД и
            // отображения шаблонов. Поэтому преобразуем null в Dbnull.Value
            if (value == null)
                value = DBNull.Value;

            // Looks for the property value row of this document and property in the document's
            // edit dataset; a new row is added when there is none yet.
            DataRow[] rs = DUC.DSEdit.Tables["DOCPROP"].Select(String.Format("DOCUMENTS = {0} and S_PROP = {1}", document, docprop));
            DataRow r = (rs.Length == 0) ? null : rs[0];

            if (r == null)
            {
                r = DUC.DSEdit.Tables["DOCPROP"].NewRow();
                r["DOCUMENTS"] = document;
                r["S_PROP"] = docprop;

                DUC.DSEdit.Tables["DOCPROP"].Rows.Add(r);
            }

            // Non-null values are converted from their displayed text to the stored form of the
            // property's type; DBNull is stored unchanged.
            r["VAL"] = !Convert.IsDBNull(value) ? SettingsManager.DisplayValToDB(value.ToString(), Calc.ToType(type)) : value;
            r.EndEdit();
        }
        catch (Exception ex)
        {
            // The wrapped exception carries only the message text built here.
            string textError = String.Format("Ошибка при изменении реквизита документа, {0}", ex.Message);

            Loggers.Main.ErrorFormat(textError);
            throw new ApplicationException(textError);
        }

    }

    /// <summary>
    /// Ленивая загрузка
    /// </summary>
    /// <param name="listID">идентификатор подгружаемого списка</param>
    /// <param name="code">код категории классификатора</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareLC(string listID, string code)
    {
        // Delegates lazy loading of the requested list, identified by listID, for the given
        // classifier code to the shared helper.
        Misc.PrepareLC(listID, code);
    }
    #endregion
}
