/*
 * Gives each test class a private PostgreSQL database. It is created under a unique name from the
 * server in an environment variable and filled by running schema.sql through DataAccess. It is
 * dropped on Dispose. The constructor points the process-wide SystemSettings connection string at
 * the new database. Because of that, every DataAccess call anywhere in the process, including the
 * helpers here, works against it until another instance replaces it.
 */
using System;
using System.IO;
using Allabex.Core.Configuration;
using Allabex.Core.Data;
using Npgsql;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// A fresh database made from the shipped schema.sql for one test class, dropped afterwards.
    /// The server comes from ALLABEX_TEST_PG (test.sh sets it).
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly string m_adminConnectionString;
        private readonly string m_name;

        public TestDatabase()
        {
            // Without this variable there is no server, so construction fails at once instead of
            // every test failing later.
            m_adminConnectionString = Environment.GetEnvironmentVariable("ALLABEX_TEST_PG");
            if (string.IsNullOrEmpty(m_adminConnectionString))
            {
                throw new InvalidOperationException("ALLABEX_TEST_PG is not set: start PostgreSQL as test.sh does");
            }
            // Guid format "N" gives 32 hex digits without hyphens, so the name can be written
            // unquoted into the SQL below.
            m_name = "allabex_test_" + Guid.NewGuid().ToString("N");
            // PostgreSQL accepts an ENCODING that may differ from template1's only when the
            // database is copied from template0.
            Admin("CREATE DATABASE " + m_name + " ENCODING 'UTF8' TEMPLATE template0");

            // Pooling is off so no idle connection stays open to the database, since DROP DATABASE
            // fails while one does.
            var builder = new NpgsqlConnectionStringBuilder(m_adminConnectionString) { Database = m_name, Pooling = false };
            SystemSettings.Instance.ConnectionString = builder.ConnectionString;
            // schema.sql is read from a Data folder beside the assembly that holds DataAccess.
            var schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DataAccess).Assembly.Location), "Data", "schema.sql"));
            DataAccess.ExecuteNonQuery(schema);
        }

        /// <summary>
        /// Runs a statement of the test's own setup in the test database.
        /// </summary>
        public void Execute(string sql, params NpgsqlParameter[] parameters)
        {
            DataAccess.ExecuteNonQuery(sql, parameters);
        }

        public object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            return DataAccess.ExecuteScalar(sql, parameters);
        }

        /// <summary>
        /// Adds a user with the given password who may choose the seeded complex.
        /// </summary>
        public ConnectionSettings AddUser(string login, string password)
        {
            // The password is stored as the hex SHA-256 of its UTF-8 bytes. complex_mask 1 allows
            // the seeded complex.
            Execute("INSERT INTO users (login, password_hash, user_type, complex_mask) " +
                    "VALUES (@login, encode(sha256(convert_to(@password, 'UTF8')), 'hex'), 0, 1)",
                    DataAccess.Param("login", login), DataAccess.Param("password", password));
            return new ConnectionSettings { UserName = login, Password = password, ClientId = "PC-" + login, AppName = string.Empty };
        }

        public void Dispose()
        {
            // Cleared before the drop so no later code reuses a connection to a database that no
            // longer exists.
            ConnectionSettings.Current = null;
            Admin("DROP DATABASE IF EXISTS " + m_name);
        }

        /// <summary>
        /// Runs on the server's admin database rather than the test one, because a database cannot
        /// be created or dropped from a connection to itself.
        /// </summary>
        private void Admin(string sql)
        {
            // Pooling is off here too, so this admin connection is really closed when disposed.
            var builder = new NpgsqlConnectionStringBuilder(m_adminConnectionString) { Pooling = false };
            using (var connection = new NpgsqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
