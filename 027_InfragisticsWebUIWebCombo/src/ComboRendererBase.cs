#region using

using System;
using System.Text;
using System.Xml.XPath;
using System.Web.UI;
using Infragistics.WebUI.Shared.Util;
using Infragistics.WebUI.Shared;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using Style = System.Web.UI.WebControls.Style;

#endregion

namespace Infragistics.WebUI.WebCombo {
	internal abstract class ComboRendererBase : RendererBase 
	{

		public abstract String RenderGeneralJavaScript();
		public abstract String RenderSpecificJavaScript();
		
		#region Member Variables
		internal RenderProps rp = null;
		#endregion
		
		internal ComboRendererBase (RenderProps rp) 
		{
			this.rp = rp;
		}
		/// <summary>
		///  Returns String of html style for the taken in spec.
		/// </summary>
		/// <param name="style"> The style section to count the html styles off of.</param>
		/// <returns> The styles in string format.</returns>
		protected  String writeStyles (Style style) 
		{
			// The two-argument overload is called with the base newLine of "\r\n".
			return writeStyles (style, newLine);
		}
		private bool hasColor(Color c) 
		{
			return !c.IsEmpty;
		} 

		/// <summary>
		///  Returns String of html style for the taken in spec.
		/// </summary>
		/// <param name="style"> The style section to count the html styles off of.</param>
		/// <param name="newLine"> what the writeStyle method should append at the end of each write.</param>
		/// <returns> The styles in string format.</returns>
		protected String writeStyles (Style style, String newLine) 
		{
			StringBuilder nw = new StringBuilder();

			// A null style returns "" so that no inline style overrides the browser defaults.
			if (style ==null) 
			{
				// do nothing style is null do not add it
				// so that we can use default html tagging for default.
				return nw.ToString();
			}

			// Font rules always come first in the output, before any colour or border rules.
			nw.Append(writeFont(style.Font, newLine));

			if (hasColor(style.BackColor)) 
			{
				// Transparent must be tested before the hex path, because tohex drops alpha and
				// would write an opaque colour instead.
				if (style.BackColor==Color.Transparent) 
				{
					nw.Append(" background-Color:transparent;");
					nw.Append(newLine);
				} 
				else 
				{
					String spec = tohex(style.BackColor.ToArgb());
					nw.Append(" background:#");
					nw.Append(spec);
					nw.Append(";");
					nw.Append(newLine);
				}
			}

			// Border and fore colours have no transparent case, so a transparent value for either
			// is written with its alpha dropped.
			if (hasColor(style.BorderColor)) 
			{
				String spec = tohex(style.BorderColor.ToArgb());
				nw.Append(" border-color:#");
				nw.Append(spec);
				nw.Append(";");
				nw.Append(newLine);
			}

			if (hasColor(style.ForeColor)) 
			{
				String spec = tohex(style.ForeColor.ToArgb());

				nw.Append(" color:#");
				nw.Append(spec);
				nw.Append(";");
				nw.Append(newLine);
			}

			if (style.BorderStyle != BorderStyle.NotSet) 
			{
				// The NotSet case is excluded above, so the value here maps to a CSS keyword.
				String b = borderStyleToString(style.BorderStyle);
				nw.Append(" border-style:");
				nw.Append(b);
				nw.Append(";");
				nw.Append(newLine);
			} 
		  

			// Unit.ToString produces the value with its unit, for example "1px".
			if (style.BorderWidth!=Unit.Empty) 
			{
				nw.Append(" border-width:");
				nw.Append(style.BorderWidth.ToString());
				nw.Append(";");
				nw.Append(newLine);
			} 

			if (style.Width!=Unit.Empty) 
			{
				nw.Append(" width:");
				nw.Append(style.Width.ToString());
				nw.Append(";");
				nw.Append(newLine);
			} 

			if (style.Height!=Unit.Empty) 
			{
				nw.Append(" height:");
				nw.Append(style.Height.ToString());
				nw.Append(";");
				nw.Append(newLine);
			} 
			return nw.ToString();
		}
		
		/// <summary>
		/// Returns String of font style for the taken in spec.
		/// </summary>
		/// <param name="font">The font to The font section to count the font styles off of.</param>
		/// <param name="newLine"> what the writeStyle method should append at the end of each write.</param>
		/// <returns> The styles in string format.</returns>
		protected String writeFont(FontInfo font, String newLine) 
		{
			String nw = "";
			// Both an empty name and a null name skip the font-family rule.
			if (font.Name != null && font.Name.Length!=0 ) 
			{
				nw = nw + " font-family:" + font.Name +"; "+newLine;
			}
			if (font.Size!=FontUnit.Empty) 
			{
				nw = nw + " font-size:" + font.Size.ToString() + "; "+newLine;
			}

			// The rule "normal" is written only when a font name is set; otherwise the inherited
			// weight stays.
			if (font.Bold) 
			{
				nw = nw + " font-weight:bold; " +newLine;
			} 
			else if (font.Name != null && font.Name.Length!=0) 
			{
				nw = nw + " font-weight:normal;"+newLine;
			}

			if (font.Italic) 
			{
				nw = nw + " font-style:italic;"+newLine;
			}

			// All the chosen decorations go into one text-decoration rule, because separate rules
			// would override each other. For example, underline plus strikeout gives
			// "text-decoration: underline line-through;".
			if (font.Underline || font.Overline || font.Strikeout) 
			{
				nw = nw + " text-decoration:";
				if (font.Underline) 
				{
					nw = nw + " underline";
				}
				if (font.Overline) 
				{
					nw = nw + " overline";
				}
				if (font.Strikeout) 
				{
					nw = nw + " line-through";
				}
				nw = nw + ";"+newLine;
			}

			return nw;

		}
		/// <summary>
		///  Returns String of html style for border style
		/// </summary>
		/// <param name="bs">A BorderStyle to convert </param>
		/// <returns> The styles in string format.</returns>
		protected String borderStyleToString(BorderStyle bs) 
		{
			switch (bs) 
			{
				case (BorderStyle.NotSet):
					return "";
				case (BorderStyle.None):
					return "none";
				case (BorderStyle.Dashed):
					return "dashed";
				case (BorderStyle.Dotted):
					return "dotted";
				case (BorderStyle.Groove):
					return "groove";
				case (BorderStyle.Double):
					return "double";
				case (BorderStyle.Inset):
					return "inset";
				case (BorderStyle.Outset):
					return "outset";
				case (BorderStyle.Ridge):
					return "ridge";
				case (BorderStyle.Solid):
					return "solid";
			}
			// Any value not listed above maps to "", the same as NotSet.
			return "";
		}
		


		#region WriteHiddenDatafield

		//requires that the datafield & iframe be an inner tag of the form tag on the page
		internal void writeHiddenDataField () 
		{
            // Return if function ran from the Designer
            if (rp.combo.IsDesign) return;
            iw("<input type=\"hidden\" id=\""+rp.combo.ClientID+"\" name=\""+rp.Name+"\" value=\""+ ((rp.combo.PostedData["SelectWhere"]!=null) ? "SelectWhere\u0002" + HttpUtility.HtmlAttributeEncode((String)rp.combo.PostedData["SelectWhere"]) : string.Empty) + "\">");
		}

        #endregion //WriteHiddenDatafield

        internal String resolveImage (String image) 
		{
			// A null image resolves to "".
			if (image==null) return "";

			// A result of -1 means the path has no slash, and 0 means it starts with "/".
			int li = image.LastIndexOf("/");
			
			// need to test to see if this path is rooted
			if (image.StartsWith("/") || image.StartsWith("./") || image.StartsWith("../")) 
			{
				// Root-relative paths and paths starting with "./" or "../" are returned unchanged
				// and ignore ImageDirectory.
				return image;
			}

			if (rp.ImageDirectory != null && rp.ImageDirectory.Length > 0) 
			{
				// With an image directory set, only the file name is kept. For example,
				// "img/a.gif" becomes "a.gif" under that directory.
				if (li != -1) image = image.Substring(li+1, image.Length-li-1);
				return ClientScript.ResolveImageDirectory (rp.ImageDirectory, rp.combo) + image;
			}

			if (li == -1) 
			{
				// A bare file name with no image directory is resolved against the default
				// directory.
				return ClientScript.ResolveImageDirectory("", rp.combo) + image;
			}


			// Any other path that contains a slash is returned unchanged.
			return image;
		}


	}

}
