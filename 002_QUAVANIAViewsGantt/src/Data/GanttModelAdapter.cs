#pragma warning disable 612

using System;
using System.ComponentModel;
using System.Data;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Enables to connect a GanttDataSet and a Gantt data model.
    /// </summary>
    /// <seealso cref="BaseGanttModelAdapter"/>
    /// <seealso cref="IGanttModel"/>
    /// <seealso cref="GanttDataSet"/>
    /// <seealso cref="DBGanttModel"/>
    [Description("Enables to connect a GanttDataSet and a Gantt data model.")]
    [ToolboxItem(false)]
    [Obsolete("This class is obsolete. Please use the GenericGanttModelAdapter class instead.")]
    public class GanttModelAdapter : BaseGanttModelAdapter
    {
        /// <summary>
        /// Duration is used by default to rebuild an activity's interval from a row.
        /// </summary>
        private bool _useDuration = true;

        [Description("Occurs when a data row is being filled.")]
        [Category("Fill")]
        public event GanttModelAdapterEventHandler RowFilled;

        [Category("Update")]
        [Description("Occurs when the Gantt model has been updated using a table row.")]
        public event GanttModelAdapterEventHandler RowUpdated;

        /// <summary>
        /// Checks whether the modified rows of the specified GanttDataSet can be used to update the Gantt model.
        /// </summary>
        /// <param name="dataset">
        /// The GanttDataSet that is being checked.
        /// </param>
        /// <remarks>
        /// This method does not modify the GanttDataSet nor the Gantt model, it just generates exceptions on
        /// errors. Checked items are omitted and not checked during update.
        /// </remarks>
        public static void CheckModifiedRows(GanttDataSet dataset)
        {
            // Each table is checked in turn, so an error in activities stops the checks before the
            // later tables are reached.
            BaseGanttModelAdapter.CheckModifiedRows(dataset.Activities);
            BaseGanttModelAdapter.CheckModifiedRows(dataset.Resources);
            BaseGanttModelAdapter.CheckModifiedRows(dataset.Constraints);
            BaseGanttModelAdapter.CheckModifiedRows(dataset.Reservations);
        }

        public static void CheckUnchangedRows(GanttDataSet dataset)
        {
            BaseGanttModelAdapter.CheckUnchangedRows(dataset.Activities);
            BaseGanttModelAdapter.CheckUnchangedRows(dataset.Resources);
            BaseGanttModelAdapter.CheckUnchangedRows(dataset.Constraints);
            BaseGanttModelAdapter.CheckUnchangedRows(dataset.Reservations);
        }

        /// <summary>
        /// Fills the specified activity row with the corresponding Gantt model activity.
        /// </summary>
        /// <param name="row">
        /// The row of the table of activities.
        /// </param>
        /// <param name="activity">
        /// The activity to fill with.
        /// </param>
        /// <param name="index">
        /// The index of the activity in its parent.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Fill.
        /// </remarks>
        protected override void FillActivity(DataRow row, IActivity activity, int index)
        {
            GanttDataSet.ActivitiesRow activityRow = (GanttDataSet.ActivitiesRow)row;
            activityRow.ID = activity.ID;
            activityRow.Name = activity.Name;
            activityRow.StartTime = activity.StartTime;
            // Duration is stored as raw ticks, and UpdateActivity turns it back with
            // TimeSpan.FromTicks, so the two stay matched.
            activityRow.Duration = activity.Duration.Ticks;
            // Both EndTime and Duration are written, so either column can rebuild the interval
            // during an update.
            activityRow.EndTime = activity.EndTime;
            activityRow.Info = activity.Info;
            activityRow.Milestone = activity.Milestone;
            // WorkComplete is converted to float to fit the column, which can round values that
            // need double precision.
            activityRow.WorkComplete = Convert.ToSingle(activity.WorkComplete);
            activityRow.IndexInParent = index;
            // A root activity gets an empty ParentID rather than null.
            activityRow.ParentID = (activity.Parent != null) ? activity.Parent.ID : "";
            // AllowSummary is only copied for BaseActivity instances; other activities leave the
            // column unset.
            if (activity is BaseActivity)
            {
                activityRow.AllowSummary = ((BaseActivity)activity).AllowSummary;
            }

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
            // The handler runs after all columns are set, so it can read or override any of them.
            OnRowFilled(e);
        }

        /// <summary>
        /// Fills the specified constraint row with the corresponding Gantt model constraint.
        /// </summary>
        /// <param name="row">
        /// The row of the table of constraints.
        /// </param>
        /// <param name="constraint">
        /// The constraint to fill with.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Fill.
        /// </remarks>
        protected override void FillConstraint(DataRow row, IConstraint constraint)
        {
            GanttDataSet.ConstraintsRow constraintRow = (GanttDataSet.ConstraintsRow)row;
            constraintRow.FromActivityID = constraint.FromActivity.ID;
            constraintRow.ToActivityID = constraint.ToActivity.ID;
            // The type is stored by its enum name, which UpdateConstraint parses back with
            // Enum.Parse.
            constraintRow.Type = constraint.Type.ToString();
            constraintRow.Info = constraint.Info;

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
            OnRowFilled(e);
        }

        /// <summary>
        /// Fills the specified reservation row with the corresponding Gantt model reservation.
        /// </summary>
        /// <param name="row">
        /// The row of the table of reservations.
        /// </param>
        /// <param name="reservation">
        /// The reservation to fill with.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Fill.
        /// </remarks>
        protected override void FillReservation(DataRow row, IReservation reservation)
        {
            GanttDataSet.ReservationsRow reservationRow = (GanttDataSet.ReservationsRow)row;
            reservationRow.ActivityID = reservation.Activity.ID;
            reservationRow.ResourceID = reservation.Resource.ID;
            reservationRow.Units = reservation.Units;
            reservationRow.Info = reservation.Info;

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
            OnRowFilled(e);
        }

        /// <summary>
        /// Fills the specified resource row with the corresponding Gantt model resource.
        /// </summary>
        /// <param name="row">
        /// The row of the table of resources.
        /// </param>
        /// <param name="resource">
        /// The resource to fill with.
        /// </param>
        /// <param name="index">
        /// The index of the resource in its parent.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Fill.
        /// </remarks>
        protected override void FillResource(DataRow row, IResource resource, int index)
        {
            GanttDataSet.ResourcesRow resourceRow = (GanttDataSet.ResourcesRow)row;
            resourceRow.ID = resource.ID;
            resourceRow.Name = resource.Name;
            resourceRow.Info = resource.Info;
            resourceRow.MaxUnits = Convert.ToSingle(resource.MaxUnits);
            resourceRow.IndexInParent = index;
            resourceRow.ParentID = (resource.Parent != null) ? resource.Parent.ID : "";

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
            OnRowFilled(e);
        }

        /// <summary>
        /// Returns the ID of the activity corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of activities.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The activity ID.
        /// </returns>
        protected override string GetActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ActivitiesDataTable)row.Table).IDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the index of the activity corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of activities.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The index of the activity.
        /// </returns>
        protected override int GetActivityIndex(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ActivitiesDataTable)row.Table).IndexInParentColumn;
            // A null index is reported as -1 instead of failing the cast below.
            if (row.IsNull(column, version))
            {
                // Non-existent index.
                return -1;
            }
            // The cast requires the column to hold a boxed int and throws for any other type.
            return (int)row[column, version];
        }

        /// <summary>
        /// Returns the FromActivityID corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of constraints.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The ID from the from activity.
        /// </returns>
        protected override string GetConstraintFromActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ConstraintsDataTable)row.Table).FromActivityIDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the ToActivityID corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of constraints.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The ID of the to activity.
        /// </returns>
        protected override string GetConstraintToActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ConstraintsDataTable)row.Table).ToActivityIDColumn;
            return GetDataRowString(row, column, version);
        }

        private string GetDataRowString(DataRow row, DataColumn column, DataRowVersion version)
        {
            // A null column value comes back as DBNull, not null, so it turns into DBNull's string
            // form rather than null.
            object value = row[column, version];
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns the ParentID of the activity corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of activities.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The parent ID.
        /// </returns>
        protected override string GetParentActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ActivitiesDataTable)row.Table).ParentIDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the ParentID of the resource corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of resources.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The parent ID.
        /// </returns>
        protected override string GetParentResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ResourcesDataTable)row.Table).ParentIDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the ActivityID of the reservation corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of reservations.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The activity ID.
        /// </returns>
        protected override string GetReservationActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ReservationsDataTable)row.Table).ActivityIDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the ResourceID of the reservation corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of reservations.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The resource ID.
        /// </returns>
        protected override string GetReservationResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ReservationsDataTable)row.Table).ResourceIDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the ID of the resource corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of resources.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The resource ID.
        /// </returns>
        protected override string GetResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ResourcesDataTable)row.Table).IDColumn;
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Returns the index of the resource corresponding to the specified row.
        /// </summary>
        /// <param name="row">
        /// The row of the table of resources.
        /// </param>
        /// <param name="version">
        /// The version of the row that must be used.
        /// </param>
        /// <returns>
        /// The index of the resource.
        /// </returns>
        protected override int GetResourceIndex(DataRow row, DataRowVersion version)
        {
            DataColumn column = ((GanttDataSet.ResourcesDataTable)row.Table).IndexInParentColumn;
            if (row.IsNull(column, version))
            {
                // Non-existent index.
                return -1;
            }
            return (int)row[column, version];
        }

        /// <summary>
        /// Returns the table of activities from the specified DataSet.
        /// </summary>
        /// <param name="dataset">
        /// The DataSet.
        /// </param>
        /// <returns>
        /// The table of activities.
        /// </returns>
        protected override DataTable GetTableForActivities(DataSet dataset)
        {
            return ((GanttDataSet)dataset).Activities;
        }

        /// <summary>
        /// Returns the table of constraints from the specified DataSet.
        /// </summary>
        /// <param name="dataset">
        /// The DataSet.
        /// </param>
        /// <returns>
        /// The table of constraints.
        /// </returns>
        protected override DataTable GetTableForConstraints(DataSet dataset)
        {
            return ((GanttDataSet)dataset).Constraints;
        }

        /// <summary>
        /// Returns the table of reservations from the specified DataSet.
        /// </summary>
        /// <param name="dataset">
        /// The DataSet.
        /// </param>
        /// <returns>
        /// The table of reservations.
        /// </returns>
        protected override DataTable GetTableForReservations(DataSet dataset)
        {
            return ((GanttDataSet)dataset).Reservations;
        }

        /// <summary>
        /// Returns the table of resources from the specified DataSet.
        /// </summary>
        /// <param name="dataset">
        /// The DataSet.
        /// </param>
        /// <returns>
        /// The table of resources.
        /// </returns>
        protected override DataTable GetTableForResources(DataSet dataset)
        {
            return ((GanttDataSet)dataset).Resources;
        }

        /// <summary>
        /// Triggers the RowFilled event.
        /// </summary>
        /// <param name="e">
        /// A GanttModelAdapterEventArgs that contains the event data.
        /// </param>
        protected virtual void OnRowFilled(GanttModelAdapterEventArgs e)
        {
            if (RowFilled != null)
            {
                RowFilled(this, e);
            }
        }

        /// <summary>
        /// Triggers the RowUpdated event.
        /// </summary>
        /// <param name="e">
        /// A GanttModelAdapterEventArgs that contains the event data.
        /// </param>
        protected virtual void OnRowUpdated(GanttModelAdapterEventArgs e)
        {
            if (RowUpdated != null)
            {
                RowUpdated(this, e);
            }
        }

        /// <summary>
        /// Updates the specified activity using the corresponding row.
        /// </summary>
        /// <param name="activity">
        /// An activity, child of the activities model.
        /// </param>
        /// <param name="row">
        /// A DataRow within DataTable.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Update.
        /// <p>
        /// The column that must be used to update the duration is set by the
        /// UseDurationColumn property.
        /// </p>
        /// </remarks>
        protected override void UpdateActivity(IActivity activity, DataRow row)
        {
            GanttDataSet.ActivitiesRow activityRow = (GanttDataSet.ActivitiesRow)row;
            activity.ID = activityRow.ID;
            activity.Name = activityRow.Name;
            // The flag decides which of the duplicated time columns wins when the two disagree.
            if (UseDurationColumn)
            {
                activity.TimeInterval = new DateTimeInterval(activityRow.StartTime, TimeSpan.FromTicks(activityRow.Duration));
            }
            else
            {
                // Reversed start and end times are swapped by the DateTimeInterval constructor
                // instead of raising an error.
                activity.TimeInterval = new DateTimeInterval(activityRow.StartTime, activityRow.EndTime);
            }
            activity.Info = activityRow.Info;
            activity.Milestone = activityRow.Milestone;
            activity.WorkComplete = Convert.ToSingle(activityRow.WorkComplete);
            if (activity is BaseActivity)
            {
                ((BaseActivity)activity).AllowSummary = activityRow.AllowSummary;
            }

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Updates the specified constraint using the corresponding row.
        /// </summary>
        /// <param name="constraint">
        /// A constraint, child of the constraints model.
        /// </param>
        /// <param name="row">
        /// A DataRow within DataTable.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Update.
        /// </remarks>
        protected override void UpdateConstraint(IConstraint constraint, DataRow row)
        {
            GanttDataSet.ConstraintsRow constraintRow = (GanttDataSet.ConstraintsRow)row;
            // Enum.Parse throws if the stored text is not a ConstraintType name, and the
            // comparison is case-sensitive.
            constraint.Type = (ConstraintType)Enum.Parse(typeof(ConstraintType), constraintRow.Type);
            constraint.Info = constraintRow.Info;

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Updates the specified reservation using the corresponding row.
        /// </summary>
        /// <param name="reservation">
        /// A reservation, child of the reservations model.
        /// </param>
        /// <param name="row">
        /// A DataRow within DataTable.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Update.
        /// <p>
        /// FindResource is used to determine the new resource of the reservation.
        /// </p>
        /// </remarks>
        protected override void UpdateReservation(IReservation reservation, DataRow row)
        {
            GanttDataSet.ReservationsRow reservationRow = (GanttDataSet.ReservationsRow)row;
            // The resource is looked up by ID each time, so a reservation can be moved to a
            // different resource.
            reservation.Resource = GanttModel.FindResource(reservationRow.ResourceID);
            reservation.Units = reservationRow.Units;
            reservation.Info = reservationRow.Info;

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Updates the specified resource using the corresponding row.
        /// </summary>
        /// <param name="resource">
        /// A resource, child of the resources model.
        /// </param>
        /// <param name="row">
        /// A DataRow within DataTable.
        /// </param>
        /// <remarks>
        /// This method is called by BaseGanttModelAdapter.Update.
        /// </remarks>
        protected override void UpdateResource(IResource resource, DataRow row)
        {
            GanttDataSet.ResourcesRow resourceRow = (GanttDataSet.ResourcesRow)row;
            resource.ID = resourceRow.ID;
            resource.Name = resourceRow.Name;
            resource.Info = resourceRow.Info;
            resource.MaxUnits = Convert.ToSingle(resourceRow.MaxUnits);

            // Invokes the user-supplied event handler, if any.
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Gets or sets a value indicating whether duration or end time should be used to compute
        /// the time interval of an activity.
        /// </summary>
        /// <value>
        /// true if the Duration should be used; otherwise false to use the EndTime.
        /// </value>
        [Category("Update")]
        [Description("Indicates which column of the GanttDataSet must be used to compute time interval.")]
        [DefaultValue(true)]
        public bool UseDurationColumn
        {
            get
            {
                return _useDuration;
            }
            set
            {
                _useDuration = value;
            }
        }
    }
}
