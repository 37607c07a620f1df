namespace Allabex.Revizor.Web.UI.Dictionaries
{
    using System;
    using Convert = System.Convert;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI;
    using Infragistics.WebUI.Misc;
    using Infragistics.WebUI.UltraWebGrid;
    using Infragistics.WebUI.UltraWebTab;
    using Infragistics.WebUI.WebDataInput;
    using Allabex.Core.WebControls;
    using Allabex.Core.WebResources;
    using Allabex.Core.WebViews.Utils;
    using Allabex.Revizor.DomainControllers;
    using Allabex.Revizor.Functions;
    using Allabex.Revizor.Misc;
    using Allabex.Revizor.Web.UI.Controls;
    using Allabex.Revizor.Web.UI.Utils;
    using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
    using System.Web.SessionState;
    using Allabex.Revizor.Web.UI.Scipts;
    using AjaxPro;
    /// <summary>
    /// Представляет собой страницу редактирования словаря сведений.
    /// </summary>
    [AjaxNamespace("Module_Dictionary_EditSInfo")]
    public partial class Module_Dictionary_EditSInfo : PageDictionaryEdit, IRequiresSessionState
    {

        #region Методы

        #region Методы инициализации страницы

        /// <summary>
        /// Обработка события Init страницы
        /// </summary>
        /// <param name="e">Параметры события</param>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Подготовка к инициализации страницы
        /// </summary>
        private void InitializeComponent()
        {
            this.uwgDocProp.InitializeDataSource += this.uwgDictionary_InitializeDataSource;
            this.uwgDocProp.InitializeLayout += this.uwgDictionary_InitializeLayout;
        }

        /// <summary>
        /// Обработка события возникающего при инициализации датасурса грида словаря
        /// </summary>
        /// <param name="sender">Объект, инициализирующий событие</param>
        /// <param name="e">Параметры события</param>
        private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
        {
            if (this.Controller != null && this.Controller.DSEdit != null)
            {
                // If there is no controller or edit data set, the grid keeps its previous data
                // source.
                this.uwgDocProp.DataSource = this.Controller.DSEdit.Tables["T_SINFO_SPROP"];
            }
        }

        /// <summary>
        /// Обработка события возникающего при формировании структуры грида словаря
        /// </summary>
        /// <param name="sender">Объект, инициализирующий событие</param>
        /// <param name="e">Параметры события</param>
        private void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
        {
            // Existing sort columns are cleared first, so ORD is the only sort key and rows appear
            // in their stored order.
            this.uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Clear();
            WebDictionaryManager.SetDictionaryColumn(uwgDocProp, this.uwgDocProp.Bands[0].Columns.FromKey("S_PROP"), new string[] { "CODE", "NAME", "TYPE" }, null, false);            
            var colOrd = this.uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("ORD");
            colOrd.SortIndicator = SortIndicator.Ascending;
            this.uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Add(colOrd);
            var s = WebDictionaryManager.GetRefController(this.uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("S_PROP")) as DictionaryListController;
            if (s != null)
            {
                s.Action = SelectListAction.Edit; 
                // The links of properties already attached to this item are passed to the
                // selector, so the selection opens with them marked.
                var links = DataUtils.GetLinks(this.Controller.Row.GetChildRows("T_SINFO_SPROP"), "S_PROP");
                s.Links = links;
                // This key must match the one built in dictDocProp_OnAfterClick, which reads the
                // controller back from Session. Both include the grid client ID and PageId and are
                // upper-cased.
                var key = string.Format("{0}_DICTIONARY_SDOCPROP{1}", this.uwgDocProp.ClientID, PageId).ToUpper();
                Session[key] = s;
            }
            GridUtilits.SetColumnProperties(
                this.Controller.DSEdit.Tables["T_SINFO_SPROP"], this.uwgDocProp);
            // The type column shows CalcType names in place of raw numbers.
            GridUtilits.SetColumnEnumList(this.uwgDocProp, "S_PROP_TYPE", typeof(CalcType));
            // VAL is made editable after SetColumnProperties, so that call cannot leave it
            // read-only.
            this.uwgDocProp.Columns.FromKey("VAL").AllowUpdate = AllowUpdate.Yes;
            if (!this.IsPostBack)
            {
                // The saved grid profile is applied only on the first load, so it does not
                // overwrite changes the user made during postbacks.
                GridUtils.LoadProfile(this.uwgDocProp, string.Format("GRID_{0}", this.ProfileKey));
            }
        }

        #endregion

        #region Методы рендеринга страницы

        /// <summary>
        /// Обработка события PreRender загружаемой страницы
        /// </summary>
        /// <param name="e">Параметры события</param>
        protected override void OnPreRender(EventArgs e)
        {
            // Регистрация JavaScript
            Type cstype = this.GetType();

            ClientScriptManager cs = this.Page.ClientScript;
            if (!cs.IsClientScriptBlockRegistered(cstype, this.ClientID + "_Init"))
            {
                string dictArgs = this.GetBaseArgs();
                this.Page.ClientScript.RegisterClientScriptBlock(
                    cstype,
                    this.ClientID + "_init",
                    string.Format("<script type=\"text/javascript\">var dialog = new DialogSInfo({0});</script>", dictArgs));
            }

            base.OnPreRender(e);
        }

        #endregion

        #region Методы переопределения свойств ViewState

        /// <summary>
        /// Обработка события LoadPageStateFromPersistenceMedium
        /// </summary>
        /// <returns>Объект для сохранения состояния страницы</returns>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            // The page state is kept in Session under a key built from this page name and the
            // PageId of the request. It does not go to the hidden field.
            return Session["Module_Dictionary_EditSInfo" + this.Request.QueryString["PageId"]];
        }

        /// <summary>
        /// Сохранение объекта Viewstate 
        /// </summary>
        /// <param name="viewState">ключ объекта</param>
        protected override void SavePageStateToPersistenceMedium(object viewState)
        {
            // Each save replaces the previous state stored for the same PageId.
            Session.Add("Module_Dictionary_EditSInfo" + this.Request.QueryString["PageId"], viewState);
        }

        #endregion
        
        #endregion

        #region Обработчики клиентских событий

        /// <summary>
        /// Обработка события загрузки страницы
        /// </summary>
        /// <param name="sender">Объект, инициализировавший событие</param>
        /// <param name="e">Aргументы события</param>
        [JavaScriptLoad(ScriptsAllKey.AjaxPro, 
            ScriptsAllKey.ScriptsKeyWidgets, 
            ScriptsAllKey.ScriptsKeyInfragistics, 
            ScriptsAllKey.Revizor, 
            ScriptsAllKeyDM.ScriptsKeyDMLib, 
            ScriptsAllKey.ScriptsKeyExtDm, 
            ScriptsAllKey.GridView, 
            ScriptsAllKey.Form)]
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSInfo));
            // PageDictionaryEdit is registered too, so the client can call its AJAX methods on
            // this page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));
            Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

            // The GridUtils script is emitted only once per page.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(
                    this.GetType(),
                    "GridUtils",
                    string.Format(
                        "<script src=\"{0}\" type=\"text/javascript\"></script>", 
                        WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
            }
            this.PageId = this.Request.QueryString["PageId"];            
            this.Title = this.GetTitle();
            // The profile key is a constant, "EditSInfo_uwgDocProp2", so all items share one grid
            // layout profile.
            this.ProfileKey = string.Format("EditSInfo_uwgDocProp{0}", 2);
            // Field values are loaded only on the first request. Postbacks keep what the user
            // entered.
            if (!this.IsPostBack)
            {
                DataRow row = this.Controller.Row;
                if (!Convert.IsDBNull(row["CODE"]))
                {
                    //Устанавливаем код  
                    ((WebTextEdit)(this.uwt).FindControl("CODE")).Value = row["CODE"].ToString();
                }
                if (!Convert.IsDBNull(row["NAME"]))
                {
                    //Устанавливаем  наименование
                    ((WebTextEdit)(this.uwt).FindControl("NAME")).Value = row["NAME"].ToString();
                }
                // The organisation picker binds to the whole row, not to a single field.
                DictionaryControl tu = (DictionaryControl)this.uwt.FindControl("DictionaryControl_SORG");
                tu.DataSource = Controller.Row;
                tu.DataBind();
                //Делает поля только для просмотра если редактирование не допустимо
                this.SetReadOnly();
            }
        }

        /// <summary>
        /// Изменение порядка следования записей в списке
        /// </summary>
        /// <param name="link">Ссылка на запись</param>
        /// <param name="status">положение строки относительно таблицы (вверху, внизу)</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void ReorderRow(string link, int status)
        {
            // The client sends the direction as an integer that must map to a ReorderStatus value.
            ReorderStatus st = (ReorderStatus)status;
            DataRow row = null;
            DataRow[] rows = this.Controller.Row.GetChildRows("T_SINFO_SPROP");
            foreach (DataRow r in rows)
            {
                // The link is parsed on every pass. If no child row matches, row stays null and is
                // still passed to ReorderRow.
                if (Convert.ToInt32(link) == Convert.ToInt32(r["LINK"]))
                {
                    row = r;
                    break;
                }
            }

            // Rows are renumbered through ORD among the children of the current S_INFO record.
            DataUtils.ReorderRow(this.Controller.Row, row, st, "ORD", "S_INFO");
        }

        /// <summary>
        /// Обработчик события, инициализирующегося после отработки выбора сведений.
        /// </summary>
        /// <param name="links">Строка со ссылками на записи</param>
        /// <param name="gridId">Строка с идентификатором грида</param>
        /// <param name="pageid">Идентификатор страницы-владельца словаря</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void dictDocProp_OnAfterClick(string links, string gridId, string pageid)
        {
            // The key is rebuilt from the client's gridId and pageid and must match the one stored
            // in uwgDictionary_InitializeLayout. The cast assumes that entry exists.
            var key = string.Format("{0}_DICTIONARY_SDOCPROP{1}", gridId, pageid).ToUpper();
            var ctrl = (DictionaryListController)this.Session[key];
            var oldlinks = ctrl.Links;
            var newlinks = new List<int>();
            // Empty entries are skipped, so an empty string or ",," gives an empty list. A
            // non-numeric entry makes int.Parse throw.
            foreach (var s in links.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                newlinks.Add(int.Parse(s));
            }
            // PageId is restored before Controller is used, so the controller is resolved for the
            // calling page.
            this.PageId = pageid.ToString();
            ((SINFOUpdController)this.Controller).DeleteAdd(oldlinks, newlinks);            
        }

        /// <summary>
        /// Восстанавливает свойства страницы
        /// </summary>
        /// <param name="pageid">ID страницы</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void RestoreData(int pageid) { PageId = pageid.ToString(); }

        /// <summary>
        /// Обработка события изменения значения в ячейке грида сведений на вкладке свойства
        /// </summary>
        /// <param name="link">Ссылка в записи таблицы T_SINFO_SPROP</param>
        /// <param name="value">Новое значение</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void UpdateDocPropValue(int link, object value)
        {
            // Find searches by the table's primary key, so T_SINFO_SPROP must have one defined. An
            // unknown link is ignored.
            DataRow row = this.Controller.DSEdit.Tables["T_SINFO_SPROP"].Rows.Find(link);
            if (row != null) row["VAL"] = value;
        }

        /// <summary>
        /// Обработка события Click кнопки OK
        /// </summary>
        /// <param name="args">OK: PageID + pageName + readOnly; 
        /// Apply: PageID + readOnly"/></param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string SaveCommit(string[] args)
        {
            // The grid settings are stored before saving. With OK, args[1] is the page name. With
            // Apply, it is readOnly, per the parameter description.
            this.SaveGridSettings(args[1]);
            return this.Save(args[0]);
        }

        /// <summary>
        /// Обработка события Click кнопки Cancel
        /// </summary>
        /// <param name="args">PageID + pageName</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void CancelCommit(string[] args)
        {
            // The grid layout is kept even when the edit is cancelled.
            this.SaveGridSettings(args[1]);
            this.Cancel(args[0]);
        }
        #endregion
    }
}
