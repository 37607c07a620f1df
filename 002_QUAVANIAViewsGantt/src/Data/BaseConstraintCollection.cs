using System;
using System.Collections;
using QUAVANIA.Views.Internal.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// This is a collection of constraint objects. 
	/// </summary>
	/// <remarks> 
	/// The constraint collection is part of a gantt model.
	/// </remarks>
	public class BaseConstraintCollection : IConstraintCollection, ICollection, IEnumerable
	{
		private BaseGanttModel _model;
		/// <summary>
		/// Maps each constraint to its list node so lookups and removals avoid scanning the list;
		/// both structures must always change together.
		/// </summary>
		private Hashtable _cells = new Hashtable();
		/// <summary>
		/// The list keeps insertion order for enumeration and CopyTo.
		/// </summary>
		private QUAVANIA.Views.Internal.Collections.LinkedList _list = new QUAVANIA.Views.Internal.Collections.LinkedList();

		#region Constructors

		/// <summary>
		/// Creates an empty constraint collection assigned to the given gantt model.
		/// </summary>
		/// <param name="model">The gantt model containing the constraint collection.</param>
		protected internal BaseConstraintCollection( BaseGanttModel model )
		{
			_model = model;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Adds the provided constraint to the collection.
		/// </summary>
		/// <param name="constraint">The constraint instance to be added.</param>
		public void Add( IConstraint constraint )
		{
			// Routed through AddRange so a single add raises the same events as a batch.
			AddRange( new IConstraint[] { constraint } );
		}

		/// <summary>
		/// Adds the provided constraints to the collection.
		/// The constraints added are all assigned to the gantt model of the collection.
		/// </summary>
		/// <param name="constraints">The constraints to be added.</param>
		public void AddRange( IConstraint[] constraints )
		{
			// An empty batch raises no events.
			if( constraints.Length == 0 ) return;

			// One Changing and one Changed event cover the whole batch; a cancel drops every item,
			// never a subset.
			ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( constraints, ConstraintsAction.Add );
			OnConstraintCollectionChanging( args );
			if( args.Cancel == false ) 
			{		
				for( int i = 0; i < constraints.Length; i++ ) 
				{
					IConstraint constraint = constraints[ i ];
					// Items are not checked for duplicates: adding a constraint twice appends a
					// second node and the table then points only to the newer one. Null entries
					// are not rejected here either.
					LinkedListNode cell = _list.Append( constraint );
					_cells[ constraint ] = cell;
				}
				OnConstraintCollectionChanged( args );
			}
		}

		/// <summary>
		/// Removes all constraints from the collection.
		/// </summary>
		public void Clear()
		{
			if( Count == 0 ) return;

			// A snapshot is taken before clearing so the events can still name the removed
			// constraints.
			IConstraint[] constraints = new IConstraint[ Count ];
			CopyTo( constraints, 0 );
			ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( constraints, ConstraintsAction.Remove );
			OnConstraintCollectionChanging( args );
			if( args.Cancel == false ) 
			{		
				_list.Clear();
				_cells.Clear();
				OnConstraintCollectionChanged( args );
			}
		}

		/// <summary>
		/// Returns if the current collection contains the given constraint.
		/// </summary>
		/// <param name="constraint">The constraint to search for.</param>
		/// <returns> true if the collection contains the given constraint; otherwise, false. </returns>
		public bool Contains( IConstraint constraint )
		{
			return _cells.Contains( constraint );			
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array,
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from collection. 
		/// The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo( Array array, int index ) 
		{
			_list.CopyTo( array, index );
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <remarks>
		/// You can use the for each or foreach statement of the C# and Visual Basic .NET programing language
		/// rather than calling the GetEnumerator method directly.
		/// </remarks>
		/// <returns>An IEnumerator for iteration through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion Public Methods

		#region Event Handling

		/// <summary>
		/// Raises the <see cref="IGanttModel.ConstraintsChanged"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnConstraintCollectionChanged( ConstraintsChangeEventArgs e ) 
		{
			_model.OnConstraintsChanged( e ); 
		}

		/// <summary>
		/// Raises the <see cref="IGanttModel.ConstraintsChanging"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnConstraintCollectionChanging( ConstraintsChangeEventArgs e ) 
		{
			_model.OnConstraintsChanging( e );
		}

		#endregion Event Handling

		#region Removing Methods

		/// <summary>
		/// Removes the provided constraint from the collection.
		/// </summary>
		/// <param name="constraint">The constraint to be removed.</param>
		public void Remove( IConstraint constraint )
		{
			RemoveConstraints( new IConstraint[] { constraint }, true );
		}

		/// <summary>
		/// Removes the provided constraints from the collection.
		/// </summary>
		/// <param name="constraints">The constraints to be removed.</param>
		/// <param name="notifyBefore">if set to <c>true</c>, the changing event is raised before the removal.</param>
		internal void RemoveConstraints( IConstraint[] constraints, bool notifyBefore )
		{
			// An empty batch raises no events.
			if( constraints.Length == 0 ) return;

			ConstraintsChangeEventArgs args = new ConstraintsChangeEventArgs( constraints, ConstraintsAction.Remove );
			// With notifyBefore false no listener can cancel, so the removal always happens.
			if( notifyBefore ) 
			{
				OnConstraintCollectionChanging( args );
				if( args.Cancel ) return;
			}

			for( int i = 0; i < constraints.Length; i++ ) 
			{
				IConstraint constraint = constraints[ i ];
				LinkedListNode cell = _cells[ constraint ] as LinkedListNode;
				// Constraints not in the collection are skipped, yet they still appear in the
				// event arguments and Changed is still raised.
				if( cell != null ) 
				{
					// The node is unlinked from the list before its table entry is dropped,
					// keeping both structures in step.
					_list.RemoveCell( cell );
					_cells.Remove( constraint );
				}
			}
			OnConstraintCollectionChanged( args );
		}

		/// <summary>
		/// Removes the provided constraints from the collection.
		/// </summary>
		/// <param name="constraints">The constraints to be removed.</param>
		public void RemoveRange( IConstraint[] constraints )
		{
			RemoveConstraints( constraints, true );
		}

		#endregion Removing Methods

		#region Public Properties

		/// <summary>
		/// Gets the number of constraints in the collection.
		/// </summary>
		/// <value>The number of constraints in the collection.</value>
		public int Count 
		{ 
			get
			{ 
				return _list.Count; 
			} 
		}

		/// <summary>
		/// Gets the gantt model containing the current collection.
		/// </summary>
		/// <value> The gantt model containing the current collection.</value>
		public IGanttModel GanttModel 
		{ 
			get
			{ 
				return _model; 
			} 
		}

		/// <summary>
		/// Returns if access to the collection is synchronized (thread-safe).
		/// </summary>
		/// <value>true if access to the underlying list is synchronized; otherwise, false.</value>
		public bool IsSynchronized 
		{ 
			get
			{ 
				return _list.IsSynchronized; 
			} 
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		/// <value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot 
		{ 
			get
			{ 
				return _list.SyncRoot; 
			} 
		}

		#endregion Public Properties
	}
}
