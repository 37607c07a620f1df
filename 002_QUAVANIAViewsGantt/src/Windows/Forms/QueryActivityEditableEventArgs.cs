using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// The <see cref="EventArgs"/> class for the
	/// <see cref="TimeChart.QueryActivityEditable"/> event.
	/// </summary>
	/// <seealso cref="TimeChart.QueryActivityEditable"/>
	public class QueryActivityEditableEventArgs : EventArgs
	{
		private IActivity _activity;
		private bool _editable;

		/// <summary>
		/// The initial editable value comes from the chart; handlers can override it through
		/// CanEditActivity.
		/// </summary>
		internal QueryActivityEditableEventArgs( IActivity activity, bool editable )
		{
			_activity = activity;
			_editable = editable;
		}

		/// <summary>
		/// Gets the activity affected by the event.
		/// </summary>
		public IActivity Activity
		{
			get { return _activity; }
		}

		/// <summary>
		/// Gets or sets the value that controls whether
		/// the activity can be moved or resized by the end user.
		/// </summary>
		public bool CanEditActivity
		{
			get { return _editable; }
			set { _editable = value; }
		}
	}
}
