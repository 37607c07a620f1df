using System;
using System.Data;
using System.Collections.Generic;
using Allabex.Core.Logging;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Core.WebResources;
using Allabex.Revizor.Functions;
using Allabex.Core.DomainObjects;
using Allabex.Core.WebControls;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.WebSchedule;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Scipts;
using Scripts = Allabex.Revizor.Web.UI.Utils.Scripts;

/// <summary>
/// Code-behind for editing one FACTNAR row. The row being edited lives in the session under a key
/// suffixed with the "rn" query value, so several windows can each edit their own row at once.
/// Page_Load builds or finds that row and binds the controls; SaveData writes the client values
/// back into it.
/// </summary>
public class Plugins_Revisions_FactDamage : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

    /// <summary>
    /// dictProg control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictProg;

    /// <summary>
    /// dictNar control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNar;

    /// <summary>
    /// cbSumma control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSumma;

    /// <summary>
    /// dictPersonP control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPersonP;

    /// <summary>
    /// dbDetect control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbDetect;

    /// <summary>
    /// ebContent control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox ebContent;

    /// <summary>
    /// dictPersonC control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPersonC;

    /// <summary>
    /// dbNarCheck control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField dbNarCheck;

    /// <summary>
    /// dbNar control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbNar;

    /// <summary>
    /// chbRepayment control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBox chbRepayment;

    /// <summary>
    /// nbOrd control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit nbOrd;

    /// <summary>
    /// BtnSave control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button BtnSave;

    /// <summary>
    /// BtnClose control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button BtnClose;

    /// <summary>
    /// BtnApply control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button BtnApply;

    /// <summary>
    /// FactDamages control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm FactDamages;

    /// <summary>
    /// Gets the typed Profile property
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    /// <summary>
    /// Gets the typed ApplicationInstance property
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    /// <summary>
    /// Номер рандомной сессии, для возможности многооконности
    /// </summary>
    public string RandomNumber
    {
        // Once the query string is readable, the getter always returns the "rn" value, which may
        // be null. The stored session copy is read only when accessing Request throws, as it does
        // for a call outside a normal page request.
        get
        {
            try
            {
                return Request.QueryString["rn"];
            }
            catch (Exception)
            {
                return Page.Session["Plugins_Revisions_FactDamage_Rn"] as string;
            }
        }
        set { Page.Session["Plugins_Revisions_FactDamage_Rn"] = value; }
    }

    /// <summary>
    /// The row under edit is keyed by RandomNumber, so it survives the AJAX SaveData call. A
    /// different "rn" gives a different row, and Page_Load then treats it as not yet loaded.
    /// </summary>
    private DataRow Row
    {
        get { return (DataRow)Page.Session[string.Format("Plugins_Revisions_FactDamage_DataRow_{0}", RandomNumber)]; }
        set { Page.Session[string.Format("Plugins_Revisions_FactDamage_DataRow_{0}", RandomNumber)] = value; }
    }

    private DataRow revizOrgRow
    {
        get { return (DataRow)Page.Session[string.Format("Plugins_Revisions_FactDamage_revizOrgRow_{0}", RandomNumber)]; }
        set { Page.Session[string.Format("Plugins_Revisions_FactDamage_revizOrgRow_{0}", RandomNumber)] = value; }
    }

    /// <summary>
    /// Флаг , который показывает что новая строка была сформирована, но не добавлена к набору данных, напр при нажатии кнопки Применить
    /// </summary>
    public bool IsNeedAddRow
    {
        // A missing session value reads as false, so only rows created by NewRow in Page_Load are
        // ever appended in SaveData.
        get
        {
            if (Session[string.Format("Plugins_Revisions_FactDamage_IsNeedAddRow_{0}", RandomNumber)] == null)
                return false;
            else
                return System.Convert.ToBoolean(Session[string.Format("Plugins_Revisions_FactDamage_IsNeedAddRow_{0}", RandomNumber)]);
        }
        set { Session[string.Format("Plugins_Revisions_FactDamage_IsNeedAddRow_{0}", RandomNumber)] = value; }
    }

    decimal m_sumRev;
    DataRow m_revizMoneyRow;

    /// <summary>
    /// Page state is kept in the session under one fixed key that does not include RandomNumber.
    /// Two windows of this page share that slot, and the last one saved wins.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Session["Plugins_Revisions_FactDamage"];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session.Add("Plugins_Revisions_FactDamage", viewState);
    }

    [JavaScriptLoad(ScriptsAllKey.AjaxPro, ScriptsAllKey.Revizor, ScriptsAllKey.JQueryBlockUI, ScriptsAllKey.Master, ScriptsAllKey.Dictionary, ScriptsAllKey.Calendar)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_FactDamage));

        Scripts.RegisterAllScripts(this);

        BtnSave.OnClientClick = @"Save(false); return false;";
        BtnClose.OnClientClick = @"Cancel(); return false;";
        BtnApply.OnClientClick = @"Save(true); return false;";
        RandomNumber = Request.QueryString["rn"];
        Loggers.Main.Debug("Получение данных FactDamage");
        // GetData must run before the branches below, because they read m_dataSet and
        // UpdController.
        base.GetData();
        Loggers.Main.Debug("получили FactDamage");

        // The row is built only when the session has none for this "rn". Postbacks and repeat
        // loads reuse the stored row, so unsaved edits in it are not lost.
        if (Row == null)
        {
            // A non-zero "editdamages" means edit an existing row in place. Rows.Find needs
            // FACTNAR to have a primary key; if no row has that id, Row is null and GetParentRow
            // throws.
            if (!string.IsNullOrEmpty(Request.QueryString["editdamages"]) && int.Parse(Request.QueryString["editdamages"]) != 0)
            {
                Loggers.Main.Debug("редактирование 1 FactDamage");
                Row = m_dataSet.Tables["FACTNAR"].Rows.Find(int.Parse(Request.QueryString["editdamages"]));
                revizOrgRow = Row.GetParentRow("FACTNAR");
                Loggers.Main.Debug("редактирование 1 FactDamage конец");
            }
            else if (!string.IsNullOrEmpty(Request.QueryString["samedamages"]))
            {
                Loggers.Main.Debug("добавление 1 FactDamage");
                Title += "- добавление";
                DataRow InRow = m_dataSet.Tables["FACTNAR"].Rows.Find(int.Parse(Request.QueryString["samedamages"]));
                Row = DataUtils.AddSameRow(m_dataSet.Tables["FACTNAR"], InRow);
                revizOrgRow = Row.GetParentRow("FACTNAR");
                Loggers.Main.Debug("добавление 1 FactDamage конец");
            }
            else
            {
                Loggers.Main.Debug("добавление 2 FactDamage");
                Title += "- добавление";
		        // The new row is detached. SaveData appends it on the first save and clears the
		        // flag, so pressing Apply and then Save does not add it twice.
		        Row = m_dataSet.Tables["FACTNAR"].NewRow();

		        IsNeedAddRow = true;

                // The key is spelled "orgс" here and again below, and a query key with different
                // spelling does not match it. If the parameter is missing, int.Parse(null) throws.
                revizOrgRow = ((RevizUpdController)UpdController).GetRevizOrgRow(int.Parse(Request.QueryString["orgс"]));

                Loggers.Main.Debug("добавление 2 FactDamage конец");
                //Если мы пошли в плагин сторонней револьты, то поиск по полю S_ORG неуместен!
                if (revizOrgRow == null)
                {
                    int orgc = int.Parse(Request.QueryString["orgс"]);
                    int personc = int.Parse(Request.QueryString["personc"]);
                    DataRow[] orgRows = ((RevizUpdController)UpdController).GetRevizOrgRows();
                    revizOrgRow = orgRows.Length > 0 ? orgRows[0] : null;
                    foreach (DataRow row in orgRows)
                    {
                        if ((orgc == 0 && personc == 0 && (int)row["S_ORGP"] == Allabex.Revizor.Misc.User.Org) || (personc != 0 && orgc != 0 && (int)row["S_ORGC"] == orgc &&  (int)row["S_PERSON"] == personc)  || (personc == 0 && orgc != 0 && (int)row["S_ORGC"] == orgc) || (orgc == 0 && personc != 0 && (int)row["S_PERSON"] == personc))
                        {
                            revizOrgRow = row;
                            break;
                        }
                    }
                }

                Loggers.Main.Debug("добавление 3 FactDamage");
                //Если строка из ОФ, то надо подставить нужные значения в строку
                if (Request.QueryString["fin"] != null)
                {

                    DataRow financRow = ((RevizorDataController)((RevizUpdController)UpdController).FLC).Data.DataSet.Tables[0].Rows.Find(int.Parse(Request.QueryString["fin"]));
                    if (financRow != null)
                    {
                        // The amount goes through ToString and then ToDecimal, so it is parsed
                        // with the current culture.
                        if (financRow["SUMMA"] != DBNull.Value)
                            m_sumRev = System.Convert.ToDecimal(financRow["SUMMA"].ToString());
                    }

                    // This finds the REVIZMONEY child for the user's organisation and this "fin"
                    // id. It runs even when financRow was not found, and then m_sumRev stays 0.
                    foreach (DataRow rmRow in ((RevizorDataController)UpdController).Row.GetChildRows("REVIZMONEY"))
                    {
                        if ((int)rmRow["S_ORG"] == Allabex.Revizor.Misc.User.Org && (int)rmRow["FINANC"] == int.Parse(Request.QueryString["fin"]))
                        {
                            m_revizMoneyRow = rmRow;
                            break;
                        }
                    }
                }

                Loggers.Main.Debug("добавление 4 FactDamage");
                //Если строка из обязательств, то подставляем нужные значения
                if (Request.QueryString["info"] != null)
                {
                    // When "info" is present it runs after the "fin" block, so its row and amount
                    // replace any set from "fin".
                    m_revizMoneyRow = ((RevizorDataController)((RevizUpdController)UpdController).ILC).Data.DataSet.Tables[0].Rows.Find(int.Parse(Request.QueryString["info"]));
                    if (m_revizMoneyRow != null)
                    {
                        if (m_revizMoneyRow["SUMMA"] != DBNull.Value)
                            m_sumRev = System.Convert.ToDecimal(m_revizMoneyRow["SUMMA"].ToString());
                    }
                }
                ((RevizUpdController)UpdController).AfterNewFactNarRow(Row, revizOrgRow, m_revizMoneyRow, m_sumRev, new List<int>());

                Loggers.Main.Debug("добавление 5 FactDamage");

            }
        }

        Loggers.Main.Debug("добавление 6 FactDamage");

        dictProg.Code = "DICTIONARY_SRPROG";
        dictProg.DataSource = Row;
        dictProg.DataSourceFieldLinks = "S_RPROG";
        dictProg.WhereArgs = RevizUpdController.GetCertifProgArgs(revizOrgRow);
        dictProg.DataBind();

        dictNar.Code = "DICTIONARY_SNAR";
        dictNar.DataSource = Row;
        dictNar.DataSourceFieldLinks = "S_NAR";
        dictNar.WhereArgs.Clear();

        // Every branch above must leave revizOrgRow non-null; otherwise this line throws. The
        // violation list is narrowed to the organisation's S_WORK only when that value is set.
        DataRow revOrg = revizOrgRow.GetParentRow("T_REVIZ_SORG");
        if (revOrg["S_WORK"] != DBNull.Value)
            dictNar.WhereArgs.Add("SWork", System.Convert.ToInt32(revOrg["S_WORK"]));
        dictNar.DataBind();

        cbSumma.NumberFormat = CurrencyFormat.GetFormat;
        cbSumma.Value = Row["SUMMA"];
        ebContent.Text = Row["CONTENT"].ToString();
        // The hidden field holds DTMONEY1 as dd.MM.yyyy so the client can compare dates with it.
        // It holds an empty string when DTMONEY1 is null.
        dbNarCheck.Value = revOrg["DTMONEY1"] != DBNull.Value ? ((DateTime)revOrg["DTMONEY1"]).ToString("dd.MM.yyyy") : "";
        dbNar.Value = Row["DTNAR"];
        dbDetect.Value = Row["DTDETECT"];

        Loggers.Main.Debug("добавление 6 FactDamage");
        // laUsersP is filled but never read afterwards. The person lists are narrowed by the
        // GetCertif*Args calls instead.
        List<int> laUsersP = new List<int>();
        foreach (DataRow dr in revOrg.GetChildRows("T_REVIZ_SPERSON"))
        {
            laUsersP.Add((int)dr["S_PERSON"]);
        }


        dictPersonP.Code = "DICTIONARY_SPERSON";
        dictPersonP.DataSource = Row;
        dictPersonP.DataSourceFieldLinks = "S_PERSONP";
        dictPersonP.WhereArgs = RevizUpdController.GetCertifPersonPArgs(revizOrgRow);
        dictPersonP.DataTextFullName = "LASTNAME,FIRSTNAME,PATRONYMIC";
        dictPersonP.DataBind();

        dictPersonC.Code = "DICTIONARY_SPERSON";
        dictPersonC.DataSource = Row;
        dictPersonC.DataSourceFieldLinks = "S_PERSONC";
        dictPersonC.WhereArgs = RevizUpdController.GetCertifPersonCArgs(revizOrgRow);
        dictPersonC.DataTextFullName = "LASTNAME,FIRSTNAME,PATRONYMIC";
        dictPersonC.DataBind();
		
		// REPAYMENT is checked only when it converts to 1; any other value leaves the box
		// unchecked.
		if(Row["REPAYMENT"] != DBNull.Value)
            chbRepayment.Checked = System.Convert.ToInt32(Row["REPAYMENT"])==1;

		if(Row["ORD"] != DBNull.Value)
            nbOrd.Value = Row["ORD"];

        Loggers.Main.Debug("добавление 7 FactDamage");
 }

    /// <summary>
    /// This is called from the client's Save(apply) through AjaxPro with write access to the
    /// session. It returns an empty string on success, or the exception message for the client to
    /// show. _rn is the "rn" of the calling window: the session copy of RandomNumber is that of the
    /// window loaded last.
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string SaveData(string _dictProg, string _dictnar, string _cbSumma, string _ebContent, string _dbNar, string _dbDetect, string _dictPersonP, string _dictPersonC, bool _chbRepayment, string _nbOrd, string _rn)
    {
        try
        {
            if (_rn != null)
                RandomNumber = _rn;
            base.GetData();
            Loggers.Main.Info("Сохранение параметров FactDamages");
            // Dictionary values can arrive with an "L:" prefix. It is removed before parsing, and
            // an empty remainder stores NULL. A value that is not a number makes int.Parse throw,
            // and the error text is returned.
            if (!string.IsNullOrEmpty(_dictProg.Replace("L:", "")))
                Row["S_RPROG"] = int.Parse(_dictProg.Replace("L:", ""));
            else
                Row["S_RPROG"] = DBNull.Value;

            if (!string.IsNullOrEmpty(_dictnar.Replace("L:", "")))
                Row["S_NAR"] = int.Parse(_dictnar.Replace("L:", ""));
            else
                Row["S_NAR"] = DBNull.Value;
			
			            // The amount is parsed with the same CurrencyFormat used to display
			            // cbSumma, so group and decimal separators match the edit box.
			            if (!string.IsNullOrEmpty(_cbSumma))
                Row["SUMMA"] = double.Parse(_cbSumma, CurrencyFormat.GetFormat);
            else
                Row["SUMMA"] = DBNull.Value;

            if (!string.IsNullOrEmpty(_ebContent))
                Row["CONTENT"] = _ebContent;
            else
                Row["CONTENT"] = DBNull.Value;
				
			       if (!string.IsNullOrEmpty(_dbNar))
                Row["DTNAR"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(_dbNar);
            else
                Row["DTNAR"] = DBNull.Value;

            if (!string.IsNullOrEmpty(_dbDetect))
                Row["DTDETECT"] = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(_dbDetect);
            else
                Row["DTDETECT"] = DBNull.Value;
				
			if (!string.IsNullOrEmpty(_dictPersonP.Replace("L:", "")))
                Row["S_PERSONP"] = int.Parse(_dictPersonP.Replace("L:", ""));
            else
                Row["S_PERSONP"] = DBNull.Value;
				
			if (!string.IsNullOrEmpty(_dictPersonC.Replace("L:", "")))
                Row["S_PERSONC"] = int.Parse(_dictPersonC.Replace("L:", ""));
            else
                Row["S_PERSONC"] = DBNull.Value;

            // The checkbox is always written as a bool, never NULL, while the load code reads it
            // back with ToInt32 against 1.
            Row["REPAYMENT"] = _chbRepayment;
			
			if (!string.IsNullOrEmpty(_nbOrd))
                Row["Ord"] = int.Parse(_nbOrd);
            else
                Row["Ord"] = DBNull.Value;
				
			// A new row is appended only here and only once. Fields set above on a detached row
			// are kept when it is added.
			if (IsNeedAddRow)
            {
                m_dataSet.Tables["FACTNAR"].Rows.Add(Row);
                IsNeedAddRow = false;
            }
            Loggers.Main.Info("СОхранение успешно");
            return string.Empty;
        }
        catch(Exception ex)
        {
            Loggers.Main.Error("Ошибка при сохранений параметров", ex);
            return ex.Message;
        }
    }
}
