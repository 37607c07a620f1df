using System;

namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Признаки отображения узла (objects.mask).
    /// </summary>
    [Flags]
    public enum ViewMask
    {
        NONE = 0,
        VISIBLE = 1
    }
}
