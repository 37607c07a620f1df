/*
 * Produces the designer-surface view of a DropDownEditor. Initialize keeps a typed reference, and
 * GetDesignTimeHtml binds the editor and renders its HTML into a string. An error is shown as a
 * span holding the exception's message, source and stack trace.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    public class DropDownEditListDesigner : ControlDesigner
    {
        private DropDownEditor m_instance;

        public override void Initialize(IComponent component)
        {
            m_instance = (DropDownEditor)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return "<span style=\"font-family:ms sans serif;font-size:8pt;\">" + e.Message + "<hr>" + e.Source + "<hr>" + e.StackTrace + " </span>";
        }

        public override string GetDesignTimeHtml()
        {
            // DataBind runs before rendering so that bound values appear in the design view.
            m_instance.DataBind();
            using (var sw = new StringWriter())
            {
                using (var tw = new HtmlTextWriter(sw))
                {
                    tw.InnerWriter = sw;
                    m_instance.RenderControl(tw);
                }
                return sw.ToString();
            }
        }
    }
}
