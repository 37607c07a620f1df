/*
 * Builds the design-time preview HTML for a WebDatePeriod by binding the control and rendering it
 * into a string. If rendering fails, the exception's message, source and stack trace are shown
 * instead of the preview.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Web.UI;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    public class WebDatePeriodDesigner : ControlDesigner
    {
        private WebDatePeriod m_instance;

        public override void Initialize(IComponent component)
        {
            // Throws InvalidCastException for any component that is not a WebDatePeriod.
            m_instance = (WebDatePeriod)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return string.Format("<span style=\"font-family:ms sans serif;font-size:8pt;\">{0}<hr>{1}<hr>{2} </span>", e.Message, e.Source, e.StackTrace);
        }

        public override string GetDesignTimeHtml()
        {
            // Data binding comes before rendering, so the preview shows the control after binding.
            m_instance.DataBind();

            using (StringWriter sw = new StringWriter ())
            {
                using (HtmlTextWriter tw = new HtmlTextWriter(sw))
                {
                    tw.InnerWriter = sw;
                    // The writer wraps the StringWriter, so the rendered markup ends up in sw.
                    m_instance.RenderControl(tw);
                }
                return sw.ToString();
            }
        }
    }
}
