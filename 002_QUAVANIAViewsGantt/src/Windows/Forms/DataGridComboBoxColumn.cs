/*
 * Lets a DataGrid column edit its cells through a single ComboBox owned by the column and hosted
 * in the grid's controls. Edit moves that combo over the cell and loads the cell value. Commit
 * writes the selection, or the typed text, back to the row. Abort and rollback restore the item
 * from before the edit. The editing flag tracks the current edit and causes ColumnStartedEditing
 * to be raised once per edit. Painting draws the cell value as plain text, with DBNull shown as
 * NullText.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Security.Permissions;

  [UIPermissionAttribute(SecurityAction.Assert, Unrestricted=true)]
  [ReflectionPermissionAttribute(SecurityAction.Assert, Unrestricted=true)]
  internal class DataGridComboBoxColumn : DataGridColumnStyle {
    private ComboBox combo = new ComboBox();
    private bool editing;
    private object originalItem;

    public DataGridComboBoxColumn() {
      this.combo.Visible = false;
      this.combo.DropDownStyle = ComboBoxStyle.DropDown;
    }

    /// <summary>
    /// Order matters: the old selection is restored before the combo is hidden, then the editing
    /// state is cleared and the column repainted.
    /// </summary>
    protected override void Abort(int row) {
      this.RollBack();
      this.HideComboBox();
      this.EndEdit();
    }

    protected override bool Commit(CurrencyManager cm, int row) {
      this.HideComboBox();
      // Nothing is written unless an edit is in progress; a Commit without an edit just hides the
      // combo and reports success.
      if (this.editing) {
        try {
          object itemValue;
          // In DropDown style, free text is accepted when no list item is selected. In
          // DropDownList style, only the selected item is committed, and that may be null.
          if (combo.DropDownStyle == ComboBoxStyle.DropDown) {
            itemValue = this.combo.SelectedItem;
            if (itemValue == null) {
              itemValue = this.combo.Text;
            }
          } else {
            itemValue = this.combo.SelectedItem;
          }
          // Text equal to NullText is stored as DBNull, matching how Edit and GetText display
          // DBNull.
          if (this.NullText.Equals(itemValue)) {
            itemValue = Convert.DBNull;
          }
          this.SetColumnValueAtRow(cm, row, itemValue);
        } catch {
          this.RollBack();
          return false;
        }
        this.EndEdit();
      }
      return true;
    }

    protected override void ConcedeFocus() {
      this.HideComboBox();
    }

    protected override void Edit(CurrencyManager cm, int row, Rectangle rect, bool readOnly, string text, bool visible) {
      // Remembers the combo's current item so that RollBack can restore it if the edit is aborted
      // or the commit fails.
      this.originalItem = combo.SelectedItem;
      combo.SelectedIndex = -1;
      combo.Text = string.Empty;
      combo.Bounds = rect;
      combo.RightToLeft = this.DataGridTableStyle.DataGrid.RightToLeft;
      combo.Visible = visible;
      
      object value = this.GetColumnValueAtRow(cm, row);
      if (value == System.DBNull.Value) {
        combo.SelectedIndex = -1;
        combo.Text = this.NullText;
      } else {
        combo.SelectedItem = value;
      }
      // Places the caret at the end of the loaded text with nothing selected.
      combo.Select(combo.Text.Length, 0);
      if (visible) {
        // Invalidates the grid under the combo so that the cell area redraws after the combo
        // appears.
        this.DataGridTableStyle.DataGrid.Invalidate(combo.Bounds);
        if (this.DataGridTableStyle.DataGrid.Focused) {
          combo.Focus();
        }
      }
      this.combo.Enabled = !(this.ReadOnly || readOnly);
      // ColumnStartedEditing is raised only on the first Edit of an edit session; EndEdit resets
      // the flag.
      if (!this.editing) {
        this.editing = true;
        this.ColumnStartedEditing(combo);
      }
    }

    public void EndEdit() {
      this.editing = false;
      this.Invalidate();
    }

    protected override int GetMinimumHeight() {
      return this.combo.PreferredHeight;
    }

    protected override int GetPreferredHeight(Graphics g, object o) {
      return 0;
    }

    protected override Size GetPreferredSize(Graphics g, object o) {
      return new Size(0, 0);
    }

    /// <summary>
    /// DBNull shows as NullText, null as an empty string, and any other value as its ToString.
    /// </summary>
    private string GetText(object o) {
      if (o == System.DBNull.Value) {
        return this.NullText;
      }
      if (o != null) {
        return o.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns focus to the grid before hiding the combo, so keyboard focus stays on the grid
    /// rather than on an invisible control.
    /// </summary>
    private void HideComboBox() {
      if (this.combo.Focused) {
        this.DataGridTableStyle.DataGrid.Focus();
      }
      this.combo.Visible = false;
    }

    protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row) {
      this.Paint(g, rect, cm, row, false);
    }

    protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row, bool alignToRight) {
      string txt = this.GetText(GetColumnValueAtRow(cm, row));
      this.PaintText(g, rect, txt, alignToRight);
    }
    protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row, Brush backBrush, Brush foreBrush, bool alignToRight) { 
      string txt = this.GetText(GetColumnValueAtRow(cm, row));
      this.PaintText(g, rect, txt, backBrush, foreBrush, alignToRight);
    }

    /// <summary>
    /// Builds brushes from the table style's colours and disposes them after painting, even if
    /// drawing throws.
    /// </summary>
    protected virtual void PaintText(Graphics g, Rectangle rect, string text, bool alignToRight) {
      Brush backBrush = new SolidBrush(this.DataGridTableStyle.BackColor);
      Brush foreBrush = new SolidBrush(this.DataGridTableStyle.ForeColor);
      try {
        this.PaintText(g, rect, text, backBrush, foreBrush, alignToRight);
      }
      finally {
        backBrush.Dispose();
        foreBrush.Dispose();
      }
    }

    protected virtual void PaintText(Graphics g, Rectangle rect, string text, Brush backBrush, Brush foreBrush, bool alignToRight) {
      using (StringFormat format = new StringFormat()) {
        format.FormatFlags |= StringFormatFlags.NoWrap;
        if (alignToRight) {
          format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Maps the column's horizontal alignment to GDI+ alignment; in right-to-left text, Near
        // and Far are measured from the right.
        switch(this.Alignment) {
          case HorizontalAlignment.Left:
            format.Alignment = StringAlignment.Near;
            break;
          case HorizontalAlignment.Right:
            format.Alignment = StringAlignment.Far;
            break;
          case HorizontalAlignment.Center:
            format.Alignment = StringAlignment.Center;
            break;
        }
        g.FillRectangle(backBrush, rect);
        // Text is drawn 2 pixels lower than the filled cell, with the height reduced to match.
        rect.Offset(0, 2);
        rect.Height -= 2;
        g.DrawString(text, this.DataGridTableStyle.DataGrid.Font, foreBrush, rect, format);
      }
    }

    private void RollBack() {
      combo.SelectedItem = this.originalItem;
    }

    /// <summary>
    /// Moves the combo into the new grid's controls, detaching it from a previous different parent
    /// first; a null grid leaves it detached.
    /// </summary>
    protected override void SetDataGridInColumn(DataGrid dg) {
      base.SetDataGridInColumn(dg);
      if (this.combo.Parent != dg) {
        if (this.combo.Parent != null) {
          this.combo.Parent.Controls.Remove(this.combo);
        }
      }
      if (dg != null) {
        dg.Controls.Add(this.combo);
      }
    }
		
    /// <summary>
    /// Loads the row's value into the combo the same way Edit does, with DBNull shown as NullText.
    /// </summary>
    protected override void UpdateUI(CurrencyManager cm, int row, string text) {
      object value = this.GetColumnValueAtRow(cm, row);
      if (value == System.DBNull.Value) {
        combo.SelectedIndex = -1;
        combo.Text = this.NullText;
      } else {
        combo.SelectedItem = value;
      }
    }

    public ComboBox Combo {
      get {
        return this.combo;
      }
    }

    private int DataGridTableGridLineWidth {
      get {
        if (this.DataGridTableStyle.GridLineStyle != DataGridLineStyle.Solid) {
          return 0;
        }
        return 1;
      }
    }

    /// <summary>
    /// Changing the style to DropDownList makes Commit accept only list items and ignore typed
    /// text.
    /// </summary>
    public ComboBoxStyle DropDownStyle {
      get {
        return this.combo.DropDownStyle;
      }
      set {
        this.combo.DropDownStyle = value;
      }
    }
  }
 }
