using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.IO;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    /// <summary>
    /// Design-surface preview for ImageDropDown. It renders the actual control into HTML.
    /// </summary>
    public class ImageDropDownDesigner : ControlDesigner
    {
        #region Variables
        private ImageDropDown m_instance;
        #endregion

        #region Overrides
        public override void Initialize(IComponent component)
        { 
            this.m_instance = (ImageDropDown)component;
            base.Initialize(component);
        }

        /// <summary>
        /// Shows the exception message, source and stack trace inside the design surface, so
        /// rendering errors can be seen there.
        /// </summary>
        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return string.Format("<span style=\"font-size:8pt;\">{0}<hr>{1}<hr>{2} </span>", e.Message,e.Source,e.StackTrace);
        }

        /// <summary>
        /// Returns a HTML representing a brief summary of the current state of your control.
        /// </summary>
        /// <returns>An HTML string representing the appearance of your control at design time.</returns>
        public override string GetDesignTimeHtml()
        {
            // DataBind comes first so the control has built its children before it renders.
            this.m_instance.DataBind();
            string sHTML = null;
            
            using (StringWriter sw = new StringWriter())
            {
                using (HtmlTextWriter htw = new HtmlTextWriter(sw))
                {
                    htw.InnerWriter = sw;
                    m_instance.RenderControl(htw);               
                }
                // Read the text only after the HtmlTextWriter is disposed, so anything still
                // buffered has been written to sw.
                sHTML = sw.ToString();
            }
            return sHTML;

        }
        #endregion
    }
}
