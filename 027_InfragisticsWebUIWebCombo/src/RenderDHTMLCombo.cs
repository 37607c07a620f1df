/*
 * Renders the script-driven form of the combo: a main div holding a text input and a drop image, a
 * hidden container div into which the grid is rendered, and a registered script that calls
 * igcmbo_initCombo. Render is the entry point. It calls base.Render, then aligns the grid's active
 * and selected rows with the combo's selection and sizes the grid. It then writes the hidden data
 * field and the markup, and ends with renderInitialization. renderInitialization checks the field
 * keys and passes the two array literals built by RenderComboProps and RenderClientSideEvents. All
 * steps read the shared render props rp, and IsXP picks between two sets of drop images from the
 * user agent.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.Shared;
using System.Globalization;
using Infragistics.WebUI.Shared.Util;

namespace Infragistics.WebUI.WebCombo {
	/// <summary>
	/// DHTML renderer for the drop-down combo.
	/// </summary>
	internal class RenderDHTMLCombo : ComboRendererBase {
		internal RenderDHTMLCombo(RenderProps props) : base(props) {
			// Compact rendering empties newLine and inchar, so, for example, the script tag from
			// RenderGeneralJavaScript is emitted without a trailing line break.
			if (rp.CompactRendering) {
				newLine = "";
				inchar = "";
			}

		}

        /// <summary>
        /// General JavaScript may be rendered once and shared by multiple combo renderers on the same page
        /// </summary>
        /// 
        public override string RenderGeneralJavaScript() {
            // Returns a space, newLine and one script element whose src is rp.JavaScriptFileName,
            // appended as is.
            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(newLine);
            sb.Append("<script type=\"text/javascript\" src=\"");
            sb.Append(rp.JavaScriptFileName + "\"></script>" + newLine);
            return sb.ToString();
        }

		/// <summary>
		/// Nothing per instance is emitted here; the per-combo script comes from
		/// renderInitialization instead.
		/// </summary>
		public override string RenderSpecificJavaScript() {
			return string.Empty;
		}

		/// <summary>
		/// An empty Color means "not set"; such colors are sent as an empty string slot rather than
		/// a value.
		/// </summary>
		private bool hasColor(Color c) {
			return !c.IsEmpty;
		}

		/// <summary>
		/// Builds a JavaScript array literal whose element positions are the contract with
		/// igcmbo_initCombo, so inserting or removing an element shifts every later one. Empty
		/// colors and the fixed "PH" and "" entries still occupy their slots.
		/// </summary>
		protected string RenderComboProps() {
			StringBuilder sb = new StringBuilder(300);
			sb.Append("[");
            
			sb.Append("'" + rp.combo.UniqueID + "',");
            sb.Append("'" + rp.Name + "',");
            // Both drop image slots switch together to the XP variants when IsXP is true, matching
            // the image chosen for the img tag in Render.
            sb.Append("'" + (IsXP() ? rp.DropImageXP1Resolved : rp.DropImage1Resolved) + "',");
			sb.Append("'" + (IsXP() ? rp.DropImageXP2Resolved : rp.DropImage2Resolved) + "',");
			sb.Append("\"" + rp.ExpandEffects.Duration.ToString() + "\",");
			sb.Append("\"" + rp.ExpandEffects.Opacity.ToString() + "\",");
			sb.Append("\"" + (rp.ExpandEffects.Type).ToString() + "\",");

            // The shadow color is always emitted with a '#' prefix, whereas the four colors below
            // are skipped when empty and written through tohex without '#'.
            sb.Append("\"#" + tohex(rp.ExpandEffects.ShadowColor.ToArgb()) + "\",");
			sb.Append("\"" + rp.ExpandEffects.ShadowWidth + "\",");

            string one;
			if (hasColor(rp.Style.ForeColor)) {
				one = tohex(rp.Style.ForeColor.ToArgb());
				sb.Append(string.Format("\"{0}\",", one));
			} else sb.Append("\"\",");

			// BackColor goes through toWebColor while the fore and selection colors use tohex of
			// ToArgb.
			if (hasColor(rp.Style.BackColor)) {
				sb.Append(string.Format("\"{0}\",", 
					toWebColor(rp.Style.BackColor)));
			} else sb.Append("\"\",");

			if (hasColor(rp.SelForeColor)) {
				one = tohex(rp.SelForeColor.ToArgb());
				sb.Append(string.Format("\"{0}\",", one));
			} else sb.Append("\"\",");

			if (hasColor(rp.SelBackColor)) {
				one = tohex(rp.SelBackColor.ToArgb());
				sb.Append(string.Format("\"{0}\",", one));
			} else sb.Append("\"\",");

            // UrlEncodeUnicode turns spaces into '+' and encodes a literal '+' as %2b, so
            // replacing '+' restores only spaces: "Unit Price" becomes "Unit+Price" and then "Unit
            // Price".
            string encoded = HttpUtility.UrlEncodeUnicode(rp.DataTextField);
            if (null != encoded) encoded = encoded.Replace("+", " ");
			sb.Append("\"" + encoded + "\",");
			// A fixed literal slot sits between the encoded text and value field names.
			sb.Append("\"PH\",");
            encoded = HttpUtility.UrlEncodeUnicode(rp.DataValueField);
            if (null != encoded) encoded = encoded.Replace("+", " ");
			sb.Append("\"" + encoded + "\",");
			sb.Append("\"\",");
			sb.Append(rp.HideDropDowns == true ? "true," : "false,");
			sb.Append(rp.Editable ? "true," : "false,");
			sb.Append("\"" + rp.combo.CssClass + "\",");
            sb.Append("\"" + rp.combo.prompt + "\",");
			// Written as a bare number; the rest of this class treats -1 as "no selection".
			sb.Append(rp.combo.SelectedIndex);
			// Simple type-ahead on an editable combo is sent as 2. Every other case sends the
			// TypeAhead enum's integer value.
			if (rp.ComboTypeAhead == TypeAhead.Simple && rp.Editable)
				sb.Append("," + (int)2);
			else sb.Append("," + (int)rp.ComboTypeAhead);
			sb.Append(",'" + rp.combo.ClientID + "'");
			sb.Append(",\"");
			// Reads band 0 without a check. The only caller in this class, renderInitialization,
			// returns earlier when the grid has no bands.
			sb.Append(rp.grid.Bands[0].SelectWhere);
			sb.Append("\",");
			// Lowercased so the literal is a valid JavaScript true or false.
			sb.Append(rp.EnableProgressIndicator.ToString().ToLower(CultureInfo.CurrentCulture));
			sb.Append(",\"");
            // A null DataValue gives an empty string; otherwise its ToString is URL-encoded.
            sb.Append(rp.DataValue == null ? string.Empty : HttpUtility.UrlEncode(rp.DataValue.ToString()));
			sb.Append("\"");
			sb.Append(",\"");
			sb.Append(rp.combo.WebAgent.GetStyleClassString(rp.SelStyle));
			sb.Append("\"");			
            sb.Append("]");
			return sb.ToString();
		}

		/// <summary>
		/// Emits an array of [handler, flag] pairs in a fixed order. Every flag is 0 except
		/// AfterSelectChange, which gets 1 when rp.SelectedRowChangedEvent is set.
		/// </summary>
		protected string RenderClientSideEvents() {
			StringBuilder sb = new StringBuilder(128);
			sb.Append("[");	
			sb.Append("[\"" + rp.ClientSideEvents.InitializeCombo + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.EditKeyDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.EditKeyUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.BeforeDropDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.AfterDropDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.BeforeCloseUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.AfterCloseUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.BeforeSelectChange + "\",0],");
			if (rp.SelectedRowChangedEvent)
				sb.Append("[\"" + rp.ClientSideEvents.AfterSelectChange + "\",1]");
			else sb.Append("[\"" + rp.ClientSideEvents.AfterSelectChange + "\",0]");		
            sb.Append("]");
			return sb.ToString();
		}
		/// <summary>
		/// This method actually generates the code responsible for generating the DHTML UI.
		/// </summary>
		public override void Render(HtmlTextWriter output) {

			base.Render(output);

            // sync grid's active row with current selected row.
            UltraGridRow row = rp.combo.SelectedRow;
            // With no selected row, the active row is cleared and all selected rows are removed,
            // so no stale highlight from an earlier state is rendered.
            if (row != null)
            {
                rp.grid.DisplayLayout.ActiveRow = row;
                rp.grid.DisplayLayout.ActiveRow.Selected = true;
            }
            else
            {
                rp.grid.DisplayLayout.ActiveRow = null;
                rp.grid.DisplayLayout.SelectedRows.Clear();
            }      
     			// For a percentage drop-down width, the grid fills its container at 100%, and the
     			// percentage itself is applied to the container div further down.
     			if (rp.DropdownWidth.Type == UnitType.Percentage) rp.grid.Width = Unit.Percentage(100);
			else rp.grid.Width = rp.DropdownWidth;
			rp.grid.Height = rp.DropdownHeight;

			// We need to write a hidden data field that will store the hierarchial
			// structure of the data.
			writeHiddenDataField();
			
            // At design time with the drop-down shown, an extra wrapper div copies position, left
            // and top from the combo's CSS style. It is closed at the end of Render, and the main
            // div then skips the CSS keys.
            if (rp.combo.IsDesign) {
                if (rp._showDesignTimeDropDown) {
                    w("<div style=\"");
                    if (rp.combo.Attributes.CssStyle["position"] != null)
                        w(string.Format("position:{0};", rp.combo.Attributes.CssStyle["position"]));
                    if (rp.combo.Attributes.CssStyle["left"] != null)
                        w(string.Format("left:{0};", rp.combo.Attributes.CssStyle["left"]));
                    if (rp.combo.Attributes.CssStyle["top"] != null)
                        w(string.Format("top:{0};", rp.combo.Attributes.CssStyle["top"]));
                    w("\">");
                }
            }

                // Every handler receives rp.Name, which the client code uses to find this combo.
                w("<div id='" + rp.Name + "_Main'");
            if (!rp.combo.Enabled) {
                w(" disabled=\"disabled\" ");
            }
			w(" onmousedown=\"javascript:igcmbo_onmousedown(event,'" + rp.Name + "');\"");
			w(" onmouseup=\"javascript:igcmbo_onmouseup(event,'" + rp.Name + "');\"");
			w(" ondblclick=\"javascript:igcmbo_ondblclick(event,'" + rp.Name + "');\"");
			w(" onmouseout=\"javascript:igcmbo_onmouseout(event,'" + rp.Name + "');\"");
			w(" onfocus=\"javascript:igcmbo_onfocus(event,'" + rp.Name + "');\"");
			// Resize handling is only wired up for percentage widths, since only those change with
			// the page.
			if (!rp.style.Width.IsEmpty
				&& rp.style.Width.Type == UnitType.Percentage)
				w(" onresize=\"javascript:igcmbo_onresize(event,'" + rp.Name + "');\"");
            w(" style=\"");
            if(rp.combo.IsDesign)
            {
                w(writeStyles(rp.Style, ""));
            }
            string valueList = null;
            valueList = rp.combo.Attributes["ValueList"];
            // A ValueList attribute of "1" hides the main div, except when the site is in design
            // mode.
            if ( valueList == "1" && ( rp.combo.Site == null || !rp.combo.Site.DesignMode  ))
            {
                w( "display:none;visibility:hidden;");
            }
            if ( rp.combo.Attributes.CssStyle != null && (!rp.combo.IsDesign || !rp._showDesignTimeDropDown))
            {
                foreach ( string s in rp.combo.Attributes.CssStyle.Keys)
                {
                    w(s + ":" + rp.combo.Attributes.CssStyle[s] + ";");
                }
            }
            // At design time an unset height falls back to 22px, so the control stays visible.
            if (rp.combo.IsDesign && rp.combo.Height.IsEmpty)
                w("height:22px;");
            w( "\"");




			if (rp.combo.WebAgent.EnableAppStylingResolved || !rp.Style.IsEmpty())
			{
				w(" class=\"");
				w(rp.combo.WebAgent.GetStyleClassString(rp.Style));
				w("\"");
			}
			w(">\r\n");

			string val = "";

			// DisplayValue wins. Otherwise the selected cell's text is used when SelectedIndex is
			// not -1; otherwise the value is empty.
			if (rp.DisplayValue != null) val = rp.DisplayValue;
			else if (rp.SelectedIndex != -1) {
				UltraGridCell cell = rp.combo.SelectedCell;
				if (cell != null) val = cell.GetText();
			}


			// Pixel widths lose 26 for the image beside the input: 200px gives 174px. Other
			// non-percentage units keep 100 and are written as "width:100pt;".
			double edWidth = 100;
			if (rp.combo.Width.Type == UnitType.Pixel)
				edWidth = rp.combo.Width.Value - 26;

			double edHeight = 22;
			// A pixel height loses both borders when a border is drawn: 30px with a 2px border
			// gives 26px.
			if (rp.combo.Height.Type == UnitType.Pixel) {
				edHeight = rp.combo.Height.Value;
                if (rp.combo.BorderStyle != System.Web.UI.WebControls.BorderStyle.None && !rp.combo.BorderWidth.IsEmpty)
                    edHeight -= rp.combo.BorderWidth.Value * 2;
            }

			string inEdStyle = "";

			if (!rp.combo.Width.IsEmpty &&
				rp.combo.Width.Type != UnitType.Percentage)
				inEdStyle += string.Format("width:{0}{1};", edWidth,
					rp.combo.Width.Type == UnitType.Pixel ? "px" : "pt");
			if (!rp.combo.Height.IsEmpty &&
				rp.combo.Height.Type != UnitType.Percentage)
				inEdStyle += string.Format("height:{0}{1};", edHeight,
					rp.combo.Height.Type == UnitType.Pixel ? "px" : "pt");

			// A read-only input still gets the keyup handler for Extended or Suggest type-ahead;
			// an editable one always gets it.
			w("<input type=text id='" + rp.Name + "_input'");
			
			if (!rp.Editable) {
				w(" readonly ");
				if (rp.ComboTypeAhead == TypeAhead.Extended
					|| rp.ComboTypeAhead == TypeAhead.Suggest)			
					w(" onkeyup=\"igcmbo_editkeyup(event, '" + 
						rp.Name + "');\"");
			}
			else {
				w(" onkeyup=\"igcmbo_editkeyup(event, '" + 
					rp.Name + "');\"");
			}
			w(" onkeypress=\"javascript:igcmbo_keypress(event, '" +
				rp.Name + "');\"");
			w(" onkeydown=\"javascript:igcmbo_editkeydown(event, '" +
				rp.Name + "');\"");

			w(" onfocus=\"javascript:igcmbo_oneditfocus(event, '" +
				rp.Name + "');\"");
			w(" onblur=\"javascript:igcmbo_onblur(event, '" +
				rp.Name + "');\"");
			// The shown text is HTML-encoded because it sits inside a double-quoted attribute.
			w(" value=\"" + HttpUtility.HtmlEncode(val) + "\"");
			w(" tabindex='" + rp.combo.TabIndex.ToString() + "'");
			if (rp.combo.ToolTip != null && rp.combo.ToolTip.Length > 0) {	
				w(" title='" + rp.combo.ToolTip + "'");
			}
			if (!rp.combo.Enabled) w(" disabled=\"disabled\" ");
			w(" style=\"");
			Unit height = rp.Style.Height;
			Unit width = rp.Style.Width;
			rp.Style.Height = rp.Style.Width = Unit.Empty;
			w("float:left;");
			w(inEdStyle);
			// With no pixel or point height, the input stretches to 100% of the main div.
			if (rp.combo.Height.IsEmpty
				|| rp.combo.Height.Type == UnitType.Percentage)
				w("height:100%;");
			rp.Style.Height = height;
			rp.Style.Width = width;
			w("padding-left:3px;border-style:none;border-width:0px;\"");
			if (rp.combo.WebAgent.EnableAppStylingResolved || !rp.Style.IsEmpty())
			{
				w(" class=\"");
				w(rp.combo.WebAgent.GetStyleClassString(rp.Style));
				w("\"");
			}

            w(">\r\n");

            string alt = "";
            // Alternate text for the drop image is only added when the drop-down layout is
            // Section508Compliant.
            if (rp.combo.DropDownLayout.Section508Compliant)
            {
                alt = string.Format("alt='{0}' ", SR.GetString("LD_DropDownButton_DefaultAlternateText"));
            }
			// The image floats right at 16px wide, while the input floats left beside it.
			w("<img id='" + rp.Name + "_img' vspace='0' hspace='0' "+alt );
            // Add rules for the width and height.
            //
			w("src='" + (IsXP() ? rp.DropImageXP1Resolved : rp.DropImage1Resolved) +
              "' style=\"float:right;width:16px;height:100%;margin:0;padding:0;\">");
			w("</div>\r\n");

            // The container that holds the grid is written at run time, or at design time only
            // when the drop-down is shown. Its z-index places it above the page content.
            if (!rp.combo.IsDesign || rp._showDesignTimeDropDown)
            {
                w(string.Format("<div id='{0}_container' onkeydown=\"igcmbo_dropdownkeydown(event, '{1}')\" style=\"z-index:10000;", rp.Name, rp.Name));
                if (!rp.combo.IsDesign)
                {
                    w("position:absolute;");
                    if (rp.DropdownWidth.Type == UnitType.Percentage)
                        w(string.Format("width:{0};", rp.DropdownWidth));
                    if (rp.DropdownHeight.Type == UnitType.Percentage)
                        w(string.Format("height:{0};", rp.DropdownHeight));
                }
                // The drop-down starts hidden unless the design-time drop-down is being displayed.
                if (!rp._showDesignTimeDropDown)
                    w("display:none;visibility:hidden;");
                // Set true only when the lowercased user agent contains "firefox". Failures while
                // reading the request are swallowed and leave it false.
                bool isAtLeastMozilla15 = false;
                try
                {
                    if (!rp.combo.IsDesign)
                        if (rp.combo.Page != null && rp.combo.Page.Request != null)
                        {
                            string userAgent = rp.combo.Page.Request.UserAgent;
                            if (userAgent != null)
                            {

                                isAtLeastMozilla15 = userAgent.ToLower(CultureInfo.InvariantCulture).IndexOf("firefox") != -1;
                            }
                        }

                }
                catch (NullReferenceException) { }
                catch (HttpException) { }
                // overflow:auto is added except for that Firefox case and when Client.IsIE7 is
                // true.
                bool overflowSet = !isAtLeastMozilla15 && !(rp.combo.Client.IsIE7 );
                if (overflowSet)
                {
                    w("overflow:auto;");
                }
                w("\">\r\n");
                try
                {
                    rp.grid.RenderControl(o);
                }
                finally
                {
                }
                w("</div>\r\n");

                // The initialization script is only emitted on this path, after the grid markup it
                // refers to.
                renderInitialization();

            }
            if(rp.combo.IsDesign && rp._showDesignTimeDropDown)
                w("</div>");
        }
        /// <summary>
        /// Rendering JavaScript Initialization code for the Combo box
        /// </summary>
        protected void renderInitialization() {
            // nothing will be rendered at design time.
            //
            if (rp.combo.IsDesign) return;

			// With no bands or no columns there is nothing to initialize, so no script is written.
			if (rp.grid.Bands.Count == 0 || rp.grid.Bands[0].Columns.Count == 0)
                    return;
            
            // A non-empty DataValueField or DataTextField that names no grid column throws
            // ArgumentOutOfRangeException. Null or empty names skip the check.
            if (null != rp.combo.DataValueField && rp.combo.DataValueField.Length > 0 )
            {
                if (null == rp.grid.Columns.FromKey (rp.combo.DataValueField) )
                {
                    throw new System.ArgumentOutOfRangeException(string.Format(SR.GetString("LE_DataValueDataTextField_NotFound"), "DataValueField", rp.combo.DataValueField ));
                }
            }
            if (null != rp.combo.DataTextField && rp.combo.DataTextField.Length > 0 )
            {
                if (null == rp.grid.Columns.FromKey (rp.combo.DataTextField) )
                {
                    throw new System.ArgumentOutOfRangeException(string.Format(SR.GetString("LE_DataValueDataTextField_NotFound"), "DataTextField", rp.combo.DataTextField ));             
                }
            }

            StringBuilder script = new StringBuilder();

            // The grid's post-render script is placed first, so it runs before igcmbo_initCombo in
            // the same block.
            StringBuilder postScript = rp.grid.RenderedPostJavaScript;
            if (postScript != null)
                script.Append (postScript.ToString()).Append ("\r\n");

			// For a combo named cbo1 this produces "var
			// ocbo1=igcmbo_initCombo('cbo1',[...],[...]);".
			script.Append("var o").Append(rp.Name).Append("=igcmbo_initCombo('")
				.Append(rp.Name).Append("'");
			script.Append(",").Append(RenderComboProps()).Append(",").Append(RenderClientSideEvents());
			script.Append(");");

			
			// The invariant culture keeps the key "_<UniqueID>_start" the same under any culture,
			// one key per combo.
			string key = string.Format(
				CultureInfo.InvariantCulture, 
				"_{0}_start",
				new object[] {rp.combo.UniqueID}
				);

			string scriptColleciton = ClientScript.RegisterScriptBlock(rp.combo,
                typeof(WebCombo), key, script, true, 0);
            
			// Only a returned string longer than one character is written out with iwl.
			if (scriptColleciton.Length > 1 )
                iwl(scriptColleciton);
			
		}

		/// <summary>
		/// Always true at design time. Otherwise it reads the digits and dots after "Windows NT":
		/// "5.1" and "10.0" give true, "5.0" gives false, and no match gives false. A null user
		/// agent ends in the caught NullReferenceException and returns false.
		/// </summary>
		private bool IsXP() {
			if (rp.combo.IsDesign) return true;
			try {
				string userAgent = rp.combo.Page.Request.UserAgent;
				int idx = userAgent.IndexOf("Windows NT");
				if (idx < 0) return false;
				idx += 10;
				while (idx < userAgent.Length && userAgent[idx] == ' ') 
					idx++;
				StringBuilder sb = new StringBuilder();
					
				while (idx < userAgent.Length && 
					(userAgent[idx] == '.' ||
					(userAgent[idx] >= '0' && userAgent[idx] <= '9')))
					sb.Append(userAgent[idx++]);
				if (sb.Length > 0) {
					string ver = sb.ToString();
                    string [] parts = ver.Split('.');
				    if ((int.Parse(parts[0]) == 5 && parts.Length > 1 
						&& int.Parse(parts[1]) >= 1) || 
						int.Parse(parts[0]) > 5)
						return true;
				}
			}
			catch (NullReferenceException) { /* getting UserAgent failed */ }
			catch (HttpException) { /* getting UserAgent failed */ }
			return false;
		}
	}
}
