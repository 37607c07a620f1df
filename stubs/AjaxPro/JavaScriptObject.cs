// Stand-in for AjaxPro's JavaScriptObject (AjaxPro.2.dll, not served by any registry here), written
// from the callers in this repo: an [AjaxMethod] parameter that takes the JSON value as sent.
namespace AjaxPro
{
    /// <summary>
    /// A JSON value sent by the client, kept as parsed (see JavaScriptDeserializer).
    /// </summary>
    public class JavaScriptObject
    {
        public JavaScriptObject(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
