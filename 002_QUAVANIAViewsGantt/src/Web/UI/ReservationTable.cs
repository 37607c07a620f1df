using System;
using System.ComponentModel;
using System.Web.UI;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI 
{
	/// <summary>
	/// Displays a hierarchical table of reservations.
	/// </summary>
	[
	Description("Displays a hierarchical table of reservations."),
	ToolboxData("<{0}:ReservationTable runat=server></{0}:ReservationTable>")]
	public class ReservationTable : GanttTable, IReservationRowController
	{
		/// <summary>
		/// Must match the separator used by ReservationChart, since both build IDs as resource ID,
		/// separator, activity ID.
		/// </summary>
		static readonly string ReservationSeparator = "_&_";

		/// <summary>
		/// Initializes a new instance of the ReservationTable class.
		/// </summary>
		public ReservationTable() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ReservationTable(null))
		{
		}

		/// <summary>
		/// The reservation currently edited in the table, or null if the chart is not in edit mode.
		/// </summary>
		/// <returns>The reservation currently edited, null if none selected.</returns>
		public IReservation GetCurrentReservation()
		{
			return InnerControl.GetCurrentReservation();
		}

		/// <summary>
		/// Gets the ID for the value.
		/// </summary>
		/// <param name="o">The object.</param>
		/// <returns>The value's ID.</returns>
		protected override string GetIDFromValue(object o)
		{
			IReservation reservation = o as IReservation;
			if(reservation != null)
				return reservation.Resource.ID + ReservationSeparator + reservation.Activity.ID;
			
			return PropertyDescriptorUtil.GetGroupID(o);
		}
		
		/// <summary>
		/// Returns the reservation on a specified line.
		/// </summary>
		/// <param name="rowIndex">Index of the line.</param>
		/// <returns>The reservation of the row.</returns>
		public IReservation GetReservationAt(int rowIndex)
		{
			return InnerControl.GetReservationAt(rowIndex);
		}

		/// <summary>
		/// The reservations currently displayed as selected in the table.
		/// </summary>
		/// <returns>The selected reservations</returns>
		public IReservation[] GetSelectedReservations()
		{
			return InnerControl.GetSelectedReservations();
		}

		/// <summary>
		/// Gets the value from the ID.
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <returns>The object.</returns>
		protected override object GetValueFromID(string id)
		{
			if(GanttModel == null)
				return null;

			// Splits at the first separator; the resource is the left part and the activity the
			// right part, passed to FindReservation in activity, resource order.
			int index = id.IndexOf(ReservationSeparator);
			if(index != -1)
			{
				string resource = id.Substring(0, index);
				string activity = id.Substring(index + ReservationSeparator.Length);
				
				object reservation = GanttModel.FindReservation(activity, resource);
				if(reservation != null)
					return reservation;
			}

			// IDs that are not reservations, or whose reservation is missing, are looked up as
			// groups.
			return TreeModelView.FindGroup(id);
		}

		internal new QUAVANIA.Views.Gantt.Windows.Forms.ReservationTable InnerControl
		{
			get {return (QUAVANIA.Views.Gantt.Windows.Forms.ReservationTable) base.InnerControl;}
		}
	}
}
