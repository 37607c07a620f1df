namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление списка пользователей и групп.
    /// </summary>
    public interface IUsersViewUI
    {
    }
}
