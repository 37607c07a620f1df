using System;
using System.Text;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.Shared.Util;

namespace Infragistics.WebUI.WebCombo 
{
	/// <summary>
	/// RendererBase provides the functionality for handling basic tags for the component ie. html formating etc. 
	/// For use with the composite components object
	/// </summary>
	public abstract class RendererBase 
	{
		/// <summary>
		/// This property defines the number of spaces to create for each indentation level. If the zero is defined for this property no 
		/// formatting is done on the client side.
		/// </summary>
		public int Indentation 
		{
			// A value of zero turns off the margin output in writeMargin.
			get { return indentation;} 
			set { indentation = value;}
		}

		#region Member Variables
		/// <summary>
		/// The writer is null until Render runs. Every write helper below assumes Render has
		/// already been called.
		/// </summary>
		internal HtmlTextWriter o = null;
		/// <summary>
		/// The nesting depth is used by wi. Calls to indent and outdent must be paired, and a
		/// negative level writes no indent.
		/// </summary>
		internal int _level = 0;
		internal String inchar = "\t";
		internal String newLine = "\r\n";
		int indentation = 3;
		#endregion
		/// <summary>
		/// Initializes a new instance of the renderer.
		/// </summary>
		public RendererBase() {}

		/// <summary>
		/// Used to render the object.
		/// </summary>
		/// <param name="output">Writer used to render the object.</param>
		public virtual void Render( System.Web.UI.HtmlTextWriter output)
		{
			// Subclasses must call this base method before writing, or the helpers will
			// dereference a null writer.
			this.o = output;
		}

		// print with Indent
		internal void iw(String t)
		{
			wi();
			o.Write(t);
		}
		// print without Indent
		internal void w(String t)
		{
			o.Write(t);
		}
		// print string with newline
		internal void wl(String t)
		{
			o.Write(t);
			o.Write(newLine);
		}
		// print newline
		internal void wl()
		{
			o.Write(newLine);
		}
		// print string with indent and newline
		internal void iwl(String t)
		{
			wi();
			wl(t);
		}
		// increase Indent
		internal void indent()
		{
			_level++;
		}
		// decrease Indent
		internal void outdent()
		{
			_level--;
		}
		// print the actual indent characters
		internal void wi()
		{
			// One inchar (a tab) is written per level, independent of Indentation.
			for (int i=0;i<_level;i++)
			{
				o.Write(inchar);
			}
		}

		internal String writeMargin(int level)
		{
			// Worked example: level 2 with Indentation 3 gives l = 6 and the text
			// "margin-left:6;". The number is written with no unit suffix.
			int l = level*Indentation;
			StringBuilder sb = new StringBuilder();
			// Zero or a negative Indentation returns "", so no margin is written.
			if (Indentation > 0) 
			{
				sb.Append("margin-left:");
				sb.Append(l.ToString());
				sb.Append(";");
			}

			return sb.ToString();
		}

		// converts an int to a hex string "FFFFFF" for color conversions.
		internal String tohex(int val)
		{
			int find = 15; // F
			String hex ="";
			char [] convert = {'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
			// Only six nibbles are read, so the alpha byte of an ARGB value is dropped. For
			// example, Color.Red's 0xFFFF0000 becomes "FF0000".
			for (int ii=0;ii<6;ii++)
			{
				// The mask is applied before the shift, so each digit index stays between 0 and
				// 15, even for negative ARGB values.
				hex = convert[(val & find)>>(4*ii)] + hex;
				find = find<<4;
			}
			return hex; 
		}
		// convert a color to web colors (only for being able to
		// output "transparent" any other color should your
		// heart desire can be built on this version.
		internal String toWebColor(Color c) 
		{
			// Transparent is written as its name because six hex digits cannot express alpha.
			if (c == Color.Transparent)
				return c.Name;
			return tohex(c.ToArgb());
		}
	}
}
