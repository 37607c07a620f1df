/*
 * Describes one column of a TreeTable: which property of each row's node it shows, how that value
 * becomes text, and how the cell is measured and painted. The property descriptor is resolved
 * lazily from MappingName on the table's first node and then cached. That cache is dropped when
 * the mapping or the table changes, or when the table ends initialization, unless the descriptor
 * was given explicitly, in which case _fixedPropertyDescriptor keeps it. Property setters report
 * to the owning table through Changed, passing size for width and visibility changes, and raise
 * the matching event from the component's event list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A column of a TreeTable. It shows the property named by MappingName of each row's node,
	/// formatted with Format.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class TableColumn : Component
	{
		/// <summary>
		/// These are keys into Component.Events; the handler list stores entries only for events
		/// that have handlers.
		/// </summary>
		private static readonly object EventWidthChanged = new object();
		private static readonly object EventHeaderTextChanged = new object();
		private static readonly object EventMappingNameChanged = new object();
		private static readonly object EventVisibleChanged = new object();

		private TreeTable _table;
		private PropertyDescriptor _propertyDescriptor;
		/// <summary>
		/// Set when a descriptor is supplied through the constructor or the PropertyDescriptor
		/// setter. While it is set, the descriptor survives mapping and table changes.
		/// </summary>
		private bool _fixedPropertyDescriptor;
		private string _headerText = string.Empty;
		private string _mappingName = string.Empty;
		private string _format;
		private IFormatProvider _formatInfo;
		private int _width = 100;
		private bool _visible = true;
		private bool _readOnly;
		private bool _wordWrapping;
		private HorizontalAlignment _alignment = HorizontalAlignment.Left;
		private ITreeTableCellEditor _cellEditor;
		private ImageList _imageList;
		/// <summary>
		/// Built on demand from WordWrapping and Alignment and cleared when either changes; the
		/// column disposes it.
		/// </summary>
		private StringFormat _stringFormat;
		private bool _showToolTip;
		private bool _allowSort = true;
		private bool _isSorted;
		private bool _sortDescending;
		private System.Collections.IComparer _sortComparer;

		public TableColumn()
		{
		}

		/// <summary>
		/// A non-null descriptor fixes the column to that property and seeds the mapping, header
		/// and read-only flag from it; null leaves every default.
		/// </summary>
		public TableColumn(PropertyDescriptor prop)
		{
			_propertyDescriptor = prop;
			_fixedPropertyDescriptor = prop != null;
			if (prop != null)
			{
				_mappingName = prop.Name;
				_headerText = prop.DisplayName;
				_readOnly = prop.IsReadOnly;
			}
		}

		public TableColumn(string headerText, string mappingName)
		{
			_headerText = headerText;
			_mappingName = mappingName;
		}

		#region Properties

		[Browsable(false)]
		public TreeTable Table
		{
			get { return _table; }
		}

		internal ITreeModel TreeModel
		{
			get { return _table.TreeModel; }
		}

		internal TreeModelView TreeModelView
		{
			get { return _table.TreeModelView; }
		}

		[Localizable(true), Category("Appearance"), DefaultValue("")]
		public string HeaderText
		{
			get { return _headerText; }
			set
			{
				// An unchanged text raises no event; a change redraws only the headers, not the
				// rows.
				if (_headerText != value)
				{
					_headerText = value;
					FireEvent(EventHeaderTextChanged, EventArgs.Empty);
					if (_table != null)
						_table.InvalidateColumnHeaders();
				}
			}
		}

		[Category("Data"), DefaultValue("")]
		public string MappingName
		{
			get { return _mappingName; }
			set
			{
				if (_mappingName != value)
				{
					_mappingName = value;
					// A descriptor that was looked up belonged to the old name, so it is dropped
					// and found again on next use.
					if (!_fixedPropertyDescriptor)
						_propertyDescriptor = null;
					FireEvent(EventMappingNameChanged, EventArgs.Empty);
					Changed(false);
				}
			}
		}

		[Category("Appearance"), DefaultValue(null)]
		public string Format
		{
			get { return _format; }
			set { _format = value; Changed(false); }
		}

		[Browsable(false), DefaultValue(null)]
		public IFormatProvider FormatInfo
		{
			get { return _formatInfo; }
			set { _formatInfo = value; Changed(false); }
		}

		[Localizable(true), Category("Layout"), DefaultValue(100)]
		public int Width
		{
			get { return _width; }
			set
			{
				// Negative widths throw before anything changes; zero is accepted.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (_width != value)
				{
					_width = value;
					FireEvent(EventWidthChanged, EventArgs.Empty);
					Changed(true);
				}
			}
		}

		[Category("Appearance"), DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					FireEvent(EventVisibleChanged, EventArgs.Empty);
					Changed(true);
				}
			}
		}

		[Category("Behavior"), DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			// ReadOnly notifies no one, because IsRowEditable reads it on every call.
			set { _readOnly = value; }
		}

		[Category("Appearance"), DefaultValue(false)]
		public bool WordWrapping
		{
			get { return _wordWrapping; }
			set
			{
				if (_wordWrapping != value)
				{
					_wordWrapping = value;
					_stringFormat = null;
					Changed(false);
				}
			}
		}

		[Category("Appearance"), DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment Alignment
		{
			get { return _alignment; }
			set { _alignment = value; _stringFormat = null; Changed(false); }
		}

		/// <summary>
		/// The alignment of the text in the cells, as Alignment.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StringAlignment TextAlign
		{
			// Alignment maps to Near, Center or Far directly, ignoring right-to-left layout;
			// setting Far gives Right.
			get { return _alignment == HorizontalAlignment.Center ? StringAlignment.Center : (_alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near); }
			set { Alignment = value == StringAlignment.Center ? HorizontalAlignment.Center : (value == StringAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left); }
		}

		/// <summary>
		/// Whether a tooltip shows the whole text of a cell that does not fit.
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public bool ShowToolTip
		{
			get { return _showToolTip; }
			set { _showToolTip = value; }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool AllowSort
		{
			get { return _allowSort; }
			set { _allowSort = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSorted
		{
			get { return _isSorted; }
			set { _isSorted = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SorteDescending
		{
			get { return _sortDescending; }
			set { _sortDescending = value; }
		}

		/// <summary>
		/// Compares the values of the column when the rows are sorted by it; null compares them
		/// as they are.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.IComparer SortComparer
		{
			get { return _sortComparer; }
			set { _sortComparer = value; }
		}

		[Category("Appearance"), DefaultValue(null)]
		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; Changed(false); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITreeTableCellEditor CellEditor
		{
			get { return _cellEditor; }
			set { _cellEditor = value; }
		}

		/// <summary>
		/// The property of the row nodes that the column shows, found by MappingName on the first
		/// node of the table.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				// The lookup runs only with a non-empty mapping and at least one row; on an empty
				// table the result stays null and is tried again on every call. The first node's
				// type decides the cached descriptor, and GetNodeValue looks the property up again
				// for nodes of other types.
				if (_propertyDescriptor == null && !string.IsNullOrEmpty(_mappingName) && _table != null && _table.RowCount > 0)
				{
					object node = _table.GetValueAt(0);
					if (node != null)
						_propertyDescriptor = TypeDescriptor.GetProperties(node).Find(_mappingName, false);
				}
				return _propertyDescriptor;
			}
			set
			{
				_propertyDescriptor = value;
				_fixedPropertyDescriptor = value != null;
			}
		}

		protected internal StringFormat StringFormat
		{
			get
			{
				if (_stringFormat == null)
				{
					// Without word wrapping the text stays on one line. Overflow ends in an
					// ellipsis either way, and text sits at the top of the cell.
					StringFormat format = new StringFormat(_wordWrapping ? 0 : StringFormatFlags.NoWrap);
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.LineAlignment = StringAlignment.Near;
					format.Alignment = _alignment == HorizontalAlignment.Center ? StringAlignment.Center : (_alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near);
					_stringFormat = format;
				}
				return _stringFormat;
			}
		}

		#endregion

		#region Table link

		internal void SetTable(TreeTable table)
		{
			_table = table;
			if (!_fixedPropertyDescriptor)
				_propertyDescriptor = null;
		}

		internal void EndInitTable()
		{
			// Drops a descriptor found earlier, so the next read looks it up on the table's
			// current first node.
			ResetPropertyDescriptor();
		}

		internal void ResetPropertyDescriptor()
		{
			if (!_fixedPropertyDescriptor)
				_propertyDescriptor = null;
		}

		/// <summary>
		/// Tells the table that the column changed; size says that its width changed.
		/// </summary>
		protected void Changed(bool size)
		{
			// A column that is not yet in a table changes without notifying anything.
			if (_table != null)
				_table.ColumnChanged(this, size);
		}

		internal void FireEvent(object key, EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[key];
			if (handler != null)
				handler(this, e);
		}

		public event EventHandler WidthChanged { add { Events.AddHandler(EventWidthChanged, value); } remove { Events.RemoveHandler(EventWidthChanged, value); } }
		public event EventHandler HeaderTextChanged { add { Events.AddHandler(EventHeaderTextChanged, value); } remove { Events.RemoveHandler(EventHeaderTextChanged, value); } }
		public event EventHandler MappingNameChanged { add { Events.AddHandler(EventMappingNameChanged, value); } remove { Events.RemoveHandler(EventMappingNameChanged, value); } }
		public event EventHandler VisibleChanged { add { Events.AddHandler(EventVisibleChanged, value); } remove { Events.RemoveHandler(EventVisibleChanged, value); } }

		#endregion

		#region Values

		protected internal virtual object GetColumnValueAtRow(int rowIndex)
		{
			return GetNodeValue(_table.GetValueAt(rowIndex));
		}

		/// <summary>
		/// The value of the column's property on node.
		/// </summary>
		internal object GetNodeValue(object node)
		{
			PropertyDescriptor pd = PropertyDescriptor;
			// && binds tighter than ||, so this returns null for a null node, or when there is
			// neither a mapping nor a descriptor. If the cached descriptor's component type does
			// not match the node, the property is found by name on the node itself. Nodes of two
			// classes that both declare the mapped property therefore both show it, and a node
			// lacking the property shows empty.
			if (node == null || string.IsNullOrEmpty(_mappingName) && pd == null)
				return null;
			if (pd == null || !pd.ComponentType.IsInstanceOfType(node))
			{
				pd = TypeDescriptor.GetProperties(node).Find(_mappingName, false);
				if (pd == null)
					return null;
			}
			return pd.GetValue(node);
		}

		protected internal virtual void SetColumnValueAtRow(int rowIndex, object value)
		{
			object node = _table.GetValueAt(rowIndex);
			PropertyDescriptor pd = PropertyDescriptor;
			if (node == null || pd == null)
				return;
			// A value of another type is converted when the converter accepts that type, such as
			// the string "3" for an int property. Otherwise it is passed unchanged and SetValue
			// decides what happens.
			if (value != null && !pd.PropertyType.IsInstanceOfType(value) && pd.Converter != null && pd.Converter.CanConvertFrom(value.GetType()))
				value = pd.Converter.ConvertFrom(value);
			pd.SetValue(node, value);
		}

		protected internal virtual bool IsRowEditable(int rowIndex)
		{
			if (_readOnly)
				return false;
			PropertyDescriptor pd = PropertyDescriptor;
			// Group rows are never editable, and neither is a column without a writable property.
			return pd != null && !pd.IsReadOnly && !_table.IsGroup(rowIndex);
		}

		public virtual string GetTextValue(int rowIndex)
		{
			object value = GetColumnValueAtRow(rowIndex);
			// DBNull shows empty, like null. A format string applies only to IFormattable values,
			// with FormatInfo as the provider, so Format "P0" renders 0.25 as 25 percent with no
			// decimals.
			if (value == null || value == DBNull.Value)
				return string.Empty;
			if (!string.IsNullOrEmpty(_format) && value is IFormattable)
				return ((IFormattable)value).ToString(_format, _formatInfo);
			PropertyDescriptor pd = PropertyDescriptor;
			// A reference converter names sited components only and a collection converter shows
			// "(Collection)"; other objects show as themselves.
			if (pd != null && pd.Converter != null && !(pd.Converter is ReferenceConverter) && !(pd.Converter is CollectionConverter) && !(value is string))
				return pd.Converter.ConvertToString(value);
			return value.ToString();
		}

		#endregion

		#region Painting

		protected internal TextFormatFlags GetTextFormatFlags(bool isRightToLeft)
		{
			// NoPrefix keeps ampersands literal. Right is set when the alignment's side differs
			// from the layout direction. Traced: Left alignment in right-to-left layout gets
			// Right, and Right alignment in right-to-left layout gets none.
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;
			flags |= _wordWrapping ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
			if (_alignment == HorizontalAlignment.Center)
				flags |= TextFormatFlags.HorizontalCenter;
			else if ((_alignment == HorizontalAlignment.Right) != isRightToLeft)
				flags |= TextFormatFlags.Right;
			if (isRightToLeft)
				flags |= TextFormatFlags.RightToLeft;
			return flags;
		}

		protected internal virtual int GetPreferredHeight(Graphics g, int row)
		{
			string text = GetTextValue(row);
			// Only wrapping columns with text can grow a row. The text is measured at the column
			// width less 4 pixels (at least 1), and 4 pixels are added back. Text 37 pixels tall
			// gives 41, unless DefaultRowHeight is larger.
			if (!_wordWrapping || string.IsNullOrEmpty(text))
				return _table.DefaultRowHeight;
			Size size = Size.Ceiling(g.MeasureString(text, _table.Font, Math.Max(1, _width - 4), StringFormat));
			return Math.Max(_table.DefaultRowHeight, size.Height + 4);
		}

		protected internal virtual int GetPreferredWidth(Graphics g, int row)
		{
			// Measured without a width limit, plus 4 pixels of padding; ShouldShowToolTip compares
			// this with Width.
			Size size = Size.Ceiling(g.MeasureString(GetTextValue(row), _table.Font, int.MaxValue, StringFormat));
			return size.Width + 4;
		}

		protected internal virtual void Paint(Graphics g, Rectangle bounds, int rowNum, Brush background, Brush foreground, Font font, bool isRightToLeft)
		{
			if (background != null)
				g.FillRectangle(background, bounds);
			if (foreground == null)
				return;
			// 2 pixels of padding on each side mean a cell 4 pixels or less in either direction
			// paints only its background.
			Rectangle r = Rectangle.Inflate(bounds, -2, -2);
			if (r.Width <= 0 || r.Height <= 0)
				return;
			string text = GetTextValue(rowNum);
			// The cached format is cloned so that the right-to-left flag never sticks to it.
			using (StringFormat format = (StringFormat)StringFormat.Clone())
			{
				if (isRightToLeft)
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				g.DrawString(text, font, foreground, r, format);
			}
		}

		#endregion

		#region Changes and tooltips

		/// <summary>
		/// Does nothing here; derived columns can react to changes in the given rows.
		/// </summary>
		protected internal virtual void RowsChanged(object[] nodes, int[] indexes, string property)
		{
		}

		protected internal virtual bool ShouldInvalidateColumn(string property)
		{
			// A null property means any change, so the column is redrawn; otherwise only changes
			// to the mapped property count.
			return property == null || property == _mappingName;
		}

		public virtual string GetToolTipValue(int rowIndex, Point p)
		{
			return GetTextValue(rowIndex);
		}

		/// <summary>
		/// The parts of the cell, in cell coordinates, that show a tooltip: the whole cell.
		/// </summary>
		public virtual Rectangle[] GetToolTipAreas(int rowIndex)
		{
			if (_table == null)
				return new Rectangle[0];
			return new Rectangle[] { new Rectangle(0, 0, _width, _table.GetRowHeight(rowIndex)) };
		}

		public virtual bool ShouldShowToolTip(int rowIndex, Point p)
		{
			if (_table == null || !_showToolTip)
				return false;
			// A graphics object of the table is created for each call, so measuring uses the
			// table's font, and it is disposed at once.
			using (Graphics g = _table.CreateGraphics())
			{
				return GetPreferredWidth(g, rowIndex) > _width;
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && _stringFormat != null)
			{
				_stringFormat.Dispose();
				_stringFormat = null;
			}
			base.Dispose(disposing);
		}
	}
}
