/*
 * Read-only node contract on top of ITreeStruct<T>: consumers get identity, display and check
 * state, but no setters.
 */
using Allabex.Core.Nodes;

namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Узел дерева.
    /// </summary>
    public interface ILeafBase<T> : ITreeStruct<T>
    {
        int Id { get; }
        string Name { get; }
        string Image { get; }
        NodeType NodeType { get; }
        bool Checked { get; }
    }
}
