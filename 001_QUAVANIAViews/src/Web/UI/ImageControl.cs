using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Web.UI
{
	/// <summary>
	/// The base of the web controls that draw a Windows Forms control into an image. The image is
	/// kept by the DocumentServer in the session and written as an img element, with an HTML image
	/// map whose areas carry the tooltips and the client callbacks. Properties marked with
	/// ViewStateProperty are saved to and restored from the view state.
	/// </summary>
	public abstract class ImageControl : WebControl, IPostBackEventHandler
	{
		private System.Drawing.Image _image;
		private string _imageUrl;
		private string _errorMessage;

		/// <summary>
		/// Occurs when the image of an interactive control is clicked.
		/// </summary>
		[Category("Action"), Description("Occurs when the image is clicked.")]
		public event ImageClickEventHandler Click;

		/// <summary>
		/// Gets or sets the image drawn for this request.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// Gets the URL of the image stored by the DocumentServer, once rendered.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageUrl
		{
			get { return _imageUrl; }
		}

		/// <summary>
		/// Gets a value indicating whether a click on the image posts back to the server.
		/// </summary>
		protected virtual bool IsInteractive
		{
			get { return false; }
		}

		/// <summary>
		/// Removes from the properties saved in the view state the ones that must not be saved.
		/// </summary>
		/// <param name="properties">The property descriptors, by property name.</param>
		protected virtual void FilterViewStateProperties(IDictionary properties)
		{
		}

		/// <summary>
		/// Stores the image in the DocumentServer and keeps its URL.
		/// </summary>
		protected virtual void GenerateImageURL()
		{
			if (_image == null || Page == null)
				return;
			using (MemoryStream stream = new MemoryStream())
			{
				_image.Save(stream, ImageFormat.Png);
				_imageUrl = DocumentServer.StoreDocument(Page, "image", "png", stream.ToArray());
			}
			_image.Dispose();
			_image = null;
		}

		/// <summary>
		/// Shows the message in place of the image.
		/// </summary>
		protected void SetErrorMessage(string message)
		{
			_errorMessage = message;
		}

		protected virtual void OnClick(ImageClickEventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}

		/// <summary>
		/// The argument is the point clicked in the image, "x,y".
		/// </summary>
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			string[] xy = (eventArgument ?? string.Empty).Split(',');
			int x, y;
			if (xy.Length == 2 && int.TryParse(xy[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
				&& int.TryParse(xy[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
				OnClick(new ImageClickEventArgs(x, y));
		}

		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState(savedState);
			ViewStatePropertyAttribute.LoadViewState(this, ViewState);
		}

		protected override object SaveViewState()
		{
			IDictionary properties = ViewStatePropertyAttribute.GetViewStateProperties(this);
			FilterViewStateProperties(properties);
			ViewStatePropertyAttribute.SaveViewState(this, ViewState, properties.Values);
			return base.SaveViewState();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Registers __doPostBack for the click script of the image.
			if (IsInteractive && Page != null)
				Page.ClientScript.GetPostBackEventReference(this, string.Empty);
		}

		/// <summary>
		/// Writes the image map, then the img element that uses it.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			GenerateImageURL();
			if (_errorMessage != null)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
				writer.RenderBeginTag(HtmlTextWriterTag.Pre);
				writer.WriteEncodedText(_errorMessage);
				writer.RenderEndTag();
				return;
			}
			string mapName = RenderImageMap(writer);
			AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, _imageUrl ?? string.Empty);
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			if (mapName != null)
				writer.AddAttribute("usemap", "#" + mapName);
			if (IsInteractive && Page != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
					"var r=this.getBoundingClientRect();__doPostBack('" + UniqueID + "',Math.round(event.clientX-r.left)+','+Math.round(event.clientY-r.top));");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}

		/// <summary>
		/// Writes the map element with its areas.
		/// </summary>
		/// <returns>The name of the map, or null when no map is written.</returns>
		protected virtual string RenderImageMap(HtmlTextWriter writer)
		{
			string name = ClientID + "_map";
			writer.AddAttribute(HtmlTextWriterAttribute.Name, name);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, name);
			writer.RenderBeginTag(HtmlTextWriterTag.Map);
			RenderImageMapAreas(writer);
			writer.RenderEndTag();
			return name;
		}

		/// <summary>
		/// Writes the areas of the image map.
		/// </summary>
		protected virtual void RenderImageMapAreas(HtmlTextWriter writer)
		{
		}

		protected void AddToolTipMapArea(HtmlTextWriter writer, Rectangle area, string toolTip, string href)
		{
			AddToolTipMapArea(writer, area, toolTip, href, null, null);
		}

		/// <summary>
		/// Writes a rectangle area; an empty onclick or ondblclick script is left out.
		/// </summary>
		protected void AddToolTipMapArea(HtmlTextWriter writer, Rectangle area, string toolTip, string href, string onclick, string ondblclick)
		{
			WriteArea(writer, "rect", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", area.Left, area.Top, area.Right, area.Bottom), toolTip, href, onclick, ondblclick);
		}

		/// <summary>
		/// Writes a polygon area for the line of a constraint link and one for its arrow.
		/// </summary>
		protected void AddConstraintMapArea(HtmlTextWriter writer, PointF[] outline, PointF[] arrowOutline, string toolTip, string ondblclick)
		{
			foreach (PointF[] points in new PointF[][] { outline, arrowOutline })
			{
				if (points == null || points.Length == 0)
					continue;
				StringBuilder coords = new StringBuilder();
				foreach (PointF p in points)
				{
					if (coords.Length > 0)
						coords.Append(',');
					coords.Append(((int)Math.Round(p.X)).ToString(CultureInfo.InvariantCulture)).Append(',').Append(((int)Math.Round(p.Y)).ToString(CultureInfo.InvariantCulture));
				}
				WriteArea(writer, "poly", coords.ToString(), toolTip, null, null, ondblclick);
			}
		}

		private static void WriteArea(HtmlTextWriter writer, string shape, string coords, string toolTip, string href, string onclick, string ondblclick)
		{
			writer.WriteBeginTag("area");
			writer.WriteAttribute("shape", shape);
			writer.WriteAttribute("coords", coords);
			if (href != null)
				writer.WriteAttribute("href", href, true);
			else
				writer.WriteAttribute("nohref", "nohref");
			if (!string.IsNullOrEmpty(toolTip))
			{
				writer.WriteAttribute("title", toolTip, true);
				writer.WriteAttribute("alt", toolTip, true);
			}
			if (!string.IsNullOrEmpty(onclick))
				writer.WriteAttribute("onclick", onclick, true);
			if (!string.IsNullOrEmpty(ondblclick))
				writer.WriteAttribute("ondblclick", ondblclick, true);
			writer.Write(HtmlTextWriter.SelfClosingTagEnd);
		}
	}
}
