// Stand-in for AjaxPro's AjaxHandlerFactory (AjaxPro.2.dll, not served by any registry here), written
// from the callers in this repo. web.config maps ajaxpro/*.ashx to it:
//   GET  ajaxpro/core.ashx                     the core client script (core.js);
//   GET  ajaxpro/<Namespace.Type>,<Assembly>.ashx   the proxy script of the type's [AjaxMethod] members;
//   POST ajaxpro/<Namespace.Type>,<Assembly>.ashx   calls the method named in the X-AjaxPro-Method header
//        with the JSON object of its arguments (by parameter name) and answers {"value":...} or
//        {"error":{"Message":...,"Type":...}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;

namespace AjaxPro
{
    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        internal const string MethodHeader = "X-AjaxPro-Method";

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            var name = Path.GetFileNameWithoutExtension(context.Request.FilePath);
            if (requestType == "GET" && name == "core")
                return new ScriptHandler(null);

            var type = FindType(name);
            if (type == null)
                throw new HttpException(404, "Ajax type not found: " + name);
            if (requestType == "GET")
                return new ScriptHandler(type);

            var method = FindMethod(type, context.Request.Headers[MethodHeader]);
            if (method == null)
                throw new HttpException(404, "Ajax method not found: " + context.Request.Headers[MethodHeader]);
            // ReadWrite takes the session's exclusive lock; Read and None read it without the lock.
            // None still gets the session: the callers' None methods use it (ToolbarSettings.
            // ChangeItemVisibility, EditSPerson.GetHistInfo).
            var attribute = (AjaxMethodAttribute)method.GetCustomAttributes(typeof(AjaxMethodAttribute), true)[0];
            if (attribute.RequireSessionState == HttpSessionStateRequirement.ReadWrite)
                return new SessionMethodHandler(type, method);
            // Here methods marked HttpSessionStateRequirement.None get read-only session access.
            // AjaxPro itself gives such methods a handler without session state.
            return new ReadOnlySessionMethodHandler(type, method);
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        static Type FindType(string name)
        {
            var type = Type.GetType(name, false);
            if (type != null)
                return type;
            var comma = name.IndexOf(',');
            if (comma < 0)
                return null;
            var assemblyName = name.Substring(comma + 1);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetName().Name == assemblyName)
                    return assembly.GetType(name.Substring(0, comma), false);
            return null;
        }

        internal static IEnumerable<MethodInfo> GetAjaxMethods(Type type)
        {
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                if (method.IsDefined(typeof(AjaxMethodAttribute), true))
                    yield return method;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            foreach (var method in GetAjaxMethods(type))
                if (method.Name == name)
                    return method;
            return null;
        }

        internal static JavaScriptSerializer NewSerializer()
        {
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        }

        /// <summary>
        /// Converts a parsed JSON value to the parameter type.
        /// </summary>
        internal static object ConvertArgument(object value, Type type)
        {
            if (type == typeof(JavaScriptObject))
                return new JavaScriptObject(value);
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(object))
                return value;
            // Arguments are converted by re-serializing the parsed value with System.Web's
            // JavaScriptSerializer and deserializing it to the parameter type, so binding follows
            // that serializer's rules. AjaxPro converts through its own registered converters,
            // which this stub never consults.
            var serializer = NewSerializer();
            return serializer.Deserialize(serializer.Serialize(value), type);
        }

        /// <summary>
        /// Serves the core client script, or the proxy script of a type.
        /// </summary>
        class ScriptHandler : IHttpHandler
        {
            readonly Type type;

            public ScriptHandler(Type type)
            {
                this.type = type;
            }

            public bool IsReusable
            {
                get { return false; }
            }

            public void ProcessRequest(HttpContext context)
            {
                context.Response.ContentType = "text/javascript";
                context.Response.ContentEncoding = Encoding.UTF8;
                if (type == null)
                {
                    using (var stream = typeof(AjaxHandlerFactory).Assembly.GetManifestResourceStream("AjaxPro.core.js"))
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                        context.Response.Write(reader.ReadToEnd());
                    return;
                }

                var serializer = NewSerializer();
                var script = new StringBuilder();
                script.AppendLine("(function () {");
                script.AppendFormat("var ns = AjaxPro.ns({0}), url = {1};", serializer.Serialize(Utility.GetClientName(type)),
                    serializer.Serialize(context.Request.FilePath)).AppendLine();
                var written = new HashSet<string>();
                foreach (var method in GetAjaxMethods(type))
                {
                    if (!written.Add(method.Name))
                        continue;
                    var names = new List<string>();
                    foreach (var parameter in method.GetParameters())
                        names.Add(parameter.Name);
                    script.AppendFormat("ns[{0}] = function () {{ return AjaxPro.invoke(url, {0}, {1}, arguments); }};",
                        serializer.Serialize(method.Name), serializer.Serialize(names)).AppendLine();
                }
                script.AppendLine("})();");
                context.Response.Write(script.ToString());
            }
        }

        /// <summary>
        /// Calls an [AjaxMethod] with the JSON arguments of the request.
        /// </summary>
        class MethodHandler : IHttpHandler
        {
            readonly Type type;
            readonly MethodInfo method;

            public MethodHandler(Type type, MethodInfo method)
            {
                this.type = type;
                this.method = method;
            }

            public bool IsReusable
            {
                get { return false; }
            }

            public void ProcessRequest(HttpContext context)
            {
                var serializer = NewSerializer();
                string answer;
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    var values = string.IsNullOrEmpty(body) ? null : serializer.DeserializeObject(body) as IDictionary<string, object>;
                    var parameters = method.GetParameters();
                    var arguments = new object[parameters.Length];
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        object value = null;
                        if (values != null)
                            values.TryGetValue(parameters[i].Name, out value);
                        arguments[i] = ConvertArgument(value, parameters[i].ParameterType);
                    }
                    var target = method.IsStatic ? null : Activator.CreateInstance(type);
                    answer = serializer.Serialize(new Dictionary<string, object> { { "value", method.Invoke(target, arguments) } });
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    answer = serializer.Serialize(new Dictionary<string, object>
                    {
                        { "error", new Dictionary<string, object> { { "Message", e.Message }, { "Type", e.GetType().FullName } } }
                    });
                }
                context.Response.ContentType = "application/json";
                context.Response.ContentEncoding = Encoding.UTF8;
                context.Response.Write(answer);
            }
        }

        class ReadOnlySessionMethodHandler : MethodHandler, IReadOnlySessionState
        {
            public ReadOnlySessionMethodHandler(Type type, MethodInfo method) : base(type, method)
            {
            }
        }

        class SessionMethodHandler : MethodHandler, IRequiresSessionState
        {
            public SessionMethodHandler(Type type, MethodInfo method) : base(type, method)
            {
            }
        }
    }
}
