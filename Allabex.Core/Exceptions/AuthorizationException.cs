/*
 * Exception raised when a user is refused registration; its only constructor takes both the
 * message and the inner cause.
 */
using System;

namespace Allabex.Core.Exceptions
{
    /// <summary>
    /// Отказ в регистрации пользователя.
    /// </summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
