using System.Collections.Generic;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Хранит последнюю ошибку подключения для каждого вида клиента ("web", "win").
    /// </summary>
    public sealed class RegManager
    {
        private static readonly RegManager m_instance = new RegManager();

        private readonly Dictionary<string, string> m_errors = new Dictionary<string, string>();

        private RegManager()
        {
        }

        public static RegManager Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Текст последней ошибки подключения клиента; пустая строка, если ошибок не было.
        /// </summary>
        public string GetErrorConnect(string client)
        {
            lock (m_errors)
            {
                string message;
                return m_errors.TryGetValue(client ?? string.Empty, out message) ? message : string.Empty;
            }
        }

        internal void SetErrorConnect(string client, string message)
        {
            lock (m_errors)
            {
                m_errors[client ?? string.Empty] = message;
            }
        }
    }
}
