using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI;
using AjaxPro;

using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.Logging;

using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;

using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Utils;
using Convert = System.Convert;



/// <summary>
/// Форма Акты ревизии/Нарушения СУБФ/Протоколы осмотра объектов
/// </summary>
public partial class FormUpdTestedDocuments : IBasePageRevizEdit
{
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl dictRDoc;
    protected WebTextEdit ebNumber;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel3;
    protected Allabex.Core.WebControls.KSWebDateChooser dbDT;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel4;
    protected Allabex.Revizor.Web.UI.Controls.FilesDropDownButtonControl BtnFiles;
    protected System.Web.UI.WebControls.Button BtnSave;
    protected System.Web.UI.WebControls.Button BtnCancel;
    protected System.Web.UI.WebControls.Button BtnApply;
    protected HtmlTable Table1;
    protected HtmlForm FormUpdTestedDoc;

    /// <summary>
    /// Профайл текущего пользователя
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Приложение
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Переменная для определения возможности добавления записи
    /// </summary>
    public string Same
    {
        // A non-empty value means the form was opened to copy an existing document.
        get { return Page.Session["same"] as string; }
        set { Page.Session["same"] = value; }
    }

    /// <summary>
    /// Линк документа
    /// </summary>
    public string DocLink
    {
        get { return Page.Session["DocLink"] as string; }
        set { Page.Session["DocLink"] = value; }
    }

    /// <summary>
    /// Строка данных
    /// </summary>
    public DataRow Row
    {
        // The edited row is kept in the session between requests, one for each page id and
        // document; postbacks and field callbacks reuse it, so edits survive until OK, Apply or
        // Cancel clears it.
        get { return Page.Session["Row_" + PageId + "_" + DocLink] as DataRow; }
        set { Page.Session["Row_" + PageId + "_" + DocLink] = value; }
    }


    /// <summary>
    /// обработка страницы
    /// </summary>
    [JavaScriptLoad(ScriptsAllKey.CommonClass, ScriptsAllKey.Dialog, ScriptsAllKey.EventClass)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormUpdTestedDocuments));
        // PadString is applied to Title before any suffix is appended below.
        Title = Misc.PadString(Title);
        Scripts.RegisterAllScripts(Page);

        DocLink = Request.QueryString["doclink"];
        if (string.IsNullOrEmpty(DocLink))
        {
            // doclink is required; its value chooses between editing an existing document,
            // positive, and adding one, zero.
            throw new ArgumentException("Не присвоен идентификатор связи");
        }

        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        Same = Request.QueryString["Samelink"];

        GetData();
        //загрузка данных
        // A first request opens the requested document, also over the row of a form closed
        // without OK or Cancel; a postback or a field's callback (ControlManager) keeps the row
        // being edited.
        if ((!IsPostBack && Request.Form[ControlManager.ControlField] == null) || Row == null)
        {
            // A positive DocLink with no Samelink edits the existing row; Find returns null if it
            // is absent, and the use of Row then throws. The edit is begun here, so that Cancel
            // reverts what the form changes.
            if (string.IsNullOrEmpty(Same) && int.Parse(DocLink) > 0)
            {
                Row = UpdController.DSEdit.Tables["REVIZDOC"].Rows.Find(int.Parse(DocLink));
                Row.BeginEdit();
            }
            else if (!string.IsNullOrEmpty(Same) && int.Parse(Same) != 0)
            {
                Page.Title += "- добавление";
                // A non-zero Samelink copies the selected document into a new row through
                // AddSameRow.
                DataRow selRow = UpdController.DSEdit.Tables["REVIZDOC"].Rows.Find(int.Parse(Same));
                Row = DataUtils.AddSameRow(UpdController.DSEdit.Tables["REVIZDOC"], selRow);
            }
                //новая запись
            else
            {
                Page.Title += "- добавление";
                // A new row is created but not yet added to the table; it is added only when saved
                // or applied with DocLink 0.
                Row = UpdController.DSEdit.Tables["REVIZDOC"].NewRow();
                // The new document is tied to the current revision through its LINK.
                Row["REVIZ"] = UpdController.Row["LINK"];
            }
        }

        //документы
        dictRDoc.Code = "DICTIONARY_SRDOC";
        dictRDoc.DataSource = Row;
        dictRDoc.DataSourceFieldLinks = "S_RDOC";
        dictRDoc.ValueChanged += dictRDoc_ValueChanged;
        dictRDoc.DataBind();

        if (!Row.IsNull("Number"))
            ebNumber.Value = Row["Number"];

        ebNumber.ValueChange += ebNumber_ValueChange;

        if (!Row.IsNull("DT"))
            dbDT.Value = Row["DT"];

        dbDT.ValueChanged += new WebDateChooser.ValueChangedEventHandler(dbDT_ValueChanged);
    }

    private void dbDT_ValueChanged(object sender, WebDateChooser.WebDateChooserEventArgs e)
    {
        Row["DT"] = e.Value;
    }

    private void ebNumber_ValueChange(object sender, ValueChangeEventArgs e)
    {
        Row["Number"] = e.Value;
    }

    private void dictRDoc_ValueChanged(string[] value)
    {
        // Only the first selected value is stored; an empty selection throws.
        Row["S_RDOC"] = Convert.ToInt32(value[0]);
    }


    /// <summary>
    /// Закрытие формы с сохранением или отменой изменений
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnUnload(bool oEvent, string pageId, string docLink)
    {
        try
        {
            // The page id and the document are the ones the form's script passes.
            PageId = pageId;
            DocLink = docLink;
            if (string.IsNullOrEmpty(DocLink))
            {
                throw new ArgumentException("Не присвоен идентификатор связи");
            }

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            // The list controller is read and written back to the cache around the change, so it
            // stays stored under the same PageId.
            RevizListController RLC = SafeCache<RevizListController>.GetObject(PageId);

            if (oEvent)
            {
                // Only new rows, DocLink 0, are added; edited rows are already in the table.
                if (int.Parse(DocLink) == 0)
                {
                   UpdController.DSEdit.Tables["REVIZDOC"].Rows.Add(Row);
                }

                //применяем изменения
                Row.EndEdit();   // kept for the audit's save (AcceptChanges dropped the audit's pending documents)
            }
            else
            {
                // Cancel discards the edit begun when the document was opened.
                Row.CancelEdit();
            }
            SafeCache<RevizListController>.SaveObject(PageId, RLC);    
            // Clearing the session row makes the next opening of the form load fresh data.
            Row = null;
        }
        catch (Exception ex)
        {
            //ошибка добавления строки
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            // The failed row is cleared as well, so the next opening of the form loads its own
            // document; the client shows the error.
            Row = null;
            throw new ApplicationException(ex.Message);
        }
    }

    /// <summary>
    /// Применение изменений
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnApply(string pageId, string docLink)
    {
        try
        {
            PageId = pageId;
            DocLink = docLink;
            if (string.IsNullOrEmpty(DocLink))
            {
                throw new ArgumentException("Не присвоен идентификатор связи");
            }

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            RevizListController RLC = SafeCache<RevizListController>.GetObject(PageId);

                // Apply adds a new row but does not call AcceptChanges, so the change stays
                // pending.
                if (int.Parse(DocLink) == 0)
                {
                    UpdController.DSEdit.Tables["REVIZDOC"].Rows.Add(Row);
                }
                Row.EndEdit();

            SafeCache<RevizListController>.SaveObject(PageId, RLC);
            // The row is cleared even after applying; a second apply on the same form has no row
            // to add.
            Row = null;
        }
        catch (Exception ex)
        {
            //ошибка добавления строки
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            // The failed row is cleared as well, so the next opening of the form loads its own
            // document; the client shows the error.
            Row = null;
            throw new ApplicationException(ex.Message);
        }
    }
}
