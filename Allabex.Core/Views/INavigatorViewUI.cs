/*
 * Contract for the navigator tree view: a parameterless setup call and a draw call that renders a
 * tree of leaves.
 */
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление дерева навигатора.
    /// </summary>
    public interface INavigatorViewUI
    {
        void Configure();
        void Draw(ITreeStruct<ILeaf> treeModel);
    }
}
