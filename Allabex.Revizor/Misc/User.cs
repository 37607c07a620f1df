/*
 * Keeps the current user's name, organization, region and finance flag in one UserData object and
 * exposes them through static read-only members. Store replaces the whole object. Every getter
 * reads Data once and falls back to 0, false or a "not loaded" message when nothing was stored.
 * Inside a web request the object lives in the ASP.NET session under a fixed key, so each session
 * sees its own values. Outside a request it lives in one static field that the whole process
 * shares.
 */
using System;
using System.Web;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Пользовательские данные текущего пользователя (заполняет DatabaseController.StoreUserData).
    /// В веб-приложении хранятся в сессии пользователя.
    /// </summary>
    public static class User
    {
        private const string SESSION_KEY = "RevizorUserData";

        /// <summary>
        /// Marked serializable so that session state stores which serialize their contents can keep
        /// it.
        /// </summary>
        [Serializable]
        private class UserData
        {
            public string UserName;
            public int? Org;
            public int? Region;
            public bool IsFinanc;
        }

        private static UserData m_data;

        private static UserData Data
        {
            get
            {
                var context = HttpContext.Current;
                if (context != null)
                {
                    // A request without a session reads as null here, and the setter drops writes
                    // there. In that case IsError is true and Org and Region read 0.
                    return context.Session != null ? context.Session[SESSION_KEY] as UserData : null;
                }
                return m_data;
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
                m_data = value;
            }
        }

        internal static void Store(string userName, int? org, int? region, bool isFinanc)
        {
            // A new object is built rather than its fields being changed one by one, and each
            // getter reads Data only once, so no reader sees a mix of old and new values.
            Data = new UserData { UserName = userName, Org = org, Region = region, IsFinanc = isFinanc };
        }

        /// <summary>
        /// Не заполнены пользовательские данные (организация и регион)
        /// </summary>
        public static bool IsError
        {
            get
            {
                var data = Data;
                return data == null || data.Org == null || data.Region == null;
            }
        }

        /// <summary>
        /// Организация пользователя
        /// </summary>
        public static int Org
        {
            get
            {
                var data = Data;
                // 0 means both "no data" and "no organization", so use IsError to tell a missing
                // value from a stored 0; Region below works the same way.
                return data != null && data.Org.HasValue ? data.Org.Value : 0;
            }
        }

        /// <summary>
        /// Регион пользователя
        /// </summary>
        public static int Region
        {
            get
            {
                var data = Data;
                return data != null && data.Region.HasValue ? data.Region.Value : 0;
            }
        }

        /// <summary>
        /// Пользователь работает с финансированием
        /// </summary>
        public static bool IsFinanc
        {
            get
            {
                var data = Data;
                return data != null && data.IsFinanc;
            }
        }

        /// <summary>
        /// Описание пользовательских данных для сообщений
        /// </summary>
        public static string GetUserInfo()
        {
            var data = Data;
            if (data == null)
            {
                return "Пользовательские данные не загружены.";
            }
            return string.Format("Пользователь: {0}; организация: {1}; регион: {2}.",
                                 data.UserName,
                                 data.Org.HasValue ? data.Org.Value.ToString() : "не задана",
                                 data.Region.HasValue ? data.Region.Value.ToString() : "не задан");
        }
    }
}
