using System.Web.UI;
using AjaxPro;
using Allabex.Revizor;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;

/// <summary>
/// Форма замены кода из справочника
/// </summary>
public class Module_FormReplace : Page, System.Web.SessionState.IRequiresSessionState
{
    #region Controls
        
    /// <summary>
    /// Выбор справочника
    /// </summary>
    protected DictionaryControl dictChooseDict;
        
    /// <summary>
    /// Код "Заменить с"
    /// </summary>
    protected DictionaryControl dictReplaceFrom;
        
    /// <summary>
    /// Код "Заменить на"
    /// </summary>
    protected DictionaryControl dictReplaceTo;
        
    /// <summary>
    /// Флаг "Удалить запись"
    /// </summary>
    protected System.Web.UI.WebControls.CheckBox chbDelete;
        
    /// <summary>
    /// Кнопка "Ок"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnOK;
        
    /// <summary>
    /// Кнопка "Отмена"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnCancel;
        
    /// <summary>
    /// Главная форма
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    #endregion

    #region Properties
            
    /// <summary>
    /// Класс профиля пользовательских настроек страницы
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
        
    /// <summary>
    /// Класс приложения
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Загрузка страницы
    /// </summary>
    /// <param name="sender">Источник события</param>
    /// <param name="e">Аргументы события</param>
    [JavaScriptLoad(ScriptsAllKey.KeyUtils, ScriptsAllKey.KSWebCombo, ScriptsAllKey.DictionaryControl, ScriptsAllKey.ParametersForm)]
    protected void Page_Load(object sender, System.EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(Module_FormReplace));    // Регистрируем класс формы

        Scripts.RegisterAllScripts(this);                           // Регистрируем все скрипты для страницы
        btnOK.ApplyStyle(StyleProject.GetStyle);                    // Стиль кнопки "Ок"
        btnCancel.ApplyStyle(StyleProject.GetStyle);                // Стиль кнопки "Отмена"    

        // The two code pickers use different list actions, matching the actions set on the
        // controllers built in dictChooseDict_AfterClick.
        dictReplaceTo.Action = SelectListAction.SelectAll;          // Определяем действие, которое будем выполнять при вызове словаря
        dictReplaceFrom.Action = SelectListAction.SelectAfterAll;   // Определяем действие, которое будем выполнять при вызове словаря
                  
        dictChooseDict.DataBind();                                  // Привязываем справочники
    }

    /// <summary>
    /// Перед обработкой
    /// </summary>
    /// <param name="e">Аргументы события</param>
    protected override void OnPreRender(System.EventArgs e)
    {
        System.Type csType               = GetType();
        System.Web.UI.ClientScriptManager cs = Page.ClientScript;
        // The check uses the key suffix "_Init" while the block is registered as "_init"; keys are
        // compared exactly, so the check does not match the registered block.
        if (!cs.IsClientScriptBlockRegistered(csType, ClientID + "_Init"))
        {
            Page.ClientScript.RegisterClientScriptBlock(
                csType,
                ClientID + "_init",
                "<script type=\"text/javascript\">var formReplace = new FormReplace();</script>"
                );
        }

        base.OnPreRender(e);
    }

    #endregion
        
    #region Ajax Methods

    /// <summary>
    /// Метод поиска записей по введенным данным 
    /// </summary>
    /// <param name="linksFrom">Коды "Заменить на"</param>
    /// <param name="pageID">Номер страницы</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictReplaceTo_BeforeCallDictionary(string linksFrom, string pageID)
    {
        // Requires dictChooseDict_AfterClick to have run first for the same pageID; until then no
        // controller exists under this key and the call throws.
        DictionaryListController drc = System.Web.HttpContext.Current.Session["dictReplaceTo" + pageID] as DictionaryListController;
        if (drc == null)
        {
            throw new System.ApplicationException("Нет данных!");
        }
        // The chosen "from" codes are excluded from the "to" list so a code cannot be replaced
        // with itself.
        System.Collections.Generic.List<int> linkTo = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(linksFrom);
        drc.NotInLinks = linkTo;
    }

    /// <summary>
    /// Метод поиска записей по введенным данным 
    /// </summary>
    /// <param name="linkTo">Колокод "Заменить с"</param>
    /// <param name="pageID">Номер страницы</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictReplaceFrom_BeforeCallDictionary(int linkTo, string pageID)
    {
        DictionaryListController drc = System.Web.HttpContext.Current.Session["dictReplaceFrom" + pageID] as DictionaryListController;
        if (drc == null)
        {
            throw new System.ApplicationException("Нет данных!");
        }
        // Only the single "to" code is excluded from the "from" list.
        drc.NotInLinks = new System.Collections.Generic.List<int> { linkTo };
    }

    /// <summary>
    /// Выбор справочника
    /// </summary>
    /// <param name="linkDict">Связка справочника</param>
    /// <param name="pageID">Номер страницы</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictChooseDict_AfterClick(int linkDict, string pageID)
    {
        DictionaryListController drc = System.Web.HttpContext.Current.Session["dictChooseDict" + pageID] as DictionaryListController;
        if (drc == null)
        {
            throw new System.ApplicationException("Нет данных!");
        }
        // Rows.Find needs a primary key on the dictionary table; linkDict is looked up as that key
        // value.
        System.Data.DataRow row = drc.Data.DataSet.Tables[0].Rows.Find(linkDict);
        if (row == null)
        {
            throw new System.ApplicationException("Код не найден!");
        }
        string dictCode = row["DICTCODE"].ToString();
        // Two separate controllers are created from the same dictionary code because each keeps
        // its own Action and its own NotInLinks exclusions.
        DictionaryListController dc = (DictionaryListController)ListManager.Create(dictCode);
        dc.Action = SelectListAction.SelectAll;
        dc.Get();
        // Choosing another dictionary overwrites both session entries, discarding exclusions set
        // for the previous one.
        System.Web.HttpContext.Current.Session["dictReplaceTo" + pageID] = dc;

        dc = (DictionaryListController)ListManager.Create(dictCode);
        dc.Action = SelectListAction.SelectAfterAll;
        dc.Get();
        System.Web.HttpContext.Current.Session["dictReplaceFrom" + pageID] = dc;
    }
    #endregion
}
