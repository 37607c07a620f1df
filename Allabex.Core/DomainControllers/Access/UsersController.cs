/*
 * Loads every user and every user group into two in-memory lists of UserInfo and passes both to a
 * view. BuildDataModel must run before Draw, and ConfigureView must set the view before Draw,
 * because Draw reads both lists and the view field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.Multithreading;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.Access
{
    /// <summary>
    /// Список пользователей (таблица users) и групп пользователей (таблица user_groups).
    /// </summary>
    public class UsersController
    {
        private IUsersViewUI m_view;
        private List<UserInfo> m_users = new List<UserInfo>();
        private List<UserInfo> m_groups = new List<UserInfo>();

        /// <summary>
        /// Each call replaces both lists. Only the users list goes out through result; the groups
        /// stay in the field for Draw. bghandler and args are not used.
        /// </summary>
        public bool BuildDataModel(IBackgroundHandler bghandler, ref object result, params object[] args)
        {
            m_users = Load("SELECT id, login AS name, note FROM users ORDER BY login");
            m_groups = Load("SELECT id, name, note FROM user_groups ORDER BY name");
            result = m_users;
            return true;
        }

        public void ConfigureView(IUsersViewUI view)
        {
            m_view = view;
        }

        public void Draw()
        {
            m_view.Draw(m_users, m_groups);
        }

        /// <summary>
        /// Each query must alias its display column as "name". A null note becomes null, but a null
        /// name makes the string cast throw.
        /// </summary>
        private static List<UserInfo> Load(string sql)
        {
            var list = new List<UserInfo>();
            foreach (DataRow row in DataAccess.Fill(sql).Rows)
            {
                list.Add(new UserInfo
                             {
                                 UserId = Convert.ToInt32(row["id"]),
                                 Name = (string)row["name"],
                                 Note = row["note"] as string
                             });
            }
            return list;
        }
    }
}
