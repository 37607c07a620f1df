using System;
using System.ComponentModel;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
    /// <summary>
    /// Provides mapping to UltraWebScheduleData <see cref="Resource"/> object.
    /// </summary>
    public class ResourceBinding : ScheduleDataBinding
    {
        #region Members
        /// <summary>
        /// This is the storage slot for the key mapping. It is the same name as ActivityBinding's
        /// slot, but each binding object keeps its own values.
        /// </summary>
        private const string DataKeyId = "DataKey";
        /// <summary>
        /// The default column is "ResourceName", while the target member is Resource.Name.
        /// </summary>
        private const string NameId = "ResourceName";
        private const string EmailAddressId = "EmailAddress";
        /// <summary>
        /// This is "ResourceDescription", not the "ActivityDescription" used by AppointmentBinding,
        /// so both descriptions can sit in differently named columns.
        /// </summary>
        private const string DescriptionId = "ResourceDescription";
        private const string EnableEmailRemindersId = "EnableEmailReminders";
        /// <summary>
        /// The default key column. It matches ActivityBinding's ResourceKeyId default, so by
        /// default both bindings use the column "ResourceID".
        /// </summary>
        private const string DEFAULT_DATAKEY = "ResourceID";
        #endregion

        // Not public so the end users don't accidentally end up instantiating it.
        // 
        protected internal ResourceBinding( ) { }

        /// <summary>
        /// A Resource is built without a WebScheduleInfo, unlike activities and appointments.
        /// </summary>
        protected internal override object CreateInstance()
        {
            return new Resource();
        }

        // Handle the setting of key.
        // 
        protected internal override void SetDataKeyProperty( object instance, object[] keyValue )
        {
            // Instances that are not a Resource are ignored without error.
            Resource resource = instance as Resource;
            // Only keyValue[0] is used. An empty array throws IndexOutOfRangeException.
            if ( null != resource )
                resource.DataKey = keyValue[0];
        }

        /// <summary>
        /// Specifies which column from the data source that the <see cref="WebDataObject.Key"/> is mapped to.
        /// </summary>
        [LocalizedDescription("LD_DataBinding_P_DataKeyMember")]
        [DefaultValue(ResourceBinding.DEFAULT_DATAKEY)]
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [WebScheduleDataBinding(typeof(WebDataObject), "Key", typeof(System.Int32))]
        public override string DataKeyMember
        {
            get
            {
                // Returns "ResourceID" until a column is assigned. The slot name "DataKey" is
                // never the default itself.
                return this.GetValue(DataKeyId, DEFAULT_DATAKEY);
            }
            set
            {
                SetValue(DataKeyId, value);
            }
        }

		/// <summary>
		/// Returns true if the <see cref="ModelBase.DataKeyMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerializeDataKeyMember()
		{
            // The comparison is case-sensitive. A null mapping counts as non-default and is
            // serialized.
            return !( string.Compare( this.DataKeyMember, DEFAULT_DATAKEY ) == 0 );
		}

		/// <summary>
		/// Resets the <see cref="ModelBase.DataKeyMember"/> property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetDataKeyMember( ) { this.DataKeyMember = DEFAULT_DATAKEY; }

				
		/// <summary>
		/// Specifies which column from the data source that the <see cref="Resource.Name"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_ResourcesDataBinding_P_NameMember") ]
		[ DefaultValue( NameId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Resource ), "Name", typeof( System.String ) ) ]
		public virtual string NameMember 
		{	
			get
			{
				// An unset mapping reads as "ResourceName".
				return this.GetValue( NameId, NameId );
			}
			set
			{
				this.SetValue( NameId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="NameMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeNameMember() 
		{
			// Serialized only when the column differs from "ResourceName".
			return ! this.NameMember.Equals( NameId );
		}
		
		/// <summary>
		/// Specifies which column from the data source that the <see cref="Resource.EmailAddress"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_ResourcesDataBinding_P_EmailAddressMember") ]
		[ DefaultValue( EmailAddressId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Resource ), EmailAddressId, typeof( System.String ) ) ]
		public virtual string  EmailAddressMember 
		{	
			get
			{
				// An unset mapping reads as "EmailAddress".
				return this.GetValue( EmailAddressId, EmailAddressId );
			}
			set
			{
				this.SetValue( EmailAddressId, value );
			}
		}
		
		/// <summary>
		/// Returns true if the <see cref="EmailAddressMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool  ShouldSerializeEmailAddressMember( ) 
		{
			// Serialized only when the column differs from "EmailAddress".
			return ! this.EmailAddressMember.Equals( EmailAddressId );
		}

		/// <summary>
		/// Specifies which column from the data source that the <see cref="Resource.Description"/> is mapped to.
		/// </summary>
		[ LocalizedDescription("LD_ResourcesDataBinding_P_DescriptionMember") ]
		[ DefaultValue( DescriptionId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Resource ), "Description", typeof( System.String ) ) ]
		public virtual string DescriptionMember 
		{	
			get
			{
				// An unset mapping reads as "ResourceDescription".
				return this.GetValue( DescriptionId, DescriptionId );
			}
			set
			{
				this.SetValue( DescriptionId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="DescriptionMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeDescriptionMember() 
		{
			// Serialized only when the column differs from "ResourceDescription".
			return ! this.DescriptionMember.Equals( DescriptionId );
		}
		
		/// <summary>
		/// Specifies which column from the data source that the <see cref="Resource.EnableEmailReminders"/> is mapped to.
		/// </summary>
		[LocalizedDescription("LD_ResourcesDataBinding_P_EnableEmailRemindersMember")]
		[ DefaultValue( EnableEmailRemindersId ) ]
		[ LocalizedCategory("LC_Data") ]
		[ NotifyParentProperty(true) ] 
		[ WebScheduleDataBinding( typeof( Resource ), EnableEmailRemindersId, typeof( System.Int32 ) ) ]
		public virtual string EnableEmailRemindersMember 
		{	
			get
			{
				// An unset mapping reads as "EnableEmailReminders". The binding attribute declares
				// the type Int32.
				return this.GetValue( EnableEmailRemindersId, EnableEmailRemindersId );
			}
			set
			{
				this.SetValue( EnableEmailRemindersId, value );
			}
		}

		/// <summary>
		/// Returns true if the <see cref="EnableEmailRemindersMember"/> property should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeEnableEmailRemindersMember() 
		{
			// Serialized only when the column differs from "EnableEmailReminders".
			return ! this.EnableEmailRemindersMember.Equals( EnableEmailRemindersId );
		}
		
		#region ShouldSerialize

		/// <summary>
		/// Returns true if the base or any resource mapping differs from its default. The ||
		/// operator stops at the first true result.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerialize()
		{
			return base.ShouldSerialize( ) 
				|| ShouldSerializeDescriptionMember( ) 
				|| ShouldSerializeEmailAddressMember( ) 
				|| ShouldSerializeEnableEmailRemindersMember( ) 
				|| ShouldSerializeNameMember( ); 
		}
		#endregion

		// Returns the underlying type of the data binding, primarily for the
		// ability to automatically find field mappings.
		// 
		/// <summary>
		/// Gets the type of the object that this mapping object maps to.
		/// </summary>
		protected internal override Type UnderlyingType { get { return typeof( Resource ); } }
	}
}
