namespace Allabex.WCF.Services
{
    /// <summary>
    /// Состояние сервиса.
    /// </summary>
    public enum ServiceState
    {
        Stopped,
        Started
    }
}
