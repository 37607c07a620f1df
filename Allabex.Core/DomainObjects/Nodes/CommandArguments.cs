/*
 * Carries the argument values, call source and cache mode of a controller command. The user's
 * connection is attached separately after creation, through SetConnectionSettings. The constructor
 * is internal, so code outside this assembly creates instances through
 * CommandArgumentsBuilder.Create.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.Enum;

namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Аргументы команды контроллера.
    /// </summary>
    [Serializable]
    public class CommandArguments
    {
        internal CommandArguments(object[] arguments, string source, CACHE_MODE cacheMode)
        {
            // A null array becomes an empty one, so Arguments is never null.
            Arguments = arguments ?? new object[0];
            Source = source;
            CacheMode = cacheMode;
        }

        /// <summary>Значения аргументов</summary>
        public object[] Arguments { get; private set; }

        /// <summary>Откуда вызвана команда ("NAVIGATOR", ...)</summary>
        public string Source { get; private set; }

        public CACHE_MODE CacheMode { get; private set; }

        /// <summary>Подключение пользователя, для которого выполняется команда</summary>
        public ConnectionSettings ConnectionSettings { get; private set; }

        /// <summary>
        /// ConnectionSettings stays null until this is called, and a later call replaces it.
        /// </summary>
        public void SetConnectionSettings(ConnectionSettings settings)
        {
            ConnectionSettings = settings;
        }
    }

    /// <summary>
    /// Создание аргументов команды.
    /// </summary>
    public static class CommandArgumentsBuilder
    {
        public static CommandArguments Create(object[] arguments, string source, CACHE_MODE cacheMode)
        {
            return new CommandArguments(arguments, source, cacheMode);
        }
    }
}
