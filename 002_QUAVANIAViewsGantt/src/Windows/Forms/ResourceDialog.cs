/*
 * A Windows Forms dialog that edits an IResource. Assigning Resource fills the controls through
 * FillDialog, and the OK button writes them back through ValidateDialog and ValidateResource. For
 * a SchedulingResource it also shows the calendar tab, where edits go to a working copy of the
 * resource's calendar that is copied back only if it was changed and the type is Work. The OK and
 * Cancel buttons and the name field are moved onto whichever tab is selected. Closing the form
 * drops both the resource and the working calendar.
 */
using System;
using QUAVANIA.Views;
using QUAVANIA.Views.Gantt.Data;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;


namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Displays a resource editing dialog.
	/// </summary>
	[Description("Displays a dialog box to edit the properties of a resource.")]
	[System.ComponentModel.DesignTimeVisible(true)]
	[Designer("QUAVANIA.Views.Windows.Forms.Design.DialogDesigner")]
	[System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
	[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
	public class ResourceDialog : System.Windows.Forms.Form {

		#region Private data

		/// <summary>
		/// Working copy of the scheduling resource's calendar, built in FillDialog; the resource
		/// itself is untouched until OK.
		/// </summary>
		private WorkCalendar _calendar;
		/// <summary>
		/// Set by calendar edits or a new base calendar; ValidateResource copies the calendar back
		/// only when this is true.
		/// </summary>
		private bool _calendarChanged = false;
		private QUAVANIA.Views.Gantt.Data.IResource _resource;
		protected System.Windows.Forms.Label typeLabel;
		protected System.Windows.Forms.Label unitsLabel;
		protected System.Windows.Forms.TextBox unitsTextBox;
		private System.Windows.Forms.ComboBox baseCalendarCombo;
		protected System.Windows.Forms.Label baseCalendarLabel;
		private WorkCalendar workCalendar1;
		protected System.Windows.Forms.Button buttonCancel;
		protected System.Windows.Forms.Button buttonOK;
		protected System.Windows.Forms.TabPage calendarTab;
		private System.ComponentModel.Container components;
		public System.Windows.Forms.TabPage generalTab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.HelpProvider helpProvider;
		protected System.Windows.Forms.Label nameLabel;
		protected System.Windows.Forms.TextBox nameTextBox;
		protected System.Windows.Forms.Label notesLabel;
		public System.Windows.Forms.TabPage notesTab;
		protected System.Windows.Forms.TextBox noteTextBox;
		public System.Windows.Forms.TabControl tabControl;
		protected System.Windows.Forms.ComboBox typeCombo;
		protected WorkingTimesEditor workingTimesEditor;

		#endregion

		#region Ctor

		public ResourceDialog() : base()
		{
			// The Windows Forms Designer requires this call.
			InitializeComponent();
			// Clears the name InitializeComponent just assigned.
			this.Name = string.Empty;

			tabControl.SizeMode = TabSizeMode.FillToRight;
			this.workingTimesEditor.BackColor = Color.Transparent;
		}
		#endregion

		#region Override

		/// <summary>
		/// Hook run by the Resource setter; an override that skips the base call leaves the
		/// controls unfilled.
		/// </summary>
		protected virtual void OnResourceChanged()
		{
			FillDialog();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		[Browsable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(null)]
		public virtual QUAVANIA.Views.Gantt.Data.IResource Resource
		{
			get
			{
				return _resource;
			}
			set
			{
				_resource = value;
				// The dialog is filled only when the resource belongs to a model; otherwise the
				// controls keep their previous contents.
				if (_resource != null && _resource.GanttModel != null)
				{
					OnResourceChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Size AutoScaleBaseSize
		{
			get
			{
				return base.AutoScaleBaseSize;
			}
			set
			{
				base.AutoScaleBaseSize = value;
			}
		}

		public new System.Drawing.Size ClientSize
		{
			get
			{
				return base.ClientSize;
			}
			set
			{
				base.ClientSize = value;
			}
		}

		#endregion

		#region Code

		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			// Runs the tab handler once on show, so the shared buttons and name controls sit on
			// the tab that is initially selected.
			this.tabControl_SelectedTabChanged(this, EventArgs.Empty);
		}

		private void ValidateResource()
		{
			QUAVANIA.Views.Gantt.Data.IGanttModel resourceModel = _resource.GanttModel;
			// The begin and end calls in this method form a pair, so all property writes below are
			// grouped into one scheduling session of the model.
			if (_resource.GanttModel != null && _resource.GanttModel is QUAVANIA.Views.Gantt.Data.ProjectSchedulingModel)
			{
				(_resource.GanttModel as QUAVANIA.Views.Gantt.Data.ProjectSchedulingModel).BeginScheduleSession();
			}
			try
			{
				// Each setter runs only when the text really differs from the current value.
				if (!_resource.Name.Equals(nameTextBox.Text))
					_resource.Name = nameTextBox.Text;
				if (!_resource.Info.Equals(noteTextBox.Text))
					_resource.Info = noteTextBox.Text;
				try
				{
					// Dividing by 100 turns the percent entry into a fraction: "150 %" becomes
					// "150", then 1.5. Material units are shown as a plain number and are not
					// divided. Spaces and the current culture's percent symbol are
					// stripped first, so "150%" and "1 50 %" parse the same. If the text does not
					// parse, the exception is swallowed and MaxUnits keeps its old value.
					float maxUnits = (float)(double.Parse(unitsTextBox.Text.Trim().Replace(" ", "")
						.Replace(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol, ""),
						CultureInfo.CurrentCulture) / ((_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource && typeCombo.SelectedIndex == 1) ? 1.0 : 100.0));
					// Reached only when parsing succeeded.
					_resource.MaxUnits = maxUnits;
				}
				catch
				{
				}				

				if (_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource)
				{
					QUAVANIA.Views.Gantt.Data.SchedulingResource sr = _resource as QUAVANIA.Views.Gantt.Data.SchedulingResource;
					// Combo index 0 means Work; any other index means Material.
					sr.Type = typeCombo.SelectedIndex == 0 ? ResourceType.Work : ResourceType.Material;
					if (_calendarChanged && (sr.Type == ResourceType.Work))
						if (sr.Calendar == null)
						{
							// A resource without its own calendar gets a clone named after the
							// resource, whose name was just updated above. Otherwise the edits are
							// copied into the resource's existing calendar object, so references
							// to it stay valid.
							WorkCalendar newCalendar = (WorkCalendar)_calendar.Clone();
							newCalendar.CalendarName = _resource.Name;
							sr.Calendar = newCalendar;
						}
						else
							sr.Calendar.CopyFrom(_calendar);
				}
			}
			catch (Exception)
			{
				// The user sees the warning, then the exception goes on to ValidateDialog, which
				// swallows it. The OK button's DialogResult still closes the form.
				MessageBox.Show(this, "Error during validation of resource properties.", this.Text,
												MessageBoxButtons.OK, MessageBoxIcon.Warning);
				throw;
			}
			finally
			{
				// Runs on success and on failure, so the session opened above is always ended.
				if (_resource.GanttModel != null && _resource.GanttModel is QUAVANIA.Views.Gantt.Data.ProjectSchedulingModel)
				{
					(_resource.GanttModel as QUAVANIA.Views.Gantt.Data.ProjectSchedulingModel).EndScheduleSession();
				}
			}
		}

		protected virtual void ValidateDialog()
		{
			try
			{
				ValidateResource();
			}
			catch (Exception)
			{
			}			
		}

		private void FillDialog()
		{
			QUAVANIA.Views.Gantt.Data.IGanttModel resourceModel = _resource.GanttModel;
			nameTextBox.Text = _resource.Name;
			noteTextBox.Text = _resource.Info;

			// calendar properties
			calendarTab.Visible = (_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource);
			typeCombo.Visible = (_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource);
			typeLabel.Visible = (_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource);

			// "p0" shows a fraction as a whole percent, e.g. 1.5 as 150 % in the current culture's
			// layout. Scheduling resources overwrite this below according to their type.
			this.unitsTextBox.Text = _resource.MaxUnits.ToString("p0");

			if (_resource is QUAVANIA.Views.Gantt.Data.SchedulingResource)
			{
				// The tab may have been removed by an earlier fill for a resource that is not a
				// SchedulingResource.
				if (!tabControl.TabPages.Contains(calendarTab))
					tabControl.TabPages.Add(calendarTab);

				QUAVANIA.Views.Gantt.Data.SchedulingResource sr = _resource as QUAVANIA.Views.Gantt.Data.SchedulingResource;
				QUAVANIA.Views.Gantt.Data.ProjectSchedulingModel model = sr.GanttModel;

				// Cleared first so that filling again does not list the base calendars twice.
				baseCalendarCombo.Items.Clear();
				foreach (WorkCalendar c in model.BaseCalendars)
					baseCalendarCombo.Items.Add(c);

				workingTimesEditor.Enabled = (sr.Type == ResourceType.Work);
				workingTimesEditor.FirstVisibleDate = sr.GanttModel.StartDate;

				// Setting the index raises typeCombo_SelectedIndexChanged, which enables or
				// disables the calendar controls and reformats the units text.
				if (sr.Type == ResourceType.Work)
					typeCombo.SelectedIndex = 0;
				else
					typeCombo.SelectedIndex = 1;

				if (sr.Calendar == null)
					_calendar = new WorkCalendar(sr.Name, sr.GanttModel.Calendar);
				else
					_calendar = (WorkCalendar)sr.Calendar.Clone();
				// The flag is reset after subscribing, so only later edits count. The next line
				// selects the calendar's own base calendar, which the combo handler sees as no
				// change.
				_calendar.Changed += new EventHandler(CalendarChanged);
				_calendarChanged = false;
				baseCalendarCombo.SelectedItem = _calendar.BaseCalendar;
				workingTimesEditor.Calendar = _calendar;

				if (sr.Type == ResourceType.Work)
					unitsTextBox.Text = sr.MaxUnits.ToString("p0");
				else
					unitsTextBox.Text = sr.MaxUnits.ToString("##.##");
			}
			else
			{
				if (tabControl.TabPages.Contains(calendarTab))
					tabControl.TabPages.Remove(calendarTab);
			}
		}

		private void baseCalendarCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The guard keeps a programmatic selection of the same calendar from marking the
			// calendar as changed.
			if (_calendar.BaseCalendar != baseCalendarCombo.SelectedItem)
			{
				_calendarChanged = true;
				_calendar.BaseCalendar = (WorkCalendar)baseCalendarCombo.SelectedItem;
			}
		}

		private void CalendarChanged(object sender, EventArgs e)
		{
			_calendarChanged = true;
		}

		#region Generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceDialog));
			this.workCalendar1 = new QUAVANIA.Views.Gantt.WorkCalendar();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.unitsTextBox = new System.Windows.Forms.TextBox();
			this.unitsLabel = new System.Windows.Forms.Label();
			this.typeCombo = new System.Windows.Forms.ComboBox();
			this.typeLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.calendarTab = new System.Windows.Forms.TabPage();
			this.baseCalendarCombo = new System.Windows.Forms.ComboBox();
			this.baseCalendarLabel = new System.Windows.Forms.Label();
			this.workingTimesEditor = new QUAVANIA.Views.Gantt.Windows.Forms.WorkingTimesEditor();
			this.notesTab = new System.Windows.Forms.TabPage();
			this.notesLabel = new System.Windows.Forms.Label();
			this.noteTextBox = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.workCalendar1)).BeginInit();
			this.tabControl.SuspendLayout();
			this.generalTab.SuspendLayout();
			this.calendarTab.SuspendLayout();
			this.notesTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// workCalendar1
			// 
			this.workCalendar1.BaseCalendar = null;
			this.workCalendar1.CalendarName = "";
			// 
			// tabControl
			// 
			this.tabControl.AccessibleDescription = null;
			this.tabControl.AccessibleName = null;
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.BackgroundImage = null;
			this.tabControl.Controls.Add(this.generalTab);
			this.tabControl.Controls.Add(this.calendarTab);
			this.tabControl.Controls.Add(this.notesTab);
			this.tabControl.Font = null;
			this.helpProvider.SetHelpKeyword(this.tabControl, null);
			this.helpProvider.SetHelpNavigator(this.tabControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tabControl.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.tabControl, null);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.helpProvider.SetShowHelp(this.tabControl, ((bool)(resources.GetObject("tabControl.ShowHelp"))));
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedTabChanged);
			// 
			// generalTab
			// 
			this.generalTab.AccessibleDescription = null;
			this.generalTab.AccessibleName = null;
			resources.ApplyResources(this.generalTab, "generalTab");
			this.generalTab.BackgroundImage = null;
			this.generalTab.Controls.Add(this.unitsTextBox);
			this.generalTab.Controls.Add(this.unitsLabel);
			this.generalTab.Controls.Add(this.typeCombo);
			this.generalTab.Controls.Add(this.typeLabel);
			this.generalTab.Controls.Add(this.nameTextBox);
			this.generalTab.Controls.Add(this.nameLabel);
			this.generalTab.Controls.Add(this.buttonCancel);
			this.generalTab.Controls.Add(this.buttonOK);
			this.generalTab.Font = null;
			this.helpProvider.SetHelpKeyword(this.generalTab, null);
			this.helpProvider.SetHelpNavigator(this.generalTab, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("generalTab.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.generalTab, null);
			this.generalTab.Name = "generalTab";
			this.helpProvider.SetShowHelp(this.generalTab, ((bool)(resources.GetObject("generalTab.ShowHelp"))));
			this.generalTab.UseVisualStyleBackColor = true;
			// 
			// unitsTextBox
			// 
			this.unitsTextBox.AccessibleDescription = null;
			this.unitsTextBox.AccessibleName = null;
			resources.ApplyResources(this.unitsTextBox, "unitsTextBox");
			this.unitsTextBox.BackgroundImage = null;
			this.unitsTextBox.Font = null;
			this.helpProvider.SetHelpKeyword(this.unitsTextBox, null);
			this.helpProvider.SetHelpNavigator(this.unitsTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("unitsTextBox.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.unitsTextBox, resources.GetString("unitsTextBox.HelpString"));
			this.unitsTextBox.Name = "unitsTextBox";
			this.helpProvider.SetShowHelp(this.unitsTextBox, ((bool)(resources.GetObject("unitsTextBox.ShowHelp"))));
			// 
			// unitsLabel
			// 
			this.unitsLabel.AccessibleDescription = null;
			this.unitsLabel.AccessibleName = null;
			resources.ApplyResources(this.unitsLabel, "unitsLabel");
			this.unitsLabel.BackColor = System.Drawing.Color.Transparent;
			this.unitsLabel.Font = null;
			this.helpProvider.SetHelpKeyword(this.unitsLabel, null);
			this.helpProvider.SetHelpNavigator(this.unitsLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("unitsLabel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.unitsLabel, null);
			this.unitsLabel.Name = "unitsLabel";
			this.helpProvider.SetShowHelp(this.unitsLabel, ((bool)(resources.GetObject("unitsLabel.ShowHelp"))));
			// 
			// typeCombo
			// 
			this.typeCombo.AccessibleDescription = null;
			this.typeCombo.AccessibleName = null;
			resources.ApplyResources(this.typeCombo, "typeCombo");
			this.typeCombo.BackgroundImage = null;
			this.typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.typeCombo.Font = null;
			this.helpProvider.SetHelpKeyword(this.typeCombo, null);
			this.helpProvider.SetHelpNavigator(this.typeCombo, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("typeCombo.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.typeCombo, resources.GetString("typeCombo.HelpString"));
			this.typeCombo.Items.AddRange(new object[] {
            resources.GetString("typeCombo.Items"),
            resources.GetString("typeCombo.Items1")});
			this.typeCombo.Name = "typeCombo";
			this.helpProvider.SetShowHelp(this.typeCombo, ((bool)(resources.GetObject("typeCombo.ShowHelp"))));
			this.typeCombo.SelectedIndexChanged += new System.EventHandler(this.typeCombo_SelectedIndexChanged);
			// 
			// typeLabel
			// 
			this.typeLabel.AccessibleDescription = null;
			this.typeLabel.AccessibleName = null;
			resources.ApplyResources(this.typeLabel, "typeLabel");
			this.typeLabel.BackColor = System.Drawing.Color.Transparent;
			this.typeLabel.Font = null;
			this.helpProvider.SetHelpKeyword(this.typeLabel, null);
			this.helpProvider.SetHelpNavigator(this.typeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("typeLabel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.typeLabel, null);
			this.typeLabel.Name = "typeLabel";
			this.helpProvider.SetShowHelp(this.typeLabel, ((bool)(resources.GetObject("typeLabel.ShowHelp"))));
			// 
			// nameTextBox
			// 
			this.nameTextBox.AccessibleDescription = null;
			this.nameTextBox.AccessibleName = null;
			resources.ApplyResources(this.nameTextBox, "nameTextBox");
			this.nameTextBox.BackgroundImage = null;
			this.nameTextBox.Font = null;
			this.helpProvider.SetHelpKeyword(this.nameTextBox, null);
			this.helpProvider.SetHelpNavigator(this.nameTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("nameTextBox.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.nameTextBox, resources.GetString("nameTextBox.HelpString"));
			this.nameTextBox.Name = "nameTextBox";
			this.helpProvider.SetShowHelp(this.nameTextBox, ((bool)(resources.GetObject("nameTextBox.ShowHelp"))));
			// 
			// nameLabel
			// 
			this.nameLabel.AccessibleDescription = null;
			this.nameLabel.AccessibleName = null;
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.Font = null;
			this.helpProvider.SetHelpKeyword(this.nameLabel, null);
			this.helpProvider.SetHelpNavigator(this.nameLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("nameLabel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.nameLabel, null);
			this.nameLabel.Name = "nameLabel";
			this.helpProvider.SetShowHelp(this.nameLabel, ((bool)(resources.GetObject("nameLabel.ShowHelp"))));
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.helpProvider.SetHelpKeyword(this.buttonCancel, null);
			this.helpProvider.SetHelpNavigator(this.buttonCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonCancel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.buttonCancel, resources.GetString("buttonCancel.HelpString"));
			this.buttonCancel.Name = "buttonCancel";
			this.helpProvider.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = null;
			this.helpProvider.SetHelpKeyword(this.buttonOK, null);
			this.helpProvider.SetHelpNavigator(this.buttonOK, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonOK.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.buttonOK, resources.GetString("buttonOK.HelpString"));
			this.buttonOK.Name = "buttonOK";
			this.helpProvider.SetShowHelp(this.buttonOK, ((bool)(resources.GetObject("buttonOK.ShowHelp"))));
			this.buttonOK.Click += new System.EventHandler(this.okButton_Click);
			// 
			// calendarTab
			// 
			this.calendarTab.AccessibleDescription = null;
			this.calendarTab.AccessibleName = null;
			resources.ApplyResources(this.calendarTab, "calendarTab");
			this.calendarTab.BackgroundImage = null;
			this.calendarTab.Controls.Add(this.baseCalendarCombo);
			this.calendarTab.Controls.Add(this.baseCalendarLabel);
			this.calendarTab.Controls.Add(this.workingTimesEditor);
			this.calendarTab.Font = null;
			this.helpProvider.SetHelpKeyword(this.calendarTab, null);
			this.helpProvider.SetHelpNavigator(this.calendarTab, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("calendarTab.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.calendarTab, null);
			this.calendarTab.Name = "calendarTab";
			this.helpProvider.SetShowHelp(this.calendarTab, ((bool)(resources.GetObject("calendarTab.ShowHelp"))));
			this.calendarTab.UseVisualStyleBackColor = true;
			// 
			// baseCalendarCombo
			// 
			this.baseCalendarCombo.AccessibleDescription = null;
			this.baseCalendarCombo.AccessibleName = null;
			resources.ApplyResources(this.baseCalendarCombo, "baseCalendarCombo");
			this.baseCalendarCombo.BackgroundImage = null;
			this.baseCalendarCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.baseCalendarCombo.Font = null;
			this.helpProvider.SetHelpKeyword(this.baseCalendarCombo, null);
			this.helpProvider.SetHelpNavigator(this.baseCalendarCombo, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("baseCalendarCombo.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.baseCalendarCombo, resources.GetString("baseCalendarCombo.HelpString"));
			this.baseCalendarCombo.Name = "baseCalendarCombo";
			this.helpProvider.SetShowHelp(this.baseCalendarCombo, ((bool)(resources.GetObject("baseCalendarCombo.ShowHelp"))));
			this.baseCalendarCombo.SelectedIndexChanged += new System.EventHandler(this.baseCalendarCombo_SelectedIndexChanged);
			// 
			// baseCalendarLabel
			// 
			this.baseCalendarLabel.AccessibleDescription = null;
			this.baseCalendarLabel.AccessibleName = null;
			resources.ApplyResources(this.baseCalendarLabel, "baseCalendarLabel");
			this.baseCalendarLabel.BackColor = System.Drawing.Color.Transparent;
			this.baseCalendarLabel.Font = null;
			this.helpProvider.SetHelpKeyword(this.baseCalendarLabel, null);
			this.helpProvider.SetHelpNavigator(this.baseCalendarLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("baseCalendarLabel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.baseCalendarLabel, null);
			this.baseCalendarLabel.Name = "baseCalendarLabel";
			this.helpProvider.SetShowHelp(this.baseCalendarLabel, ((bool)(resources.GetObject("baseCalendarLabel.ShowHelp"))));
			// 
			// workingTimesEditor
			// 
			this.workingTimesEditor.AccessibleDescription = null;
			this.workingTimesEditor.AccessibleName = null;
			resources.ApplyResources(this.workingTimesEditor, "workingTimesEditor");
			this.workingTimesEditor.BackgroundImage = null;
			this.workingTimesEditor.FirstVisibleDate = new System.DateTime(2004, 1, 1, 0, 0, 0, 0);
			this.helpProvider.SetHelpKeyword(this.workingTimesEditor, null);
			this.helpProvider.SetHelpNavigator(this.workingTimesEditor, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("workingTimesEditor.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.workingTimesEditor, null);
			this.workingTimesEditor.Name = "workingTimesEditor";
			this.helpProvider.SetShowHelp(this.workingTimesEditor, ((bool)(resources.GetObject("workingTimesEditor.ShowHelp"))));
			// 
			// notesTab
			// 
			this.notesTab.AccessibleDescription = null;
			this.notesTab.AccessibleName = null;
			resources.ApplyResources(this.notesTab, "notesTab");
			this.notesTab.BackgroundImage = null;
			this.notesTab.Controls.Add(this.notesLabel);
			this.notesTab.Controls.Add(this.noteTextBox);
			this.notesTab.Font = null;
			this.helpProvider.SetHelpKeyword(this.notesTab, null);
			this.helpProvider.SetHelpNavigator(this.notesTab, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("notesTab.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.notesTab, null);
			this.notesTab.Name = "notesTab";
			this.helpProvider.SetShowHelp(this.notesTab, ((bool)(resources.GetObject("notesTab.ShowHelp"))));
			this.notesTab.UseVisualStyleBackColor = true;
			// 
			// notesLabel
			// 
			this.notesLabel.AccessibleDescription = null;
			this.notesLabel.AccessibleName = null;
			resources.ApplyResources(this.notesLabel, "notesLabel");
			this.notesLabel.BackColor = System.Drawing.Color.Transparent;
			this.notesLabel.Font = null;
			this.helpProvider.SetHelpKeyword(this.notesLabel, null);
			this.helpProvider.SetHelpNavigator(this.notesLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("notesLabel.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.notesLabel, null);
			this.notesLabel.Name = "notesLabel";
			this.helpProvider.SetShowHelp(this.notesLabel, ((bool)(resources.GetObject("notesLabel.ShowHelp"))));
			// 
			// noteTextBox
			// 
			this.noteTextBox.AccessibleDescription = null;
			this.noteTextBox.AccessibleName = null;
			resources.ApplyResources(this.noteTextBox, "noteTextBox");
			this.noteTextBox.BackgroundImage = null;
			this.noteTextBox.Font = null;
			this.helpProvider.SetHelpKeyword(this.noteTextBox, null);
			this.helpProvider.SetHelpNavigator(this.noteTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("noteTextBox.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.noteTextBox, resources.GetString("noteTextBox.HelpString"));
			this.noteTextBox.Name = "noteTextBox";
			this.helpProvider.SetShowHelp(this.noteTextBox, ((bool)(resources.GetObject("noteTextBox.ShowHelp"))));
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Font = null;
			this.helpProvider.SetHelpKeyword(this.groupBox1, null);
			this.helpProvider.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.groupBox1, null);
			this.groupBox1.Name = "groupBox1";
			this.helpProvider.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.AccessibleDescription = null;
			this.groupBox2.AccessibleName = null;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackgroundImage = null;
			this.groupBox2.Font = null;
			this.helpProvider.SetHelpKeyword(this.groupBox2, null);
			this.helpProvider.SetHelpNavigator(this.groupBox2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox2.HelpNavigator"))));
			this.helpProvider.SetHelpString(this.groupBox2, null);
			this.groupBox2.Name = "groupBox2";
			this.helpProvider.SetShowHelp(this.groupBox2, ((bool)(resources.GetObject("groupBox2.ShowHelp"))));
			this.groupBox2.TabStop = false;
			// 
			// helpProvider
			// 
			this.helpProvider.HelpNamespace = null;
			// 
			// ResourceDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.tabControl);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.helpProvider.SetHelpKeyword(this, null);
			this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider.SetHelpString(this, null);
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResourceDialog";
			this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.Closed += new System.EventHandler(this.ResourceDialog_Closed);
			this.Load += new System.EventHandler(this.ResourceDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.workCalendar1)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			this.generalTab.PerformLayout();
			this.calendarTab.ResumeLayout(false);
			this.notesTab.ResumeLayout(false);
			this.notesTab.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A control can have only one parent, so the buttons and name controls are moved onto the
		/// newly selected tab. Accept and Cancel are then assigned again, and layout is suspended
		/// while they move.
		/// </summary>
		private void tabControl_SelectedTabChanged(object sender, System.EventArgs e)
		{
			TabPage tab = tabControl.SelectedTab;

			if (buttonOK.Parent != tab)
			{
				SuspendLayout();
				tab.SuspendLayout();

				buttonOK.Parent = tab;
				buttonCancel.Parent = tab;
				nameLabel.Parent = tab;
				nameTextBox.Parent = tab;

				this.CancelButton = this.buttonCancel;
				this.AcceptButton = this.buttonOK;

				tab.ResumeLayout();
				ResumeLayout();
			}
		}

		/// <summary>
		/// AutoScaleBaseSize is never written by the designer.
		/// </summary>
		private bool ShouldSerializeAutoScaleBaseSize()
		{
			return false;
		}

		/// <summary>
		/// ClientSize is written only when it differs from the size stored in the form's resources;
		/// Text follows the same rule below.
		/// </summary>
		private bool ShouldSerializeClientSize()
		{
			ResourceManager resources = new ResourceManager(typeof(ResourceDialog));
			return (this.ClientSize != ((System.Drawing.Size)resources.GetObject("$this.ClientSize")));
		}

		private bool ShouldSerializeText()
		{
			ResourceManager resources = new ResourceManager(typeof(ResourceDialog));
			return (this.Text != resources.GetString("$this.Text"));
		}

		private void ResourceDialog_Closed(object sender, System.EventArgs e)
		{
			// After closing, Resource must be assigned again before the dialog is reused.
			_calendar = null;
			_resource = null;
		}
		#endregion

		private void typeCombo_SelectedIndexChanged(object sender, System.EventArgs e) {
			bool enabled = typeCombo.SelectedIndex == 0;
			workingTimesEditor.Enabled = enabled;
			baseCalendarCombo.Enabled = enabled;
			baseCalendarLabel.Enabled = enabled;
			// The units text follows the format that ValidateResource parses: a percent for Work,
			// e.g. 1.5 as 150 %, and a plain number for Material, e.g. 2.5.
			if (enabled)
				this.unitsTextBox.Text = Resource.MaxUnits.ToString("p0");
			else
				this.unitsTextBox.Text = Resource.MaxUnits.ToString("##.##");
		}

		private void ResourceDialog_Load(object sender, EventArgs e) {
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Nothing is written back unless the resource is attached to a model, which matches
			// the condition used by the Resource setter.
			if (this._resource != null && this._resource.GanttModel != null) {
				try {
					this.ValidateDialog();
				}
				catch (Exception) {
					throw;
				}
			}

		}
	}
}
