using System.Collections.Generic;

namespace Allabex.Core.Nodes
{
    /// <summary>
    /// Древовидная структура: элементы верхнего уровня.
    /// </summary>
    public interface ITreeStruct<T>
    {
        IList<T> Items { get; }
    }
}
