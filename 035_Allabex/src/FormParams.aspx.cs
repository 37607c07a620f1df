using System;

using Allabex.Core.Logging;

using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;

/// <summary>
/// Страничка таблицы с параметрами выборки отчета/формы
/// </summary>
public class Module_FormParams : PageFormParams, System.Web.SessionState.IRequiresSessionState
{
    #region Controls

    /// <summary>
    /// Вкладки с параметрами
    /// </summary>
    protected Infragistics.WebUI.UltraWebTab.UltraWebTab MainTab;

    /// <summary>
    /// Контейнер для контролов параметров
    /// </summary>
    protected System.Web.UI.WebControls.PlaceHolder MainHolder;

    /// <summary>
    /// Надпись "Варианты параметров"
    /// </summary>
    protected System.Web.UI.WebControls.Label lbVarParams;

    /// <summary>
    /// Справочник вариантов параметров
    /// </summary>
    protected DictionaryControl DictionaryControl_SVARPARAM;

    /// <summary>
    /// Контейнер справочника вариантов параметров
    /// </summary>
    protected System.Web.UI.WebControls.PlaceHolder holderDictVarParams;

    /// <summary>
    /// Кнопка "Очистить"
    /// </summary>
    protected System.Web.UI.WebControls.ImageButton btnClear;

    /// <summary>
    /// Кнопка "Ок"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnOK;

    /// <summary>
    /// Кнопка "Отмена"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnCancel;

    /// <summary>
    /// Кнопка "Применить"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnApply;

    /// <summary>
    /// Код формы
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hfFormID;

    /// <summary>
    /// Имена параметров
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hfParamNames;

    /// <summary>
    /// Типы параметров
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hfParamTypes;

    /// <summary>
    /// Идентификаторы контролов параметров
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hfParamClientIDs;

    /// <summary>
    /// Дополнительные данные формы
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hfTag;

    /// <summary>
    /// Главная форма
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlForm formreport;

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

    /// <summary>
    /// Загрузка состояния страницы из сессии.
    /// </summary>
    /// <returns>Структура состояния страницы.</returns>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // View state lives in session under the form's ID, so two open copies of this page share
        // one entry and the later save wins.
        return Page.Session[Form.ID];
    }

    /// <summary>
    /// Сохраняет всю информацию о состоянии страницы в сессии.
    /// </summary>
    /// <param name="viewState">Структура состояния страницы.</param>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces an existing entry with the same key, so every save overwrites the
        // previous state.
        Page.Session.Add(Form.ID, viewState);
    }

    protected override void OnInit(System.EventArgs e)
    {
        // AjaxPro registration is hooked to PreLoad so it happens on every request, postbacks
        // included, before Page_Load returns early.
        Page.PreLoad += new System.EventHandler(Page_PreLoad);
        base.OnInit(e);
    }

    void Page_PreLoad(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_FormParams));     // Регистрируем класс FormParams
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageFormParams));        // Регистрируем базовый класс страницы 
    }
	
    /// <summary>
    /// Загрузка страницы
    /// </summary>
    /// <param name="sender">Источник события</param>
    /// <param name="e">Аргументы события</param>
    [JavaScriptLoad(ScriptsAllKey.ValidationParameters, ScriptsAllKey.KeyUtils, ScriptsAllKey.KSWebDateChooserPopup, 
                    ScriptsAllKey.ParametersForm, ScriptsAllKey.KSWebDateChooser, ScriptsAllKey.KSWebCombo)]
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Controls and hidden fields are built only on the first request; postbacks rely on
        // restored view state and the PARS and PARAMIDS values.
        if (IsPostBack)
        {
            return;
        }

        AjaxPro.Utility.RegisterTypeForAjax(typeof(Allabex.Core.WebControls.KSWebDateChooser));                                                 // Регистрируем использование класса KSWebDateChooser
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);                                                               // Регистрируем все скрипты для страницы
        btnClear.ImageUrl = Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "clean", "png");         // Иконка "Очистить"
        
        PageId = Request.QueryString["PageId"];                         // Читаем ключ страницы из QueryString  
        Allabex.Core.Logging.Loggers.Main.InfoFormat("FormParams.aspx, берем из сессии параметры формы, PageID = {0}", PageId);
        // The form description and the current values are stored in session under FORMPARAMS_ and
        // PARAMETERS_ plus PageId; without the description the page stays empty.
        WebFormParams wfp = Session[string.Format("FORMPARAMS_{0}", PageId)] as WebFormParams;   // Читаем из сессии параметры формы
        if (wfp == null)                                                // Если данных нет - возвращаемся  
        {
            return;
        }

        // Заголовок страницы
        if (!string.IsNullOrEmpty(wfp.Caption))
        {
            Title = wfp.Dialog ? Allabex.Revizor.Web.UI.Utils.Misc.PadString(wfp.Caption) : wfp.Caption;
        }

        DictionaryControl_SVARPARAM.Extraobject = wfp.Name;                     // Для формы задаем код как дополнительные данные для справочника ВариантыПараметровФорм
        DictionaryControl_SVARPARAM.WhereArgs.Clear();                          // Чистим список
        // Restricts the saved-variant list to variants of this form only.
        DictionaryControl_SVARPARAM.WhereArgs.Add("FormName", wfp.Name);        // Для формы добавляем код, чтоб выбирать только свои варианты параметров
        DictionaryControl_SVARPARAM.ClientOnAfterClick = "DictVarParam_AfterClick();";  // Устанавливаем действие после выбора варианта

        FormParameters pars = wfp.FormParams;                                // Получаем параметры формы
        // The values may be missing; the factory receives null in that case.
        Parameters pars2 = Session[string.Format("PARAMETERS_{0}", PageId)] as Parameters;    // Получаем значения параметров из сессии

        Loggers.Main.InfoFormat("FormParams.aspx, выполняем построение контролов на форме", PageId);
        ParamControlsFactory pcf = new ParamControlsFactory(pars, pars2);            // Фабрика контролов

        DynamicControlsManager dcManager = new DynamicControlsManager(pcf);           // Менеджер контролов
        dcManager.Draw(MainHolder);                                                   // Отрисовываем контролы в форме

        ParamWebControls pwc = dcManager.Product as ParamWebControls;                 // Результирующий контрол
        if (pwc == null)
        {
            return;
        }
        
        // Каждый таб заполняем параметрами
        pwc.Fill(MainTab);                                                            // Заполняем таб параметрами

        // Must be set before AfterGenerate, which receives these parameters.
        PARS = pwc.Params;                                                            // Параметры выборки отчета

        hfParamClientIDs.Value = pwc.GetParamClientIDs();                             // Идентификаторы контролов на странице
        hfParamTypes.Value = pwc.GetParamTypes();                                     // Типы параметров
        hfParamNames.Value = pwc.GetParamNames();                                     // Имена параметров

        // PARAMIDS keeps its previous value when no parameter IDs were produced.
        if (pwc.ParamIDs.Count != 0)
        {
            PARAMIDS = pwc.ParamIDs;
        }

        if (wfp.AfterGenerate != null)
        {
             // The callback runs after the controls exist, so it can adjust the built parameters.
             wfp.AfterGenerate(pars, PARS);
        }

        hfFormID.Value = wfp.Name;                                                    // Запоминаем код отчета для вызова при проверке

        // Loads the saved profile after the controls exist so the values can be applied to them;
        // DataBind then binds the variant picker.
        LoadProfile(wfp.Name, "DictionaryControl_SVARPARAM", pwc);

        DataBind();                                                                   // Привязываем варианты параметров

        // Устанавливаем события на кнопки
        btnOK.OnClientClick = string.IsNullOrEmpty(wfp.ClientOKClick) ? "BtnOK_OnClick(); return false;" : wfp.ClientOKClick;
        if (wfp.Utils != null)
        {
            AjaxPro.Utility.RegisterTypeForAjax(wfp.Utils);                          // Регистрируем сборку utils для формы  
        }

        if (!string.IsNullOrEmpty(wfp.Tag))
        {
            hfTag.Value = wfp.Tag;
        }
        Allabex.Core.Logging.Loggers.Main.InfoFormat("FormParams.aspx, построение контролов закончено.", PageId);
    }
}
