/*
 * Produces the designer-surface view of a DocTypeControl. Initialize keeps a typed reference to
 * the component, and GetDesignTimeHtml binds it and renders its HTML into a string. A rendering
 * error is shown as a small span holding the exception's message, source and stack trace,
 * separated by rules.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    public class DocTypeControlDesigner : ControlDesigner
    {
        private DocTypeControl _instance;

        public override void Initialize(IComponent component)
        {
            // This cast throws if the designer is attached to any other component type.
            _instance = (DocTypeControl)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return "<span style=\"font-family:ms sans serif;font-size:8pt;\">" + e.Message + "<hr>" + e.Source + "<hr>" + e.StackTrace + " </span>";
        }

        public override string GetDesignTimeHtml()
        {
            _instance.DataBind();
            using (var sw = new StringWriter())
            {
                using (var tw = new HtmlTextWriter(sw))
                {
                    tw.InnerWriter = sw;
                    _instance.RenderControl(tw);
                }
                return sw.ToString();
            }
        }
    }
}
