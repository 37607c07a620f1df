/*
 * Gives the design surface a preview of DocTypesControl by rendering the control instance itself
 * to HTML. Initialize must run first, because it stores the cast component that GetDesignTimeHtml
 * later data-binds and renders. Errors that the designer reports through GetErrorDesignTimeHtml
 * appear as the message, source and stack trace, separated by rules.
 */
namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using Allabex.Revizor.Web.UI;

    public class DocTypesControlDesigner : ControlDesigner
    {
        DocTypesControl _instance;

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            _instance = (DocTypesControl)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return String.Format(@"<span style=""font-family:ms sans serif;font-size:8pt;"">{0}<hr>{1}<hr>{2} </span>", e.Message, e.Source, e.StackTrace);
        }

        public override string GetDesignTimeHtml()
        {
            // DataBind runs before rendering, so bound properties already hold their values in the
            // preview.
            _instance.DataBind();
            using (StringWriter sw = new StringWriter())
            {
                using (HtmlTextWriter tw = new HtmlTextWriter(sw))
                {
                    tw.InnerWriter = sw;
                    _instance.RenderControl(tw);
                }
                return sw.ToString();
            }
        }

    }
}
