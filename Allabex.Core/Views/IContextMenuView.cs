using Allabex.Core.DomainObjects.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Выбор пункта контекстного меню.
    /// </summary>
    public delegate void ContextMenuViewEventHandler_ItemClicked<T>(T item) where T : class, ILeafBase<T>;

    /// <summary>
    /// Отбор пунктов контекстного меню.
    /// </summary>
    public delegate bool FilterMenu<T>(T item) where T : class, ILeafBase<T>;

    /// <summary>
    /// Представление контекстного меню.
    /// </summary>
    public interface IContextMenuView<T> where T : class, ILeafBase<T>
    {
    }
}
