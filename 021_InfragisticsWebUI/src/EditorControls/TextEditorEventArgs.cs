using System;
using System.Web.UI;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Event arguments for the ValueChanged event.
    /// </summary>
    public class TextEditorValueChangedEventArgs : System.EventArgs
    {
        private object _newValue;
        private object _oldValue;

        /// <summary>
        /// Both values are stored exactly as given; either may be null.
        /// </summary>
        internal TextEditorValueChangedEventArgs(object newValue, object oldValue)
        {
            _newValue = newValue;
            _oldValue = oldValue;
        }

        /// <summary>
        /// Gets the value of the text editor before the change fired.
        /// </summary>
        public object OldValue
        {
            get
            {
                return _oldValue;
            }
        }

        /// <summary>
        /// Gets the value of the text editor.
        /// </summary>
        public object NewValue
        {
            get
            {
                return _newValue;
            }
        }
    }

	/// <summary>
	/// Arguments for the invalid date event (<see cref="WebDatePicker.InvalidDateEntered"/>)
	/// </summary>
	public class InvalidDateEventArgs : System.EventArgs
	{
		/// <summary>
		/// Expected order: year, month, day, hours, minutes, seconds, milliseconds. Each getter
		/// indexes this array directly, so an array shorter than seven entries throws
		/// IndexOutOfRangeException.
		/// </summary>
		private int[] fields;
		private InvalidValueType type;
		/// <summary>
		/// DateTime.MinValue is the SuggestedValue when no corrected date exists.
		/// </summary>
		private DateTime value = DateTime.MinValue;

		/// <summary>
		/// The fields array is kept as passed, not copied.
		/// </summary>
		internal InvalidDateEventArgs(int[] fields, InvalidValueType type, DateTime value)
		{
			this.fields = fields;
			this.type = type;
			this.value = value;
		}

		/// <summary>
		/// Returns the year portion of the invalid date
		/// </summary>
		public int Year {
			get { return fields[0]; }
		}

		/// <summary>
		/// Returns the month portion of the invalid date
		/// </summary>
		public int Month
		{
			get { return fields[1]; }
		}

		/// <summary>
		/// Returns the day portion of the invalid date
		/// </summary>
		public int Day
		{
			get { return fields[2]; }
		}

		/// <summary>
		/// Returns the hours portion of the invalid date
		/// </summary>
		public int Hours
		{
			get { return fields[3]; }
		}

		/// <summary>
		/// Returns the minutes portion of the invalid date
		/// </summary>
		public int Minutes
		{
			get { return fields[4]; }
		}

		/// <summary>
		/// Returns the seconds portion of the invalid date
		/// </summary>
		public int Seconds
		{
			get { return fields[5]; }
		}

		/// <summary>
		/// Returns the milliseconds portion of the invalid date
		/// </summary>
		public int Milliseconds
		{
			get { return fields[6]; }
		}

		/// <summary>
		/// The new corrected date that would pass all constraints (min/max values).  If type is <see cref="InvalidValueType.TooBig"/> then the
		/// date is the minimum date that would pass.  If type is <see cref="InvalidValueType.TooSmall"/> then the date is the maximum date that 
		/// would pass.  If type is <see cref="InvalidValueType.Invalid"/> or the there were no constraints then the date is <see cref="DateTime.MinValue"/>
		/// </summary>
		public DateTime SuggestedValue
		{
			get { return value; }
		}

		/// <summary>
		/// Returns whether the invalid date occurred because it was too small, too big, or otherwise an invalid input.
		/// </summary>
		public InvalidValueType Type
		{
			get { return type; }
		}
	}

	/// <summary>
	/// Arguments for the invalid number event (<see cref="WebNumericEditorBase.InvalidNumberEntered"/>)
	/// </summary>
	public class InvalidNumberEventArgs : System.EventArgs
	{
		private InvalidValueType type;
		private string text;
		/// <summary>
		/// NaN marks that no suggested number exists.
		/// </summary>
		private double value = Double.NaN;

		internal InvalidNumberEventArgs(string text, InvalidValueType type, double value)
		{
			this.text = text;
			this.type = type;
			this.value = value;
		}

		/// <summary>
		/// Returns the actual text that the user typed in
		/// </summary>
		public string Text {
			get { return text; }
		}

		/// <summary>
		/// The new corrected number that would pass all constraints (min/max values).  If type is <see cref="InvalidValueType.TooBig"/> then the
		/// number is the minimum number that would pass.  If type is <see cref="InvalidValueType.TooSmall"/> then the number is the maximum number that 
		/// would pass.  If type is <see cref="InvalidValueType.Invalid"/> or the there were no constraints then the date is <see cref="Double.NaN"/>
		/// </summary>
		public double SuggestedValue
		{
			get { return value; }
		}

		/// <summary>
		/// Returns whether the invalid number occurred because it was too small, too big, or otherwise an invalid input.
		/// </summary>
		public InvalidValueType Type
		{
			get { return type; }
		}
	}
}
