namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление прав доступа к кнопкам панели инструментов.
    /// </summary>
    public interface IAccessToolbarViewUI
    {
    }
}
