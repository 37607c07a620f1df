namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Вид объекта карты: регион, столица, город, поселок.
    /// </summary>
    public enum RegionTypes
    {
        CIS,
        Capital,
        City,
        Town
    }
}
