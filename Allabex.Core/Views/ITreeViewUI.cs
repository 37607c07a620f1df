namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление дерева, к которому относится контекстное меню.
    /// </summary>
    public interface ITreeViewUI
    {
    }
}
