/*
 * Builds CSS declaration text in a StringBuilder, one declaration per line. Typed AddStyle
 * overloads turn colors, enums and units into CSS text, skip empty values, and then write a "name:
 * value;" line; ToString returns the text built so far.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using Color = System.Drawing.Color;

namespace Infragistics.Documents
{
	internal class StyleBuilder
	{
		StringBuilder styles = new StringBuilder();

		/// <summary>
		/// Raw text is appended as given, and a semicolon is added only when the trimmed text lacks
		/// one, so "color:red" becomes "color:red;". Null or empty input adds nothing.
		/// </summary>
		public void AddStyle(String style)
		{
			if (!string.IsNullOrEmpty(style))
			{
				styles.Append(style);
				if (!style.TrimEnd().EndsWith(";"))
				{
					styles.Append(";");
				}
				styles.Append(Environment.NewLine);
			}
		}

		/// <summary>
		/// Every typed overload ends here, writing a tab-indented "name: value;" line even when
		/// value is empty.
		/// </summary>
		public void AddStyle(String name, String value)
		{
			styles.Append("\t" + name + ": " + value + ";" + Environment.NewLine);
		}

		public void AddStyle(String name, Color value)
		{
			if (!value.IsEmpty)
			{
				AddStyle(name, GetColorValue(value));
			}
		}

		/// <summary>
		/// An enum name such as "Dotted" becomes "dotted"; underscores turn into hyphens, and a
		/// name of "NotSet" is dropped.
		/// </summary>
		public void AddStyle(String name, Enum value)
		{
			String textValue = GetEnumValue(value);

			if (value != null && !String.IsNullOrEmpty(textValue) && textValue != "NotSet")
			{
				String formattedValue = textValue.Replace("_", "-").ToLower();
				AddStyle(name, formattedValue);
			}
		}

		public void AddStyle(String name, Unit value)
		{
			if (!value.IsEmpty)
			{
				AddStyle(name, value.ToString());
			}
		}

		public void AddStyle(String name, Object value)
		{
			if (value != null)
			{
				AddStyle(name, value.ToString());
			}
			else
			{
				AddStyle(name, string.Empty);
			}
		}

		/// <summary>
		/// With a nonzero style, a width and a color, one shorthand line is written, e.g. a Solid
		/// style with a 1px width and a color built from RGB 255,0,0 gives "Solid 1px #FF0000".
		/// Otherwise each part that is set gets its own -style, -color or -width line.
		/// </summary>
		public void AddBorder(String borderName, BorderStyle borderStyle, Unit width, Color color)
		{
			String borderStyleValue = GetEnumValue(borderStyle);
			String borderColorValue = GetColorValue(color);

			if ((int)borderStyle != 0 && !width.IsEmpty && !color.IsEmpty)
			{
				AddStyle(borderName, borderStyleValue + " " + width.ToString() + " " + borderColorValue);
			}
			else
			{
				if ((int)borderStyle != 0)
				{
					AddStyle(borderName + "-style", borderStyleValue);
				}
				if (!color.IsEmpty)
				{
					AddStyle(borderName + "-color", borderColorValue);
				}
				if (!width.IsEmpty)
				{
					AddStyle(borderName + "-width", width);
				}
			}
		}

		public bool HasStyles
		{
			get
			{
				return styles.Length > 0;
			}
		}

		public override string ToString()
		{
			return styles.ToString();
		}

		private String GetEnumValue(Enum value)
		{
			return Enum.GetName(value.GetType(), value);
		}

		private String GetColorValue(Color value)
		{
			return System.Drawing.ColorTranslator.ToHtml(value);
		}
	}
}
