/*
 * Edits a TableColumn through four fields laid out in rows 28 pixels apart: the row type's
 * browsable properties, the header text, the width and the format. Setting Column copies the
 * column into the fields. Setting TableRowType refills the property list and reselects the
 * column's mapping, so either can be set first. Choosing a property reloads the offered formats,
 * and the fields are written back to the column only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Dialog that edits a table column: the property it shows (among the browsable properties
	/// of TableRowType), its header text, its width and its format.
	/// </summary>
	public class TableColumnDialog : Form
	{
		private Type _tableRowType;
		private TableColumn _column;
		private ComboBox _propertyCombo = new ComboBox();
		private TextBox _headerText = new TextBox();
		private NumericUpDown _width = new NumericUpDown();
		private ComboBox _formatCombo = new ComboBox();

		public TableColumnDialog()
		{
			Text = "Столбец";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(330, 170);
			string[] labels = { "Поле:", "Заголовок:", "Ширина:", "Формат:" };
			Control[] editors = { _propertyCombo, _headerText, _width, _formatCombo };
			for (int i = 0; i < labels.Length; i++)
			{
				Label label = new Label();
				label.Text = labels[i];
				// Each label sits 4 pixels lower than its editor so it lines up with the editor's
				// text.
				label.Location = new Point(10, 14 + i * 28);
				label.AutoSize = true;
				Controls.Add(label);
				editors[i].Location = new Point(100, 10 + i * 28);
				editors[i].Width = 220;
				Controls.Add(editors[i]);
			}
			_propertyCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_propertyCombo.SelectedIndexChanged += new EventHandler(PropertyChanged);
			// Widths above 2000 cannot be entered, and Column clamps larger column widths to this
			// limit when loading.
			_width.Maximum = 2000;
			Button ok = new Button();
			ok.Text = "ОК";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(160, 135);
			Button cancel = new Button();
			cancel.Text = "Отмена";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(245, 135);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The type of the nodes of the table, whose properties the column can show.
		/// </summary>
		[Browsable(false)]
		public Type TableRowType
		{
			get { return _tableRowType; }
			set
			{
				if (_tableRowType != value)
				{
					_tableRowType = value;
					OnTableRowTypeChanged();
				}
			}
		}

		/// <summary>
		/// The column the dialog edits; OK writes the fields back to it.
		/// </summary>
		[Browsable(false)]
		public TableColumn Column
		{
			get { return _column; }
			set
			{
				_column = value;
				if (_column != null)
				{
					_headerText.Text = _column.HeaderText;
					// The value is clamped first because NumericUpDown throws for a value above
					// Maximum. A 2500-pixel column loads as 2000 and is saved back as 2000 on OK.
					_width.Value = Math.Min(_width.Maximum, _column.Width);
					SelectProperty(_column.MappingName);
					_formatCombo.Text = _column.Format;
				}
			}
		}

		/// <summary>
		/// Refills the list of properties after TableRowType changed.
		/// </summary>
		protected void OnTableRowTypeChanged()
		{
			_propertyCombo.Items.Clear();
			PropertyDescriptorCollection properties = GetBrowsableProperties();
			if (properties != null)
			{
				foreach (PropertyDescriptor pd in properties)
					_propertyCombo.Items.Add(new PropertyItem(pd));
			}
			if (_column != null)
				SelectProperty(_column.MappingName);
		}

		private void SelectProperty(string name)
		{
			// Matches on the property name; an unknown name leaves the current selection
			// unchanged.
			for (int i = 0; i < _propertyCombo.Items.Count; i++)
			{
				if (((PropertyItem)_propertyCombo.Items[i]).Descriptor.Name == name)
				{
					_propertyCombo.SelectedIndex = i;
					return;
				}
			}
		}

		private void PropertyChanged(object sender, EventArgs e)
		{
			PropertyItem item = _propertyCombo.SelectedItem as PropertyItem;
			_formatCombo.Items.Clear();
			if (item == null)
				return;
			string[] formats = GetFormats(item.Descriptor);
			string[] descriptions = GetFormatDescriptions(item.Descriptor);
			if (formats != null)
			{
				for (int i = 0; i < formats.Length; i++)
					_formatCombo.Items.Add(descriptions != null && i < descriptions.Length ? formats[i] + " - " + descriptions[i] : formats[i]);
			}
			// The header is filled from the display name only while it is empty, so a header the
			// user typed is kept.
			if (string.IsNullOrEmpty(_headerText.Text))
				_headerText.Text = item.Descriptor.DisplayName;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (DialogResult == DialogResult.OK && _column != null)
			{
				PropertyItem item = _propertyCombo.SelectedItem as PropertyItem;
				if (item != null)
					_column.MappingName = item.Descriptor.Name;
				_column.HeaderText = _headerText.Text;
				_column.Width = (int)_width.Value;
				string format = _formatCombo.Text;
				int dash = format.IndexOf(" - ");
				// The text is cut at the first " - ", so a chosen entry such as "N2 - description"
				// stores "N2". An empty text stores null, meaning no format.
				_column.Format = dash >= 0 ? format.Substring(0, dash) : (format.Length == 0 ? null : format);
			}
		}

		/// <summary>
		/// The properties of TableRowType that a column can show.
		/// </summary>
		public virtual PropertyDescriptorCollection GetBrowsableProperties()
		{
			if (_tableRowType == null)
				return PropertyDescriptorCollection.Empty;
			// The attribute filter offers properties marked browsable or left unmarked, since
			// browsable is the default; with no type the list is empty.
			return TypeDescriptor.GetProperties(_tableRowType, new Attribute[] { BrowsableAttribute.Yes });
		}

		/// <summary>
		/// The format strings offered for a property of type DateTime or a number.
		/// </summary>
		protected virtual string[] GetFormats(PropertyDescriptor pd)
		{
			Type type = pd.PropertyType;
			if (type == typeof(DateTime))
				return new string[] { "d", "D", "g", "G", "t" };
			// Only these exact types get formats; long, nullable and other numeric types get none.
			if (type == typeof(double) || type == typeof(float) || type == typeof(decimal) || type == typeof(int))
				return new string[] { "N", "N2", "P", "P0" };
			return new string[0];
		}

		protected virtual string[] GetFormatDescriptions(PropertyDescriptor pd)
		{
			// Descriptions pair with GetFormats by position, so the two arrays must stay in the
			// same order.
			Type type = pd.PropertyType;
			if (type == typeof(DateTime))
				return new string[] { "краткая дата", "полная дата", "дата и время", "дата и время с секундами", "время" };
			if (type == typeof(double) || type == typeof(float) || type == typeof(decimal) || type == typeof(int))
				return new string[] { "число", "число, 2 знака", "процент", "процент без знаков" };
			return new string[0];
		}

		private class PropertyItem
		{
			internal PropertyDescriptor Descriptor;

			internal PropertyItem(PropertyDescriptor pd)
			{
				Descriptor = pd;
			}

			public override string ToString()
			{
				// The combo box shows the display name, while the descriptor's Name is what is
				// stored as MappingName.
				return Descriptor.DisplayName;
			}
		}
	}
}
