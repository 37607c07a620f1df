/*
 * Paints the table body (cells, grid lines, row headers and the current-row arrow) to the screen,
 * or to a printed page through a printing context. It turns keyboard and mouse-wheel input into
 * selection, expand/collapse, editing and scrolling. It raises selection-change notifications from
 * pending index ranges kept in fields. It also keeps the flat list of visible rows in step with
 * the tree when nodes are refreshed or removed. Each row's pixel position is derived from the row
 * before it, so RecomputeRowIndexesAndPositions must run after any change to _rows. Only then do
 * the binary search in RowIndexFromPosition and the lookups in PositionFromRowIndex give the right
 * answers. The print methods set _printingContext only for the length of one paint call, and the
 * painting code checks IsPrinting to pick page offsets and to leave out selection and focus marks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using QUAVANIA.Views.Internal.Collections;
using QUAVANIA.Views.Internal.Drawing;
using STAThreadAttribute=System.STAThreadAttribute;
using QUAVANIA.Views.Windows.Forms.Design;

namespace QUAVANIA.Views.Windows.Forms 
{
	/// <summary>
	/// Displays a hierarchical table of data.
	/// </summary>
	public partial class TreeTable : Control, IRowController, ISupportInitialize
	{
		/// <summary>
		/// Starts at the row that contains the vertical offset and moves down, painting every
		/// visible column cell, then a horizontal grid line under the row, then its row header. It
		/// stops once the rows pass the clip bottom, and then draws the vertical column boundaries.
		/// The horizontal line runs to the table's right edge in left-to-right layout, and to the
		/// row-header edge in right-to-left layout.
		/// </summary>
		protected virtual void PaintGrid(Graphics g)
		{
			// An empty table paints nothing here, so no brushes or pens are created.
			if (RowCount == 0)
				return;

			// When printing, the page bounds given to InitPrintingContext replace the control's
			// client rectangle.
			Rectangle clientRect = IsPrinting() ? _printingContext.ClientRect : ClientRectangle;

			Color backColor = BackColor;
			Color alternatingBackColor = AlternatingBackColor;
			Color groupBackColor = GroupBackColor;
			Color foreColor = ForeColor;
			Color selectionBackColor = SelectionBackColor;
			Color selectionForeColor = SelectionForeColor;
			Color headerBackColor = HeaderBackColor;
			Color headerForeColor = HeaderForeColor;
			Color gridColor = GridLineColor;

			// With a background image, plain and alternating cells are filled with a transparent
			// brush so the image shows through; group rows still use the group color.
			if (this.BackgroundImage != null)
			{
				backColor = Color.Transparent;
				alternatingBackColor = backColor;
			}

			// System colors use the shared SystemBrushes instances, which must not be disposed;
			// any other color gets a new SolidBrush, which the finally block disposes.
			Brush backBrush = backColor.IsSystemColor ? SystemBrushes.FromSystemColor(backColor) : new SolidBrush(backColor);
			Brush alternatingBackBrush = alternatingBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(alternatingBackColor) : new SolidBrush(alternatingBackColor);
			Brush groupBackBrush = groupBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(groupBackColor) : new SolidBrush(groupBackColor);
			Brush foreBrush = foreColor.IsSystemColor ? SystemBrushes.FromSystemColor(foreColor) : new SolidBrush(foreColor);
			Brush selBackBrush = selectionBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(selectionBackColor) : new SolidBrush(selectionBackColor);
			Brush selForeBrush = selectionForeColor.IsSystemColor ? SystemBrushes.FromSystemColor(selectionForeColor) : new SolidBrush(selectionForeColor);
			Brush headerBackBrush = headerBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(headerBackColor) : new SolidBrush(headerBackColor);
			Brush headerForeBrush = headerForeColor.IsSystemColor ? SystemBrushes.FromSystemColor(headerForeColor) : new SolidBrush(headerForeColor);
			Pen rowHeaderBorderPen = new Pen(ControlPaint.ContrastControlDark);
			Font font = this.Font;
			// A null pen means no grid lines are drawn, and the dash length is then 0, so no dash
			// alignment is done.
			Pen dashedPen = CreateGridPen(this.GridLineStyle);
			int dashLength = dashedPen != null ? DrawUtil.GetDashLength(dashedPen) : 0;

			try
			{
				Size clientSize = clientRect.Size;
				bool rightToLeft = IsRightToLeft();
				bool controlHasFocus = this.Focused;

				int rowHeadersWidth = VisibleRowHeaderWidth;
				int firstColumnStart = IsPrinting() ?_printingContext.HorizontalOffset : HorizontalOffset;
				int visibleRows = VisibleRows;

				// In left-to-right layout the first column starts after the row headers, shifted
				// left by the horizontal scroll, e.g. headers 40 and offset 100 give -60. In
				// right-to-left layout it starts at the right edge minus the headers plus the
				// offset, and columns are laid out leftward.
				int xTableStart = rightToLeft
					? (IsPrinting() ? _printingContext.ClientRect.Width : ClientSize.Width) - rowHeadersWidth + firstColumnStart
					: rowHeadersWidth - firstColumnStart;
				int yTop = VisibleColumnHeaderHeight;
				int xTableStartSave = xTableStart;
				int widthTotalWidth = GetColumnsWidth();
				Rectangle clip = Rectangle.Round(g.ClipBounds);
				int rows = RowCount;
				int columns = _columns.Count;
				int xStartGridLines = rightToLeft ? Math.Max(0, xTableStart - widthTotalWidth) : rowHeadersWidth;

				// Shifts where the grid lines start by the scroll offset modulo the dash length,
				// so the dash pattern moves with the content instead of staying fixed on screen;
				// e.g. offset 10 and dash 4 move the start 2 pixels left.
				if (dashLength != 0)
				{
					if (rightToLeft)
					{
						if (xTableStart - widthTotalWidth < 0)
						{
							xStartGridLines = -((widthTotalWidth - xTableStart) % dashLength);
						}
					}
					else
					{
						xStartGridLines -= (firstColumnStart % dashLength);
					}
				}

				Rectangle bounds = new Rectangle(); 
				int vertOffset = IsPrinting() ? _printingContext.VerticalOffset : VerticalOffset;
				// Finds the first row whose pixel span contains the vertical scroll offset.
				int firstRow = RowIndexFromPosition(vertOffset);
				for (int i = firstRow; i < rows; i++)
				{
					int rowHeight = GetRowHeight(i);
					bounds.Height = rowHeight;
					bounds.Y = yTop;
					// Rows that end above the clip are not painted, but yTop still advances past
					// them.
					if (yTop + rowHeight >= clip.Top)
					{
						// Selection colors are never printed.
						bool cellSelected = IsSelected(i) && !IsPrinting();
						bool isGroupRow = !IsLeaf(i);

						for (int j=0; j < columns; j++)
						{
							TableColumn column = (TableColumn)_columns[j];
							if (column.Visible)
							{
								int columnWidth = column.Width;
								bounds.Width = columnWidth;
								bounds.X = rightToLeft ? xTableStart - columnWidth : xTableStart;

								if (g.IsVisible(bounds))
								{
									Brush backBrushCell;
									Brush foreBrushCell;
									// The cell being edited is painted with normal colors even in
									// a selected row, so the editor control sits on an unselected
									// background.
									if (cellSelected && (!IsEditing() || EditingRow != i || EditingColumn != j))
									{
										backBrushCell = selBackBrush;
										foreBrushCell = selForeBrush;
									}
									else
									{	
										// Non-leaf rows get the group color only when one is set;
										// otherwise rows alternate by index, with even rows using
										// BackColor.
										if (isGroupRow && !_groupBackColor.IsEmpty)
											backBrushCell = groupBackBrush;
										else
											backBrushCell = i % 2 == 0 ? backBrush : alternatingBackBrush;
													
										foreBrushCell = foreBrush;
									}
	
									// The single _ownerDrawArgs instance is reused for every cell;
									// Clean runs in finally so it releases this cell's graphics
									// state even if the handler throws.
									if (_ownerDraw)
									{
										_ownerDrawArgs.Initialize(g, this, i, j, bounds, backBrushCell, foreBrushCell, font, rightToLeft);
										try
										{
											OnDrawTableCell(_ownerDrawArgs);
										}
										finally
										{
											_ownerDrawArgs.Clean();
										}
									}
									else
									{
										// paint the cell
										column.Paint(g, bounds, i, backBrushCell, foreBrushCell, font, rightToLeft);
	
										// make sure the currentcell is marked
										if (controlHasFocus && i == _currentRow && j == _currentCol)
										{
											// With grid lines on, the focus rectangle shrinks by
											// one pixel so it does not cover the line drawn on the
											// cell's last row and column of pixels. In
											// right-to-left layout the vertical line sits on the
											// left edge, so X moves right instead.
											Rectangle currentCellBounds = bounds;
											if (GridLineStyle != GridLineStyle.None)
											{
												currentCellBounds.Width --;
												currentCellBounds.Height --;
												if (rightToLeft)
													currentCellBounds.X++;
											}
											// Inside a selected cell the focus rectangle uses the
											// selection colors, so it stays visible against the
											// selection background.
											if (cellSelected)
												DrawFocusRectangle(g, currentCellBounds, SelectionForeColor, SelectionBackColor);
											else
												DrawFocusRectangle(g, currentCellBounds, BackColor, ForeColor);
										}
									}
								}
								// Moves to the next column's edge; once that edge passes the clip,
								// the remaining columns cannot be seen, so the loop ends early.
								if (rightToLeft)
								{
									xTableStart -= columnWidth;
									if (xTableStart < clip.X)
										break;
								}
								else
								{
									xTableStart += columnWidth;
									if (xTableStart > clip.Right)
										break;
								}
							}
						}
						// Draw Grid lines between rows.
						if (dashedPen != null)
						{
							// Always draw the grid line under the current row.
							if (rightToLeft) 
								g.DrawLine(dashedPen, xStartGridLines, yTop + rowHeight - 1, clientSize.Width - rowHeadersWidth, yTop + rowHeight - 1);
							else 
								g.DrawLine(dashedPen, xStartGridLines, yTop + rowHeight - 1, xTableStartSave + widthTotalWidth - 1, yTop + rowHeight - 1);
						}

						// Paint the row header.
						if (rowHeadersWidth != 0)
						{
							// Row headers sit at the right edge in right-to-left layout and at the
							// left edge otherwise.
							Rectangle rowHeaderBounds;
							if (rightToLeft)
							{
								rowHeaderBounds = new Rectangle(clientSize.Width - rowHeadersWidth, yTop, rowHeadersWidth, rowHeight);
							}
							else
							{
								rowHeaderBounds = new Rectangle(0, yTop, rowHeadersWidth, rowHeight);
							}
                            g.FillRectangle(headerBackBrush, rowHeaderBounds);
							if (!FlatMode)
							{
								VisualStyleElement element = VisualStyleElement.ToolBar.SeparatorVertical.Normal;
								// The themed separator is used only on screen, with
								// FlatStyle.System, visual styles active and the element defined
								// by the theme; otherwise a 3D border is drawn, or a plain
								// rectangle when printing.
								if (!IsPrinting() && _flatStyle == FlatStyle.System && Application.RenderWithVisualStyles  && VisualStyleRenderer.IsElementDefined(element))
								{
									VisualStyleRenderer renderer = new VisualStyleRenderer(element);
									renderer.DrawBackground(g, new Rectangle(rowHeaderBounds.X, rowHeaderBounds.Bottom - 2, rowHeaderBounds.Width, 3));
									
								}
								else
                                {
                                    if (IsPrinting())
                                    {
                                        g.DrawRectangle(rowHeaderBorderPen, rowHeaderBounds);
                                    }
                                    else
                                    {
                                        ControlPaint.DrawBorder3D(g, rowHeaderBounds, Border3DStyle.RaisedInner);
                                    }
                                    g.DrawLine(rowHeaderBorderPen, new Point(rowHeaderBounds.Right - 1, rowHeaderBounds.Top), new Point(rowHeaderBounds.Right - 1, rowHeaderBounds.Top - 1));
									g.DrawLine(rowHeaderBorderPen, new Point(rowHeaderBounds.Left, rowHeaderBounds.Bottom - 1), new Point(rowHeaderBounds.Left + 1, rowHeaderBounds.Bottom - 1));
								}
							}

							// The current-row arrow is drawn only on screen.
							if (i == CurrentRow && !IsPrinting())
							{
								// Paint the little arrow.
								PaintCurrentRowArrow(g, rowHeaderBounds, rightToLeft, headerForeBrush);
							}

						}
					}
					// yTop adds up the row heights, and xTableStart goes back to the first
					// column's edge before the next row.
					yTop += rowHeight;

					// we're done!
					if (yTop > clip.Bottom)
						break;

					xTableStart = xTableStartSave;

				}

				// Vertical grid lines.
				if (dashedPen != null)
				{				
					// Vertical lines run from the bottom of the column headers to the bottom of
					// the last painted row, with their start moved up by the vertical offset
					// modulo the dash length so the pattern scrolls with the rows.
					xTableStart = xTableStartSave;
					bounds.Y = VisibleColumnHeaderHeight;
					if (dashLength != 0)
					{
						bounds.Y -= (vertOffset % dashLength);
					}
					bounds.Height = yTop - bounds.Y;

					for (int j = 0; j < columns; j++)
					{
						TableColumn column = (TableColumn)_columns[j];
						if (column.Visible)
						{
							int columnWidth = column.Width;
							bounds.Width = columnWidth;							
							if (rightToLeft)
							{
								bounds.X = xTableStart - columnWidth;
								xTableStart -= columnWidth;
								if (xTableStart < clip.X)
									break;

								// Draw the column boundary.
								if (xTableStart <= clientSize.Width - rowHeadersWidth)
								{
									// Only boundaries at or left of the row-header edge are drawn,
									// so columns scrolled under the right-to-left row headers get
									// no line.
									g.DrawLine(dashedPen, bounds.X, bounds.Top, bounds.X, bounds.Bottom - 1);
								}
							}
							else
							{
								bounds.X = xTableStart;
								xTableStart += columnWidth;
								if (xTableStart > clip.Right )
									break;

								// Draw the column boundary.
								if (xTableStart >= rowHeadersWidth)
								{
									// The boundary is drawn on the column's last pixel, and only
									// when the column ends at or past the row-header edge.
									g.DrawLine(dashedPen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);

								}
							}
						}
					}
				}
			}
			finally
			{
				// Clean up resources.

				// Pens
				if (dashedPen != null)
					dashedPen.Dispose();
				// Only pens and brushes created in this call are disposed; the brushes are checked
				// with the same IsSystemColor test used when they were made.
				rowHeaderBorderPen.Dispose();

				// Brushes
				if (!headerForeColor.IsSystemColor)
					headerForeBrush.Dispose();

				if (!headerBackColor.IsSystemColor)
					headerBackBrush.Dispose();

				if (!backColor.IsSystemColor)
					backBrush.Dispose();

				if (!foreColor.IsSystemColor)
					foreBrush.Dispose();

				if (!selectionBackColor.IsSystemColor)
					selBackBrush.Dispose();

				if (!selectionForeColor.IsSystemColor)
					selForeBrush.Dispose();

				if (!alternatingBackColor.IsSystemColor)
					alternatingBackBrush.Dispose();

				if (!groupBackColor.IsSystemColor)
					groupBackBrush.Dispose();
			}
		}

		/// <summary>
		/// Fills the rectangle and, when not in flat mode, adds a flat 3D border.
		/// </summary>
		private void PaintInverted3DRect(Graphics g, Rectangle r, Brush back)
		{
			g.FillRectangle(back, r);

			if (!FlatMode)
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Flat);
		}

		/// <summary>
		/// Fills the corner square between the two scroll bars with the control color; it paints
		/// nothing when that square is empty.
		/// </summary>
		private void PaintRectangleBetweenScrollBars(Graphics g)
		{
			Rectangle rectBetweenScrollbars = GetRectangleBetweenScrollBars();
			if (!rectBetweenScrollbars.IsEmpty)
			{
				g.FillRectangle(SystemBrushes.Control, rectBetweenScrollbars);
			}
		}

		/// <summary>
		/// Moves the editor control onto the bounds of the cell being edited, so it can be called
		/// again after scrolling or a layout change.
		/// </summary>
		private void PlaceEditControl()
		{
			if (IsEditing() && _editorComp != null)
			{
				_editorComp.Bounds = GetCellBounds(EditingRow, EditingColumn);
			}
		}

		/// <summary>
		/// Returns a row's top in unscrolled content pixels. Passing RowCount returns the end of
		/// the last row, which is the total content height, e.g. a last row at 200 with height 20
		/// gives 220. An empty table gives 0.
		/// </summary>
		private int PositionFromRowIndex(int rowIndex)
		{
			int rowCount = _rows.Count;
			if (rowCount == 0)
			{
				return 0;
			}
			if (rowIndex == rowCount)
			{
				TableRow lastRow = GetRow(rowCount - 1);
				return lastRow.position + lastRow.height;
			}
			if (_rows.Count > 0)
			{
				return GetRow(rowIndex).position;
			}
			return 0;
		}

		/// <summary>
		/// Asks the editor for its control, giving it the cell's current value and whether the row
		/// is selected.
		/// </summary>
		private Control PrepareEditor(ITreeTableCellEditor editor, int row, int column)
		{
			object value = GetValueAt(row, column);			
			return editor.GetEditorControl(this, value, IsSelected(row), row, column);
		}

		/// <summary>
		/// Prints the columns of the TreeTable in the specified bounds.
		/// </summary>
		/// <param name="pe">
		/// The <see cref="System.Drawing.Printing.PrintPageEventArgs">PrintPageEventArgs</see> from the PrintPage event.
		/// </param>
		/// <param name="bounds">
		/// A <see cref="System.Drawing.Rectangle"/> in which to print. 
		/// </param>
		public virtual void PrintColumnsHeaders(PrintPageEventArgs pe, RectangleF bounds)
		{
			// With no columns there are no headers, so nothing is printed.
			if (Columns.Count == 0)
			{
				return;
			}

			try
			{
				// The printing context must be set before painting so that IsPrinting is true; the
				// finally block clears it so later screen paints are not affected, even when
				// painting throws.
				InitPrintingContext(Rectangle.Round(bounds));
				PaintColumnHeaders(pe.Graphics);
			}
			finally 
			{ 
				ResetPrintingContext(); 
			}
		}

		/// <summary>
		/// Prints the grid portion of the TreeTable in the specified bounds.
		/// </summary>
		/// <param name="pe">
		/// The <see cref="System.Drawing.Printing.PrintPageEventArgs">PrintPageEventArgs</see> from the PrintPage event.
		/// </param>
		/// <param name="bounds">
		/// A <see cref="System.Drawing.Rectangle"/> in which to print. 
		/// </param>
		public virtual void PrintGrid(PrintPageEventArgs pe, RectangleF bounds)
		{
			// PaintGrid itself returns at once when there are no rows.
			if (RowCount == 0 && Columns.Count == 0)
				return;

			try
			{
				InitPrintingContext(Rectangle.Round(bounds));
				PaintGrid(pe.Graphics);
			}
			finally 
			{ 
				ResetPrintingContext(); 
			}
		}

		/// <summary>
		/// Process a command key.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// While a cell editor is active, the method returns false without calling the base, so
			// command keys are not handled by this control or its parent chain.
			if (IsEditing())
				return false;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Process a dialog key.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Get the key.
			Keys key = keyData & Keys.KeyCode;
			// Tab skips grid handling here and follows normal dialog focus navigation.
			if (key == Keys.Tab)
			{
				return base.ProcessDialogKey(keyData);
			}
			// Any other key is offered to the grid first; keys the grid does not handle go on to
			// the base dialog processing.
			if (ProcessGridKey(new KeyEventArgs(keyData)))
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Process a grid key.
		/// </summary>
		/// <param name="e">
		/// Thet KeyEventArgs
		/// </param>
		private bool ProcessGridKey(KeyEventArgs e)
		{
			// Table is empty.
			if (!TableHasCells())
			{
				return false;
			}

			// Extract the key.
			Keys key = e.KeyData & Keys.KeyCode;

			bool shift = (e.KeyData & Keys.Shift) != 0;
			bool control = (e.KeyData & Keys.Control) != 0;
			bool multiSelect =  MultiSelect && shift;
			bool multiSelectRange = MultiSelect && control;
			bool editing = IsEditing();
											
			try
			{
				// Handle the commands.
				switch (key)
				{
					// END key
					case Keys.End:
						// End and Home move to the last or first row through ChangeSelection.
						ChangeSelection(RowCount - 1, multiSelect, multiSelectRange);
						return true;

					// HOME key
					case Keys.Home:
						ChangeSelection(0, multiSelect, multiSelectRange);
						return true;

					// PAGEUP key
					case Keys.Prior:
					{
						// Page Up aims for a row whose bottom is one visible height above the
						// current row's bottom, clamped at 0; e.g. a row at 500 with height 20 and
						// a visible height of 300 gives 220. If the row found starts above the
						// current scroll offset, the next row down is used so the target is fully
						// visible.
						int visibleHeight = GetVisibleHeight();
						int topRowVisiblePosition = PositionFromRowIndex(CurrentRow) + GetRowHeight(CurrentRow) - visibleHeight;
						topRowVisiblePosition = Math.Max(0, topRowVisiblePosition);
						int newCurrentRow = RowIndexFromPosition(topRowVisiblePosition);
						if (newCurrentRow < RowCount-1)
						{
							if (newCurrentRow != 0)
							{
								if (PositionFromRowIndex(newCurrentRow) - VerticalOffset < 0)
								{
									newCurrentRow++;
								}
							}
						}
						ChangeSelection(newCurrentRow, multiSelect, multiSelectRange);
						return true;
					}
								
					// PAGEDOWN key
					case Keys.Next:
					{
						// Page Down looks one visible height below the current row's top, clamped
						// to the last row. It steps back one row when the row found would stick
						// out below the visible area.
						int visibleHeight = GetVisibleHeight();
						int bottomRowVisiblePosition = PositionFromRowIndex(CurrentRow) + visibleHeight;
						int newCurrentRow = Math.Min(RowCount-1, RowIndexFromPosition(bottomRowVisiblePosition));
						if (newCurrentRow < RowCount-1)
						{
							if (newCurrentRow != 0)
							{
								if (PositionFromRowIndex(newCurrentRow) + GetRowHeight(newCurrentRow) - VerticalOffset > visibleHeight)
								{
									newCurrentRow--;
								}
							}
						}
						ChangeSelection(newCurrentRow, multiSelect, multiSelectRange);
						return true;
					}
								
					// LEFT ARROW key.					
					// RIGHT ARROW key.
					case Keys.Left:
					// Right means forward in left-to-right layout and Left means forward in
					// right-to-left layout. In a tree column, forward expands a collapsed group
					// row and backward collapses an expanded one; otherwise the current cell moves
					// one column, scrolls into view, and the selection is applied again on the
					// same row.
					case Keys.Right:
						if ((key == Keys.Right && !IsRightToLeft()) || (key == Keys.Left && IsRightToLeft()))
						{
							if (Columns[CurrentColumn] is TreeColumn && !IsLeaf(CurrentRow) && !IsRowExpanded(CurrentRow))
								((TreeColumn)Columns[CurrentColumn]).OnExpandButtonClicked(CurrentRow);
							else if (CurrentColumn < (Columns.Count - 1))
							{
								SetCurrentCell(CurrentRow, CurrentColumn + 1);
								EnsureVisible(CurrentRow, CurrentColumn);
								ChangeSelection(CurrentRow, multiSelect, multiSelectRange);
							}
						}
						else
						{
							if (Columns[CurrentColumn] is TreeColumn && !IsLeaf(CurrentRow) && IsRowExpanded(CurrentRow))
								((TreeColumn)Columns[CurrentColumn]).OnExpandButtonClicked(CurrentRow);
							else if (CurrentColumn > 0)
							{
								SetCurrentCell(CurrentRow, CurrentColumn - 1);
								EnsureVisible(CurrentRow, CurrentColumn);
								ChangeSelection(CurrentRow, multiSelect, multiSelectRange);
							}
						}
						return true;

					// UP ARROW key.
					case Keys.Up:
						// Up and Down do nothing at the first or last row but still count as
						// handled.
						if (CurrentRow > 0)
						{
							ChangeSelection(CurrentRow - 1, multiSelect, multiSelectRange);
						}
						return true;
							
					// DOWN ARROW key.
					case Keys.Down:
						if (CurrentRow < RowCount - 1)
						{
							ChangeSelection(CurrentRow + 1, multiSelect, multiSelectRange);
						}
						return true;

					// Multiply key.
					case Keys.Multiply:
						// Expands every node under the current row's node.
						ExpandAll(GetValueAt(CurrentRow));
						return true;

					// F2 key.
					case Keys.F2:
						// F2 starts editing only when no edit is active and the cell allows
						// editing.
						if (!IsEditing() && CanEditCell(CurrentRow, CurrentColumn))
						{
							EditCell(CurrentRow, CurrentColumn, e);
						}
						return true;

					// TAB key.
					case Keys.Tab:
						// With EditingNavigation on, the pending edit is validated before moving;
						// the direction comes from Shift, and the last argument reflects whether
						// an edit was already in progress.
						if (EditingNavigation)
						{
							InternalValidateEditing();
							SelectNextCell(false, !shift, !editing);
							return true;
						}
						return false;

					// RETURN key.
					case Keys.Return:
						if (EditingNavigation)
						{
							InternalValidateEditing();
							// Return on the last row raises QueryNewRow instead of moving, so a
							// handler can add a row.
							if (CurrentRow == RowCount-1)
								OnQueryNewRow(EventArgs.Empty);
							else
								SelectNextCell(true, !shift, !editing);
							return true;
						}
						break;

					// (Ctrl) + C
					case Keys.C:
						// Without Control, C falls through to the code after the switch, like
						// Return without EditingNavigation.
						if (e.Control)
						{
							CopyToClipboard();
							return true;
						}
						break;

					// ESC key
					case Keys.Escape:
						// When no edit is active, Escape is left unhandled so dialog processing
						// can use it.
						if (!IsEditing())
						{
							return false;
						}
						StopEditing();
						return true;

					// Any other key is left to the base class.
					default:
						return false;
				}

				// Unhandled RETURN and C keys end here.
				if (IsEditing())
				{
					// When Return or C is not handled above, it still validates a pending edit and
					// counts as handled.
					InternalValidateEditing();
					return true;
				}
				return false;
			}
			catch (Exception x)
			{
				UnhandledExceptionEventArgs ex = new UnhandledExceptionEventArgs(x, false);
				OnInteractionException(ex);
				return true;
			}
		}

		/// <summary>
		/// Copies the current cell to the clipboard.
		/// </summary>
		public void CopyToClipboard()
		{
			// Copies the current cell's text as given by its column's GetTextValue.
			Clipboard.SetText(Columns[CurrentColumn].GetTextValue(CurrentRow));
		}

		/// <summary>
		/// Processes the mouse wheel.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		internal void ProcessMouseWheel(MouseEventArgs e)
		{
			// No modifier keys may be pressed.
			if (Control.ModifierKeys != 0)
			{
				// Any held modifier key makes the wheel do nothing here.
				return;
			}

			// The pending edit is validated before scrolling, and this happens even when the table
			// is empty.
			InternalValidateEditing();

			if(RowCount == 0)
			{
				return;
			}

			int pixOffset = VerticalOffset;

			// The number of rows to scroll is the system scroll-line setting times whole wheel
			// notches; integer division turns a delta under 120 into 0. A negative delta scrolls
			// down, e.g. 3 lines and delta -240 give -6, so six rows down.
			int lines = SystemInformation.MouseWheelScrollLines*(e.Delta/120);
			int rowOffset = RowIndexFromPosition(pixOffset);

			// Adds or subtracts the actual heights of the rows passed, so rows of different
			// heights scroll correctly; it stops at the last row going down and at the first row
			// going up.
			for (int i = 0; i < Math.Abs(lines); i++)
			{
				if (lines < 0)
				{
					if (rowOffset >= RowCount - 1)
					{
						break;
					}
					pixOffset += GetRowHeight(rowOffset++);
				}
				else
				{
					if (rowOffset == 0)
					{
						break;
					}
					pixOffset -= GetRowHeight(rowOffset = rowOffset-1);
				}
			}
			
			// FirstVisibleRowAdjusting is true only while VerticalScrollTo runs.
			FirstVisibleRowAdjusting = true;
			VerticalScrollTo(pixOffset);
			FirstVisibleRowAdjusting = false;
		}

		/// <summary>
		/// To raise the SelectionChanged event.
		/// </summary>
		private void RaiseSelectionChanged()
		{
			// A _lastAdjustedIndex of -1 means nothing is pending. While the selection is still
			// adjusting, the range is also merged into the changed range, which
			// RaiseSelectionChanged(bool) reports later.
			if (_lastAdjustedIndex != -1)
			{
				if (SelectionAdjusting)
				{
					_firstChangedIndex = Math.Min(_firstChangedIndex, _firstAdjustedIndex);
					_lastChangedIndex = Math.Max(_lastChangedIndex, _lastAdjustedIndex);
				}

				int firstAdjustedIndex = _firstAdjustedIndex;
				int lastAdjustedIndex = _lastAdjustedIndex;

				// The fields go back to MAX and -1, which act as an empty range so the next Min
				// and Max calls start fresh; this happens before raising, so handlers that change
				// the selection start a new range.
				_firstAdjustedIndex = MAX;
				_lastAdjustedIndex = -1;

				RaiseSelectionChanged(firstAdjustedIndex, lastAdjustedIndex);
			}
		}

		/// <summary>
		/// To raise the SelectionChanged event.
		/// </summary>
		/// <param name="isAdjusting">
		/// A <see cref="System.Boolean">boolean specifying whether the selection is still being adjusted</see>.
		/// </param>
		private void RaiseSelectionChanged(bool isAdjusting)
		{
			// Reports the changed range merged during adjustment and resets it to empty before
			// raising.
			if (_lastChangedIndex != -1)
			{
				int firstChangedIndex = _firstChangedIndex;
				int lastChangedIndex = _lastChangedIndex;

				_firstChangedIndex = MAX;
				_lastChangedIndex = -1;

				RaiseSelectionChanged(firstChangedIndex, lastChangedIndex, isAdjusting);
			}
		}

		/// <summary>
		/// To raise the SelectionChanged event.
		/// </summary>
		/// <param name="firstIndex">
		/// Index of the firts row that changed the selection.
		/// </param>
		/// <param name="lastIndex">
		/// Index of the last row that changed the selection.
		/// </param>
		private void RaiseSelectionChanged(int firstIndex, int lastIndex)
		{
			RaiseSelectionChanged(firstIndex, lastIndex, SelectionAdjusting);
		}

		/// <summary>
		/// To raise the SelectionChanged event.
		/// </summary>
		/// <param name="firstIndex">
		/// Index of the firts row that changed the selection.
		/// </param>
		/// <param name="lastIndex">
		/// Index of the last row that changed the selection.
		/// </param>
		/// <param name="isAdjusting">
		/// A <see cref="System.Boolean">boolean specifying whether the selection is still being adjusted</see>.
		/// </param>
		private void RaiseSelectionChanged(int firstIndex, int lastIndex, bool isAdjusting)		
		{
			// While adjusting, Update repaints pending invalid areas at once, so the selection is
			// shown before the handlers run.
			if (isAdjusting)
			{
				Update();
			}

			// Row controllers get a start and count, e.g. rows 3 to 5 give count 3;
			// SelectionChanged then gets the same bounds.
			OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.SelectionChanged, 
				firstIndex, lastIndex - firstIndex + 1));

			TableSelectionChangedEventArgs e = 
				new TableSelectionChangedEventArgs(firstIndex, lastIndex, isAdjusting);
			OnSelectionChanged(e);
		}

		/// <summary>
		/// Builds the new set from membership in the old one. With AutoExpand off it adds non-leaf
		/// nodes that were not in the old set; with it on it keeps non-leaf nodes that were. Leaves
		/// are never added.
		/// </summary>
		private void RecomputeExpandedCollapsedRow(object node, HashSet expandedCollapsedRows)
		{
			bool expanded = _expandedCollapsedRows.Contains(node);
			if (!AutoExpand)
			{
				if (!expanded && !IsLeaf(node))
				{
					expandedCollapsedRows.Add(node);
				}
			}
			else
			{
				if (expanded && !IsLeaf(node))
				{
					expandedCollapsedRows.Add(node);
				}
			}
		}

		/// <summary>
		/// Covers both visible rows and cached rows, then replaces the whole set at once.
		/// </summary>
		private void RecomputeExpandedCollapsedRows()
		{
			HashSet expandedCollapsedRows = new HashSet();
			TableRow row;

			for (int i=0; i<_rows.Count; i++)
			{
				row = (TableRow)_rows[i];
				RecomputeExpandedCollapsedRow(row.value, expandedCollapsedRows);
			}
			foreach (TableRow row2 in _tableRowsCache.Values)
			{
				RecomputeExpandedCollapsedRow(row2.value, expandedCollapsedRows);
			}
			_expandedCollapsedRows = expandedCollapsedRows;
		}

		/// <summary>
		/// Rows before index must already be correct; each later row's position is the previous
		/// row's position plus its height, e.g. 40 plus 20 gives 60. The first row starts at 0.
		/// </summary>
		private void RecomputeRowIndexesAndPositions(int index)
		{
			int rowsCount = RowCount;
			TableRow prevRow = (index == 0 ? null : (TableRow)_rows[index - 1]);

			for (int i = index; i < rowsCount; i++)
			{
				TableRow row = (TableRow)_rows[i];
				row.index = i;
				row.position = (prevRow == null ? 0 : prevRow.position + prevRow.height);
				prevRow = row;
			}
		}

		/// <summary>
		/// Drops all expansion state and cached rows, rebuilds the rows from the root, and resets
		/// the current cell to 0,0. The local _rows hides the field of the same name.
		/// </summary>
		private void RefreshFromModel()
		{
			_expandedCollapsedRows.Clear();
			_tableRowsCache.Clear();
			IList _rows = GetVisibleRows(null);
			SetRows(_rows, false);
			_currentRow = 0;
			_currentCol = 0;
		}

		/// <summary>
		/// Saves the current row, first visible row and selection by node value, because row
		/// indexes change during the rebuild; each one is restored only if its node still has a
		/// row.
		/// </summary>
		private void RefreshNode(object node)
		{
			object currentRow = (RowCount > 0) ? GetValueAt(CurrentRow) : null;
			int currentColumn = CurrentColumn;
			HashSet selectedRows = (HashSet)_selectedRows.Clone();
			object firstVisibleRow = (RowCount > 0) ? GetValueAt(FirstVisibleRow) : null;

			// For a full refresh, every existing row is cached by its value first, so SetRows can
			// reuse it.
			if (node == null)
			{
				IList rows = GetVisibleRows(null);
				for(int i = 0; i < RowCount; i++)
				{
					_tableRowsCache[GetValueAt(i)] = GetRow(i);
				}
				SetRows(rows, true);	
			}
			else if (IsRowVisible(node))
			{
				// For a visible node that is expanded, its membership is flipped so it reads as
				// collapsed, which lets GetNextVisible skip its old subtree and mark where that
				// subtree ends. Those child rows are removed and cached; if the node still has
				// children, its membership flips back and its current visible descendants are
				// inserted.
				bool expanded = IsRowExpanded(node);

				int row = IndexOfRow(node);
				if (expanded)
				{
					int startRow = row + 1;
					int endRow;

					if (AutoExpand)
					{
						_expandedCollapsedRows.Add(node);
					}
					else
					{
						_expandedCollapsedRows.Remove(node);
					}
					object nextVisible = GetNextVisible(node);
					endRow = (nextVisible == null ? RowCount - 1 : IndexOfRow(nextVisible) - 1);
					RemoveRows(startRow, endRow - startRow + 1, true);

					// update the node
					if (GetChildCount(node) != 0)
					{
						if (AutoExpand)
						{
							_expandedCollapsedRows.Remove(node);
						}
						else
						{
							_expandedCollapsedRows.Add(node);
						}
						IList rows = GetVisibleRows(node);
						InsertRows(startRow, rows, true);
					}
				}
				else
				{
					// A collapsed node has no child rows, so it only needs repainting; a hidden
					// node is not rebuilt at all.
					InvalidateRow(row);
				}
			}

			if (currentRow != null)
			{
				int index = IndexOfRow(currentRow);
				if (index != -1)
				{
					SetCurrentCell(index, currentColumn);
				}
			}

			// The cloned set holds TableRow objects; each is found again by its value.
			foreach (TableRow oldSelectedRow in selectedRows)
			{
 				int i = IndexOfRow(oldSelectedRow.value);
				if (i != -1)
				{
					SetSelected(i, true);
				}
			}

			if (firstVisibleRow != null)
			{
				int firstVisibleRowIndex = IndexOfRow(firstVisibleRow);
				if (firstVisibleRowIndex != -1)
				{
					FirstVisibleRow = firstVisibleRowIndex;
				}
			}

			UpdateTableRowsCache();
			UpdateExpandedCollapsedRows();
		}

		private void RemoveAllRows()
		{
			// Editing is stopped and the selection cleared while the rows still exist, and only
			// then are the lists emptied.
			if (RowCount != 0)
			{
				StopEditing();
				ClearSelection();
				_currentRow = 0;
				_selectionAnchor = -1;
				_rows.Clear();
				_rowIndexes.Clear();
				_selectedRows.Clear();

				OnRowControllerChanged(new RowControllerChangeEventArgs());
				UpdateScroll();
				InternalInvalidate();
			}
		}

		private void RemoveEditor()
		{
			ITreeTableCellEditor editor = this.CellEditor;
			if (editor != null)
			{
				// The handlers are removed so the editor no longer calls back into the table after
				// editing ends.
				editor.EditingStopped -= new EventHandler(OnEditingStopped);
				editor.EditingValidated -= new EventHandler(OnEditingValidated);

				if (_editorComp != null)
				{
					_editorComp.Leave -= new EventHandler(OnLeaveEditing);
					Controls.Remove(_editorComp);
				}
				CellEditor = null;
				_editorComp = null;
				// The editing cell is repainted before its coordinates are reset to -1, -1,
				// because they are lost after that.
				InvalidateCell(EditingRow, EditingColumn);
				SetEditingCell(-1, -1);
				// Focus returns to the table only when it is not focused and can take focus;
				// EndEdit is raised last.
				if (!Focused && CanFocus)
					Focus();
				OnEndEdit(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Removes the rows of children taken out of node starting at index. The first row is the
		/// row of children[0] when it is given. Otherwise it is the row after the previous
		/// sibling's last descendant, or after node itself when index is 0, or row 0 when there is
		/// no earlier node.
		/// </summary>
		private void RemoveNodesInternal(object node, int index, object[] children)
		{
			if (children.Length == 0)
				return;

			int startRow;
			if (children[0] != null)
			{
				startRow = IndexOfRow(children[0]);
			}
			else
			{
				object prevNode;
				if (index == 0)
				{
					prevNode = node;
				}
				else
				{
					prevNode = GetChild(node, index - 1);
					object lastDescendant = GetLastDescendant(prevNode);
					if (lastDescendant != null)
					{
						prevNode = lastDescendant;
					}
				}
				startRow = (prevNode != null ? IndexOfRow(prevNode) + 1 : 0);
			}

			object nextVisible;
			// The child now at index marks the first row after the removed block. With no such
			// child, the node's membership is flipped for a moment, as in RefreshNode, so
			// GetNextVisible finds the row past its whole subtree.
			if (index < GetChildCount(node))
			{
				nextVisible = GetChild(node, index);
			}
			else if (node != null)
			{
				bool expanded = IsRowExpanded(node);
				if (expanded)
				{
					if (AutoExpand)
					{
						_expandedCollapsedRows.Add(node);
					}
					else
					{
						_expandedCollapsedRows.Remove(node);
					}
				}
				nextVisible = GetNextVisible(node);
				if (expanded)
				{
					if (AutoExpand)
					{
						_expandedCollapsedRows.Remove(node);
					}
					else
					{
						_expandedCollapsedRows.Add(node);
					}
				}
			}
			else
			{
				nextVisible = null;
			}
			
			// Removes up to the row before that node, or to the end; e.g. start 5 and next row 9
			// remove 4 rows.
			int endRow = (nextVisible == null ? RowCount-1 : IndexOfRow(nextVisible) - 1);
			RemoveRows(startRow, endRow - startRow + 1, false);
		}

		/// <summary>
		/// The selection in the block is removed first, while RowCount still includes the rows,
		/// because RemoveSelectionInterval checks indexes against it. Editing, current row and
		/// selected bounds are then shifted. Indexes and positions are recomputed from the removal
		/// point on. Notification and repaint are skipped while FlagLargeExpandCollapse is set.
		/// </summary>
		protected void RemoveRows(int index, int count, bool cacheRows)
		{
			if (count == 0)
			{
				return;
			}
					
			// Adjust the selection.
			RemoveSelectionInterval(index, index + count - 1, false);
			// The selection anchor may point into the removed block, so it is cleared.
			_selectionAnchor = -1;

			// Adjust current editing operation if any.
			if (_cellEditor != null)
			{
				// An edit inside the block is stopped; an edit below it moves up by count, e.g.
				// removing 2 rows at 3 moves editing row 7 to 5.
				if (EditingRow >= index && EditingRow <= index + count - 1)
				{
					StopEditing();
				}
				else if (EditingRow > (index + count - 1))
				{
					_editingRow -= count;
				}
			}

			// Manage the _rows container.
			for(int i = 0; i < count; i++)
			{
				// Each removed value is taken out of the index lookup and, when asked, cached so a
				// later insert can reuse the row.
				TableRow row = (TableRow)_rows[index + i];
				_rowIndexes.Remove(row.value);
				if (cacheRows)
				{
					_tableRowsCache[row.value] = row; // Cache the row for future insertion.
				}
			}
			_rows.RemoveRange(index, count);

			// Adjust current row.
			if (_currentRow > (index + count - 1))
			{
				// A current row below the block moves up by count; the next check keeps it within
				// the new row count, and at 0 for an empty table.
				_currentRow = Math.Max(0, _currentRow - count);
			}
			int rowCount = _rows.Count;
			if (_currentRow >= rowCount)
			{
				_currentRow = Math.Max(rowCount - 1, 0);
			}

			// Adjust indexes.
			if (_selectedRows.Count > 0)
			{
				// When the whole block lies before the first selected row, both selected bounds
				// shift; when it ends before the last one, only the upper bound shifts.
				if (index + count - 1 < _minSelectedIndex)
				{
					_minSelectedIndex -= count;
					_maxSelectedIndex -= count;
				}
				else if (index + count - 1 < _maxSelectedIndex)
				{
					_maxSelectedIndex -= count;
				}
			}

			// Refresh the nodes.
			RecomputeRowIndexesAndPositions(index);

			// Refresh the control.
			if (!GetFlag(FlagLargeExpandCollapse))
			{
				// Row controllers get the start and count of the deleted block.
				OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Delete, index, count));
				UpdateScroll();
				InternalInvalidate();
			}
		}

		/// <summary>
		/// Unselects the specified interval.
		/// </summary>
		/// <param name="index0">
		/// The start index of the interval.
		/// </param>
		/// <param name="index1">
		/// The end index of the interval.
		/// </param>
		public void RemoveSelectionInterval(int index0, int index1)
		{
			RemoveSelectionInterval(index0, index1, true);
		}

		/// <summary>
		/// Unselects the specified interval.
		/// </summary>
		private void RemoveSelectionInterval(int index0, int index1, bool invalidate)				
		{
			// Check preconditions
			if (index0 < 0 || index0 >= RowCount)
			{
				// Both ends must be existing rows; otherwise an IndexOutOfRangeException is
				// thrown.
				throw new IndexOutOfRangeException("index0 must be between 0 and RowCount-1");
			}
			if (index1 < 0 || index1 >= RowCount)
			{
				throw new IndexOutOfRangeException("index1 must be between 0 and RowCount-1");
			}

			// The ends may be given in either order.
			int startIndex = Math.Min(index0, index1);
			int endIndex = Math.Max(index0, index1);

			ChangeSelectionInterval(startIndex, endIndex, MAX, -1, invalidate);
		}

		/// <summary>
		/// Resets the background color.
		/// </summary>
		public override void ResetBackColor()
		{
			BackColor = SystemColors.Window;
		}

		/// <summary>
		/// Creates the collection of default columns.
		/// </summary>
		internal void ResetColumns()									
		{
			// The old columns are copied before Clear so they can still be reached afterward.
			TableColumn[] toDispose = new TableColumn[Columns.Count];
			Columns.CopyTo(toDispose, 0);

			Columns.Clear();
			Columns.AddRange(this.CreateDefaultColumns());

			// The columns now count as unmodified.
			_columnsModified = false;

			// Special case for design-time.
			if (InternalDesignMode)
			{
			
				// At design time, old columns that have a site are disposed, and new columns that
				// have a site are removed from their container.
				foreach(TableColumn column in toDispose)
				{
					if (column.Site != null)
						column.Dispose();
				}
				foreach(TableColumn column in Columns)
				{
					if (column.Site != null)
						column.Site.Container.Remove(column);
				}
			}	
		}

		/// <summary>
		/// Resets the fore color.
		/// </summary>
		public override void ResetForeColor()
		{
			ForeColor = SystemColors.WindowText;
		}

		private void ResetPrintingContext()
		{
			_printingContext = null;
		}

		private void ResetTableColumnDescriptors()
		{
			foreach 
				(TableColumn column in Columns)
			{
				// Only columns with a non-empty MappingName and an existing descriptor are reset.
				if(column.MappingName != null && column.MappingName.Length != 0 && column.PropertyDescriptor != null)
				{
					column.ResetPropertyDescriptor();
				}
			}
		}

		/// <summary>
		/// Calculates the row from the given position.
		/// </summary>
		protected int RowFromPosition(int position)
		{
			// Turns a client y coordinate into a row index by removing the header height and
			// adding the scroll offset, e.g. header 20, offset 100 and y 50 give content position
			// 130. It returns -1 when the position is past the last row or the table is empty.
			position -= VisibleColumnHeaderHeight;
			int row = RowIndexFromPosition(position + VerticalOffset);
			if (row < 0)
			{
				return -1;
			}
			if (row >= this.RowCount)
			{
				return -1;
			}
			return row;
		}

		/// <summary>
		/// Binary search for the first row whose end is past position. Positions before 0 give 0,
		/// positions past the last row give the row count, and an empty list gives 0. For example,
		/// rows of height 20 at 0, 20 and 40 with position 45 narrow to row 2, which ends at 60.
		/// </summary>
		private int RowIndexFromPosition(int position)
		{			
			int rowCount = _rows.Count;
			if (rowCount == 0)
			{
				return 0;
			}

			int lowIter = 0;
			int highIter = rowCount;

			while (highIter > lowIter)
			{
				int iter = (lowIter + highIter) / 2;
				
				int endPosition = iter + 1 >= rowCount ? GetRow(iter).position + GetRow(iter).height : GetRow(iter + 1).position;

				if (position < endPosition)
				{
					highIter = iter;
				}
				else
				{
					lowIter = iter + 1;
				}
			}
			return lowIter;
		}
	}
}
