/*
 * Runs a DomainCommand<T> delegate with the given arguments and returns its result. Only a null
 * command is rejected; the arguments are passed through unchecked.
 */
using Allabex.Core.DomainObjects.Nodes;

namespace Allabex.Core.ServiceHelper
{
    /// <summary>
    /// Выполнение команд контроллеров.
    /// </summary>
    public static class DomainProxy<T>
    {
        public static T ExecuteCommand(DomainCommand<T> command, CommandArguments arguments)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command", "Не задана команда");
            }
            return command(arguments);
        }
    }
}
