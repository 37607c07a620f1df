/*
 * Describes a named property whose value lives in any component implementing
 * INamedIndexerProvider, read and written through that indexer under the descriptor's Name. The
 * constructor fixes the type, default, read-only flag and an optional converter and editor. Reset
 * writes the stored default back, and serialization compares the current value with that default.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace QUAVANIA.Views.Gantt.Data
{
    internal class CustomPropertyDescriptor : PropertyDescriptor
    {
        private Type _componentType;
        private TypeConverter _converter;
        private object _defaultValue;
        private UITypeEditor _editor;
        private Type _propertyType;
        private bool _readOnly;

        public CustomPropertyDescriptor(Type componentType, string name, Type propertyType, object defaultValue, bool readOnly, TypeConverter converter, UITypeEditor editor, Attribute[] attrs) : base(name, attrs)
        {
            _componentType = componentType;
            _propertyType = propertyType;
            _defaultValue = defaultValue;
            _readOnly = readOnly;
            _converter = converter;
            _editor = editor;
        }

        /// <summary>
        /// Reset is offered only when the value differs from the default, so a property already at
        /// its default shows no reset.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return ShouldSerializeValue(component);
        }
        public override Type ComponentType
        {
            get { return _componentType; }
        }

        public override TypeConverter Converter
        {
            get
            {
                // With no converter supplied, the base converter is used, which is chosen from
                // PropertyType.
                if (_converter != null)
                    return _converter;
                return base.Converter;
            }
        }

        public object DefaultValue
        {
            get { return _defaultValue; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            // IsSubclassOf is strict, so an editor whose type is exactly editorBaseType falls
            // through to the base lookup.
            if (_editor != null && _editor.GetType().IsSubclassOf(editorBaseType))
                return _editor;

            return base.GetEditor(editorBaseType);
        }

        public override object GetValue(object component)
        {
            INamedIndexerProvider ni = component as INamedIndexerProvider;
            // A component without the indexer interface throws InvalidCastException here, as it
            // also does in ResetValue, SetValue and ShouldSerializeValue.
            if (!(component is INamedIndexerProvider))
                throw new InvalidCastException();
            return ni[Name];
        }

        public override bool IsReadOnly
        {
            get { return _readOnly; }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        public override void ResetValue(object component)
        {
            INamedIndexerProvider ni = component as INamedIndexerProvider;
            if (!(component is INamedIndexerProvider))
                throw new InvalidCastException();
            ni[Name] = _defaultValue;
        }

        public override void SetValue(object component, object value)
        {
            INamedIndexerProvider ni = component as INamedIndexerProvider;
            if (!(component is INamedIndexerProvider))
                throw new InvalidCastException();
            ni[Name] = value;
        }
        public override bool ShouldSerializeValue(object component)
        {
            INamedIndexerProvider ni = component as INamedIndexerProvider;
            if (!(component is INamedIndexerProvider))
                throw new InvalidCastException();
            object value = ni[Name];
            // Nulls are checked before Equals is called, so Equals never runs on a null value.
            // Boxed 5 against a boxed default 5 are different references, but Equals is true, so
            // the result is false. Two nulls also give false.
            return value != _defaultValue && (value == null || _defaultValue == null || (!value.Equals(_defaultValue)));
        }
    }
}
