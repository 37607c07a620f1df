/*
 * Edits one financing record of an organisation through a web form whose fields are bound to the
 * first row of the edit data set of a FinancUpdController kept in the session. Page_Load reads
 * orglink, financlink, PageID and an optional FormUpdFinancSame from the query string. It opens
 * the record, binds the dictionary pickers, the year and quarter or month period, the sum and the
 * status, and attaches change handlers that write each choice back into that row. Client script
 * then sends the period, sum and status through the AjaxPro methods OnApply and OnUnload. These
 * take the controller from SafeCache by page id, write DT1, DT2, Summa and STATUS, and then apply,
 * save or cancel.
 */
namespace Allabex.Revizor.Web_deploy
{
    using System;
    using System.Web;
    using System.Net.Mail;
    using System.Xml.Xsl;
    using System.Globalization;
    using System.Data;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.SessionState;
    using System.Web.Profile;
    using Infragistics.WebUI.WebDataInput;
    using Infragistics.WebUI.WebSchedule;
    using Infragistics.WebUI.WebCombo;
    using Infragistics.WebUI.UltraWebChart;
    using Infragistics.WebUI.UltraWebNavigator;
    using Infragistics.WebUI.UltraWebToolbar;
    using Infragistics.WebUI.Misc;
    using Allabex.Core.DomainObjects;
    using Allabex.Core.DomainControllers;
    using Allabex.Revizor.Misc;
    using Allabex.Revizor.DomainControllers;
    using Allabex.Revizor.Web.UI;
    using Allabex.Revizor.Web.UI.Cache;
    using Allabex.Revizor.Web.UI.Controls;
    using Allabex.Revizor.Web.UI.Scipts;
    using Allabex.Revizor.Web.UI.Utils;
    using Allabex.Revizor.Reports.Web;
    using Allabex.Core.Logging;

    using AjaxPro;

    using ASP;

    public partial class FormUpdFinancExt : IBasePageRevizEdit, IRequiresSessionState
    {
        /// <summary>
        /// Each dictionary picker below is bound in Page_Load to one column of the edited row and
        /// writes its choice back through its ValueChanged handler.
        /// </summary>
        protected DictionaryControl dictFinOrg;
        protected DictionaryControl dictSOrg;
        protected DictionaryControl dictPodrazdel;
        protected DictionaryControl dictMinvo;
        protected DictionaryControl dictCST;
        protected DictionaryControl dictST;
        protected DictionaryControl dictRash;
        protected DictionaryControl dictBudj;
        protected DictionaryControl dictNacProj;
        protected DictionaryControl dictAddBk;
        /// <summary>
        /// Period kind: value "1" shows the quarter list and value "0" shows the month list;
        /// Page_Load picks one from DT1 and DT2.
        /// </summary>
        protected DropDownList cmbPer;
        /// <summary>
        /// Year of the period, taken from DT1 when DT1 is set.
        /// </summary>
        protected WebNumericEdit prdPeriodYear;
        protected DropDownList prdPeriodKvartal;
        protected DropDownList prdPeriodKvartalMonth;
        protected HtmlTable Table1;
        /// <summary>
        /// Sum editor: it formats with the configured decimals and separators, has a floor of 0 and
        /// writes Summa when it changes.
        /// </summary>
        protected WebCurrencyEdit cbSumma;
        /// <summary>
        /// Status list, filled from the FinancStatus enum on every load.
        /// </summary>
        protected DropDownList cmbStatus;
        protected Button BtnSave;
        protected Button BtnCancel;
        protected Button BtnApply;
        protected HtmlForm FormUpdFinance;

        /// <summary>
        /// Typed view of the request's profile; the explicit cast throws if the profile is of
        /// another type.
        /// </summary>
        protected DefaultProfile Profile
        {
            get { return (DefaultProfile)(object)Context.Profile; }
        }

        protected ASP.global_asax ApplicationInstance
        {
            get { return (ASP.global_asax)(object)Context.ApplicationInstance; }
        }

        

        /// <summary>
        /// Идентификатор организации
        /// </summary>
        public string orglink
        {
            // Reads the query string first and returns "" when the key is missing, so the session
            // copy written by the setter is used only when reading the query string throws.
            get
            {
                try
                {
                    string str = Request.QueryString["orglink"];
                    return str ?? "";
                }
                catch (Exception)
                {
                    return Page.Session["orglink"] as string;
                }
            }
            set { Page.Session["orglink"] = value; }
        }

        public string FinancLink
        {
            // Session-backed record id, "0" when unset; an id of 0 makes Page_Load append the
            // adding suffix to the title.
            get
            {
                string str = Page.Session["FinancLink"] as string;
                return str ?? "0";
            }
            set { Page.Session["FinancLink"] = value; }
        }

        /// <summary>
        /// The controller lives in the session, so postbacks and AjaxPro calls reuse the same edit
        /// row. Page_Load builds it on each opening and while this is null; OnUnload sets it back
        /// to null.
        /// </summary>
        public FinancUpdController FinController
        {
            get { return (FinancUpdController)Page.Session["FinancUpdController"]; }
            set { Page.Session["FinancUpdController"] = value; }
        }

        public string Same
        {
            // Raw FormUpdFinancSame value kept in the session, null when unset; a non-empty value
            // is parsed as an int and passed to AddOrEdit as a third argument.
            get
            {
                string str = Page.Session["same"] as string;
                return str;
            }
            set { Page.Session["same"] = value; }
        }

        /// <summary>
        /// Runs on every request. The three required query values are checked before the try block,
        /// so a missing one throws to the caller instead of being logged and cancelled.
        /// </summary>
        [JavaScriptLoad(ScriptsAllKey.jquery_js, ScriptsAllKey.jquery_umask_js, ScriptsAllKey.jquery_ui_js, ScriptsAllKey.jQueryRoundedCorner)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so that client script can call OnUnload and
            // OnApply.
            Utility.RegisterTypeForAjax(typeof(FormUpdFinancExt));
            Type type = GetType();
            
            // Adds the jQuery stylesheet link only once, even if the block was already registered
            // earlier in the request.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            {
                Page.ClientScript.RegisterClientScriptBlock(type, "jquery_style",
                    string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                                  Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
            }

            Web.UI.Utils.Scripts.RegisterAllScripts(this);
            // The setter copies the value into the session.
            orglink = Request.QueryString["orglink"];
            if (string.IsNullOrEmpty(orglink))
                throw new ArgumentException("Не присвоен идентификатор организации");
            // Stored in the session, where the AjaxPro methods read it back.
            FinancLink = Request.QueryString["financlink"];
            if (string.IsNullOrEmpty(FinancLink))
                throw new ArgumentException("Не присвоен идентификатор связи");
            // The AjaxPro methods later look up the list controller in SafeCache under the page id
            // they receive.
            PageId = Request.QueryString["PageID"];
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            // May be null; an empty value selects the two-argument AddOrEdit below.
            Same = Request.QueryString["FormUpdFinancSame"];
            GetData();
            // With a RevizUpdController, the finance list controller is refreshed and reloaded
            // before the record is opened; otherwise UpdController is cast to FinancUpdController
            // below.
            if (UpdController is RevizUpdController)
            {
                ((RevizUpdController)UpdController).RefreshFinancListController();
                ((RevizorDataController)((RevizUpdController)UpdController).FLC).GetData();
            }
            
            
            try
            {
                // A first request opens the requested record. A postback or a field's callback
                // (ControlManager) keeps the existing controller with the user's unsaved edits.
                if ((!IsPostBack && Request.Form[ControlManager.ControlField] == null) || FinController == null)
                {
                    if (string.IsNullOrEmpty(Same))
                    {
                        // int.Parse throws on a non-numeric link; the catch at the end then logs
                        // the error and cancels the edit.
                        if (int.Parse(FinancLink) == 0)
                        {
                            Page.Title = Page.Title + "- добавление";
                        }
                        if (UpdController is RevizUpdController)
                        {
                            ((RevizUpdController)UpdController).FLC.UpdController.AddOrEdit(int.Parse(FinancLink), 0);
                        } else
                        {
                            ((FinancUpdController) UpdController).AddOrEdit(int.Parse(FinancLink), 0);
                        }
                    }
                    else
                    {
                        if (int.Parse(FinancLink) == 0)
                        {
                            Page.Title = Page.Title + "- добавление";
                        }
                        if (UpdController is RevizUpdController)
                        {
                            ((RevizUpdController)UpdController).FLC.UpdController.AddOrEdit(int.Parse(FinancLink), 0, int.Parse(Same));
                        }
                        else
                        {
                            ((FinancUpdController)UpdController).AddOrEdit(int.Parse(FinancLink), 0, int.Parse(Same));
                        }
                    }
                    // Keeps the controller that just opened the record, so later loads and the
                    // change handlers edit the same row.
                    if (UpdController is RevizUpdController)
                    {
                        FinController = ((RevizUpdController) UpdController).FLC.UpdController;
                    }
                    else
                    {
                        FinController = (FinancUpdController) UpdController;
                    }
                }
                // All bindings below use table 0 of the controller's edit set, and the handlers
                // write to its first row.
                m_dataSet = FinController.DSEdit;
                
                // A record without SORGC takes the organisation from orglink unless orglink is 0.
                // Example: orglink=42 with SORGC null gives SORGC=42, while orglink=0 leaves it
                // null.
                if (FinController.Row.IsNull("SORGC") && int.Parse(orglink) != 0)
                    FinController.Row["SORGC"] = int.Parse(orglink);

                Title = Web.UI.Utils.Misc.PadString(Title);

                // Column SORGP, limited through WhereArgs to organisations of type TypeOrg.Minfin.
                dictFinOrg.Code = "DICTIONARY_SORG";
                dictFinOrg.DataSource = m_dataSet.Tables[0];
                dictFinOrg.DataSourceFieldLinks = "SORGP";
                dictFinOrg.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.Minfin);
                // Handlers are attached on every load because each request builds a new page
                // instance with new controls.
                dictFinOrg.ValueChanged += dictFinOrg_ValueChanged;
                dictFinOrg.DataBind();

                if (m_dataSet.Tables[0].Rows[0].IsNull("SORGC") && int.Parse(orglink) != 0)
                {
                    m_dataSet.Tables[0].Rows[0]["SORGC"] = int.Parse(orglink);
                }

                dictSOrg.Code = "DICTIONARY_SORG";
                dictSOrg.DataSource = m_dataSet.Tables[0];
                dictSOrg.DataSourceFieldLinks = "SORGC";
                // The SORGC picker offers only organisations in the regions of the current user's
                // organisation.
                List<int> regions = SORGUpdController.Instance.GetAllOrgRegions(Revizor.Misc.User.Org);
                dictSOrg.WhereArgs = SORGListController.GetRegionOrgWhereArgs(regions, 0);
                dictSOrg.ValueChanged += dictSOrg_ValueChanged;
                dictSOrg.DataBind();

                // The remaining pickers follow the same pattern: Code picks the dictionary,
                // DataSourceFieldLinks picks the column of table 0, and the handler stores the
                // chosen id.
                dictPodrazdel.Code = "DICTIONARY_SPODRAZDEL";
                dictPodrazdel.DataSource = m_dataSet.Tables[0];
                dictPodrazdel.DataSourceFieldLinks = "S_PODRAZDEL";
                dictPodrazdel.ValueChanged += dictPodrazdel_ValueChanged;
                dictPodrazdel.DataBind();

                dictMinvo.Code = "DICTIONARY_SMINVO";
                dictMinvo.DataSource = m_dataSet.Tables[0];
                dictMinvo.DataSourceFieldLinks = "S_MINVO";
                dictMinvo.ValueChanged += dictMinvo_ValueChanged;
                dictMinvo.DataBind();

                dictCST.Code = "DICTIONARY_SCST";
                dictCST.DataSource = m_dataSet.Tables[0];
                dictCST.DataSourceFieldLinks = "S_CST";
                dictCST.ValueChanged += dictCST_ValueChanged;
                dictCST.DataBind();

                dictST.Code = "DICTIONARY_SST";
                dictST.DataSource = m_dataSet.Tables[0];
                dictST.DataSourceFieldLinks = "S_ST";
                dictST.ValueChanged += dictST_ValueChanged;
                dictST.DataBind();

                dictRash.Code = "DICTIONARY_SRASH";
                dictRash.DataSource = m_dataSet.Tables[0];
                dictRash.DataSourceFieldLinks = "S_RASH";
                dictRash.ValueChanged += dictRash_ValueChanged;
                dictRash.DataBind();

                dictBudj.Code = "DICTIONARY_SVBUDJ";
                dictBudj.DataSource = m_dataSet.Tables[0];
                dictBudj.DataSourceFieldLinks = "S_VBUDJ";
                dictBudj.ValueChanged += dictBudj_ValueChanged;
                dictBudj.DataBind();
                
                dictNacProj.Code = "DICTIONARY_SNACPROJ";
                dictNacProj.DataSource = m_dataSet.Tables[0];
                dictNacProj.DataSourceFieldLinks = "S_NACPROJ";
                dictNacProj.ValueChanged += dictNacProj_ValueChanged;
                dictNacProj.DataBind();

                dictAddBk.Code = "DICTIONARY_SADDBK";
                dictAddBk.DataSource = m_dataSet.Tables[0];
                dictAddBk.DataSourceFieldLinks = "S_ADDBK";
                dictAddBk.ValueChanged += dictAddBk_ValueChanged;
                dictAddBk.DataBind();

               

                // The year box and the period below are filled only when DT1 is set; a record
                // without a period keeps the lists' defaults.
                if (FinController.Row["DT1"] != DBNull.Value)
                {
                    prdPeriodYear.Value = ((DateTime)FinController.Row["DT1"]).Year;
                }
                // The default index 4 is the whole year; the branch below replaces it when DT1 and
                // DT2 span one quarter.
                prdPeriodKvartal.DataSource = Dates.GetQuarter();
                prdPeriodKvartal.DataTextField = "Name";
                prdPeriodKvartal.DataValueField = "ID";
                prdPeriodKvartal.SelectedIndex = 4;
                prdPeriodKvartal.DataBind();
                // Month items have values "1".."12", so SelectedIndex is month - 1. A postback
                // brings the items back from the view state, so they are built anew each load.
                prdPeriodKvartalMonth.Items.Clear();
                for (int i = 1; i <= 12; i++)
                {
                    prdPeriodKvartalMonth.Items.Add(new ListItem(DateManager.GetMonthName(i), i.ToString() ));
                }

                // Quarter mode needs DT1 to equal the first day of its quarter and DT2 to equal
                // the last day of DT2's quarter, as DateManager computes them; any other pair is
                // shown as DT1's month. If DT2 is null when DT1 starts a quarter, the cast throws
                // and the catch cancels the edit.
                if (FinController.Row["DT1"] != DBNull.Value)
                {
                    DateTime day1 = (DateTime) FinController.Row["DT1"];
                    DateTime day2 = (DateTime) FinController.Row["DT1"];
                    int dkvartal = DateManager.GetKvartal(day2.Month);
                    DateTime day3 = (DateTime) FinController.Row["DT1"];
                    if (day1 == DateManager.GetKvartalFirstDay(dkvartal, day3.Year)) // Ровно квартал
                    {
                        DateTime day4 = (DateTime)FinController.Row["DT2"];
                        DateTime day5 = (DateTime)FinController.Row["DT2"];
                        int dkvartal2 = DateManager.GetKvartal(day5.Month);
                        DateTime day6 = (DateTime) FinController.Row["DT2"];
                        if (day4 == DateManager.GetKvartalLastDay(dkvartal2, day6.Year))
                        {
                            cmbPer.SelectedValue = "1";
                            // The list from GetQuarter holds quarter n at index n - 1 (index 4 is
                            // the whole year).
                            prdPeriodKvartal.SelectedIndex = DateManager.GetKvartal(((DateTime) FinController.Row["DT1"]).Month) - 1;
                            prdPeriodKvartalMonth.Style.Add(HtmlTextWriterStyle.Display, "none");
                        }
                        else
                        {
                            // Month mode: the index is DT1's month minus one, so May (5) selects
                            // index 4, and the quarter list is hidden.
                            cmbPer.SelectedValue = "0";
                            prdPeriodKvartalMonth.SelectedIndex = ((DateTime) FinController.Row["DT1"]).Month - 1;
                            prdPeriodKvartal.Style.Add(HtmlTextWriterStyle.Display, "none");
                        } // Месяц этого года
                    }
                    else // Месяц этого года
                    {
                        // DT1 does not start a quarter, so the period is shown as DT1's month in
                        // the same way.
                        cmbPer.SelectedValue = "0";
                        prdPeriodKvartalMonth.SelectedIndex = ((DateTime)FinController.Row["DT1"]).Month - 1;
                        prdPeriodKvartal.Style.Add(HtmlTextWriterStyle.Display, "none");
                    }
                }
                // A new NumberFormatInfo carries the configured decimal digits, separators and
                // symbol into the sum editor.
                NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                nfi.CurrencyDecimalDigits = SettingsManager.Decimals;
                nfi.CurrencyDecimalSeparator = SumManager.CurrencyDecimalSeparator;
                nfi.CurrencyGroupSeparator = SumManager.CurrencyGroupSeparator;
                nfi.CurrencySymbol = SumManager.CurrencySymbol;
                cbSumma.NumberFormat = nfi;
                // The editor does not accept negative sums.
                cbSumma.MinValue = 0;
                cbSumma.Value = FinController.Row["Summa"];
                cbSumma.ValueChange+=cbSumma_ValueChange;
                WebUtils.FillComboByEnum(cmbStatus, typeof(FinancStatus));
                // The row's STATUS text selects the matching item in the status list filled just
                // above.
                cmbStatus.SelectedValue = m_dataSet.Tables[0].Rows[0]["STATUS"].ToString();
               
            }
            catch (Exception ex)
            {
                // Any setup failure is logged and the opened edit is cancelled; the exception is
                // not rethrown, so the page still renders.
                Loggers.Main.Error("Ошибка установки параметров FormUpdFinanc", ex);
                if (UpdController is RevizUpdController)
                {
                    ((RevizUpdController)UpdController).FLC.UpdController.Cancel();
                }
                else
                {
                    ((FinancUpdController)UpdController).Cancel();
                }
            }

        }

        /// <summary>
        /// Copies the edited sum into the session row as it changes, so it survives until save or
        /// cancel.
        /// </summary>
        void cbSumma_ValueChange(object sender, ValueChangeEventArgs e)
        {
            FinController.DSEdit.Tables[0].Rows[0]["Summa"] = e.Value;
        }

        /// <summary>
        /// Dictionary handlers use only value[0]. The text "0" clears the column to DBNull and any
        /// other text is parsed as an int id: {"15"} stores 15, and non-numeric text throws.
        /// </summary>
        private void dictFinOrg_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["SORGP"] = value[0] == "0" ? (object) DBNull.Value : int.Parse(value[0]);
        }

        /// <summary>
        /// A cleared SORGC is refilled on the next load when orglink is not 0, because Page_Load
        /// fills an empty SORGC from orglink.
        /// </summary>
        private void dictSOrg_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["SORGC"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictPodrazdel_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_PODRAZDEL"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictMinvo_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_MINVO"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictCST_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_CST"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictST_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_ST"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictRash_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_RASH"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictBudj_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_VBUDJ"] = value[0] == "0" ? (object) DBNull.Value : int.Parse(value[0]);
        }
        private void dictNacProj_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_NACPROJ"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        private void dictAddBk_ValueChanged(string[] value)
        {
            FinController.DSEdit.Tables[0].Rows[0]["S_ADDBK"] = value[0] == "0" ? (object)DBNull.Value : int.Parse(value[0]);
        }

        /// <summary>
        /// AjaxPro call with read-write session state, since it reads FinancLink and clears
        /// FinController. When oEvent is true it saves the period, sum and status from arr; when
        /// false it cancels the edit. arr holds: [0] the year, [1] "kind:number" where kind "0"
        /// means month and any other kind means quarter, [2] the sum, [3] a FinancStatus name or
        /// number.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void OnUnload(bool oEvent, string[] arr, string pageId)
        {
            try
            {
                // The page id is the one the page's script passes; FinancLink is the
                // session-backed value Page_Load stored.
                PageId = pageId;
                // These checks run before the cache lookup; an ArgumentException is logged and
                // rethrown like any other failure.
                if (string.IsNullOrEmpty(FinancLink))
                    throw new ArgumentException("Не присвоен идентификатор связи");
                if (string.IsNullOrEmpty(PageId))
                    throw new ArgumentException("Не присвоен идентификатор страницы");
                // The edit is reached through the list controller cached under the page id, not
                // through the session controller. A RevizListController leads to it through
                // UpdController.FLC, and any other object is cast to FinancListController, which
                // throws if the type differs.
                RevizorDataController dss = SafeCache<RevizorDataController>.GetObject(PageId);
                FinancUpdController FinUC = null;
                if (dss is RevizListController)
                {
                    FinUC = ((RevizListController)dss).UpdController.FLC.UpdController;
                }
                else
                {
                    FinUC = ((FinancListController)dss).UpdController;
                }
                if (oEvent)
                {
                    int year = int.Parse(arr[0]);
                    // Example: "0:3" sets DT1 and DT2 to DateManager's bounds of month 3 of the
                    // year in arr[0], while "1:2" uses the bounds of quarter 2.
                    if (arr[1].Split(':')[0] == "0") // Месяц
                    {
                        int month = int.Parse(arr[1].Split(':')[1]);
                        FinUC.Row["DT1"] = DateManager.GetMonthFirstDay(month, year);
                        FinUC.Row["DT2"] = DateManager.GetMonthLastDay(month, year);
                    } 
                    else // Квартал
                    {
                        int kvartal = int.Parse(arr[1].Split(':')[1]);
                        FinUC.Row["DT1"] = DateManager.GetKvartalFirstDay(kvartal, year);
                        FinUC.Row["DT2"] = DateManager.GetKvartalLastDay(kvartal, year);
                    }
                    // double.Parse uses the server thread's current culture, so the sum text must
                    // use that culture's decimal separator.
                    FinUC.Row["Summa"] = double.Parse(arr[2]);
                    // Enum.Parse accepts a member name or a numeric value; unknown text throws and
                    // reaches the catch.
                    FinUC.Row["STATUS"] = (FinancStatus)Enum.Parse(typeof(FinancStatus), arr[3]);

                    FinUC.Save();
                }
                else
                {
                    FinUC.Cancel();
                }
                // The list controller is stored back under the same page id with its concrete
                // type.
                if (dss is RevizListController)
                {
                    SafeCache<RevizListController>.SaveObject(PageId, ((RevizListController)dss));
                }
                else
                {
                    SafeCache<FinancListController>.SaveObject(PageId, ((FinancListController)dss));
                }
                // Clearing the session controller makes the next Page_Load open the record anew.
                FinController = null;
            }
            catch (Exception ex)
            {
                // Failures are logged and passed on to the AjaxPro caller; the cache keeps its
                // previous state.
                Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the same row values as the save branch of OnUnload, but calls Apply instead of
        /// Save and leaves FinController in the session so editing can go on.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void OnApply(string[] arr, string pageId)
        {
            try
            {
                PageId = pageId;
                if (string.IsNullOrEmpty(FinancLink))
                    throw new ArgumentException("Не присвоен идентификатор связи");
                if (string.IsNullOrEmpty(PageId))
                    throw new ArgumentException("Не присвоен идентификатор страницы");
                RevizorDataController dss = SafeCache<RevizorDataController>.GetObject(PageId);
                FinancUpdController FinUC = null;
                if (dss is RevizListController)
                {
                    FinUC = ((RevizListController)dss).UpdController.FLC.UpdController;
                }
                else
                {
                    FinUC = ((FinancListController)dss).UpdController;
                }

                int year = int.Parse(arr[0]);
                if (arr[1].Split(':')[0] == "0") // Месяц
                {
                    int month = int.Parse(arr[1].Split(':')[1]);
                    FinUC.Row["DT1"] = DateManager.GetMonthFirstDay(month, year);
                    FinUC.Row["DT2"] = DateManager.GetMonthLastDay(month, year);
                }
                else // Квартал
                {
                    int kvartal = int.Parse(arr[1].Split(':')[1]);
                    FinUC.Row["DT1"] = DateManager.GetKvartalFirstDay(kvartal, year);
                    FinUC.Row["DT2"] = DateManager.GetKvartalLastDay(kvartal, year);
                }
                FinUC.Row["Summa"] = double.Parse(arr[2]);
                FinUC.Row["STATUS"] = (FinancStatus)Enum.Parse(typeof(FinancStatus), arr[3]);

                FinUC.Apply();
                if (dss is RevizListController)
                {
                    SafeCache<RevizListController>.SaveObject(PageId, ((RevizListController)dss));
                }
                else
                {
                    SafeCache<FinancListController>.SaveObject(PageId, ((FinancListController)dss));
                }
                
            }
            catch (Exception ex)
            {
                // Failures are logged and reported back to the client.
                Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
                throw;
            }
        }
    }  
}
