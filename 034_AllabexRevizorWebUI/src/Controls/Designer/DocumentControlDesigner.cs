/*
 * Produces the design-time preview of a DocumentControl by data-binding the real instance and
 * capturing its rendered HTML in a string. When rendering fails, the preview shows the exception's
 * message, source and stack trace, separated by horizontal rules.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.ComponentModel;
namespace Allabex.Revizor.Web.UI.Controls.Designer
{
  public class DocumentControlDesigner : ControlDesigner
  {
    private DocumentControl m_instance;
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      // The cast throws for any component that is not a DocumentControl, and GetDesignTimeHtml
      // depends on this field being set.
      m_instance = (DocumentControl)component;
      base.Initialize(component);
    }

    protected override string GetErrorDesignTimeHtml(Exception e)
    {
      return string.Format(@"<span style=""font-family:ms sans serif;font-size:8pt;"" >{0}<hr>{1}<hr>{2} </span>", e.Message, e.Source, e.StackTrace);
    }

    public override string GetDesignTimeHtml()
    {
      m_instance.DataBind();
      using (StringWriter sw = new StringWriter())
      {
        using (HtmlTextWriter tw = new HtmlTextWriter(sw))
        {

          this.m_instance.RenderControl(tw);
        }

        return sw.ToString();
      }

    }
  }
}
