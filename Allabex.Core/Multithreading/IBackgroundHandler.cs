namespace Allabex.Core.Multithreading
{
    /// <summary>
    /// Обработчик фоновой операции. Контроллеры, получившие null, строят модель синхронно.
    /// </summary>
    public interface IBackgroundHandler
    {
    }
}
