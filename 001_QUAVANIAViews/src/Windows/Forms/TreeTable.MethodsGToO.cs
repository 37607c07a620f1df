/*
 * Keeps the flat list of visible rows in step with the tree model, and turns scroll bar, mouse,
 * keyboard and simulated clicks into table actions. Model notifications arrive in NodesAdded,
 * NodesChanged, NodesDeleted, NodesMoved and NodesReset. These insert or remove TableRow entries
 * through InsertRows and the row helpers, shift the current, editing and selected indexes, then
 * raise RowControllerChanged and repaint. HitTest sorts a point into cell, header, resize edge or
 * row header, using the HitTestResize* and HitTestRowHeaders helpers. Scroll handlers validate any
 * open editor before moving, and put the offset back if validation fails while the editor stays
 * open. The Invalidate* methods do nothing while CanInvalidate is false.
 */
namespace QUAVANIA.Views.Windows.Forms
{
    using QUAVANIA.Views.Internal;
    using QUAVANIA.Views.Internal.Collections;
    using QUAVANIA.Views.Internal.Drawing;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class TreeTable : Control, IRowController, ISupportInitialize
    {
        /// <summary>
        /// ComputeVisibleRows is given no destination list here, so it only counts. GetVisibleRows
        /// uses the same walk to collect the rows themselves.
        /// </summary>
        private int GetVisibleRowCount(object node)
        {
            return this.ComputeVisibleRows(node, null);
        }

        /// <summary>
        /// Returns the visible rows below node, as ComputeVisibleRows appends them. NodesMoved uses
        /// this to carry a moved node's expanded subtree along with it.
        /// </summary>
        private ArrayList GetVisibleRows(object node)
        {
            // Capacity of 2048 entries is reserved up front, so a large subtree grows the list
            // less often.
            ArrayList destList = new ArrayList(0x800);
            this.ComputeVisibleRows(node, destList);
            return destList;
        }

        /// <summary>
        /// Handles the horizontal scroll bar's value change. An open editor is validated and closed
        /// first, so it is not left over a column that has scrolled away.
        /// </summary>
        private void HandleHorizontalScroll(object sender, EventArgs e)
        {
            // While this flag is set, the value change is ignored, so changes made to the bar by
            // the table's own code do not scroll a second time.
            if (!this.GetFlag(FlagScrollingHorizontally))
            {
                int newHOffs = this._hScrollBar.Value;
                try
                {
                    // A rejected edit arrives as TreeTableValidationException from
                    // InternalValidateEditing. It is handed to InteractionException handlers
                    // instead of escaping the scroll bar event.
                    this.InternalValidateEditing();
                }
                catch (Exception exception)
                {
                    UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
                    this.OnInteractionException(args);
                    // If the editor is still open after a failed validation, the scroll is
                    // cancelled by scrolling to the current offset, which keeps the editor over
                    // its cell.
                    if (this.IsEditing())
                    {
                        newHOffs = this._horizontalOffset;
                    }
                }
                this.HorizontalScrollTo(newHOffs);
                // Update paints the invalidated area at once, so the content follows the thumb
                // while it is dragged.
                base.Update();
            }
        }

        /// <summary>
        /// Vertical twin of HandleHorizontalScroll. It validates and closes the editor, and on
        /// failure with the editor still open it keeps the current vertical offset.
        /// </summary>
        private void HandleVerticalScroll(object sender, EventArgs e)
        {
            // Skipped while FlagSettingVerticalScrollbarValues is set, so the table's own writes
            // to the bar's values do not come back here as a user scroll.
            if (!this.GetFlag(FlagSettingVerticalScrollbarValues))
            {
                int newVOffs = this._vScrollBar.Value;
                try
                {
                    this.InternalValidateEditing();
                }
                catch (Exception exception)
                {
                    UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
                    this.OnInteractionException(args);
                    if (this.IsEditing())
                    {
                        newVOffs = this._verticalOffset;
                    }
                }
                this.VerticalScrollTo(newVOffs);
                base.Update();
            }
        }

        /// <summary>
        /// True from the first drag-type scroll event until EndScroll. It means _oldAdjusting holds
        /// the FirstVisibleRowAdjusting value to restore.
        /// </summary>
        private bool _oldAdjustingSaved;

        /// <summary>
        /// Handles the Scroll event of the vertical bar before the value changes. Small steps and
        /// EndScroll may get a corrected target from GetNewScrollBarValue. Every other kind of
        /// event, such as thumb tracking or page steps, turns FirstVisibleRowAdjusting on for the
        /// length of the scroll and saves the earlier value once.
        /// </summary>
        private void HandleVerticalScrollBarScroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.SmallDecrement:
                case ScrollEventType.SmallIncrement:
                case ScrollEventType.EndScroll:
                {
                    int val = this.GetNewScrollBarValue(e.Type);
                    // A negative result from GetNewScrollBarValue means no correction, and the
                    // value the bar proposed stands.
                    if (val >= 0)
                    {
                        e.NewValue = val;
                    }
                    // EndScroll closes the gesture. The saved FirstVisibleRowAdjusting value is
                    // restored and the saved marker cleared, so the next scroll saves afresh.
                    if ((e.Type == ScrollEventType.EndScroll) && this._oldAdjustingSaved)
                    {
                        this._oldAdjustingSaved = false;
                        this.FirstVisibleRowAdjusting = this._oldAdjusting;
                    }
                    return;
                }
            }
            // Only the first event of a gesture saves the value. Later events would otherwise save
            // the forced true and lose the caller's setting.
            if (!this._oldAdjustingSaved)
            {
                this._oldAdjusting = this.FirstVisibleRowAdjusting;
                this._oldAdjustingSaved = true;
            }
            // The property is only written when it changes, so repeated events of one drag do not
            // set the flag again.
            if (!this.FirstVisibleRowAdjusting)
            {
                this.FirstVisibleRowAdjusting = true;
            }
        }

        /// <summary>
        /// Tests in this order: the column header strip (a resize edge before a header), then the
        /// cells when the point is outside the row header strip, then the row header strip (a
        /// resize edge before a header). Row and column stay -1 and the type stays None when
        /// nothing matches; for example, a point below the last row in the cell area gives None.
        /// </summary>
        public HitTestInfo HitTest(Point point)
        {
            HitTestInfo info = new HitTestInfo();
            info.type = HitTestType.None;
            if (this.ColumnHeadersVisible)
            {
                int col;
                if (this.HeaderBounds.Contains(point))
                {
                    // The resize test runs first, so a point within 2 pixels of a column's edge
                    // counts as a resize even though it also lies on a header.
                    if (this.HitTestResizeColumn(point, out col))
                    {
                        info.type = HitTestType.ColumnResize;
                    }
                    else
                    {
                        info.type = HitTestType.ColumnHeader;
                        col = this.ColumnFromPoint(point.X);
                    }
                    info.column = col;
                    return info;
                }
                if (this.ColumnChooserEnabled)
                {
                    if (this.ColumnChooserBounds.Contains(point))
                    {
                        info.type = HitTestType.ColumnChooser;
                    }
                }
            }
            // Outside the row headers, a cell is reported only when both the column and the row at
            // the point exist; otherwise the info keeps whatever type was set before.
            if (!this.HitTestRowHeaders(point))
            {
                int col = this.ColumnFromPoint(point.X);
                if (col != -1)
                {
                    int row = this.RowFromPosition(point.Y);
                    if (row != -1)
                    {
                        info.type = HitTestType.Cell;
                        info.row = row;
                        info.column = col;
                    }
                }
                return info;
            }
            // Inside the row header strip, a resize edge wins over the header itself. If no row
            // lies under the point, the type stays as it was and row is -1.
            int rowIndex = -1;
            if (this.HitTestResizeRow(point, out rowIndex))
            {
                info.type = HitTestType.RowResize;
            }
            else
            {
                rowIndex = this.RowFromPosition(point.Y);
                if (rowIndex != -1)
                {
                    info.type = HitTestType.RowHeader;
                }
            }
            info.row = rowIndex;
            return info;
        }

        /// <summary>
        /// Finds the column whose trailing edge lies within 2 pixels of the point. Example, left to
        /// right: row header width 20, offset 0, visible columns 100 and 80 wide. At x = 121, xpos
        /// = 101; the edge after column 0 is at 100, a difference of 1, so col = 0 and the result
        /// is true. On false, col may still hold the last visible column examined.
        /// </summary>
        private bool HitTestResizeColumn(Point p, out int col)
        {
            col = -1;
            if (this.VisibleColumnHeaderHeight != 0)
            {
                int pos;
                bool rtl = this.IsRightToLeft();
                int xpos = p.X;
                // Right to left, edges are measured leftwards from the inner edge of the row
                // header strip, which sits at the right. Points beyond the client width are
                // rejected first.
                if (rtl)
                {
                    Size clientSiz = this.ClientSize;
                    if (xpos > clientSiz.Width)
                    {
                        return false;
                    }
                    // In right-to-left mode the horizontal offset is subtracted from the point,
                    // while in left-to-right mode it is added. Either way the point moves into the
                    // same unscrolled column coordinates that pos is built in.
                    xpos -= this.HorizontalOffset;
                    pos = clientSiz.Width - this.VisibleRowHeaderWidth;
                }
                else
                {
                    // Points over the left row header strip cannot be on a column edge, so they
                    // fail early.
                    xpos -= this.VisibleRowHeaderWidth;
                    if (xpos < 0)
                    {
                        return false;
                    }
                    xpos += this.HorizontalOffset;
                    pos = 0;
                }
                TableColumnCollection columns = this.Columns;
                int numCols = columns.Count;
                for (int loopColumn = 0; loopColumn < numCols; loopColumn++)
                {
                    if (columns[loopColumn].Visible)
                    {
                        if (rtl)
                        {
                            pos -= columns[loopColumn].Width;
                        }
                        else
                        {
                            pos += columns[loopColumn].Width;
                        }
                        col = loopColumn;
                        // The edge test allows 2 pixels on each side, so a 5-pixel band around
                        // each edge grabs the resize.
                        if (Math.Abs((int) (xpos - pos)) <= 2)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the row under the point, then checks both of its horizontal edges with a 2-pixel
        /// band. Near the top edge it reports the previous row, whose bottom that edge is; near the
        /// bottom edge it reports the row itself. Row 0 has no previous row, so its top edge never
        /// counts.
        /// </summary>
        private bool HitTestResizeRow(Point p, out int rowIndex)
        {
            rowIndex = -1;
            int yValue = p.Y;
            // The point's y is turned into a table position by adding the vertical offset and
            // removing the column header height, before looking up the row at that position.
            int index = this.RowIndexFromPosition(((yValue + this.VerticalOffset) - this.VisibleColumnHeaderHeight));
            if (index >= 0)
            {
                if (index >= this.RowCount)
                {
                    return false;
                }
                int pos = this.GetRowPosition(index);
                // The top edge test runs first, so when a row is 4 pixels tall or less and both
                // edges are in range, the previous row wins.
                if ((index > 0) && ((yValue - pos) <= 2))
                {
                    rowIndex = index - 1;
                    return true;
                }
                // Distance from the point to the row's bottom edge. A value of 2 or less,
                // including negatives, counts as the edge.
                if (((pos + this.GetRowHeight(index)) - yValue) <= 2)
                {
                    rowIndex = index;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when row headers have width, the point is inside the client area, and the
        /// point is below the column header strip. On the x axis the strip is the left band of
        /// RowHeaderWidth pixels, or the right band when right to left.
        /// </summary>
        private bool HitTestRowHeaders(Point p)
        {
            if (this.VisibleRowHeaderWidth == 0)
            {
                return false;
            }
            if (!base.ClientRectangle.Contains(p))
            {
                return false;
            }
            // A point at exactly the column header height still counts as header, not row header.
            if (p.Y <= this.VisibleColumnHeaderHeight)
            {
                return false;
            }
            // Right to left, the strip runs from ClientSize.Width - VisibleRowHeaderWidth
            // (excluded) to the right edge. For example, with a 300-pixel width and 20-pixel
            // headers, x = 281 and above qualifies.
            if (this.IsRightToLeft())
            {
                if (p.X <= (this.ClientSize.Width - this.VisibleRowHeaderWidth))
                {
                    return false;
                }
                return true;
            }
            return (p.X < this.VisibleRowHeaderWidth);
        }

        /// <summary>
        /// Keeps the vertical offset and moves only the horizontal one, through the shared
        /// ScrollTo.
        /// </summary>
        private void HorizontalScrollTo(int value)
        {
            this.ScrollTo(value, this.VerticalOffset);
        }

        /// <summary>
        /// Walks down the chain of first children, one level at a time, and returns the row index
        /// of the first child in that chain that has a row. Returns -1 when the chain ends without
        /// any visible node, for example under a collapsed node.
        /// </summary>
        public int IndexOfFirstDescendant(object node)
        {
            node = TreeModelUtil.GetFirstChild(this._view, node);
            while (node != null)
            {
                int result = this.IndexOfRow(node);
                if (result != -1)
                {
                    return result;
                }
                // Each step goes one level deeper through the first child only. Later siblings are
                // not examined.
                node = TreeModelUtil.GetFirstChild(this._view, node);
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when GetLastDescendant finds no node, and also when the node it finds has no
        /// row.
        /// </summary>
        public int IndexOfLastDescendant(object node)
        {
            node = this.GetLastDescendant(node);
            if (node == null)
            {
                return -1;
            }
            return this.IndexOfRow(node);
        }

        /// <summary>
        /// _rowIndexes maps each node to its TableRow. The index stored in that row is kept current
        /// by InsertRows and RecomputeRowIndexesAndPositions, so a stale index would show up here.
        /// A node without a row gives -1.
        /// </summary>
        public int IndexOfRow(object node)
        {
            TableRow row = (TableRow) this._rowIndexes[node];
            if (row != null)
            {
                return row.index;
            }
            return -1;
        }

        /// <summary>
        /// Alternating and group colors start as Color.Empty, which OnBackColorChanged reads as
        /// following BackColor.
        /// </summary>
        private void InitColors()
        {
            this._backgroundColor = SystemColors.AppWorkspace;
            this._alternatingBackColor = Color.Empty;
            this._groupBackColor = Color.Empty;
            this._gridLineColor = SystemColors.Control;
            this._selectionBackColor = SystemColors.Highlight;
            this._selectionForeColor = SystemColors.HighlightText;
            this._headerBackColor = SystemColors.Control;
            this._headerForeColor = SystemColors.ControlText;
            this.BackColor = SystemColors.Window;
            this.ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// While this context exists, IsPrinting is true and CellsRectangle and HeaderBounds use
        /// its rectangle instead of the client area.
        /// </summary>
        private void InitPrintingContext(Rectangle clientRect)
        {
            this._printingContext = new PrintingContext(clientRect);
        }

        /// <summary>
        /// Inserts one row per element of objects at index. Indexes at or after index are first
        /// moved down by the count, then each new TableRow gets its index and top position, and the
        /// rows after the insertion are renumbered. Unless a large expand or collapse is running,
        /// it raises an Add change and updates the scroll bars and the repaint. An empty list
        /// changes nothing.
        /// </summary>
        protected void InsertRows(int index, IList objects, bool useCache)
        {
            int numAdded = objects.Count;
            if (numAdded != 0)
            {
                // Example: editing row 5 and inserting 3 rows at index 2 moves the editor to row
                // 8, so it stays on the same node. Inserting at 6 leaves it at 5.
                if (this.IsEditing() && (this.EditingRow >= index))
                {
                    this._editingRow += numAdded;
                }
                // The current row follows its node the same way: row 4 becomes 7 after 3 rows are
                // inserted at 4.
                if (this._currentRow >= index)
                {
                    this._currentRow += numAdded;
                }
                // Only the interval bounds move here. If the whole selection lies at or after
                // index, both bounds shift; for example, 4..7 with 3 rows inserted at 2 becomes
                // 7..10. If the insertion falls inside the selection, only the upper bound grows;
                // for example, 1..7 with an insertion at 3 becomes 1..10.
                if (!this.IsSelectionEmpty())
                {
                    if (this._minSelectedIndex >= index)
                    {
                        this._minSelectedIndex += numAdded;
                        this._maxSelectedIndex += numAdded;
                    }
                    else if (this._maxSelectedIndex >= index)
                    {
                        this._maxSelectedIndex += numAdded;
                    }
                }
                // The shift-click anchor is dropped, since the rows between it and the current row
                // may now be different.
                this._selectionAnchor = -1;
                // The current row is clamped to the row count after insertion, computed as the old
                // count plus numAdded because the list has not grown yet. For example, 4 rows plus
                // 2 added give a highest valid index of 5.
                if (this._currentRow < 0)
                {
                    this._currentRow = 0;
                }
                else if (this._currentRow > ((this._rows.Count + numAdded) - 1))
                {
                    this._currentRow = (this._rows.Count + numAdded) - 1;
                }
                this._rows.InsertRange(index, objects);
                // InsertRange first places the raw nodes. The loop then replaces each with its
                // TableRow, chaining positions from the row just before the insertion.
                TableRow prev = (index == 0) ? null : ((TableRow) this._rows[index - 1]);
                for (int i = 0; i < numAdded; i++)
                {
                    object value = objects[i];
                    TableRow row = this.FindOrCreateRow(value, useCache);
                    row.index = index + i;
                    this._rows[index + i] = row;
                    this._rowIndexes[value] = row;
                    // A row's top is the previous row's top plus its height; the first row starts
                    // at 0. For example, a previous row at 40 with height 20 puts the first new
                    // row at 60, and the next one at 60 plus the new row's height.
                    row.position = (prev == null) ? 0 : (prev.position + prev.height);
                    prev = row;
                }
                // Rows after the inserted block still hold their old indexes and positions, so
                // they are recomputed from the first row after the block.
                this.RecomputeRowIndexesAndPositions(index + numAdded);
                // CollapseAll sets FlagLargeExpandCollapse so that many inserts and removals raise
                // one general change and repaint once at the end, instead of once per call.
                if (!this.GetFlag(FlagLargeExpandCollapse))
                {
                    this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Add, index, numAdded));
                    this.UpdateScroll();
                    this.InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Both overloads do nothing while updating, initializing or without a window handle. See
        /// CanInvalidate.
        /// </summary>
        internal void InternalInvalidate()
        {
            if (this.CanInvalidate)
            {
                base.Invalidate();
            }
        }

        internal void InternalInvalidate(Rectangle rect)
        {
            if (this.CanInvalidate)
            {
                base.Invalidate(rect);
            }
        }

        /// <summary>
        /// Returns whether the height changed, so callers can skip recomputing positions when it
        /// did not. Only the stored height changes here, and the positions of later rows are not
        /// updated.
        /// </summary>
        private bool InternalSetRowHeight(int rowIndex, int newHeight)
        {
            if (this.GetRowHeight(rowIndex) != newHeight)
            {
                this.GetRow(rowIndex).height = newHeight;
                return true;
            }
            return false;
        }

        /// <summary>
        /// With an editor open, asks it to validate and then stops editing. Any exception from
        /// validation is wrapped in TreeTableValidationException and the editor stays open. Callers
        /// in the scroll and mouse handlers catch this and report it through
        /// OnInteractionException.
        /// </summary>
        private void InternalValidateEditing()
        {
            if (this.IsEditing())
            {
                try
                {
                    this.CellEditor.ValidateEditing();
                }
                catch (Exception exception)
                {
                    // Editing is not stopped when validation fails, so the user can correct the
                    // value.
                    throw new TreeTableValidationException("Cannot validate editing", exception);
                }
                // CellEditor is read again because validation runs outside code that may have
                // ended editing already.
                if (this.CellEditor != null)
                {
                    this.CellEditor.StopEditing();
                }
            }
        }

        /// <summary>
        /// Repaints one cell, when repainting is allowed.
        /// </summary>
        public void InvalidateCell(int rowIndex, int columnIndex)
        {
            if (this.CanInvalidate)
            {
                Rectangle r = this.GetCellBounds(rowIndex, columnIndex);
                // With grid lines on, the area grows by one pixel in each direction, so the line
                // along the right and bottom edges is repainted too.
                if (this.GridLineStyle != GridLineStyle.None)
                {
                    r.Width++;
                    r.Height++;
                }
                base.Invalidate(r);
            }
        }

        public void InvalidateColumn(TableColumn column)
        {
            if (this.CanInvalidate)
            {
                int index = this.Columns.IndexOf(column);
                if (index != -1)
                {
                    this.InvalidateColumn(index);
                }
            }
        }

        /// <summary>
        /// The column's bounds are clipped to the client area. A column scrolled fully out of view
        /// gives an empty rectangle and is not invalidated.
        /// </summary>
        public void InvalidateColumn(int columnIndex)
        {
            if (this.CanInvalidate)
            {
                Rectangle r = this.GetColumnBounds(columnIndex);
                r.Intersect(base.ClientRectangle);
                if ((r.Width != 0) && (r.Height != 0))
                {
                    base.Invalidate(r);
                }
            }
        }

        /// <summary>
        /// Repaints the strip from the top of the client area down to the visible header height.
        /// Nothing is done when the headers are hidden, since their height is then 0.
        /// </summary>
        public void InvalidateColumnHeaders()
        {
            if (this.CanInvalidate && (this.VisibleColumnHeaderHeight != 0))
            {
                Rectangle r = base.ClientRectangle;
                r.Height = this.VisibleColumnHeaderHeight;
                base.Invalidate(r);
            }
        }

        public void InvalidateRow(int rowIndex)
        {
            if (this.CanInvalidate)
            {
                Rectangle r = this.GetRowBounds(rowIndex);
                r.Intersect(base.ClientRectangle);
                if ((r.Width != 0) && (r.Height != 0))
                {
                    base.Invalidate(r);
                }
            }
        }

        /// <summary>
        /// Checks both indexes and throws IndexOutOfRangeException for either, then asks the column
        /// whether that row is editable. CanEditCell checks the same ranges first, so it never
        /// reaches these throws.
        /// </summary>
        public virtual bool IsCellEditable(int row, int column)
        {
            if ((row < 0) || (row >= this.RowCount))
            {
                throw new IndexOutOfRangeException("bad row or column index");
            }
            if ((column < 0) || (column >= this.Columns.Count))
            {
                throw new IndexOutOfRangeException("bad row or column index");
            }
            return this.Columns[column].IsRowEditable(row);
        }

        public bool IsEditing()
        {
            return (this._cellEditor != null);
        }

        /// <summary>
        /// A row counts as a group when its value is not in the tree model, meaning the view added
        /// the node itself.
        /// </summary>
        internal bool IsGroup(int index)
        {
            object obj2 = this.GetValueAt(index);
            return !this.TreeModel.Contains(obj2);
        }

        /// <summary>
        /// Compares the width left for the columns with the total column width plus the vertical
        /// bar's width. For example, with a 300-pixel client and 20-pixel row headers, 280 pixels
        /// are left. Columns of 250 plus a 17-pixel bar give 267, so no bar is needed; columns of
        /// 270 give 287, so a bar is needed. Equal widths also need the bar.
        /// </summary>
        private bool IsHorizontalScrollBarNeeded()
        {
            int totalWidth = this.GetColumnsWidth();
            return ((this.ClientSize.Width - this.VisibleRowHeaderWidth) <= (totalWidth + this.VScrollBarWidth));
        }

        public bool IsInitializing()
        {
            return this.GetFlag(8UL);
        }

        /// <summary>
        /// Arrow keys, alone or with Shift, Control or both, are claimed as input keys. They then
        /// reach OnKeyDown and ProcessGridKey instead of moving focus to another control. Every
        /// other key is left to the base Control rule.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Shift | Keys.Left:
                case Keys.Shift | Keys.Up:
                case Keys.Shift | Keys.Right:
                case Keys.Shift | Keys.Down:
                case Keys.Control | Keys.Left:
                case Keys.Control | Keys.Up:
                case Keys.Control | Keys.Right:
                case Keys.Control | Keys.Down:
                case Keys.Shift | Keys.Control | Keys.Left:
                case Keys.Shift | Keys.Control | Keys.Up:
                case Keys.Shift | Keys.Control | Keys.Right:
                case Keys.Shift | Keys.Control | Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        public bool IsLeaf(int row)
        {
            object node = this.GetValueAt(row);
            return this._view.IsLeaf(node);
        }

        public bool IsLeaf(object node)
        {
            return this._view.IsLeaf(node);
        }

        internal bool IsPrinting()
        {
            return (this._printingContext != null);
        }

        private bool IsRightToLeft()
        {
            return (this.RightToLeft == RightToLeft.Yes);
        }

        /// <summary>
        /// _expandedCollapsedRows holds the exceptions to the default. With AutoExpand on, it lists
        /// collapsed nodes; with it off, it lists expanded ones. The same set therefore has
        /// opposite meanings depending on AutoExpand.
        /// </summary>
        public bool IsRowExpanded(int row)
        {
            object value = this.GetValueAt(row);
            if (this.AutoExpand)
            {
                return (!this._expandedCollapsedRows.Contains(value));
            }
            return this._expandedCollapsedRows.Contains(value);
        }

        /// <summary>
        /// The null root counts as expanded, so top-level nodes are always laid out as rows.
        /// </summary>
        public bool IsRowExpanded(object node)
        {
            if (node == null)
            {
                return true;
            }
            if (this.AutoExpand)
            {
                return (!this._expandedCollapsedRows.Contains(node));
            }
            return this._expandedCollapsedRows.Contains(node);
        }

        /// <summary>
        /// The null root counts as visible even though it has no row. NodesAdded and NodesDeleted
        /// rely on this to handle top-level changes.
        /// </summary>
        public bool IsRowVisible(object node)
        {
            return ((node == null) || this._rowIndexes.Contains(node));
        }

        /// <summary>
        /// Throws when rowIndex is outside 0..RowCount-1. Otherwise it checks the selected set,
        /// which holds TableRow objects rather than indexes, so it looks up the TableRow at that
        /// index first.
        /// </summary>
        public bool IsSelected(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= this._rows.Count))
            {
                throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
            }
            return ((this._selectedRows.Count != 0) && this._selectedRows.Contains(this.GetRow(rowIndex)));
        }

        public bool IsSelectionEmpty()
        {
            return (this._selectedRows.Count == 0);
        }

        /// <summary>
        /// Not needed when there are no rows or no room to show them; otherwise needed when the
        /// total row height exceeds the visible height.
        /// </summary>
        private bool IsVerticalScrollBarNeeded()
        {
            if (this.RowCount == 0)
            {
                return false;
            }
            int visibleHeight = this.GetVisibleHeight();
            if (visibleHeight <= 0)
            {
                return false;
            }
            return (this.GetRowHeightSum() > visibleHeight);
        }

        /// <summary>
        /// Places the two bars along the bottom and right edges (the left edge when right to left).
        /// Each bar's length leaves out the other bar's thickness, so the corner square stays free.
        /// Nothing happens before both bars and the window handle exist.
        /// </summary>
        private void LayoutScrollBars()
        {
            if ((this._vScrollBar != null) && ((this._hScrollBar != null) && this.IsHandleCreated))
            {
                Size clientSiz = this.ClientSize;
                this._vScrollBar.SuspendLayout();
                this._hScrollBar.SuspendLayout();
                if (!this.IsRightToLeft())
                {
                    // A hidden bar's thickness is reported as 0 by HScrollBarHeight and
                    // VScrollBarWidth, so the other bar then spans the full edge.
                    this._hScrollBar.Location = new Point(0, clientSiz.Height - this.HScrollBarHeight);
                    this._vScrollBar.Location = new Point(clientSiz.Width - this.VScrollBarWidth, 0);
                }
                else
                {
                    // Right to left, the vertical bar sits at x = 0 and the horizontal bar starts
                    // after it.
                    this._hScrollBar.Location = new Point(this.VScrollBarWidth, clientSiz.Height - this.HScrollBarHeight);
                    this._vScrollBar.Location = new Point(0, 0);
                }
                // Math.Max keeps the lengths from going negative when the control is smaller than
                // a bar.
                this._hScrollBar.Width = Math.Max(0, clientSiz.Width - this.VScrollBarWidth);
                this._vScrollBar.Height = Math.Max(0, clientSiz.Height - this.HScrollBarHeight);
                this._vScrollBar.ResumeLayout();
                this._hScrollBar.ResumeLayout();
            }
        }

        /// <summary>
        /// Children added under a visible, expanded parent become rows at once. Under a visible but
        /// collapsed parent only the parent's row is repainted. Under a parent that is not visible,
        /// nothing changes.
        /// </summary>
        protected virtual void NodesAdded(TreeModelChangeEventArgs e)
        {
            if (this.IsRowVisible(e.Node))
            {
                if (this.IsRowExpanded(e.Node))
                {
                    // The added children are taken to be contiguous, so the row before the first
                    // one marks where the whole block goes.
                    object first = e.Children[0];
                    object previous = this.GetPreviousVisible(first);
                    // The rows start right after the previous visible node. When there is none,
                    // they start at row 0.
                    int insertionStart = (previous == null) ? 0 : (this.IndexOfRow(previous) + 1);
                    this.AddNodesInternal(e.Node, insertionStart, e.Children);
                }
                else if (this.CanInvalidate)
                {
                    this.InvalidateRow(this.IndexOfRow(e.Node));
                }
            }
        }

        /// <summary>
        /// Handles property changes on nodes. Each column is told first. Then the table repaints
        /// either whole rows or only the columns that show the changed property, and closes an
        /// editor over a changed cell unless the change came from that editor. With 50 or more
        /// changed rows, it repaints whole columns or the whole control and raises one general
        /// change instead of one per row. Nothing happens when there are no rows.
        /// </summary>
        protected virtual void NodesChanged(TreeModelChangeEventArgs e)
        {
            if (this.RowCount != 0)
            {
                // Null Nodes means every node may have changed. Otherwise each node's row index is
                // looked up, with -1 for nodes that have no row.
                int[] indices = (e.Nodes != null) ? new int[e.Nodes.Length] : null;
                if (indices != null)
                {
                    int i = 0;
                    foreach (object node in e.Nodes)
                    {
                        indices[i++] = this.IndexOfRow(node);
                    }
                }
                // Passing a null property tells the columns that the whole row changed, not one
                // property.
                bool shouldInvalidateRow = this.ShouldInvalidateRow(e.Property);
                foreach (TableColumn column in this.Columns)
                {
                    // Columns get the raw index array, -1 entries included.
                    column.RowsChanged(e.Nodes, indices, shouldInvalidateRow ? null : e.Property);
                }
                // For a change to every node, the editor is closed and everything repainted when
                // whole rows are affected; otherwise each column that shows the property is
                // repainted.
                if (e.Nodes == null)
                {
                    if (this.CanInvalidate)
                    {
                        if (shouldInvalidateRow)
                        {
                            this.StopEditing();
                            this.InternalInvalidate();
                        }
                        else
                        {
                            for (int column = 0; column < this.Columns.Count; column++)
                            {
                                TableColumn col = this.Columns[column];
                                if (col.ShouldInvalidateColumn(e.Property))
                                {
                                    // _settingValueWithEditor is true while OnEditingValidated
                                    // writes the editor's value. Without this test, the change
                                    // notification from that write would close the editor that
                                    // caused it.
                                    if ((this._editingColumn == column) && !this._settingValueWithEditor)
                                    {
                                        this.StopEditing();
                                    }
                                    this.InvalidateColumn(col);
                                }
                            }
                        }
                    }
                    this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change));
                }
                else
                {
                    // Drops nodes that have no row. For example, indices {3, -1, 7} become {3, 7}.
                    ArrayList tmp = new ArrayList(e.Nodes.Length);
                    foreach (int index in indices)
                    {
                        if (index != -1)
                        {
                            tmp.Add(index);
                        }
                    }
                    int[] realIndices = (int[]) tmp.ToArray(typeof(int));
                    if (shouldInvalidateRow)
                    {
                        // Below 50 rows, each row is repainted and reported by its index. At 50 or
                        // more, the editor is closed and the whole control repainted with a single
                        // general change event.
                        if (realIndices.Length < 50)
                        {
                            foreach (int index in realIndices)
                            {
                                if ((this._editingRow == index) && !this._settingValueWithEditor)
                                {
                                    this.StopEditing();
                                }
                                this.InvalidateRow(index);
                                this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change, index));
                            }
                        }
                        else
                        {
                            this.StopEditing();
                            this.InternalInvalidate();
                            this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change));
                        }
                    }
                    else
                    {
                        // Only columns that show the changed property are touched. At 50 or more
                        // rows the whole column repaints; otherwise only the affected cells do.
                        for (int column = 0; column < this.Columns.Count; column++)
                        {
                            if (this.Columns[column].ShouldInvalidateColumn(e.Property))
                            {
                                // In this column-wide branch the editor is closed whenever it is
                                // in this column, even if its row did not change.
                                if (realIndices.Length >= 50)
                                {
                                    if ((this._editingColumn == column) && !this._settingValueWithEditor)
                                    {
                                        this.StopEditing();
                                    }
                                    this.InvalidateColumn(column);
                                    this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change));
                                }
                                else
                                {
                                    foreach (int index in realIndices)
                                    {
                                        if (this.IsEditing() && ((this._editingRow == index) && ((this._editingColumn == column) && !this._settingValueWithEditor)))
                                        {
                                            this.StopEditing();
                                        }
                                        this.InvalidateCell(index, column);
                                        this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change, index));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the rows of deleted children when the parent is visible and expanded, or only
        /// repaints the parent's row when it is visible but collapsed. Afterwards the
        /// expanded-state set and the row cache are updated in every case, even when the parent is
        /// not visible.
        /// </summary>
        protected virtual void NodesDeleted(TreeModelChangeEventArgs e)
        {
            if (this.IsRowVisible(e.Node))
            {
                if (this.IsRowExpanded(e.Node))
                {
                    this.RemoveNodesInternal(e.Node, e.Index, e.Children);
                }
                else if (this.CanInvalidate)
                {
                    this.InvalidateRow(this.IndexOfRow(e.Node));
                }
            }
            this.UpdateExpandedCollapsedRows();
            this.UpdateTableRowsCache();
        }

        /// <summary>
        /// Handles a node moved to another parent or position. The node and its visible subtree are
        /// removed from the old place and inserted at the new one. Then the current cell, the
        /// selection and the first visible row are restored by node value, since their indexes may
        /// have changed. A move that keeps both parent and index does nothing.
        /// </summary>
        protected virtual void NodesMoved(TreeModelChangeEventArgs e)
        {
            if ((e.Node != null) && ((e.NewParent != e.OldParent) || (e.Index != e.OldIndex)))
            {
                // A null parent means the root. It gets 0 instead of an index so that the test
                // below treats it as visible; the root has no row of its own.
                int oldRow = (e.OldParent != null) ? this.IndexOfRow(e.OldParent) : 0;
                int newRow = (e.NewParent != null) ? this.IndexOfRow(e.NewParent) : 0;
                if ((oldRow != -1) || (newRow != -1))
                {
                    int num;
                    ArrayList nodes = new ArrayList();
                    nodes.Add(e.Node);
                    // An expanded node carries its visible descendants. They are removed and
                    // inserted as one block with it.
                    if (this.IsRowExpanded(e.Node))
                    {
                        nodes.AddRange(this.GetVisibleRows(e.Node));
                    }
                    // The current, selected and top rows are recorded as nodes and TableRows, not
                    // indexes, because RemoveRows and InsertRows shift every index below the move.
                    object currentValue = (this.RowCount > 0) ? this.GetValueAt(this.CurrentRow) : null;
                    int currentCol = this.CurrentColumn;
                    // The selected set is cloned, since the removal and insertion below change the
                    // live set while it is saved.
                    HashSet currentSelectedRows = (HashSet) this._selectedRows.Clone();
                    object firstValue = (this.RowCount > 0) ? this.GetValueAt(this.FirstVisibleRow) : null;
                    // The old row index of the node is read before removal. Under a collapsed old
                    // parent the node had no rows, so only the parent's row is repainted and
                    // reported.
                    if (oldRow != -1)
                    {
                        if (this.IsRowExpanded(e.OldParent))
                        {
                            num = this.IndexOfRow(e.Node);
                            this.RemoveRows(num, nodes.Count, true);
                        }
                        else
                        {
                            if (this.CanInvalidate)
                            {
                                this.InvalidateRow(oldRow);
                            }
                            this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change, oldRow));
                        }
                    }
                    if (newRow != -1)
                    {
                        if (this.IsRowExpanded(e.NewParent))
                        {
                            // The block goes right after the node's previous visible node at its
                            // new place, or at row 0 when there is none.
                            object previous = this.GetPreviousVisible(e.Node);
                            num = (previous == null) ? 0 : (this.IndexOfRow(previous) + 1);
                            this.InsertRows(num, nodes, true);
                        }
                        else
                        {
                            if (this.CanInvalidate)
                            {
                                this.InvalidateRow(newRow);
                            }
                            this.OnRowControllerChanged(new RowControllerChangeEventArgs(RowControllerAction.Change, newRow));
                        }
                    }
                    // Rows are restored only when their nodes still have rows. For example, a
                    // current node that moved under a collapsed parent leaves the current cell
                    // where the removal put it.
                    if (currentValue != null)
                    {
                        num = this.IndexOfRow(currentValue);
                        if (num != -1)
                        {
                            this.SetCurrentCell(num, currentCol);
                        }
                    }
                    // Previously selected rows are selected again at their new indexes. Rows no
                    // longer visible are skipped.
                    foreach (TableRow row in currentSelectedRows)
                    {
                        num = this.IndexOfRow(row.value);
                        if (num != -1)
                        {
                            this.SetSelected(num, true);
                        }
                    }
                    if (firstValue != null)
                    {
                        num = this.IndexOfRow(firstValue);
                        if (num != -1)
                        {
                            this.FirstVisibleRow = num;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A reset with no node rebuilds everything, including the column descriptors. A node
        /// without child list refreshes that node. Otherwise each listed child is refreshed
        /// separately.
        /// </summary>
        protected virtual void NodesReset(TreeModelChangeEventArgs e)
        {
            if (e.Node == null)
            {
                this.ResetTableColumnDescriptors();
                this.RefreshNode(null);
            }
            else if (e.Children == null)
            {
                this.RefreshNode(e.Node);
            }
            else
            {
                object[] children = e.Children;
                int i = 0;
                while (i < children.Length)
                {
                    object node = children[i];
                    this.RefreshNode(node);
                    i++;
                }
            }
        }

        protected virtual void OnAlternatingBackColorChanged(EventArgs e)
        {
            this.FireEvent(EventAlternatingBackColorChanged, e);
        }

        protected virtual void OnAutoExpandChanged(EventArgs e)
        {
            this.FireEvent(EventAutoExpandChanged, e);
        }

        /// <summary>
        /// While the alternating or group color is Empty, it follows BackColor. Its rows are
        /// therefore repainted and its change event is raised here too.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (this._alternatingBackColor == Color.Empty)
            {
                this.InternalInvalidate();
                this.OnAlternatingBackColorChanged(EventArgs.Empty);
            }
            if (this._groupBackColor == Color.Empty)
            {
                this.InternalInvalidate();
                this.OnGroupBackColorChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnBackgroundColorChanged(EventArgs e)
        {
            this.FireEvent(EventBackgroundColorChanged, e);
        }

        protected virtual void OnBeginEdit(EventArgs args)
        {
            this.FireEvent(EventBeginEdit, args);
        }

        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            this.FireEvent(EventBorderStyleChanged, e);
        }

        protected virtual void OnCanMoveColumnsChanged(EventArgs e)
        {
            this.FireEvent(EventCanMoveColumnsChanged, e);
        }

        protected virtual void OnCanResizeColumnsChanged(EventArgs e)
        {
            this.FireEvent(EventCanResizeColumnsChanged, e);
        }

        protected virtual void OnCanResizeRowsChanged(EventArgs e)
        {
            this.FireEvent(EventCanResizeRowsChanged, e);
        }

        protected virtual void OnColumnHeaderHeightChanged(EventArgs e)
        {
            this.FireEvent(EventColumnHeaderHeightChanged, e);
        }

        protected virtual void OnColumnHeadersVisibleChanged(EventArgs e)
        {
            this.FireEvent(EventColumnHeaderVisibleChanged, e);
        }

        /// <summary>
        /// Once the handle exists, the bars get their thickness, the scroll ranges and bar
        /// visibility are worked out, and only then are the bars placed. LayoutScrollBars reads the
        /// visibility flags through VScrollBarWidth and HScrollBarHeight, so it must come after
        /// UpdateScroll.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this._vScrollBar.Width = this.VScrollBarWidth;
            this._hScrollBar.Height = this.HScrollBarHeight;
            this.AdjustRowHeights();
            this.UpdateScroll();
            this.LayoutScrollBars();
        }

        protected virtual void OnCurrentCellChanged(EventArgs e)
        {
            this.FireEvent(EventCurrentCellChanged, e);
        }

        protected virtual void OnDrawTableCell(DrawTableCellEventArgs e)
        {
            if (this.DrawTableCell != null)
            {
                this.DrawTableCell(this, e);
            }
        }

        protected virtual void OnEditingNavigationChanged(EventArgs args)
        {
            this.FireEvent(EventEditingNavigationChanged, args);
        }

        private void OnEditingStopped(object sender, EventArgs e)
        {
            this.RemoveEditor();
        }

        protected virtual void OnEditingValidated(EventArgs e)
        {
            this.FireEvent(EventEditingValidated, e);
        }

        /// <summary>
        /// Handler for the editor's validation: writes the editor's value into the edited cell and
        /// then raises EditingValidated. The guard flag makes a nested validation during the write
        /// do nothing. NodesChanged also reads the flag, so the change notification from this write
        /// does not close the editor.
        /// </summary>
        private void OnEditingValidated(object sender, EventArgs e)
        {
            if (!this._settingValueWithEditor)
            {
                ITreeTableCellEditor editor = this.CellEditor;
                if (editor != null)
                {
                    object editorValue = editor.Value;
                    // The flag is cleared in finally, so a failing SetValueAt cannot leave
                    // NodesChanged ignoring the editor from then on.
                    this._settingValueWithEditor = true;
                    try
                    {
                        this.SetValueAt(editorValue, this.EditingRow, this.EditingColumn);
                    }
                    finally
                    {
                        this._settingValueWithEditor = false;
                    }
                    this.OnEditingValidated(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnEndEdit(EventArgs args)
        {
            this.FireEvent(EventEndEdit, args);
        }

        protected virtual void OnFlatStyleChanged(EventArgs e)
        {
            this.FireEvent(EventFlatStyleChanged, e);
        }

        /// <summary>
        /// The header font follows Font while no header font is set, so the header is repainted and
        /// its change is reported too.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.AdjustRowHeights();
            if (this._headerFont == null)
            {
                this.InternalInvalidate();
                this.OnHeaderFontChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Repaints the current cell so its focus look updates. When an editor is open and can take
        /// focus, focus is passed on to it.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.TableHasCells())
            {
                this.InvalidateCell(this.CurrentRow, this.CurrentColumn);
            }
            if (this.IsEditing() && ((this._editorComp != null) && this._editorComp.CanFocus))
            {
                this._editorComp.Focus();
            }
        }

        protected virtual void OnGridLineColorChanged(EventArgs e)
        {
            this.FireEvent(EventGridLineColorChanged, e);
        }

        protected virtual void OnGridLineStyleChanged(EventArgs e)
        {
            this.FireEvent(EventGridLineStyleChanged, e);
        }

        protected virtual void OnGroupBackColorChanged(EventArgs e)
        {
            this.FireEvent(EventGroupBackColorChanged, e);
        }

        protected virtual void OnHeaderBackColorChanged(EventArgs e)
        {
            this.FireEvent(EventHeaderBackColorChanged, e);
        }

        /// <summary>
        /// A negative _columnHeaderHeight means the header height follows the header font. A font
        /// change then changes that height, so the scroll ranges and the layout below the header
        /// are recomputed.
        /// </summary>
        protected virtual void OnHeaderFontChanged(EventArgs e)
        {
            this.FireEvent(EventHeaderFontChanged, e);
            if (this._columnHeaderHeight < 0)
            {
                this.UpdateScroll();
                this.InternalInvalidate();
                this.OnColumnHeaderHeightChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnHeaderForeColorChanged(EventArgs e)
        {
            this.FireEvent(EventHeaderForeColorChanged, e);
        }

        /// <summary>
        /// Replays a left click at pt. A point on a visible scroll bar is sent to that bar in its
        /// own coordinates. Small steps of the vertical bar go through GetNewScrollBarValue, as in
        /// HandleVerticalScrollBarScroll. Any other point becomes a mouse down followed by a mouse
        /// up on the table.
        /// </summary>
        public void OnImageClick(Point pt)
        {
            if ((this._hScrollBar != null) && this.GetFlag(FlagHScrollBarVisible))
            {
                if (this._hScrollBar.Bounds.Contains(pt))
                {
                    using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._hScrollBar))
                    {
                        // The point is moved into the bar's own coordinates before the wrapper
                        // sees it.
                        pt.Offset(-this._hScrollBar.Left, -this._hScrollBar.Top);
                        wrapper.OnClick(pt);
                    }
                    return;
                }
            }
            if ((this._vScrollBar != null) && this.GetFlag(FlagVScrollBarVisible))
            {
                bool contains = this._vScrollBar.Bounds.Contains(pt);
                if (contains)
                {
                    using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._vScrollBar))
                    {
                        pt.Offset(-this._vScrollBar.Left, -this._vScrollBar.Top);
                        ScrollEventType hitType = wrapper.HitTest(pt);
                        switch (hitType)
                        {
                            // Only small steps get the corrected value. A negative result leaves
                            // the bar unchanged, and this click does not reach the wrapper.
                            case ScrollEventType.SmallDecrement:
                            case ScrollEventType.SmallIncrement:
                            {
                                int val = this.GetNewScrollBarValue(hitType);
                                if (val >= 0)
                                {
                                    this._vScrollBar.Value = val;
                                }
                                return;
                            }
                        }
                        wrapper.OnClick(pt);
                    }
                    return;
                }
            }
            // A single left click with zero wheel delta, sent through the table's own mouse
            // handlers.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0);
            this.OnMouseDown(e);
            this.OnMouseUp(e);
        }

        /// <summary>
        /// Receives exceptions caught during user interaction (scrolling, mouse, leaving the
        /// editor). The handlers swallow them after this call, so without a subscriber they are
        /// dropped.
        /// </summary>
        protected virtual void OnInteractionException(UnhandledExceptionEventArgs args)
        {
            if (this.InteractionException != null)
            {
                this.InteractionException(this, args);
            }
        }

        /// <summary>
        /// The base runs first, so KeyDown subscribers see the key before ProcessGridKey acts on
        /// it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            this.ProcessGridKey(e);
        }
    }
}
