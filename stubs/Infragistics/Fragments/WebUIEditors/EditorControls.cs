// Stand-in for the editor controls of Infragistics.Web.UI.EditorControls (vendor library not available):
// text, mask, numeric, percent and date editors, the slider and the rating. Each renders a plain HTML
// input holding its value; the vendor's client script is not shipped.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
	public enum ContentOverflow
	{
		Auto
	}

	public enum InvalidValueType
	{
		Invalid,
		TooBig,
		TooSmall
	}

	// Whether an editor's server events post the page back.
	public class EditorAutoPostBackFlags
	{
		public AutoPostBackFlag ValueChanged { get; set; }
		public AutoPostBackFlag CustomButtonClick { get; set; }
	}

	public class WebTextEditor : WebControl, ITextControl
	{
		private readonly EditorAutoPostBackFlags autoPostBackFlags = new EditorAutoPostBackFlags();
		private TextEditorClientEvents clientEvents;

		public WebTextEditor() : base(HtmlTextWriterTag.Input)
		{
		}

		[DefaultValue("")]
		public string Text
		{
			get { return (string)ViewState["Text"] ?? string.Empty; }
			set { ViewState["Text"] = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public EditorAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TextEditorClientEvents ClientEvents
		{
			get { return clientEvents ?? (clientEvents = new TextEditorClientEvents(this, IsTrackingViewState)); }
		}

		// Tells a forms designer hosting the control that one of its properties changed.
		internal static void UpdateDesigner(Control control, string propertyName)
		{
			if (control == null || control.Site == null || !control.Site.DesignMode)
				return;
			System.ComponentModel.Design.IComponentChangeService changes =
				control.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
			if (changes != null)
				changes.OnComponentChanged(control, TypeDescriptor.GetProperties(control)[propertyName], null, null);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			if (!string.IsNullOrEmpty(ID))
				writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			base.AddAttributesToRender(writer);
		}
	}

	public class WebMaskEditor : WebTextEditor
	{
	}

	public class WebNumericEditor : WebTextEditor
	{
	}

	public class WebPercentEditor : WebNumericEditor
	{
	}

	public class WebDatePicker : WebTextEditor
	{
	}

	public class WebSlider : WebTextEditor
	{
	}

	public class WebRating : WebTextEditor
	{
	}
}
