/*
 * Wraps the rows, cells and text runs of a report table so that grid output can be styled with CSS
 * classes and inline styles. Each wrapper stores its document element and its parent, then calls
 * ApplyStyleSheet in its constructor. Each class overrides ApplyStyleInheritance to build a CSS
 * selector from band, column, row and cell classes, and overrides ApplyStyle to write the resolved
 * style onto its element. A cell or caption finds its stylesheet by walking up through its parents
 * to the table. Rows number their cells in order, and cells use that number and the row index to
 * collapse shared borders.
 */
using System;
using System.Web.UI;
using System.Web;

using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents;


namespace Infragistics.Web.UI.GridControls
{
    #region ReportRow

    /// <summary>
    /// A row of a report table; it holds the band and row classes that its cells later add to their
    /// own selectors.
    /// </summary>
    internal class ReportRow : ReportElement
    {
        #region Member Variables

        /// <summary>
        /// Incremented by each AddCell, so the cells of a row get the indexes 0, 1, 2 and so on in
        /// creation order.
        /// </summary>
        private int cellCount = 0; // row cells count
        private string _bandClasses;
        private string _rowClasses;
        private int _index;

        #endregion

        #region Constructor

        /// <summary>
        /// The parent must be assigned before ApplyStyleSheet runs, because Stylesheet reads the
        /// table through the parent.
        /// </summary>
        public ReportRow(ITableRow element, ReportTable parent, int index, string bandStyleClasses, string rowStyleClasses, string styles, bool allowSplit)
        {
            this.element = element;
            this.parent = parent;
            this._bandClasses = bandStyleClasses;
            this._rowClasses = rowStyleClasses;
            this._index = index;
            // Passing allowSplit as false sets KeepSolid, so the row is kept whole rather than
            // split.
            element.KeepSolid = ! allowSplit;
            ApplyStyleSheet(null, styles);
        }

        #endregion

        #region Methods
        /// <summary>
        /// With no stylesheet on the table, the method returns null and adds no classes. Otherwise
        /// the band classes are added, then the row classes, then an optional inline class.
        /// </summary>
        protected override CssStyle ApplyStyleInheritance(string classes, string styles)
        {
            if (this.Stylesheet == null) return null;

            cssSelector.AddClasses(this.BandClasses);
            cssSelector.AddClasses(this.RowClasses);

            if (styles != null)
            {
                // The inline styles are registered as a generated class, and its name is appended
                // to _rowClasses. Cells created after this point then pick it up through
                // RowClasses.
                string newClassName = this.Stylesheet.InlineClasses.AddStyle(styles);
                cssSelector.AddClasses(newClassName);
                this._rowClasses += " " + newClassName;
            }
            return this.Stylesheet.GetStyleObject(cssSelector);
        } // ApplyStyleInheritance

        /// <summary>
        /// Creates the document cell and wraps it, passing the current count as the cell index
        /// before incrementing it.
        /// </summary>
        public ReportCell AddCell(string columnClasses, string cellClasses, string defaultStyles, string inlineStyles)
        {
            ITableCell element = RowElement.AddCell();
            return new ReportCell(element, this, this.cellCount++, columnClasses, cellClasses, defaultStyles, inlineStyles);
        } // AddCell

        #endregion
        /// <summary>
        /// The row element gets no style properties of its own. Its classes reach the document only
        /// through the cells, which include BandClasses and RowClasses in their selectors.
        /// </summary>
        protected override void ApplyStyle(CssStyle style)
        {
            
        }

        #region Properties

        public string BandClasses
        {
            get { return this._bandClasses; }
        }

        public string RowClasses
        {
            get { return this._rowClasses; }
        }

        public ITableRow RowElement
        {
            get { return (ITableRow)this.Element; }
        }

        /// <summary>
        /// The parent is always the ReportTable passed to the constructor, so this cast follows
        /// from that argument's type.
        /// </summary>
        public ReportTable Table
        {
            get { return (ReportTable) base.parent; }
        }

        public override StyleSheet Stylesheet
        {
            get { return this.Table.Stylesheet; }
        }

        public int Index
        {
            get { return this._index; }
        }
        #endregion
    } // ReportRow 
    #endregion

    #region ReportCell

    /// <summary>
    /// A table cell that combines default, band, column, row, cell and inline styling, and can hold
    /// text or a nested table.
    /// </summary>
    internal class ReportCell : ReportElement
    {
        #region Member Variables

        /// <summary>
        /// Applied only when it is not null or empty, as an extra generated class at the start of
        /// the cell's selector.
        /// </summary>
        private string defaultStyles; // id=1226
        private string _columnClasses;
        private string _cellClasses;
        private int _index;
        #endregion

        #region Constructor

        /// <summary>
        /// defaultStyles must be stored before ApplyStyleSheet, because ApplyStyleInheritance reads
        /// it.
        /// </summary>
        public ReportCell(ITableCell element, ReportRow parent, int index, string columnClasses, string cellClasses, string defaultStyles, string inlineStyles)
        {
            this.element = element;
            this.parent = parent;
            this._cellClasses = cellClasses;
            this._columnClasses = columnClasses;
            this._index = index;

            // id=1226
            this.defaultStyles = defaultStyles;

            ApplyStyleSheet(null, inlineStyles);
        } // ctor

        #endregion

        #region Methods
        /// <summary>
        /// Classes are added in a fixed order: the defaults, then band, column, row and cell
        /// classes, and last a generated class holding the inline and border-collapse styles.
        /// </summary>
        protected override CssStyle ApplyStyleInheritance(string classes, string styles)
        {
            if (this.Stylesheet == null) return null;

            //id=1226
            // Apply default styles for all the grid cells except the header and footer.
            if (!String.IsNullOrEmpty(defaultStyles))
                cssSelector.AddClasses(this.Stylesheet.InlineClasses.AddStyle(defaultStyles.ToString()));

            cssSelector.AddClasses(this.Row.BandClasses);
            cssSelector.AddClasses(this.ColumnClasses);
            cssSelector.AddClasses(this.Row.RowClasses);
            cssSelector.AddClasses(this.CellClasses);

            StyleBuilder sb = new StyleBuilder();
            sb.AddStyle(styles);

            // When the table collapses borders, every cell except those in the first column drops
            // its left border, and every cell except those in the first row drops its top border.
            // For example, cell 2 of row 3 loses both, while cell 0 of row 0 keeps all four. This
            // keeps neighbouring cells from drawing a doubled border.
            if (this.Row.Table.BorderCollapse)
            {
                if (this.Index != 0)
                    sb.AddStyle("border-left-style", "none");

                if (this.Row.Index != 0)
                    sb.AddStyle("border-top-style", "none");
            }

            // The builder's output is registered as a class even when neither the inline styles
            // nor the collapse rules added anything.
            cssSelector.AddClasses(this.Stylesheet.InlineClasses.AddStyle(sb.ToString()));

            return this.Stylesheet.GetStyleObject(cssSelector);
        } // ApplyStyleInheritance

        /// <summary>
        /// Writes background, borders, padding, alignment and width through the overriding
        /// properties below, which forward them to the document cell.
        /// </summary>
        protected override void ApplyStyle(CssStyle style)
        {
            style.ApplyBackground(this);
            style.ApplyBorders(this);
            style.ApplyPadding(this);
            style.ApplyAlignment(this);
            style.ApplyWidth(this);
        }

        /// <summary>
        /// Same as the other overload, except that the caption uses the given font.
        /// </summary>
        public ReportCaption AddText(string text, string url, System.Drawing.Font customFont)
        {
            Infragistics.Documents.Report.Text.IText element = this.CellElement.AddText();
            return new ReportCaption(text, url, element, this, customFont);
        }// AddText

        public ReportCaption AddText(string text, string url)
        {
            Infragistics.Documents.Report.Text.IText element = this.CellElement.AddText();
            return new ReportCaption(text, url, element, this);
        }// AddText

        /// <summary>
        /// The nested table shares this cell's stylesheet and has this cell as its parent.
        /// </summary>
        public ReportTable AddTable(string classes, string styles)
        {
            return new ReportTable(this.CellElement.AddTable(), this, this.Stylesheet, classes, styles);
        }// AddTable

        #endregion

        #region Properties
        /// <summary>
        /// The overrides below forward to CellElement, so values set from the resolved style land
        /// on the document cell.
        /// </summary>
        public override Infragistics.Documents.Report.Background Background
        {
            get { return this.CellElement.Background; }
            set { this.CellElement.Background = value; }
        }

        public override Borders Borders
        {
            get { return this.CellElement.Borders; }
            set { this.CellElement.Borders = value; }
        }

        public override Paddings Paddings
        {
            get { return this.CellElement.Paddings; }
            set { this.CellElement.Paddings = value; }
        }

        public ContentAlignment Alignment
        {
            get { return this.CellElement.Alignment; }
            set { this.CellElement.Alignment = value; }
        }

        public override Width Width
        {
            get { return this.CellElement.Width; }
            set { this.CellElement.Width = value; }
        }

        public string ColumnClasses
        {
            get { return this._columnClasses; }
        }

        public string CellClasses
        {
            get { return this._cellClasses; }
        }

        public ITableCell CellElement
        {
            get { return (ITableCell)this.Element; }
        }

        /// <summary>
        /// The parent is always the ReportRow given to the constructor.
        /// </summary>
        public ReportRow Row
        {
            get { return (ReportRow) this.parent; }
        }

        public override StyleSheet Stylesheet
        {
            get { return this.Row.Table.Stylesheet; }
        }

        public int Index
        {
            get { return this._index; }
        }
        #endregion
    } // ReportCell 
    #endregion

    #region ReportCaption

    /// <summary>
    /// A run of text, optionally a hyperlink, placed inside a cell or another report element.
    /// </summary>
    internal class ReportCaption : ReportElement
    {
        #region Member Variables

        private string _text;

        #endregion

        #region Constructor

        /// <summary>
        /// The content is added with the element's current style. A hyperlink is attached only when
        /// the url is not null and not empty.
        /// </summary>
        public ReportCaption(
            string text, string url, 
            Infragistics.Documents.Report.Text.IText element,
            ReportElement parent)
        {
            this.element = element;
            this.parent = parent;

            this._text = text;
            if (string.IsNullOrEmpty(url))
                this.TextElement.AddContent(text, element.Style);
            else
                this.TextElement.AddContent(text, element.Style, new Infragistics.Documents.Report.Text.Hyperlink(url));

            // A caption has no classes or inline styles of its own; it inherits classes from its
            // parent.
            ApplyStyleSheet(null, null);
        } // ctor

        public ReportCaption(
            string text, string url,
            Infragistics.Documents.Report.Text.IText element,
            ReportElement parent, System.Drawing.Font customFont)
        {
            this.element = element;
            this.parent = parent;

            this._text = text;
            // CustomFont is set before the content is added and before the stylesheet is applied.
            this.CustomFont = customFont;

            if (string.IsNullOrEmpty(url))
                this.TextElement.AddContent(text, element.Style);
            else
                this.TextElement.AddContent(text, element.Style, new Infragistics.Documents.Report.Text.Hyperlink(url));

            ApplyStyleSheet(null, null);
        } // ctor

        #endregion

        #region Properties

        /// <summary>
        /// Taken directly from the parent, whatever kind of report element that parent is.
        /// </summary>
        public override StyleSheet Stylesheet
        {
            get { return parent.Stylesheet; }
        }

        #endregion

        #region Methods
        protected override CssStyle ApplyStyleInheritance(string classes, string styles)
        {
            if (this.Stylesheet == null) return null;

            cssSelector.AddInheritedClasses(this.Parent);

            // When the caption sits in a cell whose style has been resolved, the caption's width
            // is derived from that cell's width.
            if (Parent is ReportCell && parent.CssStyle != null)
            {
                StyleBuilder sb = new StyleBuilder();

                // set the width of this text element to the width of its cell less the paddings and borders
                if (!parent.CssStyle.Width.IsEmpty)
                {
                    if (parent.CssStyle.Width.Type == System.Web.UI.WebControls.UnitType.Pixel)
                    {
                        // Only the pixel-valued parts are subtracted. For example, a 200px cell
                        // with 5px left and right padding and 1px left and right borders gives 200
                        // - 5 - 5 - 1 - 1 = 188px.
                        double val = this.parent.CssStyle.Width.Value;

                        if (this.parent.CssStyle.Padding.Left.Type == System.Web.UI.WebControls.UnitType.Pixel)
                            val -= this.parent.CssStyle.Padding.Left.Value;

                        if (this.parent.CssStyle.Padding.Right.Type == System.Web.UI.WebControls.UnitType.Pixel)
                            val -= this.parent.CssStyle.Padding.Right.Value;

                        if (this.parent.CssStyle.Border.Left.Width.Type == System.Web.UI.WebControls.UnitType.Pixel)
                            val -= this.parent.CssStyle.Border.Left.Width.Value;

                        if (this.parent.CssStyle.Border.Right.Width.Type == System.Web.UI.WebControls.UnitType.Pixel)
                            val -= this.parent.CssStyle.Border.Right.Width.Value;

                        sb.AddStyle("width", val.ToString() + "px") ;
                    }
                    else
                    {
                        // When the cell width is not in pixels, the caption simply fills the cell.
                        sb.AddStyle("width", "100%");
                    } 
                }

                // The computed width is appended after any incoming styles and then registered as
                // one inline class.
                if (sb.HasStyles)
                    styles = styles + " " + sb.ToString();
            }
            cssSelector.AddClasses(this.Stylesheet.InlineClasses.AddStyle(styles));
            return this.Stylesheet.GetStyleObject(cssSelector);
        } // ApplyStyleInheritance
        protected override void ApplyStyle(CssStyle style)
        {
            style.ApplyFont(this);
            style.ApplyAlignment(this);
            style.ApplyWidth(this);

            // Inside a styled cell, height auto-sizing follows the table's AutoSize setting.
            // Everywhere else, height is auto-sized.
            if (Parent is ReportCell && parent.CssStyle != null)
                style.ApplyHeight(this, ((ReportCell)Parent).Row.Table.AutoSize);
            else
                style.ApplyHeight(this, true);
        } // ApplyStyle
        #endregion

        #region Properties - overrides
        /// <summary>
        /// These overrides forward to TextElement, so the style applied in ApplyStyle reaches the
        /// document text.
        /// </summary>
        public override Width Width
        {
            get { return this.TextElement.Width; }
            set { this.TextElement.Width = value; }
        }

        public override Borders Borders
        {
            get { return this.TextElement.Borders; }
            set { this.TextElement.Borders = value; }
        }

        public override Height Height
        {
            get { return this.TextElement.Height; }
            set { this.TextElement.Height = value; }
        }

        public override Infragistics.Documents.Report.Text.Style Style
        {
            get { return this.TextElement.Style; }
            set { this.TextElement.Style = value; }
        }

        public TextAlignment Alignment
        {
            get { return this.TextElement.Alignment; }
            set { this.TextElement.Alignment = value; }
        }

        public string Text
        {
            get { return this._text; }
        }

        public Infragistics.Documents.Report.Text.IText TextElement
        {
            get { return (Infragistics.Documents.Report.Text.IText)this.Element; }
        }
        #endregion
    } // ReportCaption 
    #endregion
}
