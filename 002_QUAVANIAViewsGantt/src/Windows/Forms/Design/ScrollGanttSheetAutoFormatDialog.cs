/*
 * Modal dialog that lists style schemes loaded from embedded XSD and XML resources into a DataSet
 * and previews them on a sample chart. Selecting a scheme copies its row's values onto the
 * preview's sheet, using the same column-to-property mapping the action list later applies to the
 * real sheet. Clicking OK stores the selected list index, and SelectedData turns that index back
 * into the scheme row. The preview is a GanttChart for activity sheets and a ScheduleChart
 * otherwise.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using QUAVANIA.Views.Gantt.Data;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
    internal class ScrollGanttSheetAutoFormatDialog : Form
    {
        ScrollGanttSheet _chart;
        DataSet _dataSet;
        Panel _panel;
        HierarchyChart _previewChart;
        ListBox _styleNames;
        Button button1;
        Button button2;
        private IContainer components;
        Label label1;
        Label label2;
        /// <summary>
        /// List index captured when OK is clicked; it stays -1 until then.
        /// </summary>
        int selectedIndex;

        /// <summary>
        /// Order matters: InitializeComponent must run before the preview is added to _panel, and
        /// the DataSet must be filled before its Scheme table is bound to the list. The
        /// DisplayMember set here, "SchemeName", replaces the one set in InitializeComponent.
        /// </summary>
        public ScrollGanttSheetAutoFormatDialog( ScrollGanttSheet chart )
        {
            this.selectedIndex = -1;
            this._dataSet = new DataSet();
            this._dataSet.Locale = CultureInfo.InvariantCulture;

            this._chart = chart;

            this.ShowInTaskbar = false;
            this.InitializeComponent();

            this._previewChart = chart is ScrollActivitySheet ? 
				(HierarchyChart)new GanttChart() : (HierarchyChart)new ScheduleChart();

            _previewChart.GanttTable.Visible = false;
            _previewChart.FirstVisibleTime = DateTime.Now;
            _previewChart.Dock = DockStyle.Fill;


            _panel.Controls.Add( _previewChart );

            FillDataSetWithStyles();
            AddDataToScrollGanttSheet();
            this._styleNames.DataSource =
                this._dataSet.Tables["Scheme"];
            this._styleNames.DisplayMember = "SchemeName";
            this.Focus();
        }

        /// <summary>
        /// Builds a small fixed model. Activity 1 is the parent of activities 2, 3 and 4, activity
        /// 5 stands alone, and a finish-to-start link joins 2 to 4. In days from now, 2 runs 0 to
        /// 7, 3 runs 1 to 6, milestone 4 runs 6 to 8 and 5 runs 0 to 5, so the sample spans about
        /// eight days. Resource 1 holds resources 2 to 4, and resource 5 stands alone. The chart is
        /// disabled so the preview cannot be edited.
        /// </summary>
        void AddDataToScrollGanttSheet()
        {
            this._previewChart.Enabled = false;

            SimpleGanttModel gm = new SimpleGanttModel();

            IActivity activity1 = gm.NewActivity();
            activity1.Name = "Activity #1";
            gm.Activities.Add( activity1 );

            IActivity activity2 = gm.NewActivity();
            activity2.Name = "Activity #2";
            activity2.StartTime = DateTime.Now;
            activity2.Duration = new TimeSpan( 7, 0, 0, 0 );
			activity1.ChildActivities.Add( activity2 );

            IActivity activity3 = gm.NewActivity();
            activity3.StartTime = DateTime.Now.Add(
                new TimeSpan( 1, 0, 0, 0 ) );
            activity3.Duration = new TimeSpan( 5, 0, 0, 0 );
            activity3.Name = "Activity #3";
            activity1.ChildActivities.Add( activity3 );


			IActivity activity4 = gm.NewActivity();
            activity4.Name = "Activity #4";
            activity4.StartTime = DateTime.Now.Add(
                new TimeSpan( 6, 0, 0, 0 ) );
            activity4.Duration = new TimeSpan( 2, 0, 0, 0 );
            activity4.Milestone = true;
            activity1.ChildActivities.Add( activity4 );

            IConstraint constraint1 = gm.NewConstraint(
                activity2, activity4, ConstraintType.FinishStart );
            gm.Constraints.Add( constraint1 );

            IActivity activity5 = gm.NewActivity();
            activity5.StartTime = DateTime.Now;
            activity5.Duration = new TimeSpan( 5, 0, 0, 0 );
            activity5.Name = "Activity #5";
            gm.Activities.Add( activity5 );

            IResource resource1 = gm.NewResource();
            resource1.Name = "Resource #1";
            gm.Resources.Add( resource1 );

            IResource resource2 = gm.NewResource();
            resource2.Name = "Resource #2";
            resource1.ChildResources.Add( resource2 );

            IResource resource3 = gm.NewResource();
            resource3.Name = "Resource #3";
            resource1.ChildResources.Add( resource3 );

            IResource resource4 = gm.NewResource();
            resource4.Name = "Resource #4";
            resource1.ChildResources.Add( resource4 );

            IResource resource5 = gm.NewResource();
            resource5.Name = "Resource #5";
            gm.Resources.Add( resource5 );

            this._previewChart.GanttModel = gm;
            this._previewChart.GanttTable.ExpandAll();

			// Reservations pair activities 2 to 5 with resources 2 to 5, one to one. They are
			// built only for a schedule preview and are added after the model has been assigned to
			// the chart.
			if( this._previewChart is ScheduleChart ) {
				IReservation res = gm.NewReservation( activity2, resource2 );
				gm.Reservations.Add( res );

				res = gm.NewReservation( activity3, resource3 );
				gm.Reservations.Add( res );

				res = gm.NewReservation( activity4, resource4 );
				gm.Reservations.Add( res );

				res = gm.NewReservation( activity5, resource5 );
				gm.Reservations.Add( res );
			}
        }

        /// <summary>
        /// Only the OK button records the choice; Cancel leaves selectedIndex unchanged.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.selectedIndex = this._styleNames.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if( this.components != null )
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The schema is read first so the XML rows load into the columns it defines. The resource
        /// names are fixed and must match the embedded files.
        /// </summary>
        void FillDataSetWithStyles()
        {
            Assembly assem =
                typeof( ScrollGanttSheetAutoFormatDialog ).Assembly;
            Stream st1 = assem.GetManifestResourceStream(
                "QUAVANIA.Views.Gantt.Windows.Forms.Design.stemplates.xsd" );
            Stream st2 = assem.GetManifestResourceStream(
                "QUAVANIA.Views.Gantt.Windows.Forms.Design.stemplates.xml" );
            this._dataSet.ReadXmlSchema( st1 );
            this._dataSet.ReadXml( st2 );
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this._styleNames = new ListBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this._panel = new Panel();
            this.SuspendLayout();
            this.label1.ImeMode = ImeMode.NoControl;
            this.label1.Location = new Point( 8, 8 );
            this.label1.Name = "label1";
            this.label1.Size = new Size( 100, 23 );
            this.label1.TabIndex = 3;
            this.label1.Text = "Styles:";
            this.label2.Anchor = ((AnchorStyles)(AnchorStyles.Top | 
                AnchorStyles.Right));
            this.label2.ImeMode = ImeMode.NoControl;
            this.label2.Location = new Point( 152, 8 );
            this.label2.Name = "label2";
            this.label2.Size = new Size( 112, 16 );
            this.label2.TabIndex = 4;
            this.label2.Text = "Preview:";
            this._styleNames.Anchor = ((AnchorStyles)(((AnchorStyles.Top | 
                AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this._styleNames.DisplayMember = "SchemaName";
            this._styleNames.IntegralHeight = false;
            this._styleNames.Location = new Point( 8, 24 );
            this._styleNames.Name = "_styleNames";
            this._styleNames.Size = new Size( 136, 188 );
            this._styleNames.TabIndex = 5;
            this._styleNames.SelectedIndexChanged += new EventHandler( this.SelectedStyleIndexChanged );
            this.button1.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | 
                AnchorStyles.Right));
            this.button1.DialogResult = DialogResult.OK;
            this.button1.ImeMode = ImeMode.NoControl;
            this.button1.Location = new Point( 336, 215 );
            this.button1.Name = "button1";
            this.button1.Size = new Size( 72, 24 );
            this.button1.TabIndex = 6;
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler( this.button1_Click );
            this.button2.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | 
                AnchorStyles.Right));
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.ImeMode = ImeMode.NoControl;
            this.button2.Location = new Point( 416, 215 );
            this.button2.Name = "button2";
            this.button2.Size = new Size( 72, 24 );
            this.button2.TabIndex = 7;
            this.button2.Text = "Cancel";
            this._panel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | 
                AnchorStyles.Bottom) | AnchorStyles.Right)));
            this._panel.Location = new Point( 152, 24 );
            this._panel.Name = "_panel";
            this._panel.Size = new Size( 336, 184 );
            this._panel.TabIndex = 8;
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new Size( 5, 13 );
            this.CancelButton = this.button2;
            this.ClientSize = new Size( 498, 247 );
            this.ControlBox = false;
            this.Controls.Add( this._panel );
            this.Controls.Add( this.button2 );
            this.Controls.Add( this.button1 );
            this.Controls.Add( this._styleNames );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.label1 );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ImeMode = ImeMode.NoControl;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScrollGanttSheetAutoFormatDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Styles";
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Runs after the constructor has set the sample model, so zooming with a TimeMargin of 10
        /// fits the roughly eight-day sample into the preview.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad( e );
            _previewChart.GanttSheet.TimeMargin = 10;
            _previewChart.GanttSheet.ZoomToFit( false );
        }

        /// <summary>
        /// Applies the selected scheme to the preview only, with the same rules as AutoFormat:
        /// empty or DBNull cells reset the property, other text is converted, and text the
        /// converter rejects leaves the value as it was. No transaction is used because the preview
        /// chart is created here and is not part of the designed form. Invalidate then repaints the
        /// preview.
        /// </summary>
        void SelectedStyleIndexChanged(
            object sender, EventArgs e )
        {
            DataRow row = ((DataRowView)this._styleNames.Items[
                this._styleNames.SelectedIndex]).Row;
            if( row != null ) {
                PropertyDescriptorCollection props =
                    TypeDescriptor.GetProperties( typeof( ScrollGanttSheet ) );
                foreach( DataColumn col in row.Table.Columns ) {
                    object value1 = row[col];
                    PropertyDescriptor propDesc =
                        props[col.ColumnName];
                    if( propDesc != null ) {
                        if( Convert.IsDBNull( value1 ) ||
                            value1.ToString().Length == 0 ) {
                            propDesc.ResetValue(
                                this._previewChart.ScrollGanttSheet );
                        }
                        else {
                            try {
                                object value2 =
                                    propDesc.Converter.ConvertFromString(
                                    value1.ToString() );
                                propDesc.SetValue(
                                    this._previewChart.ScrollGanttSheet,
                                    value2 );
                            }
                            catch( Exception ) {
                                // Keep the original value.
                            }
                        }
                    }
                }
            }
            this._previewChart.Invalidate();
        }

        /// <summary>
        /// Returns the row behind the list item at the index stored by the OK click, and returns
        /// null only when the list box is null.
        /// </summary>
        public DataRow SelectedData
        {
            get {
                if( _styleNames != null ) {
                    return ((DataRowView)_styleNames.Items[
                        this.selectedIndex]).Row;
                }
                return null;   
            }
        }
    }
}
