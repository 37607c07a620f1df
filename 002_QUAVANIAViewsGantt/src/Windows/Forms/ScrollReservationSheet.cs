/*
 * Hosts a ReservationSheet inside the scrolling Gantt container. CreateGanttSheet supplies the
 * sheet, and the hiding GanttSheet and RowController properties hand back the base values cast to
 * reservation-specific types.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
    [Description("Displays a TimeScale and a ReservationSheet synchronized in time.")]
    public class ScrollReservationSheet : ScrollGanttSheet {

        #region 0. Design

        public ScrollReservationSheet() : base() { }

        protected override GanttSheet CreateGanttSheet() {
            return new ReservationSheet();
        }
        #endregion


        #region 4. Properties

        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new ReservationSheet GanttSheet {
            // The cast throws InvalidCastException if base.GanttSheet holds anything other than a
            // ReservationSheet.
            get { return (ReservationSheet)base.GanttSheet; }
        }

        [Category("Data"), Description("The row controller of the reservation sheet."), DefaultValue(null)]
        public new IResourceRowController RowController {
            get { return (IResourceRowController)base.RowController; }
            set { base.RowController = value; }
        }
        #endregion

    }
}
