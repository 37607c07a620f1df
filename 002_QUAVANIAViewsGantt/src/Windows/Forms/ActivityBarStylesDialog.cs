using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Design-time dialog that edits a collection of activity bar styles: the list of styles on
	/// the left, the properties of the selected one on the right. Styles holds a copy; the
	/// caller reads it back after OK.
	/// </summary>
	public class ActivityBarStylesDialog : Form
	{
		/// <summary>
		/// The fills offered for a bar in the dialog.
		/// </summary>
		public enum DialogBarFillStyle
		{
			Solid,
			HorizontalRelief,
			VerticalRelief
		}

		private ActivityBarStyleCollection _styles = new ActivityBarStyleCollection();
		private ListBox _list = new ListBox();
		private PropertyGrid _grid = new PropertyGrid();

		public ActivityBarStylesDialog()
		{
			Text = "Стили полос";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new Size(560, 400);
			_list.Location = new Point(8, 8);
			_list.Size = new Size(180, 340);
			_list.SelectedIndexChanged += new EventHandler(SelectionChanged);
			_grid.Location = new Point(196, 8);
			_grid.Size = new Size(356, 340);
			Button add = new Button();
			add.Text = "Добавить";
			add.Location = new Point(8, 360);
			add.Click += new EventHandler(AddClick);
			Button remove = new Button();
			remove.Text = "Удалить";
			remove.Location = new Point(90, 360);
			remove.Click += new EventHandler(RemoveClick);
			Button ok = new Button();
			ok.Text = "ОК";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(390, 360);
			Button cancel = new Button();
			cancel.Text = "Отмена";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(475, 360);
			Controls.AddRange(new Control[] { _list, _grid, add, remove, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The styles being edited: setting it copies the given styles.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivityBarStyleCollection Styles
		{
			get { return _styles; }
			set
			{
				_styles = new ActivityBarStyleCollection();
				if (value != null)
				{
					foreach (ActivityBarStyle style in value)
						_styles.Add((ActivityBarStyle)style.Clone());
				}
				FillList();
			}
		}

		private void FillList()
		{
			_list.Items.Clear();
			foreach (ActivityBarStyle style in _styles)
				_list.Items.Add(style);
			if (_list.Items.Count > 0)
				_list.SelectedIndex = 0;
		}

		private void SelectionChanged(object sender, EventArgs e)
		{
			_grid.SelectedObject = _list.SelectedItem;
		}

		private void AddClick(object sender, EventArgs e)
		{
			ActivityBarStyle style = new ActivityBarStyle();
			_styles.Add(style);
			_list.Items.Add(style);
			_list.SelectedItem = style;
		}

		private void RemoveClick(object sender, EventArgs e)
		{
			ActivityBarStyle style = _list.SelectedItem as ActivityBarStyle;
			if (style == null)
				return;
			_styles.Remove(style);
			_list.Items.Remove(style);
		}
	}
}
