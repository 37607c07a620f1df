/*
 * Holds the logic of a reservation, the booking of a resource by an activity, shared by every
 * storage backend, while subclasses only store the raw values. Each setter raises Changing through
 * BeginChange, where a handler may cancel or replace the value. The setter then stores the result
 * and raises Changed, and events reach the model only while IsInModel is true. The activity is
 * fixed at construction, and only the resource can be reassigned later.
 */
using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Base implementation of a reservation (a booking of a resource by an activity). Subclasses
	/// store the values; this class raises the Changing/Changed events through the model.
	/// </summary>
	public abstract class BaseReservation : IReservation, INamedIndexerProvider, ICustomTypeDescriptor
	{
		private BaseActivity _activity;
		private bool _inModel;
		private BaseGanttModel _model;
		private BaseResource _resource;

		#region Constructors

		/// <summary>
		/// The activity must belong to the same model. The resource may be null for an unassigned
		/// booking, but when given it must also belong to that model.
		/// </summary>
		protected internal BaseReservation( BaseGanttModel model, BaseActivity activity, BaseResource resource )
		{
			if( model == null ) throw new ArgumentNullException( "model", "The model of a reservation cannot be null !" );
			if( activity == null ) throw new ArgumentNullException( "activity", "The activity of the reservation cannot be null !" );
			if( activity.GanttModel != model ) throw new ArgumentException( "The activity of the reservation is not part of the model !", "activity" );
			if( resource != null && resource.GanttModel != model ) throw new ArgumentException( "The resource of the reservation is not part of the model !", "resource" );

			_model = model;
			_activity = activity;
			_resource = resource;
		}

		#endregion Constructors

		#region Abstract Methods

		protected abstract object GetCustomProperty( string name );
		protected abstract string GetInfo();
		protected abstract float GetUnits();
		protected abstract void SetCustomProperty( string name, object value );
		protected abstract void SetInfo( string info );
		protected abstract void SetUnits( float units );

		#endregion Abstract Methods

		#region Events Related Methods

		protected virtual void OnReservationChanged( ReservationsChangeEventArgs e )
		{
			// Changes are forwarded only while the reservation is attached to the model.
			if( IsInModel ) _model.OnReservationsChanged( e );
		}

		protected virtual void OnReservationChanging( ReservationsChangeEventArgs e )
		{
			if( IsInModel ) _model.OnReservationsChanging( e );
		}

		#endregion Events Related Methods

		#region Internal Methods

		internal void SetInModel( bool value )
		{
			_inModel = value;
		}

		/// <summary>
		/// Returns null when a handler set Cancel, and the calling setter then leaves the value
		/// unchanged.
		/// </summary>
		private ReservationsChangeEventArgs BeginChange( string name, object value, object currentValue )
		{
			ReservationsChangeEventArgs args = new ReservationsChangeEventArgs( this, name, value, currentValue );
			OnReservationChanging( args );
			return args.Cancel ? null : args;
		}

		#endregion Internal Methods

		#region ICustomTypeDescriptor

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes( this, true );
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName( this, true );
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty( this, true );
		}

		object ICustomTypeDescriptor.GetEditor( Type type )
		{
			return TypeDescriptor.GetEditor( this, type, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents( Attribute[] attrs )
		{
			return TypeDescriptor.GetEvents( this, attrs, true );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return ((ICustomTypeDescriptor) this).GetProperties( null );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( Attribute[] attrs )
		{
			// Descriptors come from the model, so custom reservation properties appear in property
			// grids.
			return ((IPropertyDescriptorProvider) _model).GetProperties( typeof( IReservation ), GetType(), attrs );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}

		#endregion ICustomTypeDescriptor

		#region Public Methods

		public override string ToString()
		{
			// An unassigned reservation shows the activity name followed by an empty target.
			return _activity.ToString() + " -> " + ( _resource != null ? _resource.ToString() : "" );
		}

		#endregion Public Methods

		#region Public Properties

		public IActivity Activity
		{
			get { return _activity; }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public IGanttModel GanttModel
		{
			get { return _model; }
		}

		[DefaultValue( "" )]
		public virtual string Info
		{
			get { return GetInfo(); }
			set
			{
				string currentValue = GetInfo();
				if( currentValue != value )
				{
					ReservationsChangeEventArgs args = BeginChange( "Info", value, currentValue );
					if( args != null )
					{
						SetInfo( (string) args.Value );
						OnReservationChanged( args );
					}
				}
			}
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public bool IsInModel
		{
			get { return _inModel; }
		}

		public object this[ string name ]
		{
			get
			{
				// Only names registered in the model's CustomReservationProperties are accepted;
				// any other name throws MissingMemberException.
				if( _model.CustomReservationProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				return GetCustomProperty( name );
			}
			set
			{
				if( _model.CustomReservationProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				object currentValue = GetCustomProperty( name );
				// Null-aware comparison: both null, or Equals returning true, counts as no change.
				if( currentValue != value && ( currentValue == null || value == null || !currentValue.Equals( value ) ) )
				{
					ReservationsChangeEventArgs args = BeginChange( name, value, currentValue );
					if( args != null )
					{
						SetCustomProperty( name, args.Value );
						OnReservationChanged( args );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the booked resource. The model moves the booking between the two
		/// resources' lists when the change goes through.
		/// </summary>
		public IResource Resource
		{
			get { return _resource; }
			set
			{
				// Reference comparison, so assigning the same resource raises no events.
				if( _resource != value )
				{
					ReservationsChangeEventArgs args = BeginChange( "Resource", value, _resource );
					if( args != null )
					{
						// The cast means a handler's replacement value must be a BaseResource or
						// null, otherwise an InvalidCastException is thrown after the Changing
						// event.
						_resource = (BaseResource) args.Value;
						OnReservationChanged( args );
					}
				}
			}
		}

		[DefaultValue( 1f )]
		public float Units
		{
			get { return GetUnits(); }
			set
			{
				float currentValue = GetUnits();
				// Exact float comparison decides whether the units changed.
				if( currentValue != value )
				{
					ReservationsChangeEventArgs args = BeginChange( "Units", value, currentValue );
					if( args != null )
					{
						SetUnits( (float) args.Value );
						OnReservationChanged( args );
					}
				}
			}
		}

		#endregion Public Properties
	}
}
