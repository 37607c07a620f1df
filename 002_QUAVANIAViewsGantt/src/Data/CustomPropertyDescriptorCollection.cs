using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// A collection of custom property descriptors.
    /// </summary>
    [DesignerSerializer("QUAVANIA.Views.Gantt.Data.Design.CustomPropertyDescriptorCollectionSerializer", typeof(CodeDomSerializer))]
    [Serializable]
    public class CustomPropertyDescriptorCollection : ICollection, IEnumerable
    {
        /// <summary>
        /// Occurs when the collection changes
        /// </summary>
        public event EventHandler CollectionChanged;

        private Type _componentType;
        internal CustomPropertyDescriptorCollection(Type componentType) : base()
        {
            _componentType = componentType;
        }

        /// <summary>
        /// Keyed by property name, so names are unique. Enumeration and CopyTo follow Hashtable
        /// order, not insertion order.
        /// </summary>
        Hashtable _descriptors = new Hashtable();

        /// <summary>
        /// Add a property to the collection
        /// </summary>
        /// <param name="pd">property descriptor</param>
        public void Add(PropertyDescriptor pd)
        {
            // A duplicate name throws before the table changes, and no change event is raised.
            if (_descriptors.ContainsKey(pd.Name))
            {
                throw new ArgumentException("Property name already used", "pd");
            }
            _descriptors.Add(pd.Name, pd);
            OnCollectionChanged();
        }

        /// <summary>
        /// Add a property to the collection
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="type">property type</param>
        /// <param name="defaultValue">default value of the property</param>
        public void Add(string name, Type type, object defaultValue)
        {
            // Adds a writable property with no custom converter, editor or attributes.
            Add(name, type, defaultValue, false, null, null, null);
        }

        /// <summary>
        /// Add a property to the collection
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="type">property type</param>
        /// <param name="defaultValue">default value of the property</param>
        /// <param name="readOnly">whether the property is read only</param>
        /// <param name="converter">type converter for the property</param>
        /// <param name="editor">editor for the property</param>
        /// <param name="attrs">property attributes</param>
        public void Add(string name, Type type, object defaultValue, bool readOnly, TypeConverter converter, UITypeEditor editor, Attribute[] attrs)
        {
            PropertyDescriptor pd = BuildPropertyDescriptor(name, type, defaultValue, readOnly, converter, editor, attrs);
            Add(pd);
        }

        private PropertyDescriptor BuildPropertyDescriptor(string name, Type type, object defaultValue, bool readOnly, TypeConverter converter, UITypeEditor editor, Attribute[] attrs)
        {
            PropertyDescriptor pd = new CustomPropertyDescriptor(_componentType,
                name, type, defaultValue, readOnly, converter, editor, attrs);
            return pd;
        }

        /// <summary>
        /// Remove all properties from the collection
        /// </summary>
        public void Clear()
        {
            // The change event is raised only when something was actually removed, so clearing an
            // empty collection is silent.
            if (_descriptors.Count != 0)
            {
                _descriptors.Clear();
                OnCollectionChanged();
            }
        }

        /// <summary>
        /// Copy the collection of properties to an array
        /// </summary>
        /// <param name="array">the target array</param>
        /// <param name="index">the index to start copying at</param>
        public void CopyTo(Array array, int index)
        {
            _descriptors.Values.CopyTo(array, index);
        }

        /// <summary>
        /// The default comes from the custom descriptor when present. Otherwise it comes from a
        /// DefaultValueAttribute, or null when there is none. An unknown name throws.
        /// </summary>
        internal object GetDefaultValue(string name)
        {
            PropertyDescriptor pd = this[name];
            if (pd == null)
            {
                throw new ArgumentException("No property with that name", name);
            }
            if (pd is CustomPropertyDescriptor)
                return ((CustomPropertyDescriptor)pd).DefaultValue;
            DefaultValueAttribute dva = pd.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
            if (dva == null)
                return null;
            return dva.Value;
        }

        /// <summary>
        /// Get the enumerator for this collection
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _descriptors.Values.GetEnumerator();
        }

        /// <summary>
        /// Raises the CollectionChanged event
        /// </summary>
        protected void OnCollectionChanged()
        {
            if (CollectionChanged != null)
                CollectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Remove a property descriptor from the collection
        /// </summary>
        /// <param name="pd">property descriptor</param>
        public void Remove(PropertyDescriptor pd)
        {
            // Removal is by name, so any descriptor with the same name is removed, even if it is a
            // different instance.
            Remove(pd.Name);
        }

        /// <summary>
        /// Remove a named property from the collection
        /// </summary>
        /// <param name="name">property name</param>
        public void Remove(string name)
        {
            // An unknown name is ignored and raises no event.
            if (_descriptors.ContainsKey(name))
            {
                _descriptors.Remove(name);
                OnCollectionChanged();
            }
        }

        /// <summary>
        /// Get the type of component the properties belong to
        /// </summary>
        public Type ComponentType
        {
            get
            {
                return _componentType;
            }
        }

        /// <summary>
        /// Get the number of properties in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return _descriptors.Count;
            }
        }

        /// <summary>
        /// Is this collection synchronised
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return _descriptors.IsSynchronized;
            }
        }

        /// <summary>
        /// Get a property from its name
        /// </summary>
        public PropertyDescriptor this[string name]
        {
            // Returns null for an unknown name instead of throwing.
            get { return _descriptors[name] as PropertyDescriptor; }
        }

        /// <summary>
        /// Get the root of this collection
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return _descriptors.SyncRoot;
            }
        }
    }
}
