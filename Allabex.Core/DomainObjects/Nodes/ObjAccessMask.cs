using System;

namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Права доступа пользователя к объекту (столбец access таблиц objects/user_access)
    /// </summary>
    [Flags]
    public enum ObjAccessMask
    {
        None = 0,
        DenyAll = None,
        Select = 1,
        Update = 2,
        MayInsert = 4,
        MayUpdate = 8,
        MayDelete = 16,
        All = Select | Update | MayInsert | MayUpdate | MayDelete
    }
}
