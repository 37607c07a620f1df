using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Infragistics.WebUI.UltraWebGrid;

/// <summary>
/// Таблица настроек свойств колонок грида
/// </summary>
public class Module_FormDataColumnsSettings : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Controls

    /// <summary>
    /// Панель инструментов
    /// </summary>
    protected Allabex.Core.WebControls.KSWebToolbar toolbarSettings;

    /// <summary>
    /// Грид настроек колонок
    /// </summary>
    protected UltraWebGrid uwg;

    /// <summary>
    /// Количество строк на странице
    /// </summary>
    protected Infragistics.WebUI.WebDataInput.WebNumericEdit cntRow;

    /// <summary>
    /// Кнопка "Ок"
    /// </summary>
    protected Button btnOK;

    /// <summary>
    /// Кнопка "Выход"
    /// </summary>
    protected Button btnExit;

    /// <summary>
    /// Количество бэндов
    /// </summary>
    protected HiddenField bandsCount;

    /// <summary>
    /// Главная форма
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlForm Form1;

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

    /// <summary>
    /// Гетер/сетер для датасета, описывающего структуру грида пользователя (всех бэндов)
    /// </summary>
    private DataSet DS
    {
        // The dataset is kept per PageId so it survives the postbacks in which the grid asks for
        // its data source.
        get { return Session["DS_" + PageId] == null ? null : Page.Session["DS_" + PageId] as DataSet; }
        set { Page.Session["DS_" + PageId] = value; }
    }

    /// <summary>
    /// Идентификатор страницы
    /// </summary>
    private string PageId
    {
        get
        {
            try
            {
                // A PageId parameter that is present but empty is also stored, so it replaces any
                // previously saved value.
                return Request.QueryString["PageId"] ?? string.Empty;
            }
            catch(Exception)
            {
                // Если сработает исключение, то будем сохранять/считывать в/из сессии. 
                // Для того чтобы данные считывались и запоминались по-разному, такое решение.
                return Page.Session["PageId_FormDataColumnsSettings"] as string;
            }
        }

        set { Page.Session["PageId_FormDataColumnsSettings"] = value; }
    }
    #endregion

    #region WebFormDesigner generated code
    /// <summary>
    /// Выполняет необходимые действия, вызванные создателем страницы
    /// </summary>
    /// <param name="e">Аргум события</param>
    protected override void OnInit(System.EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// Обязательный метод для поддержки конструктора - не изменяйте
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
        uwg.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(uwg_InitializeRow);
        uwg.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(uwg_InitializeLayout);
        uwg.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwg_InitializeDataSource);
    }
    #endregion Web Form Designer generated code

    /// <summary>
    /// Метод выбора элементов для ViewState
    /// </summary>
    /// <returns>Выбранный объект.</returns>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // Like DS, view state is kept per PageId, so each open copy of this dialog has its own.
        return Session["DataColumnSettingsViewState_" + PageId];
    }

    /// <summary>
    /// Метод сохранения элементов для ViewState
    /// </summary>
    /// <param name="viewState">Сохраняемый объект.</param>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session["DataColumnSettingsViewState_" + PageId] = viewState;
    }

    /// <summary>
    /// Загрузка страницы
    /// </summary>
    /// <param name="sender">Источник события</param>
    /// <param name="e">Аргументы события</param>
    [JavaScriptLoad(ScriptsAllKey.UltraGridColumnSettings)]
    protected void Page_Load(object sender, System.EventArgs e)
    {
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);
        
        Title = Allabex.Revizor.Web.UI.Utils.Misc.PadString(Title);
        Page.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);

        // Stores PageId in session so the catch branch of PageId can still find it.
        PageId = Request.QueryString["PageId"];

        string gridSettingKey = string.Format("GRIDSETTINGS_{0}", PageId);
        GridSettings gridSettings = Session[gridSettingKey] as GridSettings;                // Кэшированные данные настроек грида пользователя
        if(gridSettings != null)
        {
            // Page size is shown even when the column settings below turn out to be missing.
            cntRow.Value = gridSettings.PageSize;
        }

        // Считываем сохраненные при открытии окна настройки  
        string bandSettingKey = string.Format("BANDSETTINGS_{0}", PageId);
        Dictionary<string, string>[] bandSettings = Session[bandSettingKey] as Dictionary<string, string>[];
        if(gridSettings == null || bandSettings == null)
        {
            Loggers.Main.ErrorFormat("Не найдены настройки отображаемых полей");
            return;
        }

        bandsCount.Value = gridSettings.Band.Length.ToString();

        DataSet objDataSet = new DataSet();

        /*
         * 0) Бэнды грида
         *    - Ключ бэнда
         *    - Название бэнда
         * 1) Отображаемые поля грида
         *    - Бэнд
         *    - Доступность отображения
         *    - Ключ
         *    - Название
         *    - Номер столбца
         *    - Ширина
         *    - Флаг фильтрации
         *    - Флаг сортировки
         *    - Заголовок группировки
         *    - Флаг группировки
         */
        DataTable dtBands = new DataTable("BANDS");
        dtBands.Columns.Add("KEY", typeof(string));
        dtBands.Columns.Add("CAPTION", typeof(string));

        DataTable dtCols = new DataTable("COLUMNS");
        dtCols.Columns.Add("BAND", typeof(string));
        dtCols.Columns.Add("VISIBILITY", typeof(bool));
        dtCols.Columns.Add("NAME", typeof(string));
        dtCols.Columns.Add("KEY", typeof(string));
        dtCols.Columns.Add("ORDER", typeof(short));
        dtCols.Columns.Add("WIDTH", typeof(string));
        dtCols.Columns.Add("FILTER", typeof(string));
        dtCols.Columns.Add("SORTING", typeof(string));
        dtCols.Columns.Add("GROUP", typeof(string));
        dtCols.Columns.Add("GROUPBY", typeof(string));

        objDataSet.Tables.Add(dtBands);
        objDataSet.Tables.Add(dtCols);
        // The relation links columns to their band by key; band keys must be unique and every
        // column's BAND must match one.
        objDataSet.Relations.Add("BANDS", dtBands.Columns["KEY"], dtCols.Columns["BAND"]);

        for(int i = 0; i < gridSettings.Band.Length; i++)
        {
            // A band is skipped when bandSettings has no entry for it or that entry has no
            // caption; its columns are then left out too.
            if(bandSettings.Length >= i + 1 && bandSettings[i].ContainsKey("BANDCAPTION"))
            {
                GridSettingsBand bandSetting = gridSettings.Band[i];

                DataRow drBand = dtBands.NewRow();
                drBand["KEY"] = bandSettings[i]["BANDKEY"];
                drBand["CAPTION"] = bandSettings[i]["BANDCAPTION"];
                dtBands.Rows.Add(drBand);

                foreach(GridSettingsBandColumn column in bandSetting.Column)
                {
                    // A column key missing from bandSettings[i] throws KeyNotFoundException; an
                    // empty name skips the column.
                    string name = bandSettings[i][column.key];
                    if(string.IsNullOrEmpty(name))
                        continue;

                    DataRow drCol = dtCols.NewRow();
                    drCol["BAND"] = drBand["KEY"];
                    drCol["VISIBILITY"] = column.visibility;
                    drCol["KEY"] = column.key;
                    drCol["NAME"] = name;
                    drCol["ORDER"] = column.order;
                    drCol["WIDTH"] = column.width;
                    drCol["FILTER"] = column.filter;
                    drCol["SORTING"] = column.sorting;
                    drCol["GROUPBY"] = column.groupby;
                    // The group is the text before the first '-', trimmed at the end, e.g. "Сумма
                    // - итог" gives "Сумма"; a name that starts with '-' or has none gets no
                    // group.
                    drCol["GROUP"] = name.IndexOf('-') > 0 ? name.Split('-')[0].TrimEnd() : string.Empty;

                    dtCols.Rows.Add(drCol);
                }
            }
        }
        DS = objDataSet;

        btnOK.ApplyStyle(Allabex.Revizor.Web.UI.Styles.StyleProject.GetStyle);
        btnExit.ApplyStyle(Allabex.Revizor.Web.UI.Styles.StyleProject.GetStyle);
        btnExit.OnClientClick = "window.close(); return false;";
        btnOK.OnClientClick = "DataColumnSettings_DoSave(); return false;"; 

        uwg.DisplayLayout.ClientSideEvents.InitializeLayoutHandler = "uwg_InitializeLayoutHandler";
        uwg.DisplayLayout.ClientSideEvents.AfterRowActivateHandler = "uwg_AfterRowActivate";
        // The grid is made smaller when the toolbar is not 24 px high, e.g. 245 instead of 260 for
        // the frame.
        uwg.DisplayLayout.FrameStyle.Height = toolbarSettings.Height == Unit.Pixel(24) ? Unit.Pixel(260) : Unit.Pixel(245);
        uwg.Height = toolbarSettings.Height == Unit.Pixel(24) ? Unit.Pixel(290) : Unit.Pixel(275);
    }

    private void uwg_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid ultraWebGrid = (UltraWebGrid) sender;
        if(DS == null)
            return;
        ultraWebGrid.DataSource = DS;
        // With one band the column table is bound directly as a flat list; otherwise bands become
        // parent rows with their columns as children.
        ultraWebGrid.DataMember = DS.Tables["BANDS"].Rows.Count == 1 ? "COLUMNS" : "BANDS";   // Если по входным параметрам мы получили значение 
                                                                                             // только для одного бэнда, то настройку будем
                                                                                             // производить для бэнда по умолчанию
    }

    private static void uwg_InitializeLayout(object sender, LayoutEventArgs e)
    {
        UltraWebGrid ultraWebGrid = (UltraWebGrid) sender;
        if(ultraWebGrid.DataMember == "BANDS")
        {
            // Прячем ключ бэнда
            ultraWebGrid.Bands[0].Columns.FromKey("KEY").Hidden = true;
            // Ширину заголовка назначаем самостоятельно
            ultraWebGrid.Bands[0].Columns.FromKey("CAPTION").Width = Unit.Pixel(240);
        }

        // In the hierarchical layout the columns are in the second band, Bands[1].
        UltraGridBand dataBand = ultraWebGrid.DataMember == "BANDS" ? ultraWebGrid.Bands[1] : ultraWebGrid.Bands[0];    // Бэнд данных
        foreach(UltraGridColumn column in dataBand.Columns)
        {
            if(!(column.Key == "NAME" || column.Key == "VISIBILITY"))
            {
                column.Hidden = true;                   // Прячем все колонки, кроме выбранных
            }
        }

        dataBand.Columns.FromKey("NAME").Width = ultraWebGrid.DataMember == "BANDS" ? Unit.Pixel(215) : Unit.Pixel(240);
        dataBand.Columns.FromKey("NAME").HeaderText = "Поле";
        dataBand.Columns.FromKey("VISIBILITY").Width = Unit.Pixel(20);
        dataBand.Columns.FromKey("VISIBILITY").AllowUpdate = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
        dataBand.Columns.FromKey("VISIBILITY").HeaderText = "M";

        UltraGridColumn col = dataBand.Columns.FromKey("ORDER");
        // Rows are ordered by ORDER, the saved column position, even though that column is hidden.
        dataBand.SortedColumns.Add(col);
        col.SortIndicator = SortIndicator.Ascending;
        ultraWebGrid.DisplayLayout.IndentationTypeDefault = IndentationType.FirstColumn;
        ultraWebGrid.DisplayLayout.ColHeadersVisibleDefault = ShowMarginInfo.No;
    }

    private static void uwg_InitializeRow(object sender, RowEventArgs e)
    {
        Infragistics.WebUI.UltraWebGrid.UltraGridRow row = e.Row;
        // Every band row is expanded so all columns can be edited without opening each band.
        row.Expand(true);
        row.Expanded = true;
    }
}
