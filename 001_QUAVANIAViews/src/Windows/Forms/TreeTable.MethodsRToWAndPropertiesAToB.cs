/*
 * Implements the tree table control's row mouse handling, row resizing, scaling, programmatic
 * scrolling, selection bookkeeping, row heights, outline-level expansion, image capture,
 * tree-model change dispatch, scroll bar layout and a few properties. Scrolling runs from
 * UpdateScroll through UpdateScrollBarVisibility, UpdateHorizontalScroll and UpdateVerticalScroll.
 * The last of these ends in ScrollTo, which snaps to a row top, moves pixels with ScrollWindow or
 * invalidates, and notifies the row controller. Selection state is shared through _selectedRows,
 * the cached _minSelectedIndex/_maxSelectedIndex bounds, the
 * _firstAdjustedIndex/_lastAdjustedIndex span and _selectionAnchor, which shift-clicks extend
 * from. Bits in _flags, toggled through SetFlag, bracket scroll bar writes, resizing and bulk
 * expand/collapse. The row height setters follow a fixed order: recompute positions, notify the
 * row controller, update scrolling, repaint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Collections;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Windows.Forms {
    public partial class TreeTable : Control, IRowController, ISupportInitialize {


        #region Event handlers
        /// <summary>
        /// Handles only single clicks that land on a row; double clicks and misses (row -1) return
        /// at once. A right click moves the current row and anchor but reselects only when the row
        /// is not already selected, so an existing multi-row selection is kept. A left click
        /// extends from the anchor with Shift, toggles with Ctrl, and otherwise replaces the
        /// selection.
        /// </summary>
        private void RowMouseDown(MouseEventArgs e, HitTestInfo hti) {
            int row = hti.Row;
            if (e.Clicks != 1 || row == -1) {
                return;
            }
            if (e.Button == MouseButtons.Right) {
                // set current cell
                CurrentRow = row;
                _selectionAnchor = row;
                if (!IsSelected(row)) {
                    SetSelectionInterval(row, row);
                }
                return;
            }
            if (e.Button != MouseButtons.Left) {
                return;
            }
            // Shift counts only when MultiSelect is on, so in single-select mode a shift-click
            // falls through to the Ctrl or plain-click handling below.
            bool shiftKeyPressed = MultiSelect && ((Control.ModifierKeys & Keys.Shift) != 0);
            bool ctrlKeyPressed = (Control.ModifierKeys & Keys.Control) != 0;

            // set current cell
            SetCurrentCell(
                row,
                hti.Type == HitTestType.Cell ? hti.Column : 0);

            // The anchor is not moved on a shift-click, so repeated shift-clicks all range from
            // the same row. For example, with the anchor at 3, shift-clicking 7 selects 3..7, and
            // shift-clicking 1 next selects 1..3. A stale anchor, such as -1 or one beyond
            // RowCount after rows were removed, makes the click act as a plain click.
            if (shiftKeyPressed && ValidSelectionAnchor()) {
                if (ctrlKeyPressed) {
                    AddSelectionInterval(_selectionAnchor, row);
                } else {
                    SetSelectionInterval(_selectionAnchor, row);
                }
                return;
            }

            // Ctrl-clicks and plain clicks both move the anchor to the clicked row, so a later
            // shift-click extends from here.
            _selectionAnchor = row;
            if (ctrlKeyPressed) {
                // secondary selection
                if (IsSelected(row)) {
                    // With Ctrl, a selected row is deselected. An unselected row is added in
                    // multi-select mode, or replaces the selection in single-select mode.
                    RemoveSelectionInterval(row, row);
                } else if (MultiSelect) {
                    AddSelectionInterval(row, row);
                } else {
                    SetSelectionInterval(row, row);
                }
                return;
            }

            // primary selection
            InMultipleSelection = MultiSelect;
            // InMultipleSelection is set just above, only when MultiSelect allows it. The press Y
            // is kept alongside it for the drag that may follow this click.
            _lastDragPosition = e.Y;
            SetSelectionInterval(row, row);
        }

        /// <summary>
        /// Starts a row resize by raising FlagResizingRow and storing the row and the pressed Y.
        /// RowResizeMove and RowResizeUp rely on this state and on _lastMouseDown, so this must run
        /// first.
        /// </summary>
        private void RowResizeDown(MouseEventArgs e, int row) {
            SetFlag(FlagResizingRow, true);
            _resizedRow = row;
            _resizeRowPos = e.Y;
            RowResizeDrawLine();
        }

        /// <summary>
        /// Draws a reversible line across the client width, minus the vertical scroll bar, at
        /// _resizeRowPos. Drawing the same line twice erases it, so every position change must be
        /// wrapped by one draw before it and one after. Update() flushes pending paints first, so a
        /// later repaint does not leave half a line behind. The line is skipped when _resizeRowPos
        /// lies outside the client area.
        /// </summary>
        private void RowResizeDrawLine() {
            Update();
            if (ClientRectangle.Contains(new Point(0, _resizeRowPos))) {
                ControlPaint.DrawReversibleLine(
                    PointToScreen(new Point(0, _resizeRowPos)),
                    PointToScreen(new Point(ClientSize.Width - VScrollBarWidth, _resizeRowPos)), Color.Black);
            }
        }

        /// <summary>
        /// Erases the old line, moves and clamps the position, then draws the line at the new
        /// place. The line cannot go above the column header plus 2 pixels.
        /// </summary>
        private void RowResizeMove(MouseEventArgs e) {
            RowResizeDrawLine();
            _resizeRowPos = e.Y;
            _resizeRowPos = Math.Max(_resizeRowPos, VisibleColumnHeaderHeight + 2);
            // The line cannot rise more than the row's current height above the press point, so
            // the row cannot be dragged to a negative height. For example, with a 20-pixel row
            // pressed at Y 100, the line stops at 80.
            if (_lastMouseDown.Y - _resizeRowPos > GetRowHeight(_resizedRow)) {
                _resizeRowPos = _lastMouseDown.Y - GetRowHeight(_resizedRow);
            }
            RowResizeDrawLine();
        }

        /// <summary>
        /// Erases the line and clears the flag, then applies the dragged distance to the old
        /// height, with a floor of 4 pixels. For example, a 20-pixel row pressed at 100 and
        /// released at 130 becomes 50. Released at 82, it becomes max(4, 2) = 4.
        /// </summary>
        private void RowResizeUp(MouseEventArgs e) {
            RowResizeDrawLine();
            SetFlag(FlagResizingRow, false);
            int newheight = Math.Max(4, GetRowHeight(_resizedRow) + _resizeRowPos - _lastMouseDown.Y);
            SetRowHeight(_resizedRow, newheight);
        }
        #endregion
        #region ScaleCore

        /// <summary>
        /// Scaling changes the client size, so the scroll ranges and the scroll bar layout are
        /// recomputed after the base scaling.
        /// </summary>
        protected override void ScaleCore(float dx, float dy) {
            base.ScaleCore(dx, dy);

            UpdateScroll();
            LayoutScrollBars();
        }

        /// <summary>
        /// Scales every row height by coef but treats 4 pixels (2 + 2) as padding that does not
        /// scale. Rows at the preferred height all get the same rounded new value, so they stay
        /// equal; other rows are truncated. For example, with preferred 20 and coef 1.5,
        /// newPreferred = round(1.5 * 16) = 24, so 20-pixel rows become 28, while a 30-pixel row
        /// becomes 4 + (int)(26 * 1.5) = 43. Nothing happens with no rows or a coef of 1.
        /// </summary>
        private void ScaleRowHeights(float coef) {
            int rows = RowCount;
            if (rows != 0 && coef != 1) {
                int oldPreferred = PreferredRowHeight;
                int newPreferred = (int)Math.Round(coef * (PreferredRowHeight - 4));
                for (int r = 0; r < rows; r++) {
                    int h = GetRowHeight(r);
                    if (h == oldPreferred) {
                        InternalSetRowHeight(r, newPreferred + 2 + 2);
                    } else {
                        int newHeight = 4 + (int)((h - 4f) * coef);
                        // Rows shorter than the padding would scale to a negative height. For
                        // example, h = 0 with coef 1.5 gives -2, which is clamped to 0.
                        newHeight = Math.Max(0, newHeight);
                        InternalSetRowHeight(r, newHeight);
                    }
                }
                // Cached rows belong to nodes that are in the view but have no row index. They are
                // scaled the same way, so they hold proportional heights when they get a row
                // again.
                foreach (TableRow row in _tableRowsCache.Values) {
                    int h = row.height;
                    if (h == oldPreferred) {
                        row.height = newPreferred + 2 + 2;
                    } else {
                        int newHeight = 4 + (int)((h - 4f) * coef);
                        newHeight = Math.Max(0, newHeight);
                        row.height = newHeight;
                    }
                }
                // Every height may have changed, so positions are rebuilt from row 0 before the
                // controller, the scroll bars and the paint see them.
                RecomputeRowIndexesAndPositions(0);
                OnRowControllerChanged(new RowControllerChangeEventArgs());
                UpdateScroll();
                InternalInvalidate();
            }
        }
        #endregion

        #region Programmatic Scrolling
        /// <summary>
        /// Steps one row down through the FirstVisibleRow property. No check against RowCount is
        /// made here.
        /// </summary>
        public void ScrollDown() {
            FirstVisibleRow = FirstVisibleRow + 1;
        }

        /// <summary>
        /// Central scroll routine. It clamps x to the horizontal bar's reachable range, snaps y to
        /// the top of a row and clamps it, and writes both bar values. When either offset actually
        /// changes, it stops editing, hides the tooltip, moves or repaints the pixels, stores the
        /// offsets and reports vertical changes to the row controller.
        /// </summary>
        private void ScrollTo(int x, int y) {
            // validate x y
            x = Math.Max(_hScrollBar.Minimum, x);
            // Maximum - LargeChange + 1 is the highest value a WinForms ScrollBar can reach by
            // user interaction. For example, with Maximum 999 and LargeChange 200 it is 800.
            x = Math.Min(_hScrollBar.Maximum - _hScrollBar.LargeChange + 1, x);

            // do not allow half-rows at end
            int newFirstVisibleRow = Math.Max(0, Math.Min(RowIndexFromPosition(y), RowCount - 1));
            // y becomes the top of the row that RowIndexFromPosition returns, clamped to an
            // existing row. For example, if the row containing 45 starts at 40, y becomes 40, so
            // no half row shows at the top.
            y = PositionFromRowIndex(newFirstVisibleRow);
            
            y = Math.Max(_vScrollBar.Minimum,y);
            // The range clamp comes after the snap, so near the end of the list the reachable
            // maximum wins over the row top.
            y = Math.Min(_vScrollBar.Maximum - _vScrollBar.LargeChange + 1, y);

            // Both flags are set only around the two Value assignments and are cleared before any
            // repaint or event below.
            SetFlag(FlagScrollingHorizontally, true);
            SetFlag(FlagSettingVerticalScrollbarValues, true);
            if (x != _hScrollBar.Value) {
                _hScrollBar.Value = x;
            }
            if (y != _vScrollBar.Value) {
                _vScrollBar.Value = y;
            }
            SetFlag(FlagSettingVerticalScrollbarValues, false);
            SetFlag(FlagScrollingHorizontally, false);

            // The fields still hold the old offsets here, because they are updated only further
            // down. HorizontalOffset - x is therefore the pixel delta. For example, old 100 and
            // new 130 give ScrollWindow(-30, 0), which shifts the content 30 pixels left.
            if (x != HorizontalOffset || y != VerticalOffset) {
                //editing will not work when we are moving
                StopEditing();

                if (_tooltip != null) {
                    _tooltip.SetToolTip(this, null);
                    _tooltipObject.Width = -1;
                    _tooltip.Active = false;
                }
                bool verticalScrollCausedFirstVisibleRowChange = y != VerticalOffset;
                // Horizontal-only moves, and any move while FirstVisibleRowAdjusting is set, shift
                // existing pixels. Other vertical moves repaint the whole control instead.
                if (FirstVisibleRowAdjusting || !verticalScrollCausedFirstVisibleRowChange) {
                    ScrollWindow(HorizontalOffset - x, VerticalOffset - y);
                }
                else {
                    InternalInvalidate();
                }
                // The new offsets are stored only after ScrollWindow has used the difference
                // between the old and new values.
                _horizontalOffset = x;
                _verticalOffset = y;

                //call update here. otherwise when we call OnRowControllerChanged the
                //FirstVisibleRow will not appear to have changed since it is not computed unless the repaint is 
                //done or GetFirstVisibleRow() is called.
                if (FirstVisibleRowAdjusting) {
                    Update();
                }
                if (verticalScrollCausedFirstVisibleRowChange) {
                    // In this control the only way to change the vertical scroll is to change
                    // the first visible row, so we propagate this information to the
                    // row controller.
                    OnRowControllerChanged(new RowControllerChangeEventArgs(FirstVisibleRow));
                }
            }
        }

        /// <summary>
        /// Guards against scrolling above row 0. Otherwise it mirrors ScrollDown through the
        /// FirstVisibleRow property.
        /// </summary>
        public void ScrollUp() {
            if (FirstVisibleRow > 0) {
                FirstVisibleRow = FirstVisibleRow - 1;
            }
        }

        /// <summary>
        /// Shifts already-painted pixels by (x, y) with the native ScrollWindow instead of
        /// repainting. With no window handle, or with movement on both axes, it invalidates
        /// everything instead. The scrolled area excludes the column header band for vertical moves
        /// and the row header band for horizontal moves. It always excludes the horizontal scroll
        /// bar height.
        /// </summary>
        private void ScrollWindow(int x, int y) {
            if (x != 0 || y != 0) {

                if (!IsHandleCreated || (x != 0 && y != 0)) {
                    InternalInvalidate();
                    return;
                }
                Rectangle scroll = ClientRectangle;
                if (y != 0) {
                    scroll.Y += VisibleColumnHeaderHeight;
                    scroll.Height -= VisibleColumnHeaderHeight;
                }
                scroll.Height -= HScrollBarHeight;
                if (x != 0) {
                    scroll.Width -= VisibleRowHeaderWidth;
                    // In left-to-right layout the row header sits at the left edge, so the
                    // scrolled area starts after it. Otherwise the area keeps X = 0 and its width
                    // is reduced from the right.
                    if (!IsRightToLeft()) {
                        scroll.X += VisibleRowHeaderWidth;
                    }
                    else {
                        // In right-to-left layout columns run the other way, so a horizontal delta
                        // moves pixels in the opposite direction.
                        x = -x;
                    }
                }
            
                
                // A zero or negative area can occur when the headers and scroll bar fill the
                // control, and then the native scroll is skipped.
                if (scroll.Height > 0 && scroll.Width > 0) {
                    RECT scrollRect = new RECT(scroll);
                    UnsafeNativeMethods.ScrollWindow(Handle, x, y, ref scrollRect, ref scrollRect);
                }
                // After a horizontal move with a background image, the row header strip below the
                // column headers is repainted separately. The strip is at the left edge, or at the
                // right edge in right-to-left layout.
                if (x != 0 && BackgroundImage != null && VisibleRowHeaderWidth != 0) {
                    scroll = ClientRectangle;
                    if (IsRightToLeft()) {
                        scroll.X = scroll.Right - VisibleRowHeaderWidth;
                    }
                    scroll.Width = VisibleRowHeaderWidth;
                    scroll.Y = VisibleColumnHeaderHeight;
                    InternalInvalidate(scroll);
                }
            }
        }
        /// <summary>
        /// Moves the current cell one step. Vertical moves stay at the edge unless loop is set;
        /// with loop, they wrap to the other end of the rows and shift the column by one, also
        /// wrapping. Horizontal moves ignore loop and always wrap across rows and then back to the
        /// start. For example, with 3 rows and 2 columns at (2, 1), a vertical next with loop and a
        /// horizontal next both land on (0, 0). The result is made visible and becomes the sole
        /// selection and the new anchor.
        /// </summary>
        private void SelectNextCell(bool vertical, bool next, bool loop) {

            int rowIndex = CurrentRow;
            int colIndex = CurrentColumn;
            if (vertical) {
                //either down or up depending on next value
                if (next) {
                    if (rowIndex < RowCount - 1) {
                        rowIndex++;
                    } else if (loop) {
                        rowIndex = 0;
                        if (colIndex < Columns.Count - 1) {
                            colIndex++;
                        } else {
                            colIndex = 0;
                        }
                    }
                } else {
                    if (rowIndex > 0) {
                        rowIndex--;
                    } else if (loop) {
                        rowIndex = RowCount - 1;
                        if (colIndex > 0) {
                            colIndex--;
                        } else {
                            colIndex = Columns.Count - 1;
                        }
                    }
                }
            } else {
                //either right or left depending on next value
                if (next) {
                    if (colIndex < Columns.Count - 1) {
                        colIndex = colIndex + 1;
                    } else {
                        colIndex = 0;
                        if (rowIndex < RowCount - 1) {
                            rowIndex++;
                        } else {
                            rowIndex = 0;
                        }
                    }
                } else {
                    if (colIndex > 0) {
                        colIndex--;
                    } else {
                        colIndex = Columns.Count - 1;
                        if (rowIndex > 0) {
                            rowIndex--;
                        }
                        else {
                            rowIndex = RowCount - 1;
                        }
                    }
                }
            }

            // SetCurrentCell validates the indexes and throws when they are out of range. The
            // steps after it read CurrentRow and CurrentColumn back, which hold the values just
            // set.
            SetCurrentCell(rowIndex, colIndex);
            EnsureVisible(CurrentRow, CurrentColumn);
            _selectionAnchor = CurrentRow;
            SetSelectionInterval(CurrentRow, CurrentRow);
        }
        #endregion

        /// <summary>
        /// A bounds change can change the client size, so the scroll ranges and the scroll bar
        /// layout are refreshed after the base call.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            base.SetBoundsCore(x, y, width, height, specified);
            UpdateScroll();
            LayoutScrollBars();
        }

        /// <summary>
        /// Accepts row 0 when there are no rows and column 0 when there are no columns; otherwise
        /// both must be in range. An empty table therefore takes (0, 0) without an exception. The
        /// method acts only when the cell actually changes: it repaints the old and new rows and
        /// raises CurrentCellChanged.
        /// </summary>
        public void SetCurrentCell(int row, int column) {
            int rowCount = RowCount;
            int columns = Columns.Count;
            if ((rowCount == 0 && row != 0) || (columns == 0 && column != 0) ||
                (rowCount != 0 && (row < 0 || row >= rowCount)) || (columns != 0 && (column < 0 || column >= columns))) {
                throw new IndexOutOfRangeException("row or column is out of range");
            }
            if (_currentRow != row || _currentCol != column) {
                // Editing is validated before any field changes, so if validation throws, the
                // current cell is left untouched.
                InternalValidateEditing();
                // With no rows, index 0 names no row, so the row repaint is skipped.
                if (rowCount != 0) {
                    InvalidateRow(_currentRow);
                }
                _currentRow = row;
                _currentCol = column;
                if (rowCount != 0) {
                    InvalidateRow(_currentRow);
                }

                OnCurrentCellChanged(EventArgs.Empty);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void SetDesignHost(Control host)
        {
            _designHost = host;
        }

        private void SetEditingCell(int row, int col) {
            _editingRow = row;
            _editingColumn = col;
        }

        /// <summary>
        /// Sets or clears the given bits in the 64-bit _flags mask. A flag value with several bits
        /// changes all of them together.
        /// </summary>
        private void SetFlag(ulong flag, bool value) {
            if (value) {
                _flags |= flag;
            } else {
                _flags &= ~flag;
            }
        }

        /// <summary>
        /// Throws for an index outside _rows or a negative height; a height of 0 is accepted.
        /// Nothing else happens unless InternalSetRowHeight reports a change.
        /// </summary>
        public void SetRowHeight(int rowIndex, int newHeight) {
            if (rowIndex < 0 || rowIndex >= _rows.Count) {
                throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
            }
            if (newHeight< 0) {
                throw new ArgumentOutOfRangeException("row height must be a positive integer");
            }
            if (InternalSetRowHeight(rowIndex, newHeight)) {
                // Rows up to rowIndex keep their positions, so only the rows after the changed one
                // are recomputed.
                RecomputeRowIndexesAndPositions(rowIndex + 1);
                OnRowControllerChanged(new RowControllerChangeEventArgs(rowIndex, newHeight));
                UpdateScroll();
                InternalInvalidate();
            }
        }

        /// <summary>
        /// Sets the height of the specified node. 
        /// </summary>
        /// <param name="node">The node to set the height for.</param>
        /// <param name="height">The new height for this node.</param>
        public void SetRowHeight(object node, int height) {
            if (!_view.Contains(node)) {
                throw new ArgumentException("The node is not part of the tree table", "node");
            }
            int rowIndex = IndexOfRow(node);
            if (rowIndex!= -1) {
                SetRowHeight(rowIndex, height);
                return;
            }
            var row = _tableRowsCache[node] as TableRow;
            // The cache is a Hashtable, whose indexer returns null for a missing key. The `as`
            // cast also yields null, so default(TableRow) here means no cached entry.
            if (row == default(TableRow)) {
                _tableRowsCache[node] = new TableRow(this, node, height);
            } else {
                row.height = height;
            }
        }

        /// <summary>
        /// Applies one height to every displayed row and every cached row, and makes it the
        /// preferred height. Positions are then rebuilt from row 0. Zero is accepted; only
        /// negatives throw.
        /// </summary>
        public void SetRowHeights(int height) {
            if (height < 0) {
                throw new ArgumentOutOfRangeException("row height must be a positive integer");
            }
            foreach (TableRow row in _rows) {
                row.height = height;
            }
            foreach (TableRow row in _tableRowsCache.Values) {
                row.height = height;
            }
            if (PreferredRowHeight != height) {
                _preferredRowHeight = height;
            }
            RecomputeRowIndexesAndPositions(0);
            OnRowControllerChanged(new RowControllerChangeEventArgs());
            UpdateScroll();
            InternalInvalidate();
        }


        /// <summary>
        /// Replaces all rows. The list's surplus storage is released only when capacity exceeds
        /// both 1000 and three times the incoming count. For example, a capacity of 5000 with 100
        /// new rows is trimmed, while a capacity of 900 is not.
        /// </summary>
        private void SetRows(IList rows, bool useCache) {
            RemoveAllRows();
            if (_rows.Capacity > 3 * rows.Count && _rows.Capacity > 1000) {
                _rows.TrimToSize();
            }
            InsertRows(0, rows, useCache);
        }

        /// <summary>
        /// Selects or deselects a single row through the interval methods after checking that the
        /// index is in range.
        /// </summary>
        public void SetSelected(int rowIndex, bool value) {
            if (rowIndex < 0 || rowIndex >= RowCount) {
                throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
            }
            if (value) {
                AddSelectionInterval(rowIndex, rowIndex);
            } else {
                RemoveSelectionInterval(rowIndex, rowIndex);
            }
        }

        /// <summary>
        /// Low-level per-row update of _selectedRows. It keeps _minSelectedIndex and
        /// _maxSelectedIndex as tight bounds of the selected rows and widens the span of changed
        /// rows. Adding an already-selected row, or removing an unselected one, returns early and
        /// does not widen that span.
        /// </summary>
        private void SetSelectedState(int rowIndex, bool value) {

            if (value == true) {
                TableRow row = GetRow(rowIndex);
                if (_selectedRows.Contains(row)) {
                    return;
                }
                _selectedRows.Add(row);
                _minSelectedIndex = Math.Min(_minSelectedIndex, rowIndex);
                _maxSelectedIndex = Math.Max(_maxSelectedIndex, rowIndex);
            }
            else {
                if (_selectedRows.Count == 0) {
                    return;
                }
                TableRow row = GetRow(rowIndex);
                if (!_selectedRows.Contains(row)) {
                    return;
                }
                _selectedRows.Remove(row);
                if (_selectedRows.Count == 0) {
                    // The bounds are reset to these sentinels when the selection empties, so the
                    // Math.Min and Math.Max on the next add take the new index directly.
                    _minSelectedIndex = MAX;
                    _maxSelectedIndex = -1;
                }
                else {
                    // When a bound row is removed, the bound scans inward to the next selected
                    // row. For example, with {2, 5, 9} selected, removing 2 moves the minimum
                    // through 3 and 4 to 5, and removing 9 moves the maximum from 8 down to 5.
                    if (rowIndex == _minSelectedIndex) {
                        _minSelectedIndex++;
                        while (_minSelectedIndex <= _maxSelectedIndex) {
                            if (IsSelected(_minSelectedIndex)) {
                                break;
                            }
                            _minSelectedIndex++;
                        }
                    }
                    if (rowIndex == _maxSelectedIndex) {
                        _maxSelectedIndex--;
                        while (_minSelectedIndex <= _maxSelectedIndex) {
                            if (IsSelected(_maxSelectedIndex)) {
                                break;
                            }
                            _maxSelectedIndex--;
                        }
                    }
                }
            }
            // The span grows to cover each index whose state actually changed. It only widens
            // here.
            _firstAdjustedIndex = Math.Min(_firstAdjustedIndex, rowIndex);
            _lastAdjustedIndex = Math.Max(_lastAdjustedIndex, rowIndex);
        }

        /// <summary>
        /// Checks both indexes, then passes the old bounds and the ordered new bounds to
        /// ChangeSelectionInterval. Argument order does not matter: (7, 3) and (3, 7) both give
        /// 3..7.
        /// </summary>
        public void SetSelectionInterval(int index0, int index1) {
            if (index0 < 0 || index0 >= RowCount) {
                throw new IndexOutOfRangeException("index0 must be between 0 and RowCount-1");
            }
            if (index1 < 0 || index1 >= RowCount) {
                throw new IndexOutOfRangeException("index1 must be between 0 and RowCount-1");
            }
            int oldMinSelectedIndex = _minSelectedIndex;
            int oldMaxSelectedIndex = _maxSelectedIndex;
            int newMinSelectedIndex = Math.Min(index0, index1);
            int newMaxSelectedIndex = Math.Max(index0, index1);
            ChangeSelectionInterval(oldMinSelectedIndex, oldMaxSelectedIndex, newMinSelectedIndex, newMaxSelectedIndex, true);
        }

        /// <summary>
        /// Delegates to the column. The column index is not checked here, so an invalid one fails
        /// in the Columns indexer.
        /// </summary>
        public void SetValueAt(object value, int row, int column) {
            this.Columns[column].SetColumnValueAtRow(row, value);
        }

        /// <summary>
        /// Returns true when there is no property name or no rows. It then finds the first row
        /// whose value is non-null, scanning from row 0 through all rows in the worst case, and
        /// returns true when every value is null. With a found object, the result is true only when
        /// the named property carries a RefreshPropertiesAttribute other than None; a missing
        /// property gives false.
        /// </summary>
        protected virtual bool ShouldInvalidateRow(string propertyName) {
            if (propertyName == null || RowCount == 0) {
                return true;
            }

            object valueAt = null;
            int i = 0;
            while ((valueAt == null) && (i < RowCount)) {
                valueAt = GetValueAt(i++);
            }

            if (valueAt == null) {
                return true;
            }
            // we will assume that the properties on the row objects in the tree table are homogeneous
            // and we will only check the first non-null object in the tree table for RefreshPropertiesAttribute.
            var properties = TypeDescriptor.GetProperties(valueAt);
            if (properties != null) {
                PropertyDescriptor property = properties.Find(propertyName, false);
                if (property != null) {
                    var refreshAttr = ((RefreshPropertiesAttribute)property.Attributes[typeof(RefreshPropertiesAttribute)]);
                    return refreshAttr != null && refreshAttr.RefreshProperties != RefreshProperties.None;
                }
            }
            return false;
        }

        private bool ShouldSerializeAlternatingBackColor() {
            return _alternatingBackColor != Color.Empty;
        }

        /// <summary>
        /// A negative _columnHeaderHeight means automatic sizing (see AutoColumnHeaderSize), so
        /// only an explicit height is serialized.
        /// </summary>
        internal bool ShouldSerializeColumnHeaderHeight() {
            return _columnHeaderHeight >= 0;
        }

        /// <summary>
        /// Columns are serialized only after _columnsModified has been set.
        /// </summary>
        internal bool ShouldSerializeColumns() {
            return _columnsModified;
        }

        private bool ShouldSerializeGroupBackColor() {
            return _groupBackColor != Color.Empty;
        }

        private bool ShouldSerializeHeaderFont() {
            return _headerFont != null;
        }

        /// <summary>
        /// Only a non-negative preferred row height is serialized.
        /// </summary>
        private bool ShouldSerializePreferredRowHeight() {
            return _preferredRowHeight >= 0;
        }

        /// <summary>
        /// The argument is passed as level + 1 because the recursion counts the invisible null root
        /// as one level. With level 1 (internal 2), each top-level node is collapsed if expanded,
        /// so only top-level rows show. With level 2, top-level nodes are expanded and their
        /// children collapsed. FlagLargeExpandCollapse is held for the whole pass and cleared in
        /// finally even on failure. One notification, scroll update and repaint follow only when
        /// some node changed.
        /// </summary>
        public void ShowOutlineLevel(int level) {
            if (level < 1) {
                throw new ArgumentOutOfRangeException("level must be greater or equal to 1");
            }

            SetFlag(FlagLargeExpandCollapse, true);
            try {
                bool anythingChanged = ShowOutlineLevel(null, level + 1);
                if (anythingChanged) {
                    OnRowControllerChanged(new RowControllerChangeEventArgs());
                    UpdateScroll();
                    InternalInvalidate();
                }
            }
            finally {
                SetFlag(FlagLargeExpandCollapse, false);
            }
        }

        // Depth first algorithm used to collapse/expand tree nodes
        // Visit the tree nodes that are less deep first and call ShowOutlineLevel for each one,
        // then we visit the current node and decide if we need to expand or collapse the subtree
        // to achieve the desired tree level.
        private bool ShowOutlineLevel(object node, int level) {
            // level counts the depth still to descend. A node reached at level 1 is collapsed;
            // above 1, its children are visited first and then the node itself is expanded if it
            // is not a leaf.
            bool anythingChanged = false;
            if (level > 1) {
                // visit the less deep nodes first
                int count = GetChildCount(node);

                if (level == 2) {
                    // we are propagating one level to the direct children of node
                    for (int i = 0; i < count; i++) {
                        // The recursive call sits left of ||, so it always runs; with the operands
                        // swapped, evaluation would stop after the first change. At level 2 the
                        // children are visited from last to first, and at deeper levels from first
                        // to last.
                        anythingChanged = ShowOutlineLevel(GetChild(node, count - i - 1), level - 1) || anythingChanged;
                    }
                }
                else {
                    for (int i = 0; i < count; i++) {
                        anythingChanged = ShowOutlineLevel(GetChild(node, i), level - 1) || anythingChanged;
                    }
                }

                // ignore root node, only expand leaves whose distance to the root is less than level.
                if (node != null && !IsLeaf(node) && !IsRowExpanded(node)) {
                    ExpandRow(node);
                    anythingChanged = true;
                }
                return anythingChanged;
            }

            // collapse the node at the desired level if it is expanded
            if (node != null && IsRowExpanded(node)) {
                CollapseRow(node);
                anythingChanged = true;
            }
            return anythingChanged;
        }


        #region edit timer
        /// <summary>
        /// Replaces any pending timer with a new one for this cell. Its interval is the system
        /// double-click time.
        /// </summary>
        private void StartTreeEditTimer(int row, int column) {
            StopTreeEditTimer();
            _editTimer = new EditTreeTimer(this, row, column);
            _editTimer.Interval = SystemInformation.DoubleClickTime;
            _editTimer.Start();
        }

        /// <summary>
        /// Does nothing when no editing is in progress.
        /// </summary>
        public void StopEditing() {
            if (IsEditing()) {
                CellEditor.StopEditing();
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then drops the reference so later calls see no pending
        /// timer.
        /// </summary>
        private void StopTreeEditTimer() {
            if (_editTimer != null) {
                _editTimer.Stop();
                _editTimer.Dispose();
                _editTimer = null;
            }
        }
        #endregion
        public bool TableHasCells() {
            return RowCount > 0 && Columns.Count > 0;
        }

        /// <summary>
        /// Leaves do nothing, and expanded rows are collapsed. Before expanding, the node that
        /// follows the row is captured, because expansion shifts its index. After expansion, that
        /// node's new index minus 1 is the last new child. For example, with row 4 collapsed and
        /// node N at 5, adding 3 children moves N to 8, so rows 4..7 are made visible. For the last
        /// row, RowCount - 1 is used instead.
        /// </summary>
        internal void ToggleExpandRow(int row) {
            if (!IsLeaf(row)) {
                if (IsRowExpanded(row)) {
                    CollapseRow(row);
                }
                else {
                    object nextNode = row + 1 < RowCount ? GetValueAt(row + 1) : null;
                    ExpandRow(row);
                    if (IsRowExpanded(row)) // could fail if an exception was raised while expanding
        {
                        int lastChild = (nextNode != null ? IndexOfRow(nextNode) : RowCount) - 1;
                        // A lastChild below 0 can only come from an empty table, where there is
                        // nothing to scroll to.
                        if (lastChild >= 0) {
                            EnsureRowVisible(row, lastChild);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses 32-bit ARGB as the default pixel format.
        /// </summary>
        public Image ToImage() {
            return ToImage(PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Renders the control into a new bitmap of client size. It creates the handle if needed
        /// and returns null when either client dimension is 0. Background and content are drawn by
        /// calling OnPaintBackground and OnPaint with a PaintEventArgs over the bitmap's Graphics.
        /// Visible scroll bars are then drawn separately through ScrollBarWrapper at their
        /// Location. The caller receives the bitmap.
        /// </summary>
        public virtual Image ToImage(PixelFormat format) {
            if (!IsHandleCreated) {
                CreateControl();
            }
            if (ClientSize.Width == 0 || ClientSize.Height == 0) {
                return null;
            }
            Bitmap bitmap = new Bitmap(ClientSize.Width, ClientSize.Height, format);
            Graphics g = Graphics.FromImage(bitmap);
            using (PaintEventArgs pe = new PaintEventArgs(g, ClientRectangle)) {
                g.Clip = new Region(pe.ClipRectangle);
                OnPaintBackground(pe);
                OnPaint(pe);
                if (_hScrollBar != null && GetFlag(FlagHScrollBarVisible)) {
                    using (ScrollBarWrapper wrapper = new ScrollBarWrapper(_hScrollBar)) {
                        wrapper.Paint(g, _hScrollBar.Location);
                    }
                }
                if (_vScrollBar != null && GetFlag(FlagVScrollBarVisible)) {
                    using (ScrollBarWrapper wrapper = new ScrollBarWrapper(_vScrollBar)) {
                        wrapper.Paint(g, _vScrollBar.Location);
                    }
                }
                return bitmap;
            }
        }


        /// <summary>
        /// When called off the UI thread, it re-posts itself through BeginInvoke and returns. The
        /// change is then processed later, asynchronously, on the control's thread. Each action
        /// goes to its handler, and unlisted actions are ignored.
        /// </summary>
        private void TreeChanged(object sender, TreeModelChangeEventArgs e) {
            if (InvokeRequired) {
                BeginInvoke(new EventHandler<TreeModelChangeEventArgs>(TreeChanged), new object[] { sender, e });
                return;
            }
            switch (e.Action) {
                case TreeModelAction.Add:
                    NodesAdded(e);
                    break;
                case TreeModelAction.Delete:
                    NodesDeleted(e);
                    break;
                case TreeModelAction.Move:
                    NodesMoved(e);
                    break;
                case TreeModelAction.PropertyChange:
                    NodesChanged(e);
                    break;
                case TreeModelAction.Reset:
                    NodesReset(e);
                    break;
            }
        }

        /// <summary>
        /// Removes expanded/collapsed entries whose node is no longer in the view. It iterates over
        /// a clone so that removals do not modify the set being enumerated.
        /// </summary>
        private void UpdateExpandedCollapsedRows() {

            foreach (object node in (HashSet)_expandedCollapsedRows.Clone()) {
                if (!_view.Contains(node)) {
                    _expandedCollapsedRows.Remove(node);
                }
            }

        }
        /// <summary>
        /// The horizontal range runs from 0 to the total column width. The page size is the client
        /// width minus the row header and the vertical bar, capped at max + 1. The offset is
        /// clamped into the reachable range, and the bar is disabled when one page shows
        /// everything. For example, with 500 pixels of columns and 300 visible, the offset is at
        /// most 201 and the bar is enabled. With 600 visible, LargeChange is capped at 501, the
        /// offset is forced to 0 and the bar is disabled.
        /// </summary>
        private void UpdateHorizontalScroll() {
            int minVScroll = 0;
            int maxHScroll = GetColumnsWidth();
            int largeChange = Math.Max(0, ClientSize.Width - VisibleRowHeaderWidth - VScrollBarWidth);
            if (largeChange > maxHScroll + 1)
                largeChange = maxHScroll + 1;
            if (HorizontalOffset < minVScroll) {
                _horizontalOffset = minVScroll;
            }
            if (HorizontalOffset > maxHScroll - largeChange + 1) {
                _horizontalOffset = maxHScroll - largeChange + 1;
            }
            _hScrollBar.Minimum = minVScroll;
            _hScrollBar.Maximum = maxHScroll;
            _hScrollBar.LargeChange = largeChange;
            // Value is assigned after Minimum and Maximum, because a WinForms ScrollBar throws
            // when Value falls outside that range.
            _hScrollBar.Value = HorizontalOffset;
            _hScrollBar.SmallChange = 10;
            _hScrollBar.Enabled = largeChange != maxHScroll + 1;
            InternalInvalidate();
        }

        /// <summary>
        /// Runs only when both bars exist and the handle exists. Bit 4ul marks an update in
        /// progress, so a nested call made during the update returns immediately; finally clears
        /// the bit even on failure. The order is: keep the edited cell visible, decide bar
        /// visibility, set the horizontal range, set the vertical range (which may scroll), then
        /// reposition the editor.
        /// </summary>
        internal void UpdateScroll() {
            if (_vScrollBar != null && _hScrollBar != null && IsHandleCreated && !GetFlag(4ul)) {
                SetFlag(4ul, true);
                try {
                    if (IsEditing()) {
                        EnsureVisible(this.EditingRow, this.EditingColumn);
                    }
                    UpdateScrollBarVisibility();
                    UpdateHorizontalScroll();
                    UpdateVerticalScroll();
                    PlaceEditControl();
                }
                finally {
                    SetFlag(4ul, false);
                }
            }

        }

        /// <summary>
        /// Visible forces the flag on and Hidden forces it off. AsNeeded and any other value leave
        /// the flag unchanged, for the caller to decide.
        /// </summary>
        private void UpdateScrollBarForcedVisibility(ScrollBarVisibility visibility, ulong flag) {
            switch (visibility) {
                case ScrollBarVisibility.AsNeeded:
                    break;
                case ScrollBarVisibility.Visible:
                    SetFlag(flag, true);
                    break;
                case ScrollBarVisibility.Hidden:
                    SetFlag(flag, false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// When both bars are AsNeeded, both flags are cleared and each need is tested. If only one
        /// bar is needed, it is shown and the other is tested again with the first now marked
        /// visible, because the result can depend on that flag. When one bar is forced, its setting
        /// is applied first and the AsNeeded bar is tested afterwards. Bar sizes, layout and the
        /// visibility event are updated only when a flag actually changed.
        /// </summary>
        private void UpdateScrollBarVisibility() {
            // Save old values
            bool oldVerticalScrollBarVisibility = GetFlag(FlagVScrollBarVisible);
            bool oldHorizontalScrollBarVisibility = GetFlag(FlagHScrollBarVisible);
            if (_hScrollBarVisibility == ScrollBarVisibility.AsNeeded && _vScrollBarVisibility == ScrollBarVisibility.AsNeeded) {
                SetFlag(FlagVScrollBarVisible, false);
                SetFlag(FlagHScrollBarVisible, false);
                bool needsHorizontalScrollBar = IsHorizontalScrollBarNeeded();
                bool needsVerticalScrollBar = IsVerticalScrollBarNeeded();
                if (needsHorizontalScrollBar || needsVerticalScrollBar) {
                    if (needsHorizontalScrollBar && needsVerticalScrollBar) {
                        SetFlag(FlagVScrollBarVisible, true);
                        SetFlag(FlagHScrollBarVisible, true);
                    }
                    else if (needsHorizontalScrollBar) {
                        SetFlag(FlagHScrollBarVisible, true);
                        SetFlag(FlagVScrollBarVisible, IsVerticalScrollBarNeeded());
                    }
                    else if (needsVerticalScrollBar) {
                        SetFlag(FlagVScrollBarVisible, true);
                        SetFlag(FlagHScrollBarVisible, IsHorizontalScrollBarNeeded());
                    }
                }
            }
            else {
                if (_hScrollBarVisibility == ScrollBarVisibility.AsNeeded) {
                    UpdateScrollBarForcedVisibility(_vScrollBarVisibility, FlagVScrollBarVisible);
                    SetFlag(FlagHScrollBarVisible, IsHorizontalScrollBarNeeded());
                }
                else {
                    if (_vScrollBarVisibility == ScrollBarVisibility.AsNeeded) {
                        UpdateScrollBarForcedVisibility(_hScrollBarVisibility, FlagHScrollBarVisible);
                        SetFlag(FlagVScrollBarVisible, IsVerticalScrollBarNeeded());
                    }
                    else {
                        UpdateScrollBarForcedVisibility(_vScrollBarVisibility, FlagVScrollBarVisible);
                        UpdateScrollBarForcedVisibility(_hScrollBarVisibility, FlagHScrollBarVisible);
                    }
                }
            }
            if (oldVerticalScrollBarVisibility != GetFlag(FlagVScrollBarVisible) ||
                oldHorizontalScrollBarVisibility != GetFlag(FlagHScrollBarVisible)) {
                _vScrollBar.Width = VScrollBarWidth;
                _hScrollBar.Height = HScrollBarHeight;
                LayoutScrollBars();
                OnScrollBarVisibilityChanged();
            }
        }

        /// <summary>
        /// Drops cache entries whose node has left the view or now has a row index, so the cache
        /// keeps only in-view nodes without rows. It iterates over a clone so that removal is safe
        /// during the loop.
        /// </summary>
        private void UpdateTableRowsCache() {
            foreach (object o in ((System.Collections.Hashtable)_tableRowsCache.Clone()).Keys) {
                if (!_view.Contains(o) || IndexOfRow(o) != -1) {
                    _tableRowsCache.Remove(o);
                }
            }
        }

        /// <summary>
        /// The vertical range runs from 0 to the sum of the row heights, and the page size is the
        /// visible height. When the content is taller, the maximum is extended so that the last
        /// page starts on a row top. For example, with ten 20-pixel rows (sum 200) and 90 visible,
        /// 110 is hidden and falls in row 5 (position 100). The extra is 20 - 110 + 100 - 1 = 9,
        /// giving a maximum of 209 and a top value of 209 - 90 + 1 = 120, the top of row 6. The
        /// value is then clamped, and the bar is disabled when one page shows everything.
        /// </summary>
        private void UpdateVerticalScroll() {
            int rowCount = RowCount;
            int value = _vScrollBar.Value;
            int visibleHeight = GetVisibleHeight();
            int maxCellsHeight = GetRowHeightSum();
            int minVScroll = 0;
            int maxVScroll = maxCellsHeight;
            int largeChange = visibleHeight;
            if (maxCellsHeight > visibleHeight) {
                int hiddenCellsHeight = maxCellsHeight - visibleHeight;
                int firstVisibleRowIndex = RowIndexFromPosition(hiddenCellsHeight);
                if (rowCount != 0 && firstVisibleRowIndex < rowCount) {
                    maxVScroll += Math.Max(0, GetRowHeight(firstVisibleRowIndex) - hiddenCellsHeight + PositionFromRowIndex(firstVisibleRowIndex) - 1);
                }
            }
            if (largeChange > maxVScroll + 1) {
                largeChange = maxVScroll + 1;
            }
            if (value > maxVScroll - largeChange + 1) {
                value = maxVScroll - largeChange + 1;
            }
            value = Math.Max(minVScroll, Math.Min(maxVScroll, value));
            SetFlag(FlagSettingVerticalScrollbarValues, true);
            if (_vScrollBar.Minimum != minVScroll) {
                _vScrollBar.Minimum = minVScroll;
            }
            if (_vScrollBar.Maximum != maxVScroll) {
                _vScrollBar.Maximum = maxVScroll;
            }
            if (_vScrollBar.LargeChange != largeChange) {
                _vScrollBar.LargeChange = largeChange;
            }
            if (_vScrollBar.Value != value) {
                _vScrollBar.Value = value;
            }
            _vScrollBar.SmallChange = 0;
            _vScrollBar.Enabled = largeChange != maxVScroll + 1;
            SetFlag(FlagSettingVerticalScrollbarValues, false);
            // Make sure that the first visible row is aligned with the vertical scroll bar value
            int newFirstVisibleRowIndex = RowIndexFromPosition(value);
            // ScrollTo also stops editing and notifies the row controller when this snap changes
            // the offset.
            VerticalScrollTo(PositionFromRowIndex(newFirstVisibleRowIndex));
        }


        /// <summary>
        /// Any exception from InternalValidateEditing is caught and discarded, so callers of this
        /// public overload never see a validation failure.
        /// </summary>
        public void ValidateAndStopEditing() {
            try {
                InternalValidateEditing();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Here a validation exception still propagates to the caller, but with force set the
        /// editor is stopped in finally first, whether validation succeeded or not.
        /// </summary>
        private void ValidateAndStopEditing(bool force) {
            try {
                InternalValidateEditing();
            }
            finally {
                if (force && CellEditor != null) {
                    CellEditor.StopEditing();
                }
            }
        }
        /// <summary>
        /// The anchor can go stale when rows are removed, so it is checked against the current
        /// RowCount before a shift-click uses it.
        /// </summary>
        private bool ValidSelectionAnchor() {
            return _selectionAnchor >= 0 && _selectionAnchor < RowCount;
        }
        /// <summary>
        /// Keeps the current horizontal offset and sends only the vertical target through ScrollTo.
        /// </summary>
        private void VerticalScrollTo(int value) {
            ScrollTo(HorizontalOffset, value);
        }

        /// <summary>
        /// For message 31, all pointer interaction is reset: column move, row and column resize,
        /// multi-selection and edit-on-button-up are cleared. The interaction is marked cancelled,
        /// the tooltip is hidden, the saved cursor is restored and the control is repainted. The
        /// context menu message is swallowed while any of those interactions is under way; all
        /// other cases go to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if (m.Msg == 31) {
                SetFlag(FlagMovingColumn, false);
                SetFlag(FlagResizingRow, false);
                SetFlag(FlagResizingColumn, false);
                SetFlag(FlagInMultipleSelection, false);
                _allowEditOnButtonUp = false;

                _cancelInteraction = true;
                if (_tooltip != null) {
                    _tooltip.SetToolTip(this, null);
                    _tooltipObject.Width = -1;
                    _tooltip.Active = false;
                }
                Cursor = _restoreCursor;
                _restoreCursor = null;
                InternalInvalidate();
            }
            else if (m.Msg == 123) // WM_CONTEXTMENU
            {
                if (this.GetFlag(FlagMovingColumn) || // calls with -1 -1 if it's from the keyboard
                    this.GetFlag(FlagResizingRow) ||
                    this.GetFlag(FlagResizingColumn) ||
                    this.InMultipleSelection ||
                    _allowEditOnButtonUp) {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        #region properties
        /// <summary>
        /// The alternating background color.
        /// </summary>
        [
        Description("The alternating background color."),
        Localizable(true),
        AmbientValue(typeof(Color), ""),
        Category("Colors")
        ]
        public Color AlternatingBackColor {
            // Color.Empty means no alternating color was set, so the getter falls back to
            // BackColor and alternate rows match the normal background.
            // ShouldSerializeAlternatingBackColor uses the same test.
            get {
                if (_alternatingBackColor == Color.Empty) {
                    return BackColor;
                }
                return _alternatingBackColor;
            }
            set {
                if (_alternatingBackColor != value) {
                    _alternatingBackColor = value;
                    InternalInvalidate();
                    OnAlternatingBackColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Sets/Gets the value that indicates whether the header size is automatically calculated based on the header font height.
        /// </summary>
        [
        Obsolete("Please see ColumnHeaderHeight", false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)       
        ]
        public bool AutoColumnHeaderSize {
            // A negative _columnHeaderHeight stores the automatic mode. Setting it to false writes
            // ColumnHeaderHeight, read while still in automatic mode, so that value becomes the
            // explicit height.
            get {
                return _columnHeaderHeight < 0;
            }
            set {
                if (AutoColumnHeaderSize != value) {
                    _columnHeaderHeight = (value ? -1 : ColumnHeaderHeight);
                }
            }
        }

        /// <summary>
        /// Indicates the default expand/collapse state of tree nodes.
        /// </summary>
        [
        DefaultValue(true),
        Category("Behavior"),
        Description("Indicates the default expand/collapse state of tree nodes.")
        ]
        public bool AutoExpand {
            // At run time a change recomputes which rows are expanded; in design mode the control
            // is refreshed from the model instead. The event and the repaint happen only on an
            // actual change.
            get {
                return GetFlag(FlagAutoExpand);
            }
            set {
                if (AutoExpand != value) {
                    SetFlag(FlagAutoExpand, value);
                    if (!this.DesignMode) {
                        RecomputeExpandedCollapsedRows();
                    } else {
                        RefreshFromModel();
                    }

                    OnAutoExpandChanged(EventArgs.Empty);
                    InternalInvalidate();
                }
            }
        }
        /// <summary>
        /// The background color.
        /// </summary>
        [
        Description("The background color."),
        Localizable(true),
        DefaultValue(typeof(Color), "Window"),
        Category("Colors"),
        RefreshProperties(RefreshProperties.All)
        ]
        public override Color BackColor {
            // Overridden to attach designer attributes; the value itself is stored by the base
            // Control. AlternatingBackColor falls back to it when unset.
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
            }
        }
        #endregion
    }
}
