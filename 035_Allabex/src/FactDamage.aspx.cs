/*
 * Edits one violation record of an audit and its money and date fields. Page_Load first calls
 * GetData, which fetches the list controller cached under the page id and copies it and its update
 * controller into session. Page_Load then makes sure an audit controller exists and picks the
 * organisation row that filters the dictionaries. It then binds every control from the session
 * Row. SaveData and OnUnload are called through AjaxPro and work on the cached list controller
 * plus the session audit controller, so they rely on Page_Load having run earlier in the same
 * session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Allabex.Core.Logging;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Styles;
using Utils = Allabex.Revizor.Web.UI.Utils;


public partial class FactDamage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Session-backed. GetData overwrites it on every load with the cached list controller's update
    /// controller. The key does not include PageId, so all instances of this page in one session
    /// read the same slot.
    /// </summary>
    private FactNarUpdController Controller
    {
        get { return (FactNarUpdController)Page.Session["FormUpdFinanc_FinancUpdController"]; }
        set { Page.Session["FormUpdFinanc_FinancUpdController"] = value; }
    }

    /// <summary>
    /// The getter returns the query value, or "" when it is absent. It returns the session copy
    /// only when reading the query string throws. The setter writes only to session.
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {


                string pageID = Request.QueryString["PageId"];

                return pageID ?? "";
            }
            catch (Exception)
            {
                return Page.Session["FactDamage_PageId"] as string;
            }
        }
        set { Page.Session["FactDamage_PageId"] = value; }
    }

    /// <summary>
    /// Created on the first non-postback load if absent. SaveData and OnUnload call Save or Cancel
    /// on it, so it must already be in session when they run.
    /// </summary>
    private RevizUpdController Ruc
    {
        get { return (RevizUpdController)Page.Session["FormUpdFinanc_RevizUpdController"]; }
        set { Page.Session["FormUpdFinanc_RevizUpdController"] = value; }
    }

    private FactNarListController ListController
    {
        get { return (FactNarListController)Page.Session["FormUpdFinanc_FinancListController"]; }
        set { Page.Session["FormUpdFinanc_FinancListController"] = value; }
    }

    /// <summary>
    /// The edited row, kept in session so that SaveData's IsNeedAddRow branch can add this same row
    /// to the FACTNAR table.
    /// </summary>
    private DataRow Row
    {
        get { return (DataRow)Page.Session["Plugins_Revisions_FactDamage_DataRow"]; }
        set { Page.Session["Plugins_Revisions_FactDamage_DataRow"] = value; }
    }

    public bool IsNeedAddRow
    {
        get
        {
            // A missing key reads as false. SaveData resets the flag after adding the row.
            if (Session["Plugins_Revisions_FactDamage_IsNeedAddRow"] == null) return false;
            return Convert.ToBoolean(Session["Plugins_Revisions_FactDamage_IsNeedAddRow"]);
        }
        set { Session["Plugins_Revisions_FactDamage_IsNeedAddRow"] = value; }
    }

    /// <summary>
    /// Page state is kept in session rather than sent to the client. The key is fixed, so every
    /// instance of this page in a session shares one stored state.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Session["Plugins_Revisions_FactDamage"];
    }
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session.Add("Plugins_Revisions_FactDamage", viewState);
    }

    [JavaScriptLoad(ScriptsAllKey.Func,
                    ScriptsAllKey.Core,
                    ScriptsAllKey.Price,
                    ScriptsAllKey.Revizor_FactDamage,
                    ScriptsAllKey.Infragistics,
                    ScriptsAllKey.Revizor_Ajax)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration lets the client scripts call SaveData and OnUnload. The buttons below call
        // those scripts and return false, so no postback happens.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FactDamage));
        Utils.Scripts.RegisterAllScripts(this);
        BtnSave.OnClientClick = "Save(false); return false;";
        BtnClose.OnClientClick = "Cancel(); return false;";
        BtnApply.OnClientClick = "Save(true); return false;";
        // This also stores the value in session through the PageId setter. A missing PageID stops
        // the page below.
        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }
        // Must run before Controller is read below, since it replaces the session controllers with
        // the cached ones.
        GetData();
        DataRow ageRow = null;
        if (!Page.IsPostBack)
        {
            if (Ruc == null)
            {
                Ruc = new RevizUpdController();

            }
            // Records are loaded only when neither controller holds a row yet, so a revisit does
            // not reload and discard pending edits. Both query values must parse as integers here.
            if (( Controller.Row == null && Ruc.Row == null))
            {
                Ruc.AddOrEdit(int.Parse(Request.QueryString["reviz"]));
                Controller.AddOrEdit(int.Parse(Request.QueryString["editdamages"]));
            }
        }

        // An existing record's organisation row (ageRow) is that of its copy in the audit. A new one
        // (editdamages absent or 0) is the row AddOrEdit added: it is made the audit's violation of
        // its first audited organisation, as the audit's own violation editor does.
        if (!string.IsNullOrEmpty(Request.QueryString["editdamages"]) && int.Parse(Request.QueryString["editdamages"]) != 0)
        {
            // Finds the record by primary key in the audit's own FACTNAR table. The parent through
            // the FACTNAR relation is its organisation row.
            DataRow revis = Ruc.DSEdit.Tables["FACTNAR"].Rows.Find(int.Parse(Request.QueryString["editdamages"]));
            ageRow = revis.GetParentRow("FACTNAR");
            Row = Controller.Row;
        }
        else
        {
            // Indexing element 0 requires the audit to have at least one organisation row.
            ageRow = Ruc.GetRevizOrgRows()[0];
            Row = Controller.Row;
            // Only a row still in the Added state is linked to the audit, so a row that already
            // has another state is left as it is.
            if (Row.RowState == DataRowState.Added)
                Ruc.AfterNewFactNarRow(Row, ageRow, null, 0, new List<int>());
        }

            // Controls are bound on every request, postbacks included, each dictionary writing to
            // its own field of Row.
            dictProg.Code = "DICTIONARY_SRPROG";
            dictProg.DataSource = Row;
            dictProg.DataSourceFieldLinks = "S_RPROG";
            dictProg.WhereArgs = RevizUpdController.GetCertifProgArgs(ageRow);
            dictProg.DataBind();

            dictNar.Code = "DICTIONARY_SNAR";
            dictNar.DataSource = Row;
            dictNar.DataSourceFieldLinks = "S_NAR";
            dictNar.WhereArgs.Clear();
            // The T_REVIZ_SORG parent row of the organisation supplies the S_WORK filter, the
            // DTMONEY1 date and the person child rows.
            DataRow val = ageRow.GetParentRow("T_REVIZ_SORG");
            // When S_WORK is null, the violation dictionary stays unfiltered, because its
            // arguments were cleared just above.
            if (val["S_WORK"] != DBNull.Value)
                dictNar.WhereArgs.Add("SWork", Convert.ToInt32(val["S_WORK"]));
            dictNar.DataBind();

            cbSumma.NumberFormat = CurrencyFormat.GetFormat;
            cbSumma.Value = Row["SUMMA"];

            ebContent.Text = Row["CONTENT"].ToString();
            // Shown as day.month.year with two-digit day and month. A null date shows an empty
            // box.
            dbNarCheck.Value = val["DTMONEY1"] != DBNull.Value ? ((DateTime)val["DTMONEY1"]).ToString("dd.MM.yyyy") : "";

            dbNar.Value = Row["DTNAR"];
            dbDetect.Value = Row["DTDETECT"];

            var visitorPersons = new List<int>();
            foreach (DataRow row in val.GetChildRows("T_REVIZ_SPERSON"))
            {
                visitorPersons.Add((int)row["S_PERSON"]);
            }

            dictPersonP.Code = "DICTIONARY_SPERSON";
            dictPersonP.DataSource = Row;
            dictPersonP.DataSourceFieldLinks = "S_PERSONP";
            dictPersonP.WhereArgs = RevizUpdController.GetCertifPersonPArgs(ageRow);
            dictPersonP.DataTextFullName = "LASTNAME,FIRSTNAME,PATRONYMIC";
            dictPersonP.DataBind();

            dictPersonC.Code = "DICTIONARY_SPERSON";
            dictPersonC.DataSource = Row;
            dictPersonC.DataSourceFieldLinks = "S_PERSONC";
            dictPersonC.WhereArgs = RevizUpdController.GetCertifPersonCArgs(ageRow);
            dictPersonC.DataTextFullName = "LASTNAME,FIRSTNAME,PATRONYMIC";
            dictPersonC.DataBind();

            // A value of 1 ticks the box. Null leaves the control as it was.
            if (Row["REPAYMENT"] != DBNull.Value)
                chbRepayment.Checked = Convert.ToInt32(Row["REPAYMENT"]) == 1;
            if (Row["ORD"] != DBNull.Value)
                nbOrd.Value = Row["ORD"];
    }

    private DataSet m_dataset;
    private decimal m_sumRev;
    private DataRow m_revizMoneyRow;
    /// <summary>
    /// Loads the list controller cached under PageId and publishes it and its update controller to
    /// session. All exceptions, including the missing-id one, are logged and swallowed, so
    /// Page_Load then works with whatever controllers session already held.
    /// </summary>
    public void GetData()
    {
        try
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    PageId = Request.QueryString["PageID"];

                }
                catch (HttpException)
                {
                }
            }

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }
            ListController = Allabex.Revizor.Web.UI.Cache.SafeCache<FactNarListController>.GetObject(PageId);

            Controller = ListController.UpdController;
            m_dataset = ListController.UpdController.DSEdit;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Не возможно получить данные", ex);
        }
    }

    /// <summary>
    /// Maps each client string onto the cached update controller's row. Dictionary values may carry
    /// an "L:" prefix: "L:42" stores 42, while "L:" or "" stores DBNull. An empty field always
    /// stores DBNull. The update controller is saved before the audit controller. The method
    /// returns "" on success, or the exception message for the client to show.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveData(string _dictProg, string _dictnar,
                            string _cbSumma,
                            string _ebContent,
                            string _dbNar, string _dbDetect,
                            string _dictPersonP, string _dictPersonC,
                            bool _chbRepayment, string _nbOrd)
    {

        try
        {
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }
            FactNarListController controller = Allabex.Revizor.Web.UI.Cache.SafeCache<FactNarListController>.GetObject(PageId);

            Loggers.Main.Info("Сохранение параметров FactDamages");
            if (!string.IsNullOrEmpty(_dictProg.Replace("L:", "")))
                controller.UpdController.Row["S_RPROG"] = int.Parse(_dictProg.Replace("L:", ""));
            else
                controller.UpdController.Row["S_RPROG"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_dictnar.Replace("L:", "")))
                controller.UpdController.Row["S_NAR"] = int.Parse(_dictnar.Replace("L:", ""));
            else
                controller.UpdController.Row["S_NAR"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_cbSumma))
                controller.UpdController.Row["SUMMA"] = double.Parse(_cbSumma, CurrencyFormat.GetFormat);
            else
                controller.UpdController.Row["SUMMA"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_ebContent))
                controller.UpdController.Row["CONTENT"] = _ebContent;
            else
                controller.UpdController.Row["CONTENT"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_dbNar))
                controller.UpdController.Row["DTNAR"] = Utils.Convert.ConvertStringToDate(_dbNar);
            else
                controller.UpdController.Row["DTNAR"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_dbDetect))
                controller.UpdController.Row["DTDETECT"] = Utils.Convert.ConvertStringToDate(_dbDetect);
            else
                controller.UpdController.Row["DTDETECT"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_dictPersonP.Replace("L:", "")))
                controller.UpdController.Row["S_PERSONP"] = int.Parse(_dictPersonP.Replace("L:", ""));
            else
                controller.UpdController.Row["S_PERSONP"] = DBNull.Value;
            if (!string.IsNullOrEmpty(_dictPersonC.Replace("L:", "")))
                controller.UpdController.Row["S_PERSONC"] = int.Parse(_dictPersonC.Replace("L:", ""));
            else
                controller.UpdController.Row["S_PERSONC"] = DBNull.Value;
            // Written as a bool. Page_Load reads it back through Convert.ToInt32, which turns true
            // into 1.
            controller.UpdController.Row["REPAYMENT"] = _chbRepayment;
            if (!string.IsNullOrEmpty(_nbOrd))
                controller.UpdController.Row["Ord"] = int.Parse(_nbOrd);
            else
                controller.UpdController.Row["Ord"] = DBNull.Value;
            // Adds the session row to the table once. Clearing the flag keeps a second save from
            // adding the same row again.
            if (IsNeedAddRow)
            {
                controller.UpdController.DSEdit.Tables["FACTNAR"].Rows.Add(Row);
                IsNeedAddRow = false;
            }
            controller.UpdController.Save();
            Ruc.Save();
            Loggers.Main.Info("СОхранение успешно");
            return string.Empty;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при сохранений параметров", ex);
            return ex.Message;
        }
    }

    /// <summary>
    /// true saves both controllers and false cancels both. Either way the list controller is
    /// written back to the cache under PageId. Failures are only logged.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnUnload(bool oEvent)
    {
        try
        {
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }
            FactNarListController controller = Allabex.Revizor.Web.UI.Cache.SafeCache<FactNarListController>.GetObject(PageId);
            if (oEvent)
            {
                controller.UpdController.Save();
                Ruc.Save();
            }
            else
            {
                controller.UpdController.Cancel();
                Ruc.Cancel();
            }
            Allabex.Revizor.Web.UI.Cache.SafeCache<FactNarListController>.SaveObject(PageId, controller);
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
        }
    }


}
