/*
 * Resolves CSS selectors to CssStyle objects by layering three style collections (linked, page and
 * inline classes), and caches each result by selector key so repeated lookups share one object.
 * The collections and a GraphicsCache are created lazily on first access, and disposal releases
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Text;

namespace Infragistics.Documents
{
	internal class StyleSheet : IDisposable
	{
		private GraphicsCache graphicsCache;
		LinkedStyleCollection linkedClasses;
		CssClassCollection pageClasses;
		InlineStyleCollection inlineClasses;

		Dictionary<String, CssStyle> styles = new Dictionary<string, CssStyle>();

		public StyleSheet()
		{
		}

		/// <summary>
		/// A null or empty key returns null and is never cached. The first request for a key builds
		/// the style, and later requests return that same instance, so classes added to the
		/// collections afterwards are not applied again to that key's style.
		/// </summary>
		public CssStyle GetStyleObject(CssSelector selector)
		{
			String key = selector.Key;

			if (String.IsNullOrEmpty(key))
			{
				return null;
			}

			if (styles.ContainsKey(key))
			{
				return styles[key];
			}

			CssStyle classStyle = CreateStyleObject(selector);

			styles.Add(key, classStyle);

			return classStyle;
		}

		/// <summary>
		/// Inherited class names are applied first with the flag false, then the selector's own
		/// class names with the flag true. Within each pass the order is linked, page, inline.
		/// </summary>
		private CssStyle CreateStyleObject(CssSelector selector)
		{
			CssStyle style = new CssStyle();

			if (selector.InheritedClassNames.Count > 0)
			{
				LinkedClasses.ApplyStyles(style, selector.InheritedClassNames, false);
				PageClasses.ApplyStyles(style, selector.InheritedClassNames, false);
				InlineClasses.ApplyStyles(style, selector.InheritedClassNames, false);
			}

			if (selector.ClassNames.Count > 0)
			{
				LinkedClasses.ApplyStyles(style, selector.ClassNames, true);
				PageClasses.ApplyStyles(style, selector.ClassNames, true);
				InlineClasses.ApplyStyles(style, selector.ClassNames, true);
			}

			return style;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(LinkedClasses.ToString());
			sb.AppendLine(PageClasses.ToString());
			sb.AppendLine(InlineClasses.ToString());
			return sb.ToString();
		}

		public GraphicsCache GraphicsCache
		{
			get
			{
				if (graphicsCache == null)
				{
					graphicsCache = new GraphicsCache(this);
				}
				return graphicsCache;
			}
		}

		public LinkedStyleCollection LinkedClasses
		{
			get
			{
				if (linkedClasses == null)
				{
					linkedClasses = new LinkedStyleCollection();
				}
				return linkedClasses;
			}
		}

		public CssClassCollection PageClasses
		{
			get
			{
				if (pageClasses == null)
				{
					pageClasses = new CssClassCollection();
				}
				return pageClasses;
			}
		}

		public InlineStyleCollection InlineClasses
		{
			get
			{
				if (inlineClasses == null)
				{
					inlineClasses = new InlineStyleCollection();
				}
				return inlineClasses;
			}
		}

		/// <summary>
		/// Reading the property creates a cache if none exists, so disposal always has an object to
		/// dispose. Clearing the field lets a later access build a fresh one.
		/// </summary>
		void IDisposable.Dispose()
		{
			((IDisposable)GraphicsCache).Dispose();
			graphicsCache = null;
		}
	}
}
