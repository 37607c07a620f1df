/*
 * Holds an editable copy of one reservation's resource and units, built either empty with one unit
 * or from an existing IReservation whose Resource and Units are copied in. Each setter stores the
 * value and, while the object sits in an EditedReservationList, calls back on that list so bound
 * views get an ItemChanged notification.
 */
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    internal class EditedReservation
    {
        // Fields
        private IReservation _reservation;
        private object _resource;
        private float _units;
        /// <summary>
        /// Set and cleared by the owning EditedReservationList; while it is null, changes to
        /// Resource or Units raise no notification.
        /// </summary>
        public EditedReservationList Parent;
        private static readonly string newResourceName = GanttResourceManager.GetString("newResource");

        // Methods
        public EditedReservation()
        {
            this._units = 1f;
        }

        /// <summary>
        /// Resource and Units are read from the argument at once, so a null reservation throws
        /// here; OriginalReservation keeps the reference.
        /// </summary>
        public EditedReservation(IReservation reservation)
        {
            this._reservation = reservation;
            this._resource = this._reservation.Resource;
            this._units = this._reservation.Units;
        }

        // Properties
        public IReservation OriginalReservation
        {
            get
            {
                return this._reservation;
            }
        }

        public object Resource
        {
            get
            {
                return this._resource;
            }
            set
            {
                this._resource = value;
                if (this.Parent != null)
                {
                    this.Parent.EditedReservationChanged(this);
                }
            }
        }

        public float Units
        {
            get
            {
                return this._units;
            }
            set
            {
                this._units = value;
                if (this.Parent != null)
                {
                    this.Parent.EditedReservationChanged(this);
                }
            }
        }
    }
}
