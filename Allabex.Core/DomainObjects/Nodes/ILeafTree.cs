namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Узел дерева с кодом.
    /// </summary>
    public interface ILeafTree<T> : ILeafBase<T>
    {
        string Code { get; }
    }
}
