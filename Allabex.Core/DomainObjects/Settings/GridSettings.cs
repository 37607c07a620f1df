using System;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Сохраняемые настройки таблицы: размер страницы и столбцы каждой полосы.
    /// </summary>
    [Serializable]
    public class GridSettings
    {
        public GridSettingsBand[] Band;
        public int PageSize;
    }

    /// <summary>
    /// Настройки полосы (уровня) таблицы.
    /// </summary>
    [Serializable]
    public class GridSettingsBand
    {
        public GridSettingsBandColumn[] Column;
    }

    /// <summary>
    /// Настройки столбца таблицы.
    /// </summary>
    [Serializable]
    public class GridSettingsBandColumn
    {
        public string key;
        public ushort order;
        public ushort width;
        public bool visibility;
        public string sorting;
        public string filter;
        public string result;
        public bool groupby;
    }

    /// <summary>
    /// Части настроек таблицы, которые не сохраняются и не восстанавливаются.
    /// </summary>
    [Flags]
    public enum GridSettingsMask
    {
        None = 0,
        ColumnOrder = 1,
        ViewParameters = 2,
        RowFilters = 4,
        Sorting = 8
    }
}
