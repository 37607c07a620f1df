/*
 * Edits the remedy record (FACTNARREM) of one FACTNAR row chosen by the checknar query parameter.
 * Page_Load finds both rows in m_dataSet after calling GetData, keeps them in session under fixed
 * keys and shows their fields. The AjaxPro method SaveData later reads the same session entries to
 * write or discard the edit. The keys include no page id, so every window of this form in one
 * session shares Row, FactRow, IsNeedAddRow and the view state.
 */
using System;
using System.Data;
using AjaxPro;
using Allabex.Revizor;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.Logging;

public partial class FormRowFactNarRem : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{                                         
    #region Все переменные
    private DataRow Row
    {
        get { return Page.Session["FormRowFactNarRem_DataRow"] as DataRow; }
        set { Page.Session["FormRowFactNarRem_DataRow"] = value; }
    }

    private DataRow FactRow
    {
        get { return Page.Session["FormRowFactNarRem_FactRow"] as DataRow; }
        set { Page.Session["FormRowFactNarRem_FactRow"] = value; }
    }

    /// <summary>
    /// True while FactRow is a new row not yet added to FACTNARREM; false when session holds
    /// nothing.
    /// </summary>
    public bool IsNeedAddRow
    {
        get
        {
            object value = Page.Session["FormRowFactNarRem_IsNeedAddRow"];
            if (value == null)
                return false;
            return System.Convert.ToBoolean(value);
        }
        set
        {
            Page.Session["FormRowFactNarRem_IsNeedAddRow"] = value;
        }
    }
    #endregion

    #region Сохранение и загрузка переменных ViewState(как при постбеке страницы ASP.NET) в сессию
    /// <summary>
    /// View state is kept in session under a fixed key instead of in the page, and each save
    /// replaces the previous entry.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Page.Session["FormRowFactNarRem"];
    }

    protected override void SavePageStateToPersistenceMedium(Object viewState)
    {
        Page.Session.Add("FormRowFactNarRem", viewState);
    }
    #endregion

    #region Обработка событий страницы
    [JavaScriptLoad(ScriptsAllKey.jquery, ScriptsAllKey.jquery_plugins_boxy, ScriptsAllKey.jquery_plugins_superfish, ScriptsAllKey.nar_unique_common)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormRowFactNarRem));
        Scripts.RegisterAllScripts(Page);

        BtnSave.OnClientClick = "Save(false); return false;";
        BtnCancel.OnClientClick = "CancelCommit(); return false;";
        BtnApply.OnClientClick = "Save(true); return false;";

        GetData();

        // Row is found by the primary key taken from checknar, which must parse as an integer; the
        // existing remedy is looked up only for a nonzero checknar.
        Row = m_dataSet.Tables["FACTNAR"].Rows.Find(int.Parse(Request.QueryString["checknar"]));
        if (!string.IsNullOrEmpty(Request.QueryString["checknar"]) && int.Parse(Request.QueryString["checknar"]) != 0)
        {
            FactRow = ((RevizUpdController)UpdController).GetFactNarRemRow(Row);

        }

        // With no existing remedy, a detached new row is prepared and prefilled from Row: FACTNAR
        // gets Row's LINK, and S_NAR and SUMMA are copied. It joins the table only on save.
        IsNeedAddRow = false;
        if (FactRow == null)
        {
            IsNeedAddRow = true;
            Page.Title += "- добавление";
            FactRow = m_dataSet.Tables["FACTNARREM"].NewRow();

            FactRow["FACTNAR"] = Row["LINK"];
            FactRow["S_NAR"] = Row["S_NAR"];
            FactRow["SUMMA"] = Row["SUMMA"];
        }

        // DictNar and cbSumma show the remedy row's values, DictNarNew and cbSummaNew those of
        // Row; a control stays empty where the field is DBNull.
        DictNar.Code = "DICTIONARY_SNAR";
        if (FactRow["S_NAR"] != DBNull.Value)
        {
            DictNar.Link = int.Parse(FactRow["S_NAR"].ToString());
        }
        DictNar.DataBind();

        DictNarNew.Code = "DICTIONARY_SNAR";
        if (Row != null && Row["S_NAR"] != DBNull.Value)
        {
            DictNarNew.Link = int.Parse(Row["S_NAR"].ToString());
        }
        DictNarNew.DataBind();

        cbSumma.NumberFormat = CurrencyFormat.GetFormat;
        cbSummaNew.NumberFormat = CurrencyFormat.GetFormat;
        if (Row["SUMMA"] != DBNull.Value)
            cbSummaNew.Value = Row["SUMMA"];
        if (FactRow["SUMMA"] != DBNull.Value)
            cbSumma.Value = FactRow["SUMMA"];

        if (FactRow["NOTE"] != DBNull.Value)
            ebNote.Text = FactRow["NOTE"].ToString();
    }
    #endregion

    #region Обработка сохранения и отмены
    /// <summary>
    /// arr holds the dictionary value, the sum text and the note, in that order. Fewer than three
    /// items throws before the try and is not turned into a message. Returns an empty string on
    /// success, otherwise the exception message.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveData(bool save, string[] arr)
    {     
        string Nar = arr[0];
        string Summa = arr[1];
        string Note = arr[2];
        try
        {
            if (save)
            {

                GetData();
                Loggers.Main.Info("Сохранение параметров FormRowFactNarRem");
                // The flag is cleared after adding, so a second save from Apply does not add the
                // same row again.
                if (IsNeedAddRow)
                {
                    m_dataSet.Tables["FACTNARREM"].Rows.Add(FactRow);
                    IsNeedAddRow = false;
                }

                // The dictionary value may carry an "L:" prefix: "L:17" stores 17, and "L:" or ""
                // stores DBNull. S_NAR and SUMMA go to Row, while only NOTE goes to FactRow. Summa
                // is parsed with the currency format.
                if (!string.IsNullOrEmpty(Nar.Replace("L:", "")))
                {
                    Row["S_NAR"] = int.Parse(Nar.Replace("L:", ""));

                }
                else
                {
                    Row["S_NAR"] = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Summa))
                {
                    Row["SUMMA"] = double.Parse(Summa, CurrencyFormat.GetFormat);
                }
                else
                {
                    Row["SUMMA"] = DBNull.Value;
                }
                FactRow["NOTE"] = Note;

                Loggers.Main.Info("СОхранение успешно");
            }
            else
            {
                // Cancelling deletes FactRow only when it is the unsaved new row; an existing
                // remedy record is kept.
                if (IsNeedAddRow)
                    FactRow.Delete();
                FactRow = null;
            }
            
            return string.Empty;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при сохранений параметров", ex);
            return ex.Message;
        }
    }
    #endregion
}
