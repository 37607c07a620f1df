/*
 * Turns an enumerable of objects into an XML string and rebuilds a list from that string.
 * ConvertTo writes a root items element with one item element per object, carrying the object's
 * assembly-qualified type name. WriteProperties adds the object's properties and recurses into
 * nested Content properties. ConvertFrom creates an instance of the target property's type,
 * creates each item from its type attribute, and lets ReadProperties set attributes and walk child
 * elements into nested values. Both directions use the invariant culture, so the text reads back
 * the same under any culture.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// Converts a collection of objects to the text kept in the view state and back: one element
	/// per item, named by its type, with an attribute for each property that is to be serialized
	/// and converts to a string, and a child element for each Content property.
	/// </summary>
	internal class HtmlTextCollectionConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only an enumerable going to a string is handled here; every other request is left to
			// the base converter.
			if (destinationType != typeof(string) || !(value is IEnumerable))
				return base.ConvertTo(context, culture, value, destinationType);
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			// The XML declaration is omitted, so the result is only the items element, which
			// ConvertFrom loads with LoadXml.
			XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true });
			writer.WriteStartElement("items");
			foreach (object item in (IEnumerable)value)
			{
				writer.WriteStartElement("item");
				// The assembly-qualified name lets Type.GetType in ConvertFrom find the type even
				// when it lives in another assembly.
				writer.WriteAttributeString("type", item.GetType().AssemblyQualifiedName);
				WriteProperties(writer, item);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			// Closing flushes the writer into the StringWriter, so the text read below contains
			// the closing tags.
			writer.Close();
			return text.ToString();
		}

		private static void WriteProperties(XmlWriter writer, object component)
		{
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(component))
			{
				// When a property carries no such attribute, the collection's indexer supplies the
				// default, Visible, so the attribute is never null here.
				DesignerSerializationVisibilityAttribute visibility = (DesignerSerializationVisibilityAttribute)pd.Attributes[typeof(DesignerSerializationVisibilityAttribute)];
				// Hidden properties and those whose value ShouldSerializeValue reports as not
				// worth writing are skipped; on reading, they keep whatever the new instance
				// starts with.
				if (visibility.Visibility == DesignerSerializationVisibility.Hidden || !pd.ShouldSerializeValue(component))
					continue;
				// Content properties become child elements. Every other property becomes an
				// attribute only when it is writable and its converter goes both to and from a
				// string, so that ReadProperties can set it back.
				if (visibility.Visibility == DesignerSerializationVisibility.Content)
				{
					object content = pd.GetValue(component);
					// Null values and collections are not written; a nested object becomes a child
					// element named after the property, with its own properties as attributes.
					if (content == null || content is ICollection)
						continue;
					writer.WriteStartElement(pd.Name);
					WriteProperties(writer, content);
					writer.WriteEndElement();
				}
				else if (!pd.IsReadOnly && pd.Converter.CanConvertTo(typeof(string)) && pd.Converter.CanConvertFrom(typeof(string)))
					writer.WriteAttributeString(pd.Name, pd.Converter.ConvertToInvariantString(pd.GetValue(component)));
			}
		}

		/// <summary>
		/// Expects a context whose PropertyDescriptor gives a type that implements IList and that
		/// Activator can create, with a non-public parameterless constructor allowed by the true
		/// argument; each item type needs the same.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			// The result is of the property's type; ViewStatePropertyAttribute copies its items
			// into the collection of the control.
			IList list = (IList)Activator.CreateInstance(context.PropertyDescriptor.PropertyType, true);
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			// Only element children are expected under the root, as ConvertTo writes them; any
			// other node kind, such as an XML comment, throws an InvalidCastException at this
			// cast.
			foreach (XmlElement element in document.DocumentElement.ChildNodes)
			{
				// Passing true makes Type.GetType throw when the named type can't be found,
				// instead of returning null.
				object item = Activator.CreateInstance(Type.GetType(element.GetAttribute("type"), true), true);
				ReadProperties(element, item);
				list.Add(item);
			}
			return list;
		}

		private static void ReadProperties(XmlElement element, object component)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
			foreach (XmlAttribute attribute in element.Attributes)
			{
				// Attributes that name no property, or a read-only one, are ignored; values go
				// through the property's converter with the invariant culture, mirroring
				// WriteProperties.
				PropertyDescriptor pd = properties[attribute.Name];
				if (pd != null && !pd.IsReadOnly)
					pd.SetValue(component, pd.Converter.ConvertFromInvariantString(attribute.Value));
			}
			// Child elements set properties on the object the property already holds; no new
			// nested object is created here.
			foreach (XmlNode child in element.ChildNodes)
			{
				PropertyDescriptor pd = properties[child.Name];
				if (pd != null && child is XmlElement)
					ReadProperties((XmlElement)child, pd.GetValue(component));
			}
		}
	}
}
