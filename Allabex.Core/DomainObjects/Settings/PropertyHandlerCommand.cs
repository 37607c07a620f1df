namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Доработка свойств объекта после их загрузки (например, конвертеры редакторов).
    /// </summary>
    public delegate void PropertyHandlerCommand(PropertiesStructure objProperties);
}
