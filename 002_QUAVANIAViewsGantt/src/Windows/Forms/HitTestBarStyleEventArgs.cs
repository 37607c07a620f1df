/*
 * Holds the inputs for hit testing one activity bar style against a point, and lets an event
 * handler either take the style's own answer through DefaultHitTesting or set HitTestType itself.
 * Instances are made internally, filled by Initialize and emptied by Clean, so one object can be
 * filled again for each test. The wrapped object may be a reservation or an activity, and Activity
 * and Reservation unwrap it accordingly. The bounds properties are computed on each read from the
 * stored Graphics, sheet and position.
 */
using System;
using System.Drawing;

using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public class HitTestBarStyleEventArgs : EventArgs
    {
        private ActivityBarStyle _barStyle;
        private Graphics _graphics;
        private ActivityBarStyle.HitTestInfo _hitTest;
        private object _object;
        private Point _point;
        private int _pos;
        private int _rowIndex;
        private GanttSheet _sheet;
       
        internal HitTestBarStyleEventArgs() { }
        /// <summary>
        /// Drops the Graphics, style and sheet references but keeps the object, point, row and
        /// position, so Initialize must run again before the instance is read.
        /// </summary>
        internal void Clean()
        {
            _graphics = null;
            _barStyle= null;
            _sheet = null;
            _hitTest.style = null;
        }
        internal void Initialize(
            Graphics g, 
            ActivityBarStyle barStyle,
            object obj, 
            GanttSheet sheet,
            int rowIndex, 
            int pos, 
            Point point)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            if (barStyle == null)
            {
                throw new ArgumentNullException("barStyle");
            }

            _graphics= g;
            _barStyle = barStyle;
            _object = obj;
            _sheet = sheet;
            _rowIndex = rowIndex;
            _pos = pos;
            _point = point;
            // Each test starts at None for this style, so a handler that neither calls
            // DefaultHitTesting nor sets HitTestType reports no hit.
            _hitTest = new ActivityBarStyle.HitTestInfo(ActivityBarStyle.HitTestType.None, barStyle);
        }

        public void DefaultHitTesting()
        {
            // Replaces the whole stored result, so any HitTestType set before this call is
            // overwritten.
            _hitTest= _barStyle.HitTest(_graphics, _object, _sheet, _rowIndex, _pos, _point);
        }

        public IActivity Activity
        {
            get 
            {
                IReservation r = _object as IReservation;
                // A reservation yields its activity, null yields null, and any other object is
                // cast straight to IActivity.
                return r==null? (IActivity) _object : r.Activity;
            }
        }
        public ActivityBarStyle ActivityBarStyle
        {
            get{return _barStyle;}
        }
        public RectangleF BarAndSymbolBounds
        {
            get{
                return _barStyle.GetBarAndSymbolBounds(_graphics, _object, _sheet, _pos);
            }
        }
        public RectangleF BarBounds
        {
            get{
                return _barStyle.GetBarBounds(_graphics, _object, _sheet, _pos);
            }
        }
        public GanttSheet GanttSheet
        {
            get{return _sheet;}
        }
        public Graphics Graphics
        {
            get{return _graphics;}
        }
        internal ActivityBarStyle.HitTestInfo HitTestInfo
        {
            get{return _hitTest;}
        }
        public ActivityBarStyle.HitTestType HitTestType
        {
            get{return _hitTest.type;}
            // Changing the type alters the stored result that HitTestInfo hands back.
            set{_hitTest.type = value;}
        }
        public Point Point
        {
            get{return _point;}
        }
        public IReservation Reservation
        {
            get{
                return _object as IReservation;
            }
        }
        public int RowIndex
        {
            get{return _rowIndex;}
        }
        public int VerticalPosition
        {
            get{return _pos;}
        }
    }
}
