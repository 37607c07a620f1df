using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
    /// Provider of <see cref="PropertyDescriptor">property descriptors</see> for gantt models
    /// and their components.
	/// </summary>
	public sealed class GanttDescriptor
	{
		#region Singleton: Hide constructor

		/// <summary>
		/// Disables instantiating this class (singleton).
		/// </summary>
		private GanttDescriptor()
		{
		}

		#endregion
        #region Static interface

        /// <summary>
        /// Gets the base gantt type of the specified instance.
        /// </summary>
        /// <param name="instance">Instances of any supported gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <returns>Object's type supported as base: <b>IGanttModel</b>, <b>IActivity</b>, <b>IResource</b>, <b>IConstraint</b>,
        /// or <b>IReservation</b>.</returns>
        internal static Type GetBaseType(object instance)
        {
            // The order of these checks decides the result when an instance implements more than
            // one gantt interface: the model interface wins, then activity, resource, constraint
            // and reservation. Instances of none of them give null.
            if (instance is IGanttModel) return _GanttTypes[0];
            if (instance is IActivity) return _GanttTypes[1];
            if (instance is IResource) return _GanttTypes[2];
            if (instance is IConstraint) return _GanttTypes[3];
            if (instance is IReservation) return _GanttTypes[4];
			return null;
        }

        /// <summary>
        /// Gets the base gantt type of the specified type.
        /// </summary>
        /// <param name="type">Any supported gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <returns>Type supported as base: <b>IGanttModel</b>, <b>IActivity</b>, <b>IResource</b>, <b>IConstraint</b>,
        /// or <b>IReservation</b>.</returns>
        internal static Type GetBaseType(Type type)
        {
            // Walks _GanttTypes in array order, so a type implementing several gantt interfaces
            // maps to the first one listed. The type itself, and any interface or class deriving
            // from a base, both match; an unrelated type gives null.
            for (int i = 0; i < _GanttTypes.Length; i++)
                if (_GanttTypes[i].IsAssignableFrom(type))
                    return _GanttTypes[i];
            return null;
        }

        /// <summary>
        /// Gets the descriptors of the browsable properties for the given gantt model or gantt member (activity, resource, constraint,
        /// or reservation) instance. The returned descriptors are user configurable (if supported by the model), but they could
        /// be time consuming the first time each unique property is being used.
        /// </summary>
        /// <param name="instance">Instance of any supported gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <returns>Collection of descriptors of the browsable properties for the specified instance.</returns>
        public static PropertyDescriptorCollection GetBrowsableProperties(object instance)
        {
            // Members reach the model through their GanttModel property, so a member not yet added
            // to a model, or any unsupported object, has no provider here and falls back to plain
            // TypeDescriptor lookup filtered by the browsable attribute.
            IPropertyDescriptorProvider provider = GetGanttModel(instance) as IPropertyDescriptorProvider;
            if (provider == null) return TypeDescriptor.GetProperties(instance, _BrowsableAttribute);
            // The model provider is keyed by both the base interface and the concrete type, so
            // different member classes under one base can get their own descriptor sets.
            return provider.GetProperties(GetBaseType(instance), instance.GetType(), _BrowsableAttribute);
        }

        /// <summary>
        /// Gets the descriptors of the browsable properties for the specified parameters. The returned descriptors are user
        /// configurable (if supported by the model), but they could be time consuming the first time each unique
        /// property is being used.
        /// </summary>
        /// <param name="baseType">Base gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>, <see cref="IResource"/>,
        /// <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <param name="type">Gantt model specific type (must be <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>).</param>
        /// <param name="model">Gantt model which contains or will contain the member or model (if the model currently
        /// doesn't contain the member and the model supports user configurable descriptors, then the descriptors will
        /// be initialized based on the selected type of a new member and properties configuration will be delayed
        /// until the member is actually added to the model).</param>
        /// <returns>Collection of descriptors of the browsable properties for the specified parameters.</returns>
        public static PropertyDescriptorCollection GetBrowsableProperties(Type baseType, Type type, IGanttModel model)
        {
            // A null model, or one that does not implement the provider interface, uses the type's
            // own descriptors, which then reflect the class and not any per-model configuration.
            IPropertyDescriptorProvider provider = model as IPropertyDescriptorProvider;
            if (provider == null) return TypeDescriptor.GetProperties(type, _BrowsableAttribute);
            return provider.GetProperties(baseType, type, _BrowsableAttribute);
        }

        /// <summary>
        /// Gets the gantt model for the specified gantt instance.
        /// </summary>
        /// <param name="instance">Instance of any supported gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <returns>Gantt model for the specified gantt instance.</returns>
        internal static IGanttModel GetGanttModel(object instance)
        {
            // Checked before the member interfaces so a model that also implements a member
            // interface returns itself rather than its GanttModel property.
            if (instance is IGanttModel) return (IGanttModel)instance;
            IActivity activity = instance as IActivity;
            if (activity != null) return activity.GanttModel;
            IResource resource = instance as IResource;
            if (resource != null) return resource.GanttModel;
            IConstraint constraint = instance as IConstraint;
            if (constraint != null) return constraint.GanttModel;
            IReservation reservation = instance as IReservation;
            if (reservation != null) return reservation.GanttModel;
            // Anything outside the five gantt interfaces has no model; callers treat null as "use
            // standard type descriptors".
            return null;
        }

        /// <summary>
        /// Gets the descriptors of the serializable properties for the given gantt model or gantt member (activity, resource, constraint,
        /// or reservation) instance. The returned descriptors are user configurable (if supported by the model), but they could
        /// be time consuming the first time each unique property is being used.
        /// </summary>
        /// <param name="instance">Instance of any supported gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <returns>Collection of descriptors of the serializable properties for the specified instance.</returns>
        public static PropertyDescriptorCollection GetSerializableProperties(object instance)
        {
            // Same lookup as the browsable overload, but filtered by the serializable attribute,
            // so the saved set can differ from the displayed set.
            IPropertyDescriptorProvider provider = GetGanttModel(instance) as IPropertyDescriptorProvider;
            if (provider == null) return TypeDescriptor.GetProperties(instance, _SerializableAttribute);
            return provider.GetProperties(GetBaseType(instance), instance.GetType(), _SerializableAttribute);
        }

        /// <summary>
        /// Gets the descriptors of the serializable properties for the specified parameters. The returned descriptors are user
        /// configurable (if supported by the model), but they could be time consuming the first time each unique
        /// property is being used.
        /// </summary>
        /// <param name="baseType">Base gantt type: <see cref="IGanttModel"/>, <see cref="IActivity"/>, <see cref="IResource"/>,
        /// <see cref="IConstraint"/> or <see cref="IReservation"/>.</param>
        /// <param name="type">Gantt model specific type (must be <see cref="IGanttModel"/>, <see cref="IActivity"/>,
        /// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>).</param>
        /// <param name="model">Gantt model which contains or will contain the member or model (if the model currently
        /// doesn't contain the member and the model supports user configurable descriptors, then the descriptors will
        /// be initialized based on the selected type of a new member and properties configuration will be delayed
        /// until the member is actually added to the model).</param>
        /// <returns>Collection of descriptors of the serializable properties for the specified parameters.</returns>
        public static PropertyDescriptorCollection GetSerializableProperties(Type baseType, Type type, IGanttModel model)
        {
            // With no provider the result depends only on the type, so members of one class
            // serialize the same properties regardless of which model holds them.
            IPropertyDescriptorProvider provider = model as IPropertyDescriptorProvider;
            if (provider == null) return TypeDescriptor.GetProperties(type, _SerializableAttribute);
            return provider.GetProperties(baseType, type, _SerializableAttribute);
        }

        #endregion // Static interface
        #region Internal data

        // Browsable attributes.
        
        private static readonly Attribute[] _BrowsableAttribute = new Attribute[] {
            new GanttPropertyAttribute(true, false),
        };

        // Serializable attributes.
        
        private static readonly Attribute[] _SerializableAttribute = new Attribute[] {
            new GanttPropertyAttribute(false, true),
        };

        // Base gantt types.

        private static readonly Type[] _GanttTypes = new Type[] { typeof(IGanttModel), typeof(IActivity), typeof(IResource),
            typeof(IConstraint), typeof(IReservation) };

        #endregion // Internal data
	}
}
