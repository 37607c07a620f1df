/*
 * Adds a Russian-culture date picker that colors its text box by the day type of the chosen date
 * and answers day-type queries from client script. A CalendarController kept in session under the
 * key "CalendarController" is shared by OnLoad and by both Ajax methods. On a first request with
 * no such entry, OnLoad creates and stores the controller but skips coloring. OnInit wires the
 * client handler names and subscribes Page_PreLoad, which registers the class with AjaxPro so the
 * AjaxMethod members can be called; OnPreRender adds the control's script file.
 */
using System;
using Infragistics.WebUI.WebSchedule;
using System.Web;
using AjaxPro;

using Allabex.Core.DomainObjects;
using Allabex.Core.DomainControllers.UI;

using System.Drawing;
using Allabex.Core.Logging;
using System.Reflection;
using System.IO;
using Allabex.Core.WebResources;

namespace Allabex.Core.WebControls
{
    public class KSWebDateChooser : WebDateChooser
    {
        /// <summary>
        /// Overwritten from session on a first load and in each Ajax method.
        /// </summary>
        CalendarController m_controller = new CalendarController();

        #region Свойства класса

        /// <summary>
        /// When true, a non-working day turns the text red and OnInit adds the ValueChanged client
        /// handler. It must be set before OnInit, for example from markup, for the handler to be
        /// added.
        /// </summary>
        public bool RedInput { get; set; }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // On postback the color is left as it is and only base loading runs.
            if (Page.IsPostBack)
            {
                base.OnLoad(e);
                return;
            }

            m_controller = HttpContext.Current.Session["CalendarController"] as CalendarController;

            if (m_controller != null)
            {
                // Stays DateTime.MinValue when Value is neither a DateTime nor a string that
                // parses, so the lookup below then uses year 1, January 1.
                DateTime val = new DateTime ();

                if (Value is DateTime)
                    val = (DateTime)Value;
                else
                {
                    try
                    {
                        // A text value must match dd.MM.yyyy exactly; for example "09.05.2024"
                        // gives 9 May 2024. A mismatch throws and is swallowed, keeping the
                        // default.
                        if (!string.IsNullOrEmpty(Value as string))
                            val = DateTime.ParseExact(Value as string, "dd.MM.yyyy", null);
                    }
                    catch (Exception) { }
                }

                Year year = m_controller.GetYear(val.Year);
                // The indexer takes month before day, so 9 May is year[5, 9].
                Year.DayType dt = year[val.Month, val.Day];

                // A non-working day turns red only with RedInput; with it off, the current color
                // is left unchanged, while any other day type forces black.
                if (Year.DayType.NotWorkingDay == dt)
                {
                    if (RedInput)
                        EditStyle.ForeColor = Color.Red;
                }
                else
                {
                    EditStyle.ForeColor = Color.Black;
                }
            }
            else
            {
                // First visit in this session: build the controller, load its years and store it
                // for later requests and Ajax calls.
                m_controller = new CalendarController();
                Loggers.Main.Info("Запуск выбора даты");
                m_controller.GetYears(null);
                HttpContext.Current.Session["CalendarController"] = m_controller;
            }

            base.OnLoad(e);
        }
        internal bool IsDesign
        {
            get
            {
                return DesignMode ||
                    (Site != null && Site.DesignMode) ||
                    (Page != null && Page.Site != null && Page.Site.DesignMode);
            }
        }

        /// <summary>
        /// Reads a manifest resource of this assembly as text, given its full resource name.
        /// </summary>
        private static string ReadResourceString(string resourceName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string data;
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                data = reader.ReadToEnd();
                reader.Close();
            }
            return data;
        }

        protected override void OnInit(EventArgs e)
        {
            // Empty input is allowed, and no label is shown for the null date.
            AllowNull = true;
            NullDateLabel = string.Empty;
            EnableKeyboardNavigation = true;
            // Limits selection to 1 January 1900 through 31 December 2100.
            MaxDate = new DateTime(2100, 12, 31);
            MinDate = new DateTime(1900, 1, 1);

            // These strings name client-side JavaScript functions, which are expected to come from
            // the script file registered in OnPreRender.
            ClientSideEvents.CalendarRenderDay = "KSWebDateChooserCalendarRenderDay";

            if (RedInput)
                ClientSideEvents.ValueChanged = "KSWebDateChooserValueChanged";

            ClientSideEvents.BeforeDropDown = "KSWebDateChooserBeforeDropDown";
            ClientSideEvents.EditKeyDown = "KSWebDateChooser_KeyDown";

            Font.Name = "Arial"; Font.Size = System.Web.UI.WebControls.FontUnit.Parse("12px");
            // Russian culture sets the calendar names and the short date pattern used by {0:d} in
            // the footer.
            CalendarLayout.Culture = new System.Globalization.CultureInfo("Ru-ru");
            CalendarLayout.FooterFormat = "Сегодня: {0:d}";

            CalendarLayout.DayHeaderStyle.BackColor = Color.FromArgb(238, 238, 222);
            CalendarLayout.DayHeaderStyle.BorderStyle = System.Web.UI.WebControls.BorderStyle.Outset;
            CalendarLayout.DayHeaderStyle.BorderDetails.StyleLeft =
                CalendarLayout.DayHeaderStyle.BorderDetails.StyleRight = System.Web.UI.WebControls.BorderStyle.Solid;
            CalendarLayout.OtherMonthDayStyle.ForeColor = Color.FromArgb(153, 153, 153);
            CalendarLayout.SelectedDayStyle.BackColor = Color.FromArgb(255, 255, 204);
            CalendarLayout.SelectedDayStyle.ForeColor = Color.Black;
            CalendarLayout.TitleStyle.Font.Bold = true;
            CalendarLayout.TitleStyle.BackColor = Color.FromArgb(160, 192, 255);
            CalendarLayout.WeekendDayStyle.ForeColor = Color.FromArgb(255, 51, 0);
            CalendarLayout.FooterStyle.BackColor = Color.FromArgb(243, 242, 231);
            CalendarLayout.DropDownStyle.BackColor = Color.White;
            CalendarLayout.CalendarStyle.Font.Name = "Arial";

            ImageDirectory = "~";
            DropButton.ImageUrl1 = DropButton.ImageUrl2 = DropButton.ImageUrlDisabled = DropButton.ImageUrlHover =
                WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "calendar", "png");

            // Removing first keeps a single subscription if OnInit runs more than once for the
            // same page object.
            Page.PreLoad -= new EventHandler(Page_PreLoad);
            Page.PreLoad += new EventHandler(Page_PreLoad);
            
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                Type snipType = this.GetType();

                // The block is registered under this control's type and the key
                // "KSWebDateChooser"; ASP.NET renders one block per type and key, so several
                // choosers on a page share one script tag.
                if (!Page.ClientScript.IsClientScriptBlockRegistered("KSWebDateChooser"))
                    Page.ClientScript.RegisterClientScriptBlock(snipType, "KSWebDateChooser",
                        string.Format(@"<script src=""{0}"" type=""text/javascript""></script>",
                        WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "KSWebDateChooser", "js")));
            }
            
            base.OnPreRender(e);
        }

        private void Page_PreLoad(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(KSWebDateChooser));
        }

        #region AjaxPro methods

        /// <summary>
        /// Returns the day type of the given date from the session controller. When the session
        /// holds no controller it returns -1 cast to DayType, which a caller can test for.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public Year.DayType GetDayType(int day, int month, int year)
        {
            m_controller = HttpContext.Current.Session["CalendarController"] as CalendarController;

            if (m_controller == null)
                return (Year.DayType)(-1);

            Year val = m_controller.GetYear(year);

            return (Year.DayType)val[month, day];
        }

        /// <summary>
        /// Performs the same lookup as GetDayType with the same arguments and the same -1 result.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public Year.DayType GetDays(int day, int month, int year)
        {
            m_controller = HttpContext.Current.Session["CalendarController"] as CalendarController;

            if (m_controller == null)
                return (Year.DayType)(-1);

            Year val = m_controller.GetYear(year);

            return (Year.DayType)val[month, day];
        }

        #endregion
    }
}
