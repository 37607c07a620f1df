/*
 * Drop-down editor control for picking a ConstraintLinkStyle with three image radio buttons. Value
 * and the buttons mirror each other: setting Value checks the matching button, and checking a
 * button sets Value through CheckedChanged. ValueChanged fires only when the stored value actually
 * changes, which stops the two paths from calling each other in a loop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class ConstraintLinkStyleEditorForm -

	[ToolboxItem(false)]
	internal class ConstraintLinkStyleEditorForm: UserControl
	{
		#region Public events

		public event EventHandler ValueChanged;

		#endregion

		#region Constructors

		public ConstraintLinkStyleEditorForm()
		{
			this.InitializeComponent();
			// Bitmap(Type, string) loads each image from a resource with that name in the
			// namespace of this type.
			this.none.Image = new Bitmap(typeof(ConstraintLinkStyleEditorForm), "None.png");
			this.direct.Image = new Bitmap(typeof(ConstraintLinkStyleEditorForm), "Direct.png");
			this.horizontal.Image = new Bitmap(typeof(ConstraintLinkStyleEditorForm), "Horizontal.png");
			// The field and the button are set directly so construction raises no ValueChanged,
			// and the checked button already matches the stored value.
			this._value = ConstraintLinkStyle.None;
			this.none.Checked = true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Switching buttons raises CheckedChanged on both the old and new button. Each call
		/// derives Value from whichever button is checked now, and the setter ignores a repeat of
		/// the same value. Horizontal is chosen whenever neither direct nor none is checked.
		/// </summary>
		private void CheckedChanged(object sender, EventArgs e)
		{
			if (this.direct.Checked)
			{
				this.Value = ConstraintLinkStyle.Direct;
			}
			else if (this.none.Checked)
			{
				this.Value = ConstraintLinkStyle.None;
			}
			else
			{
				this.Value = ConstraintLinkStyle.Horizontal;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConstraintLinkStyleEditorForm));
			this.direct = new RadioButton();
			this.none = new RadioButton();
			this.horizontal = new RadioButton();
			this.imageList1 = new ImageList(this.components);
			this.SuspendLayout();
			this.direct.Anchor =
				(AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) |
				               AnchorStyles.Right);
			this.direct.AutoSize = true;
			this.direct.ImageAlign = ContentAlignment.MiddleLeft;
			this.direct.ImageIndex = 1;
			this.direct.ImageList = this.imageList1;
			this.direct.Location = new Point(8, 64);
			this.direct.Name = "direct";
			this.direct.Padding = new System.Windows.Forms.Padding(5);
			this.direct.Size = new Size(84, 50);
			this.direct.TabIndex = 0;
			this.direct.CheckedChanged += new EventHandler(this.CheckedChanged);
			this.none.Anchor =
				(AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) |
				               AnchorStyles.Right);
			this.none.AutoSize = true;
			this.none.ImageAlign = ContentAlignment.MiddleLeft;
			this.none.ImageIndex = 0;
			this.none.ImageList = this.imageList1;
			this.none.Location = new Point(8, 8);
			this.none.Name = "none";
			this.none.Padding = new System.Windows.Forms.Padding(5);
			this.none.Size = new Size(84, 50);
			this.none.TabIndex = 1;
			this.none.CheckedChanged += new EventHandler(this.CheckedChanged);
			this.horizontal.Anchor =
				(AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) |
				               AnchorStyles.Right);
			this.horizontal.AutoSize = true;
			this.horizontal.ImageAlign = ContentAlignment.MiddleLeft;
			this.horizontal.ImageIndex = 2;
			this.horizontal.ImageList = this.imageList1;
			this.horizontal.Location = new Point(8, 120);
			this.horizontal.Name = "horizontal";
			this.horizontal.Padding = new System.Windows.Forms.Padding(5);
			this.horizontal.Size = new Size(84, 50);
			this.horizontal.TabIndex = 2;
			this.horizontal.CheckedChanged += new EventHandler(this.CheckedChanged);
			this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream"));
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "None.png");
			this.imageList1.Images.SetKeyName(1, "Direct.png");
			this.imageList1.Images.SetKeyName(2, "Horizontal.png");
			this.Controls.Add(this.horizontal);
			this.Controls.Add(this.none);
			this.Controls.Add(this.direct);
			this.Name = "ConstraintLinkStyleEditorForm";
			this.Size = new Size(113, 186);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, e);
			}
		}

		#endregion

		#region Private fields

		private ConstraintLinkStyle _value;
		private IContainer components;
		private RadioButton direct;
		private RadioButton horizontal;
		private ImageList imageList1;
		private RadioButton none;

		#endregion

		#region Properties

		public ConstraintLinkStyle Value
		{
			get
			{
				return this._value;
			}
			set
			{
				if (value != this._value)
				{
					this._value = value;
					// A value outside the three named styles is still stored and reported, but
					// leaves the buttons as they were.
					switch (value)
					{
						case ConstraintLinkStyle.None:
							this.none.Checked = true;
							break;
						case ConstraintLinkStyle.Direct:
							this.direct.Checked = true;
							break;
						case ConstraintLinkStyle.Horizontal:
							this.horizontal.Checked = true;
							break;
					}
					this.OnValueChanged(EventArgs.Empty);
				}
			}
		}

		#endregion
	}

	#endregion
}
