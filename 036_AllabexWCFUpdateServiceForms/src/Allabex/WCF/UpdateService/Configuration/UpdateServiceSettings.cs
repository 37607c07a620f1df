/*
 * Holds the update service's settings as two groups, each given default values by its constructor.
 * The DisplayName labels and ExpandableObjectConverter let a property grid show each group as an
 * expandable node. Each collapsed node is labelled by its group's ToString.
 */
using System;
using System.ComponentModel;
using System.IO;
using Allabex.WCF.Common.Configuration;

namespace Allabex.WCF.UpdateService.Configuration
{
    /// <summary>
    /// Настройки сервиса обновлений.
    /// </summary>
    [Serializable]
    public class UpdateServiceSettings : XmlSettings
    {
        public UpdateServiceSettings()
        {
            // Both groups are created here, so a newly constructed settings object never has a
            // null group.
            CommonParams = new CommonParams();
            DownloadParams = new DownloadParams();
        }

        [DisplayName("Общие")]
        public CommonParams CommonParams { get; set; }

        [DisplayName("Загрузка")]
        public DownloadParams DownloadParams { get; set; }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CommonParams
    {
        public CommonParams()
        {
            // By default, updates are kept in an Updates folder under the application's base
            // directory.
            UpdatesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updates");
            // Defaults to 100 log rows, with logging switched on.
            MaxLogEvents = 100;
            LogEventsEnable = true;
        }

        [DisplayName("Каталог обновлений")]
        public string UpdatesDir { get; set; }

        [DisplayName("Строк в протоколе")]
        public int MaxLogEvents { get; set; }

        [DisplayName("Вести протокол")]
        public bool LogEventsEnable { get; set; }

        public override string ToString()
        {
            return UpdatesDir;
        }
    }

    /// <summary>
    /// Загрузка обновлений из другого каталога обновлений (например, сетевого).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DownloadParams
    {
        public DownloadParams()
        {
            SourceDir = string.Empty;
            // The default check interval is 10, in minutes according to its display name. The
            // source folder starts empty rather than null.
            Interval = 10;
        }

        [DisplayName("Загрузка разрешена")]
        public bool DownloadEnable { get; set; }

        [DisplayName("Источник обновлений")]
        public string SourceDir { get; set; }

        [DisplayName("Интервал проверки, мин")]
        public int Interval { get; set; }

        public override string ToString()
        {
            // The collapsed node shows the source folder only while downloading is enabled;
            // otherwise it is blank.
            return DownloadEnable ? SourceDir : string.Empty;
        }
    }
}
