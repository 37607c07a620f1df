using System;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Пользователь или группа в списке пользователей.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        /// <summary>Номер пользователя (группы)</summary>
        public int UserId { get; set; }

        /// <summary>Имя</summary>
        public string Name { get; set; }

        /// <summary>Примечание</summary>
        public string Note { get; set; }
    }
}
