/*
 * Keeps a DataSet and a Gantt model in step in both directions. Fill writes the model's
 * activities, resources, constraints and reservations into four tables named by the mapping
 * properties, and Update rebuilds those model collections from the same tables. Rows and model
 * objects are matched through ID columns. The fixed columns (ID, index, parent ID, or the two
 * endpoint IDs) are handled directly, and any further columns are copied through ColumnMapping
 * lists using PropertyDescriptors and type converters. Both directions process activities and
 * resources before constraints and reservations, because those are resolved by activity and
 * resource ID. GanttModel must be set before either call, and a kind whose table is not found in
 * the DataSet is skipped.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace QUAVANIA.Views.Gantt.Data
{
  /// <summary>
  /// Table and column names are read by name on every Fill and Update call, not cached, so they can
  /// be changed between calls; ID column names are mandatory while index and parent ID names are
  /// optional.
  /// </summary>
  [Designer("QUAVANIA.Views.Gantt.Data.Design.GenericGanttModelAdapterDesigner")]
  [DefaultProperty("GanttModel")]
  [Description("Enables to connect a DataSet and a Gantt data model.")]
  public class GenericGanttModelAdapter : Component
  {
    #region IndexInParentComparer class

    /// <summary>
    /// Orders DictionaryEntry pairs of (DataRow, model object) by the row's index column, so Update
    /// can insert siblings in their stored order. A missing or null index comes back from GetIndex
    /// as -1 and is treated as int.MaxValue, so such rows sort after all indexed ones. For example,
    /// indexes 2, -1 and 0 sort as 0, 2, then the unindexed row.
    /// </summary>
    private abstract class IndexInParentComparer : IComparer
    {
      protected GenericGanttModelAdapter _adapter;

      public IndexInParentComparer(GenericGanttModelAdapter adapter)
      {
        _adapter = adapter;
      }

      protected abstract int GetIndex(DataRow row);

      public int Compare(object o1, object o2)
      {
        DictionaryEntry de1 = (DictionaryEntry)o1;
        DataRow row1 = de1.Key as DataRow;

        DictionaryEntry de2 = (DictionaryEntry)o2;
        DataRow row2 = de2.Key as DataRow;

        // Both arguments must be boxed DictionaryEntry values with a DataRow key, as built by
        // UpdateActivities and UpdateResources; anything else fails on the unboxing cast.
        int index1 = GetIndex(row1);
        if (index1 < 0) index1 = int.MaxValue;

        int index2 = GetIndex(row2);
        if (index2 < 0) index2 = int.MaxValue;

        return index1.CompareTo(index2);
      }
    }

    #endregion

    #region ActivityIndexComparer class

    /// <summary>
    /// Reads the row's Current version through the adapter's virtual GetActivityIndex, so an
    /// override of that method also changes the sort order.
    /// </summary>
    private class ActivityIndexComparer : IndexInParentComparer
    {
      public ActivityIndexComparer(GenericGanttModelAdapter adapter)
        : base(adapter)
      {
      }

      protected override int GetIndex(DataRow row)
      {
        return _adapter.GetActivityIndex(row);
      }
    }

    #endregion

    #region ResourceIndexComparer class

    /// <summary>
    /// Same as ActivityIndexComparer, but it reads the resource index column through
    /// GetResourceIndex.
    /// </summary>
    private class ResourceIndexComparer : IndexInParentComparer
    {
      public ResourceIndexComparer(GenericGanttModelAdapter adapter)
        : base(adapter)
      {
      }

      protected override int GetIndex(DataRow row)
      {
        return _adapter.GetResourceIndex(row);
      }
    }

    #endregion

    #region ColumnMapping class

    /// <summary>
    /// One link between a DataTable column and a property of a model object. The same entry is used
    /// in both directions: property to column in Fill, column to property in Update.
    /// </summary>
    [TypeConverter(typeof(ColumnMappingConverter))]
    public class ColumnMapping
    {
      private string _columnName;
      private string _propertyName;

      /// <summary>
      /// Starts with placeholder names. An entry left this way makes Fill throw, because mapped
      /// columns are mandatory there, while Update skips it because it tolerates a missing column.
      /// </summary>
      internal ColumnMapping()
      {
        _columnName = "ColumnName";
        _propertyName = "PropertyName";
      }

      public ColumnMapping(string columnName, string propertyName)
      {
        _columnName = columnName;
        _propertyName = propertyName;
      }

      public override string ToString()
      {
        return "(" + _columnName + " <-> " + _propertyName + ")";
      }

      public string ColumnName
      {
        get { return _columnName; }
        set { _columnName = value; }
      }

      public string PropertyName
      {
        get { return _propertyName; }
        set { _propertyName = value; }
      }
    }
    #endregion

    #region ColumnMappingConverter class

    /// <summary>
    /// Lets designer code serialization emit a call to the public (columnName, propertyName)
    /// constructor through an InstanceDescriptor, and shows the mapping as text in the property
    /// grid.
    /// </summary>
    internal class ColumnMappingConverter : TypeConverter
    {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof(InstanceDescriptor)) return true;

        else return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (value is ColumnMapping)
        {
          ColumnMapping cm = (ColumnMapping)value;

          if (destinationType == typeof(string))
            return cm.ToString();

          if (destinationType == typeof(InstanceDescriptor))
          {
            // The two-string constructor is found by reflection; if the lookup failed, the request
            // would fall through to the base converter.
            Type[] types = new Type[] { typeof(string), typeof(string) };
            ConstructorInfo ci = typeof(ColumnMapping).GetConstructor(types);

            if (ci != null)
              return new InstanceDescriptor(ci, new object[] { cm.ColumnName, cm.PropertyName });
          }
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    #endregion

    #region data members

    /// <summary>
    /// Both comparers are created once in the constructor and returned by GetComparerForActivities
    /// and GetComparerForResources. They hold a reference back to this adapter, so they use the
    /// current index column names at sort time.
    /// </summary>
    private ActivityIndexComparer _activityComparer;
    private string _activitiesTableName = "";
    private string _activityIDColumnName = "";
    private string _activityIndexColumnName = "";
    private string _activityParentIDColumnName = "";
    private List<ColumnMapping> _activityProperties = new List<ColumnMapping>();
    private bool _autoMilestone;
    private string _constraintFromActivityIDColumnName = "";
    private List<ColumnMapping> _constraintProperties = new List<ColumnMapping>();
    private string _constraintsTableName = "";
    private string _constraintToActivityIDColumnName = "";
    private IGanttModel _model;
    private string _reservationActivityIDColumnName = "";
    private List<ColumnMapping> _reservationProperties = new List<ColumnMapping>();
    private string _reservationResourceIDColumnName = "";
    private string _reservationsTableName = "";
    private ResourceIndexComparer _resourceComparer;
    private string _resourceIDColumnName = "";
    private string _resourceIndexColumnName = "";
    private string _resourceParentIDColumnName = "";
    private List<ColumnMapping> _resourceProperties = new List<ColumnMapping>();
    private string _resourcesTableName = "";
    #endregion

    #region events

    /// <summary>
    /// Raised once per row from the Fill* methods, after the fixed and mapped columns are written
    /// but before the row is added or its state is checked, so a handler can read or adjust the
    /// values.
    /// </summary>
    [Category("Fill")]
    [Description("Occurs when a data row is being filled.")]
    public event GanttModelAdapterEventHandler RowFilled;

    /// <summary>
    /// Raised once per row after the new model object's ID and mapped properties have been set, but
    /// before Update inserts it into the model's collections.
    /// </summary>
    [Category("Update")]
    [Description("Occurs when the Gantt model has been updated using a table row.")]
    public event GanttModelAdapterEventHandler RowUpdated;

    #endregion

    #region constructor

    public GenericGanttModelAdapter()
    {
      _activityComparer = new ActivityIndexComparer(this);
      _resourceComparer = new ResourceIndexComparer(this);
    }

    #endregion

    #region public properties

    #region model

    [Category("Data")]
    [Description("The Gantt data model connected to the adapter.")]
    [DefaultValue(null)]
    public IGanttModel GanttModel
    {
      get { return _model; }
      // Moves the Disposed subscription from the old model to the new one. Disposing a model that
      // is no longer attached therefore does not clear the current reference, and disposing the
      // current one sets this property back to null through DetachModel.
      set
      {
        if (_model is IComponent)
          ((IComponent)_model).Disposed -= DetachModel;

        _model = value;

        if (_model is IComponent)
          ((IComponent)_model).Disposed += DetachModel;
      }
    }
    #endregion

    #region activities

    /// <summary>
    /// Read only by UpdateActivity; Fill writes no milestone state from this flag.
    /// </summary>
    [Category("Data")]
    [Description("Indicates whether activities with a zero duration should be interpreted as milestones.")]
    [DefaultValue(false)]
    public bool AutoMilestone
    {
      get { return _autoMilestone; }
      set { _autoMilestone = value; }
    }

    [Category("Activities Mapping")]
    [Description("The name for the activities table.")]
    [DefaultValue("")]
    public string ActivitiesTableName
    {
      get { return _activitiesTableName; }
      set { _activitiesTableName = value; }
    }

    /// <summary>
    /// A read-only list edited in place. Content visibility makes the designer serialize its items
    /// rather than the list reference, and ShouldSerializeActivityProperties omits it when it is
    /// empty.
    /// </summary>
    [Category("Activities Mapping")]
    [Description("The mapping between activity properties and table columns.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public List<ColumnMapping> ActivityProperties
    {
      get { return _activityProperties; }
    }

    [Category("Activities Mapping")]
    [Description("The name for the activity ID column.")]
    [DefaultValue("")]
    public string ActivityIDColumnName
    {
      get { return _activityIDColumnName; }
      set { _activityIDColumnName = value; }
    }

    /// <summary>
    /// Optional. Fill writes each activity's position among its siblings here, and Update sorts by
    /// it. The column must hold Int32 values, because reading casts to int and writing passes no
    /// converter.
    /// </summary>
    [Category("Activities Mapping")]
    [Description("The name for the activity index column.")]
    [DefaultValue("")]
    public string ActivityIndexColumnName
    {
      get { return _activityIndexColumnName; }
      set { _activityIndexColumnName = value; }
    }

    /// <summary>
    /// Optional. Holds the parent's ID, or an empty string for a top-level activity; without this
    /// column, Update places every activity at the top level.
    /// </summary>
    [Category("Activities Mapping")]
    [Description("The name for the activity parent ID column.")]
    [DefaultValue("")]
    public string ActivityParentIDColumnName
    {
      get { return _activityParentIDColumnName; }
      set { _activityParentIDColumnName = value; }
    }
    #endregion

    #region resources

    [Category("Resources Mapping")]
    [Description("The name for the resources table.")]
    [DefaultValue("")]
    public string ResourcesTableName
    {
      get { return _resourcesTableName; }
      set { _resourcesTableName = value; }
    }

    [Category("Resources Mapping")]
    [Description("The mapping between resource properties and table columns.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public List<ColumnMapping> ResourceProperties
    {
      get { return _resourceProperties; }
    }

    [Category("Resources Mapping")]
    [Description("The name for the resource ID column.")]
    [DefaultValue("")]
    public string ResourceIDColumnName
    {
      get { return _resourceIDColumnName; }
      set { _resourceIDColumnName = value; }
    }

    [Category("Resources Mapping")]
    [Description("The name for the resource index column.")]
    [DefaultValue("")]
    public string ResourceIndexColumnName
    {
      get { return _resourceIndexColumnName; }
      set { _resourceIndexColumnName = value; }
    }

    [Category("Resources Mapping")]
    [Description("The name for the resource parent ID column.")]
    [DefaultValue("")]
    public string ResourceParentIDColumnName
    {
      get { return _resourceParentIDColumnName; }
      set { _resourceParentIDColumnName = value; }
    }
    #endregion

    #region constraints

    [Category("Constraints Mapping")]
    [Description("The name for the constraints table.")]
    [DefaultValue("")]
    public string ConstraintsTableName
    {
      get { return _constraintsTableName; }
      set { _constraintsTableName = value; }
    }

    [Category("Constraints Mapping")]
    [Description("The mapping between constraint properties and table columns.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public List<ColumnMapping> ConstraintProperties
    {
      get { return _constraintProperties; }
    }

    /// <summary>
    /// This column and ConstraintToActivityIDColumnName are both required whenever a constraints
    /// table is found; a missing one throws ArgumentException in Fill and in Update.
    /// </summary>
    [Category("Constraints Mapping")]
    [Description("The name for the constraint from activity ID column.")]
    [DefaultValue("")]
    public string ConstraintFromActivityIDColumnName
    {
      get { return _constraintFromActivityIDColumnName; }
      set { _constraintFromActivityIDColumnName = value; }
    }

    [Category("Constraints Mapping")]
    [Description("The name for the constraint to activity ID column.")]
    [DefaultValue("")]
    public string ConstraintToActivityIDColumnName
    {
      get { return _constraintToActivityIDColumnName; }
      set { _constraintToActivityIDColumnName = value; }
    }
    #endregion

    #region reservations

    [Category("Reservations Mapping")]
    [Description("The name for the reservations table.")]
    [DefaultValue("")]
    public string ReservationsTableName
    {
      get { return _reservationsTableName; }
      set { _reservationsTableName = value; }
    }

    [Category("Reservations Mapping")]
    [Description("The mapping between reservation properties and table columns.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public List<ColumnMapping> ReservationProperties
    {
      get { return _reservationProperties; }
    }

    [Category("Reservations Mapping")]
    [Description("The name for the reservation activity ID column.")]
    [DefaultValue("")]
    public string ReservationActivityIDColumnName
    {
      get { return _reservationActivityIDColumnName; }
      set { _reservationActivityIDColumnName = value; }
    }

    [Category("Reservations Mapping")]
    [Description("The name for the reservation resource ID column.")]
    [DefaultValue("")]
    public string ReservationResourceIDColumnName
    {
      get { return _reservationResourceIDColumnName; }
      set { _reservationResourceIDColumnName = value; }
    }
    #endregion

    #endregion

    #region public methods

    /// <summary>
    /// Writes the model into the tables one kind at a time. If a later kind throws, the tables
    /// already processed keep their changes.
    /// </summary>
    public void Fill(DataSet dataset)
    {
      // Checked before any table is touched, so calling without a model changes nothing.
      if (_model == null)
        throw new NullReferenceException("GanttModelAdapter.Fill: GanttModel cannot be null !");

      DataTable table = GetTableForActivities(dataset);
      if (table != null)
        FillActivities(table);

      table = GetTableForResources(dataset);
      if (table != null)
        FillResources(table);

      table = GetTableForConstraints(dataset);
      if (table != null)
        FillConstraints(table);

      table = GetTableForReservations(dataset);
      if (table != null)
        FillReservations(table);
    }
    /// <summary>
    /// Rebuilds the model from the tables. Each collection is cleared and refilled, so the model
    /// objects are new instances after every call. Any mapped property whose column is absent keeps
    /// the value set by the model's New* factory.
    /// </summary>
    public void Update(DataSet dataset)
    {
      if (_model == null)
        throw new NullReferenceException("GanttModelAdapter.Update : GanttModel cannot be null !");

      // EndUpdate runs in the finally even when a missing mandatory column or a failed cast throws
      // partway through; in that case the model is left partly rebuilt.
      _model.BeginUpdate();
      try
      {
        // Activities and resources are rebuilt before constraints and reservations, because those
        // look up their endpoints by ID in the freshly rebuilt collections.
        DataTable table = GetTableForActivities(dataset);
        if (table != null)
          UpdateActivities(table);

        table = GetTableForResources(dataset);
        if (table != null)
          UpdateResources(table);

        table = GetTableForConstraints(dataset);
        if (table != null)
          UpdateConstraints(table);

        table = GetTableForReservations(dataset);
        if (table != null)
          UpdateReservations(table);
      }
      finally
      {
        _model.EndUpdate();
      }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Returns a row that Fill left Modified to the Unchanged state when every column still equals
    /// its original value, so rewriting identical data leaves no pending change. A row with no
    /// original version always counts as modified. For example, if Name was originally "A" and Fill
    /// writes "A" again, no column differs and AcceptChanges is called.
    /// </summary>
    internal static void CheckModifiedRow(DataRow row)
    {
      bool modified = false;
      foreach (DataColumn column in row.Table.Columns)
      {
        object original = row.HasVersion(DataRowVersion.Original) ? row[column, DataRowVersion.Original] : null;
        // Equals on boxed values compares by value, so two DBNull values or two equal strings
        // count as unchanged.
        if (original == null || !original.Equals(row[column]))
        {
          modified = true;
          break;
        }
      }

      if (!modified)
        row.AcceptChanges();
    }

    /// <summary>
    /// Handler for the model's Disposed event; setting the property to null also removes this
    /// handler.
    /// </summary>
    private void DetachModel(object sender, EventArgs e)
    {
      GanttModel = null;
    }

    /// <summary>
    /// Clearing the property after the base Dispose unsubscribes from the model's Disposed event,
    /// so the model no longer references this adapter.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      GanttModel = null;
    }

    /// <summary>
    /// The first pass pairs existing rows with model activities by ID and deletes rows whose ID
    /// matches no activity. The recursive overload then rewrites matched rows and adds rows for
    /// unmatched activities. For example, rows A and B against activities A and C: B is deleted, A
    /// is rewritten, and C gets a new row.
    /// </summary>
    private void FillActivities(DataTable table)
    {
      // BeginLoadData turns off notifications, index maintenance and constraint checks until
      // EndLoadData.
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList toDelete = new ArrayList();

      IEnumerable rows;
      // Only rows that match ActivityFilterExpression are matched or deleted; rows outside the
      // filter are left untouched.
      if (!string.IsNullOrEmpty(ActivityFilterExpression))
        rows = table.Select(ActivityFilterExpression);
      else
        rows = table.Rows;

      foreach (DataRow row in rows)
      {
        IActivity activity = FindActivity(row);
        if (activity != null)
          htable[activity] = row;
        else
          toDelete.Add(row);
      }

      // Deletion is done in a separate loop because deleting a row in Added state removes it from
      // table.Rows, which would break the enumeration above.
      foreach (DataRow row in toDelete)
        row.Delete();

      FillActivities(_model.Activities, table, htable);

      table.EndLoadData();
    }
    /// <summary>
    /// Walks the activity tree depth-first, each parent before its children. The index counter is
    /// local, so it restarts at 0 for every child collection and records the position among
    /// siblings. For example, roots R0 and R1, where R0 has children C0 and C1, produce rows R0(0),
    /// C0(0), C1(1), R1(1).
    /// </summary>
    private void FillActivities(IActivityCollection activities, DataTable table, Hashtable htable)
    {
      int index = 0;
      foreach (IActivity activity in activities)
      {
        DataRow row = htable[activity] as DataRow;
        if (row == null)
          row = table.NewRow();

        FillActivity(row, activity, index++);

        // A Detached row came from NewRow and must be added. A Modified row is checked so that
        // identical rewrites go back to Unchanged. Added rows stay as they are.
        if (row.RowState == DataRowState.Detached)
          table.Rows.Add(row);
        else if (row.RowState == DataRowState.Modified)
          CheckModifiedRow(row);

        if (activity.ChildActivities.Count > 0)
          FillActivities(activity.ChildActivities, table, htable);
      }
    }
    /// <summary>
    /// Uses the same match, delete and refill scheme as activities, keyed by the pair of endpoint
    /// activity IDs. There is no filter expression, so every row is matched or deleted.
    /// </summary>
    private void FillConstraints(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList toDelete = new ArrayList();
      foreach (DataRow row in table.Rows)
      {
        IConstraint constraint = FindConstraint(row);
        if (constraint != null)
          htable[constraint] = row;
        else
          toDelete.Add(row);
      }

      foreach (DataRow row in toDelete)
        row.Delete();

      FillConstraints(_model.Constraints, table, htable);

      table.EndLoadData();
    }
    /// <summary>
    /// Constraints form a flat collection, so there is no recursion or index column; new rows are
    /// appended after the existing ones.
    /// </summary>
    private void FillConstraints(IConstraintCollection constraints, DataTable table, Hashtable htable)
    {
      foreach (IConstraint constraint in constraints)
      {
        DataRow row = htable[constraint] as DataRow;
        if (row == null)
          row = table.NewRow();

        FillConstraint(row, constraint);

        if (row.RowState == DataRowState.Detached)
          table.Rows.Add(row);
        else if (row.RowState == DataRowState.Modified)
          CheckModifiedRow(row);
      }
    }
    /// <summary>
    /// Same scheme as FillConstraints, keyed by the activity ID and resource ID pair.
    /// </summary>
    private void FillReservations(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList toDelete = new ArrayList();
      foreach (DataRow row in table.Rows)
      {
        IReservation reservation = FindReservation(row);
        if (reservation != null)
          htable[reservation] = row;
        else
          toDelete.Add(row);
      }

      foreach (DataRow row in toDelete)
        row.Delete();

      FillReservations(_model.Reservations, table, htable);

      table.EndLoadData();
    }
    private void FillReservations(IReservationCollection reservations, DataTable table, Hashtable htable)
    {

      foreach (IReservation reservation in reservations)
      {
        DataRow row = htable[reservation] as DataRow;
        if (row == null)
          row = table.NewRow();

        FillReservation(row, reservation);

        if (row.RowState == DataRowState.Detached)
          table.Rows.Add(row);
        else if (row.RowState == DataRowState.Modified)
          CheckModifiedRow(row);
      }
    }
    /// <summary>
    /// Same scheme as FillActivities, but without a filter expression, so every row of the table is
    /// matched or deleted.
    /// </summary>
    private void FillResources(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList toDelete = new ArrayList();
      foreach (DataRow row in table.Rows)
      {
        IResource resource = FindResource(row);
        if (resource != null)
          htable[resource] = row;
        else
          toDelete.Add(row);
      }

      foreach (DataRow row in toDelete)
        row.Delete();

      FillResources(_model.Resources, table, htable);

      table.EndLoadData();
    }
    /// <summary>
    /// Depth-first like the activity overload, with the sibling index restarting at 0 in each child
    /// collection.
    /// </summary>
    private void FillResources(IResourceCollection resources, DataTable table, Hashtable htable)
    {
      int index = 0;
      foreach (IResource resource in resources)
      {
        DataRow row = htable[resource] as DataRow;
        if (row == null)
          row = table.NewRow();

        FillResource(row, resource, index++);

        if (row.RowState == DataRowState.Detached)
          table.Rows.Add(row);
        else if (row.RowState == DataRowState.Modified)
          CheckModifiedRow(row);

        if (resource.ChildResources.Count > 0)
          FillResources(resource.ChildResources, table, htable);
      }
    }

    /// <summary>
    /// These short overloads always read the Current row version; the protected virtual overloads
    /// below take the version explicitly and can be overridden.
    /// </summary>
    private IActivity FindActivity(DataRow row)
    {
      return FindActivity(row, DataRowVersion.Current);
    }
    /// <summary>
    /// A null or empty ID returns null without querying the model, so rows with a blank or DBNull
    /// ID never match an object.
    /// </summary>
    private IActivity FindActivity(string id)
    {
      if (id != null && id.Length > 0)
        return GanttModel.FindActivity(id);
      else
        return null;
    }
    private IConstraint FindConstraint(DataRow row)
    {
      return FindConstraint(row, DataRowVersion.Current);
    }
    private IConstraint FindConstraint(string fromId, string toId)
    {
      if (fromId != null && fromId.Length > 0 && toId != null && toId.Length > 0)
        return GanttModel.FindConstraint(fromId, toId);
      else
        return null;
    }
    private IActivity FindFromActivity(DataRow row)
    {
      return FindFromActivity(row, DataRowVersion.Current);
    }
    private IReservation FindReservation(DataRow row)
    {
      return FindReservation(row, DataRowVersion.Current);
    }
    private IReservation FindReservation(string activityID, string resourceID)
    {
      if (activityID != null && activityID.Length > 0 && resourceID != null && resourceID.Length > 0)
        return GanttModel.FindReservation(activityID, resourceID);
      else
        return null;
    }
    private IActivity FindReservationActivity(DataRow row)
    {
      return FindReservationActivity(row, DataRowVersion.Current);
    }
    private IResource FindReservationResource(DataRow row)
    {
      return FindReservationResource(row, DataRowVersion.Current);
    }
    private IResource FindResource(DataRow row)
    {
      return FindResource(row, DataRowVersion.Current);
    }
    private IResource FindResource(string id)
    {
      if (id != null && id.Length > 0)
        return GanttModel.FindResource(id);
      else
        return null;
    }
    private IActivity FindToActivity(DataRow row)
    {
      return FindToActivity(row, DataRowVersion.Current);
    }

    /// <summary>
    /// Null becomes DBNull. If the value's runtime type cannot be stored in the column type, the
    /// property's TypeConverter is tried; if the type still does not fit, InvalidCastException is
    /// thrown. The check is exact: an Int32 written to an Int64 column is not assignable, and with
    /// pd null, as for index and parent columns, nothing converts it, so it throws.
    /// </summary>
    protected virtual object ConvertValueToColumn(DataColumn column, object value, PropertyDescriptor pd)
    {
      if (value == null)
        return DBNull.Value;

      if (!column.DataType.IsAssignableFrom(value.GetType()))
      {
        if (pd != null && pd.Converter != null && pd.Converter.CanConvertTo(column.DataType))
          value = pd.Converter.ConvertTo(value, column.DataType);
      }

      if (!column.DataType.IsAssignableFrom(value.GetType()))
        throw new System.InvalidCastException("DataColumn and Property types differs for column.");

      return value;
    }
    /// <summary>
    /// The version is passed through to the ID getter; the adapter itself calls these overloads
    /// only with Current.
    /// </summary>
    protected virtual IActivity FindActivity(DataRow row, DataRowVersion version)
    {
      string id = GetActivityID(row, version);
      return FindActivity(id);
    }
    protected virtual IConstraint FindConstraint(DataRow row, DataRowVersion version)
    {
      string fromId = GetConstraintFromActivityID(row, version);
      string toId = GetConstraintToActivityID(row, version);

      return FindConstraint(fromId, toId);
    }
    protected virtual IActivity FindFromActivity(DataRow row, DataRowVersion version)
    {
      string id = GetConstraintFromActivityID(row, version);
      return FindActivity(id);
    }
    protected virtual IReservation FindReservation(DataRow row, DataRowVersion version)
    {
      string activityID = GetReservationActivityID(row, version);
      string resourceID = GetReservationResourceID(row, version);

      return FindReservation(activityID, resourceID);
    }
    protected virtual IActivity FindReservationActivity(DataRow row, DataRowVersion version)
    {
      string id = GetReservationActivityID(row, version);
      return FindActivity(id);
    }
    protected virtual IResource FindReservationResource(DataRow row, DataRowVersion version)
    {
      string id = GetReservationResourceID(row, version);
      return FindResource(id);
    }
    protected virtual IResource FindResource(DataRow row, DataRowVersion version)
    {
      string id = GetResourceID(row, version);
      return FindResource(id);
    }
    protected virtual IActivity FindToActivity(DataRow row, DataRowVersion version)
    {
      string id = GetConstraintToActivityID(row, version);
      return FindActivity(id);
    }
    /// <summary>
    /// The ID column is mandatory and a missing one throws, whereas the index and parent ID getters
    /// fall back to -1 and an empty string.
    /// </summary>
    protected virtual string GetActivityID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ActivityIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ActivityIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    private int GetActivityIndex(DataRow row)
    {
      return GetActivityIndex(row, DataRowVersion.Current);
    }
    /// <summary>
    /// Returns -1 when the column is not configured or found, or when the value is null. Otherwise
    /// the stored value must be a boxed Int32, or the cast throws InvalidCastException.
    /// </summary>
    protected virtual int GetActivityIndex(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ActivityIndexColumnName];
      if (column == null)
        return -1;

      if (row.IsNull(column, version))
        return -1;

      return (int)row[column, version];
    }
    protected virtual IComparer GetComparerForActivities()
    {
      return _activityComparer;
    }
    protected virtual IComparer GetComparerForResources()
    {
      return _resourceComparer;
    }
    protected virtual string GetConstraintFromActivityID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ConstraintFromActivityIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ConstraintFromActivityIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    protected virtual string GetConstraintToActivityID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ConstraintToActivityIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ConstraintToActivityIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    /// <summary>
    /// Deleted rows return null, because reading the Current version of a deleted row throws
    /// DeletedRowInaccessibleException, and callers treat null as no match. A DBNull value becomes
    /// an empty string through ToString, which the Find helpers also treat as no match.
    /// </summary>
    private string GetDataRowString(DataRow row, DataColumn column, DataRowVersion version)
    {
      if (row.RowState == DataRowState.Deleted)
        return null;

      object obj = row[column, version];
      if (obj == null)
        return null;

      return obj.ToString();
    }
    private string GetParentActivityID(DataRow row)
    {
      return GetParentActivityID(row, DataRowVersion.Current);
    }
    /// <summary>
    /// A missing parent column yields an empty string, so Update puts every activity at the top
    /// level.
    /// </summary>
    protected virtual string GetParentActivityID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ActivityParentIDColumnName];
      if (column == null)
        return string.Empty;

      return GetDataRowString(row, column, version);
    }
    private string GetParentResourceID(DataRow row)
    {
      return GetParentResourceID(row, DataRowVersion.Current);
    }
    protected virtual string GetParentResourceID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ResourceParentIDColumnName];
      if (column == null)
        return string.Empty;

      return GetDataRowString(row, column, version);
    }
    protected virtual string GetReservationActivityID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ReservationActivityIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ReservationActivityIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    protected virtual string GetReservationResourceID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ReservationResourceIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ReservationResourceIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    protected virtual string GetResourceID(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ResourceIDColumnName];
      if (column == null)
        throw new ArgumentException("Column " + ResourceIDColumnName + " not found !");

      return GetDataRowString(row, column, version);
    }
    private int GetResourceIndex(DataRow row)
    {
      return GetResourceIndex(row, DataRowVersion.Current);
    }
    protected virtual int GetResourceIndex(DataRow row, DataRowVersion version)
    {
      DataColumn column = row.Table.Columns[ResourceIndexColumnName];
      if (column == null)
        return -1;

      if (row.IsNull(column, version))
        return -1;

      return (int)row[column, version];
    }
    /// <summary>
    /// A name lookup in the DataSet's tables; a null result makes Fill and Update skip this kind.
    /// </summary>
    protected virtual DataTable GetTableForActivities(DataSet dataset)
    {
      return dataset.Tables[ActivitiesTableName];
    }
    protected virtual DataTable GetTableForConstraints(DataSet dataset)
    {
      return dataset.Tables[ConstraintsTableName];
    }
    protected virtual DataTable GetTableForReservations(DataSet dataset)
    {
      return dataset.Tables[ReservationsTableName];
    }
    protected virtual DataTable GetTableForResources(DataSet dataset)
    {
      return dataset.Tables[ResourcesTableName];
    }

    /// <summary>
    /// Called synchronously inside the fill loop, before the row state is checked, so a handler's
    /// edits take part in CheckModifiedRow's comparison.
    /// </summary>
    protected virtual void OnRowFilled(GanttModelAdapterEventArgs e)
    {
      if (RowFilled != null)
        RowFilled(this, e);
    }
    protected virtual void OnRowUpdated(GanttModelAdapterEventArgs e)
    {
      if (RowUpdated != null)
        RowUpdated(this, e);
    }

    /// <summary>
    /// A DataTable.Select filter applied to the activities table in both Fill and Update; an empty
    /// value means all rows. As a public field, it does not appear in the property grid.
    /// </summary>
    public string ActivityFilterExpression = string.Empty;

    private void SetColumnValue(DataRow row, string columnName, object value)
    {
      SetColumnValue(row, columnName, value, false);
    }
    /// <summary>
    /// Used for fixed columns. ID columns pass mandatory = true and throw when the column is
    /// absent, while index and parent columns are skipped when absent. No PropertyDescriptor is
    /// passed, so the value must already fit the column type.
    /// </summary>
    private void SetColumnValue(DataRow row, string columnName, object value, bool mandatory)
    {
      DataColumn column = row.Table.Columns[columnName];
      if (column != null)
      {
        row[column] = ConvertValueToColumn(column, value, null);
      }
      else if (mandatory)
        throw new ArgumentException("Column " + columnName + " not found !");
    }
    /// <summary>
    /// Writes one ColumnMapping during Fill. Both the column and the property must exist or it
    /// throws, unlike the Update direction, which skips missing ones.
    /// </summary>
    private void SetColumnValue(DataRow row, string columnName, object obj, string property)
    {
      DataColumn column = row.Table.Columns[columnName];
      if (column == null)
        throw new ArgumentException("Column " + columnName + " not found !");

      PropertyDescriptor pd = TypeDescriptor.GetProperties(obj)[property];
      if (pd == null)
        throw new MissingMemberException("Property " + property + " not found !");

      object v = pd.GetValue(obj);
      row[column] = ConvertValueToColumn(column, v, pd);
    }
    private void SetPropertyValue(object obj, string propertyName, DataRow row, string columnName)
    {
      SetPropertyValue(obj, propertyName, row, columnName, false);
    }
    /// <summary>
    /// Reads one mapping during Update. When not mandatory, a missing column or property is
    /// skipped, so a mapping list can name columns that some tables lack.
    /// </summary>
    private void SetPropertyValue(object obj, string propertyName, DataRow row, string columnName, bool mandatory)
    {
      DataColumn column = row.Table.Columns[columnName];
      if (column == null)
      {
        if (mandatory)
          throw new ArgumentException("Column " + columnName + " not found !");
        else
          return;
      }

      PropertyDescriptor pd = TypeDescriptor.GetProperties(obj)[propertyName];
      if (pd == null)
      {
        if (mandatory)
          throw new MissingMemberException("Property " + propertyName + " not found !");
        else
          return;
      }

      object value = row[column];

      SetValueFromColumn(obj, pd, value, column);
    }
    /// <summary>
    /// DBNull sets the property to null. Otherwise the property's converter is used when the column
    /// type is not assignable to the property type; for example, a string column mapped to a
    /// TimeSpan property is parsed with ConvertFrom. If the result still does not fit, the
    /// assignment is skipped without an error.
    /// </summary>
    protected virtual void SetValueFromColumn(object obj, PropertyDescriptor pd, object value, DataColumn column)
    {
      if (value == DBNull.Value)
      {
        pd.SetValue(obj, null);
        return;
      }

      if (pd != null && !pd.PropertyType.IsAssignableFrom(column.DataType))
      {
        if (pd.Converter != null && pd.Converter.CanConvertFrom(column.DataType))
          value = pd.Converter.ConvertFrom(value);
      }

      if (value == null || pd.PropertyType.IsAssignableFrom(value.GetType()))
        pd.SetValue(obj, value);
    }

    /// <summary>
    /// Found by name under the designer's ShouldSerialize convention: mapping lists are written to
    /// generated code only when they have entries.
    /// </summary>
    private bool ShouldSerializeActivityProperties()
    {
      return _activityProperties.Count > 0;
    }
    private bool ShouldSerializeConstraintProperties()
    {
      return _constraintProperties.Count > 0;
    }
    private bool ShouldSerializeReservationProperties()
    {
      return _reservationProperties.Count > 0;
    }
    private bool ShouldSerializeResourceProperties()
    {
      return _resourceProperties.Count > 0;
    }
    /// <summary>
    /// Works in two passes. The first creates one activity per non-deleted row, sets its properties
    /// and records it by ID. The second, after sorting by index, inserts each activity under the
    /// parent named in its row, or at the top level. Creating every activity first allows a child
    /// row to come before its parent row.
    /// </summary>
    private void UpdateActivities(DataTable table)
    {
      // Clearing first means any activity without a row in the table disappears from the model;
      // constraints and reservations are rebuilt afterwards by Update.
      _model.Activities.Clear();

      ArrayList tuples = new ArrayList();
      Hashtable htable = new Hashtable();

      IEnumerable rows;
      if (!string.IsNullOrEmpty(ActivityFilterExpression))
        rows = table.Select(ActivityFilterExpression);
      else
        rows = table.Rows;

      foreach (DataRow row in rows)
      {
        if (row.RowState == DataRowState.Deleted) continue;
        IActivity a = _model.NewActivity();
        UpdateActivity(a, row);

        tuples.Add(new DictionaryEntry(row, a));

        // An activity with an empty ID is still inserted but cannot serve as a parent; when IDs
        // repeat, the last row's activity becomes the parent target.
        if (a.ID != null && a.ID.Length > 0)
          htable[a.ID] = a;
      }

      // Sorting ascending by index makes each insert land at or near the end of its sibling list;
      // with a null comparer, the table order is kept.
      IComparer comparer = GetComparerForActivities();
      if (comparer != null)
        tuples.Sort(comparer);

      foreach (DictionaryEntry tuple in tuples)
      {
        DataRow row = tuple.Key as DataRow;
        IActivity a = tuple.Value as IActivity;

        IActivity parent = null;

        string parentId = GetParentActivityID(row);
        // An unknown parent ID, such as one filtered out or absent from the table, leaves parent
        // null, so the activity becomes top-level instead of being dropped.
        if (parentId != null && parentId.Length > 0)
          parent = htable[parentId] as IActivity;

        IActivityCollection activities = parent != null ? parent.ChildActivities : _model.Activities;

        int index = GetActivityIndex(row);
        // Index -1 appends, and larger indexes are clamped to the current count. For example,
        // siblings stored as 0, 1 and 5 are sorted, inserted at 0 and 1, and 5 is clamped to 2.
        index = index == -1 ? activities.Count : Math.Min(index, activities.Count);
        activities.Insert(index, a);
      }
    }
    /// <summary>
    /// Visits all rows, including deleted ones. A deleted row returns null endpoint IDs and is
    /// skipped, as is any row whose endpoints are not in the rebuilt model.
    /// </summary>
    private void UpdateConstraints(DataTable table)
    {
      _model.Constraints.Clear();

      List<IConstraint> constraints = new List<IConstraint>();
      foreach (DataRow row in table.Rows)
      {
        IActivity fromActivity = FindFromActivity(row);
        IActivity toActivity = FindToActivity(row);

        if (fromActivity != null && toActivity != null)
        {
          // Every constraint is created as EndToStart; a ColumnMapping applied in UpdateConstraint
          // can then overwrite its properties.
          IConstraint c = _model.NewConstraint(fromActivity, toActivity, ConstraintType.EndToStart);
          UpdateConstraint(c, row);

          constraints.Add(c);
        }
      }
      // The collected constraints are added in a single AddRange call after all rows have been
      // read.
      _model.Constraints.AddRange(constraints.ToArray());
    }
    /// <summary>
    /// Same as UpdateConstraints, resolving the activity and the resource by ID; deleted rows and
    /// rows with unknown IDs are skipped.
    /// </summary>
    private void UpdateReservations(DataTable table)
    {
      _model.Reservations.Clear();

      List<IReservation> reservations = new List<IReservation>();
      foreach (DataRow row in table.Rows)
      {
        IActivity activity = FindReservationActivity(row);
        IResource resource = FindReservationResource(row);

        if (activity != null && resource != null)
        {
          IReservation r = _model.NewReservation(activity, resource);
          UpdateReservation(r, row);

          reservations.Add(r);
        }
      }
      _model.Reservations.AddRange(reservations.ToArray());
    }
    /// <summary>
    /// Same two-pass scheme as UpdateActivities, without a filter expression.
    /// </summary>
    private void UpdateResources(DataTable table)
    {
      _model.Resources.Clear();

      ArrayList tuples = new ArrayList();
      Hashtable htable = new Hashtable();

      foreach (DataRow row in table.Rows)
      {
        if (row.RowState == DataRowState.Deleted) continue;
        IResource r = _model.NewResource();
        UpdateResource(r, row);

        tuples.Add(new DictionaryEntry(row, r));

        if (r.ID != null && r.ID.Length > 0)
          htable[r.ID] = r;
      }

      IComparer comparer = GetComparerForResources();
      if (comparer != null)
        tuples.Sort(comparer);

      foreach (DictionaryEntry tuple in tuples)
      {
        DataRow row = tuple.Key as DataRow;
        IResource resource = tuple.Value as IResource;

        IResource parent = null;

        string parentId = GetParentResourceID(row);
        if (parentId != null && parentId.Length > 0)
          parent = htable[parentId] as IResource;

        IResourceCollection resources = parent != null ? parent.ChildResources : _model.Resources;

        int index = GetResourceIndex(row);
        index = index == -1 ? resources.Count : Math.Min(index, resources.Count);
        resources.Insert(index, resource);
      }
    }

    /// <summary>
    /// The activity ID column is mandatory, while index and parent columns are written only if
    /// present. The parent ID is empty for top-level activities, which Update reads back as top
    /// level.
    /// </summary>
    protected virtual void FillActivity(DataRow row, IActivity activity, int index)
    {
      SetColumnValue(row, ActivityIDColumnName, activity.ID, true);
      SetColumnValue(row, ActivityIndexColumnName, index);

      string parentId = activity.Parent != null ? activity.Parent.ID : "";
      SetColumnValue(row, ActivityParentIDColumnName, parentId);

      foreach (ColumnMapping cm in _activityProperties)
        this.SetColumnValue(row, cm.ColumnName, activity, cm.PropertyName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
      OnRowFilled(e);
    }
    protected virtual void FillConstraint(DataRow row, IConstraint constraint)
    {
      // Both endpoint IDs are mandatory because Update resolves a constraint back to its
      // activities through them.
      SetColumnValue(row, ConstraintFromActivityIDColumnName, constraint.FromActivity.ID, true);
      SetColumnValue(row, ConstraintToActivityIDColumnName, constraint.ToActivity.ID, true);

      foreach (ColumnMapping cm in _constraintProperties)
        this.SetColumnValue(row, cm.ColumnName, constraint, cm.PropertyName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
      OnRowFilled(e);
    }
    protected virtual void FillReservation(DataRow row, IReservation reservation)
    {
      // The activity and resource IDs are mandatory because Update resolves the reservation
      // through them.
      SetColumnValue(row, ReservationActivityIDColumnName, reservation.Activity.ID, true);
      SetColumnValue(row, ReservationResourceIDColumnName, reservation.Resource.ID, true);

      foreach (ColumnMapping cm in _reservationProperties)
        this.SetColumnValue(row, cm.ColumnName, reservation, cm.PropertyName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
      OnRowFilled(e);
    }
    protected virtual void FillResource(DataRow row, IResource resource, int index)
    {
      // Mirrors FillActivity for resources, including the sibling index and the empty parent ID
      // for top-level resources.
      SetColumnValue(row, ResourceIDColumnName, resource.ID, true);
      SetColumnValue(row, ResourceIndexColumnName, index);

      string parentId = resource.Parent != null ? resource.Parent.ID : "";
      SetColumnValue(row, ResourceParentIDColumnName, parentId);

      foreach (ColumnMapping cm in _resourceProperties)
        this.SetColumnValue(row, cm.ColumnName, resource, cm.PropertyName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
      OnRowFilled(e);
    }
    /// <summary>
    /// The ID is set first and is mandatory, so a missing ID column or ID property throws before
    /// any mapping is applied.
    /// </summary>
    protected virtual void UpdateActivity(IActivity activity, DataRow row)
    {
      SetPropertyValue(activity, "ID", row, ActivityIDColumnName, true);

      foreach (ColumnMapping cm in _activityProperties)
        this.SetPropertyValue(activity, cm.PropertyName, row, cm.ColumnName);

      // Runs after the mapped properties, so the Duration loaded from the row is the one tested:
      // zero ticks sets Milestone, and any other duration clears it.
      if (AutoMilestone)
        activity.Milestone = (activity.Duration.Ticks == 0);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
      OnRowUpdated(e);
    }
    /// <summary>
    /// No ID step is needed, because NewConstraint has already linked the constraint to its
    /// endpoint activities.
    /// </summary>
    protected virtual void UpdateConstraint(IConstraint constraint, DataRow row)
    {
      foreach (ColumnMapping cm in _constraintProperties)
        this.SetPropertyValue(constraint, cm.PropertyName, row, cm.ColumnName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
      OnRowUpdated(e);
    }
    protected virtual void UpdateReservation(IReservation reservation, DataRow row)
    {
      foreach (ColumnMapping cm in _reservationProperties)
        this.SetPropertyValue(reservation, cm.PropertyName, row, cm.ColumnName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
      OnRowUpdated(e);
    }
    /// <summary>
    /// Mirrors UpdateActivity, without the milestone rule.
    /// </summary>
    protected virtual void UpdateResource(IResource resource, DataRow row)
    {
      SetPropertyValue(resource, "ID", row, ResourceIDColumnName, true);

      foreach (ColumnMapping cm in _resourceProperties)
        this.SetPropertyValue(resource, cm.PropertyName, row, cm.ColumnName);

      GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
      OnRowUpdated(e);
    }
    #endregion
  }
}
