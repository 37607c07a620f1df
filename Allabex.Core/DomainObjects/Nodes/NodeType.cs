namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Вид узла дерева объектов (objects.node_type).
    /// </summary>
    public enum NodeType
    {
        Folder = 0,
        Object = 1,
        ToolbarButton = 2,
        ContextMenuItem = 3
    }
}
