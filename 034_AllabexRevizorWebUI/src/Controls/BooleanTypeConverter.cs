/*
 * Shows booleans as "Да" or "Нет" and reads only an exact "Да" back as true. Any other string
 * gives false, and a non-bool value throws on the cast.
 */
namespace Allabex.Revizor.Web.UI.Controls
{
    using System;
    using System.ComponentModel;

    using System.Globalization;

    public class BooleanTypeConverter :BooleanConverter
    {

        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType)
        {
            if (!(bool)value)
                return "Нет";
            else
                return "Да";
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            return ((string)value) == "Да";
        }
    }
}
