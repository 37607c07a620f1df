using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms.Printing
{
	/// <summary>
	/// Page setup dialog for an ExtendedPrintDocument: a tab control whose first page sets the
	/// orientation and the page order. Subclasses add their own pages to tabControl, read the
	/// document in Initialize and write it back in SetUpDocument (when OK is clicked).
	/// </summary>
	public class DocumentPageSetupDialog : Form
	{
		protected TabControl tabControl;
		private TabPage _pagePage;
		private RadioButton _portrait;
		private RadioButton _landscape;
		private CheckBox _overThenDown;
		private ExtendedPrintDocument _document;
		private bool _canSpecifyPageOrder;

		public DocumentPageSetupDialog()
		{
			Text = "Параметры страницы";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 330);
			tabControl = new TabControl();
			tabControl.Location = new Point(8, 8);
			tabControl.Size = new Size(384, 275);
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_pagePage = new TabPage("Страница");
			_portrait = new RadioButton();
			_portrait.Text = "Книжная";
			_portrait.Location = new Point(12, 12);
			_landscape = new RadioButton();
			_landscape.Text = "Альбомная";
			_landscape.Location = new Point(12, 38);
			_overThenDown = new CheckBox();
			_overThenDown.Text = "Сначала вправо, затем вниз";
			_overThenDown.Location = new Point(12, 72);
			_overThenDown.Width = 300;
			_overThenDown.Visible = false;
			_pagePage.Controls.AddRange(new Control[] { _portrait, _landscape, _overThenDown });
			tabControl.Controls.Add(_pagePage);
			Button ok = new Button();
			ok.Text = "ОК";
			ok.DialogResult = DialogResult.OK;
			ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ok.Location = new Point(230, 295);
			Button cancel = new Button();
			cancel.Text = "Отмена";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancel.Location = new Point(315, 295);
			Controls.Add(tabControl);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		[Category("Data"), DefaultValue(null)]
		public ExtendedPrintDocument Document
		{
			get { return _document; }
			set { _document = value; }
		}

		/// <summary>
		/// Whether the dialog lets the user choose the page order.
		/// </summary>
		[DefaultValue(false)]
		public bool CanSpecifyPageOrder
		{
			get { return _canSpecifyPageOrder; }
			set
			{
				_canSpecifyPageOrder = value;
				_overThenDown.Visible = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			Initialize();
			base.OnLoad(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel && DialogResult == DialogResult.OK && _document != null)
				SetUpDocument();
		}

		/// <summary>
		/// Reads the settings of Document into the controls.
		/// </summary>
		protected virtual void Initialize()
		{
			if (_document == null)
				return;
			bool landscape = _document.DefaultPageSettings.Landscape;
			_landscape.Checked = landscape;
			_portrait.Checked = !landscape;
			_overThenDown.Checked = _document.IsOverThenDownOrder;
		}

		/// <summary>
		/// Writes the settings of the controls to Document.
		/// </summary>
		protected virtual void SetUpDocument()
		{
			_document.DefaultPageSettings.Landscape = _landscape.Checked;
			if (_canSpecifyPageOrder)
				_document.IsOverThenDownOrder = _overThenDown.Checked;
		}
	}
}
