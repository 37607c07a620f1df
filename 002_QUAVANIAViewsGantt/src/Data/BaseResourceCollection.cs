using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// The ordered list of the top-level resources of a model or of the children of one resource.
	/// Changes are announced through the model while the owner is part of it (or for the top
	/// level), so the model can check, register and report them.
	/// </summary>
	public class BaseResourceCollection : IResourceCollection, ICollection, IEnumerable
	{
		private ArrayList _list = new ArrayList();
		private BaseGanttModel _model;
		private BaseResource _owner;

		#region Constructors

		protected internal BaseResourceCollection( BaseGanttModel model ) : this( model, null )
		{
		}

		protected internal BaseResourceCollection( BaseGanttModel model, BaseResource owner )
		{
			_model = model;
			_owner = owner;
		}

		#endregion Constructors

		#region Public Methods

		public int Add( IResource resource )
		{
			int index = _list.Count;
			InsertRange( index, new IResource[] { resource } );
			return _list.IndexOf( resource );
		}

		public void AddRange( IResource[] resources )
		{
			InsertRange( _list.Count, resources );
		}

		public void Clear()
		{
			RemoveRange( 0, _list.Count );
		}

		public bool Contains( IResource resource )
		{
			return _list.Contains( resource );
		}

		public void CopyTo( Array array, int index )
		{
			_list.CopyTo( array, index );
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public int IndexOf( IResource resource )
		{
			return _list.IndexOf( resource );
		}

		public void Insert( int index, IResource resource )
		{
			InsertRange( index, new IResource[] { resource } );
		}

		public void InsertRange( int index, IResource[] resources )
		{
			if( resources.Length == 0 ) return;
			if( index < 0 || index > _list.Count ) throw new ArgumentOutOfRangeException( "index" );
			foreach( IResource item in resources )
			{
				if( item == null ) throw new ArgumentNullException( "resources" );
				if( item.GanttModel != _model ) throw new ArgumentException( "The resource was created by another model !" );
				if( item.Parent != null || _list.Contains( item ) ) throw new InvalidOperationException( "The resource already belongs to a collection !" );
			}

			ResourcesChangeEventArgs args = new ResourcesChangeEventArgs( ResourcesAction.Add, _owner, index, resources );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.InsertRange( index, resources );
			foreach( BaseResource item in resources )
				item.SetParent( _owner );
			OnCollectionChanged( args );
		}

		/// <summary>
		/// Moves an item inside this list; the model reports it as a move to the same parent.
		/// </summary>
		public void Move( int oldIndex, int newIndex )
		{
			if( oldIndex == newIndex ) return;
			IResource resource = (IResource) _list[ oldIndex ];
			ResourcesChangeEventArgs args = new ResourcesChangeEventArgs( resource, _owner, oldIndex, _owner, newIndex );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.RemoveAt( oldIndex );
			_list.Insert( newIndex, resource );
			OnCollectionChanged( args );
		}

		public void Remove( IResource resource )
		{
			int index = _list.IndexOf( resource );
			if( index != -1 ) RemoveRange( index, 1 );
		}

		public void RemoveRange( int index, int count )
		{
			if( count == 0 ) return;
			IResource[] resources = new IResource[ count ];
			_list.CopyTo( index, resources, 0, count );

			ResourcesChangeEventArgs args = new ResourcesChangeEventArgs( ResourcesAction.Delete, _owner, index, resources );
			OnCollectionChanging( args );
			if( args.Cancel ) return;

			_list.RemoveRange( index, count );
			foreach( BaseResource item in resources )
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

		protected virtual void OnCollectionChanged( ResourcesChangeEventArgs e )
		{
			if( NotifiesModel ) _model.OnResourcesChanged( e );
		}

		protected virtual void OnCollectionChanging( ResourcesChangeEventArgs e )
		{
			if( NotifiesModel ) _model.OnResourcesChanging( e );
		}

		#endregion Event Handling

		#region Public Properties

		public IResource Resource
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

		public IResource this[ int index ]
		{
			get { return (IResource) _list[ index ]; }
		}

		public object SyncRoot
		{
			get { return _list.SyncRoot; }
		}

		#endregion Public Properties
	}
}
