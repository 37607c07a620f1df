/*
 * Reads the description of the complex the registered user has chosen. It matches the user's reg
 * row for the current client id and application name against project_class. It throws when no user
 * is registered. It returns null when there is no such reg row or no project_class row for that
 * complex.
 */
using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Описание комплекса, выбранного текущим пользователем.
    /// </summary>
    public static class ProjectClassController
    {
        /// <summary>
        /// Описание комплекса; null, если для комплекса оно не задано.
        /// </summary>
        public static ProjectClass ProjectClass
        {
            get
            {
                var settings = ConnectionSettings.Current;
                if (settings == null)
                {
                    throw new InvalidOperationException("Пользователь не зарегистрирован");
                }
                // The reg row is keyed by login, client id and application name, the same key
                // RegController writes. A null client id or application name is therefore sent as
                // an empty string so the key matches. db_version comes from a subquery on settings
                // and is null when DB_VERSION is absent. If several rows match, only the first is
                // used.
                var table = DataAccess.Fill(
                    "SELECT p.name, p.version, p.email, p.main_menu_query, p.object_init_method, p.object_init_method_web, " +
                    "(SELECT value FROM settings WHERE name = 'DB_VERSION') AS db_version " +
                    "FROM reg r JOIN project_class p ON p.complex_name = r.complex_name " +
                    "WHERE r.user_name = @login AND r.client_id = @clientId AND r.app_name = @appName",
                    DataAccess.Param("login", settings.UserName),
                    DataAccess.Param("clientId", settings.ClientId ?? string.Empty),
                    DataAccess.Param("appName", settings.AppName ?? string.Empty));
                if (table.Rows.Count == 0)
                {
                    return null;
                }
                DataRow row = table.Rows[0];
                return new ProjectClass
                           {
                               Name = row["name"] as string,
                               Version = row["version"] as string,
                               DbVersion = row["db_version"] as string,
                               Email = row["email"] as string,
                               MainMenuQuery = row["main_menu_query"] as string,
                               StartUpMethod = row["object_init_method"] as string,
                               StartUpMethodWeb = row["object_init_method_web"] as string
                           };
            }
        }
    }
}
