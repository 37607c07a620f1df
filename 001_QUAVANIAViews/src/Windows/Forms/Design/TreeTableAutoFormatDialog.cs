/*
 * Lets the user pick a stored style for a TreeTable while a sample table previews it. The
 * constructor builds a read-only preview table, lays out the dialog, loads style schemes from
 * embedded XSD and XML resources into a DataSet, and fills the preview with four sample rows. The
 * style list is bound to the DataSet's "Scheme" table. Selecting a scheme copies each of its
 * column values onto the same-named TreeTable property of the preview. Clicking OK records the
 * chosen index so that callers can read the matching row through SelectedData.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace QUAVANIA.Views.Windows.Forms.Design {
	internal class TreeTableAutoFormatDialog : Form {
		private DataSet _dataSet;
		private TreeTable _previewTable;
		private ListBox _styleNames;
		private TreeTable _table;
		private Button button1;
		private Button button2;
		private System.ComponentModel.IContainer components;
		private TableColumn FirstNameColumn;
		private Label label1;
		private Label label2;
		private TableColumn LastNameColumn;
		/// <summary>
		/// Starts at -1 and changes only when OK is clicked, so it holds the confirmed choice, not
		/// whatever is highlighted afterwards.
		/// </summary>
		private int selectedIndex;

		public TreeTableAutoFormatDialog(TreeTable table)
			: base() {
			selectedIndex = -1;

			_dataSet = new DataSet();
			_dataSet.Locale = CultureInfo.InvariantCulture;

			_table = table;

			ShowInTaskbar = false;

			// The preview table is added to Controls here, before the designer-style layout adds
			// the remaining controls.
			InitializePreviewTable();
			InitializeComponent();
			// Must run before the list gets its DataSource, because the "Scheme" table exists only
			// after the schema has been read.
			FillDataSetWithStyles();
			AddDataToTreeTable();

			// Style list is a nice databound list
			//
			_styleNames.DataSource = _dataSet.Tables["Scheme"];
			_styleNames.DisplayMember = "SchemeName";
			
			// Start with focus on the style names
			//
			this.Focus();
		}

		private void AddDataToTreeTable() {
			// The preview table only shows sample data, so disable it
			//
			_previewTable.Enabled = false;

			// Four fixed people are enough rows for each style's colours and fonts to show in the
			// preview.
			DefaultTreeModel model = new DefaultTreeModel();
			model.Add(null, new PreviewItem("John", "Smith"));
			model.Add(null, new PreviewItem("Mike", "Hammer"));
			model.Add(null, new PreviewItem("Roy", "Miller"));
			model.Add(null, new PreviewItem("David", "Banner"));
			_previewTable.TreeModel = model;
		}

		private void button1_Click(object sender, EventArgs e) {
			selectedIndex = _styleNames.SelectedIndex;
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void FillDataSetWithStyles() {
			// Load in Table formats - setup that way we can databind
			//

			// We know the assembly we're in, so we'll just use that
			//
			Assembly assembly = typeof(TreeTableAutoFormatDialog).Assembly;
			// The schema is read before the data so that the XML rows load into the tables and
			// columns it defines.
			System.IO.Stream schemaStream = assembly.GetManifestResourceStream(
				"QUAVANIA.Views.Windows.Forms.Design.templates.xsd");

			System.IO.Stream xmlFormats = assembly.GetManifestResourceStream(
				"QUAVANIA.Views.Windows.Forms.Design.templates.xml");

			_dataSet.ReadXmlSchema(schemaStream);
			_dataSet.ReadXml(xmlFormats);
		}

		private void InitializeComponent() {
			label1 = new Label();
			label2 = new Label();
			_styleNames = new ListBox();
			button1 = new Button();
			button2 = new Button();
			SuspendLayout();

			label1.ImeMode = ImeMode.NoControl;
			label1.Location = new Point(8, 8);
			label1.Name = "label1";
			label1.Size = new Size(100, 23);
			label1.TabIndex = 3;
			label1.Text = "Styles:";

			label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			label2.ImeMode = ImeMode.NoControl;
			label2.Location = new Point(136, 8);
			label2.Name = "label2";
			label2.Size = new Size(100, 16);
			label2.TabIndex = 4;
			label2.Text = "Preview:";

			_styleNames.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_styleNames.DisplayMember = "SchemaName";
			_styleNames.IntegralHeight = false;
			_styleNames.Location = new Point(8, 24);
			_styleNames.Name = "_styleNames";
			_styleNames.Size = new Size(120, 176);
			_styleNames.TabIndex = 5;
			_styleNames.SelectedIndexChanged += new EventHandler(SelectedStyleIndexChanged);

			button1.DialogResult = DialogResult.OK;
			button1.ImeMode = ImeMode.NoControl;
			button1.Location = new Point(200, 208);
			button1.Name = "button1";
			button1.Size = new Size(72, 24);
			button1.TabIndex = 6;
			button1.Text = "OK";

			button1.Click += new EventHandler(button1_Click);

			button2.DialogResult = DialogResult.Cancel;
			button2.ImeMode = ImeMode.NoControl;
			button2.Location = new Point(280, 208);
			button2.Name = "button2";
			button2.Size = new Size(72, 24);
			button2.TabIndex = 7;
			button2.Text = "Cancel";

			AcceptButton = button1;
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = button2;
			ClientSize = new Size(360, 235);
			ControlBox = false;
			Controls.AddRange(new Control[] { button2, button1, _styleNames, label2, label1 });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ImeMode = ImeMode.NoControl;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "TreeTableAutoFormatDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Table Styles";
			ResumeLayout(false);

		}

		private void InitializePreviewTable() {
			FirstNameColumn = new TableColumn();
			FirstNameColumn.HeaderText = "First Name";
			// The mapping names match the FirstName and LastName properties of PreviewItem.
			FirstNameColumn.MappingName = "FirstName";
			FirstNameColumn.ReadOnly = true;
			LastNameColumn = new TableColumn();
			LastNameColumn.HeaderText = "Last Name";
			LastNameColumn.MappingName = "LastName";
			LastNameColumn.ReadOnly = true;

			_previewTable = new TreeTable();
			_previewTable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			_previewTable.Columns.AddRange(new TableColumn[] { FirstNameColumn, LastNameColumn });
			_previewTable.Location = new Point(136, 24);
			_previewTable.ReadOnly = true;
			_previewTable.Size = new Size(216, 176);
			_previewTable.TabIndex = 1;
			_previewTable.VScrollBar = ScrollBarVisibility.Hidden;

			Controls.Add(_previewTable);
		}

		private void SelectedStyleIndexChanged(object sender, EventArgs e) {
			DataRow dataRow = ((DataRowView)_styleNames.Items[_styleNames.SelectedIndex]).Row;
			if(dataRow != null) {
				// Now use databound list and get all the property descriptors
				//	for the various items by name
				//	then, set the properties from the style row
				//	into the sample table
				//
				PropertyDescriptorCollection proplist = TypeDescriptor.GetProperties(typeof(TreeTable));
				// A style column applies only when a TreeTable property has exactly that name; any
				// other column is skipped.
				foreach(DataColumn col in dataRow.Table.Columns) {
					object val = dataRow[col];
					PropertyDescriptor prop = proplist[col.ColumnName];
					if(prop != null) {
						// Null means reset the value to it's default
						//
						if(Convert.IsDBNull(val) || val.ToString().Length == 0) {
							// An empty string or DBNull restores the property's default instead of
							// leaving the previous style's value.
							prop.ResetValue(_previewTable);
						}
						else {
							try {
								// Values are stored as text, so the property's own TypeConverter
								// parses them; if parsing fails, the preview keeps its current
								// value.
								object newVal = prop.Converter.ConvertFromString(val.ToString());
								prop.SetValue(_previewTable, newVal);
							}
							catch(Exception) {
								// Conversion failed, but eat the exception
							}
						}
					}
				}
			}

			// Force a repaint since we changed something
			//
			_previewTable.Invalidate();
		}

		public DataRow SelectedData {
			get {
				if(_styleNames != null) {
					// Reads the row at the index saved by the OK click, not at the list's current
					// selection.
					return ((DataRowView)_styleNames.Items[selectedIndex]).Row;
				}
				else {
					return null;
				}
			}
		}


		// Because we need this simple data item for preview
		private class PreviewItem {
			private string _firstName;
			private string _lastName;

			internal PreviewItem(string firstName, string lastName) {
				_firstName = firstName;
				_lastName = lastName;
			}

			public string FirstName {
				get {
					return _firstName;
				}
			}

			public string LastName {
				get {
					return _lastName;
				}
			}
		}
	}
}
