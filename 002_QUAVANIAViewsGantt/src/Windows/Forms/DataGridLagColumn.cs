/*
 * Hosts a Lag value in a System.Windows.Forms DataGrid column. Each cell is painted as the text of
 * its value, and editing uses one shared GenericValueEditor with up/down buttons, placed over the
 * active cell. Edit positions and fills the editor and raises the editing flag. Commit hides the
 * editor and, only while that flag is set, writes the editor's value back to the row.
 * SetDataGridInColumn keeps the editor as a child control of whichever grid currently owns the
 * column, so it can be shown over that grid's cells.
 */
using System;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	[
		System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true),
		System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)
	]
	internal class DataGridLagColumn : System.Windows.Forms.DataGridColumnStyle
	{
		/// <summary>
		/// Set by Edit and cleared by EndEdit; Commit writes back only while it is true, and it
		/// makes ColumnStartedEditing fire once per edit session.
		/// </summary>
		bool editing = false;
		/// <summary>
		/// One editor instance serves every row; it is moved and refilled on each Edit call rather
		/// than created per cell.
		/// </summary>
		QUAVANIA.Views.Windows.Forms.GenericValueEditor editor = new QUAVANIA.Views.Windows.Forms.GenericValueEditor(typeof(Lag));

		public DataGridLagColumn()
		{
			editor.ShowUpDownButton = true;
			// Kept hidden until Edit positions it over a visible cell.
			editor.Visible = false;

			editor.UpButtonClick += new EventHandler(editor_UpButtonClick);
			editor.DownButtonClick +=new EventHandler(editor_DownButtonClick);
		}

		protected override void Abort(int rowNum) 
		{
			// do nothing, really.  We can't really abort.
		}

		/// <summary>
		/// Returns true when nothing was being edited. Returns false when reading the editor value
		/// or storing it throws, and in that case editing stays set and EndEdit is not called.
		/// </summary>
		protected override bool Commit(System.Windows.Forms.CurrencyManager cm, int row) 
		{
			// Hiding runs before the write so that focus goes back to the grid even if the write
			// fails.
			HideEditor();
			if (editing) 
			{
				try 
				{
					object val = editor.Value;
					SetColumnValueAtRow(cm, row, val);
				}
				catch
				{
					return false;
				}
				EndEdit();
			}
			return true;
		}

		protected override void Edit(
			System.Windows.Forms.CurrencyManager source, 
			int rowNum, 
			System.Drawing.Rectangle bounds,
			bool readOnly, 
			string instantText,
			bool cellIsVisible) 
		{
			editor.Bounds = bounds;
			// Mirrors the grid's RightToLeft setting so the editor lays out like the surrounding
			// cells.
			editor.RightToLeft = DataGridTableStyle.DataGrid.RightToLeft;
			editor.Visible = cellIsVisible;

			object val = GetColumnValueAtRow(source, rowNum);

			editor.Value = val;

			if (cellIsVisible) 
			{
				DataGridTableStyle.DataGrid.Invalidate(editor.Bounds);
				// Focus is taken only when the grid already has it, so starting an edit does not
				// pull focus from other controls.
				if (DataGridTableStyle.DataGrid.Focused)
				{
					editor.Focus();
				}
			}

			// The editor is disabled if either the column or this particular call is read-only.
			editor.Enabled = !(ReadOnly || readOnly);

			if (!editing) 
			{
				editing = true;
				ColumnStartedEditing(editor);
			}
		}

		private void editor_DownButtonClick(object sender, EventArgs e)
		{
			// The lag's _lag counter is changed by one, and Value is then set again so that the
			// editor holds the updated lag.
			Lag lag = (Lag)editor.Value;
			lag._lag--;
			editor.Value = lag;
		}

		private void editor_UpButtonClick(object sender, EventArgs e)
		{
			Lag lag = (Lag)editor.Value;
			lag._lag++;
			editor.Value = lag;
		}

		public void EndEdit()
		{
			editing = false;
			Invalidate();
		}

		protected override int GetMinimumHeight() 
		{
			// A cell is never shorter than the editor, so the editor always fits inside the cell
			// it covers.
			return editor.Size.Height;
		}

		protected override int GetPreferredHeight(
			System.Drawing.Graphics g, 
			object o) 
		{
			return 0;
		}

		protected override System.Drawing.Size GetPreferredSize(
			System.Drawing.Graphics g, 
			object o) 
		{
			return new System.Drawing.Size(0, 0);
		}

		private void HideEditor() 
		{
			if (editor.Focused) 
			{
				DataGridTableStyle.DataGrid.Focus();
			}
			editor.Visible = false;
		}

		protected override void Paint(
			System.Drawing.Graphics g, 
			System.Drawing.Rectangle rect, 
			System.Windows.Forms.CurrencyManager cm, 
			int row) 
		{
			Paint(g, rect, cm, row, false);
		}

		protected override void Paint(
			System.Drawing.Graphics g, 
			System.Drawing.Rectangle rect, 
			System.Windows.Forms.CurrencyManager cm, 
			int row, 
			bool alignToRight) 
		{
			PaintText(g, rect, GetColumnValueAtRow(cm, row).ToString(), alignToRight);
		}

		protected virtual void PaintText(
			System.Drawing.Graphics g, 
			System.Drawing.Rectangle rect, 
			string text, 
			bool alignToRight) 
		{
			// These brushes are created for each call and disposed in the finally block, even if
			// drawing throws.
			System.Drawing.Brush backBrush = new System.Drawing.SolidBrush(DataGridTableStyle.BackColor);
			System.Drawing.Brush foreBrush = new System.Drawing.SolidBrush(DataGridTableStyle.ForeColor);

			try 
			{
				PaintText(g, rect, text, backBrush, foreBrush, alignToRight);
			}
			finally 
			{
				backBrush.Dispose();
				foreBrush.Dispose();		
			}
		}

		protected virtual void PaintText(
			System.Drawing.Graphics g, 
			System.Drawing.Rectangle rect, 
			string text, 
			System.Drawing.Brush backBrush, 
			System.Drawing.Brush foreBrush, 
			bool alignToRight) 
		{
			using (System.Drawing.StringFormat format = new System.Drawing.StringFormat()) 
			{
				// NoWrap keeps each lag on one line. The column's Alignment is mapped to Near, Far
				// or Center for the string format.
				format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
				if (alignToRight) 
				{
					format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
				}

				switch (this.Alignment) 
				{
					case System.Windows.Forms.HorizontalAlignment.Left:
						format.Alignment = System.Drawing.StringAlignment.Near;
						break;
					case System.Windows.Forms.HorizontalAlignment.Right:
						format.Alignment = System.Drawing.StringAlignment.Far;
						break;
					case System.Windows.Forms.HorizontalAlignment.Center:
						format.Alignment = System.Drawing.StringAlignment.Center;
						break;
				}

				// Draw the background. 
				g.FillRectangle(backBrush, rect);

				// The text area starts 2 pixels below the cell top and loses 2 pixels of height;
				// the background fill above still covers the whole cell.
				rect.Offset(0, 2);
				rect.Height -= 2;

				g.DrawString(text, DataGridTableStyle.DataGrid.Font, foreBrush, rect, format);
			}
		}

		protected override void SetDataGridInColumn(System.Windows.Forms.DataGrid dg) 
		{
			base.SetDataGridInColumn(dg);
			// When the column moves to another grid, the editor is detached from its old parent
			// before being added to the new grid's Controls. A null grid leaves it detached.
			if (!object.ReferenceEquals(editor.Parent, dg))
			{
				if (editor.Parent != null)
					editor.Parent.Controls.Remove(editor);
			}
			if (dg != null)
			{
				dg.Controls.Add(editor);
			}			
		}
	}
}
