/*
 * Backs the editing page for the main fields of the record held in UpdController.Row and for its
 * participant and cost grids. Page_Load calls GetData, fills the controls from UpdController.Row,
 * and binds the dictionary controls. The grids bind to tables of m_dataSet and write cell edits
 * into the same-named tables of UpdController.DSEdit. The AjaxPro methods serve client requests
 * and call GetData before they touch data. Several Before/After pairs share dictionary controllers
 * through Session: the Before call stores one under a client-supplied key, and the After call
 * reads it back and applies the selection.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ASP {
    
    
    /// <summary>
    /// RevizCommon class.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("")]
    [AjaxPro.AjaxNamespaceAttribute("RevizCommon")]
    public partial class RevizCommon : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState {

        /// <summary>
        /// Name of the participants table. uwgRevizor binds to this table, and Page_Load counts its
        /// rows. AddPersonPart finds rows in it by primary key. It also serves as a column key:
        /// PERSON_PART rows point back to participant rows through this column.
        /// </summary>
        private const string m_nameTableOfUwgRevizor = "T_REVIZ_SPERSON";
        /// <summary>
        /// Name of the cost table bound to uwgZatr. uwgZatr_UpdateCell finds a row in it by the
        /// REVIZ, S_RNORM and S_ORG columns together.
        /// </summary>
        private const string m_nameTableOfUwgZatr = "REVIZCOST";

        /// <summary>
        /// Control fields that the page markup fills in; each name must match a control id in the
        /// markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected Infragistics.WebUI.WebDataInput.WebTextEdit Name;
        protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel1;
        protected Allabex.Core.WebControls.KSWebDateChooser NamDate;
        protected Infragistics.WebUI.WebCombo.WebCombo cmbRevizObjType;
        protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SORG;
        protected Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPerson;
        protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SWORK;
        protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SROSNOV;
        protected Allabex.Revizor.Web.UI.Controls.DocumentControl docOsnov;
        protected Infragistics.WebUI.WebDataInput.WebTextEdit ebExtOsnov;
        protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel4;
        protected Allabex.Core.WebControls.KSWebDateChooser DateIn;
        protected Allabex.Core.WebControls.KSWebDateChooser DateTo;
        protected System.Web.UI.HtmlControls.HtmlTableCell ManeyPeriod;
        protected Allabex.Core.WebControls.KSWebDateChooser DatePeriodIn;
        protected System.Web.UI.HtmlControls.HtmlTableCell ManeyPeriodLabelDateIn;
        protected System.Web.UI.HtmlControls.HtmlTableCell ManeyPeriodLabelDefis;
        protected Allabex.Core.WebControls.KSWebDateChooser DatePeriodTo;
        protected System.Web.UI.HtmlControls.HtmlTableCell ManeyPeriodLabelDateTo;
        protected System.Web.UI.WebControls.Button btnRevizors;
        protected System.Web.UI.WebControls.Button btnAddPersonPart;
        protected System.Web.UI.WebControls.Button btnDelPersonPart;
        protected System.Web.UI.HtmlControls.HtmlTableCell pnlAddPersonPart;
        protected System.Web.UI.HtmlControls.HtmlTable tblButton;
        protected Allabex.Revizor.Web.UI.Controls.DictionaryControl dictOrgP;
        protected System.Web.UI.HtmlControls.HtmlGenericControl wrapper;
        protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgRevizor;
        protected System.Web.UI.HtmlControls.HtmlTable tblZatraty1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Revizors;
        protected System.Web.UI.WebControls.Button btnZatraty;
        protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgZatr;
        protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel3;
        protected System.Web.UI.HtmlControls.HtmlTable tblZatraty;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Zatraty;
        protected Allabex.Core.WebControls.KSWebDateChooser wdcUtil;
        protected System.Web.UI.HtmlControls.HtmlForm Common;
        /// <summary>
        /// Hides the base property and casts it to RevizUpdController, so every UpdController use
        /// below gets the specific type. If the base holds another type, the cast throws
        /// InvalidCastException. A few methods use base.UpdController directly, which is the same
        /// object without the cast.
        /// </summary>
        protected new Allabex.Revizor.DomainControllers.RevizUpdController UpdController { get { return (Allabex.Revizor.DomainControllers.RevizUpdController)base.UpdController; } }
        
        /// <summary>
        /// Page overrides.  Restores session data for RevizCommon page.
        /// </summary>
        protected override object LoadPageStateFromPersistenceMedium() {
            // View state is kept in the session under a key with the page id, so each open copy of
            // this page in the same session (each audit's) has its own entry; a missing entry yields
            // null.
            return this.Session["RevizCommon_" + PageId];
        }

        /// <summary>
        /// Page overrides.  Saves session data for RevizCommon page.
        /// </summary>
        protected override void SavePageStateToPersistenceMedium(object viewState) {
            // Session.Add replaces any earlier value under the same key, so only the state of the
            // most recent render of this copy survives.
            this.Session.Add("RevizCommon_" + PageId, viewState);
        }
        
        /// <summary>
        /// Page_Load method.
        /// </summary>
        [Allabex.Revizor.Web.UI.Scipts.JavaScriptLoad(new Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey[] {
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.GridUtilits,
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.WebDataInputWS,
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.DictionaryWebPart,
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.ProgrammsWS,
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.PersonWS,
                Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.RevizWS})]
        public void Page_Load(object sender, System.EventArgs e) {

// Registers this type with AjaxPro so client scripts can call the AjaxMethod members below.
AjaxPro.Utility.RegisterTypeForAjax(typeof(ASP.RevizCommon)); 


                            #region Регистрация скриптов
            System.Web.UI.ClientScriptManager cs = Page.ClientScript;
            Type strType = GetType();

            // Adds the dictionary script include only when no include under the key
            // "DictionaryControl" is registered yet for this page type.
            if (!cs.IsClientScriptIncludeRegistered(strType, "DictionaryControl"))
            {
                cs.RegisterClientScriptInclude(strType, "DictionaryControl", ResolveClientUrl("~/scripts/dictionary.js"));
            }
            
            Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);
            #endregion

            // Link is read before GetData runs. BtnRevizorOnAfter later uses it as the Session key
            // under which m_dataSet is stored.
            Link = Request.QueryString["Link"];
            GetData();

            // Stops the load at once if GetData produced no data set, because every section below
            // reads m_dataSet or UpdController.Row.
            if (m_dataSet == null)
            {
                throw new ArgumentException("DataSet is NULL");
            }
            
            // When IsRNorm is false, the costs block is hidden and the participants block is given
            // 80% height to fill the space.
            if (!UpdController.IsRNorm)
            {
                Zatraty.Style.Add("display","none");
                Revizors.Style.Add("height","80%");
            }
            
            // With no participant rows there is nothing to add or remove participation periods
            // for, so that button panel is hidden.
            if (m_dataSet.Tables[m_nameTableOfUwgRevizor].Rows.Count == 0)
            {
                pnlAddPersonPart.Style.Add("visibility", "hidden");
            }
            

            #region Основные параметры ревизии
            Name.Value = UpdController.Row["NUMBER"].ToString();

            System.DateTime dt;
            // An empty or unparsable DT leaves the act date control empty rather than failing.
            if (System.DateTime.TryParse(UpdController.Row["DT"].ToString(), out dt)) // дата акта ревизии
                NamDate.Value = dt;
            // These three values go through Convert.ToDateTime instead of TryParse. A DBNull value
            // prints as an empty string, which makes Convert.ToDateTime raise FormatException and
            // ends the load.
            DateIn.Value = Convert.ToDateTime(UpdController.DT1.ToString()); // начало ревизии
            DateTo.Value = Convert.ToDateTime(UpdController.DT2.ToString()); // конец ревизии
            DatePeriodIn.Value = Convert.ToDateTime(UpdController.Row["DTMONEY1"].ToString()); // период оплаты
            DatePeriodTo.Value = Convert.ToDateTime(UpdController.Row["DTMONEY2"].ToString());
            #endregion

            #region Вид ревизии
            // Builds a two-column ID/Name table from the RevizObjType enum, leaving out the values
            // returned by STYPEORGUpdController.GetExclude(). The combo shows Name and posts ID.
            DataTable dt1 = new DataTable("RevizObjType");
            DataColumn dc1 = new DataColumn("ID", typeof(int));
            DataColumn dc2 = new DataColumn("Name", typeof(string));
            dt1.Columns.Add(dc1);
            dt1.Columns.Add(dc2);
            foreach (KeyValuePair<int, string> row in Allabex.Revizor.Misc.EnumManager.GetEnumList(typeof(Allabex.Revizor.Misc.RevizObjType), Allabex.Revizor.DomainControllers.STYPEORGUpdController.GetExclude()))
            {
                DataRow r = dt1.NewRow();
                // The key is already an int. Formatting it with the invariant culture and parsing
                // it back yields the same number.
                r["ID"] = int.Parse(row.Key.ToString(System.Globalization.CultureInfo.InvariantCulture));
                r["Name"] = row.Value;
                dt1.Rows.Add(r);
            }
            dt1.AcceptChanges();
            
            cmbRevizObjType.DataSource = dt1;
            cmbRevizObjType.DataTextField = "Name";
            cmbRevizObjType.DataValueField = "ID";
            cmbRevizObjType.DataBind();

            // Selects the row whose value is the current RevizObjectType as an int. The current
            // type must therefore be one of the values listed above.
            cmbRevizObjType.SelectedRow = cmbRevizObjType.FindByValue(((int)UpdController.RevizObjectType)).Row;
            cmbRevizObjType.DropDownLayout.RowSelectors = Infragistics.WebUI.UltraWebGrid.RowSelectors.No;
            cmbRevizObjType.ClientSideEvents.AfterSelectChange = "Obj_Changed";

            // The combo's first child control is its drop-down grid. The grid is restyled here,
            // and its Id column is hidden so that only names show.
            var uwg1 = (Infragistics.WebUI.UltraWebGrid.UltraWebGrid)cmbRevizObjType.Controls[0];
            uwg1.DisplayLayout.ActivationObject.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
            uwg1.DisplayLayout.ScrollBarView = Infragistics.WebUI.UltraWebGrid.ScrollBarView.Vertical;
            uwg1.DisplayLayout.ColHeadersVisibleDefault = Infragistics.WebUI.UltraWebGrid.ShowMarginInfo.No;
            uwg1.Columns.FromKey("Id").Hidden = true;
            uwg1.Columns.FromKey("Name").Width = System.Web.UI.WebControls.Unit.Pixel(100);
            uwg1.Columns.FromKey("Name").CellStyle.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(0);
            #endregion

            #region Участники ревизии

            // dictPerson is preset only when the type is not ROT_Company, the record has at least
            // one T_REVIZ_SORG child row, and that first row has an S_PERSON value. For example, a
            // ROT_Company record leaves Link unset.
            dictPerson.Code = "DICTIONARY_SPERSON";
            DataRow[] orgRows = UpdController.Row.GetChildRows("T_REVIZ_SORG");
            if (
                UpdController.RevizObjectType != Allabex.Revizor.Misc.RevizObjType.ROT_Company
                && orgRows.Length > 0
                && !Allabex.Core.Utils.Utils.IsNullOrDBNull(orgRows[0]["S_PERSON"]))
            {
                dictPerson.Link = Convert.ToInt32(orgRows[0]["S_PERSON"]);
            }

               
            dictPerson.DataBind();

            // Edits S_ORGC through the T_REVIZ_SORG relation in Add mode. Its filter comes from
            // GetOrgWhereArgs. A server change runs DictionaryControl_SORG_ValueChanged, and the
            // client runs RefreshSORC afterwards.
            DictionaryControl_SORG.DataSource = UpdController.Row;
            DictionaryControl_SORG.Action = Allabex.Revizor.Misc.SelectListAction.Add;
            DictionaryControl_SORG.DataSourceFieldLinks = "S_ORGC";
            DictionaryControl_SORG.Code = "DICTIONARY_SORG";
            DictionaryControl_SORG.Relation = "T_REVIZ_SORG";
            DictionaryControl_SORG.WhereArgs = UpdController.GetOrgWhereArgs();
            DictionaryControl_SORG.ValueChanged += DictionaryControl_SORG_ValueChanged;
            DictionaryControl_SORG.ClientOnAfterClick = "RefreshSORC();";
            DictionaryControl_SORG.DataBind();

            // Property selection is attached only while SPROPUpdController reports that it is
            // accessible.
            if (Allabex.Revizor.DomainControllers.SPROPUpdController.Instance.IsAccessible)
            {
                // "отделы"
                if (Allabex.Revizor.DomainControllers.SORGUpdController.Instance.DefaultProps.Count > 0)
                {
                    // The dictionary gets a Copy of T_REVIZ_ORGPROP, meaning a separate table with
                    // the same rows. Its changes therefore do not reach DSEdit directly. MainLink
                    // ties the selection to this record's LINK.
                    DictionaryControl_SORG.Extraobject =
                        new Allabex.Revizor.Misc.PropSelectForDictionary
                            {
                                Table =
                                    UpdController.DSEdit.Tables[
                                        "T_REVIZ_ORGPROP"].Copy(),
                                MainColumn = "REVIZ",
                                MainLink = Convert.ToInt32(UpdController.Row["LINK"])
                            };
                }
                // отделы в должности
                if (
                    Allabex.Revizor.DomainControllers.SPERSONUpdController.Instance.DefaultProps.Count >
                    0)
                {
                    // Same arrangement for persons, using T_REVIZ_PERSONPROP. BindRow also gives
                    // dictPerson the record row.
                    dictPerson.BindRow = UpdController.Row;
                    dictPerson.Extraobject =
                        new Allabex.Revizor.Misc.PropSelectForDictionary
                            {
                                Table =
                                    UpdController.DSEdit.Tables[
                                        "T_REVIZ_PERSONPROP"].Copy(),
                                MainColumn = "REVIZ",
                                MainLink = Convert.ToInt32(UpdController.Row["LINK"])
                            };
                }
            }
            
            // Fills a missing S_WORK with SWUC.Default; a Default of 0 means there is none. For
            // example, S_WORK DBNull with Default 5 sets S_WORK to 5 before the work dictionary
            // binds to it.
            if (UpdController.Row.IsNull("S_WORK") &&
                UpdController.SWUC.Default != 0)
            {
                UpdController.Row["S_WORK"] = UpdController.SWUC.Default;
            }
            
            DictionaryControl_SWORK.DataSource = UpdController.Row;
            DictionaryControl_SWORK.DataSourceFieldLinks = "S_WORK";
            DictionaryControl_SWORK.ClientOnBeforeClick = "SWorkOnBefore();";
            DictionaryControl_SWORK.ClientOnAfterClick = "RefreshSWORK();";

            DictionaryControl_SWORK.Code = "DICTIONARY_SWORK";
            // RefreshPersonLinks runs before GetWorkWhereArgs. SWorkOnBefore repeats the same
            // order, so keep the two in step when changing either one.
            UpdController.RefreshPersonLinks();
            
            DictionaryControl_SWORK.WhereArgs = UpdController.GetWorkWhereArgs();
            DictionaryControl_SWORK.ValueChanged += DictionaryControl_SWORK_ValueChanged;
            DictionaryControl_SWORK.DataBind();

            DictionaryControl_SROSNOV.DataSource = UpdController.Row;
            DictionaryControl_SROSNOV.DataSourceFieldLinks = "S_ROSNOV";
            DictionaryControl_SROSNOV.Code = "DICTIONARY_SROSNOV";
            DictionaryControl_SROSNOV.ValueChanged += DictionaryControl_SROSNOV_ValueChanged;
            DictionaryControl_SROSNOV.DataBind();

            // Clears docOsnov.FUC, then fills DUC.FUC from the FILES value of DUC.SavedRow when a
            // saved row exists.
            docOsnov.FUC = null;
            if (docOsnov.DUC.SavedRow != null)
            {
                docOsnov.DUC.FUC.Fill(docOsnov.DUC.SavedRow["FILES"]);
            }
            // The document control is read-only when DUC.Data is null or its data set's first
            // table has no rows. The null test comes first, so the row count is read only when
            // Data exists.
            docOsnov.ReadOnly = docOsnov.DUC.Data == null || docOsnov.DUC.Data.DataSet.Tables[0].Rows.Count == 0;
            docOsnov.DataBind();
            ebExtOsnov.Value = UpdController.Row["EXTOSNOV"].ToString();
            #endregion

            #region Состав ревизионной группы
            // These attributes are read by client script. For example, with ClientID "x" the click
            // script becomes SelectDictionaryWithCallBackForm('','x'), and a non-null result is
            // passed to BtnRevizorsOnAfter('x',ret). The onclick handler routes the click through
            // NewEventBtnClick.
            btnRevizors.Attributes["ClientOnBeforeClick"] = "BtnRevizorsOnBefore()";
            btnRevizors.Attributes["SelectedState"] = "MultiSelect";
            btnRevizors.Attributes["links"] = "";
            btnRevizors.Attributes["ClientOnClick"] = string.Format("var ret= SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnRevizorsOnAfter('{1}',ret)", "", btnRevizors.ClientID);
            btnRevizors.Attributes["ClientOnAfterClick"] = "";
            btnRevizors.Attributes["onclick"] = string.Format("return NewEventBtnClick({0})", btnRevizors.ClientID);

            // Multi-select over DICTIONARY_SORG, preloaded with the S_ORGP links of the record's
            // org rows. Before opening, the client runs BtnCombineOnBefore. The (int) unboxing of
            // LINK needs the stored value to be exactly Int32, unlike Convert.ToInt32 above.
            dictOrgP.Action = Allabex.Revizor.Misc.SelectListAction.Add;
            dictOrgP.Code = "DICTIONARY_SORG";
            dictOrgP.Links = Allabex.Revizor.Misc.DataUtils.GetLinks(UpdController.GetRevizOrgRows(), "S_ORGP");
            dictOrgP.IsWait = true;
            dictOrgP.ClientOnBeforeClick = "BtnCombineOnBefore();";
            dictOrgP.ValueChanged += dictOrgP_ValueChanged;
            dictOrgP.Extraobject = new Allabex.Revizor.Misc.SORGcSelectForReviz(
                (int)UpdController.Row["LINK"],
                Allabex.Revizor.Misc.User.Org);

            dictOrgP.DataBind();

            // Sets the add and delete icons as CSS backgrounds, using web resource URLs from
            // Allabex.Core.Resources.dll.
            btnAddPersonPart.Style.Add("background", "url(" + Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "new", "png") + ") no-repeat 0 0;");
            btnDelPersonPart.Style.Add("background", "url(" + Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "delete", "png") + ") no-repeat 0 0;");
            #endregion

            #region Затраты
            // Same client pattern as the participants button. Here the result alone goes to
            // BtnZatratyOnAfter(ret).
            btnZatraty.Attributes["ClientOnBeforeClick"] = "BtnZatratyOnBefore()";
            btnZatraty.Attributes["SelectedState"] = "MultiSelect";
            btnZatraty.Attributes["ClientOnClick"] = string.Format("var ret=SelectDictionaryWithCallBackForm('{0}','{1}'); if (ret!=null) BtnZatratyOnAfter(ret)", "", btnZatraty.ClientID);
            btnZatraty.Attributes["ClientOnAfterClick"] = "";
            btnZatraty.Attributes["links"] = "";
            btnZatraty.Attributes["onclick"] = string.Format("return NewEventBtnClick({0})", btnZatraty.ClientID);
            #endregion
            
            // HideMoneyPeriod is read from the RevizUpdController type, not from this record. The
            // payment-period dates above are still filled in; only their cells are hidden.
            if (Allabex.Revizor.DomainControllers.RevizUpdController.HideMoneyPeriod)
            {
                ManeyPeriod.Visible = false;
                ManeyPeriodLabelDateIn.Visible = false;
                ManeyPeriodLabelDefis.Visible = false;
                ManeyPeriodLabelDateTo.Visible = false;
            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the grid, text and document handlers
        /// are attached before those controls raise events.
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
            this.uwgRevizor.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgRevizor_InitializeLayout);
            this.uwgRevizor.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgRevizor_InitializeDataSource);
            this.uwgRevizor.UpdateCell += new Infragistics.WebUI.UltraWebGrid.UpdateCellEventHandler(this.uwgRevizor_UpdateCell);
            this.uwgZatr.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgZatr_InitializeLayout);
            this.uwgZatr.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgZatr_InitializeDataSource);
            this.uwgZatr.UpdateCell += new Infragistics.WebUI.UltraWebGrid.UpdateCellEventHandler(this.uwgZatr_UpdateCell);
            this.Name.ValueChange += new Infragistics.WebUI.WebDataInput.ValueChangeHandler(this.Name_ValueChange);
            this.docOsnov.OnLoadDocument += new Allabex.Revizor.Web.UI.Controls.DocumentBeforeLoad(this.docOsnov_OnLoadDocument);
            this.ebExtOsnov.ValueChange += new Infragistics.WebUI.WebDataInput.ValueChangeHandler(this.ebExtOsnov_ValueChange);
        }

        #region Обработчики грида с затратами
        
        /// <summary>
        /// Only VAL edits are handled. The row is matched by "REVIZ={0} and S_RNORM={1} and
        /// S_ORG={2}" with the cell values inserted unquoted, for example "REVIZ=12 and S_RNORM=3
        /// and S_ORG=7". Exactly one match gets the new VAL, and then RecalcCost runs over
        /// SRNLC.Links. Zero or several matches only log a warning with the count.
        /// </summary>
        private void uwgZatr_UpdateCell(object sender, Infragistics.WebUI.UltraWebGrid.CellEventArgs e)
        {
            if (e.Cell.Key != "VAL") return;
            System.Data.DataRow[] rows = UpdController.DSEdit.Tables[m_nameTableOfUwgZatr].Select(string.Format("REVIZ={0} and S_RNORM={1} and S_ORG={2}", e.Cell.Row.Cells.FromKey("REVIZ").Value, e.Cell.Row.Cells.FromKey("S_RNORM").Value, e.Cell.Row.Cells.FromKey("S_ORG").Value));
            if (rows.Length == 1)
            {
                rows[0]["VAL"] = e.Cell.Value;
                UpdController.RecalcCost(UpdController.SRNLC.Links);
            }
            else
                Allabex.Core.Logging.Loggers.Main.WarnFormat("Слишком много найденных строк или вообще ничего не найденно для изменении данных uwgZatr.Всего {0}", rows.Length);
        }

        #endregion

        #region Обработчики грида с участниками

        /// <summary>
        /// STATUS and DT* keys go to separate branches, because "STATUS" does not start with "DT".
        /// A STATUS edit goes to the participant row matched by REVIZ and S_PERSON. A DT* edit goes
        /// to the PERSON_PART row matched by LINK and its participant link column.
        /// </summary>
        private void uwgRevizor_UpdateCell(object sender, Infragistics.WebUI.UltraWebGrid.CellEventArgs e)
        {
            if (e.Cell.Key == "STATUS")
            {
                System.Data.DataRow[] rows = UpdController.DSEdit.Tables[m_nameTableOfUwgRevizor].Select(
                    string.Format("REVIZ={0} and S_PERSON={1}", 
                        e.Cell.Row.Cells.FromKey("REVIZ").Value, 
                        e.Cell.Row.Cells.FromKey("S_PERSON").Value));

                if (rows.Length == 1)
                {
                    rows[0][e.Cell.Key] = e.Cell.Value;
                }
                else
                {
                    Allabex.Core.Logging.Loggers.Main.WarnFormat("Слишком много найденных строк или ничего не найденно для изменении данных uwgRevizor.Всего {0}", rows.Length); 
                }
            }
            
            if (e.Cell.Key.StartsWith("DT"))
            {
                System.Data.DataRow[] rows =
                    UpdController.DSEdit.Tables["PERSON_PART"].Select(
                        string.Format("LINK={0} and T_REVIZ_SPERSON={1}", 
                            e.Cell.Row.Cells.FromKey("LINK").Value,
                            e.Cell.Row.Cells.FromKey(m_nameTableOfUwgRevizor).Value));
                if (rows.Length == 1)
                {
                    rows[0][e.Cell.Key] = e.Cell.Value;
                    // FillPersonPartDays recomputes TEMP_DAYS from the edited dates, and the
                    // result is copied into the grid cell. int.Parse needs TEMP_DAYS to hold an
                    // integer.
                    UpdController.FillPersonPartDays(rows[0]);
                    e.Cell.Row.Cells.FromKey("TEMP_DAYS").Value = int.Parse(rows[0]["TEMP_DAYS"].ToString());
                    // AcceptChanges marks every PERSON_PART row unchanged, so this edit no longer
                    // appears as a modified row state.
                    UpdController.DSEdit.Tables["PERSON_PART"].AcceptChanges();
                }
                else
                {
                    Allabex.Core.Logging.Loggers.Main.WarnFormat("Слишком много найденных строк или ничего не найденно для изменении данных uwgRevizor.Всего {0}", rows.Length); 
                }
            }
        }
        #endregion

        #region Обработчики элементов вывода информации
        
        /// <summary>
        /// Writes the converted text to NUMBER and also back to the control, so the control shows
        /// exactly what was stored.
        /// </summary>
        private void Name_ValueChange(object sender, Infragistics.WebUI.WebDataInput.ValueChangeEventArgs e)
        {
            var cp1251 = Request.ContentEncoding;
            // Round-trips the text through the request's encoding (code page 1251 where the site
            // reads requests in it): characters that encoding cannot hold are replaced; with a
            // UTF-8 request the text passes unchanged.
            var s = cp1251.GetString(System.Text.Encoding.Convert(System.Text.Encoding.UTF8, cp1251, System.Text.Encoding.UTF8.GetBytes(e.Value.ToString())));

            UpdController.Row["NUMBER"] = s;
            Name.Value = s;
        }

        private void docOsnov_OnLoadDocument(object sender, Allabex.Revizor.Web.UI.Controls.FilesEventArgs args)
        {
        }

        private void ebExtOsnov_ValueChange(object sender, Infragistics.WebUI.WebDataInput.ValueChangeEventArgs e)
        {
            var cp1251 = Request.ContentEncoding;
            // Same round-trip through the request's encoding as for the number field.
            var s = cp1251.GetString(System.Text.Encoding.Convert(System.Text.Encoding.UTF8, cp1251, System.Text.Encoding.UTF8.GetBytes(e.Value.ToString())));
            UpdController.Row["EXTOSNOV"] = s;
            ebExtOsnov.Value = s;
            
        }

        #endregion

        #region Инициализация/отрисовка грида Revizor

        /// <summary>
        /// Both grids call GetData again before binding, so each one binds to the m_dataSet table
        /// that GetData currently provides.
        /// </summary>
        private void uwgRevizor_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
        {
            GetData();
            uwgRevizor.DataSource = m_dataSet.Tables[m_nameTableOfUwgRevizor];
        }

        private void uwgZatr_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
        {
            GetData();
            uwgZatr.DataSource = m_dataSet.Tables[m_nameTableOfUwgZatr];
        }

        /// <summary>
        /// Configures uwgRevizor for server-side editing and client-side sorting. STATUS becomes a
        /// drop-down column and S_PERSON a dictionary column.
        /// </summary>
        protected void uwgRevizor_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
        {
            Allabex.Core.WebViews.Utils.GridUtils.LocalizeGrid((Infragistics.WebUI.UltraWebGrid.UltraWebGrid)sender);

            uwgRevizor.DisplayLayout.AllowUpdateDefault = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
            uwgRevizor.DisplayLayout.SortingAlgorithmDefault = Infragistics.WebUI.UltraWebGrid.SortingAlgorithm.CustomInternal;
            uwgRevizor.DisplayLayout.AllowSortingDefault = Infragistics.WebUI.UltraWebGrid.AllowSorting.OnClient;
            uwgRevizor.DisplayLayout.ClientSideEvents.InitializeLayoutHandler = "grid_SetActiveRow";
            Allabex.Revizor.Web.UI.Utils.WebDictionaryManager.WebDictionaryManager.SetDropDownColumn(uwgRevizor, "STATUS", false);
            Allabex.Revizor.Web.UI.Utils.WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(uwgRevizor, "S_PERSON");
            // Column properties are applied from both the participants table and PERSON_PART,
            // because the grid shows columns from both. The date columns then use wdcUtil as their
            // editor, with RedInput turned off.
            Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnProperties(this.UpdController.DSEdit.Tables[m_nameTableOfUwgRevizor], uwgRevizor);
            Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnProperties(UpdController.DSEdit.Tables["PERSON_PART"], uwgRevizor);
            wdcUtil.RedInput = false;
            Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnToDate(uwgRevizor, wdcUtil);  
        }

        /// <summary>
        /// Same setup for the cost grid. S_RNORM becomes a dictionary column, and the column
        /// properties come from the cost table of DSEdit.
        /// </summary>
        protected void uwgZatr_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
        {
            Allabex.Core.WebViews.Utils.GridUtils.LocalizeGrid((Infragistics.WebUI.UltraWebGrid.UltraWebGrid)sender);

            uwgZatr.DisplayLayout.AllowUpdateDefault = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
            uwgZatr.DisplayLayout.AllowSortingDefault = Infragistics.WebUI.UltraWebGrid.AllowSorting.OnClient;
            uwgZatr.DisplayLayout.ClientSideEvents.InitializeLayoutHandler = "grid_SetActiveRow";
            Allabex.Revizor.Web.UI.Utils.WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(uwgZatr, "S_RNORM", null, true);
            Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnProperties(this.UpdController.DSEdit.Tables[m_nameTableOfUwgZatr], uwgZatr); 
        }

        #endregion

        #region Обработчики контролов выбора значения из справочника

        /// <summary>
        /// Takes the first selected value. An empty array raises IndexOutOfRangeException, and
        /// non-numeric text raises FormatException; the SORG handler below tolerates both.
        /// </summary>
        private void DictionaryControl_SROSNOV_ValueChanged(string[] value)
        {
            UpdController.Row["S_ROSNOV"] = int.Parse(value[0]);
        }

        private void DictionaryControl_SWORK_ValueChanged(string[] value)
        {
            UpdController.Row["S_WORK"] = int.Parse(value[0]);
        }

        /// <summary>
        /// An empty or unparsable selection leaves link at 0, and FillDSCalcWEB still runs with it.
        /// Afterwards, every T_REVIZ_SORG row with no S_ORGP gets the current user's org.
        /// </summary>
        private void DictionaryControl_SORG_ValueChanged(string[] value)
        {
            int link = 0;
            if (value.Length > 0)
                int.TryParse(value[0], out link);
            UpdController.FillDSCalcWEB(link);
            
            foreach (var row in UpdController.DSEdit.Tables["T_REVIZ_SORG"].Select("S_ORGP is null"))
            {
                row["S_ORGP"] = Allabex.Revizor.Misc.User.Org;
            }
        }

        /// <summary>
        /// Replaces the record's S_ORGP set with the selection. Blank and unparsable entries are
        /// dropped, and the user's own org is always kept. For example, ["4","","x"] with User.Org
        /// 9 gives [4, 9]. Any failure is logged and swallowed, so the client gets no error.
        /// </summary>
        private void dictOrgP_ValueChanged(string[] value)
        {
            try
            {
                System.Collections.Generic.List<int> links = Allabex.Revizor.Misc.DataUtils.GetLinks(UpdController.GetRevizOrgRows(), "S_ORGP");
                System.Collections.Generic.List<int> add = new System.Collections.Generic.List<int>();
                foreach (string row in value)
                {
                    if (row == String.Empty) continue;
                    try
                    {
                        add.Add(int.Parse(row));
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!add.Contains(Allabex.Revizor.Misc.User.Org))
                    add.Add(Allabex.Revizor.Misc.User.Org);

                DeleteAdd(links, add, "T_REVIZ_SORG", "S_ORGP");
            }
            catch (Exception err)
            {
                Allabex.Core.Logging.Loggers.Main.Error("BtnCombineOnAfter", err);
            }
        }

        #endregion

        #region Обработчики ajax запросов

        #region Работы
        /// <summary>
        /// Refreshes the work dictionary's filter before it opens. It reads the controller stored
        /// in Session under ID, reapplies GetWorkWhereArgs after GetData and RefreshPersonLinks,
        /// and stores it back. An empty ID throws before the try block. Failures inside the try are
        /// returned as message text, and an empty string means success.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SWorkOnBefore(string ID)
        {
            if (string.IsNullOrEmpty(ID))
            {
                throw new ArgumentException("ID");
            }

            try
            {
                Allabex.Revizor.DomainControllers.DictionaryListController dictionaryController = (Allabex.Revizor.DomainControllers.DictionaryListController)Context.Session[ID];

                GetData();
                UpdController.RefreshPersonLinks();
                dictionaryController.SetPropertyFromWhereArgs(UpdController.GetWorkWhereArgs());
            
                Context.Session[ID] = dictionaryController;

                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnRevizorOnBefore", err);
                return err.Message;
            }
        }
        #endregion


        #region Участники ревизии

        /// <summary>
        /// Prepares a new DICTIONARY_SPERSON controller in Add mode and stores it under Session[ID]
        /// for BtnRevizorOnAfter. Its Links are a copy of SPLC.Links, so choices made in the dialog
        /// do not change the controller's own list.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BtnRevizorOnBefore(string ID, string gridId)
        {
            if (string.IsNullOrEmpty(ID))
            {
                throw new ArgumentException("ID");
            }

            if (string.IsNullOrEmpty(gridId))
            {
                throw new ArgumentException("gridId");
            }

            try
            {
                Allabex.Revizor.DomainControllers.DictionaryListController dictionaryController = 
                    (Allabex.Revizor.DomainControllers.DictionaryListController)Allabex.Revizor.DomainControllers.ListManager.Create("DICTIONARY_SPERSON");

                dictionaryController.Action = Allabex.Revizor.Misc.SelectListAction.Add;

                UpdController.RefreshPersonLinks();
                dictionaryController.SetPropertyFromWhereArgs(UpdController.GetPersonWhereArgs());
                dictionaryController.Links = Allabex.Core.Collections.CollectionUtils.Copy(UpdController.SPLC.Links);

                Session[ID] = dictionaryController;

                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnRevizorOnBefore", err);
                return err.Message;
            }
        }

        /// <summary>
        /// Applies the participant selection. newlinks is split on commas, and blank or non-numeric
        /// parts are skipped; for example "5,,7,x" gives [5, 7]. A null newlinks throws before the
        /// try block.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BtnRevizorOnAfter(string newlinks, string ID, string gridId)
        {
            System.Collections.Generic.List<int> add = new System.Collections.Generic.List<int>();
            foreach (string row in newlinks.Split(','))
            {
                if (row == String.Empty) continue;
                try
                {
                    add.Add(int.Parse(row));
                }
                catch (Exception)
                {
                }
            }
            
            try
            {
                Allabex.Revizor.DomainControllers.DictionaryListController dictionaryController = (Allabex.Revizor.DomainControllers.DictionaryListController)Session[ID];
                // When FindRows returns rows, add is rebuilt from their links. When it returns
                // null, the parsed numbers are used as they are.
                System.Data.DataRow[] rows = dictionaryController.FindRows(add);

                if (rows != null)
                {
                    add = Allabex.Revizor.Misc.DataUtils.GetLinks(rows);
                }
                
                // The grid's person controller lives under the upper-cased key
                // gridId_DICTIONARY_SPERSON_S_PERSON. For example, gridId "uwgRevizor" gives
                // "UWGREVIZOR_DICTIONARY_SPERSON_S_PERSON". AddPersonPart uses the same key.
                Allabex.Revizor.DomainControllers.SPERSONListController sPersonDCar = (Allabex.Revizor.DomainControllers.SPERSONListController)Session[
                        string.Format("{0}_{1}_{2}", gridId, "DICTIONARY_SPERSON", "S_PERSON").ToUpper()];


                GetData();
                UpdController.RefreshPersonLinks();
                    
                // DeleteAdd receives a snapshot copy of the current links and the new list. The
                // following steps then rebuild the document persons and the participation periods,
                // refresh the links, and recalculate costs, in that order.
                DeleteAdd(Allabex.Core.Collections.CollectionUtils.Copy(UpdController.SPLC.Links), add, m_nameTableOfUwgRevizor, "S_PERSON");
                UpdController.FillRevizDocPerson();
                UpdController.FillPersonsPart(false, sPersonDCar);
                UpdController.RefreshPersonLinks();
                UpdController.RecalcCost(UpdController.SRNLC.Links);

                // The grid's controller gets the updated links and is stored back under the same
                // key. m_dataSet is stored under Session[Link].
                sPersonDCar.Links = Allabex.Core.Collections.CollectionUtils.Copy(UpdController.SPLC.Links);

                Session[string.Format("{0}_{1}_{2}", gridId, "DICTIONARY_SPERSON", "S_PERSON").ToUpper()] = sPersonDCar;   
                Session[Link] = m_dataSet;

                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnRevizorOnAfter", err);
                return err.Message;
            }
        }

        #endregion

        #region Состав ревизионной группы
        /// <summary>
        /// Opens the org-merge dialog with every current S_ORGP except the user's own org.
        /// dictOrgP_ValueChanged always adds that org back, so it cannot be removed from the
        /// dialog.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BtnCombineOnBefore(string ID, string pageId)
        {
            if (string.IsNullOrEmpty(ID))
            {
                throw new ArgumentException("ID");
            }
                    
            try
            {
                 System.Collections.Generic.List<int> org = Allabex.Revizor.Misc.DataUtils.GetLinks(UpdController.GetRevizOrgRows(), "S_ORGP");
                    
                if (org.Contains(Allabex.Revizor.Misc.User.Org))
                    org.Remove(Allabex.Revizor.Misc.User.Org);

                // Reads the SORG controller stored under "DictionaryControl_SORG" plus pageId,
                // upper-cased; for example pageId "12" gives "DICTIONARYCONTROL_SORG12". It is
                // stored again under ID + pageId, which is not upper-cased.
                Allabex.Revizor.DomainControllers.DictionaryListController dictionaryController = (Allabex.Revizor.DomainControllers.DictionaryListController)Context.Session[string.Format("{0}{1}", "DictionaryControl_SORG", pageId).ToUpper()];

                dictionaryController.Action = Allabex.Revizor.Misc.SelectListAction.Add;
                dictionaryController.Links = org;
                    
                dictionaryController.SetPropertyFromWhereArgs(UpdController.CombineWhereArgs);   
                Context.Session[ID + pageId] = dictionaryController;

                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnCombineOnBefore", err);
                return err.Message;
            }
        }
        #endregion

        #region Части периода участия в ревизии для участников ревизии

        /// <summary>
        /// Adds a participation period for the participant row whose primary key is link. An empty
        /// dt1 or dt2 falls back to the record's DT1 or DT2, so two empty strings cover the whole
        /// period. The method returns an empty string on success; otherwise it returns alert(...)
        /// script text naming the person.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string AddPersonPart(string link, string gridId, string dt1, string dt2)
        {
            GetData();
            if (string.IsNullOrEmpty(link))
            {            
                throw new ArgumentException("не найден link");
            }
        
            if (string.IsNullOrEmpty(gridId))
            {             
                throw new ArgumentException("не найден gridId");
            }
        
            DateTime dDt1 = string.IsNullOrEmpty(dt1) ? UpdController.DT1 : Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(dt1);
            DateTime dDt2 = string.IsNullOrEmpty(dt2) ? UpdController.DT2 : Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(dt2);

            Allabex.Revizor.DomainControllers.SPERSONListController sPersonDCar =
                (Allabex.Revizor.DomainControllers.SPERSONListController) Session[string.Format("{0}_{1}_{2}", gridId, "DICTIONARY_SPERSON", "S_PERSON").ToUpper()];

            System.Data.DataRow rRow = m_dataSet.Tables[m_nameTableOfUwgRevizor].Rows.Find(int.Parse(link));
            var rowsPart = UpdController.AddPersonPart(
                rRow,
                sPersonDCar,
                dDt1,
                dDt2,
                Allabex.Revizor.Misc.KSBoolean.KSTrue);

            UpdController.RefreshPersonLinks();
            return rowsPart != null ? string.Empty : string.Format("alert('{0}')", sPersonDCar.GetMainRowInfo(sPersonDCar.Find(int.Parse(rRow["S_PERSON"].ToString()))) + " Невозможно создать новый период участия");
        }

        /// <summary>
        /// Returns the negation of UpdController.CanDeletePersonPart for the row's LINK, so the
        /// client gets true exactly when the controller returns false. A link with no matching
        /// PERSON_PART row raises NullReferenceException.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool CanDeletePersonPart(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                throw new ArgumentException("не найден link");
            }

            GetData();

            var row = UpdController.DSEdit.Tables["PERSON_PART"].Rows.Find(int.Parse(link));

            return !UpdController.CanDeletePersonPart((int)row["LINK"]);
        }

        /// <summary>
        /// DataRow.Delete marks an existing row as Deleted, or removes a newly added row outright.
        /// No AcceptChanges or recalculation follows here.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DelPersonPart(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                throw new ArgumentException("не найден link");
            }

            GetData();
            System.Data.DataRow row = UpdController.DSEdit.Tables["PERSON_PART"].Rows.Find(int.Parse(link));

            row.Delete();

            return "";
        }
        #endregion
        
        #region Затраты
        /// <summary>
        /// Prepares the cost dictionary for the client. A controller is created from SRNLC.Code in
        /// Add mode. RefreshNormLinks runs first, so the copied links are current. The controller
        /// then loads its data, and it is stored under Session[id].
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BtnZatratyOnBefore(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("ID");
            }

            try
            {
                GetData();
                Allabex.Revizor.DomainControllers.DictionaryListController dictionaryController = 
                    (Allabex.Revizor.DomainControllers.DictionaryListController)
                    (Allabex.Revizor.DomainControllers.ListManager.Create(UpdController.SRNLC.Code));

                dictionaryController.Action = Allabex.Revizor.Misc.SelectListAction.Add;

                UpdController.RefreshNormLinks();
                dictionaryController.Links = Allabex.Core.Collections.CollectionUtils.Copy(UpdController.SRNLC.Links);
                dictionaryController.SetPropertyFromWhereArgs(UpdController.SRNLC.WhereArgs);
                ((Allabex.Revizor.DomainControllers.RevizorDataController)dictionaryController).GetData();
                Session[id] = dictionaryController;

                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnZatratyOnBefore", err);
                return err.Message;
            }
        }

        /// <summary>
        /// Applies the cost selection. newlinks parses like the participant list. swork has its
        /// "L:" prefixes removed before splitting; for example "L:3,L:8" gives [3, 8].
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BtnZatratyOnAfter(string newlinks, string swork, string gridId)
        {
            try
            {
                GetData();

                System.Collections.Generic.List<int> add = new System.Collections.Generic.List<int>();
                foreach (string row in newlinks.Split(','))
                {
                    if (row == String.Empty) continue;
                    try
                    {
                        add.Add(int.Parse(row));
                    }
                    catch (Exception)
                    {
                    }
                }
              
                {
                    var dictionaryController = (Allabex.Revizor.DomainControllers.DictionaryListController)Session[string.Format("{0}_{1}", gridId, "DICTIONARY_SRNORM").ToUpper()];
                }

                System.Collections.Generic.List<int> addWork = new System.Collections.Generic.List<int>();
                foreach (var item in swork.Replace("L:", string.Empty).Split(','))
                {
                    if (item == string.Empty) continue;
                    try
                    {
                        addWork.Add(int.Parse(item));
                    }
                    catch (Exception)
                    {
                    }
                }

                // calcCost is a copy taken before DeleteAdd, so RecalcCost receives the norm links
                // as they were before this change.
                System.Collections.Generic.List<int> calcCost = Allabex.Core.Collections.CollectionUtils.Copy(UpdController.SRNLC.Links);
                UpdController.DeleteAdd(UpdController.SRNLC.Links, add, m_nameTableOfUwgZatr, "S_RNORM", addWork);
                UpdController.RefreshNormLinks();
               
                UpdController.RecalcCost(calcCost);
                
                return string.Empty;
            }
            catch (Exception err)
            {
                // ошибка
                Allabex.Core.Logging.Loggers.Main.Error("BtnZatratyOnAfter", err);
                return err.Message;
            }              
        }
        #endregion

        #region Основные параметры

        /// <summary>
        /// An empty value stores DBNull; any other value is converted with ConvertStringToDate.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void NamDate_ValueChanged(string val)
        {
            base.UpdController.Row["DT"] = string.IsNullOrEmpty(val) ? System.DBNull.Value : (object)Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
        }

        /// <summary>
        /// Sets DT1 and, when the user agreed, rebuilds the participation periods. If the PREPARE
        /// tab and the T_REVIZ_SRPROG grid are both visible, the method returns the CheckProgPeriod
        /// result. Otherwise it returns "True". bool.ToString yields "True" or "False",
        /// capitalised, which matters for any client-side comparison.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DateIn_ValueChanged(string val, bool agree)
        {
            UpdController.Row["DT1"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);

            if (agree)
            {
                UpdController.FillPersonsPart(true, null);
            }

            if (base.UpdController.IsTabVisible("PREPARE") && base.UpdController.IsGridVisible("T_REVIZ_SRPROG"))
            {
                bool result = UpdController.CheckProgPeriod(null, false);
                return result.ToString();
            }

            return true.ToString();
        }

        /// <summary>
        /// Same steps for the end date DT2.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DateTo_ValueChanged(string val, bool agree)
        {
            UpdController.Row["DT2"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);

            if (agree)
            {
                UpdController.FillPersonsPart(true, null);
            }

            if (base.UpdController.IsTabVisible("PREPARE") && base.UpdController.IsGridVisible("T_REVIZ_SRPROG"))
            {
                bool result = UpdController.CheckProgPeriod(null, false);
                return result.ToString();
            }

            return true.ToString();
        }

        /// <summary>
        /// Unlike NamDate_ValueChanged, there is no empty-value branch here: the value always goes
        /// to ConvertStringToDate.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void DatePeriodIn_ValueChanged(string val)
        {
            UpdController.Row["DTMONEY1"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void DatePeriodTo_ValueChanged(string val)
        {
            UpdController.Row["DTMONEY2"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(val);
        }
        #endregion

        #endregion
        
        #region Web Form Designer generated code
            
        /// <summary>
        /// Gets a strongly typed Profile object.
        /// </summary>
        protected virtual new System.Web.Profile.DefaultProfile Profile {
            // Casts the context profile to DefaultProfile; a profile of another type makes the
            // cast throw.
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Gets a strongly typed ApplicationInstance object.
        /// </summary>
        protected virtual new ASP.global_asax ApplicationInstance {
            // Casts the context's application instance to global_asax.
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
        #endregion
    }
}
