/*
 * Exposes a Windows Forms tree table as an ASP.NET image control. On each render the inner control
 * is drawn to a bitmap, and clicks on that image are passed back to it as points. Almost every
 * member simply delegates to the inner control, whose handle is created lazily on first access
 * through InnerControl. The constructor puts the inner control into initialization, and it leaves
 * it exactly once: in OnInit on a first request or when view state is off, otherwise in
 * LoadViewState after the saved state has been applied.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Web.UI
{
	/// <summary>
	/// The web control of a hierarchical table: it wraps a Windows Forms TreeTable (InnerControl)
	/// and renders it as an image.
	/// </summary>
	[Designer("QUAVANIA.Views.Web.UI.Design.TreeTableDesigner")]
	public abstract class TreeTable : ImageControl, IRowController
	{
		private QUAVANIA.Views.Windows.Forms.TreeTable _innerControl;

		/// <summary>
		/// The table stays in initialization until OnInit (first request) or LoadViewState
		/// (postback) ends it.
		/// </summary>
		protected TreeTable(QUAVANIA.Views.Windows.Forms.TreeTable table)
		{
			_innerControl = table;
			_innerControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// This call is paired with the EndInit in OnInit or LoadViewState; until then the
			// inner control reports IsInitializing.
			_innerControl.BeginInit();
		}

		public override void Dispose()
		{
			base.Dispose();
			_innerControl.Dispose();
		}

		internal QUAVANIA.Views.Windows.Forms.TreeTable InnerControl
		{
			get
			{
				// The inner control is never placed on a form, so its handle is created here on
				// first use; every member reaches the control through this getter.
				if (!_innerControl.IsHandleCreated)
					_innerControl.CreateControl();
				return _innerControl;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			// On a postback with view state, EndInit is left to LoadViewState so the restored
			// state is applied before initialization ends. With view state off or no page,
			// LoadViewState cannot be relied on, so initialization ends here.
			if (!EnableViewState || Page == null || !Page.IsPostBack)
				InnerControl.EndInit();
			base.OnInit(e);
		}

		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState(savedState);
			// The check keeps EndInit to a single call, whichever of OnInit and LoadViewState runs
			// it.
			if (InnerControl.IsInitializing())
				InnerControl.EndInit();
		}

		protected override void GenerateImageURL()
		{
			try
			{
				// The image must be set before the base class builds the URL from it. Any failure
				// while drawing is shown as the control's error message instead of escaping into
				// the page.
				Image = InnerControl.ToImage();
				base.GenerateImageURL();
			}
			catch (Exception ex)
			{
				SetErrorMessage(ex.ToString());
			}
		}

		protected override void OnClick(ImageClickEventArgs e)
		{
			// The click point is taken as is, because the image is drawn at the inner control's
			// own pixel size.
			InnerControl.OnImageClick(new System.Drawing.Point(e.X, e.Y));
			base.OnClick(e);
		}

		protected override bool IsInteractive
		{
			// The image accepts clicks whenever the control is enabled.
			get { return Enabled; }
		}

		public override Unit Width
		{
			get { return Unit.Pixel(InnerControl.Width); }
			// Only the number in the Unit is used, truncated to whole pixels, so 50% and 50.7px
			// both set 50. The base width is then copied from what the inner control actually
			// accepted.
			set { InnerControl.Width = (int)value.Value; base.Width = InnerControl.Width; }
		}

		public override Unit Height
		{
			get { return Unit.Pixel(InnerControl.Height); }
			// Same as Width: the unit type is ignored and the base height mirrors the inner
			// control.
			set { InnerControl.Height = (int)value.Value; base.Height = InnerControl.Height; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITreeModel TreeModel
		{
			get { return InnerControl.TreeModel; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeModelView TreeModelView
		{
			get { return InnerControl.TreeModelView; }
		}

		[Browsable(false)]
		public int PreferredRowHeight
		{
			get { return InnerControl.PreferredRowHeight; }
		}

		public event RowControllerChangeEventHandler RowControllerChanged
		{
			// Handlers are attached directly to the inner control's event, so they are called
			// whenever it raises it.
			add { InnerControl.RowControllerChanged += value; }
			remove { InnerControl.RowControllerChanged -= value; }
		}

		[Browsable(false)]
		public int RowCount
		{
			get { return InnerControl.RowCount; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentRow
		{
			get { return InnerControl.CurrentRow; }
			set { InnerControl.CurrentRow = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FirstVisibleRow
		{
			get { return InnerControl.FirstVisibleRow; }
			set { InnerControl.FirstVisibleRow = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FirstVisibleRowAdjusting
		{
			get { return InnerControl.FirstVisibleRowAdjusting; }
			set { InnerControl.FirstVisibleRowAdjusting = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionAdjusting
		{
			get { return InnerControl.SelectionAdjusting; }
			set { InnerControl.SelectionAdjusting = value; }
		}

		/// <summary>
		/// The row, selection and expansion members below forward unchanged, so their index ranges
		/// and failures are those of the inner control.
		/// </summary>
		public int GetRowHeight(int row) { return InnerControl.GetRowHeight(row); }
		public int GetRowHeight(object node) { return InnerControl.GetRowHeight(node); }
		public void SetRowHeight(int row, int height) { InnerControl.SetRowHeight(row, height); }
		public void SetRowHeight(object node, int height) { InnerControl.SetRowHeight(node, height); }
		public object GetValueAt(int index) { return InnerControl.GetValueAt(index); }
		public int IndexOfRow(object row) { return InnerControl.IndexOfRow(row); }
		public bool IsSelected(int row) { return InnerControl.IsSelected(row); }
		public void SetSelected(int row, bool value) { InnerControl.SetSelected(row, value); }
		public void ClearSelection() { InnerControl.ClearSelection(); }
		public void AddSelectionInterval(int index0, int index1) { InnerControl.AddSelectionInterval(index0, index1); }
		public void RemoveSelectionInterval(int index0, int index1) { InnerControl.RemoveSelectionInterval(index0, index1); }
		public void SetSelectionInterval(int index0, int index1) { InnerControl.SetSelectionInterval(index0, index1); }
		public bool IsRowExpanded(object node) { return InnerControl.IsRowExpanded(node); }
		public void CollapseRow(object node) { InnerControl.CollapseRow(node); }
		public void ExpandAll() { InnerControl.ExpandAll(); }
		public object GetChild(object node, int index) { return InnerControl.GetChild(node, index); }
		public int GetChildCount(object node) { return InnerControl.GetChildCount(node); }
	}
}
