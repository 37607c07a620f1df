/*
 * Supplies expression evaluation with variable values, function results and type conversion. Names
 * beginning with "$" are read from a table of global variables kept through AddGlobalVariable and
 * RemoveGlobalVariable. Other names are read as properties of Instance through TypeDescriptor, and
 * Instance is the context itself unless a subclass overrides it. The context is also the
 * ITypeDescriptorContext passed to type converters, and FormatInfo supplies the format provider
 * used in conversions.
 */
namespace QUAVANIA.Views.Internal.Expressions {
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Collections;
    using System.Security.Permissions;
    using System.Globalization;

    internal class DefaultEvaluationContext : IEvaluationContext, ITypeDescriptorContext, IServiceProvider {
        /// <summary>
        /// Global variables keyed by name without the leading "$"; adding an existing name replaces
        /// its value.
        /// </summary>
        private Hashtable _variables = new Hashtable();
        private IFormatProvider _formatInfo;

        public void AddGlobalVariable(string variable, object value) {
            _variables[variable] = value;
        }

        public virtual string ConvertPropertyValueToString(string property, 
                                                           object value, 
                                                           IFormatProvider formatProvider) {
            // Only a converter that differs from the default converter of the property type is
            // used. A property carrying its own converter gets its custom text, and any other
            // property returns null, which leaves the caller to format the value itself.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(Instance)[property];
            if (pd != null) {
                CultureInfo info = formatProvider as CultureInfo;
                TypeConverter converter = pd.Converter;
                TypeConverter defaultConverter = TypeDescriptor.GetConverter(pd.PropertyType);
                if ((converter != null) && (converter != defaultConverter) && converter.CanConvertTo(this, typeof(string))) {
                    if (info != null) {
                        return converter.ConvertToString(this, info, value);
                    }
                    else {
                        return converter.ConvertToString(this, value);
                    }
                }
            }
            return null;
        }

        public virtual object ConvertTo(object value, Type type, IEvaluationNode node) {
            try {
                IFormatProvider formatProvider = GetFormatProvider(value);

                // For a string target, a value coming from a VariableNode is first offered to the
                // property's own converter. When that yields null, the value is formatted with
                // "{0}", which turns a null value into an empty string.
                if (type == typeof(string)) {
                    if (!(value is string) && node is VariableNode) {
                        VariableNode v = (VariableNode)node;
                        string converted = ConvertPropertyValueToString(v.Name, value, formatProvider);
                        if (converted != null) {
                            return converted;
                        }
                    }
                    return (formatProvider == null) ? string.Format("{0}", value) : 
                                                      string.Format(formatProvider, "{0}", value);
                }
                else {
                    // Conversions to other types go through Convert.ChangeType; a FormatException
                    // or InvalidCastException makes the method return null instead of throwing.
                    return Convert.ChangeType(value, type, formatProvider);
                }
            }
            catch (FormatException) {
            }
            catch (InvalidCastException) {
            }
            return null;
        }

        public virtual IFormatProvider GetFormatProvider(object value) {
            return _formatInfo;
        }

        public virtual bool GetFunctionValue(string function, object[] args, out object value) {
            value = null;
            return false;
        }

        public string[] GetGlobalVariables() {
            string[] names = new string[_variables.Count];
            _variables.Keys.CopyTo(names, 0);
            return names;
        }

        public virtual bool GetGlobalVariableValue(string variable, out object value) {
            if (!_variables.Contains(variable)) {
                value = null;
                return false;
            }
            value = _variables[variable];
            return true;
        }

        [ReflectionPermission(SecurityAction.Assert)]
        public virtual bool GetPropertyValue(string property, out object value) {
            object instance = Instance;
            // The name "this", in any letter case, yields Instance itself rather than one of its
            // properties.
            if (property.ToUpper(CultureInfo.InvariantCulture) == "THIS") {
                value = instance;
                return true;
            }
            
            PropertyDescriptor pd = TypeDescriptor.GetProperties(instance)[property];
            if (pd == null) {
                value = null;
                return false;
            }
            value = pd.GetValue(instance);
            return true;
        }

        public object GetService(Type serviceType) {
            return null;
        }

        public virtual bool GetVariableValue(string var, out object value) {
            // For example, "$total" looks up the global variable "total", while "total" or an
            // empty name is looked up as a property.
            if (var.Length == 0 || var[0] != '$') {
                return GetPropertyValue(var, out value);
            }
            else {
                return GetGlobalVariableValue(var.Substring(1), out value);
            }
        }

        public void OnComponentChanged() {}

        public bool OnComponentChanging() { return false; }

        public void RemoveGlobalVariable(string variable) {
            _variables.Remove(variable);
        }

        public IContainer Container {
            get {return null;}
        }

        public IFormatProvider FormatInfo {
            get {
                return _formatInfo;
            }
            set {
                _formatInfo = value;
            }
        }

        public virtual object Instance {
            get {
                return this;
            }
        }

        public PropertyDescriptor PropertyDescriptor {
            get {return null;}
        }
    }
}
