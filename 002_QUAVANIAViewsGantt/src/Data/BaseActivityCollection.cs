using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// The ordered list of the top-level activities of a model or of the children of one activity.
	/// Changes are announced through the model while the owner is part of it (or for the top
	/// level), so the model can check, register and report them.
	/// </summary>
	public class BaseActivityCollection : IActivityCollection, ICollection, IEnumerable
	{
		private ArrayList _list = new ArrayList();
		private BaseGanttModel _model;
		private BaseActivity _owner;

		#region Constructors

		protected internal BaseActivityCollection( BaseGanttModel model ) : this( model, null )
		{
		}

		protected internal BaseActivityCollection( BaseGanttModel model, BaseActivity owner )
		{
			_model = model;
			_owner = owner;
		}

		#endregion Constructors

		#region Public Methods

		public int Add( IActivity activity )
		{
			int index = _list.Count;
			InsertRange( index, new IActivity[] { activity } );
			return _list.IndexOf( activity );
		}

		public void AddRange( IActivity[] activities )
		{
			InsertRange( _list.Count, activities );
		}

		public void Clear()
		{
			RemoveRange( 0, _list.Count );
		}

		public bool Contains( IActivity activity )
		{
			return _list.Contains( activity );
		}

		public void CopyTo( Array array, int index )
		{
			_list.CopyTo( array, index );
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public int IndexOf( IActivity activity )
		{
			return _list.IndexOf( activity );
		}

		public void Insert( int index, IActivity activity )
		{
			InsertRange( index, new IActivity[] { activity } );
		}

		public void InsertRange( int index, IActivity[] activities )
		{
			if( activities.Length == 0 ) return;
			if( index < 0 || index > _list.Count ) throw new ArgumentOutOfRangeException( "index" );
			foreach( IActivity item in activities )
			{
				if( item == null ) throw new ArgumentNullException( "activities" );
				if( item.GanttModel != _model ) throw new ArgumentException( "The activity was created by another model !" );
				if( item.Parent != null || _list.Contains( item ) ) throw new InvalidOperationException( "The activity already belongs to a collection !" );
			}

			ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( ActivitiesAction.Add, _owner, index, activities );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.InsertRange( index, activities );
			foreach( BaseActivity item in activities )
				item.SetParent( _owner );
			OnCollectionChanged( args );
		}

		/// <summary>
		/// Moves an item inside this list; the model reports it as a move to the same parent.
		/// </summary>
		public void Move( int oldIndex, int newIndex )
		{
			if( oldIndex == newIndex ) return;
			IActivity activity = (IActivity) _list[ oldIndex ];
			ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( activity, _owner, oldIndex, _owner, newIndex );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.RemoveAt( oldIndex );
			_list.Insert( newIndex, activity );
			OnCollectionChanged( args );
		}

		public void Remove( IActivity activity )
		{
			int index = _list.IndexOf( activity );
			if( index != -1 ) RemoveRange( index, 1 );
		}

		public void RemoveRange( int index, int count )
		{
			if( count == 0 ) return;
			IActivity[] activities = new IActivity[ count ];
			_list.CopyTo( index, activities, 0, count );

			ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs( ActivitiesAction.Delete, _owner, index, activities );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.RemoveRange( index, count );
			foreach( BaseActivity item in activities )
				item.SetParent( null );
			OnCollectionChanged( args );
		}

		#endregion Public Methods

		#region Event Handling

		/// <summary>
		/// A subtree that is not yet in the model changes silently; it is checked and registered
		/// when its root is added.
		/// </summary>
		private bool NotifiesModel
		{
			get { return _owner == null || _owner.IsInModel; }
		}

		protected virtual void OnCollectionChanged( ActivitiesChangeEventArgs e )
		{
			if( NotifiesModel ) _model.OnActivitiesChanged( e );
			if( _owner != null ) _owner.OnActivityCollectionChanged();
		}

		protected virtual void OnCollectionChanging( ActivitiesChangeEventArgs e )
		{
			if( NotifiesModel ) _model.OnActivitiesChanging( e );
		}

		#endregion Event Handling

		#region Public Properties

		public IActivity Activity
		{
			get { return _owner; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public IGanttModel GanttModel
		{
			get { return _model; }
		}

		/// <summary>
		/// The list itself, edited directly by the model when it moves an item to another parent.
		/// </summary>
		internal ArrayList InnerList
		{
			get { return _list; }
		}

		public bool IsSynchronized
		{
			get { return _list.IsSynchronized; }
		}

		public IActivity this[ int index ]
		{
			get { return (IActivity) _list[ index ]; }
		}

		public object SyncRoot
		{
			get { return _list.SyncRoot; }
		}

		#endregion Public Properties
	}
}
