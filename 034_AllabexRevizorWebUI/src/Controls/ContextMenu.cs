/*
 * Renders a hidden, fixed-position block of links and makes each bound WebControl show it at the
 * mouse on a right click. OnPreRender writes the showing script into each bound control's
 * oncontextmenu attribute, so controls must be in BoundControls before that stage. Render then
 * writes the block with one link per item; the block hides itself when the mouse leaves it.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// A menu shown by a right click on its bound controls: a hidden block (id ClientID + "_Root")
    /// holding one link per item; an item's script runs when it is clicked.
    /// </summary>
    public class ContextMenu : WebControl
    {
        private readonly List<ContextMenuItem> m_items = new List<ContextMenuItem>();
        private readonly List<Control> m_boundControls = new List<Control>();

        public List<ContextMenuItem> ContextMenuItems
        {
            get { return m_items; }
        }

        public List<Control> BoundControls
        {
            get { return m_boundControls; }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            // The script places the block at the click's client coordinates, which match position
            // fixed, and returns false so the browser's own menu does not appear.
            string show = string.Format("var m=document.getElementById('{0}_Root');m.style.left=event.clientX+'px';m.style.top=event.clientY+'px';m.style.display='block';return false;", ClientID);
            foreach (var control in m_boundControls)
            {
                var webControl = control as WebControl;
                // Bound controls that are not WebControls have no Attributes to set and are
                // skipped without notice.
                if (webControl != null)
                    webControl.Attributes["oncontextmenu"] = show;
            }
        }

        /// <summary>
        /// Render is overridden whole, so the control's own tag, CssClass and styles are not
        /// written; only the block with the _Root id is.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_Root");
            writer.AddStyleAttribute("display", "none");
            writer.AddStyleAttribute("position", "fixed");
            writer.AddStyleAttribute("z-index", "1000");
            writer.AddStyleAttribute("background", "#fff");
            writer.AddStyleAttribute("border", "1px solid #888");
            writer.AddAttribute("onmouseleave", "this.style.display='none'");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            foreach (var item in m_items)
            {
                // Whether following the # link moves the page depends on the item's script
                // returning false, as the items built by FilesDropDownButtonControl do.
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, item.ClientScript);
                writer.AddStyleAttribute("display", "block");
                writer.AddStyleAttribute("padding", "2px 6px");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                // Item text is HTML-encoded, so markup in it shows as text.
                writer.WriteEncodedText(item.Text);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }

    /// <summary>
    /// An item of a ContextMenu: its text and the client script it runs.
    /// </summary>
    public class ContextMenuItem
    {
        /// <summary>
        /// Both values are fixed after construction; ClientScript becomes the link's onclick as it
        /// stands.
        /// </summary>
        public ContextMenuItem(string text, string clientScript)
        {
            Text = text;
            ClientScript = clientScript;
        }

        public string Text { get; private set; }

        public string ClientScript { get; private set; }
    }
}
