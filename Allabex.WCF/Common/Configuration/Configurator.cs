using System;

namespace Allabex.WCF.Common.Configuration
{
    /// <summary>
    /// Конфигурация сервиса: его настройки.
    /// </summary>
    [Serializable]
    public class Configurator
    {
        /// <summary>
        /// Extension appended to a service assembly's file name to give its configuration file.
        /// The first letter is the Cyrillic 'с', as the callers spell it.
        /// </summary>
        public static readonly string сonfigFileExtention = ".config";

        public Configurator(XmlSettings settings)
        {
            Settings = settings;
        }

        public XmlSettings Settings { get; private set; }
    }
}
