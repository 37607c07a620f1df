namespace Allabex.Core.ReportManager.Configuration
{
    /// <summary>
    /// Формат, в который выгружаются отчеты и таблицы (значение ReportManager_Format в настройках приложения).
    /// </summary>
    public enum ReportManagerFormatOverwriteSettings
    {
        Excel,
        OpenOffice
    }
}
