using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Raised when the value of a GenericValueEditor changes, with the input that changed it.
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		private ValueChangedReason _reason;

		public ValueChangedEventArgs(ValueChangedReason reason)
		{
			_reason = reason;
		}

		public ValueChangedReason Reason
		{
			get { return _reason; }
		}
	}
}
