using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;

using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Displays a TimeScale and a ScheduleSheet synchronized in time.
	/// </summary>
	[
		ToolboxData("<{0}:ScrollScheduleSheet runat=server></{0}:ScrollScheduleSheet>"),
		Description("Displays a TimeScale and a ScheduleSheet synchronized in time."),
		Designer("QUAVANIA.Views.Gantt.Web.UI.Design.ScrollScheduleSheetDesigner"),
	]
	public class ScrollScheduleSheet : ScrollGanttSheet
	{
		/// <summary>
		/// Event fired to query the layout style that will be used to layout the reservation of a specified resource.
		/// </summary>
		[
			Category("Appearance"),
			Description("Event fired to query the layout style that will be used to layout the reservation of a specified resource.")
		]
		public event RowLayoutStyleEventHandler RowLayoutStyle;

		/// <summary>
		/// Event fired to query the z-order of a reservation in a row.
		/// </summary>
		[
			Category("Appearance"),
			Description("Event fired to query the z-order of a reservation in a row.")
		]
		public event QueryReservationZOrderEventHandler QueryReservationZOrder;

		/// <summary>
		/// Event fired to layout reservations in a row.
		/// </summary>
		[
			Category("Appearance"),
			Description("Event fired to layout reservations in a row.")
		]
		public event LayoutReservationsEventHandler LayoutReservations;

		/// <summary>
		/// Creates a new instance of the ScrollScheduleSheet.
		/// </summary>
		public ScrollScheduleSheet() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ScrollScheduleSheet())
		{
			// The inner desktop control raises the layout events; they are forwarded so page
			// handlers receive this web control as sender.
			InnerControl.RowLayoutStyle += new RowLayoutStyleEventHandler(InnerControl_RowLayoutStyle);
			InnerControl.QueryReservationZOrder += new QueryReservationZOrderEventHandler(InnerControl_QueryReservationZOrder);
			InnerControl.LayoutReservations += new LayoutReservationsEventHandler(InnerControl_LayoutReservations);
		}

		public override void Dispose()
		{
			// Unhooking before base disposal removes the handlers while the inner control is still
			// alive.
			InnerControl.RowLayoutStyle -= new RowLayoutStyleEventHandler(InnerControl_RowLayoutStyle);
			InnerControl.QueryReservationZOrder -= new QueryReservationZOrderEventHandler(InnerControl_QueryReservationZOrder);
			InnerControl.LayoutReservations -= new LayoutReservationsEventHandler(InnerControl_LayoutReservations);

			base.Dispose();
		}

		private void InnerControl_LayoutReservations(object sender, LayoutReservationsEventArgs args)
		{
			if (LayoutReservations != null)
				LayoutReservations(this, args);
		}

		private void InnerControl_QueryReservationZOrder(object sender, QueryReservationZOrderEventArgs e)
		{
			if (QueryReservationZOrder != null)
				QueryReservationZOrder(this, e);
		}

		private void InnerControl_RowLayoutStyle(object sender, RowLayoutStyleEventArgs e)
		{
			if (RowLayoutStyle != null)
				RowLayoutStyle(this, e);
		}

		/// <summary>
		/// Computes the bounds of the activity bar of the reservation into the sheet.
		/// </summary>
		/// <param name="reservation"> The reservation for which the bounds must be obtained.</param>
		/// <returns> The computed bounds.</returns>
		public RectangleF GetActivityBarBounds(IReservation reservation)
		{
			// Converts sheet-relative bounds to image coordinates by adding the sheet's Top, which
			// lies below the time scale.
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
			int rowCount = InnerControl.GanttSheet.RowCount;
			Rectangle timeRectangle = InnerControl.GanttSheet.TimeRectangle;

			// Unlike the reservation sheet, a row here is a resource and may hold many
			// reservations, each getting its own areas.
			for (int i = InnerControl.GanttSheet.FirstVisibleRow; i < rowCount; ++i)
			{
				// Rows are ordered top to bottom, so the first row starting below the time
				// rectangle ends the scan.
				if (InnerControl.GanttSheet.GetRowBounds(i).Y > timeRectangle.Bottom)
					return;

				QUAVANIA.Views.Gantt.Data.IResource resource = InnerControl.GanttSheet.GetResourceAt(i);

				if (resource != null)
				{
					foreach (IReservation reservation in resource.Reservations)
					{
						QUAVANIA.Views.Gantt.Data.IActivity activity = reservation.Activity;
						if (EnableStyleToolTips)
						{
							// One Graphics is created for each reservation and disposed after its
							// styles are measured.
							using( Graphics graphics = InnerControl.CreateGraphics() )
							{
								ArrayList styles = new ArrayList(InnerControl.GanttSheet.InternalGetActivityBarStyles(reservation));

								// Reversed so that areas for bars painted on top are written first
								// and take precedence where areas overlap.
								styles.Reverse();

								foreach (ActivityBarStyle style in styles)
								{
									if (style.ShowToolTip)
									{
										RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(reservation);

                                        // The bar's own Y is passed as the row top because several
                                        // reservations in one row can be laid out at different
                                        // heights.
                                        Rectangle barBounds = Rectangle.Ceiling(style.GetBarAndSymbolBounds(graphics, reservation, InnerControl.GanttSheet, (int)bounds.Y));

										// Clipping happens in sheet coordinates, before the offset
										// by Top; an empty result means the bar is not visible.
										barBounds.Intersect(timeRectangle);

										if (barBounds.Width != 0 && barBounds.Height != 0)
										{
											string toolTip = InnerControl.GanttSheet.GetStyleToolTip(reservation, style);
											if (toolTip.Length != 0)
											{
												// Moves the area from sheet coordinates into image
												// coordinates, below the time scale.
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
                            // Ceiling rounds outward to whole pixels, which image-map areas need.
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
		}

		/// <summary>
		/// Gets or sets the style of layout for activities in a schedule sheet row.
		/// </summary>
		[
			Category("Appearance"),
			DefaultValue((int)ActivityLayoutStyle.Stacked),
			Description("The style of layout for activities in a schedule sheet row."),
			ViewStateProperty
		]
		public ActivityLayoutStyle ActivityLayoutStyle
		{
			get { return InnerControl.ActivityLayoutStyle; }
			set { InnerControl.ActivityLayoutStyle = value; }
		}

		internal QUAVANIA.Views.Gantt.Windows.Forms.ScrollScheduleSheet InnerControl
		{
			get { return (QUAVANIA.Views.Gantt.Windows.Forms.ScrollScheduleSheet) base.InnerControl; }
		}
	}
}
