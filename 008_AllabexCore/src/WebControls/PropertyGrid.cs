/*
 * Renders the browsable properties of an object as an HTML table and writes edited values back by
 * the id of their editor. RenderContents sorts the properties by category, writes a header row
 * whenever the category changes, then one row per property. RenderEditor emits either a text input
 * or a select of the converter's standard values. Each editor's id is ClientID, an underscore and
 * the property name. SetValue finds the property by rebuilding that id, so it needs the same
 * ClientID and the same SelectedObject as at render time.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Allabex.Core.WebControls
{
    /// <summary>
    /// Сетка свойств объекта для веб-страниц: свойства выбранного объекта (его дескрипторы типа,
    /// например PropertyBag настроек) по категориям, значение каждого - в поле ввода. Изменение поля
    /// передается на сервер (Settings.SetPropertyValue в settings.js) и записывается методом SetValue.
    /// </summary>
    public class PropertyGrid : WebControl
    {
        /// <summary>
        /// A plain field, not kept in view state, so it must be set again on every request before
        /// SetValue or rendering.
        /// </summary>
        private object m_selectedObject;

        public PropertyGrid()
            : base(HtmlTextWriterTag.Table)
        {
        }

        /// <summary>
        /// Объект, свойства которого показываются
        /// </summary>
        public object SelectedObject
        {
            get { return m_selectedObject; }
            set { m_selectedObject = value; }
        }

        /// <summary>
        /// Записывает значение свойства по идентификатору его поля ввода
        /// </summary>
        /// <param name="elementId">Идентификатор поля ввода свойства</param>
        /// <param name="value">Значение в виде строки</param>
        public void SetValue(string elementId, string value)
        {
            // A property that can't be found or is read-only is ignored without notice.
            var property = FindProperty(elementId);
            if (property == null || property.IsReadOnly)
                return;
            // The context lets converters that read context.PropertyDescriptor learn the target
            // property. The current culture is the one RenderEditor formatted with, so numbers and
            // dates round-trip only while the culture stays the same between requests.
            var context = new TypeDescriptorContext { PropertyDescriptor = property };
            property.SetValue(m_selectedObject, property.Converter.ConvertFromString(context, CultureInfo.CurrentCulture, value));
        }

        private PropertyDescriptor FindProperty(string elementId)
        {
            if (m_selectedObject == null)
                return null;
            // Matches on the full id, not the name: with ClientID grid1, the property Name is
            // found only by grid1_Name.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(m_selectedObject))
            {
                if (ElementId(property) == elementId)
                    return property;
            }
            return null;
        }

        private string ElementId(PropertyDescriptor property)
        {
            return ClientID + "_" + property.Name;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "propertyGrid");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (m_selectedObject == null)
                return;
            string category = null;
            // The comparer orders by category only, so one category's rows come together and get
            // one header; the order inside a category is not set by the comparer.
            var properties = TypeDescriptor.GetProperties(m_selectedObject).Sort(new PropertyCategoryComparer());
            foreach (PropertyDescriptor property in properties)
            {
                if (!property.IsBrowsable)
                    continue;
                // category starts as null, so the first browsable property always writes a header
                // row.
                if (property.Category != category)
                {
                    category = property.Category;
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "category");
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.WriteEncodedText(category ?? string.Empty);
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                // The tooltip lands on the name cell, because AddAttribute applies to the next
                // begin tag, which is the td below.
                if (!string.IsNullOrEmpty(property.Description))
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, property.Description);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.WriteEncodedText(property.DisplayName);
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                RenderEditor(writer, property);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
        }

        private void RenderEditor(HtmlTextWriter writer, PropertyDescriptor property)
        {
            var context = new TypeDescriptorContext { PropertyDescriptor = property };
            var value = property.GetValue(m_selectedObject);
            // A null value shows as empty text without going through the converter.
            var text = value == null ? string.Empty : property.Converter.ConvertToString(context, CultureInfo.CurrentCulture, value);
            // This id is the one FindProperty compares against when the value comes back.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ElementId(property));
            if (property.IsReadOnly)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            else
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, "SetPropertyValue(this.id, this.value)");
            // A converter with standard values gets a select instead of a text box; the attributes
            // added above go onto whichever tag is begun next.
            var values = property.Converter.GetStandardValuesSupported(context) ? property.Converter.GetStandardValues(context) : null;
            if (values == null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, text);
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
                return;
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Select);
            foreach (var standard in values)
            {
                var option = property.Converter.ConvertToString(context, CultureInfo.CurrentCulture, standard);
                writer.AddAttribute(HtmlTextWriterAttribute.Value, option);
                // The current option is found by comparing formatted strings, so a value outside
                // the standard list leaves no option marked and the browser shows the first.
                if (option == text)
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(option);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        private class PropertyCategoryComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                // Uses the current culture; a null category sorts before any text.
                return string.Compare(((PropertyDescriptor)x).Category, ((PropertyDescriptor)y).Category, StringComparison.CurrentCulture);
            }
        }
    }
}
