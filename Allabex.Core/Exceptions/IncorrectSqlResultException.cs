using System;

namespace Allabex.Core.Exceptions
{
    /// <summary>
    /// Запрос к базе данных вернул не тот результат, который ожидался
    /// (нет пользователя, неверный пароль, нет доступных комплексов и т.п.).
    /// </summary>
    [Serializable]
    public class IncorrectSqlResultException : Exception
    {
        public IncorrectSqlResultException(string message)
            : base(message)
        {
        }
    }
}
