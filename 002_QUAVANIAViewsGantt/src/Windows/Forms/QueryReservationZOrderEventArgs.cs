using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// The event arguments for the 
	/// <see cref="ScrollReservationSheet.QueryReservationZOrder"/> 
	/// event.
	/// </summary>
	/// <seealso cref="ScrollReservationSheet.QueryReservationZOrder"/>
	public class QueryReservationZOrderEventArgs : EventArgs
	{
		private IReservation _reservation;
		private int _zOrder;

		/// <summary>
		/// The ZOrder starts at 0.
		/// </summary>
		internal QueryReservationZOrderEventArgs( IReservation reservation )
		{
			_reservation = reservation;
		}

		/// <summary>
		/// Lets the same instance be reused for each reservation; ZOrder is not reset, so a handler
		/// should always set it.
		/// </summary>
		internal void SetReservation( IReservation reservation )
		{
			_reservation = reservation;
		}

		/// <summary>
		/// Gets the reservation that is going to be drawn.
		/// </summary>
		public IReservation Reservation { get { return _reservation; } }

		/// <summary>
		/// Gets or sets the ZOrder value that controls the stacking order of the reservation graphic.
		/// </summary>
		public int ZOrder { get { return _zOrder; } set { _zOrder = value; } }
	}
}
