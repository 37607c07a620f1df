/*
 * Contract for a toolbar view that draws the toolbar identified by a code from a tree of leaves.
 */
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление панели инструментов.
    /// </summary>
    public interface IToolbarViewUI
    {
        void Draw(string code, ITreeStruct<ILeaf> menuModel);
    }
}
