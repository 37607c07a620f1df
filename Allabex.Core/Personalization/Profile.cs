using System;
using System.IO;
using System.Xml.Serialization;
using Allabex.Core.Data;

namespace Allabex.Core.Personalization
{
    /// <summary>
    /// Личные настройки пользователя (таблица profile): значения типа T, сохраненные по ключу в XML.
    /// Папка профиля - запись без данных.
    /// </summary>
    public class Profile<T>
    {
        private readonly string m_login;

        public Profile(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                throw new ArgumentNullException("login", "Не задан пользователь профиля");
            }
            m_login = login;
        }

        /// <summary>
        /// Значение по ключу; значение по умолчанию T, если его нет.
        /// </summary>
        public T Get(string key)
        {
            var data = DataAccess.ExecuteScalar("SELECT data FROM profile WHERE login = @login AND key = @key",
                                                DataAccess.Param("login", m_login), DataAccess.Param("key", key)) as string;
            if (data == null)
            {
                return default(T);
            }
            using (var reader = new StringReader(data))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Сохраняет значение по ключу (заменяет прежнее).
        /// </summary>
        public void Add(string key, T value)
        {
            string data;
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                data = writer.ToString();
            }
            DataAccess.ExecuteNonQuery("INSERT INTO profile (login, key, data) VALUES (@login, @key, @data) " +
                                       "ON CONFLICT (login, key) DO UPDATE SET data = EXCLUDED.data",
                                       DataAccess.Param("login", m_login), DataAccess.Param("key", key), DataAccess.Param("data", data));
        }

        public void Remove(string key)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM profile WHERE login = @login AND key = @key",
                                       DataAccess.Param("login", m_login), DataAccess.Param("key", key));
        }

        /// <summary>
        /// Создает папку профиля пользователя ("" - корневую), если ее нет.
        /// </summary>
        public void CreateProfileFolder(string folder)
        {
            DataAccess.ExecuteNonQuery("INSERT INTO profile (login, key, data) VALUES (@login, @key, NULL) ON CONFLICT (login, key) DO NOTHING",
                                       DataAccess.Param("login", m_login), DataAccess.Param("key", folder ?? string.Empty));
        }

        /// <summary>
        /// Удаляет все настройки пользователя.
        /// </summary>
        /// <param name="withFolders">Удалить также папки профиля</param>
        public void Clear(bool withFolders)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM profile WHERE login = @login AND (@withFolders OR data IS NOT NULL)",
                                       DataAccess.Param("login", m_login), DataAccess.Param("withFolders", withFolders));
        }
    }
}
