/*
 * Drives a user's connection: checking name and password, listing the complexes the user may use,
 * recording the chosen complex in reg, and marking that row as connected. The expected order is
 * GetUserType, GetComplexList, SetComplex, then Connect. Connect fails when no reg row exists for
 * this user, client id and application. A successful Connect publishes the settings as
 * ConnectionSettings.Current, which the other controllers read. Disconnect deletes the reg row.
 */
using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.Exceptions;
using Allabex.Core.Logging;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Регистрация пользователя: проверка имени и пароля, выбор комплекса, подключение
    /// (запись в таблице reg) и отключение.
    /// </summary>
    public class RegController
    {
        /// <summary>
        /// Проверка, выполняемая после подключения. Исключение отменяет подключение.
        /// </summary>
        public static Action<ConnectionSettings> AfterConnect;

        /// <summary>
        /// This object is written to as well as read: GetUserType stores the user type in it.
        /// </summary>
        private readonly ConnectionSettings m_settings;

        public RegController(ConnectionSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings", "Не заданы параметры подключения пользователя");
            }
            m_settings = settings;
        }

        /// <summary>
        /// A null client id or application name becomes an empty string, so reg rows are written
        /// and looked up with the same non-null key.
        /// </summary>
        private string ClientId
        {
            get { return m_settings.ClientId ?? string.Empty; }
        }

        private string AppName
        {
            get { return m_settings.AppName ?? string.Empty; }
        }

        /// <summary>
        /// Проверяет имя и пароль пользователя и возвращает его тип.
        /// </summary>
        public UserTypes GetUserType()
        {
            // The password is hashed in the database the same way ChangePassword stores it. No
            // matching row gives null and throws, so this call also acts as the credential check.
            // The type is stored on the settings before it is returned.
            var userType = DataAccess.ExecuteScalar(
                "SELECT user_type FROM users WHERE login = @login AND password_hash = encode(sha256(convert_to(@password, 'UTF8')), 'hex')",
                DataAccess.Param("login", m_settings.UserName ?? string.Empty),
                DataAccess.Param("password", m_settings.Password ?? string.Empty));
            if (userType == null)
            {
                throw new IncorrectSqlResultException("Неверное имя пользователя или пароль");
            }
            m_settings.UserType = (UserTypes)Convert.ToInt32(userType);
            return m_settings.UserType;
        }

        /// <summary>
        /// Проверяет, что база данных хранит текст в кодировке UTF8.
        /// </summary>
        public void TestCollation()
        {
            // The encoding name is compared ignoring case. Any other encoding, or no row at all,
            // throws.
            var encoding = (string)DataAccess.ExecuteScalar("SELECT pg_encoding_to_char(encoding) FROM pg_database WHERE datname = current_database()");
            if (!string.Equals(encoding, "UTF8", StringComparison.OrdinalIgnoreCase))
            {
                throw new IncorrectSqlResultException(string.Format("Кодировка базы данных {0} не поддерживается, требуется UTF8", encoding));
            }
        }

        /// <summary>
        /// Комплексы, доступные пользователю для клиента данного вида ("web", "win").
        /// </summary>
        public Complex GetComplexList(string client)
        {
            // A complex is offered when its bit is set in the user's complex_mask. Example: mask 5
            // (binary 101), with complexes at bits 0, 1 and 2, offers bits 0 and 2. An unknown
            // login gives no rows and the same error as having no complexes.
            var table = DataAccess.Fill(
                "SELECT c.name, c.bit FROM complexes c JOIN users u ON u.login = @login " +
                "WHERE c.client = @client AND (u.complex_mask & (1 << c.bit)) <> 0 ORDER BY c.bit",
                DataAccess.Param("login", m_settings.UserName ?? string.Empty),
                DataAccess.Param("client", client));
            if (table.Rows.Count == 0)
            {
                throw new IncorrectSqlResultException("Пользователю не доступен ни один комплекс");
            }
            var complex = new Complex();
            foreach (DataRow row in table.Rows)
            {
                complex.Add((string)row["name"], Convert.ToInt32(row["bit"]));
            }
            // The first row, which has the lowest bit, becomes the preselected complex.
            complex.ComplexName = (string)table.Rows[0]["name"];
            return complex;
        }

        /// <summary>
        /// Регистрирует выбор комплекса пользователем в таблице reg.
        /// </summary>
        /// <param name="complexMask">Маска комплекса (1 &lt;&lt; номер бита)</param>
        /// <param name="complexName">Имя комплекса</param>
        /// <param name="client">Вид клиента</param>
        public void SetComplex(int complexMask, string complexName, string client)
        {
            // Passes when at least one bit of complexMask is also set in the user's mask, so a
            // mask of 0 always fails. Only the mask is checked; complexName and client are stored
            // as given.
            var allowed = DataAccess.ExecuteScalar(
                "SELECT 1 FROM users WHERE login = @login AND (complex_mask & @mask) <> 0",
                DataAccess.Param("login", m_settings.UserName ?? string.Empty),
                DataAccess.Param("mask", complexMask));
            if (allowed == null)
            {
                throw new IncorrectSqlResultException(string.Format("Комплекс {0} не доступен пользователю {1}", complexName, m_settings.UserName));
            }
            // Upsert on user, client id and application. Choosing again replaces the complex,
            // resets connected to null and restamps registered, so Connect must be called again
            // after the complex changes.
            DataAccess.ExecuteNonQuery(
                "INSERT INTO reg (user_name, client_id, app_name, complex_mask, complex_name, client) " +
                "VALUES (@login, @clientId, @appName, @mask, @name, @client) " +
                "ON CONFLICT (user_name, client_id, app_name) DO UPDATE SET complex_mask = EXCLUDED.complex_mask, " +
                "complex_name = EXCLUDED.complex_name, client = EXCLUDED.client, connected = NULL, registered = now()",
                DataAccess.Param("login", m_settings.UserName),
                DataAccess.Param("clientId", ClientId),
                DataAccess.Param("appName", AppName),
                DataAccess.Param("mask", complexMask),
                DataAccess.Param("name", complexName),
                DataAccess.Param("client", client));
        }

        /// <summary>
        /// Подключает пользователя к выбранному комплексу и выполняет проверку AfterConnect.
        /// </summary>
        public void Connect()
        {
            string client = null;
            try
            {
                // The credentials are checked again, so Connect fails on a wrong password even
                // after SetComplex succeeded.
                GetUserType();
                // RETURNING client gives null when no reg row exists, meaning SetComplex was not
                // called for this user, client id and application.
                client = (string)DataAccess.ExecuteScalar(
                    "UPDATE reg SET connected = now() WHERE user_name = @login AND client_id = @clientId AND app_name = @appName RETURNING client",
                    DataAccess.Param("login", m_settings.UserName),
                    DataAccess.Param("clientId", ClientId),
                    DataAccess.Param("appName", AppName));
                if (client == null)
                {
                    throw new IncorrectSqlResultException("Не выбран комплекс");
                }
                if (AfterConnect != null)
                {
                    // If the hook throws, the reg row is deleted without clearing the pool. The
                    // exception then goes on to the outer handler, so Current is never set.
                    try
                    {
                        AfterConnect(m_settings);
                    }
                    catch (Exception)
                    {
                        Disconnect(false);
                        throw;
                    }
                }
                // Current is set only after the hook has passed. An empty message records a
                // successful connection for this client kind.
                ConnectionSettings.Current = m_settings;
                RegManager.Instance.SetErrorConnect(client, string.Empty);
                Loggers.Main.InfoFormat("Пользователь {0} подключен", m_settings.UserName);
            }
            catch (Exception e)
            {
                // Any failure is recorded under "web" when the client kind is still unknown, for
                // example after bad credentials. The exception is then rethrown.
                RegManager.Instance.SetErrorConnect(client ?? "web", e.Message);
                Loggers.Main.Error(string.Format("Ошибка подключения пользователя {0}", m_settings.UserName), e);
                throw;
            }
        }

        /// <summary>
        /// Удаляет пользователя из таблицы reg.
        /// </summary>
        /// <param name="dropConnection">Сбросить также подключения к базе данных</param>
        public void Disconnect(bool dropConnection)
        {
            DataAccess.ExecuteNonQuery(
                "DELETE FROM reg WHERE user_name = @login AND client_id = @clientId AND app_name = @appName",
                DataAccess.Param("login", m_settings.UserName ?? string.Empty),
                DataAccess.Param("clientId", ClientId),
                DataAccess.Param("appName", AppName));
            if (dropConnection)
            {
                DataAccess.ClearPool();
            }
        }

        /// <summary>
        /// Проверяет срок действия пароля.
        /// </summary>
        /// <param name="expired">Сколько дней назад истек срок действия пароля (0 - не истек)</param>
        /// <returns>false, если пароль нужно сменить</returns>
        public bool CheckPsw(out int expired)
        {
            // GREATEST ignores a null psw_expires, so expired is 0 when there is no expiry date.
            // Example: an expiry 10 days ago gives 10, and an expiry of today or later gives 0.
            var table = DataAccess.Fill(
                "SELECT psw_need_change, GREATEST(current_date - psw_expires, 0) AS expired FROM users WHERE login = @login",
                DataAccess.Param("login", m_settings.UserName ?? string.Empty));
            if (table.Rows.Count == 0)
            {
                throw new IncorrectSqlResultException("Неверное имя пользователя или пароль");
            }
            var row = table.Rows[0];
            expired = row["expired"] == DBNull.Value ? 0 : Convert.ToInt32(row["expired"]);
            // Returns true only when the need-change flag is off and the password has not expired.
            return !(bool)row["psw_need_change"] && expired == 0;
        }
    }
}
