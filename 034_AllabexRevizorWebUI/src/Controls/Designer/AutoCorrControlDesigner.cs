/*
 * Design-surface HTML for AutoCorrControl: it binds and renders the real instance, and shows an
 * exception's message, source and stack trace when rendering fails.
 */
namespace Allabex.Revizor.Web.UI.Controls.Designer {
    using System;
    using System.Web.UI.Design;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.IO;
    using System.Web.UI;

    public class AutoCorrControlDesigner : ControlDesigner {

        private AutoCorrControl _instance;

        public override void Initialize(IComponent component) {
            this._instance = (AutoCorrControl)component;
            base.Initialize(component);
        }

        protected override string GetErrorDesignTimeHtml(Exception e) {
            return String.Format("<span style=\"font-family:ms sans serif;font-size:8pt;\">{0}<hr>{1}<hr>{2} </span>", e.Message, e.Source, e.StackTrace);
        }



        public override string GetDesignTimeHtml() {

            // In design mode DataBind skips the row logic but still builds the children, so the
            // render below is not empty.
            this._instance.DataBind();

            using (StringWriter sw = new StringWriter()) {
                using (HtmlTextWriter hw = new HtmlTextWriter(sw)) {
                    hw.InnerWriter = sw;
                    this._instance.RenderControl(hw);
                }

                return sw.ToString();
            }
        }


    }
}
