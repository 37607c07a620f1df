using System;
using System.Data;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Represents the data associated with the GanttModelAdapter events.
    /// </summary>
    /// <seealso cref="GanttModelAdapter"/>
    /// <seealso cref="GanttModelAdapterEventHandler"/>
    public class GanttModelAdapterEventArgs : EventArgs
    {
        /// <summary>
        /// The entity is typed as object because one class serves activities, resources,
        /// constraints and reservations; handlers must cast it.
        /// </summary>
        private DataRow _row;
        private object _entity;

        /// <summary>
        /// Creates a new instance of the GanttModelAdapterEventArgs class.
        /// </summary>
        /// <param name="row">
        /// The data row that is being filled.
        /// </param>
        /// <param name="entity">
        /// The Gantt model entity that is being created.
        /// </param>
        public GanttModelAdapterEventArgs(DataRow row, object entity)
        {
            _row = row;
            _entity = entity;
        }

        /// <summary>
        /// Gets the data row that is being filled.
        /// </summary>
        public DataRow DataRow
        {
            get
            {
                return _row;
            }
        }

        /// <summary>
        /// Gets the Gantt model entity that is being created.
        /// </summary>
        public object Entity
        {
            get
            {
                return _entity;
            }
        }
    }
}
