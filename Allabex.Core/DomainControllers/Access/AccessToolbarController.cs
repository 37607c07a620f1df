/*
 * Loads and saves one user's access to the items under a single object. BuildDataModel reads that
 * object's subtree, zero-access items included, for the view Draw fills; SavePermissions writes
 * the leaves placed in Permissions back to user_access, one upsert per leaf.
 */
using System;
using System.Collections.Generic;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Multithreading;
using Allabex.Core.Nodes;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.Access
{
    /// <summary>
    /// Права доступа пользователя к кнопкам панели инструментов: дерево объекта с его пунктами
    /// (таблица objects) и доступ пользователя к ним (таблица user_access).
    /// </summary>
    [Serializable]
    public class AccessToolbarController
    {
        /// <summary>
        /// Not serialized; after deserializing, ConfigureView must run again before Draw.
        /// </summary>
        [NonSerialized]
        private IAccessToolbarViewUI m_view;
        private int m_userId;
        private string m_userName;
        private string m_objCode;
        private string m_objName;
        private ITreeStruct<ILeaf> m_tree;

        /// <summary>
        /// Права на сохранение: код объекта, доступ (Access) и доступ по умолчанию (AccessBase).
        /// </summary>
        public List<ILeaf> Permissions { get; set; }

        public void Configure(int userId, string userName, string objCode, string objName, string objFilter)
        {
            m_userId = userId;
            m_userName = userName;
            m_objCode = objCode;
            m_objName = objName;
        }

        public bool BuildDataModel(IBackgroundHandler bghandler, ref object result, params object[] args)
        {
            // The root is searched only among objects without a parent, so any other code gives an
            // empty tree.
            m_tree = ObjectsTree.LoadForAccess(AccessObjController.UserLogin(m_userId), m_objCode);
            result = m_tree;
            return true;
        }

        public void ConfigureView(IAccessToolbarViewUI view)
        {
            m_view = view;
        }

        public void Draw()
        {
            m_view.Draw(m_tree, m_userId, m_userName, m_objCode, m_objName);
        }

        /// <summary>
        /// Сохраняет права Permissions пользователя.
        /// </summary>
        public bool SavePermissions(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            var login = AccessObjController.UserLogin(m_userId);
            foreach (var leaf in Permissions)
            {
                // The link is found by code: an unknown code writes nothing and a repeated code
                // writes every match. ON CONFLICT needs a unique constraint on (login, link) and
                // replaces only access.
                DataAccess.ExecuteNonQuery(
                    "INSERT INTO user_access (login, link, access) SELECT @login, link, @access FROM objects WHERE code = @code " +
                    "ON CONFLICT (login, link) DO UPDATE SET access = EXCLUDED.access",
                    DataAccess.Param("login", login), DataAccess.Param("access", leaf.Access), DataAccess.Param("code", leaf.Code));
            }
            // Counts leaves submitted, not rows written; each statement runs on its own
            // connection, so rows saved before a failure remain.
            result = Permissions.Count;
            return true;
        }
    }
}
