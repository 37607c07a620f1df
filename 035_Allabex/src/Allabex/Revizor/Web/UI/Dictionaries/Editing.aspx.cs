/*
 * Builds the dictionary editing page. During Init, on the first request only, the server form gets
 * an ID made from a random number. On load, the page registers its Ajax types and scripts and
 * reads PageId from the query string. It then draws the edit form into MainHolder from controls
 * made by a factory over the page's Controller. It fills the start and end date row only when the
 * edited row's table has a DH1 column, and hides that row otherwise. Before rendering, it emits a
 * client script block that creates a DictionaryDialog from the base arguments.
 */
namespace Allabex.Revizor.Web.UI.Dictionaries
{
    using System;
    using Convert = System.Convert;
    using Allabex.Revizor.Misc;
    using Allabex.Revizor.Web.UI.Controls;
    using Allabex.Core.WebControls;
    using Allabex.Revizor.Web.UI.Utils;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Infragistics.WebUI.WebSchedule;
    using System.Data;
    using System.Web.SessionState;
    using Allabex.Revizor.Web.UI.Scipts;
    using Allabex.Revizor.DomainControllers;
    using AjaxPro;
    /// <summary>
    /// Представляет собой страницу редактирования словаря
    /// </summary>
    public partial class Module_Dictionary_Editing : PageDictionaryEdit, IRequiresSessionState
    {

        #region Вспомогательные методы

        #region Инициализация страницы

        /// <summary>
        /// Обработка события Init страницы
        /// </summary>
        /// <param name="e">Параметры события</param>
        protected override void OnInit(EventArgs e)
        {
            // The Page.Init handler must be attached before base.OnInit runs, because that call
            // raises Init; otherwise Page_Init would not run on this request.
            this.InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Подготовка к инициализации страницы
        /// </summary>
        private void InitializeComponent() { this.Page.Init += this.Page_Init;}
        
        /// <summary>
        /// Обработка события Init страницы
        /// </summary>
        /// <param name="sender">Объект, инициализирующий событие</param>
        /// <param name="e">Параметры события</param>
        private void Page_Init(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The generator is seeded with the constant 100, so the number it yields here does
                // not change from one request to the next.
                var rnd = new Random(100);
                this.Form.ID = string.Format("Form_{0}", rnd.Next());
            }
        }

        #endregion

        #endregion

        #region Методы

        #region Методы обработки событий

        /// <summary>
        /// Обработка события загрузки страницы
        /// </summary>
        /// <param name="sender">Объект, инициализировавший событие</param>
        /// <param name="e">Аргументы события</param>
        [JavaScriptLoad(
            ScriptsAllKey.AjaxPro,
            ScriptsAllKey.ScriptsKeyWidgets,
            ScriptsAllKey.ScriptsKeyExtDm,
            ScriptsAllKey.ScriptsKeyInfragistics,
            ScriptsAllKey.Revizor,
            ScriptsAllKey.GridView)]
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_Editing));
            PageDictionaryEdit.RegisterAjax();
            Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

            // The QueryString indexer returns null when PageId is absent from the URL.
            this.PageId = this.Request.QueryString["PageId"];

            DictionaryControlsFactory factory = new DictionaryControlsFactory(this.Controller);

            //Строим таблицу с формой редактирования
            var controlsManager = new DynamicControlsManager(factory);
            // Draw adds the generated edit controls to MainHolder, so the DataBind call at the end
            // of this method reaches them as child controls.
            controlsManager.Draw(this.MainHolder);

            //Строим строку даты начала и конца, если это предусмотренно
            if (this.Controller.Row.Table.Columns.Contains("DH1"))
            {
                // Both date choosers send value changes to the same client-side handler.
                this.DH1.ClientSideEvents.ValueChanged = "DHWebDateChooserValueChanged";
                this.DH2.ClientSideEvents.ValueChanged = "DHWebDateChooserValueChanged";
                // A DBNull start date is shown as Constants.DateMin and a DBNull end date (next
                // line) as Constants.DateMax. An empty period is therefore shown as unbounded on
                // both ends.
                this.DH1.Value = !Convert.IsDBNull(this.Controller.Row["DH1"]) ? Convert.ToDateTime(this.Controller.Row["DH1"]) : Constants.DateMin;                
                this.DH2.Value = !Convert.IsDBNull(this.Controller.Row["DH2"]) ? Convert.ToDateTime(this.Controller.Row["DH2"]) : Constants.DateMax;
                // Only the second element of the returned array is used here. It sets the height
                // of the period row.
                int[] contentSizes = DictionaryControlsFactory.GetContentHeight(this.Controller);
                // When that value is zero or negative, the row keeps its default height and the
                // date choosers keep their default font styles.
                if (contentSizes[1] > 0)
                {
                    this.periodRow.Height = contentSizes[1];
                    Allabex.Revizor.Web.UI.Styles.StyleProject.ApplyStyle(this.DH1, new FontUnit(8), new FontUnit(7));
                    Allabex.Revizor.Web.UI.Styles.StyleProject.ApplyStyle(this.DH2, new FontUnit(8), new FontUnit(7));
                }
            }
            else this.periodRow.Visible = false;

            //Грузим данные в котрол
            base.OnLoad(sender, e);
            // DataBind runs last, after the dynamic controls and date values are set, so binding
            // covers the whole control tree built above.
            this.DataBind();
        }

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
                // GetBaseArgs gives the constructor arguments for the client DictionaryDialog,
                // which is stored in the global variable dictionaryDialog.
                string dictArgs = this.GetBaseArgs();
                this.Page.ClientScript.RegisterClientScriptBlock(
                    cstype,
                    this.ClientID + "_init",
                    string.Format("<script type=\"text/javascript\">var dictionaryDialog = new DictionaryDialog({0});</script>", dictArgs));
            }

            // The script block is registered before base.OnPreRender, so it is in place before the
            // base class does its own pre-render work.
            base.OnPreRender(e);
        }

        #endregion

        #endregion        

        #region Переменные

        /// <summary>
        /// Код записи словаря, с которой связан вызывющий объект
        /// </summary>
        protected int m_link;

        #endregion
    }
}
