/*
 * Builds the design-time preview HTML for a NavigatorFooterToolBar. Initialize keeps the component
 * being designed, and GetDesignTimeHtml renders that control into a string. If the toolbar has no
 * items, GetDesignTimeHtml first fills it with sample items (navigation buttons, a page-number box
 * and page labels), renders it, then removes those items again. GetErrorDesignTimeHtml replaces
 * the preview with the exception's message, source and stack trace.
 */
using System;
using System.ComponentModel;
using System.Web.UI.Design;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    public class NavigatorFooterToolBarDesigner : ControlDesigner
    {
        /// <summary>
        /// Set only in Initialize, so GetDesignTimeHtml depends on the designer having called
        /// Initialize first.
        /// </summary>
        private NavigatorFooterToolBar m_instance;

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="component"></param>
        public override void Initialize(IComponent component)
        {
            // The cast throws InvalidCastException if this designer is attached to any component
            // that is not a NavigatorFooterToolBar.
            m_instance = (NavigatorFooterToolBar)component;

            base.Initialize(component);
        }

        /// <summary>
        /// Вывод ошибок
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            // Small verdana text with the message, then the source and the stack trace, each part
            // separated by an hr rule.
            string errorOutput = "<span style=\"font-family:verdana;font-size:8pt;\">" + e.Message;
            errorOutput += "<hr>" + e.Source + "<hr>" + e.StackTrace + "</span>";
            return errorOutput;
        }

        public override string GetDesignTimeHtml()
        {
            // Remembers whether the toolbar started empty, so the sample items added below can be
            // removed after rendering.
            int state = m_instance.Items.Count;

            // Sample items are added only to an empty toolbar, so a toolbar that already has items
            // is previewed with its own items.
            if (state == 0)
            {
                m_instance.Items.Clear();
                // The button click scripts are built from the control's UltraGrid value, and
                // PagePrev also takes the control ID; the strings are only rendered in the
                // preview.
                m_instance.Items.Add(new NavigatorFooterToolBarItem("BtnFirst",
                    "На первую", m_instance.GetImageBegin, "",
                    string.Format("PageFirst({0});", m_instance.UltraGrid), ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("BtnPrev",
                    "Предыдущая", m_instance.GetImagePrev, string.Empty,
                    string.Format("PagePrev('{0}',{1});", m_instance.ID, m_instance.UltraGrid)
                    ,""));
                // The page-number entry is a Box element whose key handler returns the result of
                // PageNumber_onKeypress.
                m_instance.Items.Add(new NavigatorFooterToolBarItem("PageNumber",
                    "Номер страницы", "", Element.Box, "",
                    string.Format("return PageNumber_onKeypress({0});", m_instance.UltraGrid),""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("BtnNext", "Следующая",
                    m_instance.GetImageNext, "", string.Format("PageNext({0});", m_instance.UltraGrid), 
                    ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("BtnLast",
                    "На Последнюю", m_instance.GetImageEnd, "",
                    string.Format("PageLast({0});", m_instance.UltraGrid),"" ));

                // These labels read "Страница [lbCurrentPage] из [lbTotalPages]" in the preview,
                // with the placeholder names shown as literal text.
                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbPage",
                    "LbPage", "Страница", Element.Label, "", "", ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbBracketLeft",
                    "LbBracketLeft", "[", Element.Label, "", "", ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("lbCurrentPage",
                    "lbCurrentPage", "lbCurrentPage", Element.Label, "", "", ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbBracketRigth",
                    "LbBracketRigth", "]", Element.Label, "", "", ""));

                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbFrom", "LbFrom", "из",
                    Element.Label, "", "", ""));

                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbBracketLeft1",
                    "LbBracketLeft1", "[", Element.Label, "", "", ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("lbTotalPages",
                    "lbTotalPages", "lbTotalPages", Element.Label, "", "", ""));
                m_instance.Items.Add(new NavigatorFooterToolBarItem("LbBracketRigth1",
                    "LbBracketRigth1", "]", Element.Label, "", "", ""));
            }

            // Binds before rendering, so any binding expressions are resolved in the preview.
            m_instance.DataBind();

            System.IO.StringWriter sw = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter tw = new System.Web.UI.HtmlTextWriter(sw);

            // Renders into an in-memory writer so the designer receives the markup as a string.
            m_instance.RenderControl(tw);

            // Removes the sample items so they exist only while the preview is rendered and stay
            // out of the control's real item collection.
            if (state == 0)
                m_instance.Items.Clear();

            return sw.ToString();
        }
    }
}
