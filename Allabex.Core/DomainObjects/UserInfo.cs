using System;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Пользователь или группа в списке пользователей.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
    }
}
