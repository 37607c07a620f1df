/*
 * Base for views that edit object properties in a property grid. It works when m_propBag holds one
 * PropertySpec per ObjProperty, each shaped by SetProperty, and bag_GetValue and bag_SetValue are
 * attached to the bag's events. The grid then reads values converted from the stored strings into
 * display form. Edits are written back as strings, and the ObjProperty is marked changed. The two
 * sides are matched by name plus category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Nodes;
using Allabex.Core.Views.EventHandlers;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление свойств объектов: дерево объектов, список пользователей и таблица свойств
    /// выбранного объекта (PropertyBag над свойствами ObjProperty).
    /// </summary>
    [Serializable]
    public abstract class BaseObjSettingsViewUI
    {
        /// <summary>
        /// Dates are kept as invariant yyyy-MM-dd text in ObjProperty.Value, both when written and
        /// when parsed back.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-dd";

        protected UserList m_userList;
        protected PropertiesStructure m_objProperties;
        protected PropertyBag m_propBag;

        public abstract event ViewEH CallHandler;

        public abstract void Configure();

        public abstract void Draw();

        public abstract void Draw(ITreeStruct<ILeaf> treeModel, UserList userList);

        public abstract void DrawBranch(ITreeStruct<ILeaf> treeModel, object node);

        public abstract void DrawProperties(PropertiesStructure objProperties);

        public abstract void SaveComplete(bool result, string message, Exception exception);

        /// <summary>
        /// Выбор узла дерева объектов.
        /// </summary>
        public virtual void NodeHandler()
        {
        }

        /// <summary>
        /// Обновляет таблицу свойств после смены набора свойств (представления с таблицей свойств).
        /// </summary>
        protected virtual void RefreshPropGrid()
        {
        }

        /// <summary>
        /// Задает тип, конвертер и варианты значения свойства таблицы по свойству объекта.
        /// </summary>
        protected void SetProperty(PropertySpec prop, ObjProperty objProperty)
        {
            // With an explicit TypeName the converter takes over: the spec's type and default stay
            // as they were, and no display conversion applies.
            prop.ExtValue = objProperty.ExtValue;
            if (objProperty.TypeName != null)
            {
                prop.ConverterTypeName = objProperty.TypeName;
                return;
            }
            // Only DATETIME and INT change the grid type, matching the DateTime and int values
            // GetDisplayValue returns for them. Other data types keep the type the spec was built
            // with.
            switch (objProperty.DataType)
            {
                case "DATETIME":
                    prop.TypeName = typeof(DateTime).AssemblyQualifiedName;
                    break;
                case "INT":
                    prop.TypeName = typeof(int).AssemblyQualifiedName;
                    break;
            }
            // The default is the value at setup time, so CanResetValue reports a property as
            // resettable only once it has been edited away from that value.
            prop.DefaultValue = GetDisplayValue(objProperty);
        }

        protected void bag_GetValue(object sender, PropertySpecEventArgs e)
        {
            var objProperty = FindProperty(e.Property);
            if (objProperty != null)
            {
                e.Value = GetDisplayValue(objProperty);
            }
        }

        protected void bag_SetValue(object sender, PropertySpecEventArgs e)
        {
            var objProperty = FindProperty(e.Property);
            if (objProperty == null)
            {
                return;
            }
            // A property with a TypeName switches on null, which lands in the default branch and
            // stores plain ToString text.
            switch (objProperty.TypeName != null ? null : objProperty.DataType)
            {
                case "BIT":
                    // Stores, as a string, the index of the chosen text in the option list; text
                    // not found in the list is stored as -1.
                    objProperty.Value = ((IList)objProperty.ExtValue).IndexOf(e.Value).ToString();
                    break;
                case "DATETIME":
                    // The cast relies on SetProperty having given DATETIME the DateTime grid type.
                    // The time of day is dropped.
                    objProperty.Value = ((DateTime)e.Value).ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
                    break;
                case "CASE":
                case "COMBO":
                    objProperty.Value = ((CaseList)objProperty.ExtValue).BuildListValue((string)e.Value);
                    break;
                case "MCASE":
                    // The value comes from the MCaseList in ExtValue, not from e.Value.
                    objProperty.Value = ((MCaseList)objProperty.ExtValue).BuildListValue();
                    break;
                default:
                    objProperty.Value = e.Value != null ? e.Value.ToString() : null;
                    break;
            }
            // Set after every write, even when the value did not change.
            objProperty.Changed = true;
        }

        private ObjProperty FindProperty(PropertySpec prop)
        {
            if (m_objProperties == null)
            {
                return null;
            }
            foreach (var objProperty in m_objProperties.Items.Values)
            {
                // Linear scan in which the first name-and-category match wins. Null is returned
                // when nothing is loaded or nothing matches.
                if (objProperty.Name == prop.Name && objProperty.Category == prop.Category)
                {
                    return objProperty;
                }
            }
            return null;
        }

        private static object GetDisplayValue(ObjProperty objProperty)
        {
            if (objProperty.TypeName != null || objProperty.Value == null)
            {
                return objProperty.Value;
            }
            int index;
            DateTime date;
            switch (objProperty.DataType)
            {
                case "BIT":
                    var list = (IList<string>)objProperty.ExtValue;
                    // An in-range index becomes its option text, so "1" with two options gives the
                    // second option. Anything else, such as "5" or "x", is shown raw.
                    return int.TryParse(objProperty.Value, out index) && index >= 0 && index < list.Count ? list[index] : objProperty.Value;
                case "DATETIME":
                    return DateTime.TryParseExact(objProperty.Value, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : objProperty.Value;
                case "INT":
                    return int.TryParse(objProperty.Value, out index) ? (object)index : objProperty.Value;
                case "CASE":
                case "COMBO":
                    // A null text from GetText falls back to the raw value. MCASE and unknown
                    // types reach the default branch and are also shown raw.
                    return ((CaseList)objProperty.ExtValue).GetText(objProperty.Value) ?? objProperty.Value;
                default:
                    return objProperty.Value;
            }
        }
    }
}
