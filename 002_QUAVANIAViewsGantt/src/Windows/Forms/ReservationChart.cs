using System.Windows.Forms;
using System.ComponentModel;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// <para>
	/// A specialized chart that let users rearrange reservation rows.
	/// </para>
	/// </summary>
	[Description( "Displays a Gantt chart of reservations." )]
	public class ReservationChart : HierarchyChart, IReservationRowController
	{
		/// <summary>
		/// Create the Gantt table.
		/// </summary>
		protected override GanttTable CreateGanttTable( )
		{
			// The table starts without a data source.
			return new ReservationTable( null );
		}

		/// <summary>
		/// Create the gantt sheet.
		/// </summary>
		protected override ScrollGanttSheet CreateScrollGanttSheet( )
		{
			return new ScrollReservationSheet( );
		}

		#region IReservationRowController Implementation

		/// <summary>
		/// Each controller member forwards to the ReservationTable, so row order and height live in
		/// the table alone.
		/// </summary>
		public IReservation GetCurrentReservation( )
		{
			return GanttTable.GetCurrentReservation( );
		}

		public IReservation GetReservationAt( int rowIndex )
		{
			return GanttTable.GetReservationAt( rowIndex );
		}

		public int GetRowHeight( IReservation reservation )
		{
			return GanttTable.GetRowHeight( reservation );
		}

		public IReservation[] GetSelectedReservations( )
		{
			return GanttTable.GetSelectedReservations( );
		}

		public bool IsRowVisible( IReservation reservation )
		{
			return GanttTable.IsRowVisible( reservation );
		}

		/// <summary>
		/// Moves the row only in the table's display order.
		/// </summary>
		public void MoveReservationDown( IReservation reservation )
		{
			GanttTable.MoveDown( reservation );
		}

		public void MoveReservationUp( IReservation reservation )
		{
			GanttTable.MoveUp( reservation );
		}

		public void SetRowHeight( IReservation reservation, int height )
		{
			GanttTable.SetRowHeight( reservation, height );
		}

		#endregion

		/// <summary>
		/// Gets the <see cref="ReservationSheet"/> object that this TimeGantt
		/// control wraps.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[ReadOnly( true )]
		public new ReservationSheet GanttSheet { get { return (ReservationSheet) base.GanttSheet; } }

		/// <summary>
		/// Gets the <see cref="ReservationTable"/> object that this TimeGantt
		/// control wraps.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[ReadOnly( true )]
		public new ReservationTable GanttTable { get { return (ReservationTable) base.GanttTable; } }
	}
}
