/*
 * Builds the design-time preview HTML for a SumValControl by binding the control and rendering it
 * into a string. If rendering fails, the exception's message, source and stack trace are shown
 * instead of the preview.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    public class SumValControlDesigner : ControlDesigner
    {
        private SumValControl m_instance;

        public override void Initialize(IComponent component)
        {
            // Throws InvalidCastException for any component that is not a SumValControl.
            m_instance = (SumValControl)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return string.Format("<span style=\"font-family:ms sans serif;font-size:8pt;\">{0}<hr>{1}<hr>{2} </span>", e.Message, e.Source, e.StackTrace);
        }

        public override string GetDesignTimeHtml()
        {
            // In design mode SumValControl.DataBind skips copying values and only builds the child
            // table through OnDataBinding.
            m_instance.DataBind();

            using (StringWriter sw = new StringWriter ())
            {
                using (HtmlTextWriter tw = new HtmlTextWriter(sw))
                {
                    tw.InnerWriter = sw;
                    m_instance.RenderControl(tw);
                }
                // Returns the markup collected by the StringWriter during RenderControl.
                return sw.ToString();
            }
        }
    }
}
