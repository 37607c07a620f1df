/*
 * Contract for the main menu view: it receives a configuration object, then draws the menu from a
 * tree of leaves.
 */
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление главного меню.
    /// </summary>
    public interface IMainMenuViewUI
    {
        void Configure(object ultraManager);
        void Draw(ITreeStruct<ILeaf> menuModel);
    }
}
