/*
 * Supplies the control that edits one cell of a TreeTable and reports the outcome through two
 * events. GetEditorControl remembers the table, row and column and loads the value into the
 * control. Value later reads it back, converting the text through the column property's converter.
 * Enter raises EditingValidated then EditingStopped, while Escape raises only EditingStopped, so
 * listeners tell a commit from a cancel by whether validation came first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Edits a cell with a text box (or the given control): Enter writes the value to the cell,
	/// Escape stops editing without writing.
	/// </summary>
	public class DefaultTreeTableCellEditor : ITreeTableCellEditor
	{
		private Control _control;
		private TreeTable _table;
		private int _row;
		private int _column;

		public event EventHandler EditingStopped;
		public event EventHandler EditingValidated;

		public DefaultTreeTableCellEditor() : this(new TextBox())
		{
			((TextBox)_control).BorderStyle = BorderStyle.None;
		}

		public DefaultTreeTableCellEditor(Control control)
		{
			_control = control;
			_control.KeyDown += new KeyEventHandler(ControlKeyDown);
		}

		public Control GetEditorControl(TreeTable table, object value, bool isSelected, int row, int column)
		{
			_table = table;
			_row = row;
			_column = column;
			// A GenericValueEditor holds a typed value itself and needs no text. Any other control
			// gets text from the column's converter, from ToString, or empty text for null.
			GenericValueEditor valueEditor = _control as GenericValueEditor;
			if (valueEditor != null)
			{
				valueEditor.Value = value;
			}
			else
			{
				TypeConverter converter = GetConverter();
				_control.Text = value == null ? string.Empty : (converter != null ? converter.ConvertToString(value) : value.ToString());
			}
			_control.Font = table.Font;
			return _control;
		}

		private TypeConverter GetConverter()
		{
			PropertyDescriptor pd = _table == null ? null : _table.Columns[_column].PropertyDescriptor;
			return pd != null ? pd.Converter : null;
		}

		public object Value
		{
			get
			{
				GenericValueEditor valueEditor = _control as GenericValueEditor;
				if (valueEditor != null)
					return valueEditor.Value;
				PropertyDescriptor pd = _table.Columns[_column].PropertyDescriptor;
				// Text is converted only for a non-string property whose converter reads strings.
				// For example, an int column turns "42" into 42, and text that does not convert
				// throws from here to the caller.
				if (pd != null && pd.PropertyType != typeof(string) && pd.Converter != null && pd.Converter.CanConvertFrom(typeof(string)))
					return pd.Converter.ConvertFromString(_control.Text);
				return _control.Text;
			}
		}

		public void ValidateEditing()
		{
			if (EditingValidated != null)
				EditingValidated(this, EventArgs.Empty);
		}

		public void StopEditing()
		{
			if (EditingStopped != null)
				EditingStopped(this, EventArgs.Empty);
		}

		private void ControlKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				ValidateEditing();
				StopEditing();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				StopEditing();
			}
		}
	}
}
