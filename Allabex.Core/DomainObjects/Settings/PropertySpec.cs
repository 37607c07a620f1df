/*
 * Lets a property grid edit a dynamic set of properties: PropertyBag implements
 * ICustomTypeDescriptor and reports one PropertySpecDescriptor per PropertySpec in Properties. A
 * descriptor stores no value itself. When it reads or writes, it raises the bag's GetValue or
 * SetValue event carrying the spec, so whoever handles those events supplies and receives the
 * actual values. Descriptors are rebuilt on every GetProperties call, so changes to Properties
 * show up on the next call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Описание свойства, показываемого в таблице свойств через PropertyBag.
    /// </summary>
    [Serializable]
    public class PropertySpec
    {
        public PropertySpec(string name, Type type, string category, string description, object defaultValue)
        {
            Name = name;
            // The type is kept as an assembly-qualified name string and is resolved again by
            // PropertySpecDescriptor.PropertyType. A null type throws here.
            TypeName = type.AssemblyQualifiedName;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }
        public string TypeName { get; set; }
        public string Category { get; private set; }
        public string Description { get; private set; }
        public object DefaultValue { get; set; }
        /// <summary>Конвертер типа (полное имя типа)</summary>
        public string ConverterTypeName { get; set; }
        /// <summary>Варианты значения (BIT, CASE, COMBO, MCASE)</summary>
        public object ExtValue { get; set; }
    }

    /// <summary>
    /// Значение свойства PropertyBag.
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; private set; }
        public object Value { get; set; }
    }

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    /// <summary>
    /// Объект со свойствами, заданными списком PropertySpec; значения свойств читаются и
    /// пишутся через события GetValue и SetValue.
    /// </summary>
    [Serializable]
    public class PropertyBag : ICustomTypeDescriptor
    {
        private readonly List<PropertySpec> m_properties = new List<PropertySpec>();

        public event PropertySpecEventHandler GetValue;

        public event PropertySpecEventHandler SetValue;

        public List<PropertySpec> Properties
        {
            get { return m_properties; }
        }

        internal object ReadValue(PropertySpec property)
        {
            // The event args start out holding the spec's default value. With no subscriber, or
            // with one that leaves Value alone, the default is what gets read.
            var e = new PropertySpecEventArgs(property, property.DefaultValue);
            if (GetValue != null)
            {
                GetValue(this, e);
            }
            return e.Value;
        }

        internal void WriteValue(PropertySpec property, object value)
        {
            // With no subscriber, the written value is dropped.
            if (SetValue != null)
            {
                SetValue(this, new PropertySpecEventArgs(property, value));
            }
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var descriptors = new List<PropertyDescriptor>();
            foreach (var property in m_properties)
            {
                var attributeList = new List<Attribute>();
                // Each optional text becomes an attribute only when it is set: the category groups
                // the row, the description is the help text, and the converter is given by type
                // name for TypeDescriptor to resolve.
                if (property.Category != null)
                {
                    attributeList.Add(new CategoryAttribute(property.Category));
                }
                if (property.Description != null)
                {
                    attributeList.Add(new DescriptionAttribute(property.Description));
                }
                if (property.ConverterTypeName != null)
                {
                    attributeList.Add(new TypeConverterAttribute(property.ConverterTypeName));
                }
                descriptors.Add(new PropertySpecDescriptor(property, this, attributeList.ToArray()));
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }

        /// <summary>
        /// These pass noCustomTypeDesc as true, so TypeDescriptor answers from the class itself
        /// instead of calling back into this ICustomTypeDescriptor and recursing.
        /// </summary>
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        /// <summary>
        /// The first spec serves as the default property; an empty bag has none.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty() { return m_properties.Count > 0 ? GetProperties()[0] : null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        /// <summary>
        /// The bag itself is the owner object handed to the descriptors as the component.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion

        /// <summary>
        /// Bridges one PropertySpec to the descriptor model. It ignores the component argument and
        /// always reads and writes through the bag it was built with.
        /// </summary>
        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertySpec m_property;
            private readonly PropertyBag m_bag;

            public PropertySpecDescriptor(PropertySpec property, PropertyBag bag, Attribute[] attributes)
                : base(property.Name, attributes)
            {
                m_property = property;
                m_bag = bag;
            }

            public override Type ComponentType { get { return m_bag.GetType(); } }
            public override bool IsReadOnly { get { return false; } }
            /// <summary>
            /// Resolved by Type.GetType on each read; if the stored name cannot be resolved, this
            /// yields null.
            /// </summary>
            public override Type PropertyType { get { return Type.GetType(m_property.TypeName); } }
            /// <summary>
            /// Resettable only when a non-null default exists and differs, by Equals, from the
            /// current value. ShouldSerializeValue reuses this, so only values that differ from
            /// their default count as changed.
            /// </summary>
            public override bool CanResetValue(object component) { return m_property.DefaultValue != null && !m_property.DefaultValue.Equals(GetValue(component)); }
            public override object GetValue(object component) { return m_bag.ReadValue(m_property); }
            public override void ResetValue(object component) { SetValue(component, m_property.DefaultValue); }
            public override void SetValue(object component, object value) { m_bag.WriteValue(m_property, value); }
            public override bool ShouldSerializeValue(object component) { return CanResetValue(component); }
        }
    }
}
