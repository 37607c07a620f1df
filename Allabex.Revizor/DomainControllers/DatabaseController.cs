using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.Exceptions;
using Allabex.Core.Logging;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Проверки и данные базы данных комплекса "Ревизор".
    /// </summary>
    public static class DatabaseController
    {
        /// <summary>
        /// Проверка лицензии после подключения (RegController.AfterConnect): база данных должна
        /// хранить дату лицензии не раньше сегодняшней, иначе подключение отменяется.
        /// </summary>
        public static void CheckLicenseDate(ConnectionSettings settings)
        {
            var licenseDate = DataAccess.ExecuteScalar("SELECT max(license_date) FROM license");
            if (licenseDate == null || Convert.ToDateTime(licenseDate).Date < DateTime.Today)
            {
                Loggers.Main.ErrorFormat("Нет действующей лицензии. Дата лицензии: {0}", licenseDate ?? "не задана");
                throw new AuthorizationException("Нет действующей лицензии на работу с комплексом: срок действия лицензии истек или лицензия не задана. Обратитесь к разработчику.", null);
            }
        }

        /// <summary>
        /// Заполняет пользовательские данные (организация, регион, работа с финансированием)
        /// текущего пользователя. Организация и регион, не заданные у пользователя, - организация
        /// сотрудника, которому в справочнике сотрудников указан этот пользователь, и ее регион.
        /// </summary>
        public static void StoreUserData()
        {
            var settings = ConnectionSettings.Current;
            if (settings == null)
            {
                throw new InvalidOperationException("Пользователь не зарегистрирован");
            }
            var table = DataAccess.Fill("SELECT COALESCE(u.org, p.s_org) AS org, COALESCE(u.region, o.s_region) AS region, u.is_financ " +
                "FROM users u LEFT JOIN s_person p ON p.userid = u.id::text LEFT JOIN s_org o ON o.link = p.s_org WHERE u.login = @login",
                DataAccess.Param("login", settings.UserName));
            if (table.Rows.Count == 0)
            {
                throw new IncorrectSqlResultException(string.Format("Пользователь {0} не найден", settings.UserName));
            }
            DataRow row = table.Rows[0];
            User.Store(settings.UserName,
                       row["org"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["org"]),
                       row["region"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["region"]),
                       (bool)row["is_financ"]);
        }
    }
}
