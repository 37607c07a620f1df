/*
 * Prepares the data for editing a user's object access rights: the ObjAccessMask bits with their
 * labels, and the navigator tree including objects the user cannot reach. Calls go Configure,
 * BuildDataModel, ConfigureView, then Draw, which reads the fields the others set. UserLogin turns
 * the user's id into the login the access tables key on.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Multithreading;
using Allabex.Core.Nodes;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.Access
{
    /// <summary>
    /// Права доступа пользователя к объектам: варианты прав (биты ObjAccessMask) и дерево объектов
    /// навигатора с доступом пользователя.
    /// </summary>
    public class AccessObjController
    {
        private const string NAVIGATOR_ROOT = "NAVIGATOR";

        private IAccessObjViewUI m_view;
        private int m_userId;
        private string m_userName;
        private AccessOptions m_options;
        private ITreeStruct<ILeaf> m_tree;

        public void Configure(int userId, string userName, string objCode)
        {
            m_userId = userId;
            m_userName = userName;
        }

        public bool BuildDataModel(IBackgroundHandler bghandler, ref object result, params object[] args)
        {
            m_options = new AccessOptions();
            // Each Value is one ObjAccessMask bit, so a stored access value combines them.
            m_options.Items.Add(new AccessOptions.Option { Name = "Просмотр", Value = (int)ObjAccessMask.Select });
            m_options.Items.Add(new AccessOptions.Option { Name = "Изменение", Value = (int)ObjAccessMask.Update });
            m_options.Items.Add(new AccessOptions.Option { Name = "Добавление записей", Value = (int)ObjAccessMask.MayInsert });
            m_options.Items.Add(new AccessOptions.Option { Name = "Редактирование записей", Value = (int)ObjAccessMask.MayUpdate });
            m_options.Items.Add(new AccessOptions.Option { Name = "Удаление записей", Value = (int)ObjAccessMask.MayDelete });
            // Loaded by the login stored for m_userId; m_userName only goes to the view.
            m_tree = ObjectsTree.LoadForAccess(UserLogin(m_userId), NAVIGATOR_ROOT);
            // Always reports success; failures come as exceptions from the database or UserLogin.
            result = m_tree;
            return true;
        }

        public void ConfigureView(IAccessObjViewUI view)
        {
            m_view = view;
        }

        public void Draw()
        {
            m_view.Configure(m_options);
            m_view.Draw(m_tree, m_userId, m_userName);
        }

        /// <summary>
        /// Имя входа пользователя по его номеру.
        /// </summary>
        internal static string UserLogin(int userId)
        {
            var login = DataAccess.ExecuteScalar("SELECT login FROM users WHERE id = @id", DataAccess.Param("id", userId)) as string;
            // Null covers both an unknown id and a NULL login.
            if (login == null)
            {
                throw new ArgumentException("Пользователь не найден", "userId");
            }
            return login;
        }
    }
}
