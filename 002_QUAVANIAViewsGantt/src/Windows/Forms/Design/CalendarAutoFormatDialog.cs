/*
 * A modal style picker for a CalendarView. The constructor loads style schemes from embedded XSD
 * and XML resources into a DataSet and binds its "Scheme" table to a list box. It also builds a
 * disabled preview CalendarView filled with a small sample model. Selecting a scheme copies each
 * column of that row onto the preview through the matching CalendarView property descriptor.
 * Pressing OK records the list index, so SelectedData can return that row to the caller, which
 * applies it to the real control.
 */
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using QUAVANIA.Views.Gantt.Data;

using Button = System.Windows.Forms.Button;
using Form = System.Windows.Forms.Form;
using ListBox = System.Windows.Forms.ListBox;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class CalendarAutoFormatDialog -

	internal class CalendarAutoFormatDialog: Form
	{
		#region Private fields

		private CalendarView _chart;
		private System.Data.DataSet _dataSet;
		private System.Windows.Forms.Panel _panel;
		private CalendarView _previewChart;
		private ListBox _styleNames;
		private Button button1;
		private Button button2;
		private IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Starts at -1 and is set only in button1_Click, so SelectedData sees a valid index only
		/// after OK has been pressed.
		/// </summary>
		private int selectedIndex;

		#endregion

		#region Constructors

		public CalendarAutoFormatDialog(CalendarView chart)
		{
			this.selectedIndex = -1;
			this._dataSet = new System.Data.DataSet();
			// Pins the DataSet's culture-dependent behaviour, such as string comparison, to the
			// invariant culture so it does not vary with the user's locale.
			this._dataSet.Locale = CultureInfo.InvariantCulture;
			this._chart = chart;
			this.ShowInTaskbar = false;
			// Must run before the preview is created, because the preview is added to _panel,
			// which InitializeComponent creates.
			this.InitializeComponent();
			this._previewChart = new CalendarView();
			this._previewChart.AutoFit = true;
			this._previewChart.RowHeight = 50;
			this._previewChart.FirstVisibleDate = System.DateTime.Now;
			this._previewChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this._panel.Controls.Add(this._previewChart);
			// The styles must be loaded before the list box is bound to the "Scheme" table, which
			// only exists once the schema has been read.
			this.FillDataSetWithStyles();
			this.AddDataToCalendarView();
			// Each list item becomes a DataRowView over a Scheme row, which
			// SelectedStyleIndexChanged and SelectedData cast back to get the row.
			this._styleNames.DataSource = this._dataSet.Tables["Scheme"];
			this._styleNames.DisplayMember = "SchemeName";
			this.Focus();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds the sample shown behind every style. Activity #1 has three children: #2 lasts
		/// seven days, and #4 is a milestone six days out linked finish-to-start from #2. Activity
		/// #5 is a second top-level activity. Resource #1 has three child resources, and Resource
		/// #5 stands alone. The control is disabled so the preview takes no mouse input.
		/// </summary>
		private void AddDataToCalendarView()
		{
			this._previewChart.Enabled = false;
			var model = new SimpleGanttModel();
			var activity1 = model.NewActivity();
			activity1.Name = "Activity #1";
			model.Activities.Add(activity1);
			var activity2 = model.NewActivity();
			activity2.Name = "Activity #2";
			activity2.StartTime = System.DateTime.Now;
			activity2.Duration = new System.TimeSpan(7, 0, 0, 0);
			activity1.ChildActivities.Add(activity2);
			var activity3 = model.NewActivity();
			activity3.StartTime = System.DateTime.Now.Add(new System.TimeSpan(1, 0, 0, 0));
			activity3.Duration = new System.TimeSpan(5, 0, 0, 0);
			activity3.Name = "Activity #3";
			activity1.ChildActivities.Add(activity3);
			var activity4 = model.NewActivity();
			activity4.Name = "Activity #4";
			activity4.StartTime = System.DateTime.Now.Add(new System.TimeSpan(6, 0, 0, 0));
			activity4.Duration = new System.TimeSpan(2, 0, 0, 0);
			activity4.Milestone = true;
			activity1.ChildActivities.Add(activity4);
			var linkage = model.NewConstraint(activity2, activity4, ConstraintType.FinishToStart);
			model.Constraints.Add(linkage);
			var activity5 = model.NewActivity();
			activity5.StartTime = System.DateTime.Now;
			activity5.Duration = new System.TimeSpan(5, 0, 0, 0);
			activity5.Name = "Activity #5";
			model.Activities.Add(activity5);
			var r1 = model.NewResource();
			r1.Name = "Resource #1";
			model.Resources.Add(r1);
			var r2 = model.NewResource();
			r2.Name = "Resource #2";
			r1.ChildResources.Add(r2);
			var r3 = model.NewResource();
			r3.Name = "Resource #3";
			r1.ChildResources.Add(r3);
			var r4 = model.NewResource();
			r4.Name = "Resource #4";
			r1.ChildResources.Add(r4);
			var r5 = model.NewResource();
			r5.Name = "Resource #5";
			model.Resources.Add(r5);
			this._previewChart.GanttModel = model;
		}

		/// <summary>
		/// The button's DialogResult closes the dialog with OK after this handler has stored the
		/// index.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.selectedIndex = this._styleNames.SelectedIndex;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The schema is read before the data so ReadXml fills the tables and columns the schema
		/// defines; the resource names must match the embedded names exactly.
		/// </summary>
		private void FillDataSetWithStyles()
		{
			var executing = typeof(CalendarAutoFormatDialog).Assembly;
			System.IO.Stream xmlSchemaStream = executing.GetManifestResourceStream("QUAVANIA.Views.Gantt.Windows.Forms.Design.ctemplates.xsd");
			System.IO.Stream xmlReadStream = executing.GetManifestResourceStream("QUAVANIA.Views.Gantt.Windows.Forms.Design.ctemplates.xml");
			this._dataSet.ReadXmlSchema(xmlSchemaStream);
			this._dataSet.ReadXml(xmlReadStream);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._styleNames = new ListBox();
			this.button1 = new Button();
			this.button2 = new Button();
			this._panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Styles:";
			this.label2.Anchor =
				(System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
				                                     System.Windows.Forms.AnchorStyles.Right));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(152, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Preview:";
			this._styleNames.Anchor =
				(System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
				                                     (System.Windows.Forms.AnchorStyles.Bottom |
				                                      (System.Windows.Forms.AnchorStyles.Left |
				                                       System.Windows.Forms.AnchorStyles.Right))));
			this._styleNames.DisplayMember = "SchemaName";
			this._styleNames.IntegralHeight = false;
			this._styleNames.Location = new System.Drawing.Point(8, 24);
			this._styleNames.Name = "_styleNames";
			this._styleNames.Size = new System.Drawing.Size(136, 246);
			this._styleNames.TabIndex = 5;
			this._styleNames.SelectedIndexChanged += new System.EventHandler(this.SelectedStyleIndexChanged);
			this.button1.Anchor =
				(System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |
				                                     System.Windows.Forms.AnchorStyles.Right));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button1.Location = new System.Drawing.Point(336, 273);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 24);
			this.button1.TabIndex = 6;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.button2.Anchor =
				(System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |
				                                     System.Windows.Forms.AnchorStyles.Right));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button2.Location = new System.Drawing.Point(416, 273);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(72, 24);
			this.button2.TabIndex = 7;
			this.button2.Text = "Cancel";
			this._panel.Anchor =
				(System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
				                                     (System.Windows.Forms.AnchorStyles.Bottom |
				                                      System.Windows.Forms.AnchorStyles.Right)));
			this._panel.Location = new System.Drawing.Point(152, 24);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(336, 242);
			this._panel.TabIndex = 8;
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(498, 305);
			this.ControlBox = false;
			this.Controls.Add(this._panel);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this._styleNames);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalendarAutoFormatDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Styles";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Each column name is looked up among CalendarView's properties, and columns with no
		/// matching property are ignored. DBNull or an empty string resets the property to its
		/// default; any other text goes through the property's own TypeConverter. For example, a
		/// column RowHeight holding "30" would be converted to 30 and set. Conversion or assignment
		/// errors are swallowed so one bad value does not stop the rest.
		/// </summary>
		private void SelectedStyleIndexChanged(object sender, System.EventArgs e)
		{
			System.Data.DataRow dataRow =
				((System.Data.DataRowView)this._styleNames.Items[this._styleNames.SelectedIndex]).Row;
			if (dataRow != null)
			{
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(CalendarView));
				System.Data.DataColumnCollection columns = dataRow.Table.Columns;
				foreach (System.Data.DataColumn column in columns)
				{
					object val = dataRow[column];
					PropertyDescriptor p = properties[column.ColumnName];
					if (p != null)
					{
						if (System.Convert.IsDBNull(val) || (val.ToString().Length == 0))
						{
							p.ResetValue(this._previewChart);
						}
						else
						{
							try
							{
								p.SetValue(this._previewChart, p.Converter.ConvertFromString(val.ToString()));
							}
							catch (System.Exception)
							{
							}
						}
					}
				}
			}
			// Forces a repaint so the preview shows the newly applied properties.
			this._previewChart.Invalidate();
		}

		#endregion

		/// <summary>
		/// Returns the Scheme row at the index stored when OK was clicked.
		/// </summary>
		public System.Data.DataRow SelectedData
		{
			get
			{
				if (this._styleNames != null)
				{
					return ((System.Data.DataRowView)this._styleNames.Items[this.selectedIndex]).Row;
				}
				return null;
			}
		}
	}

	#endregion
}
