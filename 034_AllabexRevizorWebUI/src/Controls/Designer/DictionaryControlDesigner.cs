/*
 * Gives the designer's preview by rendering the DictionaryControl into a string. Initialize must
 * run first, since it stores the component that GetDesignTimeHtml renders.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;

namespace Allabex.Revizor.Web.UI.Controls.Designer
{
    /// <summary>
    /// Design-surface preview for DictionaryControl, the way the other designers here do it.
    /// </summary>
    public class DictionaryControlDesigner : ControlDesigner
    {
        private DictionaryControl m_instance;

        public override void Initialize(IComponent component)
        {
            // The cast throws when the designer is attached to anything other than a
            // DictionaryControl.
            m_instance = (DictionaryControl)component;
            base.Initialize(component);
        }

        public override string GetDesignTimeHtml()
        {
            using (var sw = new StringWriter())
            {
                using (var htw = new HtmlTextWriter(sw))
                    m_instance.RenderControl(htw);
                return sw.ToString();
            }
        }
    }
}
