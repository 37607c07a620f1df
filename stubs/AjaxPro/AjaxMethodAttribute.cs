// Stand-in for AjaxPro's AjaxMethodAttribute and HttpSessionStateRequirement (AjaxPro.2.dll, not served
// by any registry here), written from the callers in this repo.
using System;

namespace AjaxPro
{
    /// <summary>
    /// Session state an [AjaxMethod] call gets.
    /// </summary>
    public enum HttpSessionStateRequirement
    {
        None,
        Read,
        ReadWrite
    }

    /// <summary>
    /// Marks a public method as callable from client script through ajaxpro/*.ashx.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute()
        {
        }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
            RequireSessionState = requireSessionState;
        }

        public HttpSessionStateRequirement RequireSessionState { get; private set; }
    }
}
