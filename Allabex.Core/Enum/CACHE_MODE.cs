namespace Allabex.Core.Enum
{
    /// <summary>
    /// Режим кэширования результата команды.
    /// </summary>
    public enum CACHE_MODE
    {
        None
    }
}
