using System;
using System.Collections;
using Allabex.Core.Logging;
using Allabex.Core.Utils;

namespace Allabex.Core.Plugins
{
    /// <summary>
    /// Запуск плагина по имени его типа.
    /// </summary>
    public static class PluginHandler
    {
        /// <summary>
        /// Создает плагин, собирает его аргументы и выполняет его.
        /// </summary>
        /// <param name="pluginName">Имя типа плагина ("Пространство.Класс" или "Пространство.Класс, Сборка")</param>
        /// <param name="argumentValue">Значение аргумента по имени из атрибута PluginArguments</param>
        /// <param name="callBack">Вызывается по завершении плагина</param>
        /// <param name="onError">Вызывается при ошибке плагина; без него ошибка выбрасывается</param>
        public static object Execute(string pluginName, Func<string, object> argumentValue, PluginCallBack callBack, OnErrorCallBack onError)
        {
            var type = ReflectionHelper.GetType(pluginName);
            if (type == null || !typeof(IPlugin).IsAssignableFrom(type))
            {
                throw new TypeLoadException(string.Format("Плагин {0} не найден", pluginName));
            }
            var plugin = (IPlugin)Activator.CreateInstance(type);
            if (callBack != null)
            {
                plugin.PluginCallBack = callBack;
            }
            if (onError != null)
            {
                plugin.OnErrorCallBack = onError;
            }

            var arguments = new ArrayList();
            var attribute = (PluginArgumentsAttribute)Attribute.GetCustomAttribute(type, typeof(PluginArgumentsAttribute));
            if (attribute != null)
            {
                foreach (var name in attribute.Names)
                {
                    arguments.Add(argumentValue != null ? argumentValue(name) : null);
                }
            }
            Loggers.Main.InfoFormat("Выполнение плагина {0}", pluginName);
            if (onError == null)
            {
                return plugin.Execute(arguments);
            }
            try
            {
                return plugin.Execute(arguments);
            }
            catch (Exception e)
            {
                onError(e);
                return null;
            }
        }
    }
}
