namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Тип пользователя (users.user_type).
    /// </summary>
    public enum UserTypes
    {
        User = 0,
        Administrator = 1
    }
}
