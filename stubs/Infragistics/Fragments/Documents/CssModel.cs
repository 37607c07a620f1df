// Stand-in for the CSS model of the vendor's document exporter (Infragistics.Documents, library not available):
// style classes (linked, page and inline) kept as lists of CSS attributes, the selector that names the
// classes of an element, and the style an element gets by applying its classes in order.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Infragistics.Documents
{
	internal enum AttributeType
	{
		Normal,
		Comment
	}

	// The CSS values an element ends up with, by keyword.
	internal partial class CssStyle
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal void Set(CssAttribute attribute, bool overwrite)
		{
			if (attribute.Type != AttributeType.Normal)
				return;
			if (overwrite || !values.ContainsKey(attribute.Keyword))
				values[attribute.Keyword] = attribute.Value;
		}
	}

	// The classes of an element: its own and those it inherits from its parents.
	internal partial class CssSelector
	{
		private readonly List<string> classNames = new List<string>();
		private readonly List<string> inheritedClassNames = new List<string>();

		public IList<string> ClassNames { get { return classNames; } }
		public IList<string> InheritedClassNames { get { return inheritedClassNames; } }

		public string Key
		{
			get { return string.Join(" ", inheritedClassNames) + "|" + string.Join(" ", classNames); }
		}

		public void AddClasses(string classes)
		{
			if (!string.IsNullOrEmpty(classes))
				classNames.AddRange(classes.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}

	// Style classes by name, each a list of CSS attributes.
	internal class CssClassCollection
	{
		private readonly Dictionary<string, List<CssAttribute>> classes = new Dictionary<string, List<CssAttribute>>(StringComparer.OrdinalIgnoreCase);

		// Adds (or extends) a class from its CSS text, e.g. "color: red; font-weight: bold".
		public void AddClass(string className, string cssText)
		{
			List<CssAttribute> attributes;
			if (!classes.TryGetValue(className, out attributes))
				classes[className] = attributes = new List<CssAttribute>();
			foreach (string declaration in (cssText ?? string.Empty).Split(';'))
			{
				int colon = declaration.IndexOf(':');
				if (colon <= 0)
					continue;
				string value = declaration.Substring(colon + 1).Trim();
				bool important = value.EndsWith("!important", StringComparison.OrdinalIgnoreCase);
				if (important)
					value = value.Substring(0, value.Length - "!important".Length).Trim();
				attributes.Add(new CssAttribute(declaration.Substring(0, colon).Trim(), value, attributes.Count, important, true));
			}
		}

		// Adds the classes of a style sheet's text: each rule ".name { ... }" (of a selector list,
		// the class each selector ends with).
		public void AddStyles(string css)
		{
			css = System.Text.RegularExpressions.Regex.Replace(css ?? string.Empty, @"/\*.*?\*/", string.Empty, System.Text.RegularExpressions.RegexOptions.Singleline);
			foreach (System.Text.RegularExpressions.Match rule in System.Text.RegularExpressions.Regex.Matches(css, @"([^{}]+)\{([^}]*)\}"))
				foreach (string selector in rule.Groups[1].Value.Split(','))
				{
					System.Text.RegularExpressions.Match name = System.Text.RegularExpressions.Regex.Match(selector, @"\.([-\w]+)\s*$");
					if (name.Success)
						AddClass(name.Groups[1].Value, rule.Groups[2].Value);
				}
		}

		// Copies the attributes of the named classes, in the order named, into the style.
		public void ApplyStyles(CssStyle style, IList<string> classNames, bool overwrite)
		{
			foreach (string name in classNames)
			{
				List<CssAttribute> attributes;
				if (classes.TryGetValue(name, out attributes))
					foreach (CssAttribute attribute in attributes)
						style.Set(attribute, overwrite || attribute.Important);
			}
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, List<CssAttribute>> entry in classes)
			{
				text.Append('.').Append(entry.Key).Append(" {");
				foreach (CssAttribute attribute in entry.Value)
					text.Append(' ').Append(attribute.Keyword).Append(": ").Append(attribute.Value).Append(';');
				text.AppendLine(" }");
			}
			return text.ToString();
		}
	}

	// Classes of the style sheets the page links.
	internal class LinkedStyleCollection : CssClassCollection
	{
	}

	// Inline styles of elements, each kept as a generated class.
	internal class InlineStyleCollection : CssClassCollection
	{
		private int count;

		// Keeps the inline style as a new class and returns the class name.
		public string AddStyle(string cssText)
		{
			if (string.IsNullOrEmpty(cssText))
				return string.Empty;
			string name = "inline" + (++count);
			AddClass(name, cssText);
			return name;
		}
	}

	// The drawing resources of a style sheet (fonts, images), released with it; the exporter that
	// measured with them is not part of the build, so it holds none.
	internal class GraphicsCache : IDisposable
	{
		public GraphicsCache(StyleSheet owner)
		{
		}

		void IDisposable.Dispose()
		{
		}
	}
}
