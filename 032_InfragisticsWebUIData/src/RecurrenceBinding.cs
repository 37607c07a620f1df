using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{

	/// <summary>
	/// This class specializes the base implementation of DataBinding classes to provide
	/// an enhanced experience for databinding to a Recurrence object's data properties.
	/// </summary>
	[WebScheduleDataBinding( typeof( Recurrence ) )]
	public class RecurrenceBinding : ScheduleDataBinding
	{

		#region Constants

		/// <summary>
		/// Used both as the getter's fallback and as the DefaultValue attribute, so the designer
		/// treats "RecurrenceID" as unset and does not persist it.
		/// </summary>
		private const string DEFAULT_DATAKEY							= "RecurrenceID";

		// used for leaving the default values and for reseting the databound prop to its default
		private const string DataKeyId									= "DataKey";
		/// <summary>
		/// Each constant below is both the storage key passed to GetValue/SetValue and the default
		/// column name returned when nothing was set.
		/// </summary>
		private const string DayOfMonthId								= "DayOfMonth";
		/// <summary>
		/// The key and the default column name are both "DayOfWeekMaskUtc", so a table without that
		/// exact column needs this member set explicitly.
		/// </summary>
		private const string DayOfWeekMaskId							= "DayOfWeekMaskUtc";
		private const string PeriodId									= "Period";
		private const string PeriodMultipleId							= "PeriodMultiple";
		private const string MonthOfYearId								= "MonthOfYear";
		/// <summary>
		/// Same string as DayOfMonthId, so DayOfMonthMember and RecurrenceDayOfMonthMember read and
		/// write one stored value; setting either changes both.
		/// </summary>
		private const string RecurrenceDayOfMonthId						= "DayOfMonth";
		private const string EndDateUtcId								= "EndDateUtc";
		private const string EditTypeId									= "EditType";
		private const string LastReminderDateTimeUtcId					= "LastReminderDateTimeUtc";
		private const string UtcOffsetId								= "UtcOffset";

		#endregion Constants

		#region Constructor & Destructor

		/// <summary>
		/// Creates an instance of the class
		/// </summary>
		protected internal RecurrenceBinding( ) : base()
		{
		}

		#endregion Constructor & Destructor

		#region Base Class Overrides

		#region CreateInstance

		/// <summary>
		/// Creates a new dummy object that will use to validate the columns.
		/// </summary>
		protected internal override object CreateInstance()
		{
			// a new dummy recurrence for validation purposes is needed. What it
			// comes down to is that a dummy with a dummy Activity is needed, so
			// we just create a recurrence with no activity.
			Recurrence instance = new Recurrence(null);
			// The recurrence has no owning activity, so only its property types and binding
			// attributes are reliable for checking columns, not behaviour tied to an activity.
			return instance;
		}

		#endregion CreateInstance

		#region SetDataKeyProperty

		/// <summary>
		/// Called after instance creation when the DataKey column exists and has data. 
		/// The class sets the DataKey member of the object.
		/// </summary>
		protected internal override void SetDataKeyProperty( object instance, object[] keyValue )
		{
			// A non-Recurrence instance is ignored silently rather than throwing.
			Recurrence recurrence = instance as Recurrence;
			if ( recurrence != null )
			{
				// Only the first key value is used; recurrences have a single-column key. An empty
				// keyValue array throws IndexOutOfRangeException here.
				recurrence.DataKey = keyValue[0];
			}
		}

		#endregion SetDataKeyProperty

		#region UnderlyingType

		/// <summary>
		/// Returns the underlying component type
		/// </summary>
		protected internal override System.Type UnderlyingType { get { return typeof( Recurrence ); } }

		#endregion UnderlyingType

		#region ShouldSerialize

		/// <summary>
		/// Returns whether values have be modified from their defaults.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerialize( )
		{
			// True if any single column mapping differs from its default. A member added to this
			// class must also be added to this chain, or a changed mapping for it will not be
			// persisted.
			return 
				base.ShouldSerialize( ) ||
				ShouldSerializeEditTypeMember( )||
				ShouldSerializeDayOfMonthMember( ) ||
				ShouldSerializeDayOfWeekMaskUtcMember( ) ||
				ShouldSerializeUtcOffsetMember( ) ||
				ShouldSerializePeriodMember( ) ||
				ShouldSerializePeriodMultipleMember( ) ||
				ShouldSerializeMonthOfYearMember( ) ||
				ShouldSerializeRecurrenceDayOfMonthMember( ) ||
				ShouldSerializeLastReminderDateTimeUtcMember( ) ||
				ShouldSerializeEndDateUtcMember( );

		}

		#endregion Should Serialize

		#region DataKeyMember

		/// <summary>
		/// Property that gets or sets the ID column for this DataBinding object.
		/// </summary>
		[LocalizedCategory("LC_Data")] 
		[LocalizedDescription("LD_DataBinding_P_DataKeyMember")]
		[DefaultValue(DEFAULT_DATAKEY)]
		[NotifyParentProperty(true)]
		[WebScheduleDataBinding( typeof( WebDataObject ), "Key", typeof( int ) )]
		public override string DataKeyMember
		{
			// Falls back to DEFAULT_DATAKEY when no value is stored, so the getter never returns
			// null unless null was set explicitly.
			get { return GetValue( DataKeyId, DEFAULT_DATAKEY ); }
			set { SetValue( DataKeyId, value ); }
		}

		/// <summary>
		/// Internal method.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerializeDataKeyMember()
		{
			// Ordinal, case-sensitive comparison, so "recurrenceid" counts as changed and gets
			// serialized.
			return ( String.Compare( this.DataKeyMember, DEFAULT_DATAKEY ) != 0 );
		}

		/// <summary>
		/// Internal method.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetDataKeyMember()
		{
			// Storing the default value, rather than removing the entry, makes
			// ShouldSerializeDataKeyMember return false afterwards.
			this.DataKeyMember = DEFAULT_DATAKEY;
		}
		
		#endregion  DataKeyMember

        #region DayOfMonthMember

        /// <summary>
        /// Gets/sets the database column name used to identify the day of the month when the recurrence occurs (<b>string</b>, default value is 'DayOfMonth').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the day of the month when the recurrence occurs. If 
        /// data is to be saved to the database, the column in a DataTable must also match a parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// <p class="body">If the database column is of the type <b>datetime</b> then the specified column is expected to only have date information. 
        /// Any time data will be ignored.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_DayOfMonthMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "DayOfMonth", typeof( int ) )]
        [DefaultValue( "DayOfMonth" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string DayOfMonthMember
        {
            // The default column name equals the storage key, so an unset member maps to a column
            // named "DayOfMonth".
            get { return GetValue( DayOfMonthId, DayOfMonthId ); }
            set { SetValue( DayOfMonthId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeDayOfMonthMember()
        {
            // Setting this member to null makes this call throw NullReferenceException; the same
            // holds for every ShouldSerialize...Member below.
            return !DayOfMonthMember.Equals(DayOfMonthId);
        }
        #endregion DayOfMonthMember

        #region DayOfWeekMaskUtcMember

        /// <summary>
        /// Gets/sets the column name used to identify the days of the week included in
        /// a Recurrence object's DayOfWeekMask property (<b>string</b>, default is 'DayOfWeekMask').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the days of the 
        /// week when the recurrence occurs. If data is to be saved to the database, the column in a DataTable must also match a parameter 
        /// name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_DayOfWeekMaskMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "DayOfWeekMaskUtc", typeof( int ) )]
        [DefaultValue( "DayOfWeekMaskUtc" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string DayOfWeekMaskUtcMember
        {
            // The storage key is DayOfWeekMaskId ("DayOfWeekMaskUtc"), not the property name.
            get { return GetValue( DayOfWeekMaskId, DayOfWeekMaskId ); }
            set { SetValue( DayOfWeekMaskId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeDayOfWeekMaskUtcMember()
        {
            return !DayOfWeekMaskUtcMember.Equals(DayOfWeekMaskId);
        }
        #endregion DayOfWeekMaskUtcMember

        #region UtcOffsetMember

        /// <summary>
        /// Gets/sets the column name used to identify the value to be stored in the
        /// Recurrence object's UtcOffset property (<b>string</b>, defaults to 'UtcOffset').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the Utc offset 
        /// for the recurrence.If data is to be saved to the database, the column in a DataTable must also match a parameter name in 
        /// the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_UtcOffsetMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "UtcOffset", typeof( int ) )]
        [DefaultValue( "UtcOffset" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string UtcOffsetMember
        {
            get { return GetValue( UtcOffsetId, UtcOffsetId ); }
            set { SetValue( UtcOffsetId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeUtcOffsetMember()
        {
            return !UtcOffsetMember.Equals(UtcOffsetId);
        }
        #endregion UtcOffsetMember

        #region PeriodMember

        /// <summary>
        /// Gets/sets the column name that identifies how frequently a recurrence event 
        /// should schedule appointments (<b>string</b>, default is 'Period').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that indicates how frequently 
        /// a recurrence event should schedule appointments. If data is to be saved to the database, the column in a DataTable must also 
        /// match a parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_PeriodMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "Period", typeof( char ) )]
        [DefaultValue( "Period" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string PeriodMember
        {
            // The binding attribute declares this column as char, unlike the int columns around
            // it, so the database column must convert to a single character.
            get { return GetValue( PeriodId, PeriodId ); }
            set { SetValue( PeriodId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializePeriodMember()
        {
            return !PeriodMember.Equals(PeriodId);
        }
        #endregion PeriodMember

        #region PeriodMultipleMember

        /// <summary> 
        /// Gets/sets the column name that identifies how many periods should elapse between the occurrences 
        /// of a recurring event (<b>string</b>, default is 'PeriodMultiple').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies how many periods elapse 
        /// between occurrences of a recurring event. If data is to be saved to the database, the column in a DataTable must also match a 
        /// parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_PeriodMultipleMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "PeriodMultiple", typeof( int ) )]
        [DefaultValue( "PeriodMultiple" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string PeriodMultipleMember
        {
            get { return GetValue( PeriodMultipleId, PeriodMultipleId ); }
            set { SetValue( PeriodMultipleId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializePeriodMultipleMember()
        {
            return !PeriodMultipleMember.Equals(PeriodMultipleId);
        }
        #endregion PeriodMultipleMember

        #region MonthOfYearMember

        /// <summary>
        /// Gets/sets the column name used to identify the month of the year when the recurrence occurs 
        /// (<b>string</b>, default value is 'MonthOfYear').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the month of the year 
        /// when the recurrence occurs. If data is to be saved to the database, the column in a DataTable must also match a parameter name 
        /// in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_MonthOfYearMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "MonthOfYear", typeof( int ) )]
        [DefaultValue( "MonthOfYear" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string MonthOfYearMember
        {
            get { return GetValue( MonthOfYearId, MonthOfYearId ); }
            set { SetValue( MonthOfYearId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeMonthOfYearMember()
        {
            return !MonthOfYearMember.Equals(MonthOfYearId); 
        }
        #endregion MonthOfYearMember
        
        #region RecurrenceDayOfMonthMember

        /// <summary>
        /// Gets/sets the database column name used to identify the day of the month when the recurrence occurs (<b>string</b>, default value is 'DayOfMonth').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the day of the month 
        /// when the recurrence occurs. If data is to be saved to the database, the column in a DataTable must also match a parameter name 
        /// in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_RecurrenceDayOfMonthMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "RecurrenceDayOfMonth", typeof( int ) )]
        [DefaultValue( "DayOfMonth" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string RecurrenceDayOfMonthMember
        {
            // Shares its storage key with DayOfMonthMember, so both properties always return the
            // same column name.
            get { return GetValue( RecurrenceDayOfMonthId, RecurrenceDayOfMonthId ); }
            set { SetValue( RecurrenceDayOfMonthId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeRecurrenceDayOfMonthMember()
        {
            // Always returns the same result as ShouldSerializeDayOfMonthMember, because both read
            // the same stored value.
            return !RecurrenceDayOfMonthMember.Equals(RecurrenceDayOfMonthId);
        }
        #endregion RecurrenceDayOfMonthMember

        #region EndDateUtcMember

        /// <summary>
        /// Gets/sets the column name that identifies the date that the recurrence expires as an offset from Utc. (<b>DateTime</b>, default is 'EndDateUtc').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the date the 
        /// recurrence expires as an offset from UTC. If data is to be saved to the database, the column in a DataTable must also match a 
        /// parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_EndDateUtcMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "EndDateUtc", typeof( DateTime ) )]
        [DefaultValue( "EndDateUtc" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string EndDateUtcMember
        {
            get { return GetValue( EndDateUtcId, EndDateUtcId ); }
            set { SetValue( EndDateUtcId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeEndDateUtcMember()
        {
            return !EndDateUtcMember.Equals(EndDateUtcId);
        }
        #endregion EndDateUtcMember

        #region LastReminderDateTimeUtcMember

        /// <summary>
        /// Gets/sets the column name that identifies the date and time that the reminder device for the 
        /// recurring event last activated as an offset from UTC. (<b>DateTime</b>, default is 'LastReminderDateTimeUtc').
        /// </summary>
        /// <remarks>
        /// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the date and time 
        /// the reminder device for the recurring event initiated as an offset from UTC. If data is to be saved to the database, the column 
        /// in a DataTable must also match a parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
        /// </remarks>
        [LocalizedDescription("LD_RecurrenceDataBinding_P_LastReminderDateTimeUtcMember")]
        [WebScheduleDataBinding( typeof( Recurrence ), "LastReminderDateTimeUtc", typeof( DateTime ) )]
        [DefaultValue( "LastReminderDateTimeUtc" )]
        [LocalizedCategory( "LC_Data" )]
        [NotifyParentProperty(true)]
        public string LastReminderDateTimeUtcMember
        {
            get { return GetValue( LastReminderDateTimeUtcId, LastReminderDateTimeUtcId ); }
            set { SetValue( LastReminderDateTimeUtcId, value ); }
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeLastReminderDateTimeUtcMember()
        {
            return !LastReminderDateTimeUtcMember.Equals(LastReminderDateTimeUtcId);
        }

        #endregion LastReminderDateTimeUtcMember
        
		#region EditTypeMember

		/// <summary>
		/// Gets/sets the column name used to identify the different types of editing operations 
		/// that are applied against an individual instance of a recurring event (<b>string</b>, default is 'EditType').
		/// </summary>
		/// <remarks>
		/// <p class="body">This property gets/sets the name of the column in a <see cref="DataTable"/> that identifies the types of editing 
		/// operations that are applied against an individual instance of a recurring event. If data is to be saved to the database, the column 
		/// in a DataTable must also match a parameter name in the current <see cref="IInsertParameters.InsertCommand">InsertCommand</see>.</p>
		/// </remarks>
		[LocalizedDescription("LD_RecurrenceDataBinding_P_EditTypeMember")]
		[WebScheduleDataBinding( typeof( Recurrence ), "EditType", typeof( int ) )]
		[DefaultValue( "EditType" )]
		[LocalizedCategory( "LC_Data" )]
		[NotifyParentProperty(true)]
		public string EditTypeMember
		{
			get { return GetValue( EditTypeId, EditTypeId ); }
			set { SetValue( EditTypeId, value ); }
		}

		/// <summary>
		/// Internal method.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeEditTypeMember()
		{
            // Compared case-sensitively against "EditType"; a differently cased name counts as
            // changed and is persisted.
            return !EditTypeMember.Equals(EditTypeId);
        }
		#endregion EditTypeMember
		#endregion Base Class Overrides
	}
}
