using System;
using System.Collections;
using QUAVANIA.Views.Internal.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
	// Written after BaseConstraintCollection: the model-wide list of reservations.
	/// <summary>
	/// This is a collection of reservation objects. 
	/// </summary>
	/// <remarks> 
	/// The reservation collection is part of a gantt model.
	/// </remarks>
	public class BaseReservationCollection : IReservationCollection, ICollection, IEnumerable
	{
		private BaseGanttModel _model;
		/// <summary>
		/// Maps each reservation to its list node so lookups and removals avoid scanning the list;
		/// both structures must always change together.
		/// </summary>
		private Hashtable _cells = new Hashtable();
		/// <summary>
		/// The list keeps insertion order for enumeration and CopyTo.
		/// </summary>
		private QUAVANIA.Views.Internal.Collections.LinkedList _list = new QUAVANIA.Views.Internal.Collections.LinkedList();

		#region Constructors

		/// <summary>
		/// Creates an empty reservation collection assigned to the given gantt model.
		/// </summary>
		/// <param name="model">The gantt model containing the reservation collection.</param>
		protected internal BaseReservationCollection( BaseGanttModel model )
		{
			_model = model;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Adds the provided reservation to the collection.
		/// </summary>
		/// <param name="reservation">The reservation instance to be added.</param>
		public void Add( IReservation reservation )
		{
			// Routed through AddRange so a single add raises the same events as a batch.
			AddRange( new IReservation[] { reservation } );
		}

		/// <summary>
		/// Adds the provided reservations to the collection.
		/// The reservations added are all assigned to the gantt model of the collection.
		/// </summary>
		/// <param name="reservations">The reservations to be added.</param>
		public void AddRange( IReservation[] reservations )
		{
			// An empty batch raises no events.
			if( reservations.Length == 0 ) return;

			// One Changing and one Changed event cover the whole batch; a cancel drops every item,
			// never a subset.
			ReservationsChangeEventArgs args = new ReservationsChangeEventArgs( reservations, ReservationsAction.Add );
			OnReservationCollectionChanging( args );
			if( args.Cancel == false ) 
			{		
				for( int i = 0; i < reservations.Length; i++ ) 
				{
					IReservation reservation = reservations[ i ];
					// Items are not checked for duplicates: adding a reservation twice appends a
					// second node and the table then points only to the newer one. Null entries
					// are not rejected here either.
					LinkedListNode cell = _list.Append( reservation );
					_cells[ reservation ] = cell;
				}
				OnReservationCollectionChanged( args );
			}
		}

		/// <summary>
		/// Removes all reservations from the collection.
		/// </summary>
		public void Clear()
		{
			if( Count == 0 ) return;

			// A snapshot is taken before clearing so the events can still name the removed
			// reservations.
			IReservation[] reservations = new IReservation[ Count ];
			CopyTo( reservations, 0 );
			ReservationsChangeEventArgs args = new ReservationsChangeEventArgs( reservations, ReservationsAction.Remove );
			OnReservationCollectionChanging( args );
			if( args.Cancel == false ) 
			{		
				_list.Clear();
				_cells.Clear();
				OnReservationCollectionChanged( args );
			}
		}

		/// <summary>
		/// Returns if the current collection contains the given reservation.
		/// </summary>
		/// <param name="reservation">The reservation to search for.</param>
		/// <returns> true if the collection contains the given reservation; otherwise, false. </returns>
		public bool Contains( IReservation reservation )
		{
			return _cells.Contains( reservation );			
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
		/// Raises the <see cref="IGanttModel.ReservationsChanged"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ReservationsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnReservationCollectionChanged( ReservationsChangeEventArgs e ) 
		{
			_model.OnReservationsChanged( e ); 
		}

		/// <summary>
		/// Raises the <see cref="IGanttModel.ReservationsChanging"/> event.
		/// </summary>
		/// <param name="e"> A <see cref="ReservationsChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnReservationCollectionChanging( ReservationsChangeEventArgs e ) 
		{
			_model.OnReservationsChanging( e );
		}

		#endregion Event Handling

		#region Removing Methods

		/// <summary>
		/// Removes the provided reservation from the collection.
		/// </summary>
		/// <param name="reservation">The reservation to be removed.</param>
		public void Remove( IReservation reservation )
		{
			RemoveReservations( new IReservation[] { reservation }, true );
		}

		/// <summary>
		/// Removes the provided reservations from the collection.
		/// </summary>
		/// <param name="reservations">The reservations to be removed.</param>
		/// <param name="notifyBefore">if set to <c>true</c>, the changing event is raised before the removal.</param>
		internal void RemoveReservations( IReservation[] reservations, bool notifyBefore )
		{
			// An empty batch raises no events.
			if( reservations.Length == 0 ) return;

			ReservationsChangeEventArgs args = new ReservationsChangeEventArgs( reservations, ReservationsAction.Remove );
			// With notifyBefore false no listener can cancel, so the removal always happens.
			if( notifyBefore ) 
			{
				OnReservationCollectionChanging( args );
				if( args.Cancel ) return;
			}

			for( int i = 0; i < reservations.Length; i++ ) 
			{
				IReservation reservation = reservations[ i ];
				LinkedListNode cell = _cells[ reservation ] as LinkedListNode;
				// Reservations not in the collection are skipped, yet they still appear in the
				// event arguments and Changed is still raised.
				if( cell != null ) 
				{
					// The node is unlinked from the list before its table entry is dropped,
					// keeping both structures in step.
					_list.RemoveCell( cell );
					_cells.Remove( reservation );
				}
			}
			OnReservationCollectionChanged( args );
		}

		/// <summary>
		/// Removes the provided reservations from the collection.
		/// </summary>
		/// <param name="reservations">The reservations to be removed.</param>
		public void RemoveRange( IReservation[] reservations )
		{
			RemoveReservations( reservations, true );
		}

		#endregion Removing Methods

		#region Public Properties

		/// <summary>
		/// Gets the number of reservations in the collection.
		/// </summary>
		/// <value>The number of reservations in the collection.</value>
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
