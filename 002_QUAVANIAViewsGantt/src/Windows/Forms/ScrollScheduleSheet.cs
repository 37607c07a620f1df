/*
 * Hosts a ScheduleSheet inside the scrolling Gantt container and exposes its schedule-specific
 * settings and events on the outer control. CreateGanttSheet supplies the ScheduleSheet, and the
 * hiding GanttSheet property returns the base sheet typed as ScheduleSheet. Every property, reset,
 * serialization check and event accessor below reads or writes that inner sheet and keeps no state
 * of its own. Event subscriptions therefore live on the inner sheet, so handlers added here are
 * the very delegates the sheet holds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
    [Description("Displays a TimeScale and a ScheduleSheet synchronized in time.")]
    public class ScrollScheduleSheet : ScrollGanttSheet {

        #region 0. Design

        public ScrollScheduleSheet() : base() { }

        protected override GanttSheet CreateGanttSheet() {
            return new ScheduleSheet();
        }
        #endregion


        #region 4. Properties

        /// <summary>
        /// There is no backing field, so DefaultValue(Auto) only tells the designer which value it
        /// need not serialize; it never assigns the sheet's value.
        /// </summary>
        [Localizable(true), Description("The style of layout for activities in a schedule sheet row."), Browsable(true), Category("Appearance"), DefaultValue(ActivityLayoutStyle.Auto)]
        public ActivityLayoutStyle ActivityLayoutStyle {
            get { return GanttSheet.ActivityLayoutStyle; }
            set { GanttSheet.ActivityLayoutStyle = value; }
        }

        [Category("Behavior"), Description("Indicates whether reservations can be copied to other resources using the mouse."), DefaultValue(true)]
        public bool CanCopyReservation {
            get { return GanttSheet.CanCopyReservation; }
            set { GanttSheet.CanCopyReservation = value; }
        }

        [Category("Behavior"), Description("Indicates whether reservations can have their resource changed using the mouse pointer."), DefaultValue(true)]
        public bool CanMoveReservation {
            get { return GanttSheet.CanMoveReservation; }
            set { GanttSheet.CanMoveReservation = value; }
        }

        /// <summary>
        /// The cursor properties carry no DefaultValue, so the designer decides whether to save or
        /// reset them through the ResetCopyReservationCursor and
        /// ShouldSerializeCopyReservationCursor methods further down.
        /// </summary>
        [Description("The Cursor used when copying a reservation."), Browsable(true), Category("Behavior")]
        public Cursor CopyReservationCursor {
            get { return GanttSheet.CopyReservationCursor; }
            set { GanttSheet.CopyReservationCursor = value; }
        }

        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new ScheduleSheet GanttSheet {
            // The forwarding members in this class resolve GanttSheet to this property, so they
            // work only while base.GanttSheet is a ScheduleSheet, such as the one CreateGanttSheet
            // returns; otherwise the cast throws InvalidCastException.
            get { return (ScheduleSheet)base.GanttSheet; }
        }

        [Description("The Cursor used when changing the resource of a reservation."), Browsable(true), Category("Behavior")]
        public Cursor MoveReservationCursor {
            get { return GanttSheet.MoveReservationCursor; }
            set { GanttSheet.MoveReservationCursor = value; }
        }

        [Category("Data"), Description("The row controller of the schedule sheet."), DefaultValue(null)]
        public new IResourceRowController RowController {
            // The setter only accepts IResourceRowController, but the base property can still be
            // assigned through a base-typed reference, and the cast here throws if another
            // controller type was stored that way.
            get { return (IResourceRowController)base.RowController; }
            set { base.RowController = value; }
        }
        #endregion

        #region 5. Control Serialization

        /// <summary>
        /// The Windows Forms designer finds these private methods through the Reset/ShouldSerialize
        /// naming convention, so renaming them or their property silently breaks reset and
        /// serialization for that cursor.
        /// </summary>
        private void ResetCopyReservationCursor() {
            GanttSheet.ResetCopyReservationCursor();
        }

        private void ResetMoveReservationCursor() {
            GanttSheet.ResetMoveReservationCursor();
        }

        private bool ShouldSerializeCopyReservationCursor() {
            return GanttSheet.ShouldSerializeCopyReservationCursor();
        }

        private bool ShouldSerializeMoveReservationCursor() {
            return GanttSheet.ShouldSerializeMoveReservationCursor();
        }
        #endregion

        #region 10. Events

        [Category("Property Changed"), Description("Occurs when the ActivityLayoutStyle property is changed on the control.")]
        public new event EventHandler ActivityLayoutStyleChanged {
            add { GanttSheet.ActivityLayoutStyleChanged += value; }
            remove { GanttSheet.ActivityLayoutStyleChanged -= value; }
        }

        [Category("Behavior"), Description("Event fired before a reservation is moved to another resource using the mouse pointer.")]
        public event BeforeMoveReservationEventHandler BeforeMoveReservation {
            add { GanttSheet.BeforeMoveReservation += value; }
            remove { GanttSheet.BeforeMoveReservation -= value; }
        }

        [Category("Property Changed"), Description("Occurs when the CanCopyReservation property is changed on the control.")]
        public event EventHandler CanCopyReservationChanged {
            add { GanttSheet.CanCopyReservationChanged += value; }
            remove { GanttSheet.CanCopyReservationChanged -= value; }
        }

        [Category("Property Changed"), Description("Occurs when the CanMoveReservation property is changed on the control.")]
        public event EventHandler CanMoveReservationChanged {
            add { GanttSheet.CanMoveReservationChanged += value; }
            remove { GanttSheet.CanMoveReservationChanged -= value; }
        }

        [Category("Property Changed"), Description("Occurs when the CopyReservationCursor property is changed on the control.")]
        public event EventHandler CopyReservationCursorChanged {
            add { GanttSheet.CopyReservationCursorChanged += value; }
            remove { GanttSheet.CopyReservationCursorChanged -= value; }
        }

        [Category("Appearance"), Description("Event fired to layout reservations in a row.")]
        public event LayoutReservationsEventHandler LayoutReservations {
            add { GanttSheet.LayoutReservations += value; }
            remove { GanttSheet.LayoutReservations -= value; }
        }

        [Category("Property Changed"), Description("Occurs when the MoveReservationCursor property is changed on the control.")]
        public event EventHandler MoveReservationCursorChanged {
            add { GanttSheet.MoveReservationCursorChanged += value; }
            remove { GanttSheet.MoveReservationCursorChanged -= value; }
        }

        [Category("Appearance"), Description("Event fired to query the z-order of a reservation in a row.")]
        public event QueryReservationZOrderEventHandler QueryReservationZOrder {
            add { GanttSheet.QueryReservationZOrder += value; }
            remove { GanttSheet.QueryReservationZOrder -= value; }
        }

        [Category("Appearance"), Description("Event fired to query the layout style that will be used to layout the reservation of a specified resource.")]
        public event RowLayoutStyleEventHandler RowLayoutStyle {
            add { GanttSheet.RowLayoutStyle += value; }
            remove { GanttSheet.RowLayoutStyle -= value; }
        }
        #endregion

    }
}
