using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using Allabex.Revizor.Web.UI.Utils;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Calls from the browser to a control's [Method] methods (DictionaryControl.SetValue, ...). The
    /// client posts the page's own address with the fields __CONTROLCALLBACK (the control's UniqueID),
    /// __CONTROLMETHOD and __CONTROLARGS (a JSON array); the page runs as for a first request, and once
    /// it has loaded, the registered control named by the call runs the method; the answer is the JSON
    /// {"value": result} or {"error": message} instead of the page.
    /// </summary>
    public static class ControlManager
    {
        public const string ControlField = "__CONTROLCALLBACK";
        public const string MethodField = "__CONTROLMETHOD";
        public const string ArgumentsField = "__CONTROLARGS";

        public static void Register(Control control)
        {
            var context = HttpContext.Current;
            if (context == null || control.Page == null || context.Request.Form[ControlField] != control.UniqueID)
                return;
            // A page whose OnLoadComplete does not call the base one (EditSDOCVID) raises no
            // LoadComplete: the call then runs when the page starts to render (its PreRender).
            bool done = false;
            control.Page.LoadComplete += (sender, e) => { if (!done) { done = true; Invoke(control, context); } };
            control.Page.PreRender += (sender, e) => { if (!done) { done = true; Invoke(control, context); } };
        }

        private static void Invoke(Control control, HttpContext context)
        {
            var json = new Json();
            try
            {
                string name = context.Request.Form[MethodField];
                MethodInfo method = control.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == name && m.IsDefined(typeof(MethodAttribute), true));
                if (method == null)
                    throw new ArgumentException(string.Format("Метод {0} не найден", name));
                var arguments = new JavaScriptSerializer().Deserialize<object[]>(context.Request.Form[ArgumentsField] ?? "[]") ?? new object[0];
                ParameterInfo[] parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = i < arguments.Length && arguments[i] != null
                        ? System.Convert.ChangeType(arguments[i], parameters[i].ParameterType)
                        : (parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null);
                json.Add("value", method.Invoke(control, values));
            }
            catch (TargetInvocationException ex)
            {
                json.Add("error", ex.InnerException.Message);
            }
            catch (Exception ex)
            {
                json.Add("error", ex.Message);
            }
            context.Response.Clear();
            context.Response.ContentType = "application/json";
            context.Response.Write(json.ToString());
            context.Response.End();
        }
    }
}
