/*
 * Lets the user view and edit a single value in the update controller's calculation data set,
 * picked by the "perfectlink" query value. Page_Load finds the matching row and leaves visible
 * only the editor that suits the row's TYPE (numeric, currency or date), then applies the row's
 * ReadOnly flag. The client's commit script calls SaveValue through AjaxPro, which repeats the
 * same lookup and writes the submitted string into the row's VAL column. The perfectlink value is
 * also kept in the session under a fixed key.
 */
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Styles;
using System;
using System.Data;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Core.DomainObjects;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.WebDataInput;
using Allabex.Revizor.Web.UI.Scipts;
using Scripts = Allabex.Revizor.Web.UI.Utils.Scripts;

[AjaxPro.AjaxNamespace("Plugins_Revisions_PerfectEdit")]
public class Plugins_Revisions_PerfectEdit : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit WNE1;

    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit WCE1;

    protected global::Allabex.Core.WebControls.KSWebDateChooser WDE1;

    protected global::System.Web.UI.WebControls.Button btnOK;

    protected global::System.Web.UI.WebControls.Button btnCancel;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Reads the query string and returns "" when the key is absent; the session copy is used only
    /// when reading the request itself throws.
    /// </summary>
    public string perfectlink
    {
        get
        {
            try
            {
                string src = Request.QueryString["perfectlink"];
                return src??"";
            }
            catch (Exception)
            {
                return Page.Session["perfectlink"] as string;
            }
        }
        set { Page.Session["perfectlink"] = value; }
    }


    [JavaScriptLoad(ScriptsAllKey.Revizor, ScriptsAllKey.JQueryBlockUI)]
    public void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_PerfectEdit));

        Scripts.RegisterAllScripts(this);

        Title = Allabex.Revizor.Web.UI.Utils.Misc.PadString(Title);

        perfectlink = Request.QueryString["perfectlink"];
        if (string.IsNullOrEmpty(perfectlink))
        {
            throw new ArgumentException("Не присвоен идентификатор организации");
        }

        DataRow calcRow = null;

        // Tables are scanned in order and the first table with a matching row wins, so later
        // tables are never searched.
        foreach (DataTable dt in ((RevizUpdController)UpdController).DSCalc.Tables )
        {
            if (dt.Columns.Contains("Link"))
            {
                // Single quotes are doubled so that the value stays a literal inside the DataTable
                // filter expression; for example, a'b becomes link='a''b'.
                DataRow[] rows = dt.Select(string.Format("link='{0}'", perfectlink.Replace("'", "''")));
                if (rows.Length > 0)
                {
                    calcRow = rows[0];
                    break;
                }
            }
        }
        // With no matching row, the numeric and currency editors are hidden but the date chooser
        // stays visible.
        if (calcRow == null)
        {
            WCE1.Visible = false;
            WNE1.Visible = false;
        }
        else
        {
            bool readOnly = false;

            // The flag goes through its string form, so an empty (DBNull) or non-boolean value
            // throws a FormatException here.
            readOnly = System.Convert.ToBoolean(calcRow["ReadOnly"].ToString());

            // TYPE is unboxed as a byte before the enum cast, so the column must hold bytes; a
            // null TYPE leaves all three editors visible.
            if (calcRow["TYPE"] != DBNull.Value)
                switch ((CalcType)(Byte)calcRow["TYPE"])
                {
                    case CalcType.Integer:
                    case CalcType.Char:
                        // This tests against C# null only, so a DBNull value is still assigned to
                        // the editor.
                        if (calcRow["VAL"] != null)
                            WNE1.Value = calcRow["VAL"];

                        WNE1.BorderWidth = Unit.Pixel(0);
                        WNE1.Width = Unit.Percentage(100);
                        WNE1.ApplyStyle(StyleProject.GetStyle);
                        WCE1.Visible = false;
                        WDE1.Visible = false;
                        break;
                    case CalcType.Decimal:
                    case CalcType.Real:
                        // With Decimals set to 2, for example, 1234567.5 shows as "1 234 567.50",
                        // with no currency sign.
                        System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
                        format.CurrencyDecimalDigits = SettingsManager.Decimals;
                        format.CurrencyDecimalSeparator = ".";
                        format.CurrencyGroupSeparator = " ";
                        format.CurrencySymbol = "";
                        WCE1.NumberFormat = format;
                        if (calcRow["VAL"] != null)
                            WCE1.Value = calcRow["VAL"] != DBNull.Value ? decimal.Parse(calcRow["VAL"].ToString()) : 0;
                        WCE1.BorderWidth = Unit.Pixel(0);
                        WCE1.Width = Unit.Percentage(100);
                        WCE1.ApplyStyle(StyleProject.GetStyle);
                        WNE1.Visible = false;
                        WDE1.Visible = false;
                        break;
                    case CalcType.DateTime:
                        if (calcRow["VAL"] != null)
                            WDE1.Value = calcRow["VAL"];
                        WCE1.Visible = false;
                        WNE1.Visible = false;
                        break;
                    // Bool leaves all three editors visible and assigns no value.
                    case CalcType.Bool:
                        break;
                    default:
                        WCE1.Visible = false;
                        WNE1.Visible = false;
                        WDE1.Visible = false;
                        break;
                }

            // The flag is set on all three editors, including the hidden ones.
            WCE1.ReadOnly = readOnly;
            WNE1.ReadOnly = readOnly;
            WDE1.ReadOnly = readOnly;
        }

        // Both buttons act only in the browser; returning false stops the postback.
        btnOK.OnClientClick = @"CheckCommit(); return false;";
        btnCancel.OnClientClick = @"window.close(); return false;";
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string SaveValue(string val)
    {
        if (val == null)
        {
            return string.Empty;
        }

        try
        {
            // Uses the perfectlink getter, so the lookup key comes from this Ajax request's query
            // string unless reading the request throws.
            if (string.IsNullOrEmpty(perfectlink))
            {
                throw new ArgumentException("Не присвоен идентификатор организации");
            }
            DataRow calcRow = null;
            foreach (DataTable dt in ((RevizUpdController)UpdController).DSCalc.Tables)
            {
                if (dt.Columns.Contains("Link"))
                {
                    DataRow[] rows = dt.Select(string.Format("link='{0}'", perfectlink.Replace("'", "''")));
                    if (rows.Length > 0)
                    {
                        calcRow = rows[0];
                        break;
                    }
                }
            }
            if (calcRow == null) throw new ArgumentException("ненайдена запись!!!");

            // The raw string is assigned and the DataRow converts it to the column type; a value
            // the column cannot take throws, and the catch below returns that message.
            calcRow["VAL"] = val;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
        return string.Empty;
    }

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
}
