/*
 * Implements row expansion and collapse, column moving and resizing, scroll-offset calculation,
 * cell editing and geometry for the tree table. Shown rows are kept as a flat list of TableRow
 * objects in _rows. Expanding or collapsing a node inserts or removes a contiguous block of that
 * list instead of rebuilding it. Column drag and resize each run as a down/move/up sequence: the
 * down handler sets a flag and records start positions in fields, the move handler updates them,
 * and the up handler commits the change and clears the flag. Tree queries are forwarded to _view,
 * with m_hideChilds able to make every non-root node appear childless.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;
using QUAVANIA.Views.Internal.Collections;
using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Windows.Forms.Design;

namespace QUAVANIA.Views.Windows.Forms
{
	public partial class TreeTable : Control, IRowController, ISupportInitialize
	{
		/// <summary>
		/// Returns at once if the node is not expanded, and stops if a handler cancels the changing
		/// event. When the node has its own row, the rows after it, up to its deepest visible
		/// descendant, are removed. When the row is hidden (HideExpandedParent), the span holding
		/// its descendants is replaced by one row for the node itself. Either way the
		/// expanded-state set is then updated and the changed event is raised.
		/// </summary>
		public void CollapseRow(object node)
		{
			if (!IsRowExpanded(node))
			{
				return;
			}
			NodeStateChangeEventArgs a = new NodeStateChangeEventArgs(node, false);
			this.OnNodeStateChanging(a);
			if (a.Cancel)
			{
				return;
			}
			int num = this.IndexOfRow(node);
			if (num != -1)
			{
				// GetLastDescendant returns null when nothing below the node is shown, so the node
				// stands in for it. The distance then becomes 0 and no rows are removed.
				object obj2 = this.GetLastDescendant(node);
				if (obj2 == null)
				{
					obj2 = node;
				}
				if (this.IndexOfRow(obj2) == -1)
				{
					throw new IndexOutOfRangeException("CollapseRow: lastIndex == -1 !");
				}
				// Example: node at index 3 with last visible descendant at index 7 gives 4, so
				// rows 4 through 7 are removed.
				int num2 = this.IndexOfRow(obj2) - num;
				if (num2 > 0)
				{
					this.RemoveRows(num + 1, num2, true);
				}
			}
			else if (this.HideExpandedParent && this.GetChildCount(node) != 0)
			{
				// The hidden parent has no row, so its visible descendants sit in one contiguous
				// span. The whole span collapses into a single row for the parent at the span's
				// start.
				int num3 = this.IndexOfFirstDescendant(node);
				int num4 = this.IndexOfLastDescendant(node);
				if (num3 == -1 || num4 == -1)
				{
					return;
				}
				this.RemoveRows(num3, num4 - num3 + 1, true);
				this.InsertRows(num3, new object[]
				{
					node
				}, true);
			}
			// With AutoExpand a collapse adds the node to _expandedCollapsedRows; without it, a
			// collapse removes the node. ExpandRow does the reverse, so what membership in this
			// set means depends on AutoExpand.
			if (this.AutoExpand)
			{
				this._expandedCollapsedRows.Add(node);
			}
			else
			{
				this._expandedCollapsedRows.Remove(node);
			}
			this.OnNodeStateChanged(a);
		}

		/// <summary>
		/// Ignored while initializing. A size change moves every column to the right and changes
		/// the scroll extent, so the scroll bars are recomputed and the whole control repaints. Any
		/// other change repaints only that column.
		/// </summary>
		protected internal virtual void ColumnChanged(TableColumn column, bool size)
		{
			if (this.IsInitializing())
			{
				return;
			}
			if (size)
			{
				this.UpdateScroll();
				this.InternalInvalidate();
				return;
			}
			this.InvalidateColumn(column);
		}

		/// <summary>
		/// Removed or cleared columns are dropped from the sort list and detached from this table,
		/// and added columns are attached. A replacement does both for the old and new column.
		/// </summary>
		internal void ColumnCollectionChanged(TableColumnsChangeEventArgs e)
		{
			switch (e.Action)
			{
				case TableColumnsChangeAction.ColumnsCleared:
				case TableColumnsChangeAction.ColumnsRemoved:
					foreach (TableColumn tableColumn in e.Columns)
					{
						if (this.m_sortedColumns.Contains(tableColumn))
						{
							this.m_sortedColumns.Remove(tableColumn);
						}
						tableColumn.SetTable(null);
					}
					break;
				case TableColumnsChangeAction.ColumnsAdded:
					foreach (TableColumn tableColumn2 in e.Columns)
					{
						tableColumn2.SetTable(this);
					}
					break;
				case TableColumnsChangeAction.ColumnReplaced:
					if (this.m_sortedColumns.Contains(e.OldColumn))
					{
						this.m_sortedColumns.Remove(e.OldColumn);
					}
					e.OldColumn.SetTable(null);
					e.NewColumn.SetTable(this);
					break;
			}
			// In design mode, any column that has no site yet is added to the design container.
			ISite designSite = this.DesignSite;
			if (designSite != null)
			{
				foreach (TableColumn tableColumn3 in this.Columns)
				{
					if (tableColumn3.Site == null)
					{
						designSite.Container.Add(tableColumn3);
					}
				}
			}
			this._columnsModified = true;
			// While a column drag is in progress, scroll update and repaint are skipped.
			// AfterColumnMove invalidates once the move completes.
			if (this.GetFlag(FlagMovingColumn))
			{
				return;
			}
			this.UpdateScroll();
			this.InternalInvalidate();
		}

		/// <summary>
		/// Editing is stopped and the current column reset to 0 before the collection changes, so
		/// no editor or column index points at a position that is about to shift.
		/// </summary>
		internal void ColumnCollectionChanging(TableColumnsChangeEventArgs e)
		{
			this.StopEditing();
			this._currentCol = 0;
		}

		/// <summary>
		/// Maps a client x coordinate to a column index, or -1 for the row header or the area past
		/// the last column. In left-to-right layout, x is made relative to the column area plus the
		/// scroll offset, and visible widths are added until the running right edge passes x.
		/// Example: header 20, offset 0, widths 50 and 30: x=60 becomes 40 &lt; 50, giving column
		/// 0; x=90 becomes 70, which is below 80, giving column 1. Hidden columns are skipped but
		/// still count in the returned index.
		/// </summary>
		public int ColumnFromPoint(int x)
		{
			bool flag = this.IsRightToLeft();
			int num;
			if (flag)
			{
				Size clientSize = this.ClientSize;
				if (x > clientSize.Width)
				{
					return -1;
				}
				x -= this.HorizontalOffset;
				// Right-to-left starts at the right edge of the column area, and each column's
				// width is subtracted to move leftward.
				num = clientSize.Width - this.VisibleRowHeaderWidth;
			}
			else
			{
				x -= this.VisibleRowHeaderWidth;
				if (x < 0)
				{
					return -1;
				}
				x += this.HorizontalOffset;
				num = 0;
			}
			TableColumnCollection columns = this.Columns;
			int count = columns.Count;
			for (int i = 0; i < count; i++)
			{
				if (columns[i].Visible)
				{
					if (flag)
					{
						num -= columns[i].Width;
					}
					else
					{
						num += columns[i].Width;
					}
					if (flag)
					{
						if (x > num)
						{
							return i;
						}
					}
					else if (x < num)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Begins a column drag. The start x is stored twice: _movedColumnPos follows the pointer,
		/// while _initialMoveColumnPos is the anchor that ColumnMovingMove shifts on scrolling.
		/// </summary>
		private void ColumnMoveDown(MouseEventArgs e, int column)
		{
			this.SetFlag(FlagMovingColumn, true);
			this.FlagColumnSort = true;
			this._movedColumn = column;
			this._movedColumnPos = e.X;
			this._initialMoveColumnPos = this._movedColumnPos;
			this._destinationColumnIndex = Math.Max(0, column);
			this.InvalidateColumnHeaders();
		}

		/// <summary>
		/// Commits a column drag. _destinationColumnIndex is an insertion slot between columns (0
		/// to count) set by ColumnMovingMove. Column groups are honoured: _columnGroup maps a
		/// column index to a group key, and _groupListColumns lists that group's member indexes. An
		/// empty move list means nothing moves.
		/// </summary>
		private void ColumnMoveUp(MouseEventArgs e)
		{
			List<int> list = new List<int>();
			// The slot just before or just after the dragged column leaves the order unchanged, so
			// the move is skipped.
			bool flag = this._movedColumn == this._destinationColumnIndex || this._movedColumn == this._destinationColumnIndex - 1;
			if (flag)
			{
				this.AfterColumnMove(list);
				return;
			}
			// Moving rightward, the slot is reduced by one because taking the dragged column out
			// shifts every later index left. Example: moving column 1 to slot 4 ends with it at
			// index 3.
			bool flag2 = this._movedColumn < this._destinationColumnIndex;
			if (flag2)
			{
				int num = this._destinationColumnIndex;
				this._destinationColumnIndex = num - 1;
			}
			// When the target is outside any group, a grouped column drags its whole group,
			// starting from the group's first member. An ungrouped column moves alone.
			flag = !this._columnGroup.ContainsKey(this._destinationColumnIndex);
			if (flag)
			{
				if (this._columnGroup.ContainsKey(this._movedColumn))
				{
					this._movedColumn = this._groupListColumns[this._columnGroup[this._movedColumn]][0];
					list.AddRange(this._groupListColumns[this._columnGroup[this._movedColumn]]);
				}
				else
				{
					list.Add(this._movedColumn);
				}
			}
			// When the target lies inside the dragged column's own group, only that column moves,
			// which reorders it within the group.
			flag = (!flag && this._columnGroup.ContainsKey(this._destinationColumnIndex)) && this._columnGroup.ContainsKey(this._movedColumn) && this._groupListColumns[this._columnGroup[this._movedColumn]].Contains(this._destinationColumnIndex);
			if (flag)
			{
				list.Add(this._movedColumn);
			}
			// When the target lies inside another group, the slot snaps to that group's edge so
			// the group is never split. The visible members are in list2 and all members in list3.
			flag = (!flag && this._columnGroup.ContainsKey(this._destinationColumnIndex));
			if (flag)
			{
				List<int> list2 = new List<int>(this._groupListColumns[this._columnGroup[this._destinationColumnIndex]]);
				List<int> list3 = new List<int>(list2);
				for (int i = list2.Count - 1; i >= 0; i--)
				{
					if (!this.Columns[list2[i]].Visible)
					{
						list2.RemoveAt(i);
					}
				}
				// When only one member of the group is visible, the target goes to the group's end
				// (moving right) or start (moving left).
				flag = (list2.Count == 1 && list3.Contains(this._destinationColumnIndex));
				if (flag)
				{
					this._destinationColumnIndex = (flag2 ? list3[list3.Count - 1] : list3[0]);
				}
				// Dropping on the first visible member puts the column before the group, unless
				// the dragged column sits directly before it. A target strictly inside the group
				// matches none of these cases, leaves the list empty and cancels the move.
				if (!flag && list2.Count != 1 && this._destinationColumnIndex == list2[0] && this._destinationColumnIndex - 1 != this._movedColumn)
				{
					flag = true;
					this._destinationColumnIndex = (flag2 ? (list3[0] - 1) : list3[0]);
				}
				// Dropping on the last visible member puts the column after the group, unless the
				// dragged column sits directly after it.
				if (!flag && list2.Count != 1 && this._destinationColumnIndex == list2[list2.Count - 1] && this._destinationColumnIndex + 1 != this._movedColumn)
				{
					flag = true;
					this._destinationColumnIndex = (flag2 ? list3[list3.Count - 1] : (list3[list3.Count - 1] + 1));
				}
			}
			// For an accepted target, a grouped dragged column again brings its whole group, and
			// an ungrouped one moves alone.
			if (flag && this._columnGroup.ContainsKey(this._movedColumn))
			{
				this._movedColumn = this._groupListColumns[this._columnGroup[this._movedColumn]][0];
				list.AddRange(this._groupListColumns[this._columnGroup[this._movedColumn]]);
			}
			else if (flag)
			{
				list.Add(this._movedColumn);
			}
			this.AfterColumnMove(list);
		}

		/// <summary>
		/// Moves one column or a block of grouped columns to the computed slot. The moved column is
		/// then looked up by reference for its new index, made current and scrolled into view. For
		/// a group, _movedColumn was reset to the group's first member, so that member becomes
		/// current. When nothing moved, the dragged column just becomes current. The drag flag is
		/// cleared in both cases.
		/// </summary>
		private void AfterColumnMove(List<int> moveIndexes)
		{
			if (moveIndexes.Count != 0)
			{
				TableColumn movedColumn = this.Columns[this._movedColumn];
				if (moveIndexes.Count == 1)
				{
					this.Columns.Move(moveIndexes[0], this._destinationColumnIndex);
				}
				else
				{
					this.Columns.Move(moveIndexes, this._destinationColumnIndex);
				}
				this.CurrentColumn = this.Columns.IndexOf(movedColumn);
				this.EnsureColumnVisible(this.CurrentColumn);
				this.InternalInvalidate();
			}
			else
			{
				this.CurrentColumn = this._movedColumn;
			}
			this.SetFlag(FlagMovingColumn, false);
			this.InvalidateColumnHeaders();
		}

		/// <summary>
		/// Recomputes the drop slot as the pointer moves. Visible columns are walked from the
		/// column area's scrolled left edge, and the slot advances past a column once the pointer
		/// is beyond its midpoint. Example: header 20, offset 0, widths 40 and 60, pointer at 45:
		/// 45 is past 20+20 so the slot becomes 1; 45 is not past 60+30, so the slot stays 1. In
		/// right-to-left layout the pointer is mirrored from the client width.
		/// </summary>
		private void ColumnMovingMove(MouseEventArgs e)
		{
			this._movedColumnPos = e.X;
			this._destinationColumnIndex = 0;
			int num = this.VisibleRowHeaderWidth - this.HorizontalOffset;
			int count = this.Columns.Count;
			int num2 = this.IsRightToLeft() ? (this.ClientSize.Width - this._movedColumnPos) : this._movedColumnPos;
			int num3 = -1;
			for (int i = 0; i < count; i++)
			{
				if (this.Columns[i].Visible)
				{
					// Records the first visible column whose left edge is not scrolled off to the
					// left.
					if (num3 == -1 && num - this.VisibleRowHeaderWidth >= 0)
					{
						num3 = i;
					}
					if (num2 <= num + this.Columns[i].Width / 2)
					{
						break;
					}
					this._destinationColumnIndex = i + 1;
					// When the next column is hidden, the slot jumps to the next visible column,
					// or to count if none follows, so a drop never lands among hidden columns.
					if (this._destinationColumnIndex < count && !this.Columns[i + 1].Visible)
					{
						for (int j = i + 2; j < count; j++)
						{
							if (this.Columns[j].Visible)
							{
								this._destinationColumnIndex = j;
								break;
							}
						}
						if (this._destinationColumnIndex == i + 1)
						{
							this._destinationColumnIndex = count;
						}
					}
					num += this.Columns[i].Width;
				}
			}
			int index = this._destinationColumnIndex;
			// The column left of the slot is brought into view, except for slot 0 or slots up to
			// the first unscrolled column. This lets the table auto-scroll while dragging near an
			// edge.
			if (num3 != -1 && index != 0 && this._destinationColumnIndex > num3)
			{
				index--;
			}
			int horizontalOffset = this.HorizontalOffset;
			this.EnsureColumnVisible(index);
			// The anchor is shifted by however far EnsureColumnVisible scrolled, so it stays tied
			// to the same content position.
			if (this.IsRightToLeft())
			{
				this._initialMoveColumnPos += this.HorizontalOffset - horizontalOffset;
			}
			else
			{
				this._initialMoveColumnPos -= this.HorizontalOffset - horizontalOffset;
			}
			this.InvalidateColumnHeaders();
		}

		/// <summary>
		/// Starts a resize drag and draws the first guide line at the pointer.
		/// </summary>
		private void ColumnResizeDown(MouseEventArgs e, int column)
		{
			this.SetFlag(FlagResizingColumn, true);
			this._resizedColumn = column;
			this._resizeColumnPos = e.X;
			this.ColumnResizeDrawLine();
		}

		/// <summary>
		/// Draws the guide as an XOR line: drawing it again at the same spot erases it. That is why
		/// every move draws once at the old position and once at the new one. Update first flushes
		/// pending paints so a repaint cannot overwrite one half of a draw/erase pair. No line is
		/// drawn when x is outside the client area.
		/// </summary>
		private void ColumnResizeDrawLine()
		{
			this.Update();
			bool flag = this.ClientRectangle.Contains(new Point(this._resizeColumnPos, 0));
			if (flag)
			{
				ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(this._resizeColumnPos, 0)), this.PointToScreen(new Point(this._resizeColumnPos, this.ClientSize.Height - this.HScrollBarHeight)), Color.Black);
			}
		}

		/// <summary>
		/// Erases the old guide, clamps the new position and draws it again. In left-to-right
		/// layout the guide stays at least 2 pixels right of the row header, and no more than the
		/// column's width left of the mouse-down point. Example: width 50, pressed at 200, so the
		/// guide cannot go below 150. Right-to-left mirrors both limits.
		/// </summary>
		private void ColumnResizeMove(MouseEventArgs e)
		{
			this.ColumnResizeDrawLine();
			this._resizeColumnPos = e.X;
			int width = this._columns[this._resizedColumn].Width;
			bool flag = this.IsRightToLeft();
			if (flag)
			{
				this._resizeColumnPos = Math.Min(this._resizeColumnPos, this.ClientSize.Width - this.VisibleRowHeaderWidth + 2);
				bool flag2 = this._resizeColumnPos - this._lastMouseDown.X > width;
				if (flag2)
				{
					this._resizeColumnPos = this._lastMouseDown.X + width;
				}
			}
			else
			{
				this._resizeColumnPos = Math.Max(this._resizeColumnPos, this.VisibleRowHeaderWidth + 2);
				bool flag3 = this._lastMouseDown.X - this._resizeColumnPos > width;
				if (flag3)
				{
					this._resizeColumnPos = this._lastMouseDown.X - width;
				}
			}
			this.ColumnResizeDrawLine();
		}

		/// <summary>
		/// Erases the guide and applies the drag distance to the column width, with a minimum of 4.
		/// Example, left to right: width 50, pressed at 200, released at 230, giving 80. In
		/// right-to-left layout the distance is subtracted because dragging left widens the column.
		/// </summary>
		private void ColumnResizeUp(MouseEventArgs e)
		{
			this.ColumnResizeDrawLine();
			this.SetFlag(FlagResizingColumn, false);
			bool flag = this.IsRightToLeft();
			int num;
			if (flag)
			{
				num = Math.Max(4, this._columns[this._resizedColumn].Width - this._resizeColumnPos + this._lastMouseDown.X);
			}
			else
			{
				num = Math.Max(4, this._columns[this._resizedColumn].Width + this._resizeColumnPos - this._lastMouseDown.X);
			}
			this._columns[this._resizedColumn].Width = num;
		}

		private int ComputePreferredFontHeight()
		{
			return this.Font.Height;
		}

		/// <summary>
		/// Counts the rows shown under a node and, when list is not null, appends them in display
		/// order. Without hidden parents, each child comes before its expanded descendants. With
		/// _hideExpandedParents, an expanded non-leaf child is left out and only its descendants
		/// appear; leaves and collapsed children are still listed. Under m_hideChilds any non-null
		/// node contributes 0, so only the root's children count.
		/// </summary>
		private int ComputeVisibleRows(object node, System.Collections.ArrayList list)
		{
			if (node != null && this.m_hideChilds)
			{
				return 0;
			}
			int childCount = this.GetChildCount(node);
			int num = 0;
			for (int i = 0; i < childCount; i++)
			{
				object child = this._view.GetChild(node, i);
				if (!this._hideExpandedParents)
				{
					if (list != null)
					{
						list.Add(child);
					}
					num++;
				}
				bool flag = this.IsRowExpanded(child);
				if (flag)
				{
					num += this.ComputeVisibleRows(child, list);
				}
				bool hideExpandedParents = this._hideExpandedParents;
				if (hideExpandedParents)
				{
					bool flag2 = this._view.IsLeaf(child) || !flag;
					if (flag2)
					{
						if (list != null)
						{
							list.Add(child);
						}
						num++;
					}
				}
			}
			return num;
		}

		protected virtual TableColumn[] CreateDefaultColumns()
		{
			return new TableColumn[0];
		}

		/// <summary>
		/// Returns null for GridLineStyle.None, otherwise a new pen in the grid color that the
		/// caller must dispose. Any style not listed gives a solid pen.
		/// </summary>
		internal Pen CreateGridPen(GridLineStyle style)
		{
			if (style == GridLineStyle.None)
			{
				return null;
			}
			Pen pen = new Pen(this._gridLineColor);
			switch (style)
			{
				case GridLineStyle.Dash:
					pen.DashStyle = DashStyle.Dash;
					return pen;
				case GridLineStyle.Dot:
					pen.DashStyle = DashStyle.Dot;
					return pen;
				case GridLineStyle.DashDot:
					pen.DashStyle = DashStyle.DashDot;
					return pen;
				case GridLineStyle.DashDotDot:
					pen.DashStyle = DashStyle.DashDotDot;
					return pen;
				default:
					return pen;
			}
		}

		/// <summary>
		/// Both scroll bars start hidden with the AsNeeded policy and are hosted as child controls.
		/// Value changes go to HandleVerticalScroll and HandleHorizontalScroll. Only the vertical
		/// bar also handles Scroll events.
		/// </summary>
		private void CreateScrollBars()
		{
			this.SetFlag(FlagVScrollBarVisible, false);
			this._vScrollBarVisibility = ScrollBarVisibility.AsNeeded;
			this._vScrollBar = new InternalVScrollBar();
			this._vScrollBar.Cursor = Cursors.Default;
			this._vScrollBar.ValueChanged += this.HandleVerticalScroll;
			this._vScrollBar.Scroll += this.HandleVerticalScrollBarScroll;
			this.SetFlag(FlagHScrollBarVisible, false);
			this._hScrollBarVisibility = ScrollBarVisibility.AsNeeded;
			this._hScrollBar = new InternalHScrollBar();
			this._hScrollBar.Cursor = Cursors.Default;
			this._hScrollBar.ValueChanged += this.HandleHorizontalScroll;
			this.Controls.AddRange(new Control[]
			{
				this._vScrollBar,
				this._hScrollBar
			});
		}

		/// <summary>
		/// When disposing, the control unsubscribes from _view.TreeModelChanged and clears the
		/// model, so the view stops calling into this control. The scroll bars and every column are
		/// then disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._view.TreeModelChanged -= this.TreeChanged;
				this._view.TreeModel = null;
				if (this._vScrollBar != null)
				{
					this._vScrollBar.Dispose();
				}
				if (this._hScrollBar != null)
				{
					this._hScrollBar.Dispose();
				}
				foreach (TableColumn tableColumn in this.Columns)
				{
					tableColumn.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Draws a dotted focus rectangle. Width and height are reduced by one because GDI+
		/// DrawRectangle and DrawLine include the far edge pixel. On a light background only black
		/// dots are drawn. On a dark background (brightness ≤ 0.5) a solid black frame is drawn
		/// first, with dots in the inverse of the back color. Example: back color (0,0,128) has
		/// brightness about 0.25, so the dots are (255,255,127). When X+Y is odd the dash starts
		/// one pixel later, so the dot pattern stays on the same pixel grid at any position.
		/// </summary>
		internal static void DrawFocusRectangle(Graphics g, Rectangle focus, Color foreColor, Color backColor)
		{
			bool flag = (focus.X + focus.Y) % 2 == 1;
			focus.Width--;
			focus.Height--;
			Color transparent = Color.Transparent;
			Color black = Color.Black;
			bool flag2 = backColor.GetBrightness() <= 0.5;
			if (flag2)
			{
				transparent = black;
				black = Color.FromArgb((int)backColor.A, 255 - (int)backColor.R, 255 - (int)backColor.G, 255 - (int)backColor.B);
			}
			bool flag3 = transparent.A != 0;
			if (flag3)
			{
				using (Pen pen = new Pen(transparent))
				{
					g.DrawRectangle(pen, focus);
				}
			}
			using (Pen pen2 = new Pen(black))
			{
				pen2.DashStyle = DashStyle.Dot;
				bool flag4 = flag;
				if (flag4)
				{
					pen2.DashOffset = 1f;
				}
				g.DrawLine(pen2, focus.X, focus.Y, focus.Right, focus.Y);
				g.DrawLine(pen2, focus.X, focus.Bottom, focus.Right, focus.Bottom);
				g.DrawLine(pen2, focus.X, focus.Y, focus.X, focus.Bottom);
				g.DrawLine(pen2, focus.Right, focus.Y, focus.Right, focus.Bottom);
			}
		}

		public bool EditCell(int row, int col)
		{
			return this.EditCell(row, col, null);
		}

		/// <summary>
		/// Returns false when the indexes are out of range, no editor is found, or PrepareEditor
		/// yields no control. Any pending tree-edit timer and any current edit are stopped first.
		/// </summary>
		private bool EditCell(int row, int column, EventArgs e)
		{
			this.StopTreeEditTimer();
			this.StopEditing();
			bool flag = row < 0 || row >= this.RowCount || column < 0 || column >= this.Columns.Count;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				ITreeTableCellEditor cellEditor = this.GetCellEditor(row, column);
				bool flag2 = cellEditor == null;
				if (flag2)
				{
					result = false;
				}
				else
				{
					this._editorComp = this.PrepareEditor(cellEditor, row, column);
					bool flag3 = this._editorComp == null;
					if (flag3)
					{
						result = false;
					}
					else
					{
						// The cell is scrolled into view before the editor is placed.
						// GetCellBounds depends on the current scroll offsets, so bounds taken
						// before scrolling would be wrong.
						this.EnsureVisible(row, column);
						this.Controls.Add(this._editorComp);
						this._editorComp.Bounds = this.GetCellBounds(row, column);
						this.SetEditingCell(row, column);
						this.InvalidateCell(row, column);
						this.CellEditor = cellEditor;
						cellEditor.EditingStopped += this.OnEditingStopped;
						cellEditor.EditingValidated += this.OnEditingValidated;
						this._editorComp.Leave += this.OnLeaveEditing;
						bool canFocus = this._editorComp.CanFocus;
						if (canFocus)
						{
							this._editorComp.Focus();
						}
						this.OnBeginEdit(EventArgs.Empty);
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Acts only while IsInitializing reports true. It clears a flag bit and then lets each
		/// column finish its own initialization.
		/// </summary>
		public void EndInit()
		{
			bool flag = this.IsInitializing();
			if (flag)
			{
				this.SetFlag(8UL, false);
				foreach (TableColumn tableColumn in this.Columns)
				{
					tableColumn.EndInitTable();
				}
			}
		}

		/// <summary>
		/// Calls nest: each call reduces the counter, and only the one that brings it to zero
		/// repaints, including child controls. Calls made when the counter is already zero do
		/// nothing.
		/// </summary>
		public void EndUpdate()
		{
			bool flag = this._updating > 0;
			if (flag)
			{
				int num = this._updating - 1;
				this._updating = num;
				bool flag2 = num == 0;
				if (flag2)
				{
					this.Invalidate(true);
				}
			}
		}

		public void EnsureColumnVisible(int columnIndex)
		{
			this.HorizontalScrollTo(this.GetEnsureColumnVisibleOffset(columnIndex));
		}

		/// <summary>
		/// Grows _rows capacity ahead of inserting count more rows. Example: 100 rows plus 50
		/// incoming sets the capacity to 150 if it is smaller.
		/// </summary>
		private void EnsureRowCapacity(int count)
		{
			count += this._rows.Count;
			bool flag = this._rows.Capacity < count;
			if (flag)
			{
				this._rows.Capacity = count;
			}
		}

		public void EnsureRowVisible(int rowIndex)
		{
			this.VerticalScrollTo(this.GetEnsureRowVisibleOffset(rowIndex));
		}

		/// <summary>
		/// Only scrolls down. The offset needed to show the end row is capped at the start row's
		/// position, so when the range is taller than the viewport the start row ends up at the
		/// top.
		/// </summary>
		public void EnsureRowVisible(int startIndex, int endIndex)
		{
			int verticalOffset = this.VerticalOffset;
			int ensureRowVisibleOffset = this.GetEnsureRowVisibleOffset(endIndex);
			bool flag = ensureRowVisibleOffset > verticalOffset;
			if (flag)
			{
				int num = this.PositionFromRowIndex(startIndex);
				bool flag2 = ensureRowVisibleOffset > num;
				if (flag2)
				{
					ensureRowVisibleOffset = num;
				}
				this.VerticalScrollTo(ensureRowVisibleOffset);
			}
		}

		public void EnsureVisible(int rowIndex, int columnIndex)
		{
			this.ScrollTo(this.GetEnsureColumnVisibleOffset(columnIndex), this.GetEnsureRowVisibleOffset(rowIndex));
		}

		/// <summary>
		/// The bulk flag is set for the whole expansion and cleared in finally even if expansion
		/// throws. Listeners get one row-controller change notification, and scroll and repaint
		/// happen once at the end.
		/// </summary>
		public void ExpandAll()
		{
			this.SetFlag(FlagLargeExpandCollapse, true);
			try
			{
				this.ExpandAll(null);
				this.OnRowControllerChanged(new RowControllerChangeEventArgs());
				this.UpdateScroll();
				this.InternalInvalidate();
			}
			finally
			{
				this.SetFlag(FlagLargeExpandCollapse, false);
			}
		}

		public void ExpandAll(int row)
		{
			this.ExpandAll(this.GetValueAt(row));
		}

		/// <summary>
		/// Expands depth first: children come before their parent. Expanding a node whose row is
		/// not shown only updates the state set, because ExpandRow inserts rows only when
		/// IndexOfRow finds the node. The null root itself is never expanded.
		/// </summary>
		public void ExpandAll(object node)
		{
			int childCount = this.GetChildCount(node);
			int num = 0;
			while (num < childCount)
			{
				this.ExpandAll(this.GetChild(node, num));
				num++;
			}
			if (node != null && !this.IsRowExpanded(node))
			{
				this.ExpandRow(node);
			}
		}

		public void ExpandRow(int row)
		{
			this.ExpandRow(this.GetValueAt(row));
		}

		/// <summary>
		/// Returns if the node is already expanded or is a leaf, or if a handler cancels the
		/// changing event. The state set is updated in the direction opposite to CollapseRow. When
		/// the node has a row, its visible descendants are inserted right after it. Under
		/// HideExpandedParent the node's own row is then removed.
		/// </summary>
		public void ExpandRow(object node)
		{
			if (this.IsRowExpanded(node) || this.IsLeaf(node))
			{
				return;
			}
			NodeStateChangeEventArgs a = new NodeStateChangeEventArgs(node, true);
			this.OnNodeStateChanging(a);
			if (a.Cancel)
			{
				return;
			}
			if (this.AutoExpand)
			{
				this._expandedCollapsedRows.Remove(node);
			}
			else
			{
				this._expandedCollapsedRows.Add(node);
			}
			int num = this.IndexOfRow(node);
			if (num != -1)
			{
				IList visibleRows = this.GetVisibleRows(node);
				this.InsertRows(num + 1, visibleRows, true);
				if (this.HideExpandedParent)
				{
					this.RemoveRows(num, 1, true);
				}
			}
			this.OnNodeStateChanged(a);
		}

		/// <summary>
		/// A cached row for the value is reused and removed from the cache, which keeps its earlier
		/// height. Otherwise a new row is created at PreferredRowHeight. useCache=false always
		/// creates a new row.
		/// </summary>
		private TreeTable.TableRow FindOrCreateRow(object value, bool useCache)
		{
			TreeTable.TableRow tableRow = useCache ? (this._tableRowsCache[value] as TreeTable.TableRow) : null;
			bool flag = tableRow != null;
			if (flag)
			{
				tableRow.value = value;
				this._tableRowsCache.Remove(value);
			}
			bool flag2 = tableRow == null;
			if (flag2)
			{
				tableRow = new TreeTable.TableRow(this, value, this.PreferredRowHeight);
			}
			return tableRow;
		}

		/// <summary>
		/// Looks the handler up in Control.Events by key and calls it only when one is registered.
		/// </summary>
		private void FireEvent(object key, EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[key];
			bool flag = eventHandler != null;
			if (flag)
			{
				eventHandler(this, e);
			}
		}

		public Rectangle GetCellBounds(int rowIndex, int columnIndex)
		{
			int num = 0;
			for (int i = 0; i < columnIndex; i++)
			{
				if (this._columns[i].Visible)
				{
					num += this._columns[i].Width;
				}
			}
			// x is the column's left edge on screen. Only the widths of visible columns are
			// summed, and in right-to-left layout the position is mirrored from the
			// right edge.
			int x = this.IsRightToLeft() ? (this.ClientRectangle.Right - (this.VisibleRowHeaderWidth - this.HorizontalOffset) - num - this._columns[columnIndex].Width) : (num + this.VisibleRowHeaderWidth - this.HorizontalOffset);
			int rowPosition = this.GetRowPosition(rowIndex);
			Rectangle result = new Rectangle(x, rowPosition, this._columns[columnIndex].Width, this.GetRowHeight(rowIndex));
			// With grid lines the bounds shrink by one pixel each way, so the cell does not cover
			// the grid line on its right and bottom edges.
			bool flag = this.GridLineStyle != GridLineStyle.None;
			if (flag)
			{
				result.Height--;
				result.Width--;
			}
			return result;
		}

		/// <summary>
		/// Looks for an editor in this order: the column's own CellEditor, a
		/// TreeTableEditorAttribute on the bound property, the same attribute on the property's
		/// type, the built-in TimeSpan editor for TimeSpan properties, and finally the shared
		/// default editor. The result is never null.
		/// </summary>
		protected virtual ITreeTableCellEditor GetCellEditor(int row, int column)
		{
			TableColumn tableColumn = this.Columns[column];
			ITreeTableCellEditor cellEditor = tableColumn.CellEditor;
			bool flag = cellEditor == null;
			if (flag)
			{
				PropertyDescriptor propertyDescriptor = tableColumn.PropertyDescriptor;
				bool flag2 = propertyDescriptor != null;
				if (flag2)
				{
					TreeTableEditorAttribute treeTableEditorAttribute = (TreeTableEditorAttribute)propertyDescriptor.Attributes[typeof(TreeTableEditorAttribute)];
					bool flag3 = treeTableEditorAttribute == null;
					if (flag3)
					{
						treeTableEditorAttribute = (TreeTableEditorAttribute)TypeDescriptor.GetAttributes(propertyDescriptor.PropertyType)[typeof(TreeTableEditorAttribute)];
					}
					bool flag4 = treeTableEditorAttribute != null;
					if (flag4)
					{
						cellEditor = treeTableEditorAttribute.CreateEditor();
					}
					bool flag5 = cellEditor == null && propertyDescriptor.PropertyType == typeof(TimeSpan);
					if (flag5)
					{
						cellEditor = this.GetDefaultTimeSpanEditor();
					}
				}
			}
			bool flag6 = cellEditor == null;
			if (flag6)
			{
				cellEditor = this.GetDefaultEditor();
			}
			return cellEditor;
		}

		public object GetChild(object node, int index)
		{
			return this._view.GetChild(node, index);
		}

		/// <summary>
		/// Under m_hideChilds every non-null node reports no children, which flattens the table to
		/// the root's children.
		/// </summary>
		public int GetChildCount(object node)
		{
			bool flag = node != null && this.m_hideChilds;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				result = this._view.GetChildCount(node);
			}
			return result;
		}

		/// <summary>
		/// Returns the full-height strip of the column, counting only visible columns before it and
		/// mirroring the x position in right-to-left layout.
		/// </summary>
		public Rectangle GetColumnBounds(int column)
		{
			int num = 0;
			for (int i = 0; i < column; i++)
			{
				if (this._columns[i].Visible)
				{
					num += this._columns[i].Width;
				}
			}
			return new Rectangle(this.IsRightToLeft() ? (this.ClientSize.Width - num + 1 - this._columns[column].Width - (this.VisibleRowHeaderWidth - this.HorizontalOffset)) : (num + this.VisibleRowHeaderWidth - this.HorizontalOffset), 0, this._columns[column].Width, this.ClientSize.Height);
		}

		private int GetColumnsWidth()
		{
			int num = 0;
			foreach (TableColumn tableColumn in this.Columns)
			{
				bool visible = tableColumn.Visible;
				if (visible)
				{
					num += tableColumn.Width;
				}
			}
			return num;
		}

		/// <summary>
		/// Created on first use; one instance is shared by every cell that falls back to it.
		/// </summary>
		private ITreeTableCellEditor GetDefaultEditor()
		{
			bool flag = this._defaultEditor == null;
			if (flag)
			{
				this._defaultEditor = new DefaultTreeTableCellEditor();
			}
			return this._defaultEditor;
		}

		/// <summary>
		/// Created on first use with a TimeSpanUpDown control; one instance is shared by all
		/// TimeSpan cells.
		/// </summary>
		private ITreeTableCellEditor GetDefaultTimeSpanEditor()
		{
			bool flag = this._defaultTimeSpanEditor == null;
			if (flag)
			{
				GenericValueEditor timeSpanUpDown = new TimeSpanUpDown();
				timeSpanUpDown.Converter = null;
				this._defaultTimeSpanEditor = new DefaultTreeTableCellEditor(timeSpanUpDown);
			}
			return this._defaultTimeSpanEditor;
		}

		/// <summary>
		/// Returns a horizontal offset that brings the column into view, or 0 when there are no
		/// columns. num is the column's left edge in content coordinates. A left edge at or before
		/// the current offset scrolls to that edge. A column that already fits keeps the current
		/// offset. A column narrower than the view gets its right edge aligned with the view's
		/// right edge; a wider one gets its left edge aligned. Example: view 200, left edge 300,
		/// width 80, offset 100: 300+80-100=280 exceeds 200, so the result is 380-200=180.
		/// </summary>
		private int GetEnsureColumnVisibleOffset(int columnIndex)
		{
			bool flag = this.Columns.Count == 0;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				bool flag2 = columnIndex < 0 || columnIndex >= this.Columns.Count;
				if (flag2)
				{
					throw new IndexOutOfRangeException("Invalid column index");
				}
				int horizontalOffset = this.HorizontalOffset;
				int num = 0;
				for (int i = 0; i < columnIndex; i++)
				{
					bool visible = this._columns[i].Visible;
					if (visible)
					{
						num += this._columns[i].Width;
					}
				}
				bool flag3 = num > this.HorizontalOffset;
				if (flag3)
				{
					int num2 = this.ClientSize.Width - this.VisibleRowHeaderWidth - this.VScrollBarWidth;
					bool flag4 = num + this._columns[columnIndex].Width - this.HorizontalOffset <= num2;
					if (flag4)
					{
						return horizontalOffset;
					}
					bool flag5 = num2 >= this._columns[columnIndex].Width;
					if (flag5)
					{
						return num + this._columns[columnIndex].Width - num2;
					}
				}
				result = num;
			}
			return result;
		}

		/// <summary>
		/// Returns a vertical offset that brings the row into view, or 0 for an empty table. A row
		/// at or above the current offset scrolls to its own top. A row whose bottom passes the
		/// visible height scrolls just far enough, then moves to the next row boundary so the top
		/// row is not cut off. Example: rows of 20, visible height 50, target row 5 at 100:
		/// 100-50+20=70 lands in row 3 (top 60), 20-(70-60)=10 is added, giving 80, the top of row
		/// 4.
		/// </summary>
		private int GetEnsureRowVisibleOffset(int rowIndex)
		{
			bool flag = this.RowCount == 0;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				bool flag2 = rowIndex < 0 || rowIndex >= this.RowCount;
				if (flag2)
				{
					throw new IndexOutOfRangeException("Invalid row index");
				}
				int num = this.PositionFromRowIndex(rowIndex);
				int num2 = num - this.VerticalOffset;
				int num3 = 0;
				bool flag3 = num2 <= 0;
				if (flag3)
				{
					result = num;
				}
				else
				{
					int rowHeight = this.GetRowHeight(rowIndex);
					int num4 = num2 + rowHeight;
					int visibleHeight = this.GetVisibleHeight();
					bool flag4 = visibleHeight > 0 && num4 > visibleHeight;
					if (flag4)
					{
						this.GetRowHeightSum();
						num3 = num - visibleHeight + rowHeight;
						int num5 = this.RowIndexFromPosition(num3);
						bool flag5 = num5 != rowIndex && num5 < this.RowCount;
						if (flag5)
						{
							num3 += Math.Max(0, this.GetRowHeight(num5) - (num3 - this.PositionFromRowIndex(num5)));
						}
						result = num3;
					}
					else
					{
						result = this.VerticalOffset;
					}
				}
			}
			return result;
		}

		private object GetFirstChild(object node)
		{
			return TreeModelUtil.GetFirstChild(this._view, node);
		}

		/// <summary>
		/// True when any bit of the given mask is set in _flags.
		/// </summary>
		private bool GetFlag(ulong flag)
		{
			return (this._flags & flag) > 0UL;
		}

		public int GetIndexOfChild(object node, object child)
		{
			return this._view.GetIndexOfChild(node, child);
		}

		private object GetLastChild(object node)
		{
			return TreeModelUtil.GetLastChild(this._view, node);
		}

		/// <summary>
		/// Follows the last child down while the current node is expanded and has children, ending
		/// at the deepest last visible row under the node. Returns null when the node itself shows
		/// nothing below it.
		/// </summary>
		private object GetLastDescendant(object node)
		{
			object result = node;
			while (this.GetChildCount(result) != 0 && this.IsRowExpanded(result))
			{
				result = TreeModelUtil.GetLastChild(this._view, result);
			}
			bool flag = result != node;
			object result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				result2 = null;
			}
			return result2;
		}

		/// <summary>
		/// Keeps vertical scrolling on row boundaries. SmallDecrement moves back by the height of
		/// the row above the top row, or to 0 at row 0. SmallIncrement moves forward by the top
		/// row's height, capped at Maximum-LargeChange+1, the highest value a user can scroll a
		/// ScrollBar to. It returns -1 instead of a position when the top row is the last row. Any
		/// other type snaps to the start of the row under the current value.
		/// </summary>
		private int GetNewScrollBarValue(ScrollEventType type)
		{
			ScrollEventType scrollEventType = type;
			int result;
			if (scrollEventType != ScrollEventType.SmallDecrement)
			{
				if (scrollEventType != ScrollEventType.SmallIncrement)
				{
					int num = Math.Max(0, Math.Min(this.RowIndexFromPosition(this._vScrollBar.Value), this.RowCount - 1));
					result = this.PositionFromRowIndex(num);
				}
				else
				{
					int num2 = this.RowIndexFromPosition(this._vScrollBar.Value);
					bool flag = num2 < this.RowCount - 1;
					if (flag)
					{
						result = Math.Min(this._vScrollBar.Value + this.GetRowHeight(num2), this._vScrollBar.Maximum - this._vScrollBar.LargeChange + 1);
					}
					else
					{
						result = -1;
					}
				}
			}
			else
			{
				int num2 = this.RowIndexFromPosition(this._vScrollBar.Value);
				bool flag = num2 > 0;
				if (flag)
				{
					result = Math.Max(0, this._vScrollBar.Value - this.GetRowHeight(num2 - 1));
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the next row in display order: the first child if the node is expanded, otherwise
		/// the node's GetSibling result, otherwise the GetSibling result of the nearest ancestor
		/// that has one. Returns null past the end.
		/// </summary>
		private object GetNextVisible(object node)
		{
			bool flag = this.GetChildCount(node) != 0 && this.IsRowExpanded(node);
			object result;
			if (flag)
			{
				result = TreeModelUtil.GetFirstChild(this._view, node);
			}
			else
			{
				object obj = TreeModelUtil.GetSibling(this._view, node);
				bool flag2 = obj != null;
				if (flag2)
				{
					result = obj;
				}
				else
				{
					for (object parent = this._view.GetParent(node); parent != null; parent = this._view.GetParent(parent))
					{
						obj = TreeModelUtil.GetSibling(this._view, parent);
						bool flag3 = obj != null;
						if (flag3)
						{
							return obj;
						}
					}
					result = null;
				}
			}
			return result;
		}

		public object GetParent(object node)
		{
			return this._view.GetParent(node);
		}

		/// <summary>
		/// Finds the previous row in display order: the deepest visible descendant of the upper
		/// sibling, the upper sibling itself if nothing is shown below it, or the parent when there
		/// is no upper sibling.
		/// </summary>
		private object GetPreviousVisible(object node)
		{
			object upSibling = TreeModelUtil.GetUpSibling(this._view, node);
			bool flag = upSibling == null;
			object result;
			if (flag)
			{
				result = this.GetParent(node);
			}
			else
			{
				object lastDescendant = this.GetLastDescendant(upSibling);
				bool flag2 = lastDescendant == null;
				if (flag2)
				{
					result = upSibling;
				}
				else
				{
					result = lastDescendant;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the corner square where the two scroll bars meet: bottom right, or bottom left
		/// in right-to-left layout. It is empty when either bar is absent, since that bar's size is
		/// then 0.
		/// </summary>
		private Rectangle GetRectangleBetweenScrollBars()
		{
			int vscrollBarWidth = this.VScrollBarWidth;
			int hscrollBarHeight = this.HScrollBarHeight;
			bool flag = vscrollBarWidth == 0 || hscrollBarHeight == 0;
			Rectangle result;
			if (flag)
			{
				result = Rectangle.Empty;
			}
			else
			{
				Size clientSize = this.ClientSize;
				bool flag2 = !this.IsRightToLeft();
				if (flag2)
				{
					result = new Rectangle(clientSize.Width - vscrollBarWidth, clientSize.Height - hscrollBarHeight, vscrollBarWidth, hscrollBarHeight);
				}
				else
				{
					result = new Rectangle(0, clientSize.Height - hscrollBarHeight, vscrollBarWidth, hscrollBarHeight);
				}
			}
			return result;
		}

		private TreeTable.TableRow GetRow(int rowIndex)
		{
			return (TreeTable.TableRow)this._rows[rowIndex];
		}

		public Rectangle GetRowBounds(int row)
		{
			return new Rectangle(0, this.GetRowPosition(row), this.ClientSize.Width, this.GetRowHeight(row));
		}

		/// <summary>
		/// Returns the union of the two rows' bounds. An empty or reversed range gives just the
		/// first row.
		/// </summary>
		public Rectangle GetRowBounds(int fromIndex, int toIndex)
		{
			Rectangle rowBounds = this.GetRowBounds(fromIndex);
			bool flag = toIndex <= fromIndex;
			Rectangle result;
			if (flag)
			{
				result = rowBounds;
			}
			else
			{
				Rectangle rowBounds2 = this.GetRowBounds(toIndex);
				result = Rectangle.Union(rowBounds, rowBounds2);
			}
			return result;
		}

		public int GetRowHeight(int rowIndex)
		{
			bool flag = rowIndex < 0 || rowIndex >= this._rows.Count;
			if (flag)
			{
				throw new IndexOutOfRangeException("The value must be between 0 and RowCount-1");
			}
			return this.GetRow(rowIndex).height;
		}

		/// <summary>
		/// The node must belong to the view, otherwise this throws. A shown row gives its own
		/// height. Otherwise a cached row's height is used, so a collapsed node keeps its last
		/// known height; with neither, PreferredRowHeight is returned.
		/// </summary>
		public int GetRowHeight(object node)
		{
			bool flag = !this._view.Contains(node);
			if (flag)
			{
				throw new ArgumentException("The node is not part of the tree table", "node");
			}
			int num = this.IndexOfRow(node);
			bool flag2 = num != -1;
			int result;
			if (flag2)
			{
				result = this.GetRowHeight(num);
			}
			else
			{
				TreeTable.TableRow tableRow = this._tableRowsCache[node] as TreeTable.TableRow;
				bool flag3 = tableRow == null;
				if (flag3)
				{
					result = this.PreferredRowHeight;
				}
				else
				{
					result = tableRow.height;
				}
			}
			return result;
		}

		/// <summary>
		/// Total content height, taken as the bottom of the last row; 0 when there are no rows.
		/// </summary>
		public int GetRowHeightSum()
		{
			int num = 0;
			int rowCount = this.RowCount;
			bool flag = rowCount > 0;
			if (flag)
			{
				num = this.PositionFromRowIndex(rowCount - 1) + this.GetRowHeight(rowCount - 1);
			}
			return num;
		}

		/// <summary>
		/// Converts a content position to client y by adding the column header height and
		/// subtracting the scroll offset. Rows that are scrolled off give negative values or values
		/// past the bottom.
		/// </summary>
		public int GetRowPosition(int row)
		{
			return this.VisibleColumnHeaderHeight + this.PositionFromRowIndex(row) - this.VerticalOffset;
		}

		public object[] GetSelectedRows()
		{
			int[] selection = this.GetSelection();
			object[] array = new object[selection.Length];
			for (int i = 0; i < selection.Length; i++)
			{
				array[i] = this.GetValueAt(selection[i]);
			}
			return array;
		}

		/// <summary>
		/// Returns the current row indexes of the selected rows, sorted ascending whatever order
		/// they were selected in.
		/// </summary>
		public int[] GetSelection()
		{
			int[] array = new int[this._selectedRows.Count];
			int num = 0;
			foreach (TreeTable.TableRow tableRow in this._selectedRows)
			{
				array[num++] = this.IndexOfRow(tableRow.value);
			}
			Array.Sort<int>(array);
			return array;
		}

		/// <summary>
		/// An out-of-range index returns null instead of throwing, unlike GetRowHeight.
		/// </summary>
		public object GetValueAt(int rowIndex)
		{
			bool flag = rowIndex < 0 || rowIndex >= this._rows.Count;
			object value;
			if (flag)
			{
				value = null;
			}
			else
			{
				value = this.GetRow(rowIndex).value;
			}
			return value;
		}

		public object GetValueAt(int row, int column)
		{
			return this.Columns[column].GetColumnValueAtRow(row);
		}

		/// <summary>
		/// Height left for rows after the column header and horizontal scroll bar; never negative.
		/// </summary>
		private int GetVisibleHeight()
		{
			return Math.Max(0, this.ClientSize.Height - this.VisibleColumnHeaderHeight - this.HScrollBarHeight);
		}
	}
}
