/*
 * Hosts a calendar of working days and holidays and lets administrators edit it from the browser.
 * Page_Load emits the client scripts, decides from the session user whether editing is offered,
 * and on the first request loads the years into a CalendarController kept in session. The AJAX
 * methods called by the client script never go through Page_Load, so each one reads that
 * controller back from session, reads or changes one year, and writes it back. Every Calendar in
 * the same session shares one controller key and one panel key.
 */
namespace Allabex.Core.WebForms
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Infragistics.WebUI.WebSchedule;
    using Allabex.Core.WebViews;
    using Allabex.Core.DomainObjects;
    using Allabex.Core.Logging;
    using Infragistics.WebUI.Shared;
    using Allabex.Core.DomainControllers.UI;
    using static Allabex.Core.DomainObjects.Year;
    using Allabex.Core.Data;
    using Allabex.Core.ResourcesHelper;

    /// <summary>
    /// Контрол "календарь" для работы с днями периода формирования.
    /// </summary>
    public class Calendar : System.Web.UI.UserControl
    {
        /// <summary>
        /// Контролер календаря.
        /// </summary>
        private CalendarController m_controller = new CalendarController();
        /// <summary>
        /// Session key for the controller, shared by GetDayType, ChangeDayType and SetDefaultDays.
        /// </summary>
        private const string CS_CALENDARCONTROLLER = @"CalendarController";
        private const string CS_ASYNCPANEL = @"AsyncPanel";
        /// <summary>
        /// Право управления.
        /// </summary>
        private bool m_accessAdmin;
        protected WebCalendarView WebCalendarView1;
        protected Label Label1;
        protected Button Button1;
        protected WebScheduleInfo WebScheduleInfo1;
        protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel1;

        protected override void OnInit(EventArgs e)
        {
            // Registers this type with AjaxPro so the client script can call the methods marked
            // AjaxMethod.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Calendar));
        }

        /// <summary>
        /// Событие возникает при загрузке страницы и инициализации контрола.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Регистрируем библиотеку jQuery.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery"))
            {
                // Script blocks are emitted in the order they are registered, so jQuery comes
                // first and the UI plugins that depend on it follow; each key is checked first, so
                // several calendars on one page emit each file once.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery-1.6.4.min", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("core"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "core"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.core", "js")));
            }
            //Регистрируем библиотеку JQuery UI Dialog.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("dialog"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "dialog"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.dialog", "js")));
            }
            //Регистрируем библиотеку JQuery UI Draggable.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("draggable"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "draggable"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.draggable", "js")));
            }
            //Регистрируем библиотеку JQuery UI Resizable.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("resizable"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "resizable"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.resizable", "js")));
            }
            //Регистрируем каскадную таблицу стилей JQuery.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery_style"
                    , string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css")));
            }
            //Регистрируем библиотеку архива кодов JavaScript.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("Calendar"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "Calendar"
                    , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "Calendar", "js")));
            }

            // Without a user session the method stops here, before the controller is stored, so
            // later AJAX calls find no controller and do nothing.
            var ss = HttpContext.Current.Session[@"UserSession"] as ConnectionSettings;
            if (ss == null)
            { return; }
            m_accessAdmin = ss.UserType == UserTypes.Administrator;
            if (m_accessAdmin)
            {
                // Only administrators get the double-click handler; the server still checks the
                // user type again in ChangeDayType.
                WebCalendarView1.ClientEvents.DblClick = "WebCalendarView1_DblClick";
            }
            else
            {
                // Hiding the controls only affects the page; SetDefaultDays repeats the
                // administrator check itself.
                Button1.Visible = false;
                Label1.Visible = false;
            }
            WebAsyncRefreshPanel1.RefreshInterval = 0;
            // Everything below runs on the first request only; on postbacks the controller already
            // stored in session is kept.
            if (IsPostBack) { return; }
            Loggers.Main.Info("Запуск календаря");
            // AskBeforeSetDefault must be set before Page_Load, for example from the markup,
            // because it chooses which client function the button calls.
            if (AskBeforeSetDefault)
            {
                Button1.Attributes["onclick"] = "SetDefaultDaysValid();";
            }
            else
            {
                Button1.Attributes["onclick"] = "SetDefaultDays();";
            }
            Label1.Text = ResourceHelper.LoadString("Allabex.Core.Views", @"StrCalendarTips1");
            // Loads the years into the controller before it is stored, so the AJAX methods find
            // them ready.
            m_controller.GetYears(null);
            HttpContext.Current.Session[CS_CALENDARCONTROLLER] = m_controller;
            HttpContext.Current.Session[CS_ASYNCPANEL] = WebAsyncRefreshPanel1;
        }

        /// <summary>
        /// Возвращает тип дня (рабочий/выходной).
        /// </summary>
        /// <param name="day">День.</param>
        /// <param name="month">Месяц.</param>
        /// <param name="year">Год.</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public DayType GetDayType(int day, int month, int year)
        {
            // The controller comes from session because AJAX calls do not run Page_Load; when it
            // is missing, -1 is returned, a value outside the named day types that the client can
            // check for.
            m_controller = HttpContext.Current.Session[CS_CALENDARCONTROLLER] as CalendarController;

            if (m_controller == null)
            { return (DayType)(-1); }
            var y = m_controller.GetYear( year);
            // The indexer takes month first, then day, the reverse of this method's parameter
            // order.
            return y[month, day];
        }

        /// <summary>
        /// Меняет тип дня (рабочий/выходной).
        /// </summary>
        /// <param name="day">День.</param>
        /// <param name="month">Месяц.</param>
        /// <param name="year">Год.</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void ChangeDayType(int day, int month, int year)
        {
            // The user type is checked on the server because this method can be called directly,
            // whatever the page showed.
            var ss = HttpContext.Current.Session[@"UserSession"] as ConnectionSettings;
            if (ss == null || ss.UserType != UserTypes.Administrator)
            { return; }
            m_controller = HttpContext.Current.Session[CS_CALENDARCONTROLLER] as CalendarController;
            if (m_controller == null)
            { return; }             
            var y = m_controller.GetYear(year);
            // Toggles the day: a Holiday becomes a WorkingDay, and any other type becomes a
            // Holiday.
            y[month, day] = y[month, day] == DayType.Holiday ? DayType.WorkingDay : DayType.Holiday;
            // YearVar is assigned before SetYear(null), the same order SetDefaultDays uses.
            m_controller.YearVar = y;
            m_controller.SetYear(null);
            // Writes the controller back so the next AJAX call in this session sees the change.
            HttpContext.Current.Session[CS_CALENDARCONTROLLER] = m_controller;
        }

        /// <summary>
        /// Устанавливает тип дня по умолчанию.
        /// </summary>
        /// <param name="year">Год, по которому устанавливается тип дня по умолчанию.</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void SetDefaultDays(  int year)
        {
            // Same administrator and controller checks as ChangeDayType, so a call without rights
            // or without a loaded calendar returns without changes.
            var ss = HttpContext.Current.Session[@"UserSession"] as ConnectionSettings;
            if (ss == null || ss.UserType != UserTypes.Administrator)
            { return; }
            m_controller = HttpContext.Current.Session[CS_CALENDARCONTROLLER] as CalendarController;
            if (m_controller == null)
            { return; }

            var y = m_controller.GetYear(year);
            m_controller.YearVar = y;
            // Defaults are applied to the year object that was already assigned to YearVar, and
            // SetYear(null) is called afterwards.
            CalendarController.SetDefaultDays(y);
            m_controller.SetYear(null);
            HttpContext.Current.Session[CS_CALENDARCONTROLLER] = m_controller;
            var asyncPanel = HttpContext.Current.Session[CS_ASYNCPANEL] as Infragistics.WebUI.Misc.WebAsyncRefreshPanel;            
            HttpContext.Current.Session[CS_ASYNCPANEL] = asyncPanel;
        }

        /// <summary>
        /// Строка из ресурсов по указанному ключу.
        /// </summary>
        /// <param name="id">Ключ.</param>
        /// <returns>Строка из ресурсов.</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetStringFromResources(string id)
        {
            return ResourceHelper.LoadString("Allabex.Core.Resources", id);
        }

        /// <summary>
        /// Строка из ресурсов по указанному ключу.
        /// </summary>
        /// <param name="id">Ключ.</param>
        /// <returns>Строка из ресурсов.</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string IsUserAdmin(string id)
        {
            return ResourceHelper.LoadString("Allabex.Core.Resources", id);
        }

        /// <summary>
        /// Ширина календаря.
        /// </summary>
        public int Width
        {
            get
            {
                // Returns Unit.Value cast to int, whatever the unit type; 120.7 pixels gives 120,
                // and 50 percent gives 50.
                return (int)WebCalendarView1.Width.Value;
            }
            set
            {
                // Always sets the width in pixels.
                WebCalendarView1.Width = Unit.Pixel(value);
            }
        }

        /// <summary>
        /// Высота календаря.
        /// </summary>
        public int Height
        {
            get
            {
                return (int)WebCalendarView1.Height.Value;
            }
            set
            {
                // Always sets the height in pixels, like Width.
                WebCalendarView1.Height = Unit.Pixel(value);
            }
        }

        /// <summary>
        /// Флаг запроса подтверждения назначения дней по умолчанию.
        /// </summary>
        public bool AskBeforeSetDefault { get; set; }

        /// <summary>
        /// Gives this control typed access to the current profile through the context.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
        }

        protected ASP.global_asax ApplicationInstance
        {
            get { return (ASP.global_asax)this.Context.ApplicationInstance; }
        }
    }
}
