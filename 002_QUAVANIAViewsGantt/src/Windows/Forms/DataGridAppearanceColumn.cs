/*
 * Implements a data grid column that draws a preview of an ActivityBarStyle row: the bar, with its
 * start and end symbols centred on the bar's two ends. The column opens no text editor; entering a
 * cell selects that row in the grid instead. The clip region is narrowed to the cell while
 * painting and restored afterwards.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	internal class DataGridAppearanceColumn : DataGridTextBoxColumn
	{
		/// <summary>
		/// Row selected by the last Edit call, or -1 before any edit.
		/// </summary>
		private int SelectedRow = -1;
		public DataGridAppearanceColumn()
		{
		}

		/// <summary>
		/// Replaces text editing with row selection: the previously selected row is unselected and
		/// the row being edited is selected.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			if ((this.SelectedRow > -1) && (this.SelectedRow < source.List.Count - 1))
			{
				this.DataGridTableStyle.DataGrid.UnSelect(this.SelectedRow);
			}

			this.SelectedRow = rowNum;
			this.DataGridTableStyle.DataGrid.Select(this.SelectedRow);
		}

    protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
    {
      g.FillRectangle(backBrush, bounds);
      object o = source.List[rowNum];
      if ((o != null) && (o is ActivityBarStyle)) 
      {
        ActivityBarStyle style = (ActivityBarStyle)o;
        if (style != null) 
        {
          Region original = g.Clip;
          try 
          {
            // The bar is inset horizontally by the symbol size on each side, leaving room for the
            // symbols. For a 100×20 cell, offset is 16 and the bar is 58 wide and 16 high, trimmed
            // to 15 below.
            int offset = bounds.Height - 4;
            g.SetClip(bounds);
            Rectangle barBounds = new Rectangle(bounds.X + 5 + offset, bounds.Y + 2, bounds.Width - 10 - (2 * offset), bounds.Height - 4);
            // An odd height gives each symbol an exact centre line on the bar.
            if (barBounds.Height % 2 == 0) 
              barBounds.Height--;
            style.Bar.Paint(g, null, barBounds);
            // Each symbol is a square with the bar's height, centred on one end of the bar. With a
            // bar height of 15, the start symbol begins 7 pixels left of the bar.
            Rectangle startSymbolBounds = new Rectangle(barBounds.X - (barBounds.Height / 2), barBounds.Y, barBounds.Height, barBounds.Height);
            Rectangle endSymbolBounds   = new Rectangle(barBounds.Right - (barBounds.Height / 2), barBounds.Y, barBounds.Height, barBounds.Height);
            // In right-to-left layout the start and end symbols trade places, so the start symbol
            // is drawn at the bar's right end.
            if (alignToRight) 
            {
              style.StartSymbol.Paint(g, endSymbolBounds, backBrush);
            } 
            else 
            {
              style.StartSymbol.Paint(g, startSymbolBounds, backBrush);
            }
            if (alignToRight) 
            {
              style.EndSymbol.Paint(g, startSymbolBounds, backBrush);
            } 
            else 
            {
              style.EndSymbol.Paint(g, endSymbolBounds, backBrush);
            }
          } 
          finally 
          {
            // Restores the clip region the grid had before, even if a symbol's Paint throws.
            g.Clip = original; 
          }
        }
      }
    }

	}
}
