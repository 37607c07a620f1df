using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Windows.Forms
{
    /// <summary>
    /// Represents a column in a TreeTable.
    /// </summary>
    [ToolboxItem(false)]
    public class TreeColumn : TableColumn
    {
	/// <summary>
	/// Initializes a new instance of the TreeColumn class with default settings.
	/// </summary>
	public TreeColumn()
	{
	    _indent = defaultIndentValue;
	    _showPlusMinus = true;
	    _useBoldFontForParent = true;
	    _leafImageIndex = -1;
	    _expandedImageIndex = -1;
	    _collapsedImageIndex = -1;
	}

	/// <summary>
	/// Initializes a new instance of the TreeColumn class based on a specified property.
	/// </summary>
	public TreeColumn(PropertyDescriptor prop) : base(prop)
	{
	    _indent = defaultIndentValue;
	    _showPlusMinus = true;
	    _useBoldFontForParent = true;
	    _leafImageIndex = -1;
	    _expandedImageIndex = -1;
	    _collapsedImageIndex = -1;
	}

	/// <summary>
	/// Initializes a new instance of the TreeColumn class with a specified header and mapping name.
	/// </summary>
	public TreeColumn(string headerText, string mappingName) : base(headerText, mappingName)
	{
	    _indent = defaultIndentValue;
	    _showPlusMinus = true;
	    _useBoldFontForParent = true;
	    _leafImageIndex = -1;
	    _expandedImageIndex = -1;
	    _collapsedImageIndex = -1;
	}

	/// <summary>
	/// Occurs when the Indent property is changed on the control.
	/// </summary>
	[Category("Property Changed")]
	[Description("Occurs when the Indent property is changed on the control.")]
	public event EventHandler IndentChanged
	{
	    add	{ Events.AddHandler(EventIndent, value); }
	    remove { Events.RemoveHandler(EventIndent, value); }
	}

	/// <summary>
	/// Occurs when the LineStyle property is changed on the control.
	/// </summary>
	[Category("Property Changed")]
	[Description("Occurs when the LineStyle property is changed on the control.")]
	public event EventHandler LineStyleChanged
	{
	    add	{ Events.AddHandler(EventLineStyle, value); }
	    remove { Events.RemoveHandler(EventLineStyle, value); }
	}

	/// <summary>
	/// Occurs when the ShowPlusMinus property is changed on the control.
	/// </summary>
	[Category("Property Changed")]
	[Description("Occurs when the ShowPlusMinus property is changed on the control.")]
	public event EventHandler ShowPlusMinusChanged
	{
	    add	{ Events.AddHandler(EventShowPlusMinus, value); }
	    remove { Events.RemoveHandler(EventShowPlusMinus, value); }
	}

	/// <summary>
	/// Occurs when the UseBoldFontForParent property is changed on the control.
	/// </summary>
	[Category("Property Changed")]
	[Description("Occurs when the UseBoldFontForParent property is changed on the control.")]
	public event EventHandler UseBoldFontForParentChanged
	{
	    add	{ Events.AddHandler(EventUseBoldFontForParent, value); }
	    remove { Events.RemoveHandler(EventUseBoldFontForParent, value); }
	}

	/// <summary>
	/// Resolves against the table's current font, so the cached bold font is rebuilt whenever the
	/// table font changes.
	/// </summary>
	private Font GetFont(bool bold)
	{
	    return GetFont(Table.Font, bold);
	}

	/// <summary>
	/// Caches one bold variant of the most recent base font. A different base font disposes the old
	/// bold font and builds a new one, so a bold font returned earlier must not be held across
	/// calls with another font.
	/// </summary>
	private Font GetFont(Font font, bool bold)
	{
	    // Font.Equals compares family, size and style, so an equal font passed from another place
	    // reuses the cache and does not rebuild it.
	    if (_lastFont == null || _boldFont == null || !_lastFont.Equals(font)) {
		_boldFont?.Dispose();
		_boldFont = new Font(font, font.Style | FontStyle.Bold);
		_boldFontHeight = _boldFont.Height;
		_lastFont = font;
		_lastFontHeight = _lastFont.Height;
	    }

	    return bold ? _boldFont : _lastFont;
	}

	/// <summary>
	/// Heights of the two cached fonts are read from stored values. Any other font asks Font.Height
	/// each time.
	/// </summary>
	private int GetFontHeight(Font font)
	{
	    if (font == _boldFont)
		return _boldFontHeight;
	    else if (font == _lastFont)
		return _lastFontHeight;
	    return font.Height;
	}

	/// <summary>
	/// Gets the image rendered next to certain tree nodes.
	/// </summary>
	/// <param name="row"></param>
	/// <returns>An object of type Image.</returns>
	protected virtual Image GetImage(int row)
	{
	    // When none of the three images resolves, the node lookup is skipped and no image is
	    // drawn.
	    if (ExpandedImage == null && CollapsedImage == null && LeafImage == null)
		return null;
		
	    TreeTable table = Table;
	    object node = table.GetValueAt(row);
	    // A parent with zero children, or one that is collapsed, gets the collapsed image rather
	    // than the expanded one.
	    if (TreeModelView.IsLeaf(node))
		return LeafImage;
	    else if (TreeModelView.GetChildCount(node) != 0 && table.IsRowExpanded(node))
		return ExpandedImage;
	    else
		return CollapsedImage;
	}

	/// <summary>
	/// The pixel offset is depth times Indent: at the default indent of 20, a node two levels below
	/// a root starts 40 pixels in. A null node stays at the left edge.
	/// </summary>
	internal virtual int GetIndentOffset(int rowIndex)
	{
	    object node = Table.GetValueAt(rowIndex);
	    if (node == null)
		return 0;
	    return TreeModelUtil.GetDepth(TreeModelView, node) * _indent;
	}

	/// <summary>
	/// Gets the unwrapped height of the cell value (including borders and padding).
	/// </summary>
	/// <param name="g"></param>
	/// <param name="row"></param>
	/// <returns>An unwrapped height of the cell value.</returns>
	protected internal override int GetPreferredHeight(Graphics g, int row)
	{
	    string text = GetTextValue(row);
	    // A single default-height row is enough when wrapping is off, the text is empty, or the
	    // full unwrapped width already fits the column.
	    if (!WordWrapping || string.IsNullOrEmpty(text) || Width >= GetPreferredWidth(g, row))
		 return Table.DefaultRowHeight;

	    object node = Table.GetValueAt(row);
	    bool isParent = !TreeModelView.IsLeaf(node);
	     
	    int width = Width;

	    // Subtract out the image width and margins
	    Image image = GetImage(row);
	    if (image != null)
		width -= image.Width + 2;

	    // Leave extra space for the plus/minus sign and the grid lines
	    int expandButtonSize = (ShowPlusMinus || LineStyle != GridLineStyle.None) ? (_expandButtonSize + 5) : 0;

	    int indentOffset = GetIndentOffset(row);
	    // The wrap width can reach zero or below on deep nodes in narrow columns. It is passed to
	    // the measure calls unchanged.
	    width -= indentOffset + _leftmargin + expandButtonSize;

	    Font font = GetFont(isParent && UseBoldFontForParent);
	    Size size;
	    if (Table.UseCompatibleTextRendering)
		size = Size.Round(g.MeasureString(text, font, width, StringFormat));
	    else
		size = TextRenderer.MeasureText(g, text, font, new Size(width, int.MaxValue), GetTextFormatFlags(Table.RightToLeft == RightToLeft.Yes));
	    // The spacing is added above and below the text: 2 + 2 = 4 pixels beyond the measured
	    // height.
	    return size.Height + _spacing + _spacing;
	}

	/// <summary>
	/// Gets the unwrapped width of the cell value (including borders and padding)
	/// </summary>
	/// <param name="g"></param>
	/// <param name="row"></param>
	/// <returns>An unwrapped width of the cell value.</returns>
	protected internal override int GetPreferredWidth(Graphics g, int row)
	{
	    object node = Table.GetValueAt(row);
	    bool isParent = !TreeModelView.IsLeaf(node);
	    Font font = GetFont(isParent && UseBoldFontForParent);
	    Size size;
	    if (Table.UseCompatibleTextRendering)
		size = Size.Ceiling(g.MeasureString(GetTextValue(row), font, int.MaxValue, StringFormat));
	    else
		size = TextRenderer.MeasureText(g, GetTextValue(row), font, new Size(int.MaxValue, int.MaxValue), GetTextFormatFlags(Table.RightToLeft == RightToLeft.Yes));

	    Image image = GetImage(row);
	    if (image != null)
		size.Width += image.Width + _spacing;

	    // Leave extra space for the plus/minus sign and the grid lines
	    int expandButtonSize = (ShowPlusMinus || LineStyle != GridLineStyle.None) ? (_expandButtonSize + 5) : 0;

	    int indentOffset = GetIndentOffset(row);
	    size.Width += indentOffset + _leftmargin + expandButtonSize;

	    // The left margin is counted twice in total, once with the indent and once here, leaving
	    // space on both sides. Depth 1, indent 20, text 50: 50 + 20 + 4 + 14 + 4 = 92.
	    return size.Width + _leftmargin;
	}

	/// <summary>
	/// Gets a string representing the cell value.
	/// </summary>
	/// <param name="rowIndex"></param>
	/// <returns>A string representing the cell value.</returns>
	public override string GetTextValue(int rowIndex)
	{
	    object o = Table.GetValueAt(rowIndex);
	    // Rows whose value is not a node of the tree model show the value's own ToString rather
	    // than the column-mapped property.
	    if (TreeModel.Contains(o))
		return base.GetTextValue(rowIndex);
	    return o.ToString();
	}

	/// <summary>
	/// Determines whether the specified column was hit.
	/// </summary>
	/// <param name="p"></param>
	/// <param name="rowIndex"></param>
	/// <param name="bounds"></param>
	/// <param name="isRightToLeft"></param>
	/// <returns>true if the point is contained within the PlusMinus box; otherwise, false.</returns>
	protected internal virtual bool HitTestExpandButton(Point p, int rowIndex, Rectangle bounds, bool isRightToLeft)
	{
	    if (!ShowPlusMinus)
		return false;

	    object node = Table.GetValueAt(rowIndex);
	    if (node == null)
		return false;

	    // The button is hit-tested only on parents, matching Paint, which draws it only for them.
	    bool isParent = !Table.IsLeaf(node);

	    if (!isParent)
		return false;

	    Font font = GetFont(isParent && UseBoldFontForParent);

	    int indentOffset = GetIndentOffset(rowIndex);

	    // The button is centred on the first text line, not on the row. With a 13-pixel font: 2 +
	    // 6 - 4 = 8 pixels below the cell top.
	    int y = bounds.Y + (_spacing + (GetFontHeight(font) / 2)) - (_expandButtonSize / 2);
	    // In right-to-left layout the button sits at the right edge, so its left side is one
	    // button width in from the indented right position.
	    int x = isRightToLeft ? bounds.Right - indentOffset - _leftmargin - _expandButtonSize : bounds.X + indentOffset + _leftmargin;

	    // The bounds are half-open, matching the 9x9 area that PaintButton covers.
	    return p.X >= x && p.X < x + _expandButtonSize && p.Y >= y && p.Y < y + _expandButtonSize;
	}

	/// <summary>
	/// Called when the PlusMinus button has been clicked on.
	/// </summary>
	/// <param name="row"></param>
	protected internal virtual void OnExpandButtonClicked(int row)
	{
	    Table.ToggleExpandRow(row);
	}

	/// <summary>
	/// Called when the Indent property is changed.
	/// </summary>
	/// <param name="e"></param>
	protected virtual void OnIndentChanged(EventArgs e)
	{
	    FireEvent(EventIndent, e);
	}

	/// <summary>
	/// Called when the LineStyle property is changed.
	/// </summary>
	/// <param name="e"></param>
	protected virtual void OnLineStyleChanged(EventArgs e)
	{
	    FireEvent(EventLineStyle, e);
	}

	/// <summary>
	/// Called when the ShowPlusMinus property is changed.
	/// </summary>
	/// <param name="e"></param>
	protected virtual void OnShowPlusMinusChanged(EventArgs e)
	{
	    FireEvent(EventShowPlusMinus, e);
	}

	/// <summary>
	/// Called when the UseBoldFontForParent property is changed.
	/// </summary>
	/// <param name="e"></param>
	protected virtual void OnUseBoldFontForParentChanged(EventArgs e)
	{
	    FireEvent(EventUseBoldFontForParent, e);
	}

	/// <summary>
	/// Draws the gridlines and text for a cell corresponding to this column.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="bounds"></param>
	/// <param name="rowNum"></param>
	/// <param name="background"></param>
	/// <param name="foreground"></param>
	/// <param name="font"></param>
	/// <param name="isRightToLeft"></param>
	protected internal override void Paint(Graphics g, Rectangle bounds, int rowNum, Brush background, Brush foreground, Font font, bool isRightToLeft)
	{
	    if (background != null)
		g.FillRectangle(background, bounds);

	    if (font != null) {

		object node = Table.GetValueAt(rowNum);
		if (node != null) {
		    bool isParent = !Table.IsLeaf(node);
		    // The bold cache is keyed on the font passed in here, so painting with a font other
		    // than the table font swaps the cache that GetFont(bool) also uses.
		    font = GetFont(font, isParent && UseBoldFontForParent);

		    int indentOffset = GetIndentOffset(rowNum);

		    int y = bounds.Y + _spacing + (GetFontHeight(font) / 2) - (_expandButtonSize / 2);
		    int x = isRightToLeft ? bounds.Right - indentOffset - _leftmargin : bounds.X + indentOffset + _leftmargin;

		    // The clip is saved and restored in finally, so drawing is confined to this cell even
		    // if a draw call throws.
		    Region clip = g.Clip;
		    g.IntersectClip(bounds);
		    try	{
			Pen p = Table.CreateGridPen(LineStyle);
			int expandButtonSize = (ShowPlusMinus || p != null) ? (_expandButtonSize + 5) : 0;
			// indentBuffer is the distance from the cell's leading edge to where image and text
			// begin, measured from the right in right-to-left layout.
			int indentBuffer = isRightToLeft ? bounds.Right - (x - expandButtonSize) : (x + expandButtonSize) - bounds.X;

			// Draw gridlines
			if (p != null) {
			    try	{
				object parent = Table.GetParent(node);
				// The first-child test looks at the first root, not at this node's parent. Only
				// the very first row of the tree starts its vertical line at the node centre and
				// not at the cell top.
				bool isFirstChild = TreeModelUtil.GetFirstChild(TreeModelView, null) == node;
				bool isLastChild = (TreeModelUtil.GetLastChild(TreeModelView, parent) == node);
				int dashLength = DrawUtil.GetDashLength(p);

				int yTop = y + _expandButtonSize / 2;
				int yBottom = bounds.Top;

				int xDraw = x + (isRightToLeft ? -_expandButtonSize / 2 : _expandButtonSize / 2);

				if (dashLength != 0) {
				    // Adjust the position based on how the control is scrolled.
				    int verticalOffset = Table.VerticalOffset;
				    // Dash starts are aligned to absolute content position, so dashed lines stay
				    // continuous across rows while scrolling.
				    yBottom -=	(yBottom + verticalOffset) % dashLength;
				    // The horizontal connector is shifted to an even absolute position. This uses
				    // a fixed 2, not dashLength.
				    if ((yTop + verticalOffset) % 2 != 0)
					yTop--;
				}

				// Draw the vertical line from the node up to the parent
				g.DrawLine(p, xDraw, isFirstChild ? yTop : yBottom, xDraw, isLastChild ? yTop : bounds.Bottom);

				// Draw the connecting horizontal line from the vertical line to the node box
				g.DrawLine(p, xDraw, yTop, isRightToLeft ? bounds.Right - indentBuffer : bounds.X + indentBuffer, yTop);

				// Continue drawing vertical lines through all the parents
				if (parent != null) {
				    // Each ancestor level steps one indent toward the leading edge. A pass-through
				    // line is drawn there only when that ancestor has later siblings below it.
				    for (; parent != null; parent = Table.GetParent(parent))	{
					xDraw -= isRightToLeft ? -_indent : _indent;

					// Don't draw if at the last branch of the tree
					if (TreeModelUtil.GetLastChild(TreeModelView, Table.GetParent(parent)) != parent)
					    g.DrawLine(p, xDraw, yBottom, xDraw, bounds.Bottom);
				    }
				}
			    } finally {
				p.Dispose();
			    }
			}

			// Draw plus/minus button
			if (isParent && ShowPlusMinus) {
			    int xButton = x;
			    if (isRightToLeft)
				xButton -= _expandButtonSize;
			    // Without a foreground brush no pen is created, and PaintButton then skips the
			    // outline and the sign.
			    using (Pen pen = (foreground != null ? new Pen(foreground) : null))
				PaintButton(g, background, pen, xButton, y, _expandButtonSize, _expandButtonSize, Table.IsRowExpanded(node));
			}

			// Draw node image
			Image image = GetImage(rowNum);
			if (image != null) {
			    if (!isRightToLeft)
				g.DrawImage(image, bounds.X + indentBuffer, bounds.Y + _spacing + font.Height / 2 - image.Height / 2);
			    else
				g.DrawImage(image, bounds.Right - indentBuffer - image.Width, bounds.Y + _spacing + font.Height / 2 - image.Height / 2);
			    indentBuffer += image.Width + _spacing;
			}

			// Text renders to the right of the plus/minus button
			Rectangle r = bounds;
			// Text is drawn only when some width is left after the indent, button and image.
			if (foreground != null && r.Width > indentBuffer) {
			    if (!isRightToLeft)
				r.X += indentBuffer;
			    r.Width -= indentBuffer;

			    string text = GetTextValue(rowNum);
			    r.Y += _spacing;

			    if (Table.UseCompatibleTextRendering) {
				using (StringFormat clone = (StringFormat)StringFormat.Clone()) {
				    // LineLimit keeps partially visible wrapped lines from being drawn in rows
				    // that are at least default height.
				    if (WordWrapping && r.Height >= Table.DefaultRowHeight)
					clone.FormatFlags |= StringFormatFlags.LineLimit;

				    if (isRightToLeft)
					clone.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

				    g.DrawString(text, font, foreground, r, clone);
				}
			    } else {
				// TextRenderer needs a colour, so text is drawn only for solid brushes. Line
				// breaks are flattened to spaces for this path.
				if (foreground is SolidBrush)
				    TextRenderer.DrawText(g, text.Replace("\r\n", " "), font, r, ((SolidBrush)foreground).Color, GetTextFormatFlags(isRightToLeft));
			    }
			}
		    } finally {
			g.Clip = clip;
		    }
		}
	    }
	}

	/// <summary>
	/// Paints the button (expand/collapse) used to indicate the expanded or collapsed state for a node in a tree control.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="background"></param>
	/// <param name="foreground"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="w"></param>
	/// <param name="h"></param>
	/// <param name="expanded"></param>
	protected virtual void PaintButton(Graphics g, Brush background, Pen foreground, int x, int y, int w, int h, bool expanded)
	{
	    // Themed glyphs are used on screen only. Printing, or a theme without the glyph element,
	    // falls back to the drawn box.
	    if (!Table.IsPrinting() && Application.RenderWithVisualStyles) {
		// Vista theme painting
		System.Windows.Forms.VisualStyles.VisualStyleElement element = expanded ?
		    System.Windows.Forms.VisualStyles.VisualStyleElement.TreeView.Glyph.Opened :
		    System.Windows.Forms.VisualStyles.VisualStyleElement.TreeView.Glyph.Closed;
		if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element)) {
		    System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(element);
		    renderer.DrawBackground(g, new Rectangle(x, y, w, h));
		    return;
		}
	    }
	    if (background != null)
		g.FillRectangle(background, x, y, w - 1, h - 1);
	    if (foreground != null) {
		g.DrawRectangle(foreground, x, y, w - 1, h - 1);

		// my holds the horizontal centre and mx the vertical centre. The horizontal stroke is the
		// minus, and the vertical stroke is added for the plus.
		int my = x + w / 2;
		int mx = y + h / 2;

		g.DrawLine(foreground, x + 2, mx, x + w - 3, mx);
		if (!expanded)
		    g.DrawLine(foreground, my, y + 2, my, y + h - 3);
	    }
	}

	/// <summary>
	/// -1 means no index is set, so it is left out of designer serialization.
	/// </summary>
	private bool ShouldSerializeCollapsedImageIndex()
	{
	    return !(_collapsedImageIndex == -1);
	}

	private bool ShouldSerializeExpandedImageIndex()
	{
	    return !(_expandedImageIndex == -1);
	}

	private bool ShouldSerializeLeafImageIndex()
	{
	    return !(_leafImageIndex == -1);
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it is in the collapsed state.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public Image CollapsedImage
	{
	    get { 
		// An explicitly assigned image takes precedence over an index into the image list.
		if (_collapsedImage == null && ImageList != null && CollapsedImageIndex >= 0)
		    return ImageList.Images[CollapsedImageIndex];
		return _collapsedImage; 
	    }
	    set {
		if (_collapsedImage != value) {
		    _collapsedImage = value;
		    // Assigning an image clears the index so the two sources do not both claim the slot.
		    if (_collapsedImage != null)
			CollapsedImageIndex = -1;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it is in the collapsed state.
	/// </summary>
	[TypeConverter(typeof(ImageIndexConverter))]
	[Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(UITypeEditor))]
	[Category("Appearance")]
	[Description("The image displayed next to a tree node when it is in the collapsed state.")]
	public int CollapsedImageIndex
	{
	    get {
		if (ImageList == null)
		    return -1;
		// An index past the end of the list is clamped to the last image. An empty list yields -1,
		// so the image getter does not index it.
		if (_collapsedImageIndex >= ImageList.Images.Count)
		    return ImageList.Images.Count - 1;
		return _collapsedImageIndex;
	    }
	    set {
		// Every negative value is stored as -1.
		if (value < 0)
		    value = -1;
		if (_collapsedImageIndex != value) {
		    _collapsedImageIndex = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it is in the expanded state.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Image ExpandedImage
	{
	    get { 
		if (_expandedImage == null && ImageList != null && ExpandedImageIndex >= 0)
		    return ImageList.Images[ExpandedImageIndex];
		return _expandedImage; 
	    }
	    set {
		if (_expandedImage != value) {
		    _expandedImage = value;
		    if (_expandedImage != null)
			ExpandedImageIndex = -1;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it is in the expanded state.
	/// </summary>
	[Category("Appearance")]
	[Description("The image displayed next to a tree node when it is in the expanded state.")]
	[TypeConverter(typeof(ImageIndexConverter))]
	[Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(UITypeEditor))]
	public int ExpandedImageIndex
	{
	    get {
		if (ImageList == null)
		    return -1;
		if (_expandedImageIndex >= ImageList.Images.Count)
		    return ImageList.Images.Count - 1;
		return _expandedImageIndex;
	    }
	    set {
		if (value < 0)
		    value = -1;
		if (_expandedImageIndex != value) {
		    _expandedImageIndex = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the width to indent tree node levels.
	/// </summary>
	[Description("The distance in pixels to indent each of the child tree levels.")]
	[DefaultValue(defaultIndentValue)]
	[Category("Appearance")]
	[Browsable(true)]
	public int Indent
	{
	    get {
		return _indent;
	    }
	    set {
		// Zero is accepted and draws all levels flush.
		if (value < 0)
		    throw new ArgumentOutOfRangeException("value must be a positive integer");
		if (value != _indent) {
		    _indent = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		    OnIndentChanged(EventArgs.Empty);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it has no children.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Image LeafImage
	{
	    get { 
		if (_leafImage == null && ImageList != null && LeafImageIndex >= 0)
		    return ImageList.Images[LeafImageIndex];
		return _leafImage; 
	    }
	    set {
		if (_leafImage != value) {
		    _leafImage = value;
		    if (_leafImage != null)
			LeafImageIndex = -1;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the image displayed next to a tree node when it has no children.
	/// </summary>
	[TypeConverter(typeof(ImageIndexConverter))]
	[Editor("QUAVANIA.Views.Windows.Forms.Design.ImageIndexEditor", typeof(UITypeEditor))]
	[Category("Appearance")]
	[Description("The image displayed next to a tree node when it has no children.")]
	public int LeafImageIndex
	{
	    get {
		if (ImageList == null)
		    return -1;
		if (_leafImageIndex >= ImageList.Images.Count)
		    return ImageList.Images.Count - 1;
		return _leafImageIndex;
	    }
	    set {
		if (value < 0)
		    value = -1;
		if (_leafImageIndex != value) {
		    _leafImageIndex = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		}
	    }
	}

	/// <summary>
	/// Gets or sets the style of lines linking parent and child nodes.
	/// </summary>
	[Category("Appearance")]
	[Description("The style of lines linking parent and child nodes.")]
	[Localizable(true)]
	[DefaultValue(GridLineStyle.None)]
	public GridLineStyle LineStyle
	{
	    get {
		return _lineStyle;
	    }
	    set {
		if (value != _lineStyle) {
		    _lineStyle = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		    OnLineStyleChanged(EventArgs.Empty);
		}
	    }
	}

	/// <summary>
	/// Gets or sets a value indicating whether to show plus-sign (+) and minus-sign (-) buttons.
	/// </summary>
	[DefaultValue(true)]
	[Category("Appearance")]
	[Browsable(true)]
	[Description("Indicates whether plus-sign (+) and minus-sign (-) buttons are displayed.")]
	public bool ShowPlusMinus
	{
	    get {
		return _showPlusMinus;
	    }
	    set {
		if (value != _showPlusMinus) {
		    _showPlusMinus = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		    OnShowPlusMinusChanged(EventArgs.Empty);
		}
	    }
	}

	/// <summary>
	/// Gets or sets a value indicating whether to display parent nodes using a bold font.
	/// </summary>
	[Browsable(true)]
	[Description("Indicates whether parent nodes are displayed using a bold font.")]
	[DefaultValue(true)]
	[Category("Appearance")]
	public bool UseBoldFontForParent
	{
	    get {
		return _useBoldFontForParent;
	    }
	    set {
		if (value != _useBoldFontForParent) {
		    _useBoldFontForParent = value;
		    if (Table != null)
			Table.ColumnChanged(this, false);
		    OnUseBoldFontForParentChanged(EventArgs.Empty);
		}
	    }
	}

	private static object EventIndent = new object();
	private static object EventLineStyle = new object();
	private static object EventShowPlusMinus = new object();
	private static object EventUseBoldFontForParent = new object();

	private Font _boldFont;
	private int _boldFontHeight;
	private const int defaultIndentValue = 20;
	private Image _collapsedImage;
	private int _collapsedImageIndex;
	private const int _expandButtonSize = 9;
	private Image _expandedImage;
	private int _expandedImageIndex;
	private int _indent;
	private Font _lastFont;
	private int _lastFontHeight;
	private Image _leafImage;
	private int _leafImageIndex;
	private const int _leftmargin = 4;
	private GridLineStyle _lineStyle;
	private bool _showPlusMinus;
	private const int _spacing = 2;
	private const int _spacing2 = 3;
	private bool _useBoldFontForParent;
    }
}
