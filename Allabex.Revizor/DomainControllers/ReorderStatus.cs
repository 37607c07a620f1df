namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Направление перестановки записи в упорядоченном (поле ORD) списке
    /// </summary>
    public enum ReorderStatus
    {
        None = 0,
        Up = 1,
        Down = 2
    }
}
