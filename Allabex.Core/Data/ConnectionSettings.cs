using System;
using System.Web;
using Allabex.Core.DomainObjects;

namespace Allabex.Core.Data
{
    /// <summary>
    /// Параметры подключения пользователя. В веб-приложении хранятся в сессии под ключом "UserSession".
    /// </summary>
    [Serializable]
    public class ConnectionSettings
    {
        private const string SESSION_KEY = "UserSession";

        private static ConnectionSettings m_current;

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Идентификатор рабочего места
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Имя приложения
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// Тип пользователя (заполняется RegController.GetUserType)
        /// </summary>
        public UserTypes UserType { get; set; }

        /// <summary>
        /// Подключение текущего пользователя: в веб-приложении - из сессии, иначе - последнее
        /// подключение, выполненное RegController.Connect.
        /// </summary>
        public static ConnectionSettings Current
        {
            get
            {
                var context = HttpContext.Current;
                if (context != null)
                {
                    return context.Session != null ? context.Session[SESSION_KEY] as ConnectionSettings : null;
                }
                return m_current;
            }
            set
            {
                var context = HttpContext.Current;
                if (context != null)
                {
                    if (context.Session != null)
                    {
                        context.Session[SESSION_KEY] = value;
                    }
                    return;
                }
                m_current = value;
            }
        }
    }
}
