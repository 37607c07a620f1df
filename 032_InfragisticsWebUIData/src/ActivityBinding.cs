using System;
using System.ComponentModel;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
    /// <summary>
    /// Provides mapping to UltraWebScheduleData <see cref="Activity"/> object.
    /// </summary>
    public class ActivityBinding : ScheduleDataBinding
    {
        #region Members
        /// <summary>
        /// Column name used for the key when none is set. Kept apart from DataKeyId, which is only
        /// the storage slot, so the slot name and the default column can differ.
        /// </summary>
        private const string DEFAULT_DATAKEY = "ActivityID";

        /// <summary>
        /// Each constant does two jobs: it names the storage slot passed to GetValue/SetValue, and
        /// it is the default column name. Renaming one changes both the slot and the default
        /// reported by DefaultValue.
        /// </summary>
        private const string
            DataKeyId = "DataKey",
            StartDateTimeUtcId = "StartDateTimeUtc",
            DurationId = "Duration",
            AllDayEventId = "AllDayEvent",
            EnableReminderId = "EnableReminder",
            ReminderIntervalId = "ReminderInterval",

            ShowTimeAsId = "ShowTimeAs",
            ImportanceId = "Importance",
            ReminderEnabledId = "ReminderEnabled",
            StatusId = "Status",
            ResourceKeyId = "ResourceID",
            RecurrencePatternId = "RecurrencePattern",
            RecurrenceKeyId = "RecurrenceID",
            VarianceKeyId = "VarianceID";

        /// <summary>
        /// Internal rather than private so other types in this assembly can refer to the same slot
        /// and default column.
        /// </summary>
        internal const string OriginalStartDateTimeUtcId = "OriginalStartDateTimeUtc";
        #endregion
        #region ActivityBinding method overrides

        // The constructor is not public because end users are not meant to
        // instantiate this class.
        //
        protected ActivityBinding()
        {

        }

        /// <summary>
        /// Each call builds a new, unfilled Activity tied to this binding's WebScheduleInfo.
        /// Subclasses override this so that rows are turned into their own type.
        /// </summary>
        protected internal override object CreateInstance()
        {
            // The WebScheduleInfo is passed in at creation, so the activity is tied to the same
            // schedule as this binding.
            WebSchedule.Activity activity = new Infragistics.WebUI.WebSchedule.Activity( this.WebScheduleInfo );
            return activity;
        }

        // Handle the setting of key.
        // 
        protected internal override void SetDataKeyProperty( object instance, object[] keyValue )
        {
            // Instances of any other type are ignored without error, because the cast yields null.
            Activity activity = instance as Activity;
            // Only the first key value is used, so keyValue must hold at least one element. An
            // empty array throws IndexOutOfRangeException.
            if ( null != activity )
                activity.DataKey = keyValue[0];
        }
        #endregion
        #region Properties

        /// <summary>
        /// Specifies which column from the data source that the <see cref="WebDataObject.Key"/> is mapped to.
        /// </summary>
        [LocalizedDescription("LD_DataBinding_P_DataKeyMember")]
        [DefaultValue(ActivityBinding.DEFAULT_DATAKEY)]
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [WebScheduleDataBinding(typeof(WebDataObject), "Key", typeof(System.Int32))]
        public override string DataKeyMember
		{	
			get
			{
                // Returns "ActivityID" until a column is assigned. The slot is "DataKey", not the
                // default itself.
                return this.GetValue(DataKeyId, DEFAULT_DATAKEY);
			}
			set
			{
                this.SetValue(DataKeyId, value);
			}
		}
		

		/// <summary>
		/// Returns true if the <see cref="ModelBase.DataKeyMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool ShouldSerializeDataKeyMember()
		{
            // string.Compare is case-sensitive, so "activityid" counts as a change and is
            // serialized. A null DataKeyMember compares as unequal, so it is serialized too.
            return !( string.Compare( this.DataKeyMember, DEFAULT_DATAKEY ) == 0 );
		}

		/// <summary>
		/// Resets the <see cref="ModelBase.DataKeyMember"/> property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetDataKeyMember( ) { this.DataKeyMember = DEFAULT_DATAKEY; }

		
		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.ResourceKey"/> is mapped to.
		/// </summary>
		[ WebScheduleDataBinding( typeof( Appointment ), "ResourceKey", typeof( System.Int32 ) ) ]
		[ DefaultValue( ResourceKeyId ) ]
		[ LocalizedDescription("LD_DataBinding_P_ResourceKeyMember") ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		public string ResourceKeyMember 
		{	
			get
			{
				// ResourceKeyId is both the slot and the default, so an unset mapping reads as the
				// column "ResourceID".
				return this.GetValue( ResourceKeyId, ResourceKeyId );
			}
			set
			{
				this.SetValue( ResourceKeyId, value );
			}
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.RecurrencePattern"/> is mapped to.
		/// </summary>
		[ WebScheduleDataBinding( typeof( Appointment ), "RecurrencePattern", typeof( System.String ) ) ]
		[ DefaultValue( RecurrencePatternId ) ]
		[ LocalizedDescription("LD_DataBinding_P_RecurrencePatternMember") ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		public string RecurrencePatternMember {
			get
			{
				// An unset mapping reads as the column "RecurrencePattern".
				return this.GetValue( RecurrencePatternId, RecurrencePatternId );
			}
			set
			{
				this.SetValue( RecurrencePatternId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="ResourceKeyMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeResourceKeyMember() 
		{
			// A zero result means the mapping still equals the default "ResourceID", so nothing is
			// written.
			return 0 != string.Compare( this.ResourceKeyMember, 
				ResourceKeyId );
		}

		/// <summary>
		/// Returns true if the <see cref="RecurrencePatternMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeRecurrencePatternMember() 
		{
			// Serialized only when the column differs from "RecurrencePattern", comparing
			// case-sensitively.
			return 0 != string.Compare( this.RecurrencePatternMember, 
				RecurrencePatternId );
		}
		
		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.StartDateTime"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_StartDateTimeMember") ]
		[ DefaultValue( StartDateTimeUtcId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), StartDateTimeUtcId, typeof( System.DateTime ) ) ]
        public virtual string StartDateTimeUtcMember
		{	
			get
			{
                // The base call and the this call reach the same GetValue, because this class does
                // not override it.
                return base.GetValue(StartDateTimeUtcId, StartDateTimeUtcId);
			}
			set
			{
                this.SetValue(StartDateTimeUtcId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="StartDateTimeUtcMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeStartDateTimeUtcMember()
		{
            // Equals is exact and ordinal, so a change that differs from the default only in case
            // is still serialized.
            return !this.StartDateTimeUtcMember.Equals(StartDateTimeUtcId);
		}



		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.Duration"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_DurationMember") ]
		[ DefaultValue( DurationId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), DurationId, typeof( System.Int32 ) ) ]
        public virtual string DurationMember
		{	
			get
			{
                // An unset mapping reads as the column "Duration". The target member is typed
                // Int32.
                return GetValue(DurationId, DurationId);
			}
			set
			{
                SetValue(DurationId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="DurationMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeDurationMember()
		{
            // Serialized only when the column differs from "Duration".
            return !this.DurationMember.Equals(DurationId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.AllDayEvent"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_AllDayEventMember") ]
		[ DefaultValue( AllDayEventId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), AllDayEventId, typeof( System.Boolean ) ) ]
        public virtual string AllDayEventMember
		{	
			get
			{
                // An unset mapping reads as "AllDayEvent". The target member is typed Boolean.
                return GetValue(AllDayEventId, AllDayEventId);
			}
			set
			{
                SetValue(AllDayEventId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="AllDayEventMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeAllDayEventMember()
		{
            // Serialized only when the column differs from "AllDayEvent".
            return !this.AllDayEventMember.Equals(AllDayEventId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.EnableReminder"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_EnableReminder") ]
		[ DefaultValue( EnableReminderId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), EnableReminderId, typeof( System.Boolean ) ) ]
        public virtual string EnableReminderMember
		{	
			get
			{
                // An unset mapping reads as "EnableReminder".
                return this.GetValue(EnableReminderId, EnableReminderId);
			}
			set
			{
                this.SetValue(EnableReminderId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="EnableReminderMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeEnableReminderMember()
		{
            // Serialized only when the column differs from "EnableReminder".
            return !this.EnableReminderMember.Equals(EnableReminderId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.ReminderInterval"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_ReminderInterval") ]
		[ DefaultValue( ReminderIntervalId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), ReminderIntervalId, typeof( System.Int32 ) ) ]
        public virtual string ReminderIntervalMember
		{	
			get
			{
                // An unset mapping reads as "ReminderInterval". The target member is typed Int32.
                return this.GetValue(ReminderIntervalId, ReminderIntervalId);
			}
			set
			{
                this.SetValue(ReminderIntervalId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="ReminderIntervalMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeReminderIntervalMember()
		{
            // Serialized only when the column differs from "ReminderInterval".
            return !this.ReminderIntervalMember.Equals(ReminderIntervalId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.ShowTimeAs"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_ShowTimeAs") ]
		[ DefaultValue( ShowTimeAsId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), ShowTimeAsId, typeof( System.Int32 ) ) ]
        public virtual string ShowTimeAsMember
		{	
			get
			{
                // An unset mapping reads as "ShowTimeAs".
                return this.GetValue(ShowTimeAsId, ShowTimeAsId);
			}
			set
			{
                this.SetValue(ShowTimeAsId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="ShowTimeAsMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeShowTimeAsMember()
		{
            // Serialized only when the column differs from "ShowTimeAs".
            return !this.ShowTimeAsMember.Equals(ShowTimeAsId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.Importance"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_Importance") ]
		[ DefaultValue( ImportanceId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), ImportanceId, typeof( System.Int32 ) ) ]
        public virtual string ImportanceMember
		{	
			get
			{
                // An unset mapping reads as "Importance".
                return GetValue(ImportanceId, ImportanceId);
			}
			set
			{
                SetValue(ImportanceId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="ImportanceMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeImportanceMember()
		{
            // Serialized only when the column differs from "Importance".
            return !this.ImportanceMember.Equals(ImportanceId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Appointment.Status"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_StatusMember") ]
		[ DefaultValue( StatusId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
        [ WebScheduleDataBinding( typeof( Appointment ), StatusId, typeof( System.Int32 ) ) ]
        public virtual string StatusMember
		{	
			get
			{
                // An unset mapping reads as "Status".
                return GetValue(StatusId, StatusId);
			}
			set
			{
                SetValue(StatusId, value);
			}
		}

		/// <summary>
		/// Returns true if the <see cref="StatusMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeStatusMember()
		{
            // Serialized only when the column differs from "Status".
            return !this.StatusMember.Equals(StatusId);
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Activity.RecurrenceKey"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_RecurrenceKeyMember") ]
		[ DefaultValue( RecurrenceKeyId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Activity ), "RecurrenceKey", typeof( System.Int32 ) ) ]
		public virtual string RecurrenceKeyMember 
		{	
			get
			{
				// The default column "RecurrenceID" differs from the member name "RecurrenceKey"
				// given in the binding attribute.
				return GetValue( RecurrenceKeyId, RecurrenceKeyId ); 
			}
			set
			{
				SetValue( RecurrenceKeyId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="RecurrenceKeyMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeRecurrenceKeyMember()
		{
			// Serialized only when the column differs from "RecurrenceID".
			return ! this.RecurrenceKeyMember.Equals( RecurrenceKeyId );
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Activity.VarianceKey"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_AppointmentsDataBinding_P_VarianceKeyMember") ]
		[ DefaultValue( VarianceKeyId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Activity ), "VarianceKey", typeof( Guid ) ) ]
		public virtual string VarianceKeyMember 
		{	
			get
			{
				// The default column "VarianceID" maps to VarianceKey, whose binding attribute
				// declares the type Guid.
				return GetValue( VarianceKeyId, VarianceKeyId ); 
			}
			set
			{
				SetValue( VarianceKeyId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="VarianceKeyMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeVarianceKeyMember()
		{
			// Serialized only when the column differs from "VarianceID".
			return ! this.VarianceKeyMember.Equals( VarianceKeyId );
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="AppointmentVariance.OriginalStartDateTimeUtc"/> is mapped to.
		/// </summary>
		[ LocalizedDescription( "LD_AppointmentsDataBinding_P_OriginalStartDateTimeUtcMember" ) ]
		[ DefaultValue( OriginalStartDateTimeUtcId ) ]
		[ LocalizedCategory( "LC_Data" ) ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( AppointmentVariance ), OriginalStartDateTimeUtcId, typeof( System.DateTime ) ) ]
		public virtual string OriginalStartDateTimeUtcMember 
		{	
			get
			{
				// This shares the internal constant, so any other code using
				// OriginalStartDateTimeUtcId reads this same slot.
				return GetValue( OriginalStartDateTimeUtcId, OriginalStartDateTimeUtcId );
			}
			set
			{
				SetValue( OriginalStartDateTimeUtcId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="OriginalStartDateTimeUtcMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeOriginalStartDateTimeUtcMember()
		{
			// Serialized only when the column differs from "OriginalStartDateTimeUtc".
			return ! this.OriginalStartDateTimeUtcMember.Equals( OriginalStartDateTimeUtcId );
		}
		#endregion
		#region ShouldSerialize

		/// <summary>
		/// Returns true if any of the field mappings should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerialize()
		{
			// The || operator stops at the first true result, so the checks after it are not
			// evaluated. The result is true if the base or any listed mapping differs from its
			// default.
			return base.ShouldSerialize( ) 
				|| ShouldSerializeAllDayEventMember( )
				|| ShouldSerializeDurationMember( ) 
				|| ShouldSerializeEnableReminderMember( ) 
				|| ShouldSerializeImportanceMember( ) 
				|| ShouldSerializeReminderIntervalMember( ) 
				|| ShouldSerializeShowTimeAsMember( ) 
				|| ShouldSerializeRecurrenceKeyMember( )
				|| ShouldSerializeOriginalStartDateTimeUtcMember( )
				|| ShouldSerializeStatusMember( )
				|| ShouldSerializeVarianceKeyMember( )
				|| ShouldSerializeResourceKeyMember( )
				|| ShouldSerializeRecurrencePatternMember( )
				|| ShouldSerializeStartDateTimeUtcMember( );
		}
		#endregion
		#region UnderlyingType

		/// <summary>
		/// Gets the type of the object that this mapping object maps to.
		/// </summary>
		protected internal override Type UnderlyingType { get { return typeof( Activity ); } }
		#endregion
    }
}
