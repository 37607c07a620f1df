using System;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Сохраняемые настройки панели инструментов.
    /// </summary>
    [Serializable]
    public class ToolbarSettings
    {
        /// <summary>Видимые кнопки</summary>
        public ToolbarSettingsButton[] Button;
        /// <summary>Крупные значки</summary>
        public bool IconSize;
        /// <summary>Панель видима</summary>
        public bool Visibility;
    }

    /// <summary>
    /// Видимая кнопка панели инструментов.
    /// </summary>
    [Serializable]
    public class ToolbarSettingsButton
    {
        public string Key;
        public bool Checked;
    }
}
