/*
 * Builds a typed DataSet of four tables named Activities, Constraints, Reservations and Resources.
 * Each table class adds its columns in its constructor and keeps the DataColumn objects. Each row
 * class reads and writes its fields through those objects rather than by name. The tables override
 * NewRowFromBuilder so that every row they create is of their own row class, which is what lets
 * the casts in the indexers and NewRow succeed. Rows refer to one another only through string ID
 * columns. No DataRelation or key is declared, so the dataset itself does not check that those IDs
 * exist.
 */
using System;
using System.Data;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// The typed DataSet read and written by GanttModelAdapter: one table each for activities,
	/// constraints, reservations and resources, with the columns the adapter maps.
	/// </summary>
	[Serializable]
	public class GanttDataSet : DataSet
	{
		private ActivitiesDataTable _tableActivities;
		private ConstraintsDataTable _tableConstraints;
		private ReservationsDataTable _tableReservations;
		private ResourcesDataTable _tableResources;

		public GanttDataSet()
		{
			// DataSet uses DataSetName and the table and column names below when it writes or
			// reads XML. Renaming any of them changes the format that stored data must match.
			DataSetName = "GanttDataSet";
			// The tables are added in this order, so Tables[0] is Activities and Tables[3] is
			// Resources. The fields hold the same instances, so the typed properties and the
			// Tables collection always agree.
			_tableActivities = new ActivitiesDataTable();
			Tables.Add( _tableActivities );
			_tableConstraints = new ConstraintsDataTable();
			Tables.Add( _tableConstraints );
			_tableReservations = new ReservationsDataTable();
			Tables.Add( _tableReservations );
			_tableResources = new ResourcesDataTable();
			Tables.Add( _tableResources );
		}

		public ActivitiesDataTable Activities
		{
			get { return _tableActivities; }
		}

		public ConstraintsDataTable Constraints
		{
			get { return _tableConstraints; }
		}

		public ReservationsDataTable Reservations
		{
			get { return _tableReservations; }
		}

		public ResourcesDataTable Resources
		{
			get { return _tableResources; }
		}

		public class ActivitiesDataTable : DataTable
		{
			private DataColumn _columnID;
			private DataColumn _columnName;
			private DataColumn _columnStartTime;
			private DataColumn _columnDuration;
			private DataColumn _columnEndTime;
			private DataColumn _columnInfo;
			private DataColumn _columnMilestone;
			private DataColumn _columnWorkComplete;
			private DataColumn _columnIndexInParent;
			private DataColumn _columnParentID;
			private DataColumn _columnAllowSummary;

			/// <summary>
			/// The columns get no default value and no AllowDBNull restriction. A new row therefore
			/// holds DBNull in every column until that column is set, and adding it with unset
			/// columns is allowed.
			/// </summary>
			public ActivitiesDataTable() : base( "Activities" )
			{
				_columnID = Columns.Add( "ID", typeof( String ) );
				_columnName = Columns.Add( "Name", typeof( String ) );
				_columnStartTime = Columns.Add( "StartTime", typeof( DateTime ) );
				// Duration is stored as a plain Int64 next to StartTime and EndTime. Nothing in
				// the table derives one from the others or keeps the three consistent.
				_columnDuration = Columns.Add( "Duration", typeof( Int64 ) );
				_columnEndTime = Columns.Add( "EndTime", typeof( DateTime ) );
				_columnInfo = Columns.Add( "Info", typeof( String ) );
				_columnMilestone = Columns.Add( "Milestone", typeof( Boolean ) );
				_columnWorkComplete = Columns.Add( "WorkComplete", typeof( Single ) );
				// IndexInParent and ParentID place an activity in a tree by its parent's ID and
				// its position among siblings. The table neither orders rows by them nor checks
				// that the parent exists.
				_columnIndexInParent = Columns.Add( "IndexInParent", typeof( Int32 ) );
				_columnParentID = Columns.Add( "ParentID", typeof( String ) );
				_columnAllowSummary = Columns.Add( "AllowSummary", typeof( Boolean ) );
			}

			public DataColumn IDColumn
			{
				get { return _columnID; }
			}

			public DataColumn NameColumn
			{
				get { return _columnName; }
			}

			public DataColumn StartTimeColumn
			{
				get { return _columnStartTime; }
			}

			public DataColumn DurationColumn
			{
				get { return _columnDuration; }
			}

			public DataColumn EndTimeColumn
			{
				get { return _columnEndTime; }
			}

			public DataColumn InfoColumn
			{
				get { return _columnInfo; }
			}

			public DataColumn MilestoneColumn
			{
				get { return _columnMilestone; }
			}

			public DataColumn WorkCompleteColumn
			{
				get { return _columnWorkComplete; }
			}

			public DataColumn IndexInParentColumn
			{
				get { return _columnIndexInParent; }
			}

			public DataColumn ParentIDColumn
			{
				get { return _columnParentID; }
			}

			public DataColumn AllowSummaryColumn
			{
				get { return _columnAllowSummary; }
			}

			/// <summary>
			/// Typed access by position in Rows. An index outside 0 to Count - 1 throws, as
			/// DataRowCollection does.
			/// </summary>
			public ActivitiesRow this[ int index ]
			{
				get { return (ActivitiesRow) Rows[ index ]; }
			}

			/// <summary>
			/// Hides DataTable.NewRow to return the typed row. The row is detached and has the
			/// table's columns, and it becomes part of the table only after Rows.Add.
			/// </summary>
			public new ActivitiesRow NewRow()
			{
				return (ActivitiesRow) base.NewRow();
			}

			/// <summary>
			/// Tells DataTable which row class to use when it allocates arrays of rows.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof( ActivitiesRow );
			}

			/// <summary>
			/// DataTable calls this for every row it creates. Rows made by base.NewRow, by Rows.Add
			/// with a value array, or by loading data are therefore ActivitiesRow instances.
			/// </summary>
			protected override DataRow NewRowFromBuilder( DataRowBuilder builder )
			{
				return new ActivitiesRow( builder );
			}
		}

		public class ActivitiesRow : DataRow
		{
			private ActivitiesDataTable _tableActivities;

			/// <summary>
			/// Only the table creates rows, through DataRowBuilder. The base constructor has
			/// already attached the row to its table, so the cast holds and the cached table gives
			/// the accessors their column objects without a lookup by name.
			/// </summary>
			internal ActivitiesRow( DataRowBuilder builder ) : base( builder )
			{
				_tableActivities = (ActivitiesDataTable) Table;
			}

			public string ID
			{
				// Each getter casts the stored value directly. Reading a column that still holds
				// DBNull throws InvalidCastException, so set every column before reading it back,
				// or test IsNull first.
				get { return (string) this[ _tableActivities.IDColumn ]; }
				set { this[ _tableActivities.IDColumn ] = value; }
			}

			public string Name
			{
				get { return (string) this[ _tableActivities.NameColumn ]; }
				set { this[ _tableActivities.NameColumn ] = value; }
			}

			public DateTime StartTime
			{
				get { return (DateTime) this[ _tableActivities.StartTimeColumn ]; }
				set { this[ _tableActivities.StartTimeColumn ] = value; }
			}

			public long Duration
			{
				get { return (long) this[ _tableActivities.DurationColumn ]; }
				set { this[ _tableActivities.DurationColumn ] = value; }
			}

			public DateTime EndTime
			{
				get { return (DateTime) this[ _tableActivities.EndTimeColumn ]; }
				set { this[ _tableActivities.EndTimeColumn ] = value; }
			}

			public string Info
			{
				get { return (string) this[ _tableActivities.InfoColumn ]; }
				set { this[ _tableActivities.InfoColumn ] = value; }
			}

			public bool Milestone
			{
				get { return (bool) this[ _tableActivities.MilestoneColumn ]; }
				set { this[ _tableActivities.MilestoneColumn ] = value; }
			}

			public float WorkComplete
			{
				get { return (float) this[ _tableActivities.WorkCompleteColumn ]; }
				set { this[ _tableActivities.WorkCompleteColumn ] = value; }
			}

			public int IndexInParent
			{
				get { return (int) this[ _tableActivities.IndexInParentColumn ]; }
				set { this[ _tableActivities.IndexInParentColumn ] = value; }
			}

			public string ParentID
			{
				get { return (string) this[ _tableActivities.ParentIDColumn ]; }
				set { this[ _tableActivities.ParentIDColumn ] = value; }
			}

			public bool AllowSummary
			{
				get { return (bool) this[ _tableActivities.AllowSummaryColumn ]; }
				set { this[ _tableActivities.AllowSummaryColumn ] = value; }
			}

		}

		public class ConstraintsDataTable : DataTable
		{
			private DataColumn _columnFromActivityID;
			private DataColumn _columnToActivityID;
			private DataColumn _columnType;
			private DataColumn _columnInfo;

			public ConstraintsDataTable() : base( "Constraints" )
			{
				// FromActivityID and ToActivityID hold Activities IDs as plain strings, and Type
				// is free text. No relation ties them to the Activities table, so a constraint may
				// name an activity that is absent.
				_columnFromActivityID = Columns.Add( "FromActivityID", typeof( String ) );
				_columnToActivityID = Columns.Add( "ToActivityID", typeof( String ) );
				_columnType = Columns.Add( "Type", typeof( String ) );
				_columnInfo = Columns.Add( "Info", typeof( String ) );
			}

			public DataColumn FromActivityIDColumn
			{
				get { return _columnFromActivityID; }
			}

			public DataColumn ToActivityIDColumn
			{
				get { return _columnToActivityID; }
			}

			public DataColumn TypeColumn
			{
				get { return _columnType; }
			}

			public DataColumn InfoColumn
			{
				get { return _columnInfo; }
			}

			public ConstraintsRow this[ int index ]
			{
				get { return (ConstraintsRow) Rows[ index ]; }
			}

			public new ConstraintsRow NewRow()
			{
				return (ConstraintsRow) base.NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof( ConstraintsRow );
			}

			/// <summary>
			/// Same typed-row pattern as ActivitiesDataTable: the indexer, NewRow and loaded rows
			/// all rely on this returning ConstraintsRow.
			/// </summary>
			protected override DataRow NewRowFromBuilder( DataRowBuilder builder )
			{
				return new ConstraintsRow( builder );
			}
		}

		public class ConstraintsRow : DataRow
		{
			private ConstraintsDataTable _tableConstraints;

			internal ConstraintsRow( DataRowBuilder builder ) : base( builder )
			{
				// Caches the typed table so the accessors below use its column objects.
				_tableConstraints = (ConstraintsDataTable) Table;
			}

			public string FromActivityID
			{
				// DBNull in this column makes the getter throw InvalidCastException;
				// IsNull(FromActivityIDColumn) tests for it.
				get { return (string) this[ _tableConstraints.FromActivityIDColumn ]; }
				set { this[ _tableConstraints.FromActivityIDColumn ] = value; }
			}

			public string ToActivityID
			{
				get { return (string) this[ _tableConstraints.ToActivityIDColumn ]; }
				set { this[ _tableConstraints.ToActivityIDColumn ] = value; }
			}

			public string Type
			{
				get { return (string) this[ _tableConstraints.TypeColumn ]; }
				set { this[ _tableConstraints.TypeColumn ] = value; }
			}

			public string Info
			{
				get { return (string) this[ _tableConstraints.InfoColumn ]; }
				set { this[ _tableConstraints.InfoColumn ] = value; }
			}

		}

		public class ReservationsDataTable : DataTable
		{
			private DataColumn _columnActivityID;
			private DataColumn _columnResourceID;
			private DataColumn _columnUnits;
			private DataColumn _columnInfo;

			public ReservationsDataTable() : base( "Reservations" )
			{
				// A reservation links an activity ID to a resource ID with a Single amount.
				// Several rows may share the same pair, since no key is declared.
				_columnActivityID = Columns.Add( "ActivityID", typeof( String ) );
				_columnResourceID = Columns.Add( "ResourceID", typeof( String ) );
				_columnUnits = Columns.Add( "Units", typeof( Single ) );
				_columnInfo = Columns.Add( "Info", typeof( String ) );
			}

			public DataColumn ActivityIDColumn
			{
				get { return _columnActivityID; }
			}

			public DataColumn ResourceIDColumn
			{
				get { return _columnResourceID; }
			}

			public DataColumn UnitsColumn
			{
				get { return _columnUnits; }
			}

			public DataColumn InfoColumn
			{
				get { return _columnInfo; }
			}

			public ReservationsRow this[ int index ]
			{
				get { return (ReservationsRow) Rows[ index ]; }
			}

			public new ReservationsRow NewRow()
			{
				return (ReservationsRow) base.NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof( ReservationsRow );
			}

			protected override DataRow NewRowFromBuilder( DataRowBuilder builder )
			{
				return new ReservationsRow( builder );
			}
		}

		public class ReservationsRow : DataRow
		{
			private ReservationsDataTable _tableReservations;

			internal ReservationsRow( DataRowBuilder builder ) : base( builder )
			{
				_tableReservations = (ReservationsDataTable) Table;
			}

			public string ActivityID
			{
				get { return (string) this[ _tableReservations.ActivityIDColumn ]; }
				set { this[ _tableReservations.ActivityIDColumn ] = value; }
			}

			public string ResourceID
			{
				get { return (string) this[ _tableReservations.ResourceIDColumn ]; }
				set { this[ _tableReservations.ResourceIDColumn ] = value; }
			}

			public float Units
			{
				// Units is read back as float, and the cast fails on DBNull as it does for the
				// other columns.
				get { return (float) this[ _tableReservations.UnitsColumn ]; }
				set { this[ _tableReservations.UnitsColumn ] = value; }
			}

			public string Info
			{
				get { return (string) this[ _tableReservations.InfoColumn ]; }
				set { this[ _tableReservations.InfoColumn ] = value; }
			}

		}

		public class ResourcesDataTable : DataTable
		{
			private DataColumn _columnID;
			private DataColumn _columnName;
			private DataColumn _columnInfo;
			private DataColumn _columnMaxUnits;
			private DataColumn _columnIndexInParent;
			private DataColumn _columnParentID;

			public ResourcesDataTable() : base( "Resources" )
			{
				// Resources form their own tree through ParentID and IndexInParent, separate from
				// the activity tree and with the same lack of checks.
				_columnID = Columns.Add( "ID", typeof( String ) );
				_columnName = Columns.Add( "Name", typeof( String ) );
				_columnInfo = Columns.Add( "Info", typeof( String ) );
				// MaxUnits is a Single like Reservations.Units. Nothing in the dataset compares
				// reserved units with this limit.
				_columnMaxUnits = Columns.Add( "MaxUnits", typeof( Single ) );
				_columnIndexInParent = Columns.Add( "IndexInParent", typeof( Int32 ) );
				_columnParentID = Columns.Add( "ParentID", typeof( String ) );
			}

			public DataColumn IDColumn
			{
				get { return _columnID; }
			}

			public DataColumn NameColumn
			{
				get { return _columnName; }
			}

			public DataColumn InfoColumn
			{
				get { return _columnInfo; }
			}

			public DataColumn MaxUnitsColumn
			{
				get { return _columnMaxUnits; }
			}

			public DataColumn IndexInParentColumn
			{
				get { return _columnIndexInParent; }
			}

			public DataColumn ParentIDColumn
			{
				get { return _columnParentID; }
			}

			public ResourcesRow this[ int index ]
			{
				get { return (ResourcesRow) Rows[ index ]; }
			}

			public new ResourcesRow NewRow()
			{
				return (ResourcesRow) base.NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof( ResourcesRow );
			}

			protected override DataRow NewRowFromBuilder( DataRowBuilder builder )
			{
				return new ResourcesRow( builder );
			}
		}

		public class ResourcesRow : DataRow
		{
			private ResourcesDataTable _tableResources;

			internal ResourcesRow( DataRowBuilder builder ) : base( builder )
			{
				// Same caching as the other row classes: the cast holds because only
				// ResourcesDataTable builds ResourcesRow.
				_tableResources = (ResourcesDataTable) Table;
			}

			public string ID
			{
				get { return (string) this[ _tableResources.IDColumn ]; }
				set { this[ _tableResources.IDColumn ] = value; }
			}

			public string Name
			{
				get { return (string) this[ _tableResources.NameColumn ]; }
				set { this[ _tableResources.NameColumn ] = value; }
			}

			public string Info
			{
				get { return (string) this[ _tableResources.InfoColumn ]; }
				set { this[ _tableResources.InfoColumn ] = value; }
			}

			public float MaxUnits
			{
				// As with every typed accessor here, a DBNull value throws InvalidCastException on
				// read.
				get { return (float) this[ _tableResources.MaxUnitsColumn ]; }
				set { this[ _tableResources.MaxUnitsColumn ] = value; }
			}

			public int IndexInParent
			{
				get { return (int) this[ _tableResources.IndexInParentColumn ]; }
				set { this[ _tableResources.IndexInParentColumn ] = value; }
			}

			public string ParentID
			{
				get { return (string) this[ _tableResources.ParentIDColumn ]; }
				set { this[ _tableResources.ParentIDColumn ] = value; }
			}

		}
	}
}
