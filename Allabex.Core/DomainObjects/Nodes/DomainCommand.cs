namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Команда, строящая модель данных по аргументам.
    /// </summary>
    public delegate T DomainCommand<T>(CommandArguments arguments);
}
