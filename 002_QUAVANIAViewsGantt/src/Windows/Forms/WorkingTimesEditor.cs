/*
 * A user control for editing a WorkCalendar: the user selects a day of the week or a date period
 * in the CalendarViewer, then marks it default, working or non-working, or types up to five
 * start/end working-time pairs. The radio-button handlers write to the calendar at once, while
 * typed times are only written when the text-box panel validates. When the viewer's selection
 * changes, or a calendar assigned through the Calendar property raises Changed,
 * UpdateValuesFromCalendar reloads the radio buttons and text boxes. _settingValues is raised
 * during that reload so the handlers ignore changes made by code. _needToValidateWorkingTimes
 * marks typed edits as pending until ValidateWorkingTimes checks and commits them.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Resources;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Globalization;

	/// <summary>
	/// Displays a control that allows to edit the working and non-working periods in a <c>WorkCalendar</c>
	/// </summary>
	[ToolboxItem(false)]
	[Description("Displays a control that allows to edit the working and non-working periods in a WorkCalendar")]
	public class WorkingTimesEditor : UserControl
	{
		/// <summary>
		/// Loaded once for the type. ValidateWorkingTimes maps each InvalidateType to one of
		/// Message1–Message6 under Title1. AtLeastOneWorkingDayMessage uses Message7 under Title2.
		/// </summary>
		private static readonly string errorBoxTitle1 = GanttResourceManager.GetString("WorkingTimesEditor.Title1");
		private static readonly string errorBoxTitle2 = GanttResourceManager.GetString("WorkingTimesEditor.Title2");
		private static readonly string validateMessage1 = GanttResourceManager.GetString("WorkingTimesEditor.Message1");
		private static readonly string validateMessage2 = GanttResourceManager.GetString("WorkingTimesEditor.Message2");
		private static readonly string validateMessage3 = GanttResourceManager.GetString("WorkingTimesEditor.Message3");
		private static readonly string validateMessage4 = GanttResourceManager.GetString("WorkingTimesEditor.Message4");
		private static readonly string validateMessage5 = GanttResourceManager.GetString("WorkingTimesEditor.Message5");
		private static readonly string validateMessage6 = GanttResourceManager.GetString("WorkingTimesEditor.Message6");
		private static readonly string validateMessage7 = GanttResourceManager.GetString("WorkingTimesEditor.Message7");

		private CalendarViewer calendar;

		private HelpProvider helpProvider;

		private System.Windows.Forms.Label editedWHLabel;
		private System.Windows.Forms.Label editSinglelabel;
		private System.Windows.Forms.Label editweekslabel;
		private System.Windows.Forms.Label fromLabel;
		private System.Windows.Forms.Label headLabel;
		private System.Windows.Forms.Label legendLabel;
		private System.Windows.Forms.Label nonWorkingLabel;
		private System.Windows.Forms.Label onthiscalendarlabel;
		private System.Windows.Forms.Label selectDatesLabel;
		private System.Windows.Forms.Label setSelectedToLabel;
		private System.Windows.Forms.Label toLabel;
		private System.Windows.Forms.Label workingLabel;
		private System.Windows.Forms.Panel editedWHpanel;
		private System.Windows.Forms.Panel line;
		private System.Windows.Forms.Panel legendPanel;
		private System.Windows.Forms.Panel nonWorkingPanel;
		private System.Windows.Forms.Panel singleEditPanel;
		private System.Windows.Forms.Panel weekeditPanel;
		private System.Windows.Forms.Panel workingPanel;
		private System.Windows.Forms.Panel workingTimesPanel;
		private System.Windows.Forms.RadioButton rbDefault;
		private System.Windows.Forms.RadioButton rbNonWorking;
		private System.Windows.Forms.RadioButton rbWorking;
		/// <summary>
		/// End-time boxes; row i pairs with wts[i]. The constructor fills the array after
		/// InitializeComponent has created the boxes.
		/// </summary>
		private System.Windows.Forms.TextBox[] wte;
		private System.Windows.Forms.TextBox wte1;
		private System.Windows.Forms.TextBox wte2;
		private System.Windows.Forms.TextBox wte3;
		private System.Windows.Forms.TextBox wte4;
		private System.Windows.Forms.TextBox wte5;
		private System.Windows.Forms.TextBox[] wts;
		private System.Windows.Forms.TextBox wts1;
		private System.Windows.Forms.TextBox wts2;
		private System.Windows.Forms.TextBox wts3;
		private System.Windows.Forms.TextBox wts4;
		private System.Windows.Forms.TextBox wts5;

		/// <summary>
		/// Set when the user edits any time box. It is cleared only after a successful commit in
		/// ValidateWorkingTimes or when the Calendar property switches calendars.
		/// </summary>
		private bool _needToValidateWorkingTimes;
		/// <summary>
		/// True while code fills the radio buttons and text boxes, so their change handlers do not
		/// write to the calendar or mark edits as pending.
		/// </summary>
		private bool _settingValues;

		private Container components;
		/// <summary>
		/// Initial calendar, attached to the viewer in InitializeComponent; the Calendar property
		/// replaces it.
		/// </summary>
		private WorkCalendar workCalendar1;

		/// <summary>
		/// Kinds of failure reported by AreWorkingTimesValid; each one selects a warning message in
		/// ValidateWorkingTimes.
		/// </summary>
		private enum InvalidateType
		{
			MustHaveStart,
			MustHaveEnd,
			TextNotAnHour,
			EndBeforeStart,
			SectionBeforePrevious,
			AtLeastOne
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public WorkingTimesEditor()
		{
			//Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			Name = String.Empty;

			// This must come after InitializeComponent, or the arrays would hold nulls.
			wts = new TextBox[] { wts1, wts2, wts3, wts4, wts5 };
			wte = new TextBox[] { wte1, wte2, wte3, wte4, wte5 };

			// copy the help string to all the working times text boxes
			ResourceManager rm = new ResourceManager(typeof (WorkingTimesEditor));
			// In the designer, only wts1 among the time boxes gets a help string, so it is copied
			// to every start and end box and to both column labels.
			String helpString = helpProvider.GetHelpString(wts1);
			for (int i = 0; i < wts.Length; i++)
			{
				wts[i].TextChanged += new EventHandler(TimeTextChanged);
				wte[i].TextChanged += new EventHandler(TimeTextChanged);
				helpProvider.SetHelpString(wts[i], helpString);
				helpProvider.SetHelpString(wte[i], helpString);
			}

			helpProvider.SetHelpString(fromLabel, helpString);
			helpProvider.SetHelpString(toLabel, helpString);

			helpProvider.SetHelpString(selectDatesLabel, helpProvider.GetHelpString(calendar));

			UpdateValuesFromCalendar();
		}

		/// <summary>
		/// Checks the rows top to bottom and stops at the first error, returning the offending box
		/// and the kind of error. Empty rows are skipped. A filled row needs both times, neither
		/// above 24 hours, an end after its start, and a start after the previous filled row's end.
		/// Example: rows 08–12 and 12–17 fail with SectionBeforePrevious on the second start,
		/// because 12:00 &lt;= lastEnd 12:00. An end of "0" counts as 24:00, so 22–0 passes.
		/// </summary>
		private bool AreWorkingTimesValid(out TextBox nonvalid, out InvalidateType error)
		{
			nonvalid = null;
			error = InvalidateType.AtLeastOne;
			TimeSpan lastEnd = TimeSpan.Zero;

			bool atLeastOne = false;

			for (int i = 0; i < wts.Length; i++)
			{
				TimeSpan start = TimeSpan.Zero;
				TimeSpan end = TimeSpan.Zero;
				bool hasstart = false;
				bool hasend = false;

				// check start text for syntax errors
				try
				{
					if (wts[i].Text.Length != 0)
					{
						start = ParseTime(wts[i].Text, false);
						hasstart = true;
					}
				}
				catch (Exception)
				{
					error = InvalidateType.TextNotAnHour;
					nonvalid = wts[i];
					return false;
				}

				// check end text for syntax errors
				try
				{
					if (wte[i].Text.Length != 0)
					{
						end = ParseTime(wte[i].Text, true);
						hasend = true;
					}
				}
				catch (Exception)
				{
					error = InvalidateType.TextNotAnHour;
					nonvalid = wte[i];
					return false;
				}

				// A row with neither time is ignored and does not update lastEnd.
				if (hasstart || hasend)
				{
					if (hasstart && !hasend)
					{
						error = InvalidateType.MustHaveEnd;
						nonvalid = wte[i];
						return false;
					}
					else if (!hasstart && hasend)
					{
						error = InvalidateType.MustHaveStart;
						nonvalid = wts[i];
						return false;
					}

					// check hours and order
					if (start > TimeSpan.FromHours(24) || end > TimeSpan.FromHours(24))
					{
						error = InvalidateType.TextNotAnHour;
						nonvalid = start > TimeSpan.FromHours(24) ? wts[i] : wte[i];
						return false;
					}
					else if (i != 0 && start <= lastEnd)
					{
						error = InvalidateType.SectionBeforePrevious;
						nonvalid = wts[i];
						return false;
					}
					else if (end <= start)
					{
						error = InvalidateType.EndBeforeStart;
						nonvalid = wte[i];
						return false;
					}
					else
					{
						atLeastOne = true;
						lastEnd = end;
					}
				}
			}

			//at least register one working period
			if (!atLeastOne)
			{
				error = InvalidateType.AtLeastOne;
				nonvalid = wts[0];
			}

			return atLeastOne;
		}
        private void AtLeastOneWorkingDayMessage()
        {
            MessageBox.Show(this, validateMessage7, errorBoxTitle2,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

		private void CalendarChanged(object sender, EventArgs e)
		{
			UpdateValuesFromCalendar();
		}

		private void CalendarSelectionChanged(object sender, EventArgs e)
		{
			UpdateValuesFromCalendar();
		}

		/// <summary>
		/// Decides whether some working day would remain if dow were reset to its default. It
		/// returns true at once if another weekday is working in this calendar. Otherwise it
		/// answers with what dow would become after the reset: the base calendar's value for dow,
		/// or, for a base calendar, Monday to Friday only. Example: in a base calendar where only
		/// Tuesday works, resetting Tuesday returns true.
		/// </summary>
		private bool CheckAtLeastOneAfterReset(DayOfWeek dow)
		{
			WorkCalendar cal = calendar.Calendar;
			for (int i = 0; i < 7; i++)
			{
				DayOfWeek d = (DayOfWeek) i;
				if (d != dow && cal.IsWorkingDay(d))
					return true;
			}
			if (!cal.IsBaseCalendar)
			{
				return cal.BaseCalendar.IsWorkingDay(dow);
			}
			else
			{
				return (dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday);
			}
		}

		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so only the newly checked state acts. A
		/// weekday reset is guarded by CheckAtLeastOneAfterReset; a period reset is not.
		/// </summary>
		private void DefaultCheckBoxChanged(object sender, EventArgs e)
		{
			if (!_settingValues && rbDefault.Checked)
			{
				if (calendar.SelectionType == SelectionType.DayOfWeek)
				{
					if (CheckAtLeastOneAfterReset(calendar.SelectedDayOfWeek))
						Calendar.ResetToDefault(calendar.SelectedDayOfWeek);
					else
						AtLeastOneWorkingDayMessage();
				}
				else if (calendar.SelectionType == SelectionType.Period)
				{
					DateTime fromdate;
					DateTime todate;
					calendar.GetSelectedPeriod(out fromdate, out todate);
					Calendar.ResetToDefault(fromdate, todate);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Call only after AreWorkingTimesValid has passed, because ParseTime throws on empty or
		/// malformed text. Empty rows are dropped, so rows 1 and 3 filled give a two-element array.
		/// </summary>
		private WorkingTime[] GetWorkingTimesFromText()
		{
			ArrayList wt = new ArrayList(wts.Length);
			for (int i = 0; i < wts.Length; i++)
			{
				if (wts[i].Text.Length != 0 || wte[i].Text.Length != 0)
					wt.Add(new WorkingTime(ParseTime(wts[i].Text, false), ParseTime(wte[i].Text, true)));
			}
			return (WorkingTime[]) wt.ToArray(typeof (WorkingTime));
		}

		private void InitializeComponent()
		{
			/******
			 * NOTE: The component editor will be able to correctly edit the code in this function
			 *****/
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingTimesEditor));
			this.workCalendar1 = new QUAVANIA.Views.Gantt.WorkCalendar();
			this.calendar = new QUAVANIA.Views.Gantt.Windows.Forms.CalendarViewer();
			this.selectDatesLabel = new System.Windows.Forms.Label();
			this.rbDefault = new System.Windows.Forms.RadioButton();
			this.rbNonWorking = new System.Windows.Forms.RadioButton();
			this.rbWorking = new System.Windows.Forms.RadioButton();
			this.wts1 = new System.Windows.Forms.TextBox();
			this.wte1 = new System.Windows.Forms.TextBox();
			this.wte2 = new System.Windows.Forms.TextBox();
			this.wts2 = new System.Windows.Forms.TextBox();
			this.wte3 = new System.Windows.Forms.TextBox();
			this.wts3 = new System.Windows.Forms.TextBox();
			this.wte4 = new System.Windows.Forms.TextBox();
			this.wts4 = new System.Windows.Forms.TextBox();
			this.wte5 = new System.Windows.Forms.TextBox();
			this.wts5 = new System.Windows.Forms.TextBox();
			this.fromLabel = new System.Windows.Forms.Label();
			this.toLabel = new System.Windows.Forms.Label();
			this.headLabel = new System.Windows.Forms.Label();
			this.line = new System.Windows.Forms.Panel();
			this.setSelectedToLabel = new System.Windows.Forms.Label();
			this.legendLabel = new System.Windows.Forms.Label();
			this.legendPanel = new System.Windows.Forms.Panel();
			this.editSinglelabel = new System.Windows.Forms.Label();
			this.editweekslabel = new System.Windows.Forms.Label();
			this.onthiscalendarlabel = new System.Windows.Forms.Label();
			this.singleEditPanel = new System.Windows.Forms.Panel();
			this.editedWHLabel = new System.Windows.Forms.Label();
			this.editedWHpanel = new System.Windows.Forms.Panel();
			this.nonWorkingPanel = new System.Windows.Forms.Panel();
			this.nonWorkingLabel = new System.Windows.Forms.Label();
			this.workingPanel = new System.Windows.Forms.Panel();
			this.workingLabel = new System.Windows.Forms.Label();
			this.weekeditPanel = new System.Windows.Forms.Panel();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.workingTimesPanel = new System.Windows.Forms.Panel();
			this.workCalendar1.BeginInit();
			this.legendPanel.SuspendLayout();
			this.workingTimesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// workCalendar1
			// 
			this.workCalendar1.BaseCalendar = null;
			this.workCalendar1.CalendarName = "";
			// 
			// calendar
			// 
			this.calendar.Calendar = this.workCalendar1;
			resources.ApplyResources(this.calendar, "calendar");
			this.helpProvider.SetHelpString(this.calendar, resources.GetString("calendar.HelpString"));
			this.calendar.Name = "calendar";
			this.helpProvider.SetShowHelp(this.calendar, ((bool)(resources.GetObject("calendar.ShowHelp"))));
			this.calendar.SelectionChanged += new System.EventHandler(this.CalendarSelectionChanged);
			// 
			// selectDatesLabel
			// 
			this.selectDatesLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.selectDatesLabel, "selectDatesLabel");
			this.selectDatesLabel.Name = "selectDatesLabel";
			this.helpProvider.SetShowHelp(this.selectDatesLabel, ((bool)(resources.GetObject("selectDatesLabel.ShowHelp"))));
			// 
			// rbDefault
			// 
			this.rbDefault.BackColor = System.Drawing.Color.Transparent;
			this.helpProvider.SetHelpString(this.rbDefault, resources.GetString("rbDefault.HelpString"));
			resources.ApplyResources(this.rbDefault, "rbDefault");
			this.rbDefault.Name = "rbDefault";
			this.helpProvider.SetShowHelp(this.rbDefault, ((bool)(resources.GetObject("rbDefault.ShowHelp"))));
			this.rbDefault.TabStop = true;
			this.rbDefault.UseVisualStyleBackColor = false;
			this.rbDefault.CheckedChanged += new System.EventHandler(this.DefaultCheckBoxChanged);
			// 
			// rbNonWorking
			// 
			this.rbNonWorking.BackColor = System.Drawing.Color.Transparent;
			this.helpProvider.SetHelpString(this.rbNonWorking, resources.GetString("rbNonWorking.HelpString"));
			resources.ApplyResources(this.rbNonWorking, "rbNonWorking");
			this.rbNonWorking.Name = "rbNonWorking";
			this.helpProvider.SetShowHelp(this.rbNonWorking, ((bool)(resources.GetObject("rbNonWorking.ShowHelp"))));
			this.rbNonWorking.TabStop = true;
			this.rbNonWorking.UseVisualStyleBackColor = false;
			this.rbNonWorking.CheckedChanged += new System.EventHandler(this.NonWorkingCheckBoxChanged);
			// 
			// rbWorking
			// 
			this.rbWorking.BackColor = System.Drawing.Color.Transparent;
			this.helpProvider.SetHelpString(this.rbWorking, resources.GetString("rbWorking.HelpString"));
			resources.ApplyResources(this.rbWorking, "rbWorking");
			this.rbWorking.Name = "rbWorking";
			this.helpProvider.SetShowHelp(this.rbWorking, ((bool)(resources.GetObject("rbWorking.ShowHelp"))));
			this.rbWorking.TabStop = true;
			this.rbWorking.UseVisualStyleBackColor = false;
			this.rbWorking.CheckedChanged += new System.EventHandler(this.WorkingCheckBoxChanged);
			// 
			// wts1
			// 
			this.wts1.CausesValidation = false;
			this.helpProvider.SetHelpString(this.wts1, resources.GetString("wts1.HelpString"));
			resources.ApplyResources(this.wts1, "wts1");
			this.wts1.Name = "wts1";
			this.helpProvider.SetShowHelp(this.wts1, ((bool)(resources.GetObject("wts1.ShowHelp"))));
			// 
			// wte1
			// 
			this.wte1.CausesValidation = false;
			resources.ApplyResources(this.wte1, "wte1");
			this.wte1.Name = "wte1";
			this.helpProvider.SetShowHelp(this.wte1, ((bool)(resources.GetObject("wte1.ShowHelp"))));
			// 
			// wte2
			// 
			this.wte2.CausesValidation = false;
			resources.ApplyResources(this.wte2, "wte2");
			this.wte2.Name = "wte2";
			this.helpProvider.SetShowHelp(this.wte2, ((bool)(resources.GetObject("wte2.ShowHelp"))));
			// 
			// wts2
			// 
			this.wts2.CausesValidation = false;
			resources.ApplyResources(this.wts2, "wts2");
			this.wts2.Name = "wts2";
			this.helpProvider.SetShowHelp(this.wts2, ((bool)(resources.GetObject("wts2.ShowHelp"))));
			// 
			// wte3
			// 
			this.wte3.CausesValidation = false;
			resources.ApplyResources(this.wte3, "wte3");
			this.wte3.Name = "wte3";
			this.helpProvider.SetShowHelp(this.wte3, ((bool)(resources.GetObject("wte3.ShowHelp"))));
			// 
			// wts3
			// 
			this.wts3.CausesValidation = false;
			resources.ApplyResources(this.wts3, "wts3");
			this.wts3.Name = "wts3";
			this.helpProvider.SetShowHelp(this.wts3, ((bool)(resources.GetObject("wts3.ShowHelp"))));
			// 
			// wte4
			// 
			this.wte4.CausesValidation = false;
			resources.ApplyResources(this.wte4, "wte4");
			this.wte4.Name = "wte4";
			this.helpProvider.SetShowHelp(this.wte4, ((bool)(resources.GetObject("wte4.ShowHelp"))));
			// 
			// wts4
			// 
			this.wts4.CausesValidation = false;
			resources.ApplyResources(this.wts4, "wts4");
			this.wts4.Name = "wts4";
			this.helpProvider.SetShowHelp(this.wts4, ((bool)(resources.GetObject("wts4.ShowHelp"))));
			// 
			// wte5
			// 
			this.wte5.CausesValidation = false;
			resources.ApplyResources(this.wte5, "wte5");
			this.wte5.Name = "wte5";
			this.helpProvider.SetShowHelp(this.wte5, ((bool)(resources.GetObject("wte5.ShowHelp"))));
			// 
			// wts5
			// 
			this.wts5.CausesValidation = false;
			resources.ApplyResources(this.wts5, "wts5");
			this.wts5.Name = "wts5";
			this.helpProvider.SetShowHelp(this.wts5, ((bool)(resources.GetObject("wts5.ShowHelp"))));
			// 
			// fromLabel
			// 
			this.fromLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.fromLabel, "fromLabel");
			this.fromLabel.Name = "fromLabel";
			this.helpProvider.SetShowHelp(this.fromLabel, ((bool)(resources.GetObject("fromLabel.ShowHelp"))));
			// 
			// toLabel
			// 
			this.toLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.toLabel, "toLabel");
			this.toLabel.Name = "toLabel";
			this.helpProvider.SetShowHelp(this.toLabel, ((bool)(resources.GetObject("toLabel.ShowHelp"))));
			// 
			// headLabel
			// 
			this.headLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.headLabel, "headLabel");
			this.headLabel.Name = "headLabel";
			this.helpProvider.SetShowHelp(this.headLabel, ((bool)(resources.GetObject("headLabel.ShowHelp"))));
			// 
			// line
			// 
			this.line.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.line, "line");
			this.line.Name = "line";
			this.helpProvider.SetShowHelp(this.line, ((bool)(resources.GetObject("line.ShowHelp"))));
			// 
			// setSelectedToLabel
			// 
			this.setSelectedToLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.setSelectedToLabel, "setSelectedToLabel");
			this.setSelectedToLabel.Name = "setSelectedToLabel";
			this.helpProvider.SetShowHelp(this.setSelectedToLabel, ((bool)(resources.GetObject("setSelectedToLabel.ShowHelp"))));
			this.setSelectedToLabel.UseMnemonic = false;
			// 
			// legendLabel
			// 
			this.legendLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.legendLabel, "legendLabel");
			this.legendLabel.Name = "legendLabel";
			this.helpProvider.SetShowHelp(this.legendLabel, ((bool)(resources.GetObject("legendLabel.ShowHelp"))));
			this.legendLabel.UseMnemonic = false;
			// 
			// legendPanel
			// 
			this.legendPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.legendPanel.Controls.Add(this.editSinglelabel);
			this.legendPanel.Controls.Add(this.editweekslabel);
			this.legendPanel.Controls.Add(this.onthiscalendarlabel);
			this.legendPanel.Controls.Add(this.singleEditPanel);
			this.legendPanel.Controls.Add(this.editedWHLabel);
			this.legendPanel.Controls.Add(this.editedWHpanel);
			this.legendPanel.Controls.Add(this.nonWorkingPanel);
			this.legendPanel.Controls.Add(this.nonWorkingLabel);
			this.legendPanel.Controls.Add(this.workingPanel);
			this.legendPanel.Controls.Add(this.workingLabel);
			this.legendPanel.Controls.Add(this.weekeditPanel);
			resources.ApplyResources(this.legendPanel, "legendPanel");
			this.legendPanel.Name = "legendPanel";
			this.helpProvider.SetShowHelp(this.legendPanel, ((bool)(resources.GetObject("legendPanel.ShowHelp"))));
			// 
			// editSinglelabel
			// 
			this.editSinglelabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.editSinglelabel, "editSinglelabel");
			this.editSinglelabel.Name = "editSinglelabel";
			this.helpProvider.SetShowHelp(this.editSinglelabel, ((bool)(resources.GetObject("editSinglelabel.ShowHelp"))));
			// 
			// editweekslabel
			// 
			this.editweekslabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.editweekslabel, "editweekslabel");
			this.editweekslabel.Name = "editweekslabel";
			this.helpProvider.SetShowHelp(this.editweekslabel, ((bool)(resources.GetObject("editweekslabel.ShowHelp"))));
			// 
			// onthiscalendarlabel
			// 
			this.onthiscalendarlabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.onthiscalendarlabel, "onthiscalendarlabel");
			this.onthiscalendarlabel.Name = "onthiscalendarlabel";
			this.helpProvider.SetShowHelp(this.onthiscalendarlabel, ((bool)(resources.GetObject("onthiscalendarlabel.ShowHelp"))));
			// 
			// singleEditPanel
			// 
			this.singleEditPanel.BackColor = System.Drawing.SystemColors.Window;
			this.singleEditPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider.SetHelpString(this.singleEditPanel, resources.GetString("singleEditPanel.HelpString"));
			resources.ApplyResources(this.singleEditPanel, "singleEditPanel");
			this.singleEditPanel.Name = "singleEditPanel";
			this.helpProvider.SetShowHelp(this.singleEditPanel, ((bool)(resources.GetObject("singleEditPanel.ShowHelp"))));
			this.singleEditPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.panel9_Paint);
			// 
			// editedWHLabel
			// 
			this.editedWHLabel.BackColor = System.Drawing.Color.Transparent;
			this.helpProvider.SetHelpString(this.editedWHLabel, resources.GetString("editedWHLabel.HelpString"));
			resources.ApplyResources(this.editedWHLabel, "editedWHLabel");
			this.editedWHLabel.Name = "editedWHLabel";
			this.helpProvider.SetShowHelp(this.editedWHLabel, ((bool)(resources.GetObject("editedWHLabel.ShowHelp"))));
			// 
			// editedWHpanel
			// 
			this.editedWHpanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.editedWHpanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider.SetHelpString(this.editedWHpanel, resources.GetString("editedWHpanel.HelpString"));
			resources.ApplyResources(this.editedWHpanel, "editedWHpanel");
			this.editedWHpanel.Name = "editedWHpanel";
			this.helpProvider.SetShowHelp(this.editedWHpanel, ((bool)(resources.GetObject("editedWHpanel.ShowHelp"))));
			this.editedWHpanel.Paint += new System.Windows.Forms.PaintEventHandler(this.panel7_Paint);
			// 
			// nonWorkingPanel
			// 
			this.nonWorkingPanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.nonWorkingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider.SetHelpString(this.nonWorkingPanel, resources.GetString("nonWorkingPanel.HelpString"));
			resources.ApplyResources(this.nonWorkingPanel, "nonWorkingPanel");
			this.nonWorkingPanel.Name = "nonWorkingPanel";
			this.helpProvider.SetShowHelp(this.nonWorkingPanel, ((bool)(resources.GetObject("nonWorkingPanel.ShowHelp"))));
			// 
			// nonWorkingLabel
			// 
			this.nonWorkingLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.nonWorkingLabel, "nonWorkingLabel");
			this.nonWorkingLabel.Name = "nonWorkingLabel";
			this.helpProvider.SetShowHelp(this.nonWorkingLabel, ((bool)(resources.GetObject("nonWorkingLabel.ShowHelp"))));
			// 
			// workingPanel
			// 
			this.workingPanel.BackColor = System.Drawing.SystemColors.Window;
			this.workingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider.SetHelpString(this.workingPanel, resources.GetString("workingPanel.HelpString"));
			resources.ApplyResources(this.workingPanel, "workingPanel");
			this.workingPanel.Name = "workingPanel";
			this.helpProvider.SetShowHelp(this.workingPanel, ((bool)(resources.GetObject("workingPanel.ShowHelp"))));
			// 
			// workingLabel
			// 
			this.workingLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.workingLabel, "workingLabel");
			this.workingLabel.Name = "workingLabel";
			this.helpProvider.SetShowHelp(this.workingLabel, ((bool)(resources.GetObject("workingLabel.ShowHelp"))));
			// 
			// weekeditPanel
			// 
			this.weekeditPanel.BackColor = System.Drawing.SystemColors.Control;
			this.weekeditPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider.SetHelpString(this.weekeditPanel, resources.GetString("weekeditPanel.HelpString"));
			resources.ApplyResources(this.weekeditPanel, "weekeditPanel");
			this.weekeditPanel.Name = "weekeditPanel";
			this.helpProvider.SetShowHelp(this.weekeditPanel, ((bool)(resources.GetObject("weekeditPanel.ShowHelp"))));
			this.weekeditPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.panel8_Paint);
			// 
			// workingTimesPanel
			// 
			this.workingTimesPanel.Controls.Add(this.wte2);
			this.workingTimesPanel.Controls.Add(this.wte3);
			this.workingTimesPanel.Controls.Add(this.wte4);
			this.workingTimesPanel.Controls.Add(this.wte1);
			this.workingTimesPanel.Controls.Add(this.wts1);
			this.workingTimesPanel.Controls.Add(this.wts2);
			this.workingTimesPanel.Controls.Add(this.wts3);
			this.workingTimesPanel.Controls.Add(this.wts4);
			this.workingTimesPanel.Controls.Add(this.wts5);
			this.workingTimesPanel.Controls.Add(this.wte5);
			resources.ApplyResources(this.workingTimesPanel, "workingTimesPanel");
			this.workingTimesPanel.Name = "workingTimesPanel";
			this.helpProvider.SetShowHelp(this.workingTimesPanel, ((bool)(resources.GetObject("workingTimesPanel.ShowHelp"))));
			this.workingTimesPanel.Validating += new System.ComponentModel.CancelEventHandler(this.WorkingTimesPanelValidating);
			// 
			// WorkingTimesEditor
			// 
			this.Controls.Add(this.legendLabel);
			this.Controls.Add(this.setSelectedToLabel);
			this.Controls.Add(this.line);
			this.Controls.Add(this.headLabel);
			this.Controls.Add(this.toLabel);
			this.Controls.Add(this.fromLabel);
			this.Controls.Add(this.rbWorking);
			this.Controls.Add(this.rbNonWorking);
			this.Controls.Add(this.rbDefault);
			this.Controls.Add(this.selectDatesLabel);
			this.Controls.Add(this.calendar);
			this.Controls.Add(this.legendPanel);
			this.Controls.Add(this.workingTimesPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "WorkingTimesEditor";
			this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.Validating += new System.ComponentModel.CancelEventHandler(this.WorkingTimesEditorPanel_Validating);
			this.workCalendar1.EndInit();
			this.legendPanel.ResumeLayout(false);
			this.workingTimesPanel.ResumeLayout(false);
			this.workingTimesPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Before marking a weekday non-working, it looks for another working weekday in this
		/// calendar only, without consulting the base calendar. Periods are set without this check.
		/// </summary>
		private void NonWorkingCheckBoxChanged(object sender, EventArgs e)
		{
			if (!_settingValues && rbNonWorking.Checked)
			{
				if (calendar.SelectionType == SelectionType.DayOfWeek)
				{
					// check that at least one registered day remains (in current calendar or base one)
					bool OK = false;
					for (int i = 0; i < 7; i++)
					{
						DayOfWeek d = (DayOfWeek) i;
						if (d != calendar.SelectedDayOfWeek && calendar.Calendar.IsWorkingDay(d))
						{
							OK = true;
							break;
						}
					}
					if (OK)
						Calendar.SetNonWorking(calendar.SelectedDayOfWeek);
					else
						AtLeastOneWorkingDayMessage();
				}
				else if (calendar.SelectionType == SelectionType.Period)
				{
					DateTime fromdate;
					DateTime todate;
					calendar.GetSelectedPeriod(out fromdate, out todate);
					Calendar.SetNonWorking(fromdate, todate);
				}
			}
		}

		/// <summary>
		/// Draws the hatched swatch in the legend. The brush is disposed after filling.
		/// </summary>
		private void panel7_Paint(object sender, PaintEventArgs e)
		{
			Control c = (Control) sender;
			HatchBrush br = new HatchBrush(HatchStyle.DarkDownwardDiagonal, SystemColors.ControlDark, SystemColors.Window);
			e.Graphics.FillRectangle(br, c.ClientRectangle);
			br.Dispose();
		}

		/// <summary>
		/// Draws the first letter of the current culture's abbreviated day name at index 1 (Monday
		/// in DayOfWeek order), bold and underlined, as the legend sample for weekly edits.
		/// </summary>
		private void panel8_Paint(object sender, PaintEventArgs e)
		{
			Control c = (Control) sender;
			Font f = new Font(c.Font, FontStyle.Bold | FontStyle.Underline);
			string abbrev = DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[1].Substring(0, 1).ToUpper();
			TextRenderer.DrawText(e.Graphics, abbrev, f, c.ClientRectangle, SystemColors.ControlText,
			                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			f.Dispose();
		}

		/// <summary>
		/// Draws a sample day number as the legend for single-date edits.
		/// </summary>
		private void panel9_Paint(object sender, PaintEventArgs e)
		{
			Control c = (Control) sender;
			Font f = new Font(c.Font, FontStyle.Bold | FontStyle.Underline);
			TextRenderer.DrawText(e.Graphics, "31", f, c.ClientRectangle, SystemColors.ControlText,
			                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			f.Dispose();
		}

		/// <summary>
		/// A bare hour gets the culture's separator and "00" appended, so "8" becomes "8:00" when
		/// the separator is ":". For end boxes, a zero result means midnight at the end of the day
		/// and becomes 24 hours. Empty text is passed through and makes TimeSpan.Parse throw.
		/// </summary>
		private static TimeSpan ParseTime(string text, bool end)
		{
			string timeSeparator = DateTimeFormatInfo.CurrentInfo.TimeSeparator;
			if (text.Length != 0 && text.IndexOf(timeSeparator) == -1)
				text += timeSeparator + "00";
			TimeSpan ts = TimeSpan.Parse(text);
			return ts == TimeSpan.Zero && end ? TimeSpan.FromHours(24) : ts;
		}

		/// <summary>
		/// Returns true when the range is a single day, when every day in it has default status, or
		/// when every day shares the first day's working or non-working state. Only these flags are
		/// compared, not the times. The walk includes todate and stops early once both tests have
		/// failed. Example: a default Monday–Sunday week returns true even though it mixes working
		/// and non-working days.
		/// </summary>
		private bool SamePeriod(DateTime fromdate, DateTime todate)
		{
			fromdate = fromdate.Date;
			todate = todate.Date;

			if (fromdate != todate)
			{
				bool isdefault = Calendar.IsDefaultWorkingDay(fromdate);
				bool iswork = Calendar.IsWorkingDay(fromdate);
				bool alsoisworkingday = true;
				DateTime d = fromdate;

				while (d != todate.AddDays(1))
				{
					bool isw = Calendar.IsWorkingDay(d);
					if (isdefault && !Calendar.IsDefaultWorkingDay(d))
						isdefault = false;
					if (alsoisworkingday && isw != iswork)
						alsoisworkingday = false;

					if (!isdefault && !alsoisworkingday)
						break;

					d = d.AddDays(1);
				}

				if (!isdefault)
					return alsoisworkingday;
			}
			return true;
		}

		/// <summary>
		/// Queued through BeginInvoke after the warning is shown. It re-runs validation to find the
		/// bad box, then selects its text and focuses it.
		/// </summary>
		private void SetFocusOnBad(object sender, EventArgs e)
		{
			InvalidateType error;
			TextBox nonvalid;
			if (!AreWorkingTimesValid(out nonvalid, out error))
			{
				nonvalid.SelectAll();
				nonvalid.Focus();
			}
		}

		/// <summary>
		/// The inverse of ParseTime for display: 24 hours shows as "00:00", and a trailing seconds
		/// part equal to the culture separator plus "00" is removed. With ":" as the separator,
		/// 08:30:00 becomes "08:30".
		/// </summary>
		private static string TimeSpanToString(TimeSpan span)
		{
			string timeSeparator = DateTimeFormatInfo.CurrentInfo.TimeSeparator;
			if (span.TotalHours == 24)
				return "00" + timeSeparator + "00";
			string text = span.ToString();
			if (text.EndsWith(timeSeparator + "00"))
				text = text.Substring(0, text.Length - 2 - timeSeparator.Length);
			return text;
		}

		/// <summary>
		/// Edits made by UpdateWorkingTimeTextBoxes are ignored here, because _settingValues is
		/// raised around it.
		/// </summary>
		private void TimeTextChanged(object sender, EventArgs e)
		{
			if (!_settingValues)
				_needToValidateWorkingTimes = true;
		}

		/// <summary>
		/// Chooses how to refresh from the viewer's selection kind; any kind other than day-of-week
		/// or period clears and disables the controls.
		/// </summary>
		private void UpdateValuesFromCalendar()
		{
			if (calendar.SelectionType == SelectionType.DayOfWeek)
			{
				UpdateValuesFromDayOfWeek(calendar.SelectedDayOfWeek);
			}
			else if (calendar.SelectionType == SelectionType.Period)
			{
				DateTime fromdate;
				DateTime todate;
				calendar.GetSelectedPeriod(out fromdate, out todate);
				UpdateValuesFromPeriod(fromdate, todate);
			}
			else
			{
				UpdateValuesFromNoSelection();
			}
		}

		/// <summary>
		/// Checks Default when the day has default status, and otherwise Working or NonWorking from
		/// its current state. Times are shown only for a working day.
		/// </summary>
		private void UpdateValuesFromDayOfWeek(DayOfWeek dow)
		{
			// enable options (if it was disabled by a None selection)
			rbDefault.Enabled = true;
			rbWorking.Enabled = true;
			rbNonWorking.Enabled = true;

			bool iswork = Calendar.IsWorkingDay(dow);

			_settingValues = true;
			try
			{
				bool isdefault = Calendar.IsDefaultWorkingDay(dow);
				rbDefault.Checked = isdefault;
				rbWorking.Checked = !isdefault && iswork;
				rbNonWorking.Checked = !isdefault && !iswork;
				UpdateWorkingTimeTextBoxes(iswork ? Calendar.GetWorkingTimes(dow) : null, iswork);
			}
			finally
			{
				_settingValues = false;
			}
		}

		/// <summary>
		/// With no selection, all three options are unchecked and disabled and every time box is
		/// cleared and disabled.
		/// </summary>
		private void UpdateValuesFromNoSelection()
		{
			_settingValues = true;

			rbDefault.Checked = false;
			rbWorking.Checked = false;
			rbNonWorking.Checked = false;

			rbDefault.Enabled = false;
			rbWorking.Enabled = false;
			rbNonWorking.Enabled = false;

			UpdateWorkingTimeTextBoxes(null, false);

			_settingValues = false;
		}

		// if all the days are working days, and all with the same working times, select the corresponding geometry
		private void UpdateValuesFromPeriod(DateTime fromdate, DateTime todate)
		{
			// enable options (if it was disabled by a None selection)
			rbDefault.Enabled = true;
			rbWorking.Enabled = true;
			rbNonWorking.Enabled = true;

			// only check working times if all the period has the same geometry
			bool hasSameSchedule = SamePeriod(fromdate, todate);
			if (hasSameSchedule)
			{
				DateTime day = fromdate.Date;
				bool iswork = Calendar.IsWorkingDay(day);

				_settingValues = true;
				try
				{
					bool isdefault = Calendar.IsDefaultWorkingDay(day);
					rbDefault.Checked = isdefault;
					rbWorking.Checked = !isdefault && iswork;
					rbNonWorking.Checked = !isdefault && !iswork;

					// select working times from the selection anchor day
					// (needed for partially selected weeks)
					day = calendar.GetSelectionAnchor();
					iswork = Calendar.IsWorkingDay(day);
					UpdateWorkingTimeTextBoxes(iswork ? Calendar.GetWorkingTimes(day) : null, iswork);
				}
				finally
				{
					_settingValues = false;
				}
			}
			else
			{
				_settingValues = true;
				try
				{
					rbDefault.Checked = false;
					rbWorking.Checked = false;
					rbNonWorking.Checked = false;
					UpdateWorkingTimeTextBoxes(null, false);
				}
				finally
				{
					_settingValues = false;
				}
			}
		}

		/// <summary>
		/// Clears every box and enables them only when working is true. It then fills rows in order
		/// from times, which must not be null when working is true. Entries after the fifth are
		/// ignored by the break at index 4.
		/// </summary>
		private void UpdateWorkingTimeTextBoxes(WorkingTime[] times, bool working)
		{
			foreach (TextBox tb in wts)
			{
				tb.Text = "";
				tb.Enabled = working;
			}
			foreach (TextBox tb in wte)
			{
				tb.Text = "";
				tb.Enabled = working;
			}

			if (working)
			{
				int i = 0;
				foreach (WorkingTime wt in times)
				{
					wts[i].Text = TimeSpanToString(wt.StartTime);
					wte[i].Text = TimeSpanToString(wt.EndTime);
					if (i == 4)
						break;
					++i;
				}
			}
		}

		/// <summary>
		/// Does nothing when there is no selection or no pending edit. On invalid input it shows
		/// the matching warning, queues a focus move and returns false, leaving the edit pending so
		/// the next validation retries. On success it writes the parsed times to the selected
		/// weekday or period and clears the pending flag.
		/// </summary>
		private bool ValidateWorkingTimes()
		{
			if (calendar.SelectionType != SelectionType.None && _needToValidateWorkingTimes)
			{
				TextBox nonvalid;
				InvalidateType error;
				if (!AreWorkingTimesValid(out nonvalid, out error))
				{
					string message = "";
					switch (error)
					{
						case InvalidateType.MustHaveStart:
							message = validateMessage2;
							break;
						case InvalidateType.MustHaveEnd:
							message = validateMessage1;
							break;
						case InvalidateType.TextNotAnHour:
							message = validateMessage6;
							break;
						case InvalidateType.EndBeforeStart:
							message = validateMessage4;
							break;
						case InvalidateType.SectionBeforePrevious:
							message = validateMessage5;
							break;
						case InvalidateType.AtLeastOne:
							message = validateMessage3;
                            break;
					}
					MessageBox.Show(this, message, errorBoxTitle1,
					                MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// Focus is moved after the current Validating event has finished.
					BeginInvoke(new EventHandler(this.SetFocusOnBad));
					return false;
				}

				WorkingTime[] times = GetWorkingTimesFromText();
				if (calendar.SelectionType == SelectionType.DayOfWeek)
					Calendar.SetWorkingTimes(calendar.SelectedDayOfWeek, times);
				else if (calendar.SelectionType == SelectionType.Period)
				{
					DateTime fromdate;
					DateTime todate;
					calendar.GetSelectedPeriod(out fromdate, out todate);
					Calendar.SetWorkingTimes(fromdate, todate, times);
				}
				_needToValidateWorkingTimes = false;
			}
			return true;
		}

		/// <summary>
		/// Marks the selection as working by passing null as the times; WorkCalendar decides what
		/// times that gives.
		/// </summary>
		private void WorkingCheckBoxChanged(object sender, EventArgs e)
		{
			if (!_settingValues && rbWorking.Checked)
			{
				if (calendar.SelectionType == SelectionType.DayOfWeek)
				{
					Calendar.SetWorkingTimes(calendar.SelectedDayOfWeek, null);
				}
				else if (calendar.SelectionType == SelectionType.Period)
				{
					DateTime fromdate;
					DateTime todate;
					calendar.GetSelectedPeriod(out fromdate, out todate);
					Calendar.SetWorkingTimes(fromdate, todate, null);
				}
			}
		}

		/// <summary>
		/// Control-level check only: it cancels leaving the editor while pending text is invalid,
		/// but shows no message and writes nothing.
		/// </summary>
		private void WorkingTimesEditorPanel_Validating(object sender, CancelEventArgs e)
		{
			if (_needToValidateWorkingTimes)
			{
				InvalidateType error;
				TextBox nonvalid;
				e.Cancel = !AreWorkingTimesValid(out nonvalid, out error);
			}
		}

		/// <summary>
		/// Leaving the time-box panel runs the full check, warning and commit.
		/// </summary>
		private void WorkingTimesPanelValidating(object sender, CancelEventArgs e)
		{
			e.Cancel = !ValidateWorkingTimes();
		}

		/// <summary>
		/// The <c>WorkCalendar</c> being edited. Changing this property if the editor is visible will result in
		/// unexpected results. Use it once to switch the editor to another <c>WorkCalendar</c> object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public WorkCalendar Calendar
		{
			get { return calendar.Calendar; }
			// Moves the Changed subscription from the old calendar to the new one and drops any
			// pending typed edit, so uncommitted text is never written to the new calendar.
			set
			{
				if (value != calendar.Calendar)
				{
					_needToValidateWorkingTimes = false;
					calendar.Calendar.Changed -= new EventHandler(CalendarChanged);
					calendar.Calendar = value;
					value.Changed += new EventHandler(CalendarChanged);
				}
			}
		}

		/// <summary>
		/// The first visible <c>DateTime</c> in the calendar. Set to <c>DateTime.MinValue</c> for use today's date.
		/// </summary>
		[Category("Appearance")]
		[Description("The first visible date in the calendar")]
		public DateTime FirstVisibleDate
		{
			get { return calendar.FirstVisibleDate; }
			set { calendar.FirstVisibleDate = value; }
		}

	}
}
