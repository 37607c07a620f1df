/*
 * Carries the details of a change to reservations or resources to event handlers: the action, the
 * items involved and, for property changes, the property name with its new and old value. Each
 * constructor fills only the fields its kind of change needs and leaves the rest at null, zero or
 * false. Cancel, Synthetic and Value are the only writable members, so a handler can change them
 * after construction.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data {
	public class ReservationsChangeEventArgs: EventArgs {
		// Fields
		private ReservationsAction _action = ReservationsAction.Reset;
		private bool _cancel;
		private object _oldValue = null;
		private string _property = null;
		private IReservation[] _reservations = null;
		private bool _synthetic;
		private object _value = null;

		// Constructors
		public ReservationsChangeEventArgs() : base () {}
		public ReservationsChangeEventArgs(
			IReservation reservation, ReservationsAction action
			) : base () {
			// A single reservation is wrapped in a one-element array, so Reservations and
			// Reservation read the same storage whether one item or many changed.
			_reservations = new IReservation[] { reservation };
			_action = action;
			_property = null;
			_value = null;
		}
		public ReservationsChangeEventArgs(
			IReservation[] reservations, ReservationsAction action
			) : base () {
			// The array reference is stored as passed, not copied, and may be null or empty, which
			// Reservation handles.
			_reservations = reservations;
			_action = action;
			_property = null;
			_value = null;
		}
		public ReservationsChangeEventArgs(
			IReservation reservation, string propertyName,
			object value, object oldValue
			) : base () {
			_reservations = new IReservation[] { reservation };
			_action = ReservationsAction.PropertyChange;
			_property = propertyName;
			_value = value;
			_oldValue = oldValue;
		}

		// Properties
		public ReservationsAction Action {
			get { return _action; }
		}
		public bool Cancel {
			get { return _cancel; }
			set { _cancel = value; }
		}
		public object OldValue {
			get { return _oldValue; }
		}
		public string Property {
			get { return _property; }
		}
		public IReservation Reservation {
			// Returns the first element, or null when the array is null or empty, as after the
			// parameterless constructor.
			get { return _reservations == null || 
					_reservations.Length == 0 ? 
					null : _reservations[0]; }
		}
		public IReservation[] Reservations {
			get { return _reservations; }
		}
		public bool Synthetic {
			get { return _synthetic; }
			set { _synthetic = value; }
		}
		public object Value {
			get { return _value; }
			set { _value = value; }
		}
	}

	public class ResourcesChangeEventArgs : EventArgs {
		// Fields
		private ResourcesAction _action;
		private bool _cancel;
		private IResource[] _children = null;
		private int _index;
		private int _oldIndex;
		private object _oldValue = null;
		private string _property = null;
		private IResource _resource = null;
		private bool _synthetic;
		private object _value = null;

		// Constructors
		public ResourcesChangeEventArgs() : this((IResource)null) {
		}
		/// <summary>
		/// The parameterless constructor and this one both chain to the action constructor with
		/// Reset, so a bare instance is a reset with a null resource.
		/// </summary>
		public ResourcesChangeEventArgs(
			IResource resource) : this(ResourcesAction.Reset, resource) {
		}
		public ResourcesChangeEventArgs(
			ResourcesAction action, IResource resource) : base () {
			_action = action;
			_resource = resource;
		}
		public ResourcesChangeEventArgs(
			IResource resource, string propertyName, object value,
			object oldValue) : base () {
			_action = ResourcesAction.PropertyChange;
			_resource = resource;
			_children = null;
			_property = propertyName;
			_value = value;
			_oldValue = oldValue;
		}
		public ResourcesChangeEventArgs(
			ResourcesAction action, IResource resource,
			int index, IResource[] children) : base () {
			_action = action;
			_resource = resource;
			_index = index;
			_children = children;
		}
		public ResourcesChangeEventArgs(
			IResource resource, IResource oldParent, int oldIndex, 
			IResource newParent, int index) : base () {
			_action = ResourcesAction.Move;
			_resource = resource;
			_index = index;
			_oldIndex = oldIndex;
			// For a move, _children holds the old parent at index 0 and the new parent at index 1
			// rather than child resources, and OldParent and NewParent read those slots.
			_children = new IResource[] { oldParent, newParent };
		}

		// Properties
		public ResourcesAction Action {
			get { return _action; }
		}
		public bool Cancel {
			get { return _cancel; }
			set { _cancel = value; }
		}
		public IResource[] Children {
			get { return _children; }
		}
		/// <summary>
		/// Stays 0 unless the children or move constructor set it.
		/// </summary>
		public int Index {
			get { return _index; }
		}
		public IResource NewParent {
			// Reads _children[1] directly, so it only makes sense after the move constructor: with
			// null children, as after a property change, it throws NullReferenceException, and
			// with a one-element array IndexOutOfRangeException.
			get { return _children[1]; }
		}
		public int OldIndex {
			get { return _oldIndex; }
		}
		public IResource OldParent {
			get { return _children[0]; }
		}
		public object OldValue {
			get { return _oldValue; }
		}
		public string Property {
			get { return _property; }
		}
		public IResource Resource {
			get { return _resource; }
		}
		public bool Synthetic {
			get { return _synthetic; }
			set { _synthetic = value; }
		}
		public object Value {
			get { return _value; }
			set { _value = value; }
		}
	}
}
