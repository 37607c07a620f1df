/*
 * Adds a mouse point and a hit flag to constraint link event data, so a handler can decide whether
 * a drawn link was hit. It can either call DefaultHitTesting to test the point against the link's
 * polyline or set HitTest itself.
 */
using QUAVANIA.Views.Gantt.Data;
using System.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public class HitTestConstraintLinkEventArgs : ConstraintLinkEventArgs
    {
        private bool _hitTest;
        private Point _point;

        internal HitTestConstraintLinkEventArgs() { }
        internal void Initialize(ActivitySheet sheet, IConstraint constraint, PointF[] points, PointF[] arrow, Point point)
        {
            Initialize(sheet, constraint, points, arrow);
            _point = point;
            // Reset each time so a reused instance carries no earlier hit.
            _hitTest = false;
        }

        public void DefaultHitTesting()
        {
            // Only the line points are tested; the arrow shape is not.
            _hitTest = ActivitySheet.HitTestPolyline(_point, _points);
        }
        public bool HitTest
        {
            get { return _hitTest; }
            set { _hitTest = value; }
        }
        public Point Point
        {
            get { return _point; }
        }
    }
}
