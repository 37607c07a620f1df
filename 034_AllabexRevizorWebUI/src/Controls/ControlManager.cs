using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// The application's controls that rendered on the page being processed (DictionaryControl,
    /// DocTypesControl), kept for the current request.
    /// </summary>
    public static class ControlManager
    {
        private const string ItemsKey = "Allabex.Revizor.Web.UI.Controls.ControlManager";

        public static void Register(Control control)
        {
            var context = HttpContext.Current;
            if (context == null)
                return;
            var controls = context.Items[ItemsKey] as List<Control>;
            if (controls == null)
                context.Items[ItemsKey] = controls = new List<Control>();
            if (!controls.Contains(control))
                controls.Add(control);
        }

        /// <summary>
        /// The controls registered during this request.
        /// </summary>
        public static IList<Control> Controls
        {
            get
            {
                var context = HttpContext.Current;
                return context == null ? new List<Control>() : (context.Items[ItemsKey] as List<Control> ?? new List<Control>());
            }
        }
    }
}
