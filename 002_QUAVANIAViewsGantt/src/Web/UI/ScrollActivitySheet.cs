/*
 * Wraps a Windows Forms scroll activity sheet as a web server control, with one activity per row.
 * The constraint link properties and events go straight to the inner control, and the events are
 * attached there directly rather than re-raised. Activity and constraint bounds come from the
 * inner gantt sheet and are shifted down by its Top; X is left unchanged. Image map rendering
 * writes one tooltip area for each visible activity whose time interval overlaps the visible
 * interval.
 */
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Web.UI.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI
{
    [System.Web.UI.ToolboxData("<{0}:ScrollActivitySheet runat=server></{0}:ScrollActivitySheet>"), System.ComponentModel.Designer(typeof (ScrollActivitySheetDesigner)), System.ComponentModel.Description("Displays a TimeScale and a ActivitySheet synchronized in time.")]
    public class ScrollActivitySheet : ScrollGanttSheet
    {
        #region Events
        /// <summary> Occurs when the activity sheet draws constraint links in owner draw mode. </summary>
        [System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
        public event DrawConstraintLinkEventHandler DrawConstraintLink
        {
            // Handlers are attached to the inner control itself, so they are called with whatever
            // sender the inner control uses.
            add { InnerControl.DrawConstraintLink += value; }
            remove { InnerControl.DrawConstraintLink -= value; }
        }
        /// <summary> Occurs when the activity sheet does hit testing on constraint links in owner draw mode. </summary>
        [System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
        public event HitTestConstraintLinkEventHandler HitTestConstraintLink
        {
            add { InnerControl.HitTestConstraintLink += value; }
            remove { InnerControl.HitTestConstraintLink -= value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// This and the two color and owner-draw properties below keep no state here; each one
        /// reads and writes the inner control.
        /// </summary>
        [ViewStateProperty(), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(ConstraintLinkStyle.Direct), System.ComponentModel.Description("The style of constraint links between activities.")]
        public ConstraintLinkStyle ConstraintLinkStyle
        {
            get
            {
                return InnerControl.ConstraintLinkStyle;
            }
            set
            {
                InnerControl.ConstraintLinkStyle = value;
            }
        }
        [ViewStateProperty(), System.ComponentModel.Category("Colors"), System.ComponentModel.Description("The color of constraint links."), System.ComponentModel.AmbientValue(typeof (System.Drawing.Color), "")]
        public System.Drawing.Color ConstraintsColor
        {
            get
            {
                return InnerControl.ConstraintsColor;
            }
            set
            {
                InnerControl.ConstraintsColor = value;
            }
        }
        [ViewStateProperty(), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Indicates if the user will handle the painting of constraint links."), System.ComponentModel.DefaultValue(false)]
        public bool ConstraintsOwnerDraw
        {
            get
            {
                return InnerControl.ConstraintsOwnerDraw;
            }
            set
            {
                InnerControl.ConstraintsOwnerDraw = value;
            }
        }

        /// <summary>
        /// The cast expects the base to return the Windows.Forms.ScrollActivitySheet that the
        /// constructor passes in.
        /// </summary>
        internal new Windows.Forms.ScrollActivitySheet InnerControl
        {
            get
            {
                return (Windows.Forms.ScrollActivitySheet)base.InnerControl;
            }
        }
        #endregion

        #region Class constructors
        /// <summary> Class constructor </summary>
        public ScrollActivitySheet() : base(new Windows.Forms.ScrollActivitySheet())
        {
        }
        #endregion

        #region Public methods
        public System.Drawing.RectangleF GetActivityBarBounds(IActivity activity)
        {
            System.Drawing.RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(activity);
            // Only Y is shifted. For example, a bar at Y 12 with GanttSheet.Top 30 is returned at
            // Y 42, and its X and size are unchanged.
            bounds.Y += InnerControl.GanttSheet.Top;
            return bounds;
        }
        public System.Drawing.RectangleF GetActivityBounds(IActivity activity)
        {
            System.Drawing.RectangleF bounds = InnerControl.GanttSheet.GetActivityBounds(activity);
            bounds.Y += InnerControl.GanttSheet.Top;
            return bounds;
        }
        /// <summary>
        /// Gets the bounds, in client coordinates, of a constraint.
        /// </summary>
        public System.Drawing.RectangleF GetConstraintBounds(IConstraint constraint)
        {
            System.Drawing.RectangleF bounds = InnerControl.GanttSheet.GetConstraintBounds(constraint);
            bounds.Y += InnerControl.GanttSheet.Top;
            return bounds;
        }
        /// <summary>
        /// Adds one tooltip area for each visible activity row, shifting only Y to match
        /// GetActivityBarBounds.
        /// </summary>
        protected override void RenderImageMapAreas(System.Web.UI.HtmlTextWriter writer)
        {
            int rowCount = InnerControl.GanttSheet.RowCount;
            System.Drawing.Rectangle tcBounds = InnerControl.GanttSheet.TimeRectangle;
            for(int i = InnerControl.GanttSheet.FirstVisibleRow; i < rowCount; i++)
            {
                // The first row that starts below the time rectangle ends the walk, since the rows
                // after it lie lower still.
                if (InnerControl.GanttSheet.GetRowBounds(i).Y > tcBounds.Bottom)
                    return;     // No more rows to display.

                IActivity activity = InnerControl.GanttSheet.GetActivityAt(i);
                // Rows without an activity produce no area.
                if (activity == null)
                    continue;

                // Activities outside the visible time interval are skipped before any tooltip text
                // or bounds are computed.
                if (activity.TimeInterval.Overlaps( this.VisibleTimeInterval ))
                {
                    string toolTip = InnerControl.GanttSheet.GetActivityToolTip(activity);
                    // Empty tool tips are ignored by RenderImageMap.
                    if (toolTip.Length != 0)
                    {
                        // The bar is rounded outward to whole pixels and then clipped to the time
                        // rectangle, so a bar that runs past the right edge only gets an area for
                        // its visible part.
                        System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Ceiling(InnerControl.GanttSheet.GetActivityBarBounds(activity));
                        bounds.Intersect(tcBounds);

                        if (bounds.Width != 0 && bounds.Height != 0)
                        {
                            // The offset is added after clipping, because tcBounds is in gantt
                            // sheet coordinates.
                            bounds.Y += InnerControl.GanttSheet.Top;
                            AddToolTipMapArea(writer, bounds, toolTip, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the ShouldSerialize naming convention of System.ComponentModel for
        /// ConstraintsColor. It reuses the inner control's property descriptor to decide whether
        /// the color differs from its default.
        /// </summary>
        private bool ShouldSerializeConstraintsColor()
        {
            return System.ComponentModel.TypeDescriptor.GetProperties(this.InnerControl)["ConstraintsColor"].ShouldSerializeValue(this.InnerControl);
        }
        #endregion
    }
}
