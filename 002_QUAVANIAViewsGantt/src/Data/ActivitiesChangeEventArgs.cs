using System;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Event data for the IActivities.ActivitiesChange event
    /// that is raised when the collection of activities has changed.
    /// </summary>
    /// <seealso cref="IActivities"/>
    public class ActivitiesChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Which fields are filled depends on the constructor used, and any field a constructor
        /// leaves unset keeps its default value.
        /// </summary>
        private ActivitiesAction _action;
        private IActivity _activity;
        private IActivity[] _children;
        private int _index;
        private int _oldIndex;
        private string _property;
        private object _oldValue;
        private object _value;
        private bool _cancel;
        private bool _synthetic;
        private bool _timeEvent;

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance
        /// that is interpreted as a reset of the collection.
        /// </summary>
        public ActivitiesChangeEventArgs()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance with the specified activity
        /// and sets Action to ActivitiesAction.Reset.
        /// </summary>
        /// <param name="activity">
        /// The concerned activity.
        /// </param>
        public ActivitiesChangeEventArgs(IActivity activity)
            : this(ActivitiesAction.Reset, activity)
        {
        }

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance with the specified action and activity.
        /// </summary>
        /// <param name="action">
        /// A ActivitiesAction describing how the event occurs.
        /// </param>
        /// <param name="activity">
        /// The concerned activity.
        /// </param>
        public ActivitiesChangeEventArgs(ActivitiesAction action, IActivity activity)
        {
            // Index and OldIndex keep their default of 0 with this constructor, so they cannot
            // tell a first position from an unset one.
            _action = action;
            _activity = activity;
        }

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance with the specified action, activity,
        /// index and children activities.
        /// </summary>
        /// <param name="action">
        /// A ActivitiesAction describing how the event occurs.
        /// </param>
        /// <param name="activity">
        /// The concerned activity.
        /// </param>
        /// <param name="index">
        /// The index concerned by the action.
        /// </param>
        /// <param name="children">
        /// The children activities concerned by the action.
        /// </param>
        public ActivitiesChangeEventArgs(ActivitiesAction action, IActivity activity, int index, IActivity[] children)
        {
            _action = action;
            _activity = activity;
            _index = index;
            // The children array is stored as given, so later changes by the caller show through
            // the Children property.
            _children = children;
        }

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance
        /// of PropertyChange action with the specified activity, name of property, new value
        /// and old value.
        /// </summary>
        /// <param name="activity">
        /// The concerned activity.
        /// </param>
        /// <param name="propertyName">
        /// Name of the changed property.
        /// </param>
        /// <param name="value">
        /// The new value of the <paramref name="propertyName"/> property.
        /// </param>
        /// <param name="oldValue">
        /// The old value of the <paramref name="propertyName"/> property.
        /// </param>
        public ActivitiesChangeEventArgs(IActivity activity, string propertyName, object value, object oldValue)
        {
            _action = ActivitiesAction.PropertyChange;
            _activity = activity;
            _children = null;
            _property = propertyName;
            _value = value;
            _oldValue = oldValue;

            // Only these four property names set TimeEvent, and the comparison is ordinal and
            // case-sensitive.
            if (_property == "StartTime" || _property == "EndTime" || _property == "TimeInterval" || _property == "Duration")
            {
                _timeEvent = true;
            }
        }

        /// <summary>
        /// Creates a new ActivitiesChangeEventArgs instance
        /// of Move action with the specified activity, old parent, old index,
        /// new parent and new index.
        /// </summary>
        /// <param name="activity">
        /// The activity concerned by the move action.
        /// </param>
        /// <param name="oldParent">
        /// The old parent activity.
        /// </param>
        /// <param name="oldIndex">
        /// The old index.
        /// </param>
        /// <param name="newParent">
        /// The new parent activity.
        /// </param>
        /// <param name="index">
        /// The new index.
        /// </param>
        public ActivitiesChangeEventArgs(IActivity activity, IActivity oldParent, int oldIndex, IActivity newParent, int index)
        {
            // For a move both parents are packed into the children array, old parent first and new
            // parent second, and OldParent and NewParent depend on that order.
            _action = ActivitiesAction.Move;
            _activity = activity;
            _index = index;
            _oldIndex = oldIndex;
            _children = new IActivity[] {oldParent, newParent};
        }

        /// <summary>
        /// Gets the performed action.
        /// </summary>
        /// <value>
        /// One of the ActivitiesAction values.
        /// </value>
        public ActivitiesAction Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets the concerned activity.
        /// </summary>
        /// <value>
        /// An IActivity value.
        /// </value>
        public IActivity Activity
        {
            get
            {
                return _activity;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event should be canceled.
        /// </summary>
        /// <value>
        /// true if the event should be canceled; otherwise false.
        /// </value>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            // Handlers set Cancel to ask the raiser to abandon the change; this class only carries
            // the flag.
            set
            {
                _cancel = value;
            }
        }

        /// <summary>
        /// Gets the children activities of the parent activity concerned by the event.
        /// </summary>
        /// <value>
        /// An array of IActivity values.
        /// </value>
        public IActivity[] Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// An integer representing the index of the activity concerned by the event.
        /// </value>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Gets the new parent activity in a Move event.
        /// </summary>
        /// <value>
        /// The new parent activity after a Move event.
        /// </value>
        public IActivity NewParent
        {
            // This reads the second slot of the children array, so it only works for Move events:
            // it throws when Children is null or has fewer than two entries, and returns an
            // unrelated activity for other actions.
            get
            {
                return _children[1];
            }
        }

        /// <summary>
        /// Gets the old index.
        /// </summary>
        /// <value>
        /// An integer representing the old index of the activity concerned by the event.
        /// </value>
        public int OldIndex
        {
            get
            {
                return _oldIndex;
            }
        }

        /// <summary>
        /// Gets the old parent activity in a Move event.
        /// </summary>
        /// <value>
        /// The old parent activity before a Move event.
        /// </value>
        public IActivity OldParent
        {
            // Like NewParent, this reads the packed children array and is meaningful only for Move
            // events.
            get
            {
                return _children[0];
            }
        }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        /// <value>
        /// The old value.
        /// </value>
        public object OldValue
        {
            get
            {
                return _oldValue;
            }
        }

        /// <summary>
        /// Gets the name of the changed property.
        /// </summary>
        /// <value>
        /// The name of the changed property.
        /// </value>
        public string Property
        {
            get
            {
                return _property;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event has been
        /// explicitly triggered by the user or implicitly as a result of another event.
        /// </summary>
        /// <value>
        /// true if the change is the result of another change; otherwise false.
        /// </value>
        public bool Synthetic
        {
            get
            {
                return _synthetic;
            }
            // Set by the raiser when this change was caused by another change, so handlers can
            // tell it from a direct user edit.
            set
            {
                _synthetic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event is a time event.
        /// </summary>
        /// <value>
        /// true if property is "StartTime", "EndTime", "TimeInterval" or "Duration";
        /// otherwise false.
        /// </value>
        public bool TimeEvent
        {
            get
            {
                return _timeEvent;
            }
            // It can be set afterwards, overriding the value the property-change constructor
            // derived from the property name.
            set
            {
                _timeEvent = value;
            }
        }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>
        /// The new value.
        /// </value>
        public object Value
        {
            get
            {
                return _value;
            }
            // The new value can be replaced by a handler before the raiser applies the change.
            set
            {
                _value = value;
            }
        }
    }
}
