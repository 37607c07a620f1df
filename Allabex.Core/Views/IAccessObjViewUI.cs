namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление прав доступа к объектам.
    /// </summary>
    public interface IAccessObjViewUI
    {
    }
}
