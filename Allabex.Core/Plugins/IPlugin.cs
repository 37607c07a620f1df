using System;
using System.Collections;

namespace Allabex.Core.Plugins
{
    /// <summary>
    /// Вызывается по завершении работы плагина с его результатом.
    /// </summary>
    public delegate void PluginCallBack(object result);

    /// <summary>
    /// Вызывается при ошибке плагина вместо выброса исключения.
    /// </summary>
    public delegate void OnErrorCallBack(Exception e);

    /// <summary>
    /// Плагин: выполняемое действие комплекса. Аргументы перечисляет атрибут PluginArguments.
    /// </summary>
    public interface IPlugin
    {
        object Execute(ArrayList arguments);
        bool SupportsOffline { get; }
        bool SupportsBatch { get; }
        PluginCallBack PluginCallBack { get; set; }
        OnErrorCallBack OnErrorCallBack { get; set; }
    }
}
