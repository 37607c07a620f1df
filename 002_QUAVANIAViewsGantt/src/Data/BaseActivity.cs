/*
 * Holds the Gantt activity logic shared by every storage backend, while subclasses only read and
 * write raw values through the abstract Get/Set pairs. Each public setter raises Changing through
 * BeginChange, lets a handler cancel or replace the value, stores the value, then raises Changed.
 * Events reach the model only while IsInModel is true. A summary activity, meaning one that has
 * children and allows summaries, derives its interval and progress from its children in
 * UpdateSummary, and each recomputation climbs to the parent so the whole ancestor chain stays
 * consistent.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Base implementation of a Gantt activity. Subclasses store the values; this class raises the
	/// Changing/Changed events through the model, keeps the child, link and booking lists and
	/// computes summary activities from their children.
	/// </summary>
	public abstract class BaseActivity : IActivity, INamedIndexerProvider, ICustomTypeDescriptor
	{
		/// <summary>
		/// Adjusting is stored here rather than in the subclass, so it is never persisted through
		/// the abstract setters.
		/// </summary>
		private bool _adjusting;
		private BaseActivityCollection _childActivities;
		private BaseReadOnlyConstraintCollection _fromConstraints;
		/// <summary>
		/// While false, change events stay local and are not forwarded to the model.
		/// </summary>
		private bool _inModel;
		private BaseGanttModel _model;
		private BaseActivity _parent;
		private BaseReadOnlyReservationCollection _reservations;
		private BaseReadOnlyConstraintCollection _toConstraints;

		#region Constructors

		/// <summary>
		/// The model is required because the child collection and the property descriptors both
		/// depend on it.
		/// </summary>
		protected internal BaseActivity( BaseGanttModel model )
		{
			if( model == null ) throw new ArgumentNullException( "model", "The model of an activity cannot be null !" );
			_model = model;
			_childActivities = new BaseActivityCollection( model, this );
			_fromConstraints = new BaseReadOnlyConstraintCollection();
			_toConstraints = new BaseReadOnlyConstraintCollection();
			// Activities create their booking list with true and resources create theirs with
			// false.
			_reservations = new BaseReadOnlyReservationCollection( true );
		}

		#endregion Constructors

		#region Abstract Methods

		protected abstract bool GetAllowSummary();
		protected abstract object GetCustomProperty( string name );
		protected abstract string GetID();
		protected abstract string GetInfo();
		protected abstract bool GetMilestone();
		protected abstract string GetName();
		protected abstract string GetStatus();
		protected abstract DateTimeInterval GetTimeInterval();
		protected abstract float GetWorkComplete();
		protected abstract void SetAllowSummary( bool allowSummary );
		protected abstract void SetCustomProperty( string name, object value );
		protected abstract void SetID( string id );
		protected abstract void SetInfo( string info );
		protected abstract void SetMilestone( bool milestone );
		protected abstract void SetName( string name );
		protected abstract void SetStatus( string status );
		protected abstract void SetTimeInterval( DateTimeInterval interval );
		protected abstract void SetWorkComplete( float workComplete );

		#endregion Abstract Methods

		#region Events Related Methods

		/// <summary>
		/// The model hears about the change before the parent recomputes, so any synthetic parent
		/// events arrive after the child's own event.
		/// </summary>
		protected virtual void OnActivityChanged( ActivitiesChangeEventArgs e )
		{
			if( IsInModel ) _model.OnActivitiesChanged( e );
			// A summary follows the times and progress of its children.
			if( _parent != null && ( e.TimeEvent || e.Property == "WorkComplete" ) ) _parent.UpdateSummary();
		}

		protected virtual void OnActivityChanging( ActivitiesChangeEventArgs e )
		{
			if( IsInModel ) _model.OnActivitiesChanging( e );
		}

		/// <summary>
		/// Called when children are added, removed or moved: a summary recomputes its values.
		/// </summary>
		internal void OnActivityCollectionChanged()
		{
			UpdateSummary();
		}

		#endregion Events Related Methods

		#region Internal Methods

		/// <summary>
		/// Switches model event forwarding on or off for this activity.
		/// </summary>
		internal void SetInModel( bool value )
		{
			_inModel = value;
		}

		internal void SetParent( BaseActivity parent )
		{
			_parent = parent;
		}

		/// <summary>
		/// Sets the computed interval and progress of a summary activity from its children, raising
		/// synthetic change events, then lets the parent follow.
		/// </summary>
		private void UpdateSummary()
		{
			// Activities without children, or with summaries disabled, keep their stored values
			// untouched.
			if( !IsSummary || !AutoComputeSummary ) return;

			// These starting values are always replaced, because IsSummary guarantees at least one
			// child.
			DateTime start = DateTime.MaxValue;
			DateTime end = DateTime.MinValue;
			double work = 0, done = 0;
			foreach( IActivity child in _childActivities )
			{
				if( child.StartTime < start ) start = child.StartTime;
				if( child.EndTime > end ) end = child.EndTime;
				// Progress is weighted by child duration in minutes. For example, a 60-minute
				// child at 0.5 and a 180-minute child at 1.0 give (30 + 180) / 240 = 0.875.
				double duration = ( child.EndTime - child.StartTime ).TotalMinutes;
				work += duration;
				done += duration * child.WorkComplete;
			}
			DateTimeInterval interval = new DateTimeInterval( start, end );
			if( !interval.Equals( GetTimeInterval() ) )
			{
				// The arguments capture the old interval before it is overwritten. No Changing
				// event is raised, so this derived change cannot be cancelled.
				ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( this, "TimeInterval", interval, GetTimeInterval() );
				args.Synthetic = true;
				SetTimeInterval( interval );
				if( IsInModel ) _model.OnActivitiesChanged( args );
			}
			// If every child has zero duration, progress falls back to 0 instead of dividing by
			// zero.
			float workComplete = work > 0 ? (float) ( done / work ) : 0f;
			if( workComplete != GetWorkComplete() )
			{
				ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( this, "WorkComplete", workComplete, GetWorkComplete() );
				args.Synthetic = true;
				SetWorkComplete( workComplete );
				if( IsInModel ) _model.OnActivitiesChanged( args );
			}
			// The parent is updated explicitly because this method calls the model directly and
			// bypasses OnActivityChanged.
			if( _parent != null ) _parent.UpdateSummary();
		}

		/// <summary>
		/// Raises Changing for a property; returns null when a handler cancelled the change. A
		/// handler may replace the value in the returned arguments.
		/// </summary>
		private ActivitiesChangeEventArgs BeginChange( string name, object value, object currentValue )
		{
			// The value a handler leaves in args.Value is the one the caller stores, so setters
			// must read it back from args.
			ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( this, name, value, currentValue );
			OnActivityChanging( args );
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
			// Property descriptors come from the model, so custom properties registered there
			// appear in property grids next to the built-in ones.
			return ((IPropertyDescriptorProvider) _model).GetProperties( typeof( IActivity ), GetType(), attrs );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}

		#endregion ICustomTypeDescriptor

		#region Public Methods

		public override string ToString()
		{
			// An empty or null name falls back to the ID.
			string name = GetName();
			return ( name != null && name.Length != 0 ) ? name : GetID();
		}

		#endregion Public Methods

		#region Public Properties

		/// <summary>
		/// Gets or sets whether the activity is being changed interactively; true opens a group of
		/// changes (an undo macro), false closes it.
		/// </summary>
		[Browsable( false )]
		[GanttProperty( false )]
		[DefaultValue( false )]
		public bool Adjusting
		{
			get { return _adjusting; }
			set
			{
				// A repeated value raises no events, so an undo group is never opened twice.
				if( _adjusting != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "Adjusting", value, _adjusting );
					if( args != null )
					{
						_adjusting = (bool) args.Value;
						OnActivityChanged( args );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the activity becomes a summary when it has children.
		/// </summary>
		[DefaultValue( true )]
		public bool AllowSummary
		{
			get { return GetAllowSummary(); }
			set
			{
				bool currentValue = GetAllowSummary();
				if( currentValue != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "AllowSummary", value, currentValue );
					if( args != null )
					{
						SetAllowSummary( (bool) args.Value );
						OnActivityChanged( args );
						// Turning summaries on recomputes the values from the children at once.
						UpdateSummary();
					}
				}
			}
		}

		/// <summary>
		/// Gets true when summaries compute their dates and progress from their children.
		/// </summary>
		protected virtual bool AutoComputeSummary
		{
			get { return true; }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public IActivityCollection ChildActivities
		{
			get { return _childActivities; }
		}

		public virtual TimeSpan Duration
		{
			get { return TimeInterval.Duration; }
			// Changing the duration keeps the start and moves the end.
			set { TimeInterval = new DateTimeInterval( StartTime, StartTime + value ); }
		}

		public virtual DateTime EndTime
		{
			get { return TimeInterval.End; }
			// Changing the end keeps the start, so the duration changes.
			set { TimeInterval = new DateTimeInterval( StartTime, value ); }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public ICollection FromConstraints
		{
			get { return _fromConstraints; }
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
				if( currentValue != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "ID", value, currentValue );
					if( args != null )
					{
						SetID( (string) args.Value );
						OnActivityChanged( args );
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
					ActivitiesChangeEventArgs args = BeginChange( "Info", value, currentValue );
					if( args != null )
					{
						SetInfo( (string) args.Value );
						OnActivityChanged( args );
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

		[Browsable( false )]
		public bool IsSummary
		{
			// Only true when children exist and AllowSummary is set, so an empty parent behaves
			// like a leaf.
			get { return _childActivities.Count != 0 && GetAllowSummary(); }
		}

		public object this[ string name ]
		{
			get
			{
				// Only names registered in the model's CustomActivityProperties are accepted; any
				// other name throws MissingMemberException.
				if( _model.CustomActivityProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				return GetCustomProperty( name );
			}
			set
			{
				if( _model.CustomActivityProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				object currentValue = GetCustomProperty( name );
				// The reference check avoids calling Equals on null; two nulls, or equal values,
				// raise no events.
				if( currentValue != value && ( currentValue == null || value == null || !currentValue.Equals( value ) ) )
				{
					ActivitiesChangeEventArgs args = BeginChange( name, value, currentValue );
					if( args != null )
					{
						SetCustomProperty( name, args.Value );
						OnActivityChanged( args );
					}
				}
			}
		}

		[DefaultValue( false )]
		public bool Milestone
		{
			get { return GetMilestone(); }
			set
			{
				bool currentValue = GetMilestone();
				if( currentValue != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "Milestone", value, currentValue );
					if( args != null )
					{
						SetMilestone( (bool) args.Value );
						OnActivityChanged( args );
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
					ActivitiesChangeEventArgs args = BeginChange( "Name", value, currentValue );
					if( args != null )
					{
						SetName( (string) args.Value );
						OnActivityChanged( args );
					}
				}
			}
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public IActivity Parent
		{
			get { return _parent; }
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public ICollection Reservations
		{
			get { return _reservations; }
		}

		public virtual DateTime StartTime
		{
			get { return TimeInterval.Start; }
			// Changing the start keeps the duration. For example, 9:00–11:00 moved to 10:00
			// becomes 10:00–12:00.
			set { TimeInterval = new DateTimeInterval( value, value + Duration ); }
		}

		[DefaultValue( "" )]
		public string Status
		{
			get { return GetStatus(); }
			set
			{
				string currentValue = GetStatus();
				if( currentValue != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "Status", value, currentValue );
					if( args != null )
					{
						SetStatus( (string) args.Value );
						OnActivityChanged( args );
					}
				}
			}
		}

		// Start, end and duration all follow it: the table repaints the whole row.
		[Browsable( false )]
		[RefreshProperties( RefreshProperties.Repaint )]
		public virtual DateTimeInterval TimeInterval
		{
			get { return GetTimeInterval(); }
			set
			{
				DateTimeInterval currentValue = GetTimeInterval();
				// Value equality of intervals decides whether anything changed.
				if( !currentValue.Equals( value ) )
				{
					ActivitiesChangeEventArgs args = BeginChange( "TimeInterval", value, currentValue );
					if( args != null )
					{
						SetTimeInterval( (DateTimeInterval) args.Value );
						OnActivityChanged( args );
					}
				}
			}
		}

		[Browsable( false )]
		[GanttProperty( false )]
		public ICollection ToConstraints
		{
			get { return _toConstraints; }
		}

		public virtual float WorkComplete
		{
			get { return GetWorkComplete(); }
			set
			{
				float currentValue = GetWorkComplete();
				// Exact float comparison, so even a tiny difference counts as a change.
				if( currentValue != value )
				{
					ActivitiesChangeEventArgs args = BeginChange( "WorkComplete", value, currentValue );
					if( args != null )
					{
						SetWorkComplete( (float) args.Value );
						OnActivityChanged( args );
					}
				}
			}
		}

		#endregion Public Properties
	}
}
