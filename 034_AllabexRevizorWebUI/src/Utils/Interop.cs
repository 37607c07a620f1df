using System.Web;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Values a calling control leaves in session for the dialogs it opens, by the control's id and a
    /// key (session key "&lt;control&gt;_&lt;key&gt;").
    /// </summary>
    public static class Interop
    {
        public static object GetValue(string control, string key)
        {
            var context = HttpContext.Current;
            return context == null || context.Session == null ? null : context.Session[string.Format("{0}_{1}", control, key)];
        }
    }
}
