/*
 * Base for plugins. Execute checks the argument count against the class's PluginArguments
 * attribute, runs the subclass's InternalExec and passes the result to PluginCallBack. Any
 * exception from these steps, including one thrown by the callback, goes to OnErrorCallBack when
 * it is set, and Execute then returns null. Otherwise the exception is rethrown.
 */
using System;
using System.Collections;

namespace Allabex.Core.Plugins
{
    /// <summary>
    /// Базовый плагин: проверяет аргументы, выполняет действие и сообщает результат.
    /// </summary>
    public abstract class Plugin : IPlugin
    {
        public PluginCallBack PluginCallBack { get; set; }

        public OnErrorCallBack OnErrorCallBack { get; set; }

        public virtual bool SupportsOffline
        {
            get { return false; }
        }

        public virtual bool SupportsBatch
        {
            get { return false; }
        }

        public object Execute(ArrayList arguments)
        {
            try
            {
                CheckArguments(arguments);
                var result = InternalExec(arguments);
                if (PluginCallBack != null)
                {
                    PluginCallBack(result);
                }
                return result;
            }
            catch (Exception e)
            {
                if (OnErrorCallBack == null)
                {
                    // A bare throw keeps the original stack trace.
                    throw;
                }
                OnErrorCallBack(e);
                return null;
            }
        }

        /// <summary>
        /// Проверяет, что передано столько аргументов, сколько перечисляет атрибут PluginArguments.
        /// </summary>
        protected virtual void CheckArguments(ArrayList argumentsList)
        {
            // The lookup also finds the attribute when it is declared on a base class. With no
            // attribute, the plugin must receive a null or empty list; with three listed names, it
            // needs exactly three items.
            var attribute = (PluginArgumentsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(PluginArgumentsAttribute));
            var count = attribute != null ? attribute.Names.Length : 0;
            if ((argumentsList == null ? 0 : argumentsList.Count) != count)
            {
                throw new ArgumentException("Некорректные параметры вызова плагина!", "argumentsList");
            }
        }

        protected virtual object InternalExec(ArrayList argumentsList)
        {
            return null;
        }
    }
}
