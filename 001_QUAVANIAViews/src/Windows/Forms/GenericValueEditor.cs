/*
 * Wraps a docked TextBox so that a value of any type can be edited as text. Value is shown through
 * the converter, and the text is parsed back when Return is pressed or the box validates. Commit
 * converts the text, stores it and raises ValueChanged only when the value differs, then rewrites
 * the text in its canonical form. A parse failure on Return restores the last good text; on
 * validation it cancels, which keeps the focus in the box. Up and Down keys go to UpButtonClick
 * and DownButtonClick only when those events have handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A text box that edits a value of any type through a TypeConverter: the text is parsed
	/// when the control is validated or Return is pressed, and ValueChanged is raised.
	/// </summary>
	public class GenericValueEditor : UserControl
	{
		private TextBox _textBox;
		private Type _editedType;
		private TypeConverter _converter;
		private ITypeDescriptorContext _context;
		private object _value;

		public event ValueChangedEventHandler ValueChanged;
		public event EventHandler UpButtonClick;
		public event EventHandler DownButtonClick;

		public GenericValueEditor() : this(typeof(string))
		{
		}

		public GenericValueEditor(Type editedType)
		{
			_textBox = new TextBox();
			_textBox.Dock = DockStyle.Fill;
			_textBox.KeyDown += new KeyEventHandler(TextKeyDown);
			_textBox.Validating += new CancelEventHandler(TextValidating);
			Controls.Add(_textBox);
			// The control is sized to the text box's preferred height, one line tall.
			Height = _textBox.PreferredHeight;
			EditedType = editedType;
		}

		[DefaultValue(null)]
		public Type EditedType
		{
			get { return _editedType; }
			set
			{
				_editedType = value;
				// Changing EditedType replaces any custom Converter with the new type's own
				// converter.
				_converter = value == null ? null : TypeDescriptor.GetConverter(value);
			}
		}

		/// <summary>
		/// The converter between the value and its text; null means the converter of EditedType.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TypeConverter Converter
		{
			get { return _converter; }
			set { _converter = value != null ? value : (_editedType == null ? null : TypeDescriptor.GetConverter(_editedType)); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITypeDescriptorContext Context
		{
			get { return _context; }
			set { _context = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				_textBox.Text = ValueToText(value);
			}
		}

		public string HelpString { get; set; }

		public bool ShowHelp { get; set; }

		public bool ShowUpDownButton { get; set; }

		public object Increment { get; set; }

		private string ValueToText(object value)
		{
			if (value == null)
				return string.Empty;
			return _converter != null ? _converter.ConvertToString(_context, value) : value.ToString();
		}

		private void Commit(ValueChangedReason reason)
		{
			// Without a converter that reads strings, the raw text becomes the value. For example,
			// with the double converter and a comma-decimal current culture, "1,50" becomes 1.5
			// and the box is then rewritten as "1,5".
			object value = _converter != null && _converter.CanConvertFrom(_context, typeof(string))
				? _converter.ConvertFromString(_context, _textBox.Text) : _textBox.Text;
			// object.Equals compares boxed values, so re-entering the same number raises no event.
			if (!object.Equals(value, _value))
			{
				_value = value;
				OnValueChanged(new ValueChangedEventArgs(reason));
			}
			_textBox.Text = ValueToText(_value);
		}

		protected virtual void OnValueChanged(ValueChangedEventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		private void TextKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up && UpButtonClick != null)
			{
				e.Handled = true;
				UpButtonClick(this, EventArgs.Empty);
			}
			else if (e.KeyCode == Keys.Down && DownButtonClick != null)
			{
				e.Handled = true;
				DownButtonClick(this, EventArgs.Empty);
			}
			else if (e.KeyCode == Keys.Return)
			{
				try
				{
					Commit(ValueChangedReason.Return);
				}
				catch (Exception)
				{
					_textBox.Text = ValueToText(_value);
				}
			}
		}

		private void TextValidating(object sender, CancelEventArgs e)
		{
			try
			{
				Commit(ValueChangedReason.Validation);
			}
			catch (Exception)
			{
				e.Cancel = true;
			}
		}
	}
}
