using System;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.GridControls
{
	#region TextBoxEditor
	/// <summary>
	/// Text box control used as the embedded editor of the TextBoxProvider.
	/// </summary>
	[ToolboxItem(false)]
	public class TextBoxEditor : TextBox
	{
		/// <summary>
		/// Instantiates a new instance of the TextBoxEditor class
		/// </summary>
		public TextBoxEditor()
		{
		}

		/// <summary>
		/// Gets or sets the background color of the editor.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[NotifyParentProperty(true)]
		public override System.Drawing.Color BackColor
		{
			// These overrides only pass through to the base. They exist to attach the designer
			// color editor and parent-change notification.
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the editor.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[NotifyParentProperty(true)]
		public override System.Drawing.Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the border color of the editor.
		/// </summary>
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public override System.Drawing.Color BorderColor
		{
			get { return base.BorderColor; }
			set { base.BorderColor = value; }
		}

		/// <summary>
		/// Gets or sets the border width of the editor.
		/// </summary>
		[NotifyParentProperty(true)]
		public override Unit BorderWidth
		{
			// Pass-through that only adds NotifyParentProperty, so edits mark the owning provider
			// as changed in the designer.
			get { return base.BorderWidth; }
			set { base.BorderWidth = value; }
		}

		/// <summary>
		/// Gets or sets the border style of the editor.
		/// </summary>
		[NotifyParentProperty(true)]
		public override BorderStyle BorderStyle
		{
			// Pass-through that only adds NotifyParentProperty.
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}
	}
	#endregion TextBoxEditor
}
