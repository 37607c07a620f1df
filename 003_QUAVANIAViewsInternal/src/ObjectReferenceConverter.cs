/*
 * Maps a component to its site name, and a name back to the component with that name in the
 * context's container. It also lists the container's components of the subclass's GetComponentType
 * as the choices. Subclasses supply only that type; the conversions and the list all depend on a
 * context with a container.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// Converts a reference to a component of the designer's container to its name and back, and
	/// offers the components of the type given by GetComponentType as the standard values.
	/// </summary>
	internal abstract class ObjectReferenceConverter : TypeConverter
	{
		/// <summary>
		/// Called only while building the standard values, and only when a container is present.
		/// </summary>
		protected abstract Type GetComponentType();

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			if (name == null)
				return base.ConvertFrom(context, culture, value);
			// Surrounding spaces are trimmed; an empty name, a missing container or a name not in
			// the container all give null.
			name = name.Trim();
			if (name.Length == 0 || context == null || context.Container == null)
				return null;
			return context.Container.Components[name];
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				IComponent component = value as IComponent;
				// A null or unsited component has no name and is written as an empty string, which
				// ConvertFrom turns back into null.
				if (component == null || component.Site == null)
					return string.Empty;
				return component.Site.Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			if (context != null && context.Container != null)
			{
				Type type = GetComponentType();
				// The instance being edited is left out, so a component is never offered as a
				// reference to itself.
				foreach (IComponent component in context.Container.Components)
					if (type.IsInstanceOfType(component) && component != context.Instance)
						values.Add(component);
			}
			// Null is always added last so the reference can be cleared; it converts to the empty
			// string.
			values.Add(null);
			return new StandardValuesCollection(values);
		}
	}
}
