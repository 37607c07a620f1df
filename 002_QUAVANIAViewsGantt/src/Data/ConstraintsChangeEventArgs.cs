using System;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Event data for the IConstraints.ConstraintsChange event
    /// that is raised when the collection of constraints has changed.
    /// </summary>
    /// <seealso cref="IConstraints"/>
    public class ConstraintsChangeEventArgs : EventArgs
    {
        private ConstraintsAction _action;
        private IConstraint[] _constraints;
        private string _property;
        private object _oldValue;
        private object _value;
        private bool _cancel;
        private bool _synthetic;

        /// <summary>
        /// Creates a new ConstraintsChangeEventArgs instance
        /// with at least Action set to ConstraintsAction.Reset.
        /// </summary>
        public ConstraintsChangeEventArgs()
        {
            // With this constructor Constraints stays null and Constraint returns null.
            _action = ConstraintsAction.Reset;
        }

        /// <summary>
        /// Creates a new ConstraintsChangeEventArgs instance
        /// with the specified IConstraint and ConstraintsAction.
        /// </summary>
        /// <param name="constraint">
        /// The concerned constraint.
        /// </param>
        /// <param name="action">
        /// The action concerning the event.
        /// </param>
        public ConstraintsChangeEventArgs(IConstraint constraint, ConstraintsAction action)
        {
            // Even a single constraint is wrapped in a one-element array, so Constraints is never
            // null for this constructor.
            _constraints = new IConstraint[] {constraint};
            _action = action;
            _property = null;
            _value = null;
        }

        /// <summary>
        /// Creates a new ConstraintsChangeEventArgs instance
        /// with the specified IConstraint array and ConstraintsAction.
        /// </summary>
        /// <param name="constraints">
        /// An array of the concerned constraints.
        /// </param>
        /// <param name="action">
        /// The action concerning the event.
        /// </param>
        public ConstraintsChangeEventArgs(IConstraint[] constraints, ConstraintsAction action)
        {
            // The caller's array is kept as is and may be null or empty, and the Constraint
            // property checks for both.
            _constraints = constraints;
            _action = action;
            _property = null;
            _value = null;
        }

        /// <summary>
        /// Creates a new ConstraintsChangeEventArgs instance of a PropertyChange action
        /// with the specified constraint, name of property, new value and old value.
        /// </summary>
        /// <param name="constraint">
        /// The concerned constraint.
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
        public ConstraintsChangeEventArgs(IConstraint constraint, string propertyName, object value, object oldValue)
        {
            _constraints = new IConstraint[] {constraint};
            _action = ConstraintsAction.PropertyChange;
            _property = propertyName;
            _value = value;
            _oldValue = oldValue;
        }

        /// <summary>
        /// Gets the performed action.
        /// </summary>
        /// <value>
        /// One of the ConstraintsAction values.
        /// </value>
        public ConstraintsAction Action
        {
            get
            {
                return _action;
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
            set
            {
                _cancel = value;
            }
        }

        /// <summary>
        /// Gets the concerned constraint.
        /// </summary>
        /// <value>
        /// An IConstraint value.
        /// </value>
        public IConstraint Constraint
        {
            get
            {
                // The first element stands for the whole event; null is returned instead of
                // throwing when there are no constraints.
                if (_constraints != null && _constraints.Length != 0)
                {
                    return _constraints[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the concerned constraints.
        /// </summary>
        /// <value>
        /// An array of IConstraint values.
        /// </value>
        public IConstraint[] Constraints
        {
            get
            {
                return _constraints;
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
            set
            {
                _synthetic = value;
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
            // A handler may replace the new value before the raiser applies it.
            set
            {
                _value = value;
            }
        }
    }
}
