// Stand-in for the report document model of the vendor's document library (Infragistics.Documents.Report,
// library not available) and for the exporter's ReportElement/ReportTable bases, as part 021's
// ReportRow, ReportCell and ReportCaption use them: an in-memory document of tables, rows, cells and
// text runs, whose elements take their background, borders, paddings, alignment, width, height and
// font from the CSS the style sheet resolves for them. Written from the callers in this repo only;
// no PDF/XPS writer is rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web.UI.WebControls;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents.Report.Text;

namespace Infragistics.Documents.Report
{
	public class Background
	{
		public Background(Color color)
		{
			Color = color;
		}

		public Color Color { get; private set; }
	}

	// A border line of one side.
	public class Border
	{
		public Border(Color color, float width, string style)
		{
			Color = color;
			Width = width;
			Style = style;
		}

		public Color Color { get; private set; }
		public float Width { get; private set; }
		public string Style { get; private set; }
	}

	// The border lines of an element's sides (null: no line).
	public class Borders
	{
		public Border Left { get; set; }
		public Border Right { get; set; }
		public Border Top { get; set; }
		public Border Bottom { get; set; }
	}

	public class Paddings
	{
		public float Left { get; set; }
		public float Right { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }
	}

	// A width in points, or a share (percent) of the width of the container.
	public class Width
	{
		public Width(float value, bool relative)
		{
			Value = value;
			Relative = relative;
		}

		public float Value { get; private set; }
		public bool Relative { get; private set; }
	}

	// A height in points, or as high as the content needs (AutoSize).
	public class Height
	{
		public Height(float value, bool autoSize)
		{
			Value = value;
			AutoSize = autoSize;
		}

		public float Value { get; private set; }
		public bool AutoSize { get; private set; }
	}

	public enum ContentAlignment { Left, Center, Right }

	public enum TextAlignment { Left, Center, Right, Justify }
}

namespace Infragistics.Documents.Report.Text
{
	// The font and colour of a text run.
	public class Style
	{
		public Style(Font font, Color color)
		{
			Font = font;
			Color = color;
		}

		public Font Font { get; private set; }
		public Color Color { get; private set; }
	}

	public class Hyperlink
	{
		public Hyperlink(string url)
		{
			Url = url;
		}

		public string Url { get; private set; }
	}

	// One piece of text with its style and link.
	public class TextRun
	{
		internal TextRun(string text, Style style, Hyperlink hyperlink)
		{
			Text = text;
			Style = style;
			Hyperlink = hyperlink;
		}

		public string Text { get; private set; }
		public Style Style { get; private set; }
		public Hyperlink Hyperlink { get; private set; }
	}

	public interface IText
	{
		void AddContent(string text, Style style);
		void AddContent(string text, Style style, Hyperlink hyperlink);
		Style Style { get; set; }
		Width Width { get; set; }
		Height Height { get; set; }
		Borders Borders { get; set; }
		TextAlignment Alignment { get; set; }
	}

	public class TextElement : IText
	{
		private readonly List<TextRun> runs = new List<TextRun>();

		public IList<TextRun> Runs { get { return runs; } }

		public void AddContent(string text, Style style)
		{
			AddContent(text, style, null);
		}

		public void AddContent(string text, Style style, Hyperlink hyperlink)
		{
			runs.Add(new TextRun(text, style, hyperlink));
		}

		// The style of the element; a new style reaches the text already in it.
		public Style Style
		{
			get { return style; }
			set
			{
				style = value;
				for (int i = 0; i < runs.Count; i++)
					runs[i] = new TextRun(runs[i].Text, value, runs[i].Hyperlink);
			}
		}
		private Style style;

		public Width Width { get; set; }
		public Height Height { get; set; }
		public Borders Borders { get; set; }
		public TextAlignment Alignment { get; set; }
	}
}

namespace Infragistics.Documents.Report.Table
{
	public partial interface ITable
	{
		ITableRow AddRow();
	}

	public interface ITableRow
	{
		bool KeepSolid { get; set; }
		ITableCell AddCell();
	}

	public interface ITableCell
	{
		IText AddText();
		ITable AddTable();
		Background Background { get; set; }
		Borders Borders { get; set; }
		Paddings Paddings { get; set; }
		ContentAlignment Alignment { get; set; }
		Width Width { get; set; }
	}

	public class TableElement : ITable
	{
		private readonly List<TableRowElement> rows = new List<TableRowElement>();

		public IList<TableRowElement> Rows { get { return rows; } }

		public ITableRow AddRow()
		{
			TableRowElement row = new TableRowElement();
			rows.Add(row);
			return row;
		}
	}

	public class TableRowElement : ITableRow
	{
		private readonly List<TableCellElement> cells = new List<TableCellElement>();

		public IList<TableCellElement> Cells { get { return cells; } }

		public bool KeepSolid { get; set; }

		public ITableCell AddCell()
		{
			TableCellElement cell = new TableCellElement();
			cells.Add(cell);
			return cell;
		}
	}

	public class TableCellElement : ITableCell
	{
		private readonly List<object> content = new List<object>();

		// The texts and tables of the cell, in order.
		public IList<object> Content { get { return content; } }

		public IText AddText()
		{
			TextElement text = new TextElement();
			content.Add(text);
			return text;
		}

		public ITable AddTable()
		{
			TableElement table = new TableElement();
			content.Add(table);
			return table;
		}

		public Background Background { get; set; }
		public Borders Borders { get; set; }
		public Paddings Paddings { get; set; }
		public ContentAlignment Alignment { get; set; }
		public Width Width { get; set; }
	}
}

namespace Infragistics.Documents
{
	internal partial class CssSelector
	{
		// Takes the classes of a parent element (its own and those it inherits) as inherited ones.
		public void AddInheritedClasses(Infragistics.Web.UI.GridControls.ReportElement parent)
		{
			if (parent == null)
				return;
			foreach (string name in parent.Selector.InheritedClassNames)
				InheritedClassNames.Add(name);
			foreach (string name in parent.Selector.ClassNames)
				InheritedClassNames.Add(name);
		}
	}

	// The CSS values of an element as the report elements read and apply them.
	internal partial class CssStyle
	{
		internal class SideUnits
		{
			public Unit Left;
			public Unit Right;
		}

		internal class SideBorder
		{
			public Unit Width;
		}

		internal class BorderSides
		{
			public SideBorder Left = new SideBorder();
			public SideBorder Right = new SideBorder();
		}

		private string Value(string keyword)
		{
			string value;
			return values.TryGetValue(keyword, out value) ? value : null;
		}

		private Unit UnitOf(params string[] keywords)
		{
			foreach (string keyword in keywords)
			{
				string value = Value(keyword);
				if (!string.IsNullOrEmpty(value))
				{
					// Only the first space-separated token is parsed, so in this stub "padding:
					// 2px 8px" gives 2px to every side, whereas CSS gives 2px to top and bottom
					// and 8px to left and right. A token that Unit.Parse rejects is skipped, and
					// the next keyword is tried.
					try { return Unit.Parse(value.Trim().Split(' ')[0], CultureInfo.InvariantCulture); }
					catch (FormatException) { }
					catch (ArgumentOutOfRangeException) { }
				}
			}
			return Unit.Empty;
		}

		private Color ColorOf(params string[] keywords)
		{
			foreach (string keyword in keywords)
			{
				string value = Value(keyword);
				if (!string.IsNullOrEmpty(value))
				{
					try { return ColorTranslator.FromHtml(value.Trim()); }
					catch (Exception) { }
				}
			}
			return Color.Empty;
		}

		public Unit Width { get { return UnitOf("width"); } }

		public SideUnits Padding
		{
			get { return new SideUnits { Left = UnitOf("padding-left", "padding"), Right = UnitOf("padding-right", "padding") }; }
		}

		public BorderSides Border
		{
			get
			{
				BorderSides sides = new BorderSides();
				sides.Left.Width = BorderStyleOf("left") == null ? Unit.Empty : UnitOf("border-left-width", "border-width");
				sides.Right.Width = BorderStyleOf("right") == null ? Unit.Empty : UnitOf("border-right-width", "border-width");
				return sides;
			}
		}

		private string BorderStyleOf(string side)
		{
			string style = Value("border-" + side + "-style") ?? Value("border-style");
			return string.IsNullOrEmpty(style) || style == "none" || style == "hidden" ? null : style;
		}

		private Border BorderOf(string side)
		{
			string style = BorderStyleOf(side);
			if (style == null)
				return null;
			Unit width = UnitOf("border-" + side + "-width", "border-width");
			// When no width is given, this stub draws a 1-point line, while the initial CSS
			// border-width is medium.
			return new Border(ColorOf("border-" + side + "-color", "border-color"), width.IsEmpty ? 1 : (float)width.Value, style);
		}

		private static float Points(Unit unit)
		{
			// The number is taken as it stands whatever its unit, so "12px" and "1em" become 12
			// and 1 in this stub. CSS converts pixels to points at 0.75 each, so 12px is 9pt.
			return unit.IsEmpty ? 0 : (float)unit.Value;
		}

		public void ApplyBackground(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			Color color = ColorOf("background-color", "background");
			if (!color.IsEmpty)
				element.Background = new Background(color);
		}

		public void ApplyBorders(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			element.Borders = new Borders { Left = BorderOf("left"), Right = BorderOf("right"), Top = BorderOf("top"), Bottom = BorderOf("bottom") };
		}

		public void ApplyPadding(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			element.Paddings = new Paddings
			{
				Left = Points(UnitOf("padding-left", "padding")),
				Right = Points(UnitOf("padding-right", "padding")),
				Top = Points(UnitOf("padding-top", "padding")),
				Bottom = Points(UnitOf("padding-bottom", "padding"))
			};
		}

		public void ApplyAlignment(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			string align = Value("text-align");
			if (string.IsNullOrEmpty(align))
				return;
			align = align.Trim().ToLowerInvariant();
			Infragistics.Web.UI.GridControls.ReportCell cell = element as Infragistics.Web.UI.GridControls.ReportCell;
			if (cell != null)
				cell.Alignment = align == "center" ? Report.ContentAlignment.Center : align == "right" ? Report.ContentAlignment.Right : Report.ContentAlignment.Left;
			Infragistics.Web.UI.GridControls.ReportCaption caption = element as Infragistics.Web.UI.GridControls.ReportCaption;
			if (caption != null)
				caption.Alignment = align == "center" ? TextAlignment.Center : align == "right" ? TextAlignment.Right : align == "justify" ? TextAlignment.Justify : TextAlignment.Left;
		}

		public void ApplyWidth(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			Unit width = Width;
			if (!width.IsEmpty)
				element.Width = new Width((float)width.Value, width.Type == UnitType.Percentage);
		}

		public void ApplyHeight(Infragistics.Web.UI.GridControls.ReportElement element, bool autoSize)
		{
			Unit height = UnitOf("height");
			element.Height = height.IsEmpty || height.Type == UnitType.Percentage ? new Height(0, autoSize) : new Height((float)height.Value, autoSize);
		}

		public void ApplyFont(Infragistics.Web.UI.GridControls.ReportElement element)
		{
			Font font = element.CustomFont;
			if (font == null)
			{
				string family = Value("font-family");
				// Only the first family named is used, so "Verdana, Arial" becomes Verdana with no
				// fallback. CSS falls back through the list when a font is not available.
				family = string.IsNullOrEmpty(family) ? FontFamily.GenericSansSerif.Name : family.Split(',')[0].Trim().Trim('"', '\'');
				Unit size = UnitOf("font-size");
				FontStyle style = FontStyle.Regular;
				string weight = Value("font-weight");
				// Only bold, bolder and 700 make the font bold here, so 800 and 900 stay regular.
				// In CSS, any weight of 600 and above is bold.
				if (weight != null && (weight.Trim() == "bold" || weight.Trim() == "bolder" || weight.Trim() == "700"))
					style |= FontStyle.Bold;
				// The comparison is exact, so "Italic", "italic " and oblique all stay upright in
				// this stub. CSS keywords are case-insensitive, and CSS also slants oblique text.
				if (Value("font-style") == "italic")
					style |= FontStyle.Italic;
				string decoration = Value("text-decoration");
				if (decoration != null && decoration.Contains("underline"))
					style |= FontStyle.Underline;
				// When no font-size is given, the stub uses 10. A given size keeps its number
				// whatever its unit, so 16px gives a 16-point font.
				font = new Font(family, size.IsEmpty ? 10 : (float)size.Value, style);
			}
			Color color = ColorOf("color");
			element.Style = new Report.Text.Style(font, color.IsEmpty ? Color.Black : color);
		}
	}
}

namespace Infragistics.Web.UI.GridControls
{
	using Infragistics.Documents;

	// An element of the exported report: its document element, its parent, and the CSS classes it
	// resolves its style from.
	internal abstract class ReportElement
	{
		protected object element;
		protected ReportElement parent;
		protected CssSelector cssSelector = new CssSelector();
		private CssStyle cssStyle;

		public object Element { get { return element; } }
		public ReportElement Parent { get { return parent; } }
		internal CssSelector Selector { get { return cssSelector; } }
		public CssStyle CssStyle { get { return cssStyle; } }

		// A font that replaces the one the style sheet gives.
		public Font CustomFont { get; set; }

		public abstract StyleSheet Stylesheet { get; }

		// Resolves the element's style from its classes and inline styles and applies it.
		protected void ApplyStyleSheet(string classes, string styles)
		{
			cssStyle = ApplyStyleInheritance(classes, styles);
			if (cssStyle != null)
				ApplyStyle(cssStyle);
		}

		protected abstract CssStyle ApplyStyleInheritance(string classes, string styles);

		protected abstract void ApplyStyle(CssStyle style);

		public virtual Background Background { get; set; }
		public virtual Borders Borders { get; set; }
		public virtual Paddings Paddings { get; set; }
		public virtual Width Width { get; set; }
		public virtual Height Height { get; set; }
		public virtual Infragistics.Documents.Report.Text.Style Style { get; set; }
	}

	// A table of the exported report, with the style sheet its rows and cells resolve their
	// styles from.
	internal class ReportTable : ReportElement
	{
		private readonly StyleSheet stylesheet;

		public ReportTable(ITable element, ReportElement parent, StyleSheet stylesheet, string classes, string styles)
		{
			this.element = element;
			this.parent = parent;
			this.stylesheet = stylesheet;
			AutoSize = true;
			ApplyStyleSheet(classes, styles);
		}

		public ITable TableElement { get { return (ITable)element; } }

		public override StyleSheet Stylesheet { get { return stylesheet; } }

		// Whether neighbouring cells share their borders (CSS border-collapse: collapse).
		public bool BorderCollapse { get; set; }

		// Whether the rows are as high as their content needs.
		public bool AutoSize { get; set; }

		protected override CssStyle ApplyStyleInheritance(string classes, string styles)
		{
			if (stylesheet == null)
				return null;
			cssSelector.AddClasses(classes);
			if (!string.IsNullOrEmpty(styles))
				cssSelector.AddClasses(stylesheet.InlineClasses.AddStyle(styles));
			return stylesheet.GetStyleObject(cssSelector);
		}

		protected override void ApplyStyle(CssStyle style)
		{
			BorderCollapse = style.IsBorderCollapse;
		}
	}
}

namespace Infragistics.Documents
{
	internal partial class CssStyle
	{
		internal bool IsBorderCollapse { get { return string.Equals(Value("border-collapse"), "collapse", StringComparison.OrdinalIgnoreCase); } }
	}
}
