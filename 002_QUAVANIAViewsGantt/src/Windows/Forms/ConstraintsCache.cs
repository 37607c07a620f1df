/*
 * Keeps a lazily built row-range tree of the constraints whose two activities both appear as rows
 * of the sheet, and uses it for painting and hit testing. Invalidate discards the tree. The next
 * Paint or HitTestConstraint calls Validate, which rebuilds the tree from the model's constraint
 * collection. Add and Remove patch the tree only while it is valid; while it is invalid they do
 * nothing, because the rebuild will read the model anyway.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System.Drawing;

  using QUAVANIA.Views.Gantt.Data;

  internal sealed class ConstraintsCache {
    private ConstraintCacheNode _root;
    private ActivitySheet _sheet;
    private bool _valid;

    public ConstraintsCache(ActivitySheet sheet) {
      this._sheet = sheet;
    }

    /// <summary>
    /// Each constraint is stored under its row span with the lower row first; a constraint from row
    /// 7 to row 3 is added as (3, 7). Constraints with either activity off the sheet (row -1) are
    /// ignored.
    /// </summary>
    public void Add(IConstraint c) {
      if (this._valid) {
        int fromRow = this._sheet.GetRowIndex(c.FromActivity);
        if (fromRow != -1) {
          int toRow = this._sheet.GetRowIndex(c.ToActivity);
          if (toRow != -1) {
            if (fromRow < toRow) {
              this._root.Add(c, fromRow, toRow);
            }
            else {
              this._root.Add(c, toRow, fromRow);
            } 
          }
        }
      }
    }

    /// <summary>
    /// Validate runs first so that _root is never null when queried.
    /// </summary>
    public IConstraint HitTestConstraint(int from, int to, Graphics g, Point p) {
      this.Validate();
      return this._root.HitTestConstraint(from, to, g, p);
    }

    public void Invalidate() {
      this._valid = false;
      this._root = null;
    }

    public void Paint(int from, int to, Graphics g, Pen pen, Brush brush) {
      this.Validate();
      this._root.Paint(from, to, g, pen, brush);
    }
    
    /// <summary>
    /// Uses the same ordered row span as Add so that the same tree node is found.
    /// </summary>
    public void Remove(IConstraint c) {
      if (this._valid) {
        int fromRow = this._sheet.GetRowIndex(c.FromActivity);
        if (fromRow != -1) {
          int toRow = this._sheet.GetRowIndex(c.ToActivity);
          if (toRow != -1) {
            if (fromRow < toRow) {
              this._root.Remove(c, fromRow, toRow);
            }
            else {
              this._root.Remove(c, toRow, fromRow);
            } 
          }
        }
      }
    }

    public void Validate() {
      if (!this._valid) {
        // The root covers rows 0 through RowCount, so every visible row index falls inside it.
        this._root = new ConstraintCacheNode(_sheet, null, 0, _sheet.RowCount);
        foreach (IConstraint c in _sheet.GanttModel.Constraints) {
          int fromRow = this._sheet.GetRowIndex(c.FromActivity);
          if (fromRow != -1) {
            int toRow = this._sheet.GetRowIndex(c.ToActivity);
            if (toRow != -1) {
              if (fromRow < toRow) {
                this._root.Add(c, fromRow, toRow);
              } else {
                this._root.Add(c, toRow, fromRow);
              } 
            }
          }
        }
        this._valid = true;
      }
    }
  }
}
