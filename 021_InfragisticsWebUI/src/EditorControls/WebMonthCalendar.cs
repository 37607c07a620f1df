/*
 * Implements a server-side month calendar control. Most simple settings live in ViewState, and a
 * few go through RunBot, each under a short string key with a hard-coded fallback when nothing is
 * stored. Inner-property objects such as the buttons, postback flags, CSS classes and custom days
 * are created on first read. The selection and visible month travel through control state: OnInit
 * registers for it, SaveControlState writes a two-slot array and LoadControlState reads it back
 * into private fields. VisibleMonth resolves from the stored month, then the selected date, then
 * today, and internal callers also get it clamped to MinDate/MaxDate.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web;
using System.Web.Profile;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Security.Permissions;
using System.Web.Security;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.LayoutControls;
using UltraLicenseAttribute = Infragistics.WebUI.Shared.UltraLicenseAttribute;
using UltraLicenseProvider = Infragistics.WebUI.Shared.UltraLicenseProvider;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.EditorControls;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// A calendar control that displays a month and lets the user navigate between months and select dates.
    /// </summary>
    [ToolboxData("<{0}:WebMonthCalendar runat=\"server\" ></{0}:WebMonthCalendar>")]
    [LicenseProviderAttribute(typeof(UltraLicenseProvider))]
    [UltraLicenseAttribute("WebMonthCalendar")]
    [DefaultEvent("SelectedDateChanged")]
    [ControlValueProperty("SelectedDate")]
    [Designer("Infragistics.Web.UI.Design.MonthCalendarDesigner," + AssemblyRef.AssemblyPath)]
    public class WebMonthCalendar : ControlMain
    {
        #region DefaultValue

        /// <summary>
        /// Fallbacks for unset settings; several of them also appear as the DefaultValue attribute
        /// of the matching property.
        /// </summary>
        private const CalendarTitleFormat TitleFormatDef = CalendarTitleFormat.MonthYear;
        /// <summary>
        /// Composite format string used for the footer only when the localized resource yields null
        /// or empty; {0:d} is the standard short-date format item.
        /// </summary>
        private const string FooterContentDef = "Today: {0:d}";
        /// <summary>
        /// The default year drop-down is 7 rows by 3 columns; the setters clamp rows to 1..30 and
        /// columns to 1..8.
        /// </summary>
        private const int DropDownYearRowsDef = 7;
        private const int DropDownYearColumnsDef = 3;
        /// <summary>
        /// The default month drop-down has 2 columns; its setter clamps to 1..4.
        /// </summary>
        private const int DropDownMonthColumnsDef = 2;

        private const int CellSpacingDef = 0;

        #endregion DefaultValue

        #region Constants

        #region ClientIDs



        /// <summary>
        /// Short keys under which each setting is stored in ViewState or read through RunBot. The
        /// keys share a store, so each must stay distinct, and renaming one changes which entry
        /// previously saved state maps to.
        /// </summary>
        private const String ReadOnlyID = "A";
        private const String CellSpacingID = "B";
        private const String DayNameFormatID = "C";
        private const String NextPrevFormatID = "D";
        private const String AllowNullID = "E";
        private const String DropDownYearRowsID = "F";
        private const String DropDownYearColumnsID = "F1";
        private const String DropDownMonthColumnsID = "F2";
        private const String EnableMonthDropDownID = "G";
        private const String EnableYearDropDownID = "H";
        private const String EnableYearGroupDropDownID = "HH";
        private const String ShowFooterID = "K";
        private const String ShowNextPrevMonthID = "L";
        private const String ShowHeaderID = "M";
        private const String HideOtherMonthDaysID = "N";
        private const String ChangeMonthToDateClickedID = "O";
        private const String CultureID = "P";
        private const String TitleFormatID = "R";
        private const String FooterContentID = "S";
        private const String FirstDayOfWeekID = "T";
        private const String VisibleMonthID = "Q";
        private const String SelectedDateID = "U";
        private const String VisibleDayNamesID = "V";
        private const String MaxDateID = "W";
        private const String MinDateID = "X";
        private const String EnableWeekNumbersID = "Y";
        private const String WeekRuleID = "Z";
        private const String FocusableID = "Z1";
        /// <summary>
        /// Unlike the other keys this one is internal, so other types in the assembly can address
        /// the same entry; LoadViewState reads it to rebuild CustomDays.
        /// </summary>
        internal const String CustomDaysID = "Z2";
        private const String WeekNumberLabelID = "Z3";
        private const String SelectionTypeID = "Z4";
        private const String SelectedDatesID = "Z5";
        private const String CausesValidationID = "Z6";
        private const String ValidationGroupID = "Z7";

        #endregion ClientIDs

        #region Constants for server events

        /// <summary>
        /// Keys into the inherited Events handler list; the add/remove accessors and the On...
        /// raisers must use the same string for handlers to be found.
        /// </summary>
        internal const string ServerEvent_VisibleMonthChanged = "VisibleMonthChanged";
        internal const string ServerEvent_SelectedDateChanged = "SelectedDateChanged";

        #endregion Constants for server events

        #endregion Constants

        #region Member Variable

        // PersistenceMode.InnerProperty properties
        private CalendarAutoPostBackFlags _autoPostBackFlags;
        /// <summary>
        /// Inner-property objects. Each is created on first access by its property getter and is
        /// never replaced afterwards.
        /// </summary>
        private CalendarCssClasses _cssClasses;
        private CalendarCustomDays _customDays;
        private CalendarSelectedDates _selectedDates;
        private CalendarHotKeys _hotKeys;
        private SlideFadeAnimation _listAnimation;
        private CalendarWeekendDays _weekendDays;

        // data members
        private CultureInfo _culture;
        /// <summary>
        /// Cached effective culture (Culture if set, else the thread culture), cleared whenever
        /// Culture is assigned.
        /// </summary>
        private CultureInfo _culture0;
        /// <summary>
        /// Raw values restored by LoadControlState. _visibleMonth is also written by the
        /// VisibleMonth setter outside design mode and read by GetVisibleMonth.
        /// </summary>
        private object _selectedDate;
        private object _visibleMonth;

        //others
        private TextImageButton _next;
        private TextImageButton _prev;
        /// <summary>
        /// Set to true by Focus, which records the request here instead of calling the base
        /// implementation.
        /// </summary>
        internal bool setFocus;



        #endregion Member Variable

        #region Properties

        #region public

        #region Data

        /// <summary>
        /// Gets or Sets a System.DateTime that indicates the currently selected date on the System.Web.UI.WebControls.Calendar control.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_SelectedDate")]
        [DefaultValue(typeof(DateTime), "")]
        [Bindable(true)]
        public DateTime SelectedDate
        {
            // Returns the date SelectedDates reports unless it is DateTime.MinValue, which is
            // treated as no selection. With no selection, today's date is returned when AllowNull
            // is false and IsDefault is false; otherwise DateTime.MinValue. For example,
            // AllowNull=false on a postback with nothing selected yields DateTime.Today, while the
            // same control before TrackViewState yields MinValue.
            get
            {
                DateTime date = this.SelectedDates.GetSelectedDate;
                if (!date.Equals(DateTime.MinValue))
                {
                    return date;
                }
                return (!this.AllowNull && !this.IsDefault) ? DateTime.Today : DateTime.MinValue;
            }
            // Replaces the whole selection with at most one date. The collection is emptied first,
            // then value is added only if it isn't DateTime.MinValue and its year is above 1. So
            // MinValue, or any date in year 1, leaves the selection empty.
            set
            {
                CalendarSelectedDates dates = this.SelectedDates;
                dates.RangeMax = dates.RangeMax = DateTime.MinValue;
                dates.Clear();
                if (!DateTime.MinValue.Equals(value) && value.Year > 1)
                {
                    dates.Add(value);
                }
            }
        }

        /// <summary>
        /// Exposes the raw object restored by LoadControlState. It stays null when no DateTime was
        /// saved, for instance when two or more dates were selected, so callers must test its type
        /// before casting.
        /// </summary>
        internal object SelectedDateFromControlState
        {
            get { return this._selectedDate; }
        }

        #endregion Data

        #region Behavior


        /// <summary>
        /// Gets or sets the latest date available in the calendar.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_MaxDate")]
        [DefaultValue(typeof(DateTime), "2500-12-31")]
        public DateTime MaxDate
        {
            // When unset, falls back to 31 December 2500, matching the DefaultValue attribute so
            // the designer sees the fallback as the default.
            get
            {
                object obj = ViewState[MaxDateID];
                return obj is DateTime ? (DateTime)obj : new DateTime(2500, 12, 31);
            }
            set
            {
                ViewState[MaxDateID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the earliest date available in the calendar.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_MinDate")]
        [DefaultValue(typeof(DateTime), "1500-1-1")]
        public DateTime MinDate
        {
            // When unset, falls back to 1 January 1500, matching the DefaultValue attribute.
            get
            {
                object obj = ViewState[MinDateID];
                return obj is DateTime ? (DateTime)obj : new DateTime(1500, 1, 1);
            }
            set
            {
                ViewState[MinDateID] = value;
            }
        }
		
		/// <summary>
        /// Specifies the month to display in the Calendar Web server control.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(DateTime), "")]
        [LocalizedDescription("LD_WebMonthCalendar_P_VisibleMonth")]
        public DateTime VisibleMonth
        {
            // The public property passes property=true, so the result is not clamped to
            // MinDate/MaxDate. While IsDefault holds, it returns only an explicitly stored month
            // or MinValue.
            get
            {
                return GetVisibleMonth(true);
            }

            // Design-time assignments are dropped. The value is held in a field, not ViewState,
            // and reaches the next request only through SaveControlState.
            set
            {
                // do nothing when set in design mode.
                if (!this.DesignMode)
                {
                    _visibleMonth = value;
                }
            }
        }

        /// <summary>
        /// Resolves the month in up to three steps: a stored non-MinValue DateTime in
        /// _visibleMonth, otherwise SelectedDate, otherwise today. With property=true the result
        /// comes back unclamped; with property=false it is clamped into MinDate..MaxDate. For
        /// example, with nothing stored or selected and MinDate later than today, the internal call
        /// returns MinDate itself, not the first day of that month.
        /// </summary>
        internal DateTime GetVisibleMonth(bool property)
        {
            object obj = _visibleMonth;
            DateTime date = DateTime.MinValue;

            if (obj is DateTime && !DateTime.MinValue.Equals(obj))
            {
                date = (DateTime)obj;
            }
            // IsDefault short-circuits before any fallback, so pre-tracking and design-time code
            // sees MinValue rather than today when no month was set.
            if (property && this.IsDefault)
            {
                return date;
            }

            if (DateTime.MinValue.Equals(date))
            {
                // SelectedDate can itself return today when AllowNull is false, so the explicit
                // Today fallback is reached only when it reports MinValue.
                if (DateTime.MinValue.Equals(date = this.SelectedDate))
                {
                    date = DateTime.Today;
                }
            }
            // The public property stops here, before the range clamp.
            if (property)
            {
                return date;
            }

            // obj is reused to hold MinDate. The MinValue guard skips a bound explicitly set to
            // DateTime.MinValue, which then acts as no limit.
            if (!DateTime.MinValue.Equals(MinDate) && (DateTime)(obj = this.MinDate) > date)
            {
                return (DateTime)obj;
            }
            // Same for the upper bound. The lower bound is tested first, so a date below MinDate
            // returns MinDate without consulting MaxDate.
            if (!DateTime.MinValue.Equals(MaxDate) && (DateTime)(obj = this.MaxDate) < date)
            {
                return (DateTime)obj;
            }
            return date;

        }

        /// <summary>
        /// Gets or sets the amount of space between cells in a System.Web.UI.WebControls.Calendar control.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_CellSpacing")]
        [DefaultValue(CellSpacingDef)]
        public int CellSpacing
        {
            // No range check is made; any int, including a negative one, is stored as given. Unset
            // yields 0.
            get
            {
                object obj = ViewState[CellSpacingID];
                return obj is int ? (int)obj : CellSpacingDef;
            }
            set
            {
                ViewState[CellSpacingID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of rows to display in the year drop-down list.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_DropDownYearRows")]
        [DefaultValue(DropDownYearRowsDef)]
        public int DropDownYearRows
        {
            get
            {
                object obj = ViewState[DropDownYearRowsID];
                return obj is int ? (int)obj : DropDownYearRowsDef;
            }
            // Clamps into 1..30 before storing, so 0 becomes 1 and 45 becomes 30. The getter
            // returns whatever is stored without checking again.
            set
            {
                if (1 > value)
                {
                    value = 1;
                }
                if (30 < value)
                {
                    value = 30;
                }
                ViewState[DropDownYearRowsID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns to display in the year drop-down list.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_DropDownYearColumns")]
        [DefaultValue(DropDownYearColumnsDef)]
        public int DropDownYearColumns
        {
            get
            {
                object obj = ViewState[DropDownYearColumnsID];
                return obj is int ? (int)obj : DropDownYearColumnsDef;
            }
            // Clamps into 1..8 before storing, so -2 becomes 1 and 10 becomes 8.
            set
            {
                if (1 > value)
                {
                    value = 1;
                }
                if (8 < value)
                {
                    value = 8;
                }
                ViewState[DropDownYearColumnsID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns to display in the month drop-down list.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_DropDownMonthColumns")]
        [DefaultValue(DropDownMonthColumnsDef)]
        public int DropDownMonthColumns
        {
            get
            {
                object obj = ViewState[DropDownMonthColumnsID];
                return obj is int ? (int)obj : DropDownMonthColumnsDef;
            }
            // Clamps into 1..4 before storing, so 0 becomes 1 and 5 becomes 4.
            set
            {
                if (1 > value)
                {
                    value = 1;
                }
                if (4 < value)
                {
                    value = 4;
                }
                ViewState[DropDownMonthColumnsID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the format of the footer text.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_FooterContent")]
        public string FooterContent
        {
            // A stored string wins, even an empty one. Otherwise the localized resource is used,
            // and when that is null or empty, FooterContentDef.
            get
            {
                object obj = ViewState[FooterContentID];
                if (obj is string)
                {
                    return (string)obj;
                }
                else
                {
                    String default_value = SR.GetString("LD_WebMonthCalendar_P_FooterContent_Default");
                    if (default_value == null || default_value.Length == 0)
                    {
                        default_value = FooterContentDef;
                    }

                    return default_value;
                }
            }
            // Computes the current effective text the same way the getter does and skips the write
            // when value equals it. Assigning the default therefore stores nothing, and
            // ShouldSerializeFooterContent stays false. Example: with nothing stored and an empty
            // resource, setting "Today: {0:d}" writes nothing, while "Now: {0:d}" is stored.
            set
            {
                object obj = ViewState[FooterContentID];
                String to_compare = null;
                if (obj is string)
                {
                    to_compare = (string)obj;
                }

                if (to_compare == null)
                {
                    to_compare = SR.GetString("LD_WebMonthCalendar_P_FooterContent_Default");
                }

                if (to_compare == null || to_compare.Length == 0)
                {
                    to_compare = FooterContentDef;
                }

                if (to_compare.Equals(value))
                {
                    return;
                }

                ViewState[FooterContentID] = value;
            }
        }
        /// <summary>
        /// Designer serialization hook. It is true only when a footer string has been stored, which
        /// the setter avoids for the default text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeFooterContent()
        {
            return (ViewState[FooterContentID] != null);
        }

        /// <summary>
        /// Removes the stored text so the getter falls back to the default again, then calls
        /// WebTextEditor.UpdateDesigner with the property name. Nothing happens when no text is
        /// stored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFooterContent()
        {
            if (ViewState[FooterContentID] != null)
            {
                ViewState.Remove(FooterContentID);
                WebTextEditor.UpdateDesigner(this, "FooterContent");
            }
        }

        /// <summary>
        /// Gets or sets the label of the week numbers column.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_WeekNumberLabel")]
        [DefaultValue("")]
        public string WeekNumberLabel
        {
            // Unset yields an empty string, matching DefaultValue("").
            get
            {
                object obj = ViewState[WeekNumberLabelID];
                return obj is string ? (string)obj : string.Empty;
            }
            set
            {
                ViewState[WeekNumberLabelID] = value;
            }
        }

        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_TextEditor_ValidationGroup")]
        [DefaultValue("")]
        public string ValidationGroup
        {
            // Kept through RunBot rather than ViewState, with an empty string as the fallback.
            get { return RunBot.GetValue(ValidationGroupID, String.Empty); }
            set
            {
                // Null is passed through unchecked. A non-null group containing a comma, a double
                // quote or a single quote throws ArgumentException with a localized message, so
                // "g1,g2" is rejected while "g1 g2" is accepted.
                if (value != null)
                {
                    if (value.IndexOf(',') >= 0 || value.IndexOf('\"') >= 0 || value.IndexOf('\'') >= 0)
                    {
                        String message = SR.GetString("LS_TextEditor_ValidationGroupException");
                        throw new ArgumentException(message);
                    }
                }
                RunBot.SetValue(ValidationGroupID, value);
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to display the next and previous month navigation.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_ShowNextPrevMonth")]
        [DefaultValue(true)]
        public bool ShowNextPrevMonth
        {
            // The boolean settings follow one pattern: a stored bool is returned, and anything
            // else (unset, or a value of another type) yields the default named in the
            // DefaultValue attribute.
            get
            {
                object obj = ViewState[ShowNextPrevMonthID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[ShowNextPrevMonthID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the header.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_ShowHeader")]
        [DefaultValue(true)]
        public bool ShowHeader
        {
            get
            {
                object obj = ViewState[ShowHeaderID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[ShowHeaderID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the month drop down is enabled.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_EnableMonthDropDown")]
        [DefaultValue(true)]
        public bool EnableMonthDropDown
        {
            get
            {
                object obj = ViewState[EnableMonthDropDownID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[EnableMonthDropDownID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the year drop down is enabled.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_EnableYearDropDown")]
        [DefaultValue(true)]
        public bool EnableYearDropDown
        {
            get
            {
                object obj = ViewState[EnableYearDropDownID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[EnableYearDropDownID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the year group (several years) drop down is enabled.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_EnableYearGroupDropDown")]
        [DefaultValue(true)]
        public bool EnableYearGroupDropDown
        {
            get
            {
                object obj = ViewState[EnableYearGroupDropDownID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[EnableYearGroupDropDownID] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to display the footer with today's date specified by <seealso cref="FooterContent"/> property (if set) or 'Today date' by default.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_ShowFooter")]
        [DefaultValue(true)]
        public bool ShowFooter
        {
            get
            {
                object obj = ViewState[ShowFooterID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[ShowFooterID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can change the selected date.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_ReadOnly")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            // Stored through RunBot, like ValidationGroup and CausesValidation, unlike the
            // ViewState-backed flags around it; false when unset.
            get { return RunBot.GetValue(ReadOnlyID, false); }
            set
            {
                RunBot.SetValue(ReadOnlyID, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Web control allows a null value to be saved as the selected date.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_AllowNull")]
        [DefaultValue(true)]
        public bool AllowNull
        {
            // Besides its own storage, this flag decides what SelectedDate returns with no
            // selection. When it is false and IsDefault is false, today's date is substituted, and
            // SaveControlState then persists that as an actual date.
            get
            {
                object obj = ViewState[AllowNullID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[AllowNullID] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the visible month is changed when a date is selected and 'MonthChange' flag in the <seealso cref="AutoPostBackFlags"/> property is set.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_ChangeMonthToDateClicked")]
        [DefaultValue(true)]
        public bool ChangeMonthToDateClicked
        {
            get
            {
                object obj = ViewState[ChangeMonthToDateClickedID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[ChangeMonthToDateClickedID] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the Web control shows the dates for other months.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_HideOtherMonthDays")]
        [DefaultValue(false)]
        public bool HideOtherMonthDays
        {
            get
            {
                object obj = ViewState[HideOtherMonthDaysID];
                return obj is bool ? (bool)obj : false;
            }
            set
            {
                ViewState[HideOtherMonthDaysID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the weeks number.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_EnableWeekNumbers")]
        [DefaultValue(false)]
        public bool EnableWeekNumbers
        {
            get
            {
                object obj = ViewState[EnableWeekNumbersID];
                return obj is bool ? (bool)obj : false;
            }
            set
            {
                ViewState[EnableWeekNumbersID] = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating a selection type: no selection, single or multiple.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_SelectionType")]
        [DefaultValue(CalendarSelectionType.Single)]
        public CalendarSelectionType SelectionType
        {
            // Defaults to Single when unset. SaveControlState keeps a single date only while fewer
            // than two dates are selected, independent of this setting.
            get
            {
                object obj = ViewState[SelectionTypeID];
                return obj is CalendarSelectionType ? (CalendarSelectionType)obj : CalendarSelectionType.Single;
            }
            set
            {
                this.ViewState[SelectionTypeID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Web control can obtain the input focus from the browser focus.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_Focusable")]
        [DefaultValue(true)]
        public bool Focusable
        {
            get
            {
                object obj = ViewState[FocusableID];
                return obj is bool ? (bool)obj : true;
            }
            set
            {
                ViewState[FocusableID] = value;
            }
        }

        [LocalizedDescription("LD_TextEditor_CausesValidation")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [LocalizedCategory("LC_Behavior")]
        public bool CausesValidation
        {
            // Stored through RunBot with false as the fallback.
            get { return RunBot.GetValue(CausesValidationID, false); }
            set
            {
                RunBot.SetValue(CausesValidationID, value);
            }
        }




        #endregion Behavior

        #region Appearance

        /// <summary>
        /// Gets or sets a format for day names.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_DayNameFormat")]
        [DefaultValue(DayNameFormat.Short)]
        public DayNameFormat DayNameFormat
        {
            // The enum settings use the same pattern as the flags. The stored value is used only
            // if it boxes that exact enum type; a stored plain int, for example, falls back to the
            // listed default.
            get
            {
                object obj = ViewState[DayNameFormatID];
                return obj is DayNameFormat ? (DayNameFormat)obj : DayNameFormat.Short;
            }
            set
            {
                ViewState[DayNameFormatID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the visible days of names week.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_VisibleDayNames")]
        [DefaultValue(VisibleDays.AllDays)]
        public VisibleDays VisibleDayNames
        {
            get
            {
                object obj = ViewState[VisibleDayNamesID];
                return obj is VisibleDays ? (VisibleDays)obj : VisibleDays.AllDays;
            }
            set
            {
                ViewState[VisibleDayNamesID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a day of week to be considered the first day of the week.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_FirstDayOfWeek")]
        [DefaultValue(FirstDayOfWeek.Default)]
        public FirstDayOfWeek FirstDayOfWeek
        {
            get
            {
                object obj = ViewState[FirstDayOfWeekID];
                return obj is FirstDayOfWeek ? (FirstDayOfWeek)obj : FirstDayOfWeek.Default;
            }
            set
            {
                ViewState[FirstDayOfWeekID] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the format of the next and previous month navigation controls.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_NextPrevFormat")]
        [DefaultValue(NextPrevFormat.CustomText)]
        public NextPrevFormat NextPrevFormat
        {
            get
            {
                object obj = ViewState[NextPrevFormatID];
                return obj is NextPrevFormat ? (NextPrevFormat)obj : NextPrevFormat.CustomText;
            }
            set
            {
                ViewState[NextPrevFormatID] = value;
            }
        }

        /// <summary>
        /// Gets or sets the format of the title element.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_TitleFormat")]
        [DefaultValue(CalendarTitleFormat.MonthYear)]
        public CalendarTitleFormat TitleFormat
        {
            get
            {
                object obj = ViewState[TitleFormatID];
                return obj is CalendarTitleFormat ? (CalendarTitleFormat)obj : CalendarTitleFormat.MonthYear;
            }
            set
            {
                ViewState[TitleFormatID] = value;
            }
        }

        #region Week Rule

        /// <summary>
        /// Gets or sets the rule by which Calendar determines the first week of the year.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_WeekRule")]
        [DefaultValue(CalendarWeekRule.FirstDay)]
        public CalendarWeekRule WeekRule
        {
            // CalendarWeekRule.FirstDay makes the week containing 1 January week one of the year,
            // however few days of it fall in that year.
            get
            {
                object obj = ViewState[WeekRuleID];
                return obj is CalendarWeekRule ? (CalendarWeekRule)obj : CalendarWeekRule.FirstDay;
            }
            set
            {
                ViewState[WeekRuleID] = value;
            }
        }
		#endregion // Week Rule


        #region BackColor

        /// <summary>
        /// These appearance overrides only forward to the base. They exist to attach designer
        /// attributes, here the color editor and NotifyParentProperty, so property-grid edits
        /// notify the parent.
        /// </summary>
        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor," + AssemblyRef.AssemblyPath, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        #endregion BackColor

        #region ForeColor

        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor," + AssemblyRef.AssemblyPath, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        #endregion ForeColor

        #region BorderColor

        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor," + AssemblyRef.AssemblyPath, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public override System.Drawing.Color BorderColor
        {
            get
            {
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }

        #endregion BorderColor

        #region BorderWidth

        /// <summary>
        /// Pass-through override that only adds NotifyParentProperty, like the BorderStyle and
        /// CssClass overrides below.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Unit BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            set
            {
                base.BorderWidth = value;
            }
        }

        #endregion BorderWidth

        #region BorderStyle

        [NotifyParentProperty(true)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        #endregion BorderStyle

        #region CssClass

        [NotifyParentProperty(true)]
        public override string CssClass
        {
            get
            {
                return base.CssClass;
            }
            set
            {
                base.CssClass = value;
            }
        }

        #endregion CssClass

        #endregion Appearance

        #region CssClasses

        /// <summary>
        /// Returns a <see cref="Infragistics.Web.UI.EditorControls.CalendarCssClasses"/> object at design time.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_WebMonthCalendar_P_CssClasses")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public CalendarCssClasses CssClasses
        {
            // Created on first read and bound to the control's RunBot. Merely reading the property
            // creates an instance, which is why ShouldSerializeCssClasses also checks IsEmpty.
            get
            {
                if (this._cssClasses == null)
                    this._cssClasses = new CalendarCssClasses(this.RunBot);
                return this._cssClasses;
            }
        }

        /// <summary>
        /// Serialize only when the object exists and holds something. Reading the field rather than
        /// the property avoids creating the object just to answer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCssClasses()
        {
            return this._cssClasses != null && !this._cssClasses.IsEmpty;
        }

        /// <summary>
        /// Resets through the property only when there is something to reset, so an untouched
        /// control allocates nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCssClasses()
        {
            if (this.ShouldSerializeCssClasses())
                this.CssClasses.Reset();
        }


        #endregion CssClasses

        #region HotKeys

        /// <summary>
        /// Gets the hot keys used by the calendar.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WebMonthCalendar_P_HotKeys")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public CalendarHotKeys HotKeys
        {
            // Same lazy pattern as CssClasses, sharing the control's RunBot.
            get
            {
                if (null == _hotKeys)
                    _hotKeys = new CalendarHotKeys(this.RunBot);
                return _hotKeys;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeHotKeys()
        {
            return this._hotKeys != null && !this._hotKeys.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetHotKeys()
        {
            if (this.ShouldSerializeHotKeys())
                this.HotKeys.Reset();
        }

        #endregion HotKeys

        #region AnimationTarget Animations

        #region Lists animation

        /// <summary>
        /// Gets the animation clip used in lists of month and year on calendar.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WebMonthCalendar_P_ListAnimation")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public SlideFadeAnimation ListAnimation
        {
            // The second constructor argument passes the name "ListAnimation"; like the other
            // lazily built objects, the instance is created once and reused.
            get
            {
                if (this._listAnimation == null)
                    this._listAnimation = new SlideFadeAnimation(this.RunBot, "ListAnimation");
                return this._listAnimation;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeListAnimation()
        {
            return this._listAnimation != null && !this._listAnimation.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetListAnimation()
        {
            if (this.ShouldSerializeListAnimation())
                this.ListAnimation.Reset();
        }

        #endregion Lists animation

        #endregion AnimationTarget Animations

        #region ClientEvents

        /// <summary>
        /// Adds Client-side event handling capabilities to the CalendarEvent
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_P_ClientEvents")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public virtual CalendarClientEvents ClientEvents
        {
            // Casts whatever GetClientEventsObject returns to CalendarClientEvents; an object of
            // any other type makes the cast throw InvalidCastException.
            get
            {
                return (CalendarClientEvents)this.GetClientEventsObject();
            }
        }

        /// <summary>
        /// Override this method to create a new CalendarClientEvents object
        /// </summary>
        /// <returns>A CalendarClientEvents object</returns>
        protected override ClientEventsBase CreateClientEvents()
        {
            // Passes whether view state is being tracked at the moment the events object is
            // created.
            return new CalendarClientEvents(this, this.IsTrackingViewState);
        }

        #endregion ClientEvents 

        #region AutoPostBackFlags

        #region Month navigation control

        /// <summary>
        /// Gets a Button to control that navigates to the next month.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDescription("LD_WebMonthCalendar_P_NextMonthButton")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public TextImageButton NextMonthButton
        {
            // Unlike the RunBot-bound objects, the navigation buttons take the current
            // IsTrackingViewState flag and keep their own state. SaveAdditionalViewState and
            // LoadAdditionalViewState carry that state in slots 0 and 1.
            get
            {
                if (this._next == null)
                    this._next = new TextImageButton(this.IsTrackingViewState);
                return this._next;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeNextMonthButton()
        {
            return this._next != null && !this._next.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetNextMonthButton()
        {
            if (this.ShouldSerializeNextMonthButton())
                this.NextMonthButton.Reset();
        }

        /// <summary>
        /// Gets a Button to control that navigates to the previous month.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDescription("LD_WebMonthCalendar_P_PreviousMonthButton")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public TextImageButton PreviousMonthButton
        {
            get
            {
                if (this._prev == null)
                    this._prev = new TextImageButton(this.IsTrackingViewState);
                return this._prev;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializePreviousMonthButton()
        {
            return this._prev != null && !this._prev.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetPreviousMonthButton()
        {
            if (this.ShouldSerializePreviousMonthButton())
                this.PreviousMonthButton.Reset();
        }

        #endregion Month navigation

        /// <summary>
        /// Gets the flags that specify automatic post back events.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_AutoPostBackFlags")]
        public CalendarAutoPostBackFlags AutoPostBackFlags
        {
            // Constructed with the tracking flag like the buttons; its state travels in slot 2 of
            // the additional view state.
            get
            {
                if (this._autoPostBackFlags == null)
                    this._autoPostBackFlags = new CalendarAutoPostBackFlags(this.IsTrackingViewState);
                return this._autoPostBackFlags;
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeAutoPostBackFlags()
        {
            return this._autoPostBackFlags != null && !this._autoPostBackFlags.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetAutoPostBackFlags()
        {
            if (this.ShouldSerializeAutoPostBackFlags())
                this.AutoPostBackFlags.Reset();
        }

        #endregion AutoPostBackFlags

        #region CustomDays

        /// <summary>
        /// Gets object that contains information for style, text and condition to change it for special days of this month.<see cref="CalendarCustomDays"/> 
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_CustomDays")]
        public CalendarCustomDays CustomDays
        {
            // Bound to RunBot. After each LoadViewState its contents are reloaded from the RunBot
            // value under CustomDaysID.
            get
            {
                if (null == _customDays)
                    _customDays = new CalendarCustomDays(this.RunBot);
                return _customDays;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCustomDays()
        {
            // Serialization depends on the entry count rather than IsEmpty, and the reset clears
            // the collection instead of calling Reset.
            return this._customDays != null && this._customDays.Count > 0;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCustomDays()
        {
            if (this.ShouldSerializeCustomDays())
                this.CustomDays.Clear();
        }

        #endregion CustomDays

        #region SelectedDates

        /// <summary>
        /// Gets the collection of dates that have been selected in the System.Web.UI.WebControls.Calendar control.
        /// </summary>
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CalendarSelectedDates SelectedDates
        {
            // Created without RunBot and hidden from the designer. The selection isn't kept in
            // view state but passes through SaveControlState, which keeps at most a single date.
            get
            {
                if (null == _selectedDates)
                    _selectedDates = new CalendarSelectedDates();
                return _selectedDates;
            }
        }

        #endregion SelectedDates

        #region WeekendDays

        /// <summary>
        /// Gets object that encapsulate information for style for weekend days. <see cref="CalendarWeekendDays"/>
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WebMonthCalendar_P_WeekendDays")]
        public CalendarWeekendDays WeekendDays
        {
            // Same lazy, RunBot-bound pattern as CssClasses.
            get
            {
                if (null == _weekendDays)
                    _weekendDays = new CalendarWeekendDays(this.RunBot);
                return _weekendDays;
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeWeekendDays()
        {
            return this._weekendDays != null && !this._weekendDays.IsEmpty;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetWeekendDays()
        {
            if (this.ShouldSerializeWeekendDays())
                this.WeekendDays.Reset();
        }


        #endregion WeekendDays

        #region Culture

        /// <summary>
        /// Gets or sets the <see cref="System.Globalization.CultureInfo"/> to be used in data binding and for date and currency formatting.
        /// </summary>
        [Editor(typeof(UITypeEditor), typeof(CultureInfoConverter))]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_WebMonthCalendar_P_Culture")]
        public CultureInfo Culture
        {
            // Parses the stored culture name once and caches it in _culture. A name of length 0 or
            // 1 is treated as unset; the setter stores an empty string for null at run time. A
            // name that CultureInfo rejects with ArgumentException (CultureNotFoundException
            // derives from it) is swallowed, so the getter returns null and tries to parse again
            // on the next read.
            get
            {
                if (null == _culture)
                {
                    Object obj = this.ViewState[CultureID];
                    if (obj is String && ((String)obj).Length > 1)
                    {
                        try
                        {
                            _culture = new CultureInfo((String)obj);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
                return _culture;
            }
            // Neutral cultures such as "en" are refused with ArgumentException. In design mode the
            // invariant culture, recognised by an English name starting with "Invariant", becomes
            // null, and null removes the key; at run time null is stored as an empty string.
            // Clearing _culture0 forces Culture0 to recompute.
            set
            {
                if (value != null)
                {
                    if (value.IsNeutralCulture)
                        throw new ArgumentException(SR.GetString("LS_WebTextEditor_NoNeutralCultureInfo"));

                    if (this.DesignMode && value.EnglishName.StartsWith("Invariant"))
                        value = null;
                }

                _culture = value;
                if (this.DesignMode && value == null)
                    this.ViewState.Remove(CultureID);
                else
                    this.ViewState[CultureID] = value == null ? String.Empty : value.Name;

                _culture0 = null;
            }
        }

        /// <summary>
        /// Effective culture for formatting: the explicit Culture if any, else the current thread's
        /// culture. The result is cached until Culture is set again, so a thread culture change
        /// after the first read is not picked up.
        /// </summary>
        internal CultureInfo Culture0
        {
            get
            {
                if (null != _culture0)
                    return _culture0;

                CultureInfo info = this.Culture;
                if (null == info)
                {
                    // Thread.CurrentThread.CurrentCulture and CultureInfo.CurrentCulture both give
                    // the calling thread's culture.
                    info = null != Thread.CurrentThread ? Thread.CurrentThread.CurrentCulture : CultureInfo.CurrentCulture;
                }
                _culture0 = info;
                return _culture0;
            }
        }

        /// <summary>
        /// Mirrors the getter's length test, so only a stored name of two or more characters is
        /// serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCulture()
        {
            Object obj = this.ViewState[CultureID];
            return obj is String && ((String)obj).Length > 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCulture()
        {
            // Goes through the setter. At design time the key is removed, and at run time an empty
            // name is stored; either way the getter then yields null.
            this.Culture = null;
        }

        #endregion Culture

        internal bool monthFirst = true;

        #region Focus

        ///<summary>
        ///Sets input focus on the Web control.
        ///</summary>
        public override void Focus()
        {
            // Only records the request in setFocus; the base Focus is not called.
            this.setFocus = true;
        }

        #endregion Focus

        #endregion public
        #endregion Properties

        #region Methods

        #region protected

        #region abstract implementation

        /// <summary>
        /// Supplies the calendar-specific RunBot that the lazily built inner objects and several
        /// properties are bound to.
        /// </summary>
        protected override RunBot CreateRunBot()
        {
            return new CalendarRunBot(this);
        }

        protected override RendererBase CreateRenderer()
        {
            // Supplies the calendar-specific renderer.
            return new CalendarRenderer();
        }

        /// <summary>
        /// Saves any additional state that was modified after the TrackViewState method was invoked.
        /// </summary>
        /// <returns>Returns the server control's current view state. If there is no view state associated with the server control, this method returns null.</returns>
        protected override object SaveAdditionalViewState()
        {
            // Packs the state of the two navigation buttons and the postback flags into a fixed
            // three-slot array: 0 next, 1 previous, 2 flags. Only objects already created
            // contribute, and a slot stays null when its object returns no state. If all three
            // slots are null, the method returns null so no empty array is saved. The slot order
            // must match LoadAdditionalViewState.
            bool saved = false;
            object[] additional = new object[3];

            // Save the NextMonthButton properties
            if (null != _next)
            {
                if (null != (additional[0] = ((IStateManager)_next).SaveViewState()))
                    saved = true;
            }
            // Save the PreviousMonthButton properties
            if (null != _prev)
            {
                if (null != (additional[1] = ((IStateManager)_prev).SaveViewState()))
                    saved = true;
            }
            // Save the AutoPostBackFlags properties
            if (null != _autoPostBackFlags)
            {
                if (null != (additional[2] = ((IStateManager)_autoPostBackFlags).SaveViewState()))
                    saved = true;
            }

            return saved ? additional : null;
        }

        /// <summary>
        /// Restores the previously saved state of the view.
        /// </summary>
        /// <param name="savedState">An <b>Object</b> that represents the control state to be restored.</param>
        protected override void LoadAdditionalViewState(object savedState)
        {
            // Ignores anything that isn't an object array of at least three entries. Non-null
            // slots are applied through the property getters, which create the objects if needed.
            object[] state = savedState as object[];

            if (null == state || state.Length < 3)
                return;

            // Load the NextMonthButton properties
            if (null != state[0])
                ((IStateManager)this.NextMonthButton).LoadViewState(state[0]);

            // Load the PreviousMonthButton properties
            if (null != state[1])
                ((IStateManager)this.PreviousMonthButton).LoadViewState(state[1]);

            // Load the AutoPostBackFlags properties
            if (null != state[2])
                ((IStateManager)this.AutoPostBackFlags).LoadViewState(state[2]);
        }

        protected override void TrackViewState()
        {
            // After the base starts tracking, the three child objects are created through their
            // getters and told to track. Later changes to them are then recorded and saved by
            // SaveAdditionalViewState.
            base.TrackViewState();

            ((IStateManager)this.NextMonthButton).TrackViewState();
            ((IStateManager)this.PreviousMonthButton).TrackViewState();
            ((IStateManager)this.AutoPostBackFlags).TrackViewState();
        }

        protected override void LoadViewState(object savedState)
        {
            // The base restore runs first so the RunBot value under CustomDaysID is available.
            // CustomDays is then rebuilt from it, with an empty string when nothing is stored.
            base.LoadViewState(savedState);
            this.CustomDays.SetValue(this.RunBot.GetValue(CustomDaysID, String.Empty));
        }

        #endregion abstract implementation

        #region Event

        /// <summary>
        /// Occurs when another date is selected.	
        /// </summary>
        [LocalizedDescription("LD_WebMonthCalendar_E_SelectedDateChanged")]
        public event CalendarSelectedDateChangedEventHandler SelectedDateChanged
        {
            add
            {
                // Handlers live in the inherited Events list under the string key rather than in a
                // delegate field.
                this.Events.AddHandler(ServerEvent_SelectedDateChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(ServerEvent_SelectedDateChanged, value);
            }
        }

        /// <summary>
        /// Occurs when another month is displayed.
        /// </summary>
        [LocalizedDescription("LD_WebMonthCalendar_E_VisibleMonthChanged")]
        public event CalendarVisibleMonthChangedEventHandler VisibleMonthChanged
        {
            add
            {
                this.Events.AddHandler(ServerEvent_VisibleMonthChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(ServerEvent_VisibleMonthChanged, value);
            }
        }
        /// <summary>
        /// Raises the <seealso cref="SelectedDateChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CalendarSelectedDateChangedEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnSelectedDateChanged(CalendarSelectedDateChangedEventArgs e)
        {
            // Looks up the handler chain by key and invokes it only if one is attached. The
            // as-cast yields null if a delegate of another type were stored under the key.
            CalendarSelectedDateChangedEventHandler handler = this.Events[ServerEvent_SelectedDateChanged] as CalendarSelectedDateChangedEventHandler;
            if (null != handler)
                handler(this, e);
        }

        /// <summary>
        ///Raises the <seealso cref="VisibleMonthChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CalendarVisibleMonthChangedEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnVisibleMonthChanged(CalendarVisibleMonthChangedEventArgs e)
        {
            // Same lookup-and-invoke pattern for the month-change handlers.
            CalendarVisibleMonthChangedEventHandler handler = this.Events[ServerEvent_VisibleMonthChanged] as CalendarVisibleMonthChangedEventHandler;
            if (null != handler)
                handler(this, e);
        }

        #endregion Event
        #endregion Protected
        #endregion Methods

        #region Implementation
        #region protected

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Registering for control state is what makes the page call SaveControlState and
            // LoadControlState. Without a page, or in design mode, registration is skipped, and
            // the selection and visible month then don't persist across requests.
            if (null != this.Page && !this.DesignMode)
            {
                this.Page.RegisterRequiresControlState(this);
            }
        }
        protected override void LoadControlState(object savedState)
        {

            // Accepts only a two-element array in the order SaveControlState writes it. A slot
            // that isn't a DateTime, such as the null saved for a multi-date selection, leaves its
            // field as it was. The restored date goes only into _selectedDate, not into
            // SelectedDates.
            object[] states = savedState as object[];
            if (null == states || states.Length != 2)
                return;
            if (states[0] is DateTime)
                _selectedDate = (DateTime)states[0];
            if (states[1] is DateTime)
                _visibleMonth = (DateTime)states[1];
        }
        protected override Object SaveControlState()
        {
            object selectedDate = null;
            // With two or more dates selected, slot 0 is null. Otherwise it holds SelectedDate,
            // which may be DateTime.MinValue for no selection, or today when AllowNull is false.
            if (this.SelectedDates.Count >= 2)
                selectedDate = null;
            else
                selectedDate = this.SelectedDate;

            // Slot 1 is the public, unclamped VisibleMonth. With one date selected and no month
            // stored, both slots hold that date, because GetVisibleMonth falls back to the
            // selection.
            object[] states = new object[] { selectedDate, this.VisibleMonth };
            return states;
        }

        #endregion protected

        #endregion Implementation

        #region Internal/Private
        #region Methods

        /// <summary>
        /// True before TrackViewState and at design time. SelectedDate and GetVisibleMonth then
        /// avoid substituting today's date.
        /// </summary>
        internal bool IsDefault
        {
            get
            {
                // It's considered a default value if it's not tracking view state or in design time.
                return !this.IsTrackingViewState || DesignMode;
            }
        }

        internal bool EnabledParents
        {
            get
            {
                // Walks every ancestor and returns false at the first WebControl whose Enabled is
                // false. Ancestors that aren't WebControls are passed over, and the control's own
                // Enabled isn't consulted.
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    WebControl webControl = parent as WebControl;
                    if (null != webControl && !webControl.Enabled)
                        return false;
                }

                return true;
            }
        }

        internal static bool EqualDay(DateTime d1, DateTime d2)
        {
            // Day equality ignoring the time of day: the day number plus EqualMonth's month and
            // year check.
            return d1.Day == d2.Day && EqualMonth(d1, d2);
        }

        internal static bool EqualMonth(DateTime d1, DateTime d2)
        {
            // Same month of the same year. Day and time are ignored, so the 1st and the 31st of
            // one month match.
            return d1.Month == d2.Month && d1.Year == d2.Year;
        }

        // Comparison by Day. The smaller when the year is lesser or the month is lesser or the day is lesser
        internal static int CompareDay(DateTime d1, DateTime d2)
        {
            // Returns -1, 0 or 1 and ignores the time of day. Two values on the same day at 01:00
            // and 23:00 compare as 0, and any value in an earlier year returns -1 whatever its
            // month.
            if (d1.Year > d2.Year)
            {
                return 1;
            }
            else if (d1.Year < d2.Year)
            {
                return -1;
            }
            else
            {
                if (d1.Month > d2.Month)
                {
                    return 1;
                }
                else if (d1.Month < d2.Month)
                {
                    return -1;
                }
                else
                {
                    if (d1.Day > d2.Day)
                    {
                        return 1;
                    }
                    else if (d1.Day < d2.Day)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        #endregion Methods
        #endregion Internal/Private
    }
}
