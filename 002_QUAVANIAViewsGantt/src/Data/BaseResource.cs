/*
 * Holds the Gantt resource logic shared by every storage backend, while subclasses store the raw
 * values through the abstract Get/Set pairs. Each setter raises Changing through BeginChange,
 * where a handler may cancel or replace the value. The setter then stores the result and raises
 * Changed, and events reach the model only while IsInModel is true. The resource also keeps a
 * child resource collection and a read-only list of its bookings, which GetReservations filters by
 * time.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Base implementation of a Gantt resource. Subclasses store the values; this class raises the
	/// Changing/Changed events through the model and keeps the child and booking lists.
	/// </summary>
	public abstract class BaseResource : IResource, INamedIndexerProvider, ICustomTypeDescriptor
	{
		/// <summary>
		/// The child collection is created with this resource as its owner.
		/// </summary>
		private BaseResourceCollection _childResources;
		/// <summary>
		/// While false, change events are not forwarded to the model.
		/// </summary>
		private bool _inModel;
		private BaseGanttModel _model;
		/// <summary>
		/// Only the internal SetParent assigns the parent, so it cannot be changed through the
		/// public API.
		/// </summary>
		private BaseResource _parent;
		private BaseReadOnlyReservationCollection _reservations;

		#region Constructors

		/// <summary>
		/// The model is required because the child collection, the property descriptors and the
		/// event forwarding all depend on it.
		/// </summary>
		protected internal BaseResource( BaseGanttModel model )
		{
			if( model == null ) throw new ArgumentNullException( "model", "The model of a resource cannot be null !" );
			_model = model;
			_childResources = new BaseResourceCollection( model, this );
			// Resources create their booking list with false, whereas activities pass true.
			_reservations = new BaseReadOnlyReservationCollection( false );
		}

		#endregion Constructors

		#region Abstract Methods

		protected abstract object GetCustomProperty( string name );
		protected abstract string GetID();
		protected abstract string GetInfo();
		protected abstract float GetMaxUnits();
		protected abstract string GetName();
		protected abstract void SetCustomProperty( string name, object value );
		protected abstract void SetID( string id );
		protected abstract void SetInfo( string info );
		protected abstract void SetMaxUnits( float maxUnits );
		protected abstract void SetName( string name );

		#endregion Abstract Methods

		#region Events Related Methods

		protected virtual void OnResourceChanged( ResourcesChangeEventArgs e )
		{
			// Forwarding is skipped for resources that are not attached to the model.
			if( IsInModel ) _model.OnResourcesChanged( e );
		}

		protected virtual void OnResourceChanging( ResourcesChangeEventArgs e )
		{
			if( IsInModel ) _model.OnResourcesChanging( e );
		}

		#endregion Events Related Methods

		#region Internal Methods

		internal void SetInModel( bool value )
		{
			_inModel = value;
		}

		/// <summary>
		/// Setting null makes this a top-level resource.
		/// </summary>
		internal void SetParent( BaseResource parent )
		{
			_parent = parent;
		}

		/// <summary>
		/// Raises Changing for a property; returns null when a handler cancelled the change.
		/// </summary>
		private ResourcesChangeEventArgs BeginChange( string name, object value, object currentValue )
		{
			ResourcesChangeEventArgs args = new ResourcesChangeEventArgs( this, name, value, currentValue );
			OnResourceChanging( args );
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
			return ((IPropertyDescriptorProvider) _model).GetProperties( typeof( IResource ), GetType(), attrs );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}

		#endregion ICustomTypeDescriptor

		#region Public Methods

		/// <summary>
		/// Returns the bookings of this resource whose activity overlaps the given interval.
		/// </summary>
		public ICollection GetReservations( DateTimeInterval interval )
		{
			// The method returns a new list, so callers can change it without affecting the
			// bookings.
			ArrayList list = new ArrayList();
			foreach( IReservation reservation in _reservations )
			{
				IActivity activity = reservation.Activity;
				// The overlap test is strict, so an activity that only touches an edge is
				// excluded. For example, an activity from 8:00 to 10:00 does not match an interval
				// from 10:00 to 12:00, but one ending at 10:01 does.
				if( activity.StartTime < interval.End && activity.EndTime > interval.Start )
					list.Add( reservation );
			}
			return list;
		}

		public override string ToString()
		{
			string name = GetName();
			// An empty or null name falls back to the ID.
			return ( name != null && name.Length != 0 ) ? name : GetID();
		}

		#endregion Public Methods

		#region Public Properties

		[Browsable( false )]
		[GanttProperty( false )]
		public IResourceCollection ChildResources
		{
			get { return _childResources; }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public IGanttModel GanttModel
		{
			get { return _model; }
		}

		public string ID
		{
			get { return GetID(); }
			set
			{
				string currentValue = GetID();
				// Strings are compared by value, so assigning an equal ID raises no events.
				if( currentValue != value )
				{
					ResourcesChangeEventArgs args = BeginChange( "ID", value, currentValue );
					if( args != null )
					{
						SetID( (string) args.Value );
						OnResourceChanged( args );
					}
				}
			}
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
					ResourcesChangeEventArgs args = BeginChange( "Info", value, currentValue );
					if( args != null )
					{
						SetInfo( (string) args.Value );
						OnResourceChanged( args );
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
				// Only names registered in the model's CustomResourceProperties are accepted; any
				// other name throws MissingMemberException.
				if( _model.CustomResourceProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				return GetCustomProperty( name );
			}
			set
			{
				if( _model.CustomResourceProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				object currentValue = GetCustomProperty( name );
				// The reference check first avoids calling Equals on null; both null, or equal
				// values, raise no events.
				if( currentValue != value && ( currentValue == null || value == null || !currentValue.Equals( value ) ) )
				{
					ResourcesChangeEventArgs args = BeginChange( name, value, currentValue );
					if( args != null )
					{
						// The stored value is the one a Changing handler may have replaced, not
						// necessarily the one passed in.
						SetCustomProperty( name, args.Value );
						OnResourceChanged( args );
					}
				}
			}
		}

		[DefaultValue( 1f )]
		public float MaxUnits
		{
			get { return GetMaxUnits(); }
			set
			{
				float currentValue = GetMaxUnits();
				// Exact float comparison; there is no range check, so any value a handler accepts
				// is stored.
				if( currentValue != value )
				{
					ResourcesChangeEventArgs args = BeginChange( "MaxUnits", value, currentValue );
					if( args != null )
					{
						SetMaxUnits( (float) args.Value );
						OnResourceChanged( args );
					}
				}
			}
		}

		[DefaultValue( "" )]
		public virtual string Name
		{
			get { return GetName(); }
			set
			{
				string currentValue = GetName();
				if( currentValue != value )
				{
					ResourcesChangeEventArgs args = BeginChange( "Name", value, currentValue );
					if( args != null )
					{
						// The cast requires a replacement value from a handler to be a string or
						// null.
						SetName( (string) args.Value );
						OnResourceChanged( args );
					}
				}
			}
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public IResource Parent
		{
			get { return _parent; }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public ICollection Reservations
		{
			get { return _reservations; }
		}

		#endregion Public Properties
	}
}
