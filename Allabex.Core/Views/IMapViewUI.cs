namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление карты.
    /// </summary>
    public interface IMapViewUI
    {
    }
}
