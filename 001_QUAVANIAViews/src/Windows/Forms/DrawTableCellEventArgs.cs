using System;
using System.Drawing;

namespace QUAVANIA.Views.Windows.Forms
{
	public delegate void DrawTableCellEventHandler(object sender, DrawTableCellEventArgs e);

	/// <summary>
	/// Lets the owner of a TreeTable paint a cell. One instance is reused for every cell; it
	/// holds its values only while the handlers run.
	/// </summary>
	public class DrawTableCellEventArgs : EventArgs
	{
		private Graphics _graphics;
		private TreeTable _table;
		private int _row;
		private int _column;
		private Rectangle _bounds;
		private Brush _backBrush;
		private Brush _foreBrush;
		private Font _font;
		private bool _rightToLeft;

		internal void Initialize(Graphics g, TreeTable table, int row, int column, Rectangle bounds, Brush backBrush, Brush foreBrush, Font font, bool rightToLeft)
		{
			_graphics = g;
			_table = table;
			_row = row;
			_column = column;
			_bounds = bounds;
			_backBrush = backBrush;
			_foreBrush = foreBrush;
			_font = font;
			_rightToLeft = rightToLeft;
		}

		internal void Clean()
		{
			Initialize(null, null, -1, -1, Rectangle.Empty, null, null, null, false);
		}

		public Graphics Graphics { get { return _graphics; } }
		public TreeTable Table { get { return _table; } }
		public int Row { get { return _row; } }
		public int Column { get { return _column; } }
		public Rectangle Bounds { get { return _bounds; } }
		public Brush BackBrush { get { return _backBrush; } }
		public Brush ForeBrush { get { return _foreBrush; } }
		public Font Font { get { return _font; } }
		public bool RightToLeft { get { return _rightToLeft; } }

		/// <summary>
		/// Paints the cell as the column would.
		/// </summary>
		public void DrawDefault()
		{
			_table.Columns[_column].Paint(_graphics, _bounds, _row, _backBrush, _foreBrush, _font, _rightToLeft);
		}
	}
}
