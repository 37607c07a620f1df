/*
 * Builds navigator trees from the objects table for one user. One query reads every object with
 * the user's access, where a user_access row overrides access_base, plus its parent's code; rows
 * are grouped by parent link in ord then link order, and a root row is chosen by code. Build walks
 * down from that root, turning rows into Leaf objects and filtering them by access and by whether
 * they are context menu items. The public methods pick the filter mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Data
{
    /// <summary>
    /// Загрузка дерева объектов (таблица objects) с доступом пользователя (таблица user_access).
    /// Объекты без доступа (0) в дерево не входят.
    /// </summary>
    internal static class ObjectsTree
    {
        /// <summary>
        /// LEFT JOIN keeps objects the user has no row for; COALESCE then falls back to
        /// access_base, e.g. base 3 with a user row of 0 gives 0, without a row gives 3.
        /// </summary>
        private const string SQL =
            "SELECT o.link, o.parent_link, o.rel_id, o.code, o.name, o.image, o.selected_image, o.plugin_name, " +
            "o.plugin_name_web, o.link_var, o.hot_key, o.node_type, o.node_style, o.mask, o.access_base, " +
            "COALESCE(ua.access, o.access_base) AS access, p.code AS parent_code " +
            "FROM objects o LEFT JOIN user_access ua ON ua.link = o.link AND ua.login = @login " +
            "LEFT JOIN objects p ON p.link = o.parent_link ORDER BY o.ord, o.link";

        /// <summary>
        /// Дерево под корневым объектом с кодом rootCode (без пунктов контекстных меню).
        /// </summary>
        public static ITreeStruct<ILeaf> Load(string userName, string rootCode)
        {
            return Load(userName, rootCode, false);
        }

        /// <summary>
        /// Пункты контекстного меню объекта с кодом code.
        /// </summary>
        public static ITreeStruct<ILeaf> LoadContextMenu(string userName, string code)
        {
            return Load(userName, code, true);
        }

        /// <summary>
        /// Дерево под объектом с кодом rootCode вместе с самим объектом, включая объекты без доступа
        /// (для назначения прав доступа пользователю).
        /// </summary>
        public static ITreeStruct<ILeaf> LoadForAccess(string userName, string rootCode)
        {
            return Load(userName, rootCode, false, true);
        }

        private static ITreeStruct<ILeaf> Load(string userName, string rootCode, bool contextMenu)
        {
            return Load(userName, rootCode, contextMenu, false);
        }

        private static ITreeStruct<ILeaf> Load(string userName, string rootCode, bool contextMenu, bool forAccess)
        {
            // The whole table is read on every call; a null user name is sent as an empty login.
            var table = DataAccess.Fill(SQL, DataAccess.Param("login", userName ?? string.Empty));
            var children = new Dictionary<int, List<DataRow>>();
            foreach (DataRow row in table.Rows)
            {
                // Top-level rows stay out of the map, so they can only be reached as a root.
                if (row["parent_link"] == DBNull.Value)
                {
                    continue;
                }
                List<DataRow> list;
                var parent = Convert.ToInt32(row["parent_link"]);
                if (!children.TryGetValue(parent, out list))
                {
                    children.Add(parent, list = new List<DataRow>());
                }
                list.Add(row);
            }

            var tree = new TreeStruct<ILeaf>();
            DataRow root = null;
            foreach (DataRow row in table.Rows)
            {
                // When codes repeat, the first in query order wins. A tree root must be top-level;
                // a context menu may start at any object with that code.
                if ((string)row["code"] == rootCode && (contextMenu || row["parent_link"] == DBNull.Value))
                {
                    root = row;
                    break;
                }
            }
            if (root == null)
            {
                // An unknown code yields an empty tree, not an error.
                return tree;
            }
            // Here the root itself is the single top item and its access is not checked; otherwise
            // its children become the top items and the root is left out.
            if (forAccess)
            {
                var rootLeaf = CreateLeaf(root);
                foreach (var leaf in Build(rootLeaf.Id, children, false, true))
                {
                    rootLeaf.Items.Add(leaf);
                }
                tree.Items.Add(rootLeaf);
                return tree;
            }
            foreach (var leaf in Build(Convert.ToInt32(root["link"]), children, contextMenu))
            {
                tree.Items.Add(leaf);
            }
            return tree;
        }

        private static IEnumerable<ILeaf> Build(int parent, Dictionary<int, List<DataRow>> children, bool contextMenu)
        {
            return Build(parent, children, contextMenu, false);
        }

        /// <summary>
        /// An iterator: rows are read only as the caller enumerates, which the foreach loops here
        /// do at once.
        /// </summary>
        private static IEnumerable<ILeaf> Build(int parent, Dictionary<int, List<DataRow>> children, bool contextMenu, bool forAccess)
        {
            List<DataRow> rows;
            if (!children.TryGetValue(parent, out rows))
            {
                yield break;
            }
            foreach (var row in rows)
            {
                var leaf = CreateLeaf(row);
                // Zero access hides a node unless forAccess; the type test keeps only context menu
                // items in menu mode and drops them in every other mode.
                if ((leaf.Access == 0 && !forAccess) || (leaf.NodeType == NodeType.ContextMenuItem) != contextMenu)
                {
                    continue;
                }
                // Recursion runs only under kept leaves, so a hidden node hides its subtree, e.g.
                // access 0 on link 5 drops children with access 7. Context menu items go one level
                // deep.
                if (!contextMenu)
                {
                    foreach (var child in Build(leaf.Id, children, false, forAccess))
                    {
                        leaf.Items.Add(child);
                    }
                }
                yield return leaf;
            }
        }

        private static Leaf CreateLeaf(DataRow row)
        {
            // Access is the user's effective value from COALESCE and AccessBase the object's
            // default; a NULL rel_id becomes null, and as turns NULL text columns into null.
            return new Leaf
                       {
                           Id = Convert.ToInt32(row["link"]),
                           Link = Convert.ToString(row["link"]),
                           RelID = row["rel_id"] == DBNull.Value ? null : Convert.ToString(row["rel_id"]),
                           ParentCode = row["parent_code"] as string,
                           Code = (string)row["code"],
                           Name = row["name"] as string,
                           Image = row["image"] as string,
                           SelectedImage = row["selected_image"] as string,
                           PluginName = row["plugin_name"] as string,
                           PluginNameWeb = row["plugin_name_web"] as string,
                           Link_Var = row["link_var"] as string,
                           HotKey = row["hot_key"] as string,
                           NodeType = (NodeType)Convert.ToInt32(row["node_type"]),
                           NodeStyle = (UINodeStyle)Convert.ToInt32(row["node_style"]),
                           Mask = (ViewMask)Convert.ToInt32(row["mask"]),
                           AccessBase = Convert.ToInt32(row["access_base"]),
                           Access = Convert.ToInt32(row["access"])
                       };
        }
    }
}
