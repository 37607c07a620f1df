// Stand-in for AjaxPro's AjaxNamespaceAttribute (AjaxPro.2.dll, not served by any registry here),
// written from the callers in this repo.
using System;

namespace AjaxPro
{
    /// <summary>
    /// Client script name of an Ajax type (by default its full type name).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AjaxNamespaceAttribute : Attribute
    {
        public AjaxNamespaceAttribute(string clientNamespace)
        {
            ClientNamespace = clientNamespace;
        }

        public string ClientNamespace { get; private set; }
    }
}
