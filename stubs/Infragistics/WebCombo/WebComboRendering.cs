// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebCombo members that the
// combo's renderers, pager and designer proxy (part 027) read: the rest of RenderProps (the
// combo's render settings), the combo's design-time helpers, and the Shared.Util script helpers.
// Written from the callers in this repo only.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.UltraWebGrid;

namespace Infragistics.WebUI.WebCombo
{
	public enum TypeAhead { Simple, Extended, Suggest }

	/// <summary>
	/// The combo's string resources (WebCombo.Strings is not shipped: the name of the string is shown).
	/// </summary>
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}

	internal partial class RenderProps
	{
		internal WebCombo combo;
		internal Shared.Style style = new Shared.Style();
		internal Shared.Style SelStyle = new Shared.Style();
		internal ExpandEffects ExpandEffects = new ExpandEffects();
		internal TypeAhead ComboTypeAhead;
		internal bool CompactRendering;
		internal bool Editable;
		internal bool EnableProgressIndicator;
		internal bool HideDropDowns;
		internal bool _showDesignTimeDropDown;
		internal Color SelForeColor;
		internal Color SelBackColor;
		internal string ImageDirectory;
		internal string JavaScriptFileName;
		internal string DropImage1;
		internal string DropImage2;
		internal string DropImageXP1;
		internal string DropImageXP2;

		internal Shared.Style Style { get { return style; } }

		/// <summary>
		/// The name the combo's fields post back under (the combo's unique id).
		/// </summary>
		internal string Name { get { return combo.UniqueID; } }

		internal ClientSideEvents ClientSideEvents { get { return combo.ClientSideEvents; } }
		internal string DataTextField { get { return combo.DataTextField; } }
		internal string DataValueField { get { return combo.DataValueField; } }
		internal object DataValue { get { return combo.DataValue; } }
		internal string DisplayValue { get { return combo.DisplayValue; } }
		internal int SelectedIndex { get { return combo.SelectedIndex; } }
		internal bool SelectedRowChangedEvent { get { return combo.SelectedRowChangedEvent; } }

		internal string DropImage1Resolved { get { return ResolveImage(DropImage1); } }
		internal string DropImage2Resolved { get { return ResolveImage(DropImage2); } }
		internal string DropImageXP1Resolved { get { return ResolveImage(DropImageXP1); } }
		internal string DropImageXP2Resolved { get { return ResolveImage(DropImageXP2); } }

		private string ResolveImage(string image)
		{
			if (string.IsNullOrEmpty(image) || image.IndexOf('/') >= 0)
				return image ?? string.Empty;
			return Shared.Util.ClientScript.ResolveImageDirectory(ImageDirectory, combo) + image;
		}
	}

	/// <summary>
	/// What the combo knows of the browser that asked for the page.
	/// </summary>
	internal sealed class ComboClient
	{
		private readonly Control control;

		internal ComboClient(Control control)
		{
			this.control = control;
		}

		internal bool IsIE7
		{
			get
			{
				string agent = control.Page != null && control.Page.Request != null ? control.Page.Request.UserAgent : null;
				return agent != null && agent.IndexOf("MSIE 7.", StringComparison.Ordinal) >= 0;
			}
		}
	}

	public partial class WebCombo
	{
		private WebAgent webAgent;
		private readonly Hashtable postedData = new Hashtable();
		internal string prompt;

		internal RenderProps rp { get { return renderProps; } }

		public bool EnableXmlHTTP
		{
			get { object o = ViewState["EnableXmlHTTP"]; return o != null && (bool)o; }
			set { ViewState["EnableXmlHTTP"] = value; }
		}

		public TypeAhead ComboTypeAhead
		{
			get { return renderProps.ComboTypeAhead; }
			set { renderProps.ComboTypeAhead = value; }
		}

		internal bool IsDesign { get { return Site != null && Site.DesignMode; } }

		internal WebAgent WebAgent { get { return webAgent ?? (webAgent = new WebAgent(this)); } }

		internal ComboClient Client { get { return new ComboClient(this); } }

		/// <summary>
		/// The name/value pairs the client posted in the combo's hidden field.
		/// </summary>
		internal Hashtable PostedData { get { return postedData; } }

		internal bool SelectedRowChangedEvent { get { return SelectedRowChanged != null; } }

		public UltraGridCell SelectedCell
		{
			get
			{
				UltraGridRow row = SelectedRow;
				return row == null ? null : row.Cells.FromKey(DataTextField ?? DataValueField);
			}
		}

		/// <summary>
		/// Tells a forms designer hosting the combo that one of its properties changed.
		/// </summary>
		internal void RaiseComponentChanged(PropertyDescriptor member, object oldValue, object newValue)
		{
			IComponentChangeService service = Site == null ? null : (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
			if (service != null)
				service.OnComponentChanged(this, member, oldValue, newValue);
		}

		private void ReadPostedData(string text)
		{
			string[] parts = text.Split('\u0002');
			for (int i = 0; i + 1 < parts.Length; i += 2)
				postedData[parts[i]] = parts[i + 1];
		}
	}
}

namespace Infragistics.WebUI.Shared
{
	public enum MessageBoxButtons { YesNo = 4 }
	public enum MessageBoxIcon { Warning = 48 }
	public enum DialogResult { Yes = 6 }

	/// <summary>
	/// A message box shown to the user of a forms designer.
	/// </summary>
	public static class MessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return (DialogResult)System.Windows.Forms.MessageBox.Show(text, caption,
				(System.Windows.Forms.MessageBoxButtons)buttons, (System.Windows.Forms.MessageBoxIcon)icon);
		}
	}

	public partial class WebAgent
	{
		/// <summary>
		/// The CSS classes the style renders with (application styling is off, so its own class).
		/// </summary>
		public string GetStyleClassString(System.Web.UI.WebControls.Style style)
		{
			return style == null ? string.Empty : style.CssClass;
		}
	}
}

namespace Infragistics.WebUI.Shared.Util
{
	/// <summary>
	/// Script and image path helpers of the vendor's controls.
	/// </summary>
	public static class ClientScript
	{
		/// <summary>
		/// The url of an image directory, ending in "/" (an empty directory gives the page's own).
		/// </summary>
		public static string ResolveImageDirectory(string directory, Control control)
		{
			if (string.IsNullOrEmpty(directory))
				return string.Empty;
			if (directory.IndexOf(':') < 0 && control != null)
				directory = control.ResolveUrl(directory);
			return directory.EndsWith("/") ? directory : directory + "/";
		}

		/// <summary>
		/// Registers the script as the control's start-up block on its page and returns an empty
		/// string; without a page the script block is returned for the caller to write inline.
		/// </summary>
		public static string RegisterScriptBlock(Control control, Type type, string key, StringBuilder script, bool addScriptTags, int order)
		{
			if (control.Page != null)
			{
				control.Page.ClientScript.RegisterStartupScript(type, key, script.ToString(), addScriptTags);
				return string.Empty;
			}
			return addScriptTags ? "<script type=\"text/javascript\">" + script + "</script>" : script.ToString();
		}
	}
}
