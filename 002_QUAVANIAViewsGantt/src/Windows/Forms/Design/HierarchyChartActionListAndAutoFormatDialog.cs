/*
 * Provides design-time support for HierarchyChart controls: a smart-tag action list and a modal
 * auto-format dialog. The action list writes property edits through property descriptors, edits or
 * resets bar styles and table columns inside component-change notifications, and opens the dialog
 * from AutoFormat. The dialog loads style schemes from embedded XSD and XML resources into a
 * DataSet, lists them, and previews each one on a sample GanttChart or ScheduleChart filled with
 * dummy activities and resources. On OK, the action list copies the chosen scheme's column values
 * onto the real chart's matching properties inside one designer transaction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	#region HierarchyChartActionList

	/// <summary>
	/// Smart-tag list for a HierarchyChart. The items built in GetSortedActionItems refer by name
	/// to the wrapper properties and private methods below.
	/// </summary>
	internal class HierarchyChartActionList : DesignerActionList
	{
		private HierarchyChart chart;
		private ControlDesigner designer;
		/// <summary>
		/// Bar-style dialog, created on the first EditBarStyle call and reused afterwards.
		/// </summary>
		private ActivityBarStylesDialog editor;

		public HierarchyChartActionList(HierarchyChart ctrl, ControlDesigner designer) : base(ctrl)
		{
			chart = ctrl;
			this.designer = designer;
		}

		/// <summary>
		/// Shows the auto-format dialog and, on OK, applies the selected scheme row to the chart.
		/// Columns whose names match no HierarchyChart property are skipped. A matching column with
		/// an empty or DBNull cell resets its property to the default. Any other value is parsed
		/// from its string form by that property's TypeConverter; for example, a cell for a Color
		/// property holding a colour name becomes a Color.
		/// </summary>
		private void AutoFormat()
		{
			HierarchyChart g = chart;
			HierarchyChartAutoFormatDialog formatter = new HierarchyChartAutoFormatDialog(g);

			if (formatter.ShowDialog() == DialogResult.OK)
			{
				DataRow data = formatter.SelectedData;

				if (data != null)
				{
					// The host comes from the component's Site. All property sets happen inside
					// one transaction, so the designer can treat the whole auto format as a single
					// change.
					IDesignerHost host = (IDesignerHost)Component.Site.GetService(typeof(IDesignerHost));
					DesignerTransaction trans = null;

					// check each of the autoformat properties, if they're in the current data
					// then get that property.  If the value is DBNull, ignore it.  If the
					// autoformat dialog settings are null, then that indicates a change in
					// value for the property, otherwise convert the autoformat string into
					// the property type and set it.
					//
					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(HierarchyChart));

					if (host != null)
						trans = host.CreateTransaction("Auto Format");

					try
					{
						foreach (DataColumn dataColumn in data.Table.Columns)
						{
							object val = data[dataColumn];
							PropertyDescriptor property = props[dataColumn.ColumnName];

							if (property != null)
							{
								// first get the property
								object currentValue = property.GetValue(g);

								if (Convert.IsDBNull(val) || val.ToString().Length == 0)
									property.ResetValue(g);
								else
								{
									// A value that the converter cannot parse, or that the
									// property rejects, is skipped so that the remaining columns
									// are still applied.
									try
									{
										// convert the autoformat string to that of the property value
										object newValue = property.Converter.ConvertFromString(val.ToString());
										property.SetValue(g, newValue);
									}
									catch (Exception)
									{
										// swallow silently
									}
								}
							}
						}
					}
					finally
					{
						// Committed in the finally block, so the transaction is closed even when
						// applying a value throws.
						if (trans != null)
							trans.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Follows the same flow as the GanttSheet action list: show the dialog, and on OK apply
		/// the styles between the change notifications through GanttSheet.SetDesignTimeBarStyles.
		/// </summary>
		private void EditBarStyle()
		{
			HierarchyChart g = chart;

			if (editor == null)
				editor = new ActivityBarStylesDialog();

            ActivityBarStyleCollection style = g.ActivityBarStyles;
			editor.Styles = style;

			if (editor.ShowDialog() == DialogResult.OK)
			{
				PropertyDescriptor prop = TypeDescriptor.GetProperties(g)["ActivityBarStyles"];
				IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));

				if (svc != null)
					svc.OnComponentChanging(g, prop);

                GanttSheet.SetDesignTimeBarStyles(g, style, editor.Styles);

				if (svc != null)
					svc.OnComponentChanged(g, prop, style, style);
			}
		}

		private void EditColumns()
		{
			EditorServiceContext.EditValue(designer, chart, "TableColumns");
		}

		/// <summary>
		/// Throws ArgumentException when the chart exposes no property of that name.
		/// </summary>
		private PropertyDescriptor GetPropertyByName(String propName)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propName];

			if (prop == null)
				throw new ArgumentException("Matching HierarchyChart property not found!", propName);

			return prop;
		}

		/// <summary>
		/// The order of additions sets the panel order: data, column and bar-style methods,
		/// behavior flags filtered by chart kind (GanttChart gets the constraint item,
		/// ScheduleChart the two reservation items), table flags, and finally AutoFormat in the
		/// "All" category.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();

			items.Add(new DesignerActionPropertyItem("GanttModel", "Choose Data Model", "Data", "Sets the Gantt data model displayed by the control"));
			items.Add(new DesignerActionPropertyItem("FirstVisibleTime", "Set Date", "Appearance", "Sets the first visible date"));

			items.Add(new DesignerActionMethodItem(this, "EditColumns", "Edit Columns...", "Appearance", true));
			items.Add(new DesignerActionMethodItem(this, "ResetDefaultColumns", "Reset Default Columns", "Appearance", true));

			items.Add(new DesignerActionMethodItem(this, "EditBarStyle", "Edit Bar Style...", "Appearance", true));
			items.Add(new DesignerActionMethodItem(this, "ResetDefaultBarStyle", "Reset Default Bar Styles", "Appearance", true));

			// behaviors
			//

			items.Add(new DesignerActionPropertyItem("CanEditActivities", "Enable Editing Activity Bars", "Behavior", "Enable editing activity bars with the mouse pointer."));

			if (chart is GanttChart)
			{
				items.Add(new DesignerActionPropertyItem("CanCreateConstraint", "Enable Creating Constraints", "Behavior",
					"Enable creating constraint links with the mouse pointer."));
			}
			else if (chart is ScheduleChart)
			{
				items.Add(new DesignerActionPropertyItem("CanCopyReservation", "Enable Copying Reservations", "Behavior",
					"Enable copying a reservation the mouse pointer."));
				items.Add(new DesignerActionPropertyItem("CanMoveReservation", "Enable Moving Reservations", "Behavior",
					"Enable changing the resource of a reservation the mouse pointer."));
			}

			items.Add(new DesignerActionPropertyItem("CanResizeRows", "Enable Resizing Rows", "Behavior", "Enable resizing rows of the table with the mouse pointer"));
			items.Add(new DesignerActionPropertyItem("CanResizeTableColumns", "Enable Resizing Columns", "Behavior", "Enable resizing columns of the table with the mouse pointer"));
			items.Add(new DesignerActionPropertyItem("CanMoveTableColumns", "Enable Moving Columns", "Behavior", "Enable changing the order of columns with the mouse pointer"));

			items.Add(new DesignerActionMethodItem(this, "AutoFormat", "Auto Format...", "All", true));

			return items;
		}

		private void ResetDefaultBarStyle()
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
			IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            // Captured before the reset so the same reference can be reported to
            // OnComponentChanged.
            ActivityBarStyleCollection styles = chart.ActivityBarStyles;
			
			if (svc != null)
				svc.OnComponentChanging(chart, prop);

			chart.ResetActivityBarStyles();
			
			if (svc != null)
				svc.OnComponentChanged(chart, prop, styles, styles);
		}

		public void ResetDefaultColumns()
		{
			// Change notifications tell the designer that the columns were reset.
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["TableColumns"];
			IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			// The reset itself goes through GanttTable.ResetColumns, while notifications name the
			// chart's TableColumns property and pass this reference as both old and new value.
			object columns = chart.TableColumns;

			if (svc != null)
				svc.OnComponentChanging(chart, prop);

			chart.GanttTable.ResetColumns();

			if (svc != null)
				svc.OnComponentChanged(chart, prop, columns, columns);
		}

		#region Properties

		/// <summary>
		/// For a chart that is not a ScheduleChart the getter returns false and the setter does
		/// nothing; the two reservation properties and CanCreateConstraint follow the same pattern.
		/// </summary>
		public bool CanCopyReservation
		{
			get { return chart is ScheduleChart && ((ScheduleChart)chart).CanCopyReservation; }
			set
			{
				if (chart is ScheduleChart)
					GetPropertyByName("CanCopyReservation").SetValue(chart, value);
			}
		}

		public bool CanCreateConstraint
		{
			get { return chart is GanttChart && ((GanttChart)chart).CanCreateConstraint; }
			set
			{
				if (chart is GanttChart)
					GetPropertyByName("CanCreateConstraint").SetValue(chart, value);
			}
		}

		public bool CanEditActivities
		{
			get { return chart.CanEditActivities; }
			set { GetPropertyByName("CanEditActivities").SetValue(chart, value); }
		}

		public bool CanMoveReservation
		{
			get { return chart is ScheduleChart && ((ScheduleChart)chart).CanMoveReservation; }
			set
			{
				if (chart is ScheduleChart)
					GetPropertyByName("CanMoveReservation").SetValue(chart, value);
			}
		}

		public bool CanMoveTableColumns
		{
			get { return chart.CanMoveTableColumns; }
			set { GetPropertyByName("CanMoveTableColumns").SetValue(chart, value); }
		}

		public bool CanResizeRows
		{
			get { return chart.CanResizeRows; }
			set { GetPropertyByName("CanResizeRows").SetValue(chart, value); }
		}

		public bool CanResizeTableColumns
		{
			get { return chart.CanResizeTableColumns; }
			set { GetPropertyByName("CanResizeTableColumns").SetValue(chart, value); }
		}

		public DateTime FirstVisibleTime
		{
			get { return chart.FirstVisibleTime; }
			set { GetPropertyByName("FirstVisibleTime").SetValue(chart, value); }
		}

		public IGanttModel GanttModel
		{
			get { return chart.GanttModel; }
			set { GetPropertyByName("GanttModel").SetValue(chart, value); }
		}

		public bool RowHeadersVisible
		{
			get { return chart.RowHeadersVisible; }
			set { GetPropertyByName("RowHeadersVisible").SetValue(chart, value); }
		}

		#endregion
	}

	#endregion

	#region HierarchyChartAutoFormatDialog

	/// <summary>
	/// Modal picker for style schemes. button1 closes the dialog with OK and records the list
	/// selection; button2 closes it with Cancel.
	/// </summary>
	internal class HierarchyChartAutoFormatDialog : Form
	{
		private HierarchyChart _chart;
		private DataSet _dataSet;
		private Panel _panel;
		private HierarchyChart _previewChart;
		private ListBox _styleNames;
		private Button button1;
		private Button button2;
		private IContainer components;
		private Label label1;
		private Label label2;
		/// <summary>
		/// List index captured when OK is clicked; it stays -1 until then.
		/// </summary>
		private int selectedIndex;

		public HierarchyChartAutoFormatDialog(HierarchyChart chart)
		{
			selectedIndex = -1;
			_dataSet = new DataSet();
			// Invariant culture keeps string comparison and sorting in the scheme tables
			// independent of the machine's culture.
			_dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
			_chart = chart;

			this.ShowInTaskbar = false;
			this.InitializeComponent();

			// create a GanttChart or ScheduleChart depending on the type of the chart
			//
			if (chart is GanttChart)
				_previewChart = new GanttChart();
			else
				_previewChart = new ScheduleChart();

			// The preview gets a single Name column in place of its default columns.
			_previewChart.TableColumns.Clear();
			TreeColumn col = new TreeColumn("Name", "Name");
			_previewChart.FirstVisibleTime = DateTime.Now;
			_previewChart.TableColumns.Add(col);
			_previewChart.Dock = DockStyle.Fill;
			_panel.Controls.Add(_previewChart);
			// The splitter is set after docking, and the column width is derived from it. For
			// example, a 20-pixel row header gives 150 - 20 + 5 = 135.
			_previewChart.SplitterPosition = 150;
			col.Width = _previewChart.SplitterPosition - _previewChart.RowHeaderWidth + 5;

			// Schemes and preview data are loaded before the list box is bound below, because
			// selection changes restyle the preview.
			this.FillDataSetWithStyles();
			this.AddDataToHierarchyChart();

			_styleNames.DataSource = _dataSet.Tables["Scheme"];
			// Replaces the DisplayMember set in InitializeComponent; each entry shows its row's
			// SchemeName column.
			_styleNames.DisplayMember = "SchemeName";

			this.Focus();
		}

		/// <summary>
		/// Builds a sample model and disables the preview so it cannot be edited. The model has one
		/// parent activity with three children, one of them a milestone linked from the first child
		/// by a finish-to-finish constraint. It also has a separate top-level activity and two
		/// top-level resources, one of which has three children.
		/// </summary>
		private void AddDataToHierarchyChart()
		{
			_previewChart.Enabled = false;

			SimpleGanttModel model = new SimpleGanttModel();
			IActivity root = model.NewActivity();
			root.Name = "Activity #1";
			model.Activities.Add(root);

			IActivity child1 = model.NewActivity();
			child1.Name = "Activity #2";
			child1.StartTime = DateTime.Now;
			child1.Duration = new TimeSpan(7, 0, 0, 0);
			root.ChildActivities.Add(child1);

			IActivity child2 = model.NewActivity();
			child2.StartTime = DateTime.Now.Add(new TimeSpan(1, 0, 0, 0));
			child2.Duration = new TimeSpan(5, 0, 0, 0);
			child2.Name = "Activity #3";
			root.ChildActivities.Add(child2);

			IActivity child3 = model.NewActivity();
			child3.Name = "Activity #4";
			child3.StartTime = DateTime.Now.Add(new TimeSpan(6, 0, 0, 0));
			child3.Duration = new TimeSpan(2, 0, 0, 0);
			child3.Milestone = true;
			root.ChildActivities.Add(child3);

			IConstraint constraint = model.NewConstraint(child1, child3, ConstraintType.FinishToFinish);
			model.Constraints.Add(constraint);

			IActivity child4 = model.NewActivity();
			child4.StartTime = DateTime.Now;
			child4.Duration = new TimeSpan(5, 0, 0, 0);
			child4.Name = "Activity #5";
			model.Activities.Add(child4);

			IResource root2 = model.NewResource();
			root2.Name = "Resource #1";
			model.Resources.Add(root2);

			IResource child5 = model.NewResource();
			child5.Name = "Resource #2";
			root2.ChildResources.Add(child5);

			IResource child6 = model.NewResource();
			child6.Name = "Resource #3";
			root2.ChildResources.Add(child6);

			IResource child7 = model.NewResource();
			child7.Name = "Resource #4";
			root2.ChildResources.Add(child7);

			IResource child8 = model.NewResource();
			child8.Name = "Resource #5";
			model.Resources.Add(child8);

			// The model is attached and the table expanded before reservations are added. For a
			// ScheduleChart, activities #2 to #5 are each reserved on resources #2 to #5 in turn.
			_previewChart.GanttModel = model;
			_previewChart.GanttTable.ExpandAll();

			// populate a schedule model with reservations 
			//
			if (_previewChart is ScheduleChart)
			{
				IReservation res = model.NewReservation(child1, child5);
				model.Reservations.Add(res);

				res = model.NewReservation(child2, child6);
				model.Reservations.Add(res);

				res = model.NewReservation(child3, child7);
				model.Reservations.Add(res);

				res = model.NewReservation(child4, child8);
				model.Reservations.Add(res);
			}
		}

		/// <summary>
		/// Stores the selection only; the button's DialogResult closes the form with OK.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			selectedIndex = _styleNames.SelectedIndex;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// The schema is read first so the XML rows load into typed tables. Both streams are
		/// embedded resources, and GetManifestResourceStream returns null for a name that is
		/// absent.
		/// </summary>
		private void FillDataSetWithStyles()
		{
			System.Reflection.Assembly ass = typeof(HierarchyChartAutoFormatDialog).Assembly;
			System.IO.Stream schemaStream = ass.GetManifestResourceStream("QUAVANIA.Views.Gantt.Windows.Forms.Design.templates.xsd");
			System.IO.Stream xmlStream = ass.GetManifestResourceStream("QUAVANIA.Views.Gantt.Windows.Forms.Design.templates.xml");

			_dataSet.ReadXmlSchema(schemaStream);
			_dataSet.ReadXml(xmlStream);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._styleNames = new System.Windows.Forms.ListBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this._panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Styles:";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(152, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Preview:";
			// 
			// _styleNames
			// 
			this._styleNames.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this._styleNames.DisplayMember = "SchemaName";
			this._styleNames.IntegralHeight = false;
			this._styleNames.Location = new System.Drawing.Point(8, 24);
			this._styleNames.Name = "_styleNames";
			this._styleNames.Size = new System.Drawing.Size(136, 188);
			this._styleNames.TabIndex = 5;
			this._styleNames.SelectedIndexChanged += new System.EventHandler(this.SelectedStyleIndexChanged);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button1.Location = new System.Drawing.Point(336, 215);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 24);
			this.button1.TabIndex = 6;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button2.Location = new System.Drawing.Point(416, 215);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(72, 24);
			this.button2.TabIndex = 7;
			this.button2.Text = "Cancel";
			// 
			// _panel
			// 
			this._panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this._panel.Location = new System.Drawing.Point(152, 24);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(336, 184);
			this._panel.TabIndex = 8;
			// 
			// HierarchyChartAutoFormatDialog
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(498, 247);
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
			this.Name = "HierarchyChartAutoFormatDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Styles";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Zooming runs in OnLoad, once the form and preview have their sizes, so ZoomToFit fits
		/// the sample bars into the visible area with a TimeMargin of 10.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_previewChart.GanttSheet.TimeMargin = 10;
			_previewChart.GanttSheet.ZoomToFit(false);
		}

		/// <summary>
		/// Applies the selected row to the preview with the same rules AutoFormat uses on the real
		/// chart, then repaints.
		/// </summary>
		private void SelectedStyleIndexChanged(object sender, EventArgs e)
		{
			DataRow row = ((DataRowView)_styleNames.Items[_styleNames.SelectedIndex]).Row;

			// update the preview chart according to the current settings in the datarow
			//
			if (row != null)
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(HierarchyChart));

				foreach (DataColumn dataColumn in row.Table.Columns)
				{
					object val = row[dataColumn];
					PropertyDescriptor property = props[dataColumn.ColumnName];

					if (property != null)
					{
						if (Convert.IsDBNull(val) || val.ToString().Length == 0)
							property.ResetValue(_previewChart);
						else
						{
							try
							{
								// convert the autoformat string to that of the property value
								object newValue = property.Converter.ConvertFromString(val.ToString());
								property.SetValue(_previewChart, newValue);
							}
							catch (Exception)
							{
								// swallow silently
							}
						}
					}
				}
			}

			_previewChart.Invalidate();
		}

		/// <summary>
		/// Row of the item chosen when OK was clicked. Read it only after an OK result, since
		/// selectedIndex is -1 otherwise.
		/// </summary>
		public DataRow SelectedData
		{
			get
			{
				if (_styleNames != null)
					return ((DataRowView)_styleNames.Items[selectedIndex]).Row;

				return null;
			}
		}
	}

	#endregion
}
