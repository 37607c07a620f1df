using Allabex.Core.Multithreading;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Контроллер, строящий модель данных.
    /// </summary>
    public interface IController
    {
        bool BuildDataModel(IBackgroundHandler bghandler, out object result, params object[] args);
    }
}
