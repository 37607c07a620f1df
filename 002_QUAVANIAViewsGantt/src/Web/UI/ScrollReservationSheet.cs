using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;

using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Displays a TimeScale and a ReservationSheet synchronized in time.
	/// </summary>
	[
		ToolboxData("<{0}:ScrollReservationSheet runat=server></{0}:ScrollReservationSheet>"),
		Description("Displays a TimeScale and a ReservationSheet synchronized in time."),
		Designer("QUAVANIA.Views.Gantt.Web.UI.Design.ScrollReservationSheetDesigner"),
	]
	public class ScrollReservationSheet : ScrollGanttSheet
	{
		/// <summary>
		/// Creates a new instance of the ScrollReservationSheet.
		/// </summary>
		public ScrollReservationSheet() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ScrollReservationSheet())
		{
		}

		/// <summary>
		/// Computes the bounds of the activity bar of the reservation into the sheet.
		/// </summary>
		/// <param name="reservation"> The reservation for which the bounds must be obtained.</param>
		/// <returns> The computed bounds.</returns>
		public RectangleF GetActivityBarBounds(IReservation reservation)
		{
			// The inner sheet reports bounds relative to its own top; adding its Top converts them
			// to coordinates of the whole rendered image, which also holds the time scale above
			// the sheet.
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(reservation);
			bounds.Y += InnerControl.GanttSheet.Top;
			return bounds;
		}

		/// <summary>
		/// Computes the bounds of the activity of the reservation into the sheet.
		/// </summary>
		/// <param name="reservation"> The reservation for which the bounds must be obtained.</param>
		/// <returns> The computed bounds.</returns>
		public RectangleF GetActivityBounds(IReservation reservation)
		{
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBounds(reservation);
			bounds.Y += InnerControl.GanttSheet.Top;
			return bounds;
		}

		/// <summary>
		/// Outputs ToolTip elements for the current browser HTML stream. 
		/// </summary>
		/// <param name="writer"> The HtmlTextWriter stream object to which to write the AREA elements. </param>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			// Each row shows at most one reservation; rows with no reservation produce no area.
			int rowCount = InnerControl.GanttSheet.RowCount;
			Rectangle timeRectangle = InnerControl.GanttSheet.TimeRectangle;

			for (int i = InnerControl.GanttSheet.FirstVisibleRow; i < rowCount; ++i)
			{
				Rectangle rowBounds = InnerControl.GanttSheet.GetRowBounds(i);
				// Rows are laid out top to bottom, so once a row starts below the time rectangle
				// no later row can be visible and the loop can stop.
				if (rowBounds.Y > timeRectangle.Bottom)
					return;

				IReservation reservation = InnerControl.GanttSheet.GetReservationAt(i);

				if (reservation != null)
				{
					QUAVANIA.Views.Gantt.Data.IActivity activity = reservation.Activity;
					if (EnableStyleToolTips)
					{
						using (Graphics graphics = InnerControl.CreateGraphics())
						{
							ArrayList styles = new ArrayList(InnerControl.GanttSheet.InternalGetActivityBarStyles(reservation));

							// Styles are walked in reverse so that areas for bars drawn last,
							// which lie on top in the image, are written first and win when areas
							// overlap in the browser.
							styles.Reverse();

							foreach (ActivityBarStyle style in styles)
							{
								if (style.ShowToolTip)
								{
                                    Rectangle barBounds = Rectangle.Ceiling(style.GetBarAndSymbolBounds(graphics, reservation, InnerControl.GanttSheet, rowBounds.Top));

									// Clipping to the time rectangle keeps areas off the margins;
									// a bar fully outside yields an empty rectangle and is skipped
									// below.
									barBounds.Intersect(timeRectangle);

									if (barBounds.Width != 0 && barBounds.Height != 0)
									{
										string toolTip = InnerControl.GanttSheet.GetStyleToolTip(reservation, style);
										if (toolTip.Length != 0)
										{
											// Offset only after clipping, because the time
											// rectangle is in sheet coordinates; for example a bar
											// at Y 20 in a sheet whose Top is 40 maps to Y 60 in
											// the image.
											barBounds.Offset(0, InnerControl.GanttSheet.Top);

											AddToolTipMapArea(writer, barBounds, toolTip, null);
										}
									}
								}
							}
						}
					}
					else
					{
                        // Ceiling rounds every edge outward, so a bar from X 10.2 to 30.4 becomes
                        // an area from X 11 to 31 in whole pixels.
                        Rectangle barBounds = Rectangle.Ceiling(InnerControl.GanttSheet.GetActivityBarBounds(reservation));

						barBounds.Intersect(timeRectangle);

						if (barBounds.Width != 0 && barBounds.Height != 0)
						{
							string toolTip = InnerControl.GanttSheet.GetActivityToolTip(activity);
							if (toolTip.Length != 0)
							{
								barBounds.Offset(0, InnerControl.GanttSheet.Top);

								AddToolTipMapArea(writer, barBounds, toolTip, null);
							}
						}
					}
				}
			}
		}

		internal QUAVANIA.Views.Gantt.Windows.Forms.ScrollReservationSheet InnerControl
		{
			get { return (QUAVANIA.Views.Gantt.Windows.Forms.ScrollReservationSheet) base.InnerControl; }
		}
	}
}
