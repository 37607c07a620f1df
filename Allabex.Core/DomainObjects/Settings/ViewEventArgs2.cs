using System;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Запрос представления свойств к контроллеру: команда, плагин, который ее выполняет, и пользователь.
    /// </summary>
    public class ViewEventArgs2 : EventArgs
    {
        public ViewEventArgs2(string command, string plugin, string user)
        {
            Command = command;
            Plugin = plugin;
            User = user;
        }

        public string Command { get; private set; }
        public string Plugin { get; private set; }
        public string User { get; private set; }
    }
}
