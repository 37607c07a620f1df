// Stand-in for AjaxPro's Utility (AjaxPro.2.dll, not served by any registry here), written from the
// callers in this repo: RegisterTypeForAjax writes the client proxy script of a type into the page.
using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro
{
    public static class Utility
    {
        /// <summary>
        /// Registers the [AjaxMethod] members of the type with the page being processed.
        /// </summary>
        public static void RegisterTypeForAjax(Type type)
        {
            var context = HttpContext.Current;
            RegisterTypeForAjax(type, context == null ? null : context.Handler as Page);
        }

        /// <summary>
        /// Adds to the page the core client script and the proxy script of the type
        /// (ajaxpro/&lt;type&gt;,&lt;assembly&gt;.ashx), once each.
        /// </summary>
        public static void RegisterTypeForAjax(Type type, Page page)
        {
            if (page == null)
                return;
            var name = GetHandlerName(type);
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "ajaxpro:core",
                VirtualPathUtility.ToAbsolute("~/ajaxpro/core.ashx"));
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "ajaxpro:" + name,
                VirtualPathUtility.ToAbsolute("~/ajaxpro/" + HttpUtility.UrlPathEncode(name) + ".ashx"));
        }

        /// <summary>
        /// Name of the type in the handler path: "Namespace.Type,Assembly".
        /// </summary>
        internal static string GetHandlerName(Type type)
        {
            return type.FullName + "," + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Name of the type in client script: its AjaxNamespace, else its full name.
        /// </summary>
        internal static string GetClientName(Type type)
        {
            var attributes = (AjaxNamespaceAttribute[])type.GetCustomAttributes(typeof(AjaxNamespaceAttribute), true);
            return attributes.Length > 0 ? attributes[0].ClientNamespace : type.FullName;
        }
    }
}
