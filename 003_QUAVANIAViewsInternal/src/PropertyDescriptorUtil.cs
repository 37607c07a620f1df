using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// Helpers of the web controls and their designers over property descriptors.
	/// </summary>
	internal static class PropertyDescriptorUtil
	{
		/// <summary>
		/// The ID of a group row. The tree model views make no group rows (IRowGroup has no
		/// members), so no row value is a group and there is no ID.
		/// </summary>
		public static string GetGroupID(object row)
		{
			return null;
		}

		/// <summary>
		/// Writes the collection property as inner markup of the control: an element named by the
		/// property with one element per item, whose attributes are the item's properties that
		/// are to be serialized and convert to a string.
		/// </summary>
		public static void WriteCollection(HtmlTextWriter writer, object component, string propertyName)
		{
			PropertyDescriptor collection = TypeDescriptor.GetProperties(component)[propertyName];
			IEnumerable items = collection == null ? null : collection.GetValue(component) as IEnumerable;
			if (items == null || !collection.ShouldSerializeValue(component))
				return;
			writer.WriteFullBeginTag(propertyName);
			foreach (object item in items)
			{
				writer.WriteBeginTag(item.GetType().Name);
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(item))
				{
					if (pd.IsReadOnly || !pd.ShouldSerializeValue(item) || !pd.Converter.CanConvertTo(typeof(string)))
						continue;
					writer.WriteAttribute(pd.Name, pd.Converter.ConvertToInvariantString(pd.GetValue(item)), true);
				}
				writer.Write(HtmlTextWriter.SelfClosingTagEnd);
			}
			writer.WriteEndTag(propertyName);
		}
	}
}
