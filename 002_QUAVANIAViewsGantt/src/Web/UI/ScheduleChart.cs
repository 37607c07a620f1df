/*
 * Wraps a Windows Forms schedule chart as a web server control, where each row stands for a
 * resource and its reservations. Most properties and methods pass straight through to that inner
 * control. Three inner events are re-raised with this control as the sender, and the sender is the
 * only thing that changes. The handlers are attached in the constructor and detached in Dispose,
 * so those two lists must be kept in step. Bounds from the inner gantt sheet are shifted by the
 * scroll sheet's Left and the gantt sheet's Top before they are returned or written into the image
 * map.
 */
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Web.UI.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI
{
    [System.Web.UI.ToolboxData("<{0}:ScheduleChart runat=server></{0}:ScheduleChart>"), System.ComponentModel.Description("Displays a resource oriented Gantt Chart.")]
    public class ScheduleChart : HierarchyChart, IResourceRowController, IGanttRowController
    {
        #region Events
        /// <summary>
        /// Raised by InnerControl_LayoutReservations with the same args object the inner control
        /// raised, not a copy.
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
        /// Nothing is stored here; both accessors read and write the inner control, so the value
        /// lives as long as that control does.
        /// </summary>
        [ViewStateProperty(), System.ComponentModel.Browsable(true), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(ActivityLayoutStyle.ExpandingRow), System.ComponentModel.Description("The style of layout for activities in a schedule sheet row.")]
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
        /// Hides the base property with the concrete type; the cast expects the base to hand back
        /// the Windows.Forms.ScheduleChart that the constructor passed in.
        /// </summary>
        internal new Windows.Forms.ScheduleChart InnerControl
        {
            get
            {
                return (Windows.Forms.ScheduleChart)base.InnerControl;
            }
        }
        #endregion

        #region Class constructor
        /// <summary> Class constructor </summary>
        public ScheduleChart() : base(new Windows.Forms.ScheduleChart())
        {
            // These subscriptions let the inner events be re-raised from this control, and Dispose
            // removes exactly these three handlers.
            InnerControl.RowLayoutStyle += new RowLayoutStyleEventHandler( InnerControl_RowLayoutStyle );
            InnerControl.QueryReservationZOrder += new QueryReservationZOrderEventHandler( InnerControl_QueryReservationZOrder );
            InnerControl.LayoutReservations += new LayoutReservationsEventHandler( InnerControl_LayoutReservations );
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Expand and collapse requests go to the inner GanttTable, keyed by the resource whose row
        /// changes.
        /// </summary>
        public void Collapse(IResource resource)
        {
            InnerControl.GanttTable.CollapseRow(resource);
        }
        public void CollapseAll(IResource resource)
        {
            InnerControl.GanttTable.CollapseAll(resource);
        }
        /// <summary>
        /// The new delegates passed to -= still remove the handlers added in the constructor,
        /// because C# delegates compare equal by target and method.
        /// </summary>
        public override void Dispose()
        {
            // Unhook from inner events.
            InnerControl.RowLayoutStyle -= new RowLayoutStyleEventHandler( InnerControl_RowLayoutStyle );
            InnerControl.QueryReservationZOrder -= new QueryReservationZOrderEventHandler( InnerControl_QueryReservationZOrder );
            InnerControl.LayoutReservations -= new LayoutReservationsEventHandler( InnerControl_LayoutReservations );

            base.Dispose();
        }
        public void Expand(IResource resource)
        {
            InnerControl.GanttTable.ExpandRow(resource);
        }
        public void ExpandAll(IResource resource)
        {
            InnerControl.GanttTable.ExpandAll(resource);
        }
        public System.Drawing.RectangleF GetActivityBarBounds(IReservation reservation)
        {
            System.Drawing.RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(reservation);
            // Converts gantt sheet coordinates to this control's coordinates. For example, a bar
            // at (10, 5) with ScrollGanttSheet.Left 200 and GanttSheet.Top 40 comes back at (210,
            // 45).
            bounds.X += InnerControl.ScrollGanttSheet.Left;
            bounds.Y += InnerControl.GanttSheet.Top;
            return bounds;
        }
        public System.Drawing.RectangleF GetActivityBounds(IReservation reservation)
        {
            System.Drawing.RectangleF bounds = InnerControl.GanttSheet.GetActivityBounds(reservation);
            bounds.X += InnerControl.ScrollGanttSheet.Left;
            bounds.Y += InnerControl.GanttSheet.Top;
            return bounds;
        }
        /// <summary> Returns the resource of the current row. May return null. </summary>
        public IResource GetCurrentResource()
        {
            return InnerControl.GetCurrentResource();
        }
        /// <summary>
        /// Turns a row value into its string ID: a resource gives its own ID, and any other value
        /// is treated as a group and gets its ID from PropertyDescriptorUtil. GetValueFromID does
        /// the reverse lookup.
        /// </summary>
        protected override string GetIDFromValue(object o)
        {
            IResource resource = o as IResource;
            if (resource != null)
                return resource.ID;
            else
                return PropertyDescriptorUtil.GetGroupID( o );
        }
        /// <summary> Gets the resource of the row at the specidied index. </summary>
        public IResource GetResourceAt(int rowIndex)
        {
            return InnerControl.GetResourceAt(rowIndex);
        }
        public int GetRowHeight(IResource resource)
        {
            return InnerControl.GetRowHeight(resource);
        }
        public IResource[] GetSelectedResources()
        {
            return InnerControl.GetSelectedResources();
        }
        /// <summary>
        /// Returns null when no GanttModel is attached. Otherwise it tries the ID as a resource
        /// first and then as a group, so if a resource and a group share an ID, the resource wins.
        /// </summary>
        protected override object GetValueFromID(string id)
        {
            if (this.GanttModel == null)
                return null;

            object value = this.GanttModel.FindResource(id);
            if (value != null)
                return value;
            else
                return InnerControl.GanttTable.TreeModelView.FindGroup(id);
        }
        public void IndentResource(IResource resource)
        {
            InnerControl.IndentResource(resource);
        }
        private void InnerControl_LayoutReservations(object sender, Windows.Forms.LayoutReservationsEventArgs args)
        {
            // With no subscribers the inner event is simply dropped, and the args keep whatever
            // the inner control put in them.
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
        public bool IsExpanded(IResource resource)
        {
            return InnerControl.GanttTable.IsRowExpanded(resource);
        }
        public bool IsRowVisible(IResource resource)
        {
            return InnerControl.GanttTable.IsRowVisible(resource);
        }
        public void MoveResourceDown(IResource resource)
        {
            InnerControl.MoveResourceDown(resource);
        }
        public void MoveResourceUp(IResource resource)
        {
            InnerControl.MoveResourceUp(resource);
        }
        public int NewResource(string id, string name)
        {
            // A null name becomes an empty string before it reaches the inner control; a null id
            // is passed on unchanged.
            if (name == null)
                name = string.Empty;
            return InnerControl.NewResource(id, name);
        }
        public void OutdentResource(IResource resource)
        {
            InnerControl.OutdentResource(resource);
        }
        /// <summary>
        /// Adds one tooltip image map area for each visible reservation bar, or one for each
        /// tooltip-enabled bar style, after the areas the base class writes.
        /// </summary>
        protected override void RenderImageMapAreas(System.Web.UI.HtmlTextWriter writer)
        {
            // The base areas are written first, and that is why the early return in the row loop
            // below can skip only this method's own areas.
            base.RenderImageMapAreas( writer );

            int rowCount = InnerControl.GanttSheet.RowCount;
            System.Drawing.Rectangle tcBounds = InnerControl.GanttSheet.TimeRectangle;
            // Rows above FirstVisibleRow are scrolled out of view and are never visited.
            for(int i = InnerControl.GanttSheet.FirstVisibleRow; i < rowCount; i++)
            {
                // Rows are laid out top to bottom, so the first row that starts below the time
                // rectangle ends the whole loop. A row starting exactly at Bottom is still
                // visited, but it clips to zero height and adds nothing.
                if (InnerControl.GanttSheet.GetRowBounds(i).Y > tcBounds.Bottom)
                    return;     // No more rows to display.

                IResource resource = InnerControl.GanttSheet.GetResourceAt(i);
                // A row with no resource, such as a group row, has no reservations to map.
                if (resource == null)
                    continue;

                foreach( IReservation reservation in resource.Reservations )
                {
                    IActivity activity = reservation.Activity;

                    if (EnableStyleToolTips)
                    {
                        // A Graphics is needed to measure symbol bounds. It is created and
                        // disposed once for each reservation.
                        using( System.Drawing.Graphics g = InnerControl.CreateGraphics() )
                        {
                            // The bar styles are copied into a list and reversed, so areas are
                            // added in the opposite order from the one the sheet returns them in.
                            System.Collections.ArrayList al = new System.Collections.ArrayList( InnerControl.GanttSheet.InternalGetActivityBarStyles(reservation) );
                            al.Reverse();

                            foreach( ActivityBarStyle style in al )
                            {
                                if (style.ShowToolTip)
                                {
                                    // Only the bar's Y position is passed to
                                    // GetBarAndSymbolBounds, which works out the style's
                                    // horizontal extent itself.
                                    System.Drawing.RectangleF barRect = InnerControl.GanttSheet.GetActivityBarBounds(reservation);
                                    System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Ceiling( style.GetBarAndSymbolBounds(g, reservation, InnerControl.GanttSheet, (int)barRect.Y) );
                                    // Clipping to the time rectangle drops parts that are scrolled
                                    // off. A bar spanning x 900–1100 with Right 1000 becomes
                                    // 900–1000, and a bar with no overlap becomes an empty
                                    // rectangle.
                                    bounds.Intersect( tcBounds );

                                    // A zero width or height means the style is not visible, so no
                                    // area is written.
                                    if (bounds.Width != 0 && bounds.Height != 0)
                                    {
                                        string toolTip = InnerControl.GanttSheet.GetStyleToolTip( reservation, style );
                                        // Empty tool tips are ignored by RenderImageMap.
                                        if (toolTip.Length != 0)
                                        {
                                            // The offsets are added only after clipping, because
                                            // tcBounds is in gantt sheet coordinates.
                                            bounds.X += InnerControl.ScrollGanttSheet.Left;
                                            bounds.Y += InnerControl.GanttSheet.Top;
                                            AddToolTipMapArea( writer, bounds, toolTip, null );
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without style tooltips, the whole bar gets a single area that shows the
                        // activity's tooltip.
                        System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Ceiling( InnerControl.GanttSheet.GetActivityBarBounds(reservation) );
                        bounds.Intersect( tcBounds );

                        if (bounds.Width != 0 && bounds.Height != 0)
                        {
                            string toolTip = InnerControl.GanttSheet.GetActivityToolTip(activity);
                            // Empty tool tips are ignored by RenderImageMap.
                            if (toolTip.Length != 0)
                            {
                                bounds.X += InnerControl.ScrollGanttSheet.Left;
                                bounds.Y += InnerControl.GanttSheet.Top;
                                AddToolTipMapArea(writer, bounds, toolTip, null);
                            }
                        }
                    }
                }
            }
        }
        public void SetRowHeight(IResource resource, int height)
        {
            InnerControl.SetRowHeight(resource, height);
        }
        #endregion
    }
}
