using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A GenericValueEditor for TimeSpan values.
	/// </summary>
	public class TimeSpanUpDown : GenericValueEditor
	{
		public TimeSpanUpDown() : base(typeof(TimeSpan))
		{
		}
	}
}
