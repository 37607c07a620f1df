using System.Collections.Generic;
using Allabex.Core.DomainObjects;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление списка пользователей и групп.
    /// </summary>
    public interface IUsersViewUI
    {
        void Draw(List<UserInfo> usersList, List<UserInfo> groupsList);
    }
}
