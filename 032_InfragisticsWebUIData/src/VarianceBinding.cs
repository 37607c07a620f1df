using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{

	/// <summary>
	/// Controls the mappings between an AppointmentVariance object and a DataTable.
	/// </summary>
	/// <remarks>
	/// <p class="body">This class controls the mappings between an AppointmentVariance object that is associated with an 
	/// <see cref="Recurrence"/> object and the database columns.  It is possible for an AppointmentVariance object to exist in the
	/// Recurrence.Variances collection without ever having been instantiated.  In that event, an instance exists only so
	/// considerations such as databinding can be made.  As such, inserting into, updating, or deleting these uninstantiated variances could
	/// very well cause unexpected results.  As a convenience to limit the scope of inserting, updating, and deleting entries within the database
	/// for variances, the AppointmentVariance class exposes a read-only property called <see cref="IsInstantiated"/>.</p>
	/// </remarks>
	[WebScheduleDataBinding( typeof( AppointmentVariance ) )]
	public class VarianceBinding : AppointmentBinding
	{

		#region Constants

		/// <summary>
		/// Same default key column as for appointments, so variances and appointments are expected
		/// to share one table keyed by ActivityID.
		/// </summary>
		private const string DEFAULT_DATAKEY							= "ActivityID";
		// CODE NOTE: The ActivityID is used for both Appointments and AppointmentVariances.

		// used for leaving the default values and for reseting the databound prop to its default
		private const string DataKeyId									= "DataKey";

		#endregion Constants

		#region Member Variables

		/// <summary>
		/// Must be set to an Appointment before CreateInstance runs; it stays null until a caller
		/// assigns it.
		/// </summary>
		private	object				_creationContext;

		#endregion Member Variables

		#region Constructor & Destructor

		/// <summary>
		/// Creates an instance of the class
		/// </summary>
		protected internal VarianceBinding( ) : base()
		{
			_creationContext								= null;
		}

		#endregion Constructor & Destructor

		#region Public Properties

		#region CreationContext

		/// <summary>
		/// The context from which to create the mock objects.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object CreationContext
		{
			get { return _creationContext; }
			set { _creationContext = value; }
		}

		#endregion CreationContext
		#endregion Public Properties

		#region Base Class Overrides

		#region CreateInstance

		/// <summary>
		/// Creates a mock variance from the appointment held in the CreationContext.
		/// </summary>
		protected internal override object CreateInstance()
		{
			// Throws instead of building a variance without an owning appointment; the parameter
			// name passed is the property name.
			if (_creationContext == null)
				throw new ArgumentNullException("CreationContext");

			// A non-Appointment context throws InvalidCastException here. The "as" cast returns
			// null if CreateVariance yields some other type, and that null is returned to the
			// caller.
			AppointmentVariance result = ((Appointment)_creationContext).CreateVariance(null, null) as AppointmentVariance;

			return result;
		}

		#endregion CreateInstance

		#region SetDataKeyProperty

		/// <summary>
		/// Called after instance creation when the ActivityID column exists and has data. 
		/// The class sets the DataKey member of the object.
		/// </summary>
		protected internal override void SetDataKeyProperty( object instance, object[] keyValue )
		{
			// Casts to the base Activity, so both variances and plain appointments get their key
			// set; anything else is skipped.
			Activity appointment = instance as Activity;
			if (appointment != null)
			{
				// Only the first key value is used; an empty array throws
				// IndexOutOfRangeException.
				appointment.DataKey = keyValue[0];
			}
		}

		#endregion SetDataKeyProperty

		#region DataKeyMember

		/// <summary>
		/// Gets or sets the Key column for this DataBinding object.
		/// </summary>
		[LocalizedCategory("LC_Data")] 
		[LocalizedDescription("LD_DataBinding_P_DataKeyMember")]
		[DefaultValue(DEFAULT_DATAKEY)]
		[NotifyParentProperty(true)]
		[WebScheduleDataBinding( typeof( WebDataObject ), "Key", typeof( int ) )]
		public override string DataKeyMember
		{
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
			// Ordinal comparison against "ActivityID"; any other casing is treated as changed.
			return ( String.Compare( this.DataKeyMember, DEFAULT_DATAKEY ) != 0 );
		}

		/// <summary>
		/// Internal method.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetDataKeyMember()
		{
			this.DataKeyMember = DEFAULT_DATAKEY;
		}
		
		#endregion  DataKeyMember

		#region ShouldSerialize
		
		/// <summary>
		/// Internal method.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ShouldSerialize( )
		{
			// Adds no members of its own; only the inherited appointment mappings decide
			// serialization.
			return ( base.ShouldSerialize() ); 
		}
		#endregion ShouldSerialize

		#region UnderlyingType

		/// <summary>
		/// Returns the underlying component type
		/// </summary>
		protected internal override System.Type UnderlyingType { get { return typeof( AppointmentVariance ); } }

		#endregion UnderlyingType
		#endregion Base Class Overrides
	}
}
