using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data 
{
	/// <summary>
	/// Base implementation of a generic constraint between two activities. 
	/// </summary>
	public abstract class BaseConstraint : IConstraint, INamedIndexerProvider, ICustomTypeDescriptor 
	{
		private BaseActivity _fromActivity;
		private bool _inModel;
		private BaseGanttModel _model;
		private BaseActivity _toActivity;

		#region Constructors

		/// <summary>
		/// Creates an instance of a constraint with the given activities.
		/// </summary>
		/// <param name="model">The model containing this constraint instance.</param>
		/// <param name="fromActivity">The source activity of the constraint.</param>
		/// <param name="toActivity">The destination activity of the constraint.</param>
		protected internal BaseConstraint( BaseGanttModel model, BaseActivity fromActivity, BaseActivity toActivity )
		{
			// A constraint must link two distinct activities that both belong to the given model;
			// any failure here throws before a field is assigned, so no half-built constraint
			// exists.
			if( model == null ) throw new ArgumentNullException( "model", "The model of a constraint cannot be null !" );
			if( fromActivity == null ) throw new ArgumentNullException( "fromActivity", "The source activity of the constraint cannot be null !" );
			if( toActivity == null ) throw new ArgumentNullException( "toActivity", "The destination activity of the constraint cannot be null !" );
			if( fromActivity == toActivity ) throw new ArgumentException( "The source and destination activities of the constraint are the same !" );
			if( fromActivity.GanttModel != model ) throw new ArgumentException( "The source activity of the constraint is not part of the model !", "fromActivity" );
			if( toActivity.GanttModel != model ) throw new ArgumentException( "The destination activity of the constraint is not part of the model !", "toActivity" );

			_model = model;
			_fromActivity = fromActivity;
			_toActivity = toActivity;
		}

		#endregion Constructors

		#region Abstract Methods

		/// <summary>
		/// Gets the type of constraint between the source and destination activities.
		/// </summary>
		/// <returns>The type of constraint.</returns>
		protected abstract ConstraintType GetConstraintType();

		/// <summary>
		/// Gets the value of a custom (user defined) constraint property.
		/// </summary>
		/// <param name="name">The name of the custom property.</param>
		/// <returns>The property value.</returns>
		protected abstract object GetCustomProperty( string name );

		/// <summary>
		/// Gets an info about the constraint used for debugging purpose.
		/// </summary>
		/// <returns>The display string containing the constraint information.</returns>
		protected abstract string GetInfo();

		/// <summary>
		/// Sets the type of constraint between the source and destination activities.
		/// </summary>
		/// <param name="type">The new constraint type between the source and destination activities.</param>
		protected abstract void SetConstraintType( ConstraintType type );

		/// <summary>
		/// Sets the value of a custom (user defined) constraint property.
		/// </summary>
		/// <param name="name">The name of the custom property.</param>
		/// <param name="value">The value of the property.</param>
		protected abstract void SetCustomProperty( string name, object value );

		/// <summary>
		/// Sets the info of the constraint used for debugging purpose.
		/// </summary>
		/// <param name="info">The display string containing the constraint information.</param>
		protected abstract void SetInfo( string info );

		#endregion Abstract Methods

		#region Events Related Methods

		/// <summary>
		/// Raises the <see cref="IGanttModel.ConstraintsChanged"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnConstraintChanged( ConstraintsChangeEventArgs e )
		{
			// Only constraints attached to a model announce changes; a detached constraint changes
			// silently, since IsInModel is false until SetInModel(true) is called.
			if( IsInModel ) _model.OnConstraintsChanged( e );
		}

		/// <summary>
		/// Raises the <see cref="IGanttModel.ConstraintsChanging"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnConstraintChanging( ConstraintsChangeEventArgs e )
		{
			// When not in the model, nothing can cancel the change, so the setter always applies
			// it.
			if( IsInModel ) _model.OnConstraintsChanging( e );
		}

		#endregion Events Related Methods

		#region Internal Methods

		/// <summary>
		/// Set by the owning model when the constraint is attached or detached; the constructor
		/// leaves it false.
		/// </summary>
		internal void SetInModel( bool value )
		{
			_inModel = value;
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
			// The property list comes from the model, so custom constraint properties defined
			// there show up as descriptors next to the declared ones.
			return ((IPropertyDescriptorProvider) _model).GetProperties( typeof( IConstraint ), GetType(), attrs );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			// Every descriptor reads from this constraint itself, not from a wrapped object.
			return this;
		}

		#endregion ICustomTypeDescriptor

		#region Public Methods

		public override string ToString () 
		{
			// Example: "A -> B (FinishToStart)" when the type prints as FinishToStart.
			return _fromActivity.ToString() + " -> " + _toActivity.ToString() + " (" + GetConstraintType().ToString() + ")";
		}

		#endregion Public Methods

		#region Public Properties

		/// <summary>
		/// Gets the source activity of the constraint.
		/// </summary>
		/// <value>The source activity of the constraint.</value>
		public IActivity FromActivity 
		{ 
			get
			{ 
				return _fromActivity; 
			} 
		}

		/// <summary>
		/// Gets the model containing this constraint instance.
		/// </summary>
		/// <value>The model containing this constraint instance.</value>
		[GanttProperty( false )]
		public IGanttModel GanttModel 
		{ 
			get
			{ 
				return _model; 
			} 
		}

		/// <summary>
		/// Gets or sets an info about the constraint used for debugging purpose.
		/// </summary>
		/// <value>The display string containing the constraint information.</value>
		[DefaultValue( "" )]
		public virtual string Info
		{
			get 
			{ 
				return GetInfo(); 
			}

			set
			{
				string currentvalue = GetInfo();
				// Setting the same string raises no events; null and empty count as different
				// values here.
				if( currentvalue != value ) 
				{
					ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( this, "Info", value, currentvalue );
					OnConstraintChanging( args );
					if( args.Cancel == false ) 
					{
						// The value written is args.Value, not the original argument, so a
						// Changing handler can replace it.
						SetInfo( (string) args.Value );
						OnConstraintChanged( args );
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the constraint instance is assigned to a gantt model.
		/// </summary>
		/// <value> true if the constraint instance is assigned to a gantt model; otherwise, false.</value>
		[GanttProperty( false )]
		public bool IsInModel 
		{ 
			get
			{ 
				return _inModel; 
			} 
		}

		/// <summary>
		/// Gets or sets the value of a custom (user defined) constraint property.
		/// </summary>
		/// <value> The object stored as a custom property by it's name.</value>
		public object this[string name]
		{
			get
			{
				// Only names registered on the model are allowed; an unknown name throws even if
				// the backing store could hold it.
				if( _model.CustomConstraintProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );
				return GetCustomProperty( name );
			}
			set
			{
				if( _model.CustomConstraintProperties[ name ] == null ) throw new MissingMemberException( GetType().Name, name );

				object currentValue = GetCustomProperty( name );
				// A reference check first skips the common same-instance case; Equals then catches
				// equal boxed values, so reassigning an equal value raises no events.
				if( currentValue != value ) 
				{
					// The null checks keep Equals from being called on null; a change from or to
					// null always counts as a change.
					if( ( currentValue == null ) || ( value == null ) || ( currentValue.Equals( value ) == false ) )
					{
						ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( this, name, value, currentValue );
						OnConstraintChanging( args );
						if( args.Cancel == false ) 
						{
							// As with Info, a Changing handler may swap args.Value before it is
							// stored.
							SetCustomProperty( name, args.Value );
							OnConstraintChanged( args );
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the destination activity of the constraint.
		/// </summary>
		/// <value>The destination activity of the constraint.</value>
		public IActivity ToActivity 
		{	
			get
			{ 
				return _toActivity; 
			} 
		}
		
		/// <summary>
		/// Gets or sets the type of constraint between the source and destination activities.
		/// </summary>
		/// <value>The type of constraint.</value>
		public virtual ConstraintType Type 
		{ 
			get
			{ 
				return GetConstraintType(); 
			}
			set 
			{
				ConstraintType currentvalue = GetConstraintType();
				if( currentvalue != value ) 
				{
					ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( this, "Type", value, currentvalue );
					OnConstraintChanging( args ); 
					if( args.Cancel == false ) 
					{
						// The cast assumes any handler that replaced args.Value left a
						// ConstraintType in it.
						SetConstraintType( (ConstraintType) args.Value );
						OnConstraintChanged( args );
					}
				}
			}
		}

		#endregion Public Properties
	}
}
