using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Web.UI;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI 
{
	/// <summary>
	/// Displays a Gantt chart of reservations.
	/// </summary>
	[
	Description("Displays a Gantt chart of reservations."),
	ToolboxData("<{0}:ReservationChart runat=server></{0}:ReservationChart>")]
	public class ReservationChart : HierarchyChart, IReservationRowController
	{
		/// <summary>
		/// Separates resource ID from activity ID in a row ID. An ID containing this text would
		/// split at its first occurrence, so the parsed resource or activity could differ from the
		/// original.
		/// </summary>
		static readonly string ReservationSeparator = "_&_";

		/// <summary>
		/// Initializes a new instance of the ReservationChart class.
		/// </summary>
		public ReservationChart() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ReservationChart())
		{
		}

		/// <summary>
		/// Collapses the reservation row.
		/// </summary>
		/// <param name="reservation">The reservation to collapse.</param>
		public void Collapse(IReservation reservation)
		{
			InnerControl.GanttTable.CollapseRow(reservation);
		}

		/// <summary>
		/// Collapses the reservation row and all of its children.
		/// </summary>
		/// <param name="reservation">The reservation to collapse.</param>
		public void CollapseAll(IReservation reservation)
		{
			InnerControl.GanttTable.CollapseAll(reservation);
		}

		/// <summary>
		/// Expands the reservation row.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		public void Expand(IReservation reservation)
		{
			InnerControl.GanttTable.ExpandRow(reservation);
		}

		/// <summary>
		/// Expands the reservation row and all of its children.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		public void ExpandAll(IReservation reservation)
		{
			InnerControl.GanttTable.ExpandAll(reservation);
		}

		/// <summary>
		/// Returns the bounding area of a reservation bar.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <returns>The bounds of the reservation bar.</returns>
		public RectangleF GetActivityBarBounds(IReservation reservation)
		{
			// Sheet coordinates are relative to the sheet; adding the scroll sheet left and sheet
			// top converts them to chart coordinates, as RenderImageMapAreas does for the map
			// areas.
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(reservation);
			bounds.X += InnerControl.ScrollGanttSheet.Left;
			bounds.Y += InnerControl.GanttSheet.Top;

			return bounds;
		}

		/// <summary>
		/// Returns the bounding area of an activity.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <returns>The bounds of the activity.</returns>
		public RectangleF GetActivityBounds(IReservation reservation)
		{
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBounds(reservation);
			bounds.X += InnerControl.ScrollGanttSheet.Left;
			bounds.Y += InnerControl.GanttSheet.Top;

			return bounds;
		}

		/// <summary>
		/// The reservation currently edited in the chart, or null if the chart is not in edit mode.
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
			// Reservations get a composite ID, for example resource "R1" and activity "A7" give
			// "R1_&_A7"; any other row value is treated as a group.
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
		/// Gets the height of the reservation row.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <returns>The height of the row.</returns>
		public int GetRowHeight(IReservation reservation)
		{
			return InnerControl.GetRowHeight(reservation);
		}

		/// <summary>
		/// The reservations currently displayed as selected in the control.
		/// </summary>
		/// <returns>The selected reservations.</returns>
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
			// With no model nothing can be resolved, so every ID maps to null.
			if(GanttModel == null)
				return null;

			// IDs without the separator, or whose reservation is not found, fall back to a group
			// lookup, so a stale reservation ID may resolve to null or to a group with that text.
			int index = id.IndexOf(ReservationSeparator);
			if(index != -1)
			{
				string resource = id.Substring(0, index);
				string activity = id.Substring(index + ReservationSeparator.Length);
				
				object reservation = GanttModel.FindReservation(activity, resource);
				if(reservation != null)
					return reservation;
			}

			return InnerControl.GanttTable.TreeModelView.FindGroup(id);
		}

		/// <summary>
		/// Indicates whether the reservation row is expanded.
		/// </summary>
		/// <param name="reservation">The reservation to verify.</param>
		/// <returns>true if the row is expanded; otherwise false.</returns>
		public bool IsExpanded(IReservation reservation)
		{
			return InnerControl.GanttTable.IsRowExpanded(reservation);
		}

		/// <summary>
		/// Indicates whether the reservation is visible.
		/// </summary>
		/// <param name="reservation">The reservation to verify.</param>
		/// <returns>true if the reservation is visible; otherwise false.</returns>
		public bool IsRowVisible(IReservation reservation)
		{
			return InnerControl.GanttTable.IsRowVisible(reservation);
		}

		/// <summary>
		/// Moves the reservation up one line in its container, if possible.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		public void MoveReservationUp(IReservation reservation)
		{
			InnerControl.MoveReservationUp(reservation);
		}

		/// <summary>
		/// Moves the reservation down one line in its container, if possible.
		/// </summary>
		/// <param name="reservation">The resource to move.</param>
		public void MoveResourceDown(IReservation reservation)
		{
			InnerControl.MoveReservationDown(reservation);
		}

		/// <summary>
		/// Renders the image map areas.
		/// </summary>
		/// <param name="writer">The writer that writes the output XHTML stream.</param>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			// Base areas are written first; the areas added here follow them in the map.
			base.RenderImageMapAreas(writer);
			int rowCount = RowCount;
			Rectangle visibleArea = InnerControl.GanttSheet.TimeRectangle;

			// Rows are scanned from the first visible one and the loop stops at the first row
			// starting below the visible time area, so hidden rows produce no areas.
			for (int i = InnerControl.GanttSheet.FirstVisibleRow; i < rowCount; i++)
			{
				Rectangle bounds = InnerControl.GanttSheet.GetRowBounds(i);
				if (bounds.Y > visibleArea.Bottom)
					break;

				IReservation reservation = InnerControl.GanttSheet.GetReservationAt(i);
				if (reservation != null)
				{
					IActivity activity = reservation.Activity;

					if(EnableStyleToolTips)
					{
						using(Graphics g = InnerControl.CreateGraphics())
						{
							// The style list is copied and reversed before iterating, so the
							// styles are written in the opposite order to the one the sheet
							// returns.
							ArrayList styles = new ArrayList(InnerControl.GanttSheet.InternalGetActivityBarStyles(reservation));
							styles.Reverse();

							foreach(ActivityBarStyle style in styles)
							{
								if (style.ShowToolTip)
								{
									Rectangle styleBounds = Rectangle.Ceiling(style.GetBarAndSymbolBounds(g, reservation, InnerControl.GanttSheet, bounds.Y));
									// Clipped to the visible time area; a bar fully outside gets
									// zero width or height and is skipped.
									styleBounds.Intersect(visibleArea);

									if (styleBounds.Width != 0 && styleBounds.Height != 0)
									{
										string toolTip = InnerControl.GanttSheet.GetStyleToolTip(reservation, style);
										// An empty tooltip adds no area, so only bars with text
										// become clickable regions.
										if (toolTip.Length > 0)
										{
											// Offsets are applied after clipping because the
											// visible area is in sheet coordinates.
											styleBounds.X += InnerControl.ScrollGanttSheet.Left;
											styleBounds.Y += InnerControl.GanttSheet.Top;
											AddToolTipMapArea(writer, styleBounds, toolTip, null);
										}
									}
								}
							}

						}
					}
					else
					{
						// Without style tooltips, one area covers the whole activity bar and uses
						// the activity tooltip.
						Rectangle barBounds = Rectangle.Ceiling(InnerControl.GanttSheet.GetActivityBarBounds(reservation));
						barBounds.Intersect(visibleArea);

						if (barBounds.Width != 0 && barBounds.Height != 0)
						{
							string toolTip = InnerControl.GanttSheet.GetActivityToolTip(activity);
							if (toolTip.Length > 0)
							{
								barBounds.X += InnerControl.ScrollGanttSheet.Left;
								barBounds.Y += InnerControl.GanttSheet.Top;
								AddToolTipMapArea(writer, barBounds, toolTip, null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the height of the reservation row.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <param name="height">The new height.</param>
		public void SetRowHeight(IReservation reservation, int height)
		{
			InnerControl.SetRowHeight(reservation, height);
		}

		internal new QUAVANIA.Views.Gantt.Windows.Forms.ReservationChart InnerControl
		{
			get {return (QUAVANIA.Views.Gantt.Windows.Forms.ReservationChart) base.InnerControl;}
		}
	}
}
