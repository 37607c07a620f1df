namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Вид элемента панели инструментов (objects.node_style).
    /// </summary>
    public enum UINodeStyle
    {
        BUTTON = 0,
        DROPDOWN = 1,
        DROPDOWN_ITEM = 2,
        LABEL = 3,
        SEPARATOR = 4,
        BUTTON_GROUP = 5,
        LABEL_EXPANDING = 6
    }
}
