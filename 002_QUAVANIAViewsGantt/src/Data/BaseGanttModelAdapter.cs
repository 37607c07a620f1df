using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using QUAVANIA.Views.Internal.Collections;




namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Base class for adapters that map a Gantt data model to and from a <see cref="DataSet"/>.
	/// </summary>
	[DefaultProperty(nameof(GanttModel))]
	[ToolboxItem(false)]
	[Obsolete("This class is obsolete. Please use the GenericGanttModelAdapter class instead.")]
	public abstract class BaseGanttModelAdapter : Component
	{
    #region Private Fields

    /// <summary>
    /// Update calls DataSet.AcceptChanges at its end while this is true, which turns every Deleted
    /// row into a removed row and every Added or Modified row into Unchanged.
    /// </summary>
    private bool					m_acceptChangesDuringUpdate = true;
		private ActivityIndexComparer	m_activityComparer;
		private IGanttModel				m_model;
		private ResourceIndexComparer	m_resourceComparer;

    #endregion Private Fields

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    protected BaseGanttModelAdapter()
    {
      // Each comparer keeps a reference back to this adapter, so sorting follows whatever
      // GetActivityIndex or GetResourceIndex a subclass overrides.
      m_activityComparer = new ActivityIndexComparer(this);
      m_resourceComparer = new ResourceIndexComparer(this);
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Whether or not <see cref="Update"/> will call <see cref="System.Data.DataSet.AcceptChanges"/>.
    /// </summary>
    [Description("Whether or not Update will call DataSet.AcceptChanges.")]
		[DefaultValue(true)]
		[Category("Update")]
		public bool AcceptChangesDuringUpdate
		{
			get
			{
				return m_acceptChangesDuringUpdate;
			}
			set
			{
				m_acceptChangesDuringUpdate = value;
			}
		}

    /// <summary>
    /// The Gantt data model connected to the adapter. If the model supports it, its <see cref="IComponent.Disposed"/>
    /// event is handled such that the adapter will be detached from the model
    /// (i.e. <see cref="GanttModel"/> will be set to null) when the model is disposed.
    /// </summary>
    [Description("The Gantt data model connected to the adapter.")]
    [DefaultValue(null)]
    public IGanttModel GanttModel
    {
      get => m_model;
      set
      {
        // The handler is taken off the previous model before the field is replaced, so disposing a
        // model that was swapped out never clears a newer one.
        if (m_model is IComponent)
        {
          ((IComponent)m_model).Disposed -= DetachModel;
        }

        m_model = value;

        // Only models that implement IComponent are watched; any other model stays attached until
        // GanttModel is set again by hand.
        if (m_model is IComponent)
        {
          ((IComponent)m_model).Disposed += DetachModel;
        }
      }
    }

    #endregion Properties

    #region Public Methods

    /// <summary>
    /// Checks all rows in all tables for modification. If a row has been updated so as
    /// the excat same values just before being updated, then <see cref="DataRow.AcceptChanges"/> will be called for this row.
    /// </summary>
    /// <remarks>
    /// This function is useful in the following scenario : the dataset has been created with
    /// the gantt data, and a user is editing the data with a datagrid. This scenario has a drawback :
    /// when the user updates the tasks thru the gantt chart, the gantt chart will update the dataset,
    /// but this is slow. To minimize this impact, any row that has been updated with the same values
    /// as the current values are *reset* using the <see cref="AcceptChanges"/> function.
    /// </remarks>
    public void CheckModifiedRows(DataSet dataset)
    {
      // Each table getter may return null, and a null table is simply skipped, so a subclass maps
      // only the tables it has.
      DataTable table = GetTableForActivities(dataset);
      if (table != null)
      {
        CheckModifiedRows(table);
      }

      table = GetTableForResources(dataset);
      if (table != null)
      {
        CheckModifiedRows(table);
      }

      table = GetTableForConstraints(dataset);
      if (table != null)
      {
        CheckModifiedRows(table);
      }

      table = GetTableForReservations(dataset);
      if (table != null)
      {
        CheckModifiedRows(table);
      }
    }

    /// <summary>
    /// Reverts rows whose values all match their original version back to Unchanged, so a later
    /// Update does not push no-op edits into the model.
    /// </summary>
    internal static void CheckModifiedRows(DataTable table)
    {
      // ModifiedCurrent selects only rows in the Modified state, so Added rows are never reverted
      // here even when their values look unchanged.
      DataRow[] rows = table.Select("", "", DataViewRowState.ModifiedCurrent);
      if (rows is { Length: > 0 })
      {
        foreach (DataRow row in rows)
        {
          bool modified = false;
          foreach (DataColumn col in row.Table.Columns)
          {
            // A column with no original version counts as a change, so such a row stays Modified.
            object orgValue = row.HasVersion(DataRowVersion.Original) ? row[col, DataRowVersion.Original] : null;

            // Equals compares boxed values, so DBNull against DBNull matches, while values of
            // different types with the same number, such as 1 and 1L, count as changed.
            if (orgValue == null || !orgValue.Equals(row[col]))
            {
              modified = true;
              break;
            }
          }
          // AcceptChanges on the row keeps its current values; it only clears the Modified state.
          if (!modified)
          {
            row.AcceptChanges();
          }
        }
      }
    }

    /// <summary>
    /// Deletes all unchanged rows in all tables.
    /// </summary>
    public void CheckUnchangedRows(DataSet dataset)
    {
      DataTable table = GetTableForActivities(dataset);
      if (table != null)
      {
        CheckUnchangedRows(table);
      }

      table = GetTableForResources(dataset);
      if (table != null)
      {
        CheckUnchangedRows(table);
      }

      table = GetTableForConstraints(dataset);
      if (table != null)
      {
        CheckUnchangedRows(table);
      }

      table = GetTableForReservations(dataset);
      if (table != null)
      {
        CheckUnchangedRows(table);
      }
    }

    /// <summary>
    /// Marks every Unchanged row as Deleted, so only rows that were added or edited keep their
    /// data.
    /// </summary>
    internal static void CheckUnchangedRows(DataTable table)
    {
      // The rows are collected before deleting because Delete changes each row's state while the
      // table is being walked.
      DataRow[] rows = table.Select("", "", DataViewRowState.Unchanged);
      if (rows is { Length: > 0 })
      {
        foreach (DataRow row in rows)
        {
          // Unchanged rows move to Deleted and stay in the table until AcceptChanges, so a
          // following Update would remove their items from the model.
          row.Delete();
        }
      }
    }

    /// <summary>
    /// Runs when the model raises Disposed; going through the setter also unhooks this handler.
    /// </summary>
    private void DetachModel(object sender, EventArgs e)
    {
      GanttModel = null;
    }

    /// <summary>
    /// Fills an existing <see cref="System.Data.DataSet"/> with the data from the connected <see cref="IGanttModel"/>.
    /// The activities in the <see cref="System.Data.DataSet"/> that have been deleted will remain with a <see cref="System.Data.DataRowState"/>
    /// equal to <c>Deleted</c>, and you must call <see cref="System.Data.DataRow.AcceptChanges"/> explicitly on each row (for example by calling
    /// <see cref="System.Data.DataSet.AcceptChanges"/>).
    /// </summary>
    /// <param name="dataset">The existing DataSet to be filled with the data from the connected model.</param>
    /// <remarks>
    /// If the dataset passed as parameter already has some rows, they will get updated, otherwise
    /// rows will be added in the tables depending on the content of the connected model.
    /// </remarks>
    /// <exception cref="NullReferenceException"><c>GanttModel</c> is a null reference.</exception>
    public void Fill(DataSet dataset)
    {
      // Fill checks only for a null model; a subclass that maps no tables makes this call do
      // nothing.
      if (m_model == null)
      {
        throw new NullReferenceException("GanttModelAdapter.Fill: GanttModel cannot be null !");
      }

      DataTable table = GetTableForActivities(dataset);
      if (table != null)
      {
        FillActivities(table);
      }

      table = GetTableForResources(dataset);
      if (table != null)
      {
        FillResources(table);
      }

      table = GetTableForConstraints(dataset);
      if (table != null)
      {
        FillConstraints(table);
      }

      table = GetTableForReservations(dataset);
      if (table != null)
      {
        FillReservations(table);
      }
    }

    /// <summary>
    /// Matches the existing rows to model activities by ID, deletes the rows that match nothing,
    /// then fills in or adds rows for every activity.
    /// </summary>
    private void FillActivities(DataTable table)
    {
      // BeginLoadData turns off notifications, index upkeep and constraint checks until
      // EndLoadData, and EndLoadData is where a constraint violation would throw.
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList removes = new ArrayList();

      // The row lookup is keyed by the activity object itself, so two rows that resolve to the
      // same activity leave only the last one matched and the earlier one untouched.
      foreach (DataRow row in table.Rows)
      {
        IActivity act = FindActivity(row);
        if (act != null)
        {
          htable[act] = row;
        }
        else
        {
          removes.Add(row);
        }
      }

      // Rows are deleted after the loop because a row that was Added is removed from Rows at once
      // by Delete, which would break the foreach.
      foreach (object o in removes)
      {
        ((DataRow)o).Delete();
      }

      FillActivities(m_model.Activities, table, htable);

      table.EndLoadData();
    }

    /// <summary>
    /// Walks the activity tree depth first, so a parent always comes before its children in the
    /// table.
    /// </summary>
    private void FillActivities(IActivityCollection activities, DataTable table, Hashtable htable)
    {
      // The index counts siblings from 0 within one collection; each recursion into a child
      // collection starts again at 0.
      int index = 0;
      foreach (IActivity activity in activities)
      {
        DataRow row = htable[activity] as DataRow;
        if (row == null)
        {
          row = table.NewRow();
        }

		// The subclass fills the row before it is added, so a new row already carries its key
		// values when table constraints run.
		FillActivity(row, activity, index++);

        // Only rows created just above are still Detached; matched rows already belong to the
        // table and are updated where they are.
        if (row.RowState == DataRowState.Detached)
        {
          table.Rows.Add(row);
        }

        if (activity.ChildActivities.Count != 0)
        {
          FillActivities(activity.ChildActivities, table, htable);
        }
      }
    }

    /// <summary>
    /// Called when the connected <see cref="IGanttModel"/> needs to update the row
    /// passed as parameter.
    /// </summary>
    /// <param name="row">The row to be updated.</param>
    protected virtual void FillActivity(DataRow row, IActivity activity, int index)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(FillActivity) + " method not implemented !");
    }

    /// <summary>
    /// Updates a given <see cref="DataRow"/> of a <see cref="DataTable"/> based on a constraint, called when the constraints
    /// are live-mapped (this happens when <see cref="Fill"/> is called, for example).
    /// </summary>
    protected virtual void FillConstraint(DataRow row, IConstraint constraint)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(FillConstraint) + " method not implemented !");
    }

    /// <summary>
    /// Same matching step as for activities, with a constraint found through its From and To
    /// activity IDs.
    /// </summary>
    private void FillConstraints(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList removes = new ArrayList();
      foreach (DataRow row in table.Rows)
      {
        IConstraint constraint = FindConstraint(row);
        if (constraint != null)
        {
          htable[constraint] = row;
        }
        else
        {
          removes.Add(row);
        }
      }

      foreach (object o in removes)
      {
        ((DataRow)o).Delete();
      }

      FillConstraints(m_model.Constraints, table, htable);

      table.EndLoadData();
    }

    /// <summary>
    /// Constraints form a flat list, so there is no recursion and no index.
    /// </summary>
    private void FillConstraints(IConstraintCollection constraints, DataTable table, Hashtable htable)
    {
      foreach (IConstraint constraint in constraints)
      {
        DataRow row = htable[constraint] as DataRow;
        if (row == null)
        {
          row = table.NewRow();
        }

        FillConstraint(row, constraint);

        if (row.RowState == DataRowState.Detached)
        {
          table.Rows.Add(row);
        }
      }
    }

    /// <summary>
    /// Updates a given <see cref="DataRow"/> of a <see cref="DataTable"/> based on a reservation, called when the reservations
    /// are live-mapped (this happens when <see cref="Fill"/> is called, for example).
    /// </summary>
    protected virtual void FillReservation(DataRow row, IReservation reservation)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(FillReservation) + " method not implemented !");
    }

    /// <summary>
    /// Same matching step as for activities, with a reservation found through its activity and
    /// resource IDs.
    /// </summary>
    private void FillReservations(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList removes = new ArrayList();
      foreach (DataRow row in table.Rows)
      {
        IReservation res = FindReservation(row);
        if (res != null)
        {
          htable[res] = row;
        }
        else
        {
          removes.Add(row);
        }
      }

      foreach (object o in removes)
      {
        ((DataRow)o).Delete();
      }

      FillReservations(m_model.Reservations, table, htable);

      table.EndLoadData();
    }

    private void FillReservations(IReservationCollection reservations, DataTable table, Hashtable htable)
    {
      foreach (IReservation res in reservations)
      {
        DataRow row = htable[res] as DataRow;
        if (row == null)
        {
          row = table.NewRow();
        }

        FillReservation(row, res);

        if (row.RowState == DataRowState.Detached)
        {
          table.Rows.Add(row);
        }
      }
    }

    /// <summary>
    /// Called when the connected <see cref="IGanttModel"/> needs to update the row
    /// passed as parameter.
    /// </summary>
    /// <param name="row">The row to be updated.</param>
    protected virtual void FillResource(DataRow row, IResource resource, int index)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(FillResource) + " method not implemented !");
    }

    private void FillResources(DataTable table)
    {
      table.BeginLoadData();

      Hashtable htable = new Hashtable();
      ArrayList removes = new ArrayList();

      foreach (DataRow row in table.Rows)
      {
        IResource res = FindResource(row);
        if (res != null)
        {
          htable[res] = row;
        }
        else
        {
          removes.Add(row);
        }
      }

      foreach (object o in removes)
      {
        ((DataRow)o).Delete();
      }

      FillResources(m_model.Resources, table, htable);

      table.EndLoadData();
    }

    /// <summary>
    /// Walks the resource tree depth first, with the index counting siblings from 0 in each
    /// collection.
    /// </summary>
    private void FillResources(IResourceCollection resources, DataTable table, Hashtable htable)
    {
      int index = 0;
      foreach (IResource res in resources)
      {
        DataRow row = htable[res] as DataRow;
        if (row == null)
        {
          row = table.NewRow();
        }

        FillResource(row, res, index++);

        if (row.RowState == DataRowState.Detached)
        {
          table.Rows.Add(row);
        }

        if (res.ChildResources.Count != 0)
        {
          FillResources(res.ChildResources, table, htable);
        }
      }
    }

    private IActivity FindActivity(DataRow row)
    {
      return FindActivity(row, DataRowVersion.Current);
    }

    /// <summary>
    /// A null or empty ID returns null without asking the model, so a row with no ID never matches
    /// anything.
    /// </summary>
    private IActivity FindActivity(string id)
    {
      if (id is { Length: > 0 })
      {
        return GanttModel.FindActivity(id);
      }

      return null;
    }

    /// <summary>
    /// Deleted rows carry only the Original version, so Update looks up removals and edits with
    /// that version to find the item as it was when filled.
    /// </summary>
    protected virtual IActivity FindActivity(DataRow row, DataRowVersion version)
    {
      string actID = GetActivityID(row, version);
      return FindActivity(actID);
    }

    private IConstraint FindConstraint(DataRow row)
    {
      return FindConstraint(row, DataRowVersion.Current);
    }

    /// <summary>
    /// Only the From activity is searched through the model; the To side is matched by exact,
    /// case-sensitive comparison of IDs among its outgoing constraints.
    /// </summary>
    protected virtual IConstraint FindConstraint(DataRow row, DataRowVersion version)
    {
      string fromActID = GetConstraintFromActivityID(row, version);

      IActivity fromAct = FindActivity(fromActID);
      if (fromAct != null)
      {
        string toActID = GetConstraintToActivityID(row, version);
        // The first constraint leading to that To activity is returned, so duplicate links between
        // the same pair are never told apart.
        foreach (IConstraint constraint in fromAct.FromConstraints)
        {
          if (constraint.ToActivity.ID == toActID)
          {
            return constraint;
          }
        }
      }

      return null;
    }

    private IActivity FindFromActivity(DataRow row)
    {
      return FindFromActivity(row, DataRowVersion.Current);
    }

    protected virtual IActivity FindFromActivity(DataRow row, DataRowVersion version)
    {
      string actID = GetConstraintFromActivityID(row, version);
      return FindActivity(actID);
    }

    private IReservation FindReservation(DataRow row)
    {
      return FindReservation(row, DataRowVersion.Current);
    }

    protected virtual IReservation FindReservation(DataRow row, DataRowVersion version)
    {
      string actID = GetReservationActivityID(row, version);

      IActivity act = FindActivity(actID);
      if (act != null)
      {
        string resID = GetReservationResourceID(row, version);
        // The first reservation on that activity for that resource is returned.
        foreach (IReservation res in act.Reservations)
        {
          if (res.Resource.ID == resID)
          {
            return res;
          }
        }
      }

      return null;
    }

    private IActivity FindReservationActivity(DataRow row)
    {
      return FindReservationActivity(row, DataRowVersion.Current);
    }

    protected virtual IActivity FindReservationActivity(DataRow row, DataRowVersion version)
    {
      string actID = GetReservationActivityID(row, version);
      return FindActivity(actID);
    }

    private IResource FindResource(DataRow row)
    {
      return FindResource(row, DataRowVersion.Current);
    }

    private IResource FindResource(string id)
    {
      if (id is { Length: > 0 })
      {
        return GanttModel.FindResource(id);
      }

      return null;
    }

    protected virtual IResource FindResource(DataRow row, DataRowVersion version)
    {
      string resID = GetResourceID(row, version);
      return FindResource(resID);
    }

    private IActivity FindToActivity(DataRow row)
    {
      return FindToActivity(row, DataRowVersion.Current);
    }

    protected virtual IActivity FindToActivity(DataRow row, DataRowVersion version)
    {
      string actID = GetConstraintToActivityID(row, version);
      return FindActivity(actID);
    }

    /// <summary>
    /// Returns the ID of an activity in the <see cref="DataRow"/> passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetActivityID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetActivityID) + " method not implemented !");
    }

    private int GetActivityIndex(DataRow row)
    {
      return GetActivityIndex(row, DataRowVersion.Current);
    }

    /// <summary>
    /// Returns the index of the activity in the <see cref="DataRow"/> passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual int GetActivityIndex(DataRow row, DataRowVersion version)
    {
      // A return of -1 means no stored position: Update then appends the item, and the comparer
      // puts it last.
      return -1;
    }

    protected virtual IComparer GetComparerForActivities()
    {
      return m_activityComparer;
    }

    protected virtual IComparer GetComparerForResources()
    {
      return m_resourceComparer;
    }

    /// <summary>
    /// Returns the string ID of the origin activities of a constraint in the <see cref="DataRow"/>
    /// passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetConstraintFromActivityID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetConstraintFromActivityID) + " method not implemented !");
    }

    /// <summary>
    /// Returns the string ID of the destination activities of a constraint in the <see cref="DataRow"/>
    /// passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetConstraintToActivityID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetConstraintToActivityID) + " method not implemented !");
    }

    private string GetParentActivityID(DataRow row)
    {
      return GetParentActivityID(row, DataRowVersion.Current);
    }

    /// <summary>
    /// Null or empty means the item sits at the top level of the model.
    /// </summary>
    protected virtual string GetParentActivityID(DataRow row, DataRowVersion version)
    {
      return null;
    }

    private string GetParentResourceID(DataRow row)
    {
      return GetParentResourceID(row, DataRowVersion.Current);
    }

    protected virtual string GetParentResourceID(DataRow row, DataRowVersion version)
    {
      return null;
    }

    /// <summary>
    /// Returns the string ID of the activities of a reservation in the <see cref="DataRow"/>
    /// passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetReservationActivityID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetReservationActivityID) + " method not implemented !");
    }

    /// <summary>
    /// Returns the string ID of the resources of a reservation in the <see cref="DataRow"/>
    /// passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetReservationResourceID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetReservationResourceID) + " method not implemented !");
    }

    /// <summary>
    /// Returns the ID of a resource in the <see cref="DataRow"/> passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual string GetResourceID(DataRow row, DataRowVersion version)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(GetResourceID) + " method not implemented !");
    }

    private int GetResourceIndex(DataRow row)
    {
      return GetResourceIndex(row, DataRowVersion.Current);
    }

    /// <summary>
    /// Returns the index of the resource in the <see cref="DataRow"/> passed as parameter.
    /// Call its <see cref="DataRow.ItemArray"/> to get all the values.
    /// </summary>
    protected virtual int GetResourceIndex(DataRow row, DataRowVersion version)
    {
      return -1;
    }

    /// <summary>
    /// Returns the table containing activities in the <see cref="DataSet"/> passed as parameter.
    /// </summary>
    protected virtual DataTable GetTableForActivities(DataSet dataset)
    {
      // The default maps no table, so Fill, Update and the row checks skip activities unless this
      // is overridden.
      return null;
    }

    /// <summary>
    ///Returns the table containing constraints in the <see cref="DataSet"/> passed as parameter.
    /// </summary>
    protected virtual DataTable GetTableForConstraints(DataSet dataset)
    {
      return null;
    }

    /// <summary>
    ///Returns the table containing reservations in the <see cref="DataSet"/> passed as parameter.
    /// </summary>
    protected virtual DataTable GetTableForReservations(DataSet dataset)
    {
      return null;
    }

    /// <summary>
    /// Returns the table containing resources in the <see cref="DataSet"/> passed as parameter.
    /// </summary>
    protected virtual DataTable GetTableForResources(DataSet dataset)
    {
      return null;
    }

    /// <summary>
    /// Checks if the target <see cref="IReservation"/> has the same activity as the reservation
    /// passed in the <see cref="DataRow"/>. If it does not, then the target reservation will
    /// be deleted and a new one will be created.
    /// </summary>
    /// <param name="reservation">The target <see cref="IReservation"/>.</param>
    /// <param name="row">The row containing the reservation data.</param>
    protected virtual bool HasSameActivity(IReservation reservation, DataRow row)
    {
      string actID = GetReservationActivityID(row, DataRowVersion.Current);
      // Only the activity is compared; a changed resource alone is applied to the existing
      // reservation by UpdateReservation.
      return reservation.Activity.ID == actID;
    }

    /// <summary>
    /// Checks if the target <see cref="IConstraint"/> has the same <i>From</i> and <i>To</i> activities as the constraint
    /// passed in the <see cref="DataRow"/>. If it does not, then the target constraint will
    /// be deleted and a new one will be created.
    /// </summary>
    /// <param name="constraint">The target <see cref="IConstraint"/>.</param>
    /// <param name="row">The row containing the constraint data.</param>
    protected virtual bool HasSameFromAndToActivities(IConstraint constraint, DataRow row)
    {
      string strFromAct = GetConstraintFromActivityID(row, DataRowVersion.Current);
      string strToAct = GetConstraintToActivityID(row, DataRowVersion.Current);

      // When either end changed, Update removes the old constraint and builds a new one rather
      // than editing it.
      return constraint.FromActivity.ID == strFromAct && constraint.ToActivity.ID == strToAct;
    }

    /// <summary>
    /// Sends all modifications made in the <see cref="System.Data.DataSet"/> back to
    /// the connected <see cref="IGanttModel"/>.
    /// </summary>
    /// <param name="dataset">The DataSet with modified rows.</param>
    /// <exception cref="NullReferenceException"><c>GanttModel</c> is a null reference.</exception>
    public void Update(DataSet dataset)
    {
      if (m_model == null)
      {
        throw new NullReferenceException("GanttModelAdapter.Update : GanttModel cannot be null !");
      }

      DataTable table = GetTableForActivities(dataset);
      if (table != null)
      {
        UpdateActivities(table);
      }

      table = GetTableForResources(dataset);
      if (table != null)
      {
        UpdateResources(table);
      }

      table = GetTableForConstraints(dataset);
      if (table != null)
      {
        UpdateConstraints(table);
      }

      table = GetTableForReservations(dataset);
      if (table != null)
      {
        UpdateReservations(table);
      }

      // Rows are accepted only after all four tables have been applied, so a throw part way leaves
      // every row state as it was for a second try.
      if (AcceptChangesDuringUpdate)
      {
        dataset.AcceptChanges();
      }
    }

    /// <summary>
    /// Added and modified activities are placed in the tree only after removals, so the index they
    /// take counts only surviving siblings.
    /// </summary>
    private void UpdateActivities(DataTable table)
    {
      //
      // We have to group activities that have been added or modified because we need
      // to insert them in the model at the end, so that they are inserted in their parent
      // activity at the right (ie original) index.
      // eg. activity 0.0.0 is added; activity 0.0.2 is added. If we insert 0.0.0 first, then
      // it will be inserted in the Activities collection at index 2
      //

      HashSet removes = new HashSet();
      ArrayList tomodify = new ArrayList();
      Hashtable htable = new Hashtable();

      foreach (DataRow row in table.Rows)
      {
        switch (row.RowState)
        {
          case DataRowState.Added:
            // The new activity is not yet in the model; it is inserted during the second pass
            // below.
            IActivity activity = m_model.NewActivity();
            UpdateActivity(activity, row);

            tomodify.Add(new DictionaryEntry(row, activity));
            // New activities are indexed by ID so that a new child can find a parent added in this
            // same Update, which the model cannot find yet.
            if (activity.ID is { Length: > 0 })
            {
              htable[activity.ID] = activity;
            }
            break;

          case DataRowState.Deleted:
            // The Original version is read because a Deleted row throws on access to its Current
            // values.
            IActivity act = FindActivity(row, DataRowVersion.Original);
            if (act != null)
            {
              removes.Add(act);
            }
            break;

          case DataRowState.Modified:
            act = FindActivity(row, DataRowVersion.Original);
            if (act != null)
            {
              UpdateActivity(act, row);
              tomodify.Add(new DictionaryEntry(row, act));
            }
            break;
        }
      }

      // Removals are gathered in a set and done in one call, so an activity named by several
      // deleted rows is removed once.
      IActivity[] rmvs = new IActivity[removes.Count];
      removes.CopyTo(rmvs, 0);
      GanttModelUtil.RemoveActivities(rmvs, false, false);

      // Sorting by stored index inserts lower positions first; with 0.0.0 and 0.0.2 both new,
      // 0.0.0 goes in first and 0.0.2 then lands at index 2 as meant.
      IComparer comparer = GetComparerForActivities();
      if (comparer != null)
      {
        // Rows with no index sort to the end and are appended after the positioned ones.
        tomodify.Sort(comparer);
      }

      foreach (DictionaryEntry entry in tomodify)
      {
        DataRow row = entry.Key as DataRow;
        IActivity activity = entry.Value as IActivity;

        IActivity parent = null;
        string strParentID = GetParentActivityID(row);
        if (strParentID is { Length: > 0 })
        {
          parent = m_model.FindActivity(strParentID);

          // A parent added in this Update is looked up only for new rows; a modified row whose
          // parent is missing goes to the top level.
          if (parent == null && row.RowState == DataRowState.Added)
          {
            parent = htable[strParentID] as IActivity;
          }
        }

        IActivityCollection parentcoll = parent != null ? parent.ChildActivities : m_model.Activities;
        int index = GetActivityIndex(row);
        // An index past the end is clamped to Count; for example, index 7 in a collection of 3
        // inserts at 3.
        index = index == -1 ?
          parentcoll.Count :
          Math.Min(index, parentcoll.Count);

        if (row.RowState == DataRowState.Added)
        {
          parentcoll.Insert(index, activity);
        }
        else
        {
          // Existing activities are always moved, even when parent and index are unchanged, so the
          // stored position is reapplied every time.
          m_model.MoveActivity(activity, parent, index);
        }
      }
    }

    protected virtual void UpdateActivity(IActivity activity, DataRow row)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(UpdateActivity) + " method not implemented !");
    }

    /// <summary>
    /// Updates the target <see cref="IConstraint"/> with values from a <see cref="DataRow"/>.
    /// Used when the <see cref="DataTable"/> containing the <see cref="DataRow"/> is updated.
    /// </summary>
    protected virtual void UpdateConstraint(IConstraint constraint, DataRow row)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(UpdateConstraint) + " method not implemented !");
    }

    /// <summary>
    /// Constraints are handled after activities and resources, so links may point to activities
    /// added in this same Update.
    /// </summary>
    private void UpdateConstraints(DataTable table)
    {
      foreach (DataRow row in table.Rows)
      {
        switch (row.RowState)
        {
          case DataRowState.Added:
            IActivity fromAct = FindFromActivity(row);
            IActivity toAct = FindToActivity(row);
            // A row whose From or To activity cannot be found is skipped with no error and still
            // accepted afterwards.
            if (fromAct != null && toAct != null)
            {
              // The ES type is only a starting value; UpdateConstraint may set the real type from
              // the row.
              IConstraint constraint = m_model.NewConstraint(fromAct, toAct, ConstraintType.ES);
              UpdateConstraint(constraint, row);

              m_model.Constraints.Add(constraint);
            }
            break;

          case DataRowState.Deleted:
            IConstraint cstr = FindConstraint(row, DataRowVersion.Original);
            if (cstr != null)
            {
              m_model.Constraints.Remove(cstr);
            }
            break;

          case DataRowState.Modified:
            cstr = FindConstraint(row, DataRowVersion.Original);
            if (cstr != null)
            {
              if (!HasSameFromAndToActivities(cstr, row))
              {
                // The old constraint is removed before the new one is added even when an end is
                // missing, so such an edit just drops the link.
                m_model.Constraints.Remove(cstr);

                IActivity fact = FindFromActivity(row);
                IActivity tact = FindToActivity(row);
                if (fact != null && tact != null)
                {
                  cstr = m_model.NewConstraint(fact, tact, ConstraintType.ES);
                  UpdateConstraint(cstr, row);

                  m_model.Constraints.Add(cstr);
                }
              }
              else
              {
                UpdateConstraint(cstr, row);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Updates the target <see cref="IReservation"/> with values from a <see cref="DataRow"/>.
    /// Used when the <see cref="DataTable"/> containing the <see cref="DataRow"/> is updated.
    /// </summary>
    protected virtual void UpdateReservation(IReservation reservation, DataRow row)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(UpdateReservation) + " method not implemented !");
    }

    private void UpdateReservations(DataTable table)
    {
      // The placeholder resource is never added to the model; it only shows whether
      // UpdateReservation assigned a real resource.
      IResource emptyRes = m_model.NewResource();

      foreach (DataRow row in table.Rows)
      {
        switch (row.RowState)
        {
          case DataRowState.Added:
            IActivity act = FindReservationActivity(row);
            if (act != null)
            {
              IReservation res = m_model.NewReservation(act, emptyRes);
              UpdateReservation(res, row);
              // A reservation whose row names no known resource keeps the placeholder and is
              // thrown away instead of being added.
              if (res.Resource != emptyRes)
              {
                m_model.Reservations.Add(res);
              }
            }
            break;

          case DataRowState.Deleted:
            IReservation r = FindReservation(row, DataRowVersion.Original);
            if (r != null)
            {
              m_model.Reservations.Remove(r);
            }
            break;

          case DataRowState.Modified:
            r = FindReservation(row, DataRowVersion.Original);
            if (r != null)
            {
              if (!HasSameActivity(r, row))
              {
                // The old reservation is removed first, so an edit that names no known activity or
                // resource drops it.
                m_model.Reservations.Remove(r);

                act = FindReservationActivity(row);
                if (act != null)
                {
                  r = m_model.NewReservation(act, emptyRes);
                  UpdateReservation(r, row);
                  if (r.Resource != emptyRes)
                  {
                    m_model.Reservations.Add(r);
                  }
                }
              }
              else
              {
                UpdateReservation(r, row);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Updates the target <see cref="IResource"/> with values from a <see cref="DataRow"/>.
    /// Used when the <see cref="DataTable"/> containing the <see cref="DataRow"/> is updated.
    /// </summary>
    protected virtual void UpdateResource(IResource resource, DataRow row)
    {
      throw new NotImplementedException(nameof(BaseGanttModelAdapter) + "." + nameof(UpdateResource) + " method not implemented !");
    }

    /// <summary>
    /// Same two-pass scheme as for activities: removals first, then inserts and moves sorted by
    /// stored index.
    /// </summary>
    private void UpdateResources(DataTable table)
    {
      HashSet removes = new HashSet();
      ArrayList tomodify = new ArrayList();
      Hashtable htable = new Hashtable();

      foreach (DataRow row in table.Rows)
      {
        switch (row.RowState)
        {
          case DataRowState.Added:
            IResource resource = m_model.NewResource();
            UpdateResource(resource, row);

            tomodify.Add(new DictionaryEntry(row, resource));
            if (resource.ID is { Length: > 0 })
            {
              htable[resource.ID] = resource;
            }
            break;

          case DataRowState.Deleted:
            IResource res = FindResource(row, DataRowVersion.Original);
            if (res != null)
            {
              removes.Add(res);
            }
            break;

          case DataRowState.Modified:
            res = FindResource(row, DataRowVersion.Original);
            if (res != null)
            {
              UpdateResource(res, row);
              tomodify.Add(new DictionaryEntry(row, res));
            }
            break;
        }
      }

      IResource[] rmvs = new IResource[removes.Count];
      removes.CopyTo(rmvs, 0);
      GanttModelUtil.RemoveResources(rmvs, false, false);

      IComparer comparer = GetComparerForResources();
      if (comparer != null)
      {
        tomodify.Sort(comparer);
      }

      foreach (DictionaryEntry entry in tomodify)
      {
        DataRow row = entry.Key as DataRow;
        IResource resource = entry.Value as IResource;

        IResource parent = null;
        string strParentID = GetParentResourceID(row);
        if (strParentID is { Length: > 0 })
        {
          parent = m_model.FindResource(strParentID);

          if (parent == null && row.RowState == DataRowState.Added)
          {
            parent = htable[strParentID] as IResource;
          }
        }

        IResourceCollection parentcoll = parent != null ? parent.ChildResources : m_model.Resources;
        int index = GetResourceIndex(row);
        index = index == -1 ?
          parentcoll.Count :
          Math.Min(index, parentcoll.Count);

        if (row.RowState == DataRowState.Added)
        {
          parentcoll.Insert(index, resource);
        }
        else
        {
          m_model.MoveResource(resource, parent, index);
        }
      }
    }

    private class ActivityIndexComparer : IndexInParentComparer
    {
      public ActivityIndexComparer(BaseGanttModelAdapter adapter) : base(adapter) { }

      protected override int GetIndex(DataRow row)
      {
        return _adapter.GetActivityIndex(row);
      }
    }

    /// <summary>
    /// Orders the (row, item) pairs by the stored index of their rows and puts negative indexes
    /// last as int.MaxValue; ArrayList.Sort is not stable, so rows with equal indexes may come out
    /// in any order.
    /// </summary>
    private abstract class IndexInParentComparer : IComparer
    {
      protected BaseGanttModelAdapter _adapter;
      protected abstract int GetIndex(DataRow row);

      public IndexInParentComparer(BaseGanttModelAdapter adapter)
      {
        _adapter = adapter;
      }

      public int Compare(object o1, object o2)
      {
        DictionaryEntry entry1 = (DictionaryEntry)o1;
        DataRow row1 = entry1.Key as DataRow;
        DictionaryEntry entry2 = (DictionaryEntry)o2;
        DataRow row2 = entry2.Key as DataRow;

        int i1 = GetIndex(row1);
        int i2 = GetIndex(row2);

        if (i1 < 0)
        {
          i1 = int.MaxValue;
        }

        if (i2 < 0)
        {
          i2 = int.MaxValue;
        }

        return i1.CompareTo(i2);
      }
    }

    private class ResourceIndexComparer : IndexInParentComparer
    {
      public ResourceIndexComparer(BaseGanttModelAdapter adapter) : base(adapter) { }

      protected override int GetIndex(DataRow row)
      {
        return _adapter.GetResourceIndex(row);
      }
    }

    #endregion Public Methods
  }
}
