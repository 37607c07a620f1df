/*
 * Marks properties whose values are copied between a component and a view-state dictionary keyed
 * by property name. SaveViewState walks the given property descriptors and writes each eligible
 * value, either converted through the converter named by the property's attribute or nested as a
 * Hashtable of sub-properties. LoadViewState walks the marked properties and applies the stored
 * values back, reversing the same conversions. Both skip Hidden properties and read-only
 * properties not marked Content. Converter and value types are held as type-name strings and
 * resolved with Type.GetType when needed.
 */
namespace QUAVANIA.Views.Internal {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Reflection;
    using System.Globalization;

    /// <internalonly/>
    [EditorBrowsable(EditorBrowsableState.Never), AttributeUsage(AttributeTargets.Property)]
    internal sealed class ViewStatePropertyAttribute : Attribute {
        /// <summary>
        /// Filter passed to TypeDescriptor.GetProperties to select marked properties. Because Match
        /// accepts any ViewStatePropertyAttribute, every marked property passes whatever names it
        /// carries.
        /// </summary>
        private static Attribute[] Attrs = new Attribute[] {new ViewStatePropertyAttribute()};
       
        private string _converterTypeName;
        private string _typeName;

        public string ConverterTypeName {
            get {return _converterTypeName;}
        }
    
        public string TypeName {
            get {return _typeName;}
        }
        
        /// <summary>
        /// The parameterless form leaves both names empty, which save and load both treat as having
        /// no converter.
        /// </summary>
        public ViewStatePropertyAttribute() {
            _converterTypeName = "";
            _typeName = "";
        }

        public  ViewStatePropertyAttribute(string converterTypeName, 
                                           string typeName) {
            // Names given as strings are kept exactly as given, like names taken from a Type,
            // so Type.GetType resolves them as written.
            _converterTypeName = converterTypeName;
            _typeName = typeName;
        }

        public  ViewStatePropertyAttribute(string converterTypeName, 
                                           Type type) {
            _converterTypeName = converterTypeName;
            // The value type is stored as its assembly-qualified name so Type.GetType can resolve
            // it outside the declaring assembly.
            _typeName = type.AssemblyQualifiedName;
        }

        public  ViewStatePropertyAttribute(Type converterType, 
                                           Type type) {
            _converterTypeName = converterType.AssemblyQualifiedName;
            _typeName = type.AssemblyQualifiedName;
        }

        private TypeConverter CreateTypeConverter() {
            // Returns null when the named type cannot be resolved or has no public parameterless
            // constructor; callers either throw or skip conversion on null.
            Type type = Type.GetType(ConverterTypeName);
            if (type !=  null) {
                ConstructorInfo constructorInfo = type.GetConstructor(Type.EmptyTypes);
                if (constructorInfo != null) {
                    return (TypeConverter)constructorInfo.Invoke(null);
                }
            }
            return null;
        }

        public override bool Equals(object obj) {
            if (!(obj is ViewStatePropertyAttribute)) {
                return false;
            }

            ViewStatePropertyAttribute viewStatePropertyAttribute = (ViewStatePropertyAttribute)obj;
            
            // Two attributes are equal only when both the converter name and the type name match
            // as strings.
            bool equals =  (viewStatePropertyAttribute.ConverterTypeName == ConverterTypeName) &&
                           (viewStatePropertyAttribute.TypeName == TypeName);
            
            return equals;
        }

        public override int GetHashCode() {
            return ConverterTypeName.GetHashCode() % TypeName.GetHashCode();
        }

        public static IDictionary GetViewStateProperties(object component) {
            // Returns a Hashtable from property name to descriptor for each property of the
            // component carrying the attribute.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(component, Attrs);
            Hashtable viewStateProps = new Hashtable(props.Count);
            foreach(PropertyDescriptor descr in props) {
                viewStateProps[descr.Name] = descr;
            }
            return viewStateProps;
        }

        public static void LoadViewState(object component, IDictionary viewState) {
            LoadViewState(component, viewState, Attrs);
        }

        private static void LoadViewState(object component,
                                          IDictionary viewState,
                                          Attribute[] attrs) {

            // Properties are visited in sorted order, so setters run in a fixed order, and only
            // those with a non-null entry in the dictionary are applied.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(component, attrs).Sort();
            foreach(PropertyDescriptor pd in props) {
                object val = viewState[pd.Name];
                if (val == null) {
                    continue;
                }
                
                DesignerSerializationVisibilityAttribute dspa = (DesignerSerializationVisibilityAttribute)
                                                    pd.Attributes[typeof(DesignerSerializationVisibilityAttribute)];
                // Hidden properties are never restored, and read-only ones are restored only when
                // marked Content, because their value can only be filled in place.
                if (dspa != null && dspa.Visibility == DesignerSerializationVisibility.Hidden) {                                    
                    continue;                                    
                }
                    
                if (pd.IsReadOnly && (dspa == null ||
                                      dspa.Visibility  != DesignerSerializationVisibility.Content)) {
                    continue;
                }
                                    
                ViewStatePropertyAttribute att = (pd.Attributes[typeof (ViewStatePropertyAttribute)] as 
                                                  ViewStatePropertyAttribute);
                                        
                if (dspa != null && dspa.Visibility == DesignerSerializationVisibility.Content) {
                    // Content with a converter: the stored value is converted back with the
                    // invariant culture, and a missing converter or an unsupported source type
                    // throws instead of skipping the property.
                    if (att != null && att.ConverterTypeName.Length != 0) {
                        TypeConverter converter = att.CreateTypeConverter();
                        if (converter == null) {
                            throw new TypeLoadException("Cannot create TypeConverter : " + att.ConverterTypeName);
                        }
                        ViewStateDescriptorContext context = new ViewStateDescriptorContext(component, pd);
                        Type type = Type.GetType(att.TypeName);
                        if (!converter.CanConvertFrom(context, type)) {
                            throw new InvalidOperationException("Cannot convert a " + val.GetType().Name + " to a " + type.Name);
                        }
                        val = converter.ConvertFrom(context, CultureInfo.InvariantCulture, val);
    
                        if (val != null) {
                            // The converted value must have exactly the property's type; a value
                            // of a derived type is rejected as well.
                            if (val.GetType() != pd.PropertyType) {
                                throw new InvalidCastException("Bad type (" + val.GetType() + ") for property " + pd.Name);
                            }
                            if (!pd.IsReadOnly) {
                                pd.SetValue(component, val);
                            }
                            else {
                                object target = pd.GetValue(component);
                                // A read-only list is emptied and refilled with the converted
                                // list's items, keeping the instance the component already holds.
                                if (target is IList) {
                                           
                                    IList tl = target as IList;
                                    IList sl = val as IList;
                                    tl.Clear();                                            
                                    foreach(object item in sl) {                                                
                                        tl.Add(item);
                                    }
                                }    
                                else {
                                    // Any other read-only object gets each of its writable
                                    // properties copied by name from the converted value through
                                    // the target's descriptors.
                                    foreach(PropertyDescriptor tpd in TypeDescriptor.GetProperties(target).Sort()) {
                                        if (!tpd.IsReadOnly) {
                                            tpd.SetValue(target, tpd.GetValue(val)); 
                                        }
                                    }
                                }
                            }    
                        }                                        
                    }
                    else {
                            // Content without a converter: the entry is a nested Hashtable written
                            // by SaveViewState and is applied to the current property value.
                            // Passing null attributes makes the recursive call consider all
                            // properties of that object, not only marked ones.
                            Hashtable table = val as Hashtable;
                            LoadViewState(pd.GetValue(component), table, null);
                    }
                }
                else {                                                
                    // Support values that are arbitrary strings (such as Column title). These
                    // shouldn't be converted.
                    if (att != null && att.ConverterTypeName.Length != 0) {
                        // Other properties convert only when the named converter can be created
                        // and accepts the type; otherwise the raw stored value is assigned.
                        TypeConverter converter = att.CreateTypeConverter();
                        if (converter != null) {
                            ViewStateDescriptorContext context = new ViewStateDescriptorContext(component, pd);
                            Type type = Type.GetType(att.TypeName);
                            if (converter.CanConvertFrom(context, type)) {
                                val = converter.ConvertFrom(context, CultureInfo.InvariantCulture, val);
                            }
                        }
                    }

                    if (val != null) {
                        try {
                            // Failures while setting a plain property are swallowed, so one bad
                            // entry does not stop the remaining properties from loading.
                            pd.SetValue(component, val);
                        }
                        catch (Exception) {
                        }
                    }
                }
            }
        }
         
        public override bool Match(object obj) {
            // Matching ignores the stored names, unlike Equals, which compares them.
            if (!(obj is ViewStatePropertyAttribute)) {
                return false;
            }
            return true;
        }

        public static void SaveViewState(object component,
                                         System.Collections.IDictionary viewState,
                                         ICollection pds) {

            // Each descriptor in pds is processed, marked or not, so the caller chooses which
            // properties are saved.
            foreach(PropertyDescriptor pd in pds) {
                DesignerSerializationVisibilityAttribute dspa = (DesignerSerializationVisibilityAttribute)
                                                    pd.Attributes[typeof(DesignerSerializationVisibilityAttribute)];
                if (dspa != null && dspa.Visibility == DesignerSerializationVisibility.Hidden) {                                    
                    continue;                                    
                }
                    
                if (pd.IsReadOnly && (dspa == null ||
                                      dspa.Visibility != DesignerSerializationVisibility.Content)) {
                    continue;
                }
                    
                // If there is no specific logic, then by default we do not serialize the property.
                // (look at the default prototype values in the attribute
                if (!pd.ShouldSerializeValue(component)) {
                    // A value at its default according to ShouldSerializeValue is dropped from the
                    // dictionary, so a later load leaves that property unchanged.
                    viewState.Remove(pd.Name);
                    continue;
                }

                object val = pd.GetValue(component);
                ViewStatePropertyAttribute att = pd.Attributes[typeof(ViewStatePropertyAttribute)] 
                                                 as ViewStatePropertyAttribute;
                                        
                if (dspa != null && dspa.Visibility == DesignerSerializationVisibility.Content) {
                    if (att != null && att.ConverterTypeName.Length != 0) {
                        // Content with a converter: the value must convert to the type named by
                        // the attribute, using the invariant culture, or an exception is thrown.
                        TypeConverter converter = att.CreateTypeConverter();
                        if (converter == null) {
                            throw new TypeLoadException("Cannot create TypeConverter : " + att.ConverterTypeName);
                        }
                        ViewStateDescriptorContext context = new ViewStateDescriptorContext(component, pd);
                        Type type = Type.GetType(att.TypeName);
                        if (!converter.CanConvertTo(context, type)) {
                            throw new InvalidOperationException("Cannot convert a " + val.GetType().Name + " to a " + type.Name);
                        }
                        val = converter.ConvertTo(context, CultureInfo.InvariantCulture, val, type);
                    }
                    else {
                        // table 
                        Hashtable table = new Hashtable();
                        // Content without a converter: all sub-properties of the value are saved
                        // into a nested table. The table is kept only when it is non-empty; an
                        // empty result removes the entry.
                        SaveViewState(val, table, TypeDescriptor.GetProperties(val));
                        if (table.Count > 0) {
                            val = table;
                        }
                        else {
                            val = null;
                        }
                    }
                }
                else {
                    // Support values that are arbitrary strings (such as Column title). These
                    // shouldn't be converted.
                    if (att != null && att.ConverterTypeName.Length != 0) {
                        // Other properties convert only if the converter can be created and
                        // supports the target type; otherwise the value is stored as it is.
                        TypeConverter converter = att.CreateTypeConverter();
                        if (converter != null) {
                            ViewStateDescriptorContext context = new ViewStateDescriptorContext(component, pd);
                            Type type = Type.GetType(att.TypeName);
                            if (converter.CanConvertTo(context, type)) {
                                val = converter.ConvertTo(context, CultureInfo.InvariantCulture, val, type);
                            }
                        }
                    }
                }
                    
                // store final value xml-serializable value
                if (val != null) {
                    // A null result removes the key rather than storing null, which pairs with
                    // LoadViewState skipping null entries.
                    viewState[pd.Name] = val;
                }
                else {
                    viewState.Remove(pd.Name);
                }
            } 
        }

        // Implementation of ITypeDescriptorContext for serialization
        internal class ViewStateDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            private object _instance;
            private PropertyDescriptor _pd;
            
            /// <summary>
            /// Context handed to the converters. It exposes the component and the property
            /// descriptor being converted, and it supplies no services or container.
            /// </summary>
            public ViewStateDescriptorContext(object instance, PropertyDescriptor pd)
            {
                _instance = instance;
                _pd = pd;
            }
            
            public object GetService(Type type)
            {
                return null;
            }
            
            public void OnComponentChanged() {}
            
            public bool OnComponentChanging() { return false; }
            
            public IContainer Container {
                get {return null;}
            }
            
            public object Instance {
                get { return _instance; }
            }
            
            public PropertyDescriptor PropertyDescriptor {
                get { return _pd; }
            }
        }
    }
}
