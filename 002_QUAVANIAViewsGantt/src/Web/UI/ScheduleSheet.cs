/*
 * Wraps a Windows Forms schedule sheet as a web server control, where each row lists the
 * reservations of one resource. Properties and lookups pass through to the inner control, and its
 * three layout-related events are re-raised with this control as the sender. The handlers are
 * hooked in the constructor and unhooked in Dispose. When the image map is rendered, one tooltip
 * area is written for each visible reservation bar, or for each tooltip-enabled bar style, clipped
 * to the time rectangle. No offset is added because the coordinates already belong to this sheet.
 */
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Web.UI.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI
{
    [System.Web.UI.ToolboxData("<{0}:ScheduleSheet runat=server></{0}:ScheduleSheet>"), System.ComponentModel.Designer(typeof(ScheduleSheetDesigner)), System.ComponentModel.Description("Displays a chart where each line represents activity bars for the reservations of a resource along the time. The component must be connected to a resource table.")]
    public class ScheduleSheet : GanttSheet
    {
        #region Events
        /// <summary>
        /// Re-raised from InnerControl_LayoutReservations, passing on the inner control's args
        /// object unchanged.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Event fired to layout reservations in a row.")]
        public event LayoutReservationsEventHandler LayoutReservations;
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Event fired to query the z-order of a reservation in a row.")]
        public event QueryReservationZOrderEventHandler QueryReservationZOrder;
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Event fired to query the layout style that will be used to layout the reservation of a specified resource.")]
        public event RowLayoutStyleEventHandler RowLayoutStyle;
        #endregion

        #region Properties
        /// <summary>
        /// The value is held only by the inner control; this property just forwards both get and
        /// set.
        /// </summary>
        [ViewStateProperty(), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(ActivityLayoutStyle.ExpandingRow), System.ComponentModel.Description("The style of layout for activities in a schedule sheet row.")]
        public ActivityLayoutStyle ActivityLayoutStyle
        {
            get
            {
                return InnerControl.ActivityLayoutStyle;
            }
            set
            {
                InnerControl.ActivityLayoutStyle = value;
            }
        }

        /// <summary>
        /// Narrows the base InnerControl to the Windows.Forms.ScheduleSheet that the constructor
        /// gives the base.
        /// </summary>
        internal new Windows.Forms.ScheduleSheet InnerControl
        {
            get
            {
                return (Windows.Forms.ScheduleSheet)base.InnerControl;
            }
        }
        #endregion

        #region Class constructor
        /// <summary> Class constructor </summary>
        public ScheduleSheet() : base(new Windows.Forms.ScheduleSheet())
        {
            // These three handlers must match the three removals in Dispose, or the inner control
            // keeps references to this wrapper.
            InnerControl.RowLayoutStyle += new RowLayoutStyleEventHandler( InnerControl_RowLayoutStyle );
            InnerControl.QueryReservationZOrder += new QueryReservationZOrderEventHandler( InnerControl_QueryReservationZOrder );
            InnerControl.LayoutReservations += new LayoutReservationsEventHandler( InnerControl_LayoutReservations );
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The -= lines remove the constructor's handlers even though they use new delegate
        /// instances, because delegates compare equal by target and method.
        /// </summary>
        public override void Dispose()
        {
            // Unhook from inner events.
            InnerControl.RowLayoutStyle -= new RowLayoutStyleEventHandler( InnerControl_RowLayoutStyle );
            InnerControl.QueryReservationZOrder -= new QueryReservationZOrderEventHandler( InnerControl_QueryReservationZOrder );
            InnerControl.LayoutReservations -= new LayoutReservationsEventHandler( InnerControl_LayoutReservations );

            base.Dispose();
        }
        /// <summary>
        /// Returned as the inner sheet computes it, with no offset, since this control is the sheet
        /// itself.
        /// </summary>
        public System.Drawing.RectangleF GetActivityBarBounds(IReservation reservation)
        {
            return InnerControl.GetActivityBarBounds(reservation);
        }
        public System.Drawing.RectangleF GetActivityBounds(IReservation reservation)
        {
            return InnerControl.GetActivityBounds(reservation);
        }
        public IResource GetResourceAt(int rowIndex)
        {
            return InnerControl.GetResourceAt(rowIndex);
        }
        public int GetRowIndex(IResource resource)
        {
            return InnerControl.GetRowIndex(resource);
        }
        private void InnerControl_LayoutReservations(object sender, Windows.Forms.LayoutReservationsEventArgs args)
        {
            if (LayoutReservations != null)
                LayoutReservations(this, args);
        }
        private void InnerControl_QueryReservationZOrder(object sender, Windows.Forms.QueryReservationZOrderEventArgs e)
        {
            if (QueryReservationZOrder != null)
                QueryReservationZOrder(this, e);
        }
        private void InnerControl_RowLayoutStyle(object sender, Windows.Forms.RowLayoutStyleEventArgs e)
        {
            if (RowLayoutStyle != null)
                RowLayoutStyle(this, e);
        }
        /// <summary>
        /// Walks the visible rows and adds image map areas for reservation tooltips, using this
        /// sheet's own coordinates throughout.
        /// </summary>
        protected override void RenderImageMapAreas(System.Web.UI.HtmlTextWriter writer)
        {
            int rowCount = RowCount;
            System.Drawing.Rectangle tcBounds = TimeRectangle;
            for(int i = FirstVisibleRow; i < rowCount; i++)
            {
                // The loop stops at the first row whose top lies below the time rectangle, because
                // every later row is lower still.
                if (GetRowBounds(i).Y > tcBounds.Bottom)
                    return;     // No more rows to display.

                IResource resource = GetResourceAt(i);
                // Rows without a resource contribute no areas.
                if (resource == null)
                    continue;

                foreach( IReservation reservation in resource.Reservations )
                {
                    IActivity activity = reservation.Activity;

                    // With style tooltips, each visible style of a reservation can get its own
                    // area. Without them, the reservation gets a single area for its whole bar.
                    if (EnableStyleToolTips)
                    {
                        using( System.Drawing.Graphics g = InnerControl.CreateGraphics() )
                        {
                            // The styles are copied and reversed, so they are visited last to
                            // first; the Graphics they measure with is disposed at the end of each
                            // reservation.
                            System.Collections.ArrayList al = new System.Collections.ArrayList( InnerControl.InternalGetActivityBarStyles(reservation) );
                            al.Reverse();

                            foreach( ActivityBarStyle style in al )
                            {
                                if (style.ShowToolTip)
                                {
                                    System.Drawing.RectangleF barRect = GetActivityBarBounds(reservation);
                                    // The style measures its bar and symbol against the inner
                                    // sheet, starting from the Y of the reservation's bar.
                                    System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Ceiling( style.GetBarAndSymbolBounds(g, reservation, InnerControl, (int)barRect.Y) );
                                    // Intersect leaves an empty rectangle when the style lies
                                    // wholly outside the time rectangle, and the size check below
                                    // then skips it.
                                    bounds.Intersect( tcBounds );

                                    if (bounds.Width != 0 && bounds.Height != 0)
                                    {
                                        string toolTip = InnerControl.GetStyleToolTip( reservation, style );
                                        // Empty tool tips are ignored by RenderImageMap.
                                        if (toolTip.Length != 0)
                                            AddToolTipMapArea( writer, bounds, toolTip, null );
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Ceiling rounds the float bounds outward to whole pixels. For example, X
                        // 10.4 and width 5.2 become X 10 and width 6, which still cover the bar.
                        System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Ceiling( GetActivityBarBounds(reservation) );
                        bounds.Intersect( tcBounds );

                        if (bounds.Width != 0 && bounds.Height != 0)
                        {
                            // An empty string here means no area is written for this bar.
                            string toolTip = InnerControl.GetActivityToolTip(activity);
                            // Empty tool tips are ignored by RenderImageMap.
                            if (toolTip.Length != 0)
                                AddToolTipMapArea(writer, bounds, toolTip, null);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
