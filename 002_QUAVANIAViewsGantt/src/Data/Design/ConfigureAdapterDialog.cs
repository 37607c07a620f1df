/*
 * Runs a four-page wizard that edits how a GenericGanttModelAdapter maps DataSet tables and
 * columns onto activities, constraints, resources and reservations. The constructor takes a deep
 * working copy of the adapter passed in, and every page edits only that copy. ApplyChanges copies
 * it back onto the adapter passed in, so a caller that never calls ApplyChanges leaves that
 * adapter untouched. Each page fills the shared list box with fixed key-column rows
 * (StaticColumnMapping, which read and write a named adapter property), followed by the page's own
 * editable ColumnMapping objects. The column and property combos then edit whichever row is
 * selected. Table and column choices come from the DataSets in the adapter's design container, and
 * property choices come from a throwaway Gantt object of the page's kind.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt;
using System.Reflection;
#endregion

namespace QUAVANIA.Views.Gantt.Data.Design
{
	/// <summary>
	/// Modal form: Finish closes with DialogResult.OK and Cancel with DialogResult.Cancel, and the
	/// form itself never applies the edits.
	/// </summary>
	internal class ConfigureAdapterDialog : Form
	{
		#region Fields
		/// <summary>
		/// The adapter the dialog was opened for; only ApplyChanges writes to it, and its Site must
		/// be set because the constructor reads its container.
		/// </summary>
		private GenericGanttModelAdapter _editedAdapter;
		/// <summary>
		/// Working copy edited by all pages; its property lists hold the very ColumnMapping objects
		/// shown in the list box, so editing an editable row edits this copy.
		/// </summary>
		private GenericGanttModelAdapter _adapter;
		/// <summary>
		/// Page shown now; Next and Previous step it by one through WizardPage's declared order.
		/// </summary>
		private ConfigureAdapterDialog.WizardPage _currentPage;
		private Label activitiesPageDescription;
		private Label activitiesPageTitle;
		private Button addButton;
		private Button cancelButton;
		private ComboBox columnNameCombo;
		private Label constraintsPageDescription;
		private Label constraintsPageTitle;
		private ComboBox dataSetTemplateCombo;
		private Button finishButton;
		private HelpProvider helpProvider;
		private Label label2;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Label label8;
		private ListBox mappingsListBox;
		private Button nextButton;
		private Label pageDescription;
		private Label pageTitle;
		private Panel panel1;
		private PictureBox pictureBox1;
		private Button previousButton;
		private ComboBox propertyNameCombo;
		private Button removeButton;
		private Label reservationsPageDescription;
		private Label reservationsPageTitle;
		private Label resourcesPageDescription;
		private Label resourcesPageTitle;
		private ComboBox tableNameCombo;
		/// <summary>
		/// Fallback model used only to create sample objects for the property lists when the
		/// working copy has no GanttModel.
		/// </summary>
		private SimpleGanttModel _fakeGanttModel;
		/// <summary>
		/// Set while an editor writes back into the selected row, so the list box's
		/// SelectedIndexChanged does not reload the editors from the row being changed.
		/// </summary>
		private bool _validatingMappingEditors = false;
		private Container components = null;
		#endregion

		#region Constructors
		public ConfigureAdapterDialog (GenericGanttModelAdapter adapter)
		{
			InitializeComponent();

			_fakeGanttModel = new SimpleGanttModel ();

			_editedAdapter = adapter;
			// Editing a copy lets the caller discard all edits simply by not calling ApplyChanges.
			_adapter = CopyAdapter (adapter);

			// The banner image is loaded from a resource embedded in this assembly.
			Stream imageStream = this.GetType().Assembly.GetManifestResourceStream ("QUAVANIA.Views.Gantt.Resources.ImageBanner.png");
			this.pictureBox1.Image = Image.FromStream (imageStream);
			imageStream.Close ();

			// Add the DataSets of the adapter container to the templates combo.
			List<DataSet> dataSets = new List<DataSet> ();
			// The adapter must be sited in a container here; every component of that container
			// that is a DataSet becomes a template choice.
			foreach (var component in _editedAdapter.Site.Container.Components)
			{
				if (component is DataSet)
				{
					dataSets.Add ((DataSet) component);
				}
			}
			this.dataSetTemplateCombo.Items.AddRange (dataSets.ToArray ());

			// Start on the first page.
            this.SetCurrentPage (WizardPage.ActivityPage);
		} // ctor
		#endregion

		#region Methods
		/// <summary>
		/// Appends an empty mapping to the current page's editable list and rebuilds the list box;
		/// editable rows follow the fixed rows, so the new row is the last item, and selecting it
		/// shows it in the editors.
		/// </summary>
		private void addButton_Click (object sender, EventArgs e)
		{
			GetPropertyMappings ().Add (new GenericGanttModelAdapter.ColumnMapping ());
			FillCurrentPage ();
			UpdateButtonStates ();
			this.mappingsListBox.SelectedIndex = this.mappingsListBox.Items.Count - 1;
		} // addButton_Click

		/// <summary>
		/// Copies the working copy's tables, key columns and property lists onto the adapter passed
		/// in; calling it twice gives the same result because the lists are rebuilt rather than
		/// appended.
		/// </summary>
		public void ApplyChanges ()
		{
			CloneAdapter (_adapter, _editedAdapter);
		} // ApplyChanges

		/// <summary>
		/// Copies the four table names and the ten key-column names, then rebuilds each property
		/// list; GanttModel and anything else not listed here stays as it was on the destination.
		/// </summary>
		private void CloneAdapter (GenericGanttModelAdapter source, GenericGanttModelAdapter destination)
		{
			destination.ActivitiesTableName = source.ActivitiesTableName;
			destination.ConstraintsTableName = source.ConstraintsTableName;
			destination.ResourcesTableName = source.ResourcesTableName;
			destination.ReservationsTableName = source.ReservationsTableName;

			destination.ActivityIDColumnName = source.ActivityIDColumnName;
			destination.ActivityParentIDColumnName = source.ActivityParentIDColumnName;
			destination.ActivityIndexColumnName = source.ActivityIndexColumnName;
			destination.ConstraintFromActivityIDColumnName = source.ConstraintFromActivityIDColumnName;
			destination.ConstraintToActivityIDColumnName = source.ConstraintToActivityIDColumnName;
			destination.ResourceIDColumnName = source.ResourceIDColumnName;
			destination.ResourceParentIDColumnName = source.ResourceParentIDColumnName;
			destination.ResourceIndexColumnName = source.ResourceIndexColumnName;
			destination.ReservationActivityIDColumnName = source.ReservationActivityIDColumnName;
			destination.ReservationResourceIDColumnName = source.ReservationResourceIDColumnName;

			CloneProperties (source.ActivityProperties, destination.ActivityProperties);
			CloneProperties (source.ConstraintProperties, destination.ConstraintProperties);
			CloneProperties (source.ResourceProperties, destination.ResourceProperties);
			CloneProperties (source.ReservationProperties, destination.ReservationProperties);
		} // CloneAdapter

		/// <summary>
		/// Clears the destination first, then adds a new ColumnMapping per source entry, so source
		/// and destination never share mapping objects and later edits to one do not show in the
		/// other; an empty source leaves an empty destination.
		/// </summary>
		private void CloneProperties (List<GenericGanttModelAdapter.ColumnMapping> source, List<GenericGanttModelAdapter.ColumnMapping> destination)
		{
            destination.Clear();
            foreach (GenericGanttModelAdapter.ColumnMapping mapping in source)
            {
                GenericGanttModelAdapter.ColumnMapping newMapping = new GenericGanttModelAdapter.ColumnMapping(mapping.ColumnName, mapping.PropertyName);
                destination.Add(newMapping);
            }
		} // CloneProperties

		private void columnNameCombo_SelectedIndexChanged (object sender, EventArgs e)
		{
			this.ValidateColumnName ();
		} // columnNameCombo_SelectedIndexChanged

		private void columnNameCombo_Validated (object sender, EventArgs e)
		{
			this.ValidateColumnName ();
		} // columnNameCombo_Validated

		/// <summary>
		/// Builds a fresh adapter and fills it through CloneAdapter, so its mapping lists hold new
		/// objects rather than those of the adapter passed in.
		/// </summary>
		private GenericGanttModelAdapter CopyAdapter (GenericGanttModelAdapter adapter)
		{
			GenericGanttModelAdapter clonedAdapter = new GenericGanttModelAdapter ();
			this.CloneAdapter (adapter, clonedAdapter);
			return clonedAdapter;
		} // CopyAdapter

		/// <summary>
		/// Sample objects exist only so FillPropertyCombo can read their properties; they come from
		/// the working copy's GanttModel, or from the fake model when that is null.
		/// </summary>
		private IActivity CreateTempActivity ()
		{
			return (_adapter.GanttModel ?? _fakeGanttModel).NewActivity ();
		} // CreateTempActivity

		/// <summary>
		/// A constraint needs two activities; the constraint type is fixed because only the
		/// property list of the result is used.
		/// </summary>
		private IConstraint CreateTempConstraint ()
		{
			IActivity fromActivity = this.CreateTempActivity ();
			IActivity toActivity = this.CreateTempActivity ();
			return (_adapter.GanttModel ?? _fakeGanttModel).NewConstraint (fromActivity, toActivity, ConstraintType.FinishToStart);
		} // CreateTempConstraint

		private IReservation CreateTempReservation ()
		{
			IActivity activity = this.CreateTempActivity ();
			IResource resource = this.CreateTempResource ();
			return (_adapter.GanttModel ?? _fakeGanttModel).NewReservation (activity, resource);
		} // CreateTempReservation

		private IResource CreateTempResource ()
		{
			return (_adapter.GanttModel ?? _fakeGanttModel).NewResource ();
		} // CreateTempResource

		/// <summary>
		/// Choosing a DataSet repopulates the table list and then the columns of the table whose
		/// name is currently in the table combo's text.
		/// </summary>
		private void dataSetTemplateCombo_SelectedIndexChanged (object sender, EventArgs e)
		{
			FillTableNamesCombo ();
			FillColumnNamesCombo ();
		} // dataSetTemplateCombo_SelectedIndexChanged

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
            if ( disposing && (components != null) )
            {
                components.Dispose();
            } // if
			base.Dispose( disposing );
		} // Dispose

		/// <summary>
		/// Each fill method rebuilds the list box from scratch: fixed rows freshly read from the
		/// working copy, then the page's editable mappings as shared references. Example: with two
		/// activity properties the list holds five rows, indexes 0 to 2 fixed and 3 to 4 editable.
		/// </summary>
		private void FillActivityPage ()
		{
            this.pageTitle.Text = this.activitiesPageTitle.Text;
            this.pageDescription.Text = this.activitiesPageDescription.Text;
            this.tableNameCombo.Text = _adapter.ActivitiesTableName;

			// Put the special values in there first.
			List<GenericGanttModelAdapter.ColumnMapping> mappings = new List<GenericGanttModelAdapter.ColumnMapping>();
			// The fixed rows take their column text from the named adapter property and show ID,
			// ParentID and IndexInParent as the property they feed.
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ActivityIDColumnName", "ID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ActivityParentIDColumnName", "ParentID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ActivityIndexColumnName", "IndexInParent"));

			// Then the generic ones.
			mappings.AddRange (this._adapter.ActivityProperties);

			// Fill the list.
            this.mappingsListBox.Items.Clear();
            // Clearing the items drops the selection, so callers reselect a row afterwards.
            this.mappingsListBox.Items.AddRange(mappings.ToArray());

			// Fill the properties.
			IActivity testActivity = CreateTempActivity ();
			this.FillPropertyCombo (testActivity);
		} // FillActivityPage

		/// <summary>
		/// Shows the columns of the table named by the table combo's text in the selected DataSet;
		/// the list ends empty when no DataSet is selected or it has no table of that name, since
		/// the DataTableCollection name indexer returns null for an unknown name.
		/// </summary>
		private void FillColumnNamesCombo ()
		{
            DataSet dataSet = this.dataSetTemplateCombo.SelectedItem as DataSet;
            if (dataSet != null)
            {
                DataTable table = dataSet.Tables[this.tableNameCombo.Text];
				if (table != null)
				{
					object[] columns = new object[table.Columns.Count];
					// Items are DataColumn objects, shown through the combo's DisplayMember
					// ColumnName.
					table.Columns.CopyTo (columns, 0);
					this.columnNameCombo.Items.Clear ();
					this.columnNameCombo.Items.AddRange (columns);
				}
				else
				{
					this.columnNameCombo.Items.Clear ();
				}
            }
            else
            {
				this.columnNameCombo.Items.Clear ();
            }
		} // FillColumnNamesCombo

		/// <summary>
		/// Same layout as the activity page, with two fixed rows for the from and to activity key
		/// columns.
		/// </summary>
		private void FillConstraintPage ()
		{
            this.pageTitle.Text = this.constraintsPageTitle.Text;
            this.pageDescription.Text = this.constraintsPageDescription.Text;
            this.tableNameCombo.Text = _adapter.ConstraintsTableName;

			// Put the special values in there first.
			List<GenericGanttModelAdapter.ColumnMapping> mappings = new List<GenericGanttModelAdapter.ColumnMapping>();
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ConstraintFromActivityIDColumnName", "FromActivityID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ConstraintToActivityIDColumnName", "ToActivityID"));

			// Then the generic ones.
			mappings.AddRange (this._adapter.ConstraintProperties);

			// Fill the list.
            this.mappingsListBox.Items.Clear();
            this.mappingsListBox.Items.AddRange(mappings.ToArray());

			// Fill the properties.
			IConstraint testConstraint = CreateTempConstraint ();
			this.FillPropertyCombo (testConstraint);
		} // FillConstraintPage

        /// <summary>
        /// Dispatches to the page fill method; every fill resets the title, description, table
        /// name, the list box and the property choices.
        /// </summary>
        private void FillCurrentPage()
        {
            switch (this._currentPage)
            {
                case WizardPage.ActivityPage:
                    FillActivityPage();
                    break;
                case WizardPage.ConstraintPage:
                    FillConstraintPage();
                    break;
                case WizardPage.ResourcePage:
                    FillResourcePage();
                    break;
                case WizardPage.ReservationPage:
                    FillReservationPage();
                    break;
            } // switch
        } // FillCurrentPage

        /// <summary>
        /// Loads the selected row into the two editors, or blanks them when nothing is selected.
        /// The property editor is locked for fixed rows because the page sets their property name
        /// and only their column may change.
        /// </summary>
        private void FillMappingEditors()
        {
			GenericGanttModelAdapter.ColumnMapping mapping = this.mappingsListBox.SelectedItem as GenericGanttModelAdapter.ColumnMapping;
            if (mapping != null)
            {
                this.columnNameCombo.Text = mapping.ColumnName;
                this.propertyNameCombo.Text = mapping.PropertyName;
            }
            else
            {
                this.columnNameCombo.Text = "";
                this.propertyNameCombo.Text = "";
            }
            this.propertyNameCombo.Enabled = mapping != null && !(mapping is StaticColumnMapping);
            this.UpdateButtonStates ();
        } // FillMappingEditors

		/// <summary>
		/// Replaces the property choices with the browsable properties of the sample object, so
		/// each page offers only properties of its own kind of object.
		/// </summary>
		private void FillPropertyCombo (object instance)
		{
            this.propertyNameCombo.Items.Clear();
            var properties = GanttDescriptor.GetBrowsableProperties (instance);
            object[] propertiesArray = new object[properties.Count];
            properties.CopyTo (propertiesArray, 0);
            this.propertyNameCombo.Items.AddRange (propertiesArray);
		} // FillPropertyCombo

		/// <summary>
		/// Two fixed rows here, for the activity and resource key columns of a reservation.
		/// </summary>
		private void FillReservationPage ()
		{
            this.pageTitle.Text = this.reservationsPageTitle.Text;
            this.pageDescription.Text = this.reservationsPageDescription.Text;
			this.tableNameCombo.Text = _adapter.ReservationsTableName;

			// Put the special values in there first.
			List<GenericGanttModelAdapter.ColumnMapping> mappings = new List<GenericGanttModelAdapter.ColumnMapping>();
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ReservationActivityIDColumnName", "ActivityID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ReservationResourceIDColumnName", "ResourceID"));

			// Then the generic ones.
			mappings.AddRange (this._adapter.ReservationProperties);

			// Fill the list.
            this.mappingsListBox.Items.Clear();
            this.mappingsListBox.Items.AddRange(mappings.ToArray());

			// Fill the properties.
			IReservation testReservation = CreateTempReservation ();
			FillPropertyCombo (testReservation);
		} // FillReservationPage

		/// <summary>
		/// Three fixed rows, mirroring the activity page: ID, parent ID and index columns.
		/// </summary>
		private void FillResourcePage ()
		{
            this.pageTitle.Text = this.resourcesPageTitle.Text;
            this.pageDescription.Text = this.resourcesPageDescription.Text;
			this.tableNameCombo.Text = _adapter.ResourcesTableName;

			// Put the special values in there first.
			List<GenericGanttModelAdapter.ColumnMapping> mappings = new List<GenericGanttModelAdapter.ColumnMapping>();
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ResourceIDColumnName", "ID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ResourceParentIDColumnName", "ParentID"));
			mappings.Add (new ConfigureAdapterDialog.StaticColumnMapping (_adapter, "ResourceIndexColumnName", "IndexInParent"));

			// Then the generic ones.
			mappings.AddRange (this._adapter.ResourceProperties);

			// Fill the list.
            this.mappingsListBox.Items.Clear();
            this.mappingsListBox.Items.AddRange(mappings.ToArray());

			// Fill the properties.
			IResource testResource = CreateTempResource ();
			FillPropertyCombo (testResource);
		} // FillResourcePage

		/// <summary>
		/// Lists the tables of the selected DataSet; items are DataTable objects shown by
		/// TableName.
		/// </summary>
		private void FillTableNamesCombo ()
		{
            DataSet dataSet = this.dataSetTemplateCombo.SelectedItem as DataSet;
            if (dataSet != null)
            {
				object[] tables = new object[dataSet.Tables.Count];
				dataSet.Tables.CopyTo (tables, 0);
				this.tableNameCombo.Items.Clear ();
				this.tableNameCombo.Items.AddRange (tables);
            }
            else
            {
				this.tableNameCombo.Items.Clear ();
            }
		} // FillTableNamesCombo

		/// <summary>
		/// Returns the working copy's editable list for the current page, the same list the list
		/// box rows come from, so Add and Remove act on it directly; the null branch is reached
		/// only for a value outside the four pages.
		/// </summary>
		private List<GenericGanttModelAdapter.ColumnMapping> GetPropertyMappings ()
		{
			switch (_currentPage)
			{
			case WizardPage.ActivityPage:
				return _adapter.ActivityProperties;
			case WizardPage.ConstraintPage:
				return _adapter.ConstraintProperties;
			case WizardPage.ResourcePage:
				return _adapter.ResourceProperties;
			case WizardPage.ReservationPage:
				return _adapter.ReservationProperties;
			default:
				return null;
			}
		} // GetPropertyMappings

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureAdapterDialog));
			this.panel1 = new System.Windows.Forms.Panel();
			this.resourcesPageTitle = new System.Windows.Forms.Label();
			this.reservationsPageTitle = new System.Windows.Forms.Label();
			this.constraintsPageTitle = new System.Windows.Forms.Label();
			this.resourcesPageDescription = new System.Windows.Forms.Label();
			this.reservationsPageDescription = new System.Windows.Forms.Label();
			this.constraintsPageDescription = new System.Windows.Forms.Label();
			this.activitiesPageDescription = new System.Windows.Forms.Label();
			this.activitiesPageTitle = new System.Windows.Forms.Label();
			this.pageDescription = new System.Windows.Forms.Label();
			this.pageTitle = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.previousButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.finishButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.dataSetTemplateCombo = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tableNameCombo = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.mappingsListBox = new System.Windows.Forms.ListBox();
			this.label6 = new System.Windows.Forms.Label();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.columnNameCombo = new System.Windows.Forms.ComboBox();
			this.propertyNameCombo = new System.Windows.Forms.ComboBox();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Controls.Add(this.resourcesPageTitle);
			this.panel1.Controls.Add(this.reservationsPageTitle);
			this.panel1.Controls.Add(this.constraintsPageTitle);
			this.panel1.Controls.Add(this.resourcesPageDescription);
			this.panel1.Controls.Add(this.reservationsPageDescription);
			this.panel1.Controls.Add(this.constraintsPageDescription);
			this.panel1.Controls.Add(this.activitiesPageDescription);
			this.panel1.Controls.Add(this.activitiesPageTitle);
			this.panel1.Controls.Add(this.pageDescription);
			this.panel1.Controls.Add(this.pageTitle);
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Name = "panel1";
			this.helpProvider.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
			// 
			// resourcesPageTitle
			// 
			resources.ApplyResources(this.resourcesPageTitle, "resourcesPageTitle");
			this.resourcesPageTitle.Name = "resourcesPageTitle";
			this.helpProvider.SetShowHelp(this.resourcesPageTitle, ((bool)(resources.GetObject("resourcesPageTitle.ShowHelp"))));
			// 
			// reservationsPageTitle
			// 
			resources.ApplyResources(this.reservationsPageTitle, "reservationsPageTitle");
			this.reservationsPageTitle.Name = "reservationsPageTitle";
			this.helpProvider.SetShowHelp(this.reservationsPageTitle, ((bool)(resources.GetObject("reservationsPageTitle.ShowHelp"))));
			// 
			// constraintsPageTitle
			// 
			resources.ApplyResources(this.constraintsPageTitle, "constraintsPageTitle");
			this.constraintsPageTitle.Name = "constraintsPageTitle";
			this.helpProvider.SetShowHelp(this.constraintsPageTitle, ((bool)(resources.GetObject("constraintsPageTitle.ShowHelp"))));
			// 
			// resourcesPageDescription
			// 
			resources.ApplyResources(this.resourcesPageDescription, "resourcesPageDescription");
			this.resourcesPageDescription.Name = "resourcesPageDescription";
			this.helpProvider.SetShowHelp(this.resourcesPageDescription, ((bool)(resources.GetObject("resourcesPageDescription.ShowHelp"))));
			// 
			// reservationsPageDescription
			// 
			resources.ApplyResources(this.reservationsPageDescription, "reservationsPageDescription");
			this.reservationsPageDescription.Name = "reservationsPageDescription";
			this.helpProvider.SetShowHelp(this.reservationsPageDescription, ((bool)(resources.GetObject("reservationsPageDescription.ShowHelp"))));
			// 
			// constraintsPageDescription
			// 
			resources.ApplyResources(this.constraintsPageDescription, "constraintsPageDescription");
			this.constraintsPageDescription.Name = "constraintsPageDescription";
			this.helpProvider.SetShowHelp(this.constraintsPageDescription, ((bool)(resources.GetObject("constraintsPageDescription.ShowHelp"))));
			// 
			// activitiesPageDescription
			// 
			resources.ApplyResources(this.activitiesPageDescription, "activitiesPageDescription");
			this.activitiesPageDescription.Name = "activitiesPageDescription";
			this.helpProvider.SetShowHelp(this.activitiesPageDescription, ((bool)(resources.GetObject("activitiesPageDescription.ShowHelp"))));
			// 
			// activitiesPageTitle
			// 
			resources.ApplyResources(this.activitiesPageTitle, "activitiesPageTitle");
			this.activitiesPageTitle.Name = "activitiesPageTitle";
			this.helpProvider.SetShowHelp(this.activitiesPageTitle, ((bool)(resources.GetObject("activitiesPageTitle.ShowHelp"))));
			// 
			// pageDescription
			// 
			resources.ApplyResources(this.pageDescription, "pageDescription");
			this.pageDescription.Name = "pageDescription";
			this.helpProvider.SetShowHelp(this.pageDescription, ((bool)(resources.GetObject("pageDescription.ShowHelp"))));
			// 
			// pageTitle
			// 
			resources.ApplyResources(this.pageTitle, "pageTitle");
			this.pageTitle.Name = "pageTitle";
			this.helpProvider.SetShowHelp(this.pageTitle, ((bool)(resources.GetObject("pageTitle.ShowHelp"))));
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.helpProvider.SetShowHelp(this.pictureBox1, ((bool)(resources.GetObject("pictureBox1.ShowHelp"))));
			this.pictureBox1.TabStop = false;
			// 
			// previousButton
			// 
			resources.ApplyResources(this.previousButton, "previousButton");
			this.helpProvider.SetHelpString(this.previousButton, resources.GetString("previousButton.HelpString"));
			this.previousButton.Name = "previousButton";
			this.helpProvider.SetShowHelp(this.previousButton, ((bool)(resources.GetObject("previousButton.ShowHelp"))));
			this.previousButton.UseVisualStyleBackColor = true;
			this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
			// 
			// nextButton
			// 
			resources.ApplyResources(this.nextButton, "nextButton");
			this.helpProvider.SetHelpString(this.nextButton, resources.GetString("nextButton.HelpString"));
			this.nextButton.Name = "nextButton";
			this.helpProvider.SetShowHelp(this.nextButton, ((bool)(resources.GetObject("nextButton.ShowHelp"))));
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// finishButton
			// 
			resources.ApplyResources(this.finishButton, "finishButton");
			this.finishButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.helpProvider.SetHelpString(this.finishButton, resources.GetString("finishButton.HelpString"));
			this.finishButton.Name = "finishButton";
			this.helpProvider.SetShowHelp(this.finishButton, ((bool)(resources.GetObject("finishButton.ShowHelp"))));
			this.finishButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.helpProvider.SetHelpString(this.cancelButton, resources.GetString("cancelButton.HelpString"));
			this.cancelButton.Name = "cancelButton";
			this.helpProvider.SetShowHelp(this.cancelButton, ((bool)(resources.GetObject("cancelButton.ShowHelp"))));
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Name = "label2";
			this.helpProvider.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
			// 
			// dataSetTemplateCombo
			// 
			resources.ApplyResources(this.dataSetTemplateCombo, "dataSetTemplateCombo");
			this.dataSetTemplateCombo.DisplayMember = "Name";
			this.dataSetTemplateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dataSetTemplateCombo.FormattingEnabled = true;
			this.helpProvider.SetHelpString(this.dataSetTemplateCombo, resources.GetString("dataSetTemplateCombo.HelpString"));
			this.dataSetTemplateCombo.Name = "dataSetTemplateCombo";
			this.helpProvider.SetShowHelp(this.dataSetTemplateCombo, ((bool)(resources.GetObject("dataSetTemplateCombo.ShowHelp"))));
			this.dataSetTemplateCombo.Sorted = true;
			this.dataSetTemplateCombo.SelectedIndexChanged += new System.EventHandler(this.dataSetTemplateCombo_SelectedIndexChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			this.helpProvider.SetShowHelp(this.label4, ((bool)(resources.GetObject("label4.ShowHelp"))));
			// 
			// tableNameCombo
			// 
			resources.ApplyResources(this.tableNameCombo, "tableNameCombo");
			this.tableNameCombo.DisplayMember = "TableName";
			this.tableNameCombo.FormattingEnabled = true;
			this.helpProvider.SetHelpString(this.tableNameCombo, resources.GetString("tableNameCombo.HelpString"));
			this.tableNameCombo.Name = "tableNameCombo";
			this.helpProvider.SetShowHelp(this.tableNameCombo, ((bool)(resources.GetObject("tableNameCombo.ShowHelp"))));
			this.tableNameCombo.Sorted = true;
			this.tableNameCombo.Validated += new System.EventHandler(this.tableNameCombo_Validated);
			this.tableNameCombo.SelectedIndexChanged += new System.EventHandler(this.tableNameCombo_SelectedIndexChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			this.helpProvider.SetShowHelp(this.label5, ((bool)(resources.GetObject("label5.ShowHelp"))));
			// 
			// mappingsListBox
			// 
			resources.ApplyResources(this.mappingsListBox, "mappingsListBox");
			this.mappingsListBox.FormattingEnabled = true;
			this.helpProvider.SetHelpString(this.mappingsListBox, resources.GetString("mappingsListBox.HelpString"));
			this.mappingsListBox.Name = "mappingsListBox";
			this.helpProvider.SetShowHelp(this.mappingsListBox, ((bool)(resources.GetObject("mappingsListBox.ShowHelp"))));
			this.mappingsListBox.SelectedIndexChanged += new System.EventHandler(this.mappingsListBox_SelectedIndexChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			this.helpProvider.SetShowHelp(this.label6, ((bool)(resources.GetObject("label6.ShowHelp"))));
			// 
			// addButton
			// 
			resources.ApplyResources(this.addButton, "addButton");
			this.helpProvider.SetHelpString(this.addButton, resources.GetString("addButton.HelpString"));
			this.addButton.Name = "addButton";
			this.helpProvider.SetShowHelp(this.addButton, ((bool)(resources.GetObject("addButton.ShowHelp"))));
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			resources.ApplyResources(this.removeButton, "removeButton");
			this.helpProvider.SetHelpString(this.removeButton, resources.GetString("removeButton.HelpString"));
			this.removeButton.Name = "removeButton";
			this.helpProvider.SetShowHelp(this.removeButton, ((bool)(resources.GetObject("removeButton.ShowHelp"))));
			this.removeButton.UseVisualStyleBackColor = true;
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			this.helpProvider.SetShowHelp(this.label7, ((bool)(resources.GetObject("label7.ShowHelp"))));
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			this.helpProvider.SetShowHelp(this.label8, ((bool)(resources.GetObject("label8.ShowHelp"))));
			// 
			// columnNameCombo
			// 
			resources.ApplyResources(this.columnNameCombo, "columnNameCombo");
			this.columnNameCombo.DisplayMember = "ColumnName";
			this.columnNameCombo.FormattingEnabled = true;
			this.helpProvider.SetHelpString(this.columnNameCombo, resources.GetString("columnNameCombo.HelpString"));
			this.columnNameCombo.Name = "columnNameCombo";
			this.helpProvider.SetShowHelp(this.columnNameCombo, ((bool)(resources.GetObject("columnNameCombo.ShowHelp"))));
			this.columnNameCombo.Sorted = true;
			this.columnNameCombo.Validated += new System.EventHandler(this.columnNameCombo_Validated);
			this.columnNameCombo.SelectedIndexChanged += new System.EventHandler(this.columnNameCombo_SelectedIndexChanged);
			// 
			// propertyNameCombo
			// 
			resources.ApplyResources(this.propertyNameCombo, "propertyNameCombo");
			this.propertyNameCombo.DisplayMember = "Name";
			this.propertyNameCombo.FormattingEnabled = true;
			this.helpProvider.SetHelpString(this.propertyNameCombo, resources.GetString("propertyNameCombo.HelpString"));
			this.propertyNameCombo.Name = "propertyNameCombo";
			this.helpProvider.SetShowHelp(this.propertyNameCombo, ((bool)(resources.GetObject("propertyNameCombo.ShowHelp"))));
			this.propertyNameCombo.Sorted = true;
			this.propertyNameCombo.Validated += new System.EventHandler(this.propertyNameCombo_Validated);
			this.propertyNameCombo.SelectedIndexChanged += new System.EventHandler(this.propertyNameCombo_SelectedIndexChanged);
			// 
			// ConfigureAdapterDialog
			// 
			this.AcceptButton = this.finishButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.mappingsListBox);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.propertyNameCombo);
			this.Controls.Add(this.columnNameCombo);
			this.Controls.Add(this.tableNameCombo);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.dataSetTemplateCombo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.finishButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.previousButton);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigureAdapterDialog";
			this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		} // InitializeComponent
		#endregion

		/// <summary>
		/// Skipped while an editor is writing back, since replacing the row in ValidateColumnName
		/// or ValidatePropertyName can raise this event, and reloading the editors then would
		/// overwrite the text being entered.
		/// </summary>
		private void mappingsListBox_SelectedIndexChanged (object sender, EventArgs e)
		{
			if (!this._validatingMappingEditors)
			{
				this.FillMappingEditors ();
			}
		} // mappingsListBox_SelectedIndexChanged

		/// <summary>
		/// Increments the field itself and then passes the result on; UpdateButtonStates disables
		/// Next on the last page, so the buttons never move the value out of range.
		/// </summary>
		private void nextButton_Click (object sender, EventArgs e)
		{
			WizardPage newPage = (WizardPage) (++this._currentPage);
			this.SetCurrentPage (newPage);
		} // nextButton_Click

		/// <summary>
		/// Mirror of Next; Previous is disabled on the first page, so the value never drops below
		/// ActivityPage.
		/// </summary>
		private void previousButton_Click (object sender, EventArgs e)
		{
			WizardPage newPage = (WizardPage) (--this._currentPage);
			this.SetCurrentPage (newPage);
		} // previousButton_Click

		private void propertyNameCombo_SelectedIndexChanged (object sender, EventArgs e)
		{
			this.ValidatePropertyName ();
		} // propertyNameCombo_SelectedIndexChanged

		private void propertyNameCombo_Validated (object sender, EventArgs e)
		{
			this.ValidatePropertyName ();
		} // propertyNameCombo_Validated

		/// <summary>
		/// Fixed rows and an empty selection are ignored. After the rebuild, the old index is
		/// clamped to the last row: removing index 4 of five rows leaves four, so index 3 is
		/// selected; removing index 3 of five keeps index 3, now the row that followed.
		/// </summary>
		private void removeButton_Click (object sender, EventArgs e)
		{
			int index = this.mappingsListBox.SelectedIndex;
			GenericGanttModelAdapter.ColumnMapping columnMapping = this.mappingsListBox.SelectedItem as GenericGanttModelAdapter.ColumnMapping;
			if (columnMapping != null && !(columnMapping is StaticColumnMapping))
			{
				GetPropertyMappings ().Remove (columnMapping);
				FillCurrentPage ();

				UpdateButtonStates ();

				// Select the next one.
				index = Math.Min (this.mappingsListBox.Items.Count - 1, index);
				this.mappingsListBox.SelectedIndex = index;
			}
		} // removeButton_Click

		/// <summary>
		/// Order matters: the page fill sets the table combo text that FillColumnNamesCombo reads,
		/// and the list box must be filled before the buttons and first-row selection are decided.
		/// Selecting row 0 raises SelectedIndexChanged, which loads that row into the editors.
		/// </summary>
		private void SetCurrentPage (WizardPage page)
		{
			this._currentPage = page;
			FillCurrentPage ();
			this.FillColumnNamesCombo ();
			UpdateButtonStates ();

			// Select the first one in the list.
			if (this.mappingsListBox.Items.Count > 0 && this.mappingsListBox.SelectedItem == null)
			{
                this.mappingsListBox.SelectedIndex = 0;
			}
		} // SetCurrentPage

		private void tableNameCombo_SelectedIndexChanged (object sender, EventArgs e)
		{

		} // tableNameCombo_SelectedIndexChanged

		private void tableNameCombo_Validated (object sender, EventArgs e)
		{
			ValidateTableName ();
		} // tableNameCombo_Validated

		/// <summary>
		/// Previous is off on the first page and Next on the last; Remove is on only for a selected
		/// editable row.
		/// </summary>
		private void UpdateButtonStates ()
		{
			this.previousButton.Enabled = this._currentPage != WizardPage.ActivityPage;
			this.nextButton.Enabled = this._currentPage != WizardPage.ReservationPage;
			object selected = this.mappingsListBox.SelectedItem;
			this.removeButton.Enabled = selected != null && !(selected is StaticColumnMapping);
		} // UpdateButtonStates

		/// <summary>
		/// Writes the column combo's text into the selected row. A fixed row is a separate object
		/// from the adapter, so it also pushes the value into its adapter property, while an
		/// editable row already lives in the working copy's list. Reassigning the row at its own
		/// index makes the list box refresh its text.
		/// </summary>
		private void ValidateColumnName ()
		{
			this._validatingMappingEditors = true;
			try
			{
				int index = this.mappingsListBox.SelectedIndex;
				GenericGanttModelAdapter.ColumnMapping columnMapping = this.mappingsListBox.SelectedItem as GenericGanttModelAdapter.ColumnMapping;
				if (columnMapping != null)
				{
					columnMapping.ColumnName = this.columnNameCombo.Text;
					StaticColumnMapping staticMapping = columnMapping as StaticColumnMapping;
					if (staticMapping != null)
					{
						staticMapping.SetValueToAdapter (this._adapter);
					}
					this.mappingsListBox.Items[index] = columnMapping;
				}
			}
			finally
			{
				this._validatingMappingEditors = false;
			}
		} // ValidateColumnName

		/// <summary>
		/// Same as ValidateColumnName for the property name; no adapter write is needed because
		/// fixed rows have the property editor disabled.
		/// </summary>
		private void ValidatePropertyName ()
		{
			this._validatingMappingEditors = true;
			try
			{
				int index = this.mappingsListBox.SelectedIndex;
				GenericGanttModelAdapter.ColumnMapping columnMapping = this.mappingsListBox.SelectedItem as GenericGanttModelAdapter.ColumnMapping;
				if (columnMapping != null)
				{
					columnMapping.PropertyName = this.propertyNameCombo.Text;
					this.mappingsListBox.Items[index] = columnMapping;
				}
			}
			finally
			{
				this._validatingMappingEditors = false;
			}
		} // ValidatePropertyName

		/// <summary>
		/// Stores the table combo's text as the current page's table name on the working copy, then
		/// reloads the column choices. Any text is accepted, including a name absent from the
		/// DataSet, which leaves the column list empty.
		/// </summary>
		private void ValidateTableName ()
		{
			this._validatingMappingEditors = true;
			try
			{
				string tableName = tableNameCombo.Text;
				switch (this._currentPage)
				{
					case WizardPage.ActivityPage:
						_adapter.ActivitiesTableName = tableName;
						break;
					case WizardPage.ConstraintPage:
						_adapter.ConstraintsTableName = tableName;
						break;
					case WizardPage.ResourcePage:
						_adapter.ResourcesTableName = tableName;
						break;
					case WizardPage.ReservationPage:
						_adapter.ReservationsTableName = tableName;
						break;
				} // switch

				this.FillColumnNamesCombo ();
			}
			finally
			{
				this._validatingMappingEditors = false;
			}
		} // ValidateTableName
		#endregion

		#region Inner Classes
		/// <summary>
		/// A list row bound to one scalar adapter property, found by name through TypeDescriptor,
		/// whose ColumnName mirrors that property's value.
		/// </summary>
		internal class StaticColumnMapping : GenericGanttModelAdapter.ColumnMapping
		{
            private string _adapterProperty;

            /// <summary>
            /// The base gets an empty column name, which is replaced at once by the adapter's
            /// current value.
            /// </summary>
            public StaticColumnMapping (object instance, string adapterProperty, string propertyName)
                : base ("", propertyName)
			{
                _adapterProperty = adapterProperty;
                this.ColumnName = this.GetValueFromAdapter (instance);
			} // ctor

            /// <summary>
            /// Returns null when the adapter type has no property of that name or its value is
            /// null; otherwise returns the value's string form.
            /// </summary>
            public string GetValueFromAdapter (object instance)
            {
                PropertyDescriptor tableNameDescriptor = TypeDescriptor.GetProperties (typeof (GenericGanttModelAdapter))[this._adapterProperty];
                object value = tableNameDescriptor != null ? tableNameDescriptor.GetValue (instance) : null;
                return value != null ? value.ToString () : null;
            } // GetValueFromAdapter

            /// <summary>
            /// Does nothing when the property name is not found on the adapter type.
            /// </summary>
            public void SetValueToAdapter(object instance)
            {
                PropertyDescriptor tableNameDescriptor = TypeDescriptor.GetProperties (typeof (GenericGanttModelAdapter))[this._adapterProperty];
                if (tableNameDescriptor != null)
                {
                    tableNameDescriptor.SetValue (instance, this.ColumnName);
                }
            } // SetValueToAdapter
		} // StaticColumnMapping

		/// <summary>
		/// Declaration order is the wizard order; Next and Previous move by adding or subtracting
		/// one, so reordering members reorders the pages.
		/// </summary>
		internal enum WizardPage
		{
			ActivityPage,
			ConstraintPage,
			ResourcePage,
			ReservationPage
		} // WizardPage
		#endregion
	} // ConfigureAdapterDialog
} // QUAVANIA.Views.Gantt.Data.Design
