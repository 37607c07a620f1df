// Stand-in for AjaxPro's JavaScriptDeserializer (AjaxPro.2.dll, not served by any registry here),
// written from the callers in this repo.
using System;

namespace AjaxPro
{
    public static class JavaScriptDeserializer
    {
        /// <summary>
        /// Converts a JSON value sent by the client to the given type.
        /// </summary>
        public static object Deserialize(JavaScriptObject o, Type type)
        {
            return AjaxHandlerFactory.ConvertArgument(o == null ? null : o.Value, type);
        }
    }
}
