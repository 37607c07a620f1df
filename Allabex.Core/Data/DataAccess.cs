/*
 * Runs SQL against PostgreSQL with a fresh connection per call. ExecuteScalar, ExecuteNonQuery and
 * Fill each open a connection, build a command with the given parameters and dispose both before
 * returning, so nothing stays open between calls; Npgsql pooling makes the repeated opens cheap,
 * and ClearPool discards the pooled connections for the configured string.
 */
using System;
using System.Data;
using Allabex.Core.Configuration;
using Npgsql;

namespace Allabex.Core.Data
{
    /// <summary>
    /// Доступ к базе данных PostgreSQL (строка подключения - SystemSettings.ConnectionString).
    /// Значения передаются в запросы только параметрами.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Параметр запроса; null передается как DBNull.
        /// </summary>
        public static NpgsqlParameter Param(string name, object value)
        {
            return new NpgsqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Открывает подключение к базе данных.
        /// </summary>
        public static NpgsqlConnection Open()
        {
            // Reading ConnectionString throws when none is configured; the caller owns the open
            // connection and must dispose it.
            var connection = new NpgsqlConnection(SystemSettings.Instance.ConnectionString);
            connection.Open();
            return connection;
        }

        public static object ExecuteScalar(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                var value = command.ExecuteScalar();
                // A NULL value and a query with no rows both come back as null.
                return value == DBNull.Value ? null : value;
            }
        }

        public static int ExecuteNonQuery(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static DataTable Fill(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, parameters))
            using (var adapter = new NpgsqlDataAdapter(command))
            {
                var table = new DataTable();
                // Fill uses the already open connection and leaves it open; the using blocks close
                // it.
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Сбрасывает пул подключений к базе данных.
        /// </summary>
        public static void ClearPool()
        {
            // The connection is never opened; it only names, by its connection string, which pool
            // to clear.
            using (var connection = new NpgsqlConnection(SystemSettings.Instance.ConnectionString))
            {
                NpgsqlConnection.ClearPool(connection);
            }
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, NpgsqlParameter[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            // Null arrives only when a caller passes it explicitly; no arguments give an empty
            // array.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }
    }
}
