using System.Web;
using System.Web.UI;
using System.Text;

using Infragistics.WebUI.UltraWebGrid;


namespace Infragistics.WebUI.WebCombo {
	/// <summary>
	/// Pre IE 4 renderer
	/// </summary>
	internal class RenderDownLevelCombo : ComboRendererBase {
		public RenderDownLevelCombo(RenderProps rp) : base(rp) {}
		
		/// <summary>
		/// General JavaScript may be rendered once and shared by multiple combo renderers on the same page
		/// </summary>
		public override string RenderGeneralJavaScript() {
			StringBuilder sb = new StringBuilder();
			
			return sb.ToString();
		}
		public override string RenderSpecificJavaScript() {
			string s = "";
			return s;
		}
		/// <summary>
		/// This method actually generates the markup for the down-level UI.
		/// </summary>
		public override void Render(HtmlTextWriter output) {

			base.Render(output);

			int i = 0;

			// The select takes rp.Name as both name and id, so the posted value comes back under
			// that key.
			w("<select name='" + rp.Name + "' id='" + rp.Name + "'");

			if (!rp.combo.Enabled) {
				w("disabled=\"disabled\" ");
			}
            // ADD CUSTOM ATTRIBUTES

            if (rp.combo.Attributes != null)
            {
                // Custom attributes are copied as written, without encoding.
                foreach (string k in rp.combo.Attributes.Keys)
                {
                    w( k + "=\"" + rp.combo.Attributes[k] + "\"");
                }
            }
			w(">\r\n");
			
			// Now for each row create an option
			i=0;
			foreach(UltraGridRow row in rp.grid.Rows) {
				w("<option "); 
				
				// Find out if this should be the selected one
				UltraGridCell cell = null;
				// i counts rows in grid order, so SelectedIndex marks the row at that position; -1
				// marks none.
				if (rp.combo.SelectedIndex == i) w(" selected=\"selected\" ");
				// Write the value
				if (rp.combo.DataValueField != null) {
					cell = row.Cells.FromKey(rp.combo.DataValueField);
				} 
				// When DataValueField is null or no cell has that key, the option has no value
				// attribute.
				if (cell != null) w(" value=\"" + HttpUtility.HtmlAttributeEncode(cell.Text) + "\"");
				w(">");
				// When DataTextField is null, cell still holds the value cell, so the option text
				// repeats the value.
				if (rp.combo.DataTextField != null) cell = 
						row.Cells.FromKey(rp.combo.DataTextField);
				if (cell != null) w(HttpUtility.HtmlEncode(cell.Text));
				w("</option>\r\n");
				i++;
			}
			w("</select>\r\n");
		}
	}
}
