using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Displays a chart where each line represents a reservation bar along the time.
	/// The component must be connected to a reservation table.
	/// There is one line for each reservation stored in the tree model of the component.
	/// </summary>
	[
	Description("Displays a chart where each line represents a reservation bar along the time. The component must be connected to a reservation table."),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.ReservationSheetDesigner"),
	ToolboxData("<{0}:ReservationSheet runat=server></{0}:ReservationSheet>")
	]
	public class ReservationSheet : GanttSheet
	{
		/// <summary>
		/// Initializes a new instance of the ReservationSheet class.
		/// </summary>
		public ReservationSheet() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ReservationSheet())
		{
		}

		/// <summary>
		/// Returns the bounding area of a reservation bar.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <returns>The bounds of the reservation bar.</returns>
		public RectangleF GetActivityBarBounds(IReservation reservation)
		{
			return InnerControl.GetActivityBarBounds(reservation);
		}

		/// <summary>
		/// Returns the bounding area of an activity.
		/// </summary>
		/// <param name="reservation">The reservation.</param>
		/// <returns>The bounds of the activity.</returns>
		public RectangleF GetActivityBounds(IReservation reservation)
		{
			return InnerControl.GetActivityBounds(reservation);
		}

		/// <summary>
		/// Returns the reservation located at a specified line.
		/// </summary>
		/// <param name="rowIndex">Index of the line.</param>
		/// <returns>The reservation of the row.</returns>
		public IReservation GetReservationAt(int rowIndex)
		{
			return InnerControl.GetReservationAt(rowIndex);
		}

		/// <summary>
		/// The index of a reservation line.
		/// </summary>
		/// <param name="reservation">The reservation to verify.</param>
		/// <returns>The index of the row, -1 if the reservation is not displayed.</returns>
		public int GetRowIndex(IReservation reservation)
		{
			return InnerControl.GetRowIndex(reservation);
		}

		#region RenderImageMapAreas

		/// <summary>
		/// Renders the image map areas.
		/// </summary>
		/// <param name="writer">The writer that writes the output XHTML stream.</param>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			// Same scan as the reservation chart, but coordinates stay in sheet space because this
			// control is the sheet itself, so no offset is added.
			int rowCount = RowCount;
			Rectangle visibleArea = TimeRectangle;

			for (int i = FirstVisibleRow; i < rowCount; i++)
			{
				Rectangle bounds = GetRowBounds(i);
				if (bounds.Y > visibleArea.Bottom)
					break;

				IReservation reservation = GetReservationAt(i);
				if (reservation != null)
				{
					IActivity activity = reservation.Activity;

					if(EnableStyleToolTips)
					{
						using(Graphics g = InnerControl.CreateGraphics())
						{
							ArrayList styles = new ArrayList(InnerControl.InternalGetActivityBarStyles(reservation));
							// Reversed copy of the styles, so the styles are written in the
							// opposite order to the one the sheet returns.
							styles.Reverse();

							foreach(ActivityBarStyle style in styles)
							{
								if (style.ShowToolTip)
								{
									Rectangle styleBounds = Rectangle.Ceiling(style.GetBarAndSymbolBounds(g, reservation, InnerControl, bounds.Y));
									styleBounds.Intersect(visibleArea);

									if (styleBounds.Width != 0 && styleBounds.Height != 0)
									{
										string toolTip = InnerControl.GetStyleToolTip(reservation, style);
										if (toolTip.Length > 0)
											AddToolTipMapArea(writer, styleBounds, toolTip, null);
									}
								}
							}

						}
					}
					else
					{
						// One area per bar, clipped to the visible time area and skipped when
						// empty or without tooltip text.
						Rectangle barBounds = Rectangle.Ceiling(GetActivityBarBounds(reservation));
						barBounds.Intersect(visibleArea);

						if (barBounds.Width != 0 && barBounds.Height != 0)
						{
							string toolTip = InnerControl.GetActivityToolTip(activity);
							if (toolTip.Length > 0)
								AddToolTipMapArea(writer, barBounds, toolTip, null);
						}
					}
				}
			}
		}

		#endregion
		internal new QUAVANIA.Views.Gantt.Windows.Forms.ReservationSheet InnerControl
		{
			get {return (QUAVANIA.Views.Gantt.Windows.Forms.ReservationSheet) base.InnerControl;}
		}
	}
}
