/*
 * Reads and writes per-user settings of object properties through DataAccess: the list of users
 * and the dictionary record links a user has for one property of one object. Each link row is
 * keyed by object code, property code, user and link. GetRefer returns the current links sorted.
 * SaveRefer takes that earlier list together with the edited one and issues only the deletes and
 * inserts needed to turn the first into the second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Пользователи и ссылки свойств REFER для настройки свойств объектов.
    /// </summary>
    public static class ObjSettingsManager
    {
        /// <summary>
        /// Пользователи комплекса.
        /// </summary>
        public static UserList GetUsers()
        {
            var users = new UserList();
            // Users come back sorted by login, and Convert.ToInt32 accepts whatever integer type
            // the id column holds.
            foreach (DataRow row in DataAccess.Fill("SELECT id, login FROM users ORDER BY login").Rows)
            {
                users.Items.Add(Convert.ToInt32(row["id"]), (string)row["login"]);
            }
            return users;
        }

        /// <summary>
        /// Записи справочника, на которые ссылается свойство объекта для пользователя.
        /// </summary>
        public static List<int> GetRefer(string objCode, string propCode, int user)
        {
            var links = new List<int>();
            // All three keys are bound as parameters, and the result is ordered by link, so a
            // caller gets a stable list to pass back to SaveRefer as oldRefs.
            foreach (DataRow row in DataAccess.Fill(
                "SELECT link FROM obj_property_refer WHERE obj_code = @obj AND prop_code = @prop AND user_id = @user ORDER BY link",
                DataAccess.Param("obj", objCode), DataAccess.Param("prop", propCode), DataAccess.Param("user", user)).Rows)
            {
                links.Add(Convert.ToInt32(row["link"]));
            }
            return links;
        }

        /// <summary>
        /// Заменяет ссылки свойства объекта: удаляет ссылки из oldRefs, которых нет в newRefs,
        /// и добавляет новые.
        /// </summary>
        public static void SaveRefer(string objCode, string propCode, string dictCode, List<int> oldRefs, List<int> newRefs, int user)
        {
            // The delete pass removes, one statement each, every link that was stored before but
            // is absent from newRefs. List.Contains scans the other list for every item, in this
            // pass and the next.
            foreach (var link in oldRefs)
            {
                if (!newRefs.Contains(link))
                {
                    DataAccess.ExecuteNonQuery(
                        "DELETE FROM obj_property_refer WHERE obj_code = @obj AND prop_code = @prop AND user_id = @user AND link = @link",
                        DataAccess.Param("obj", objCode), DataAccess.Param("prop", propCode), DataAccess.Param("user", user), DataAccess.Param("link", link));
                }
            }
            foreach (var link in newRefs)
            {
                if (!oldRefs.Contains(link))
                {
                    // The insert pass adds only links that are new in newRefs, and ON CONFLICT DO
                    // NOTHING leaves any conflicting row in place instead of raising an error.
                    // Example: oldRefs [1, 2] and newRefs [2, 3] delete 1, insert 3 and leave 2
                    // alone. dictCode is written only on inserted rows.
                    DataAccess.ExecuteNonQuery(
                        "INSERT INTO obj_property_refer (obj_code, prop_code, user_id, dict_code, link) VALUES (@obj, @prop, @user, @dict, @link) ON CONFLICT DO NOTHING",
                        DataAccess.Param("obj", objCode), DataAccess.Param("prop", propCode), DataAccess.Param("user", user),
                        DataAccess.Param("dict", dictCode), DataAccess.Param("link", link));
                }
            }
        }
    }
}
