/*
 * Holds the service manager's own settings: where services live, whether they start automatically,
 * and which program edits their configuration. The constructor gives a new object its defaults,
 * and Current loads the XML file beside the program once and returns that same object on later
 * reads.
 */
using System;
using System.ComponentModel;
using System.IO;
using Allabex.WCF.Common.Configuration;

namespace Allabex.WCF.ServiceManager
{
    /// <summary>
    /// Настройки программы, in "Allabex.WCF.ServiceManager.settings.xml" beside the exe.
    /// </summary>
    [Serializable]
    public class AppSettings : XmlSettings
    {
        private static AppSettings current;

        public AppSettings()
        {
            ServicesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Services");
            AutoStartEnabled = true;
            ServiceConfigEditor = "SvcConfigEditor.exe";
        }

        /// <summary>
        /// The settings the whole program reads, loaded on first use.
        /// </summary>
        public static AppSettings Current
        {
            get
            {
                if (current == null)
                    current = Load<AppSettings>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Allabex.WCF.ServiceManager.settings.xml"));
                return current;
            }
        }

        /// <summary>
        /// DisplayName supplies the label a property grid shows for this setting.
        /// </summary>
        [DisplayName("Каталог сервисов")]
        public string ServicesDir { get; set; }

        [DisplayName("Автозапуск сервисов")]
        public bool AutoStartEnabled { get; set; }

        [DisplayName("Редактор настроек сервисов")]
        public string ServiceConfigEditor { get; set; }
    }
}
