/*
 * Implements a page-setup dialog for a Gantt print document, holding the pages-per-band,
 * repeat-table, table-column and date-range settings in private fields. Initialize copies these
 * settings from the document into the fields, clamps the column count, and pushes the fields into
 * the controls. Each control's event handler writes the user's edits back into its field.
 * SetUpDocument copies the fields onto the document. The remaining members decide which form
 * properties the designer serializes.
 */
using System;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Printing
{
	[System.ComponentModel.Designer(
		"QUAVANIA.Views.Windows.Forms.Design.DialogDesigner")]
	[System.ComponentModel.DesignTimeVisible(true)]
	[System.ComponentModel.Description(
		"Displays a dialog box that enables the user to configure the printing " +
		"of a Gantt chart.")]
	public class GanttPageSetupDialog
		: QUAVANIA.Views.Windows.Forms.Printing.DocumentPageSetupDialog
	{
		// These member variables hold the values set within the dialog.  They
		// are used in SetUpDocument to maintain the user selections after the
		// dialog is disposed.
		private int _localColumnsNumber;
		/// <summary>
		/// True when the whole chart time range is printed. In that case the picker handlers stop
		/// recording dates, so the custom first and last dates are kept.
		/// </summary>
		private bool _localDoesUseAllDateRange;
		private DateTime _localFirstDate;
		private DateTime _localLastDate;
		private int _localPagesPerBand;
		private bool _localRepeatTable;
		[
		System.ComponentModel.Category("Data"),
		System.ComponentModel.Browsable(true),
		System.ComponentModel.DefaultValue(null),
		System.ComponentModel.Description("The document to print.")
		]
		public new GanttPrintDocument Document
		{
			// A null Document passes through the cast unchanged. A non-null document of another
			// type makes the cast throw.
			get { return ((GanttPrintDocument)(base.Document)); }
			set { base.Document = value; }
		}

		#region Designer mess

		private GroupBox _dateRangeGroupBox;
		private NumericUpDown _printRangePagePerBoundsNumericUpDown;
		private DateTimePicker _printRangeEndDateTimePicker;
		private Label _printRangeToLabel;
		private Label _printRangeFitToLabel;
		private DateTimePicker _printRangeStartDateTimePicker;
		private Label _printRangeFromLabel;
		private RadioButton _printRangeDatesRadio;
		private RadioButton _printRangeAllRadio;
		private Label _printRangePageWideLabel;
		private GroupBox _tableGroupBox;
		private CheckBox _tableRepeatTableCheckBox;
		private Label _tableColumnLabel;
		private NumericUpDown _tableColumnNumericUpDown;
		private Label _tablePrintLabel;
		private System.ComponentModel.IContainer components;
		private HelpProvider helpProvider;
		private TabPage sheetPage;
		
		public GanttPageSetupDialog()
		{
			InitializeComponent();

			// push OK/Cancel lower right
			Button okButton = (Button)AcceptButton, cancelButton = (Button)CancelButton;
			// Right-aligns both buttons with a 10-pixel gap between them. With a client width of
			// 400 and buttons 75 wide, OK lands at x=230 and ends at 305, and Cancel lands at
			// x=315.
			int leftMargin = 10,
				bottomMargin = 10;
			okButton.Location =
				new System.Drawing.Point(ClientSize.Width - okButton.Width - cancelButton.Width - leftMargin - 10, ClientSize.Height - bottomMargin - okButton.Height);
			cancelButton.Location =
				new System.Drawing.Point(ClientSize.Width - cancelButton.Width - leftMargin, ClientSize.Height - bottomMargin - cancelButton.Height);

			CanSpecifyPageOrder = true;

			Name = string.Empty;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void TableRepeatTableCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_localRepeatTable = _tableRepeatTableCheckBox.Checked;
		}

		private void TableColumnNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			// Wired to both ValueChanged and TextChanged, and reads the control's Value.
			// Convert.ToInt32 rounds the decimal to a whole column count.
			_localColumnsNumber = Convert.ToInt32(_tableColumnNumericUpDown.Value);
		}

		private void PrintRangeStartDateTimePicker_ValueChanged(
			object sender, EventArgs e)
		{
			// While the whole range is selected, UpdateDateFields writes the chart bounds into the
			// pickers. Ignoring those changes keeps the user's custom start date from being
			// overwritten.
			if (!_localDoesUseAllDateRange)
			{
				_localFirstDate = _printRangeStartDateTimePicker.Value;
			}
		}

		private void PrintRangeEndDateTimePicker_ValueChanged(
			object sender, EventArgs e)
		{
			// Same guard as the start picker, so the custom end date survives showing the chart
			// bounds.
			if (!_localDoesUseAllDateRange)
			{
				_localLastDate = _printRangeEndDateTimePicker.Value;
			}
		}

		private void PrintRangeAllRadio_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio handlers take the flag from the all-range radio, so it ends up the same
			// whichever handler runs. Only the radio that became checked refreshes the date
			// fields.
			_localDoesUseAllDateRange = _printRangeAllRadio.Checked;
			if (_printRangeAllRadio.Checked)
			{
				UpdateDateFields();
			}
		}

		private void PrintRangePagePerBoundsNumericUpDown_ValueChanged(
			object sender, EventArgs e)
		{
			// The designer limits this control to 1..1000, so the field receives a whole number in
			// that range.
			_localPagesPerBand = Convert.ToInt32(_printRangePagePerBoundsNumericUpDown.Value);
		}

		private void PrintRangeDatesRadio_CheckedChanged(
			object sender, EventArgs e)
		{
			_localDoesUseAllDateRange = _printRangeAllRadio.Checked;
			if (_printRangeDatesRadio.Checked)
			{
				UpdateDateFields();
			}
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanttPageSetupDialog));
			this.sheetPage = new System.Windows.Forms.TabPage();
			this._tableGroupBox = new System.Windows.Forms.GroupBox();
			this._tableRepeatTableCheckBox = new System.Windows.Forms.CheckBox();
			this._tableColumnLabel = new System.Windows.Forms.Label();
			this._tableColumnNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._tablePrintLabel = new System.Windows.Forms.Label();
			this._dateRangeGroupBox = new System.Windows.Forms.GroupBox();
			this._printRangePageWideLabel = new System.Windows.Forms.Label();
			this._printRangePagePerBoundsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._printRangeEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this._printRangeToLabel = new System.Windows.Forms.Label();
			this._printRangeFitToLabel = new System.Windows.Forms.Label();
			this._printRangeStartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this._printRangeFromLabel = new System.Windows.Forms.Label();
			this._printRangeDatesRadio = new System.Windows.Forms.RadioButton();
			this._printRangeAllRadio = new System.Windows.Forms.RadioButton();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.tabControl.SuspendLayout();
			this.sheetPage.SuspendLayout();
			this._tableGroupBox.SuspendLayout();
			this._tableColumnNumericUpDown.BeginInit();
			this._dateRangeGroupBox.SuspendLayout();
			this._printRangePagePerBoundsNumericUpDown.BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.sheetPage);
			this.helpProvider.SetShowHelp(this.tabControl, ((bool)(resources.GetObject("tabControl.ShowHelp"))));
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.SetChildIndex(this.sheetPage, 0);
			// 
			// sheetPage
			// 
			this.sheetPage.Controls.Add(this._tableGroupBox);
			this.sheetPage.Controls.Add(this._dateRangeGroupBox);
			resources.ApplyResources(this.sheetPage, "sheetPage");
			this.sheetPage.Name = "sheetPage";
			this.helpProvider.SetShowHelp(this.sheetPage, ((bool)(resources.GetObject("sheetPage.ShowHelp"))));
			this.sheetPage.UseVisualStyleBackColor = true;
			// 
			// TableGroupBox
			// 
			resources.ApplyResources(this._tableGroupBox, "_tableGroupBox");
			this._tableGroupBox.BackColor = System.Drawing.Color.Transparent;
			this._tableGroupBox.Controls.Add(this._tableRepeatTableCheckBox);
			this._tableGroupBox.Controls.Add(this._tableColumnLabel);
			this._tableGroupBox.Controls.Add(this._tableColumnNumericUpDown);
			this._tableGroupBox.Controls.Add(this._tablePrintLabel);
			this._tableGroupBox.Name = "_tableGroupBox";
			this.helpProvider.SetShowHelp(this._tableGroupBox, ((bool)(resources.GetObject("_tableGroupBox.ShowHelp"))));
			this._tableGroupBox.TabStop = false;
			// 
			// TableRepeatTableCheckBox
			// 
			this._tableRepeatTableCheckBox.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._tableRepeatTableCheckBox, "_tableRepeatTableCheckBox");
			this.helpProvider.SetHelpString(this._tableRepeatTableCheckBox, resources.GetString("_tableRepeatTableCheckBox.HelpString"));
			this._tableRepeatTableCheckBox.Name = "_tableRepeatTableCheckBox";
			this.helpProvider.SetShowHelp(this._tableRepeatTableCheckBox, ((bool)(resources.GetObject("_tableRepeatTableCheckBox.ShowHelp"))));
			this._tableRepeatTableCheckBox.UseVisualStyleBackColor = false;
			this._tableRepeatTableCheckBox.CheckedChanged += new System.EventHandler(this.TableRepeatTableCheckBox_CheckedChanged);
			// 
			// TableColumnLabel
			// 
			this._tableColumnLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._tableColumnLabel, "_tableColumnLabel");
			this._tableColumnLabel.Name = "_tableColumnLabel";
			this.helpProvider.SetShowHelp(this._tableColumnLabel, ((bool)(resources.GetObject("_tableColumnLabel.ShowHelp"))));
			// 
			// TableColumnNumericUpDown
			// 
			this.helpProvider.SetHelpString(this._tableColumnNumericUpDown, resources.GetString("_tableColumnNumericUpDown.HelpString"));
			resources.ApplyResources(this._tableColumnNumericUpDown, "_tableColumnNumericUpDown");
			this._tableColumnNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._tableColumnNumericUpDown.Name = "_tableColumnNumericUpDown";
			this.helpProvider.SetShowHelp(this._tableColumnNumericUpDown, ((bool)(resources.GetObject("_tableColumnNumericUpDown.ShowHelp"))));
			this._tableColumnNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._tableColumnNumericUpDown.ValueChanged += new System.EventHandler(this.TableColumnNumericUpDown_ValueChanged);
			this._tableColumnNumericUpDown.TextChanged += new System.EventHandler(this.TableColumnNumericUpDown_ValueChanged);
			// 
			// TablePrintLabel
			// 
			this._tablePrintLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._tablePrintLabel, "_tablePrintLabel");
			this._tablePrintLabel.Name = "_tablePrintLabel";
			this.helpProvider.SetShowHelp(this._tablePrintLabel, ((bool)(resources.GetObject("_tablePrintLabel.ShowHelp"))));
			// 
			// DateRangeGroupBox
			// 
			resources.ApplyResources(this._dateRangeGroupBox, "_dateRangeGroupBox");
			this._dateRangeGroupBox.BackColor = System.Drawing.Color.Transparent;
			this._dateRangeGroupBox.Controls.Add(this._printRangePageWideLabel);
			this._dateRangeGroupBox.Controls.Add(this._printRangePagePerBoundsNumericUpDown);
			this._dateRangeGroupBox.Controls.Add(this._printRangeEndDateTimePicker);
			this._dateRangeGroupBox.Controls.Add(this._printRangeToLabel);
			this._dateRangeGroupBox.Controls.Add(this._printRangeFitToLabel);
			this._dateRangeGroupBox.Controls.Add(this._printRangeStartDateTimePicker);
			this._dateRangeGroupBox.Controls.Add(this._printRangeFromLabel);
			this._dateRangeGroupBox.Controls.Add(this._printRangeDatesRadio);
			this._dateRangeGroupBox.Controls.Add(this._printRangeAllRadio);
			this._dateRangeGroupBox.Name = "_dateRangeGroupBox";
			this.helpProvider.SetShowHelp(this._dateRangeGroupBox, ((bool)(resources.GetObject("_dateRangeGroupBox.ShowHelp"))));
			this._dateRangeGroupBox.TabStop = false;
			// 
			// PrintRangePageWideLabel
			// 
			this._printRangePageWideLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._printRangePageWideLabel, "_printRangePageWideLabel");
			this._printRangePageWideLabel.Name = "_printRangePageWideLabel";
			this.helpProvider.SetShowHelp(this._printRangePageWideLabel, ((bool)(resources.GetObject("_printRangePageWideLabel.ShowHelp"))));
			// 
			// PrintRangePagePerBoundsNumericUpDown
			// 
			this.helpProvider.SetHelpString(this._printRangePagePerBoundsNumericUpDown, resources.GetString("_printRangePagePerBoundsNumericUpDown.HelpString"));
			resources.ApplyResources(this._printRangePagePerBoundsNumericUpDown, "_printRangePagePerBoundsNumericUpDown");
			this._printRangePagePerBoundsNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._printRangePagePerBoundsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._printRangePagePerBoundsNumericUpDown.Name = "_printRangePagePerBoundsNumericUpDown";
			this.helpProvider.SetShowHelp(this._printRangePagePerBoundsNumericUpDown, ((bool)(resources.GetObject("_printRangePagePerBoundsNumericUpDown.ShowHelp"))));
			this._printRangePagePerBoundsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._printRangePagePerBoundsNumericUpDown.ValueChanged += new System.EventHandler(this.PrintRangePagePerBoundsNumericUpDown_ValueChanged);
			this._printRangePagePerBoundsNumericUpDown.TextChanged += new System.EventHandler(this.PrintRangePagePerBoundsNumericUpDown_ValueChanged);
			// 
			// PrintRangeEndDateTimePicker
			// 
			this.helpProvider.SetHelpString(this._printRangeEndDateTimePicker, resources.GetString("_printRangeEndDateTimePicker.HelpString"));
			resources.ApplyResources(this._printRangeEndDateTimePicker, "_printRangeEndDateTimePicker");
			this._printRangeEndDateTimePicker.Name = "_printRangeEndDateTimePicker";
			this.helpProvider.SetShowHelp(this._printRangeEndDateTimePicker, ((bool)(resources.GetObject("_printRangeEndDateTimePicker.ShowHelp"))));
			this._printRangeEndDateTimePicker.ValueChanged += new System.EventHandler(this.PrintRangeEndDateTimePicker_ValueChanged);
			// 
			// PrintRangeToLabel
			// 
			this._printRangeToLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._printRangeToLabel, "_printRangeToLabel");
			this._printRangeToLabel.Name = "_printRangeToLabel";
			this.helpProvider.SetShowHelp(this._printRangeToLabel, ((bool)(resources.GetObject("_printRangeToLabel.ShowHelp"))));
			// 
			// PrintRangeFitToLabel
			// 
			this._printRangeFitToLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._printRangeFitToLabel, "_printRangeFitToLabel");
			this._printRangeFitToLabel.Name = "_printRangeFitToLabel";
			this.helpProvider.SetShowHelp(this._printRangeFitToLabel, ((bool)(resources.GetObject("_printRangeFitToLabel.ShowHelp"))));
			// 
			// PrintRangeStartDateTimePicker
			// 
			this.helpProvider.SetHelpString(this._printRangeStartDateTimePicker, resources.GetString("_printRangeStartDateTimePicker.HelpString"));
			resources.ApplyResources(this._printRangeStartDateTimePicker, "_printRangeStartDateTimePicker");
			this._printRangeStartDateTimePicker.Name = "_printRangeStartDateTimePicker";
			this.helpProvider.SetShowHelp(this._printRangeStartDateTimePicker, ((bool)(resources.GetObject("_printRangeStartDateTimePicker.ShowHelp"))));
			this._printRangeStartDateTimePicker.ValueChanged += new System.EventHandler(this.PrintRangeStartDateTimePicker_ValueChanged);
			// 
			// PrintRangeFromLabel
			// 
			this._printRangeFromLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._printRangeFromLabel, "_printRangeFromLabel");
			this._printRangeFromLabel.Name = "_printRangeFromLabel";
			this.helpProvider.SetShowHelp(this._printRangeFromLabel, ((bool)(resources.GetObject("_printRangeFromLabel.ShowHelp"))));
			// 
			// PrintRangeDatesRadio
			// 
			this._printRangeDatesRadio.BackColor = System.Drawing.Color.Transparent;
			this.helpProvider.SetHelpString(this._printRangeDatesRadio, resources.GetString("_printRangeDatesRadio.HelpString"));
			resources.ApplyResources(this._printRangeDatesRadio, "_printRangeDatesRadio");
			this._printRangeDatesRadio.Name = "_printRangeDatesRadio";
			this.helpProvider.SetShowHelp(this._printRangeDatesRadio, ((bool)(resources.GetObject("_printRangeDatesRadio.ShowHelp"))));
			this._printRangeDatesRadio.UseVisualStyleBackColor = false;
			this._printRangeDatesRadio.CheckedChanged += new System.EventHandler(this.PrintRangeDatesRadio_CheckedChanged);
			// 
			// PrintRangeAllRadio
			// 
			this._printRangeAllRadio.BackColor = System.Drawing.Color.Transparent;
			this._printRangeAllRadio.Checked = true;
			this.helpProvider.SetHelpString(this._printRangeAllRadio, resources.GetString("_printRangeAllRadio.HelpString"));
			resources.ApplyResources(this._printRangeAllRadio, "_printRangeAllRadio");
			this._printRangeAllRadio.Name = "_printRangeAllRadio";
			this.helpProvider.SetShowHelp(this._printRangeAllRadio, ((bool)(resources.GetObject("_printRangeAllRadio.ShowHelp"))));
			this._printRangeAllRadio.TabStop = true;
			this._printRangeAllRadio.UseVisualStyleBackColor = false;
			this._printRangeAllRadio.CheckedChanged += new System.EventHandler(this.PrintRangeAllRadio_CheckedChanged);
			// 
			// GanttPageSetupDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "GanttPageSetupDialog";
			this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.tabControl.ResumeLayout(false);
			this.sheetPage.ResumeLayout(false);
			this._tableGroupBox.ResumeLayout(false);
			this._tableColumnNumericUpDown.EndInit();
			this._dateRangeGroupBox.ResumeLayout(false);
			this._printRangePagePerBoundsNumericUpDown.EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#endregion

	
		/// <summary>
		/// Initialize data members of the dialog.
		/// </summary>
		protected override void Initialize()
		{
			// First call the base class method.
			base.Initialize();
			// Document must be assigned before Initialize runs, because every field below is read
			// from it.
			if (Document == null)
			{
				throw new NullReferenceException(
					"Document not initialized (in GanttPageSetupDialog)");
			}

			// Initialize the member variables
			_localPagesPerBand = Document.PagesPerBand;
			// The dates are copied even when the whole range is used, so switching to custom dates
			// starts from the document's last choice.
			_localRepeatTable = Document.RepeatTable;
			_localFirstDate = Document.FirstDate;
			_localLastDate = Document.LastDate;
			_localDoesUseAllDateRange = Document.PrintAllTimeRange;

			// Initialize the Table columns settings
			_tableColumnNumericUpDown.Minimum = 0;

			// Minimum was already lowered from the designer's 1 to 0. The Maximum becomes the
			// chart's table column count.
			_tableColumnNumericUpDown.Maximum =
				Document.Chart.TableColumns.Count;
			// Clamps the requested column count to the new Maximum, so UpdateFields can assign it
			// to the control. For example, a document asking for 8 columns on a chart with 5
			// yields 5.
			_localColumnsNumber =
				(int)Math.Min(Document.TableColumnCount,
				_tableColumnNumericUpDown.Maximum);

			// Initialize the controls with current values.
			UpdateFields();
		}

		/// <summary>
		/// Update the base class values with the local values.
		/// </summary>
		protected override void SetUpDocument()
		{
			// First call the base class method.
			base.SetUpDocument();

			// Update the values:
			Document.PagesPerBand = _localPagesPerBand;
			// The dates are written back even when PrintAllTimeRange is true, so the custom range
			// is preserved on the document.
			Document.RepeatTable = _localRepeatTable;
			Document.FirstDate = _localFirstDate;
			Document.LastDate = _localLastDate;
			Document.PrintAllTimeRange = _localDoesUseAllDateRange;
			Document.TableColumnCount = _localColumnsNumber;
		}

		private void UpdateDateFields()
		{
			// All:
			if (_localDoesUseAllDateRange)
			{
				// disable the controls
				_printRangeStartDateTimePicker.Enabled = false;
				_printRangeEndDateTimePicker.Enabled = false;
				_printRangeFromLabel.Enabled = false;
				_printRangeToLabel.Enabled = false;

				// if the Document is set, show the chart's whole time range
				if (Document != null)
				{
					// The disabled pickers display the chart's full time bounds. The stored dates
					// stay untouched because the picker handlers ignore changes while the flag is
					// set.
					ITimeRange timeRange = Document.Chart.TimeBounds;
					_printRangeStartDateTimePicker.Value = timeRange.StartTime;
					_printRangeEndDateTimePicker.Value = timeRange.EndTime;
				}
				// if the Document was not initialized
				else
				{
					// Without a document there are no chart bounds, so the pickers show the stored
					// dates.
					_printRangeStartDateTimePicker.Value = _localFirstDate;
					_printRangeEndDateTimePicker.Value = _localLastDate;
				}
			}
				// From:
			else
			{
				// enable the controls
				_printRangeStartDateTimePicker.Enabled = true;
				_printRangeEndDateTimePicker.Enabled = true;
				_printRangeFromLabel.Enabled = true;
				_printRangeToLabel.Enabled = true;

				// get the time from the local variables.
				_printRangeStartDateTimePicker.Value = _localFirstDate;
				// Restores the user's custom range, which may have been replaced by the chart
				// bounds while the whole range was selected.
				_printRangeEndDateTimePicker.Value = _localLastDate;
			}
		}

		/// <summary>
		/// update all the controls in the form with the data from the member variables.
		/// </summary>
		private void UpdateFields()
		{
			// The number of pages per row.
			_printRangePagePerBoundsNumericUpDown.Value = _localPagesPerBand;

			// Table
			// checkbox for whether to repeat the table
			_tableRepeatTableCheckBox.Checked = _localRepeatTable;
			// number of Columns to print
			_tableColumnNumericUpDown.Value = _localColumnsNumber;

			// Timelines
			// radioButtons
			if (_localDoesUseAllDateRange)
			{
				// Setting Checked raises the radio handlers, which may already refresh the date
				// fields. The explicit call below also covers the case where no Checked value
				// actually changes, so no event fires.
				_printRangeAllRadio.Checked = true;
				_printRangeDatesRadio.Checked = false;
			}
			else
			{
				_printRangeAllRadio.Checked = false;
				_printRangeDatesRadio.Checked = true;
			}
			// Date fields
			UpdateDateFields();
		}

		/// <summary>
		/// Follows the designer's ShouldSerialize convention: the client size is saved only when it
		/// differs from the size stored in the form's resources.
		/// </summary>
		bool ShouldSerializeClientSize()
		{
			System.Resources.ResourceManager resources =
				new System.Resources.ResourceManager(typeof(GanttPageSetupDialog));

			return ClientSize != ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
		}

		bool ShouldSerializeText()
		{
			System.Resources.ResourceManager resources =
				new System.Resources.ResourceManager(typeof(GanttPageSetupDialog));

			// Saves the caption only when it differs from the resource text.
			return Text != ((System.String)(resources.GetString("$this.Text")));
		}

		/// <summary>
		/// Hidden from the property grid and, together with ShouldSerializeAutoScaleBaseSize
		/// returning false, never written by the designer.
		/// </summary>
		[
		System.ComponentModel.Browsable(false),
		System.ComponentModel.DesignerSerializationVisibilityAttribute(
			System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public override System.Drawing.Size AutoScaleBaseSize
		{
			get { return base.AutoScaleBaseSize; }
			set { base.AutoScaleBaseSize = value; }
		}

		bool ShouldSerializeAutoScaleBaseSize()
		{
			return false;
		}

		public new System.Drawing.Size ClientSize
		{
			// Forwards to the Form implementation through a cast.
			get { return ((Form)this).ClientSize; }
			set { ((Form)this).ClientSize = value; }
		}

		/// <summary>
		/// Makes Text visible in the property grid. ShouldSerializeText decides whether the
		/// designer saves it.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}
	}
}
