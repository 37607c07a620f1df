/*
 * Lets the registered user check and change their own password, using rules read from the settings
 * table. Every public method finds the user through ConnectionSettings.Current, which throws when
 * no user is registered, and reads that user's row by login. The new password's length is checked
 * in code. The old-password match, hashing and new expiry date all happen in one UPDATE, so the
 * database decides whether the change takes place.
 */
using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.Exceptions;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Смена пароля текущего пользователя. Правила берутся из таблицы settings:
    /// PSW_MIN_LENGTH - минимальная длина пароля, PSW_MAX_AGE - срок действия пароля в днях.
    /// </summary>
    public class AdminController
    {
        private static ConnectionSettings CurrentUser
        {
            get
            {
                var settings = ConnectionSettings.Current;
                if (settings == null)
                {
                    throw new InvalidOperationException("Пользователь не зарегистрирован");
                }
                return settings;
            }
        }

        /// <summary>
        /// A missing setting, a null value or non-integer text all give 0. A missing PSW_MIN_LENGTH
        /// therefore means no minimum, and a missing PSW_MAX_AGE means no expiry. Example: "8"
        /// gives 8, and "eight" gives 0.
        /// </summary>
        private static int GetIntSetting(string name)
        {
            var value = DataAccess.ExecuteScalar("SELECT value FROM settings WHERE name = @name", DataAccess.Param("name", name));
            int result;
            return value != null && int.TryParse(value.ToString(), out result) ? result : 0;
        }

        /// <summary>
        /// need_change is true when the flag is set or when psw_expires is before today. A null
        /// psw_expires makes that comparison null, and COALESCE turns it into false. An unknown
        /// login, including a null name sent as an empty string, throws instead of returning null.
        /// </summary>
        private static DataRow GetUser(string userName)
        {
            var table = DataAccess.Fill(
                "SELECT psw_can_change, psw_need_change OR COALESCE(psw_expires < current_date, false) AS need_change FROM users WHERE login = @login",
                DataAccess.Param("login", userName ?? string.Empty));
            if (table.Rows.Count == 0)
            {
                throw new IncorrectSqlResultException(string.Format("Пользователь {0} не найден", userName));
            }
            return table.Rows[0];
        }

        /// <summary>
        /// Может ли текущий пользователь сменить свой пароль.
        /// </summary>
        /// <param name="minLength">Минимальная длина пароля</param>
        public bool PswCheckRightToChange(ref int minLength)
        {
            minLength = GetIntSetting("PSW_MIN_LENGTH");
            return (bool)GetUser(CurrentUser.UserName)["psw_can_change"];
        }

        /// <summary>
        /// Должен ли пользователь сменить пароль (так отмечено или истек срок действия).
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="minLength">Минимальная длина пароля</param>
        public bool PswCheckNeedChange(string userName, ref int minLength)
        {
            minLength = GetIntSetting("PSW_MIN_LENGTH");
            return (bool)GetUser(userName)["need_change"];
        }

        /// <summary>
        /// Меняет пароль текущего пользователя.
        /// </summary>
        public void ChangePassword(string oldPassword, string newPassword)
        {
            var minLength = GetIntSetting("PSW_MIN_LENGTH");
            // With minLength 0, only a null or empty password is rejected. With minLength 8, a
            // 7-character password is rejected.
            if (string.IsNullOrEmpty(newPassword) || newPassword.Length < minLength)
            {
                throw new ArgumentException(string.Format("Длина нового пароля - минимум {0}", minLength), "newPassword");
            }
            var maxAge = GetIntSetting("PSW_MAX_AGE");
            // With maxAge 90 the new expiry is today plus 90 days; with maxAge 0 the expiry is
            // cleared. Zero updated rows means the login and the hash of the old password did not
            // match.
            var changed = DataAccess.ExecuteNonQuery(
                "UPDATE users SET password_hash = encode(sha256(convert_to(@newPassword, 'UTF8')), 'hex'), " +
                "psw_expires = CASE WHEN @maxAge > 0 THEN current_date + @maxAge ELSE NULL END " +
                "WHERE login = @login AND password_hash = encode(sha256(convert_to(@oldPassword, 'UTF8')), 'hex')",
                DataAccess.Param("newPassword", newPassword),
                DataAccess.Param("maxAge", maxAge),
                DataAccess.Param("login", CurrentUser.UserName),
                DataAccess.Param("oldPassword", oldPassword ?? string.Empty));
            if (changed == 0)
            {
                throw new IncorrectSqlResultException("Неверный пароль");
            }
        }

        /// <summary>
        /// Снимает с текущего пользователя отметку о необходимости сменить пароль.
        /// </summary>
        public void PswResetNeedChange()
        {
            // Only the flag is cleared. An expiry date already in the past still makes
            // PswCheckNeedChange return true until the password is changed.
            DataAccess.ExecuteNonQuery("UPDATE users SET psw_need_change = false WHERE login = @login",
                DataAccess.Param("login", CurrentUser.UserName));
        }
    }
}
