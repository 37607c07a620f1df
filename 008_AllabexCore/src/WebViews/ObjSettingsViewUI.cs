/*
 * Fills a settings page with a tree of nodes built from a tree model and a combo of users bound to
 * a small table with one extra entry. Only the Draw overload taking a model and a user list does
 * work; the parameterless Draw and SaveComplete throw NotSupportedException, and several other
 * overrides do nothing. CallHandler keeps its subscribers in a private delegate combined under a
 * lock.
 */
using System;
using System.Collections.Generic;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Views.EventHandlers;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Allabex.Core.Logging;
using Infragistics.WebUI.UltraWebNavigator;
using System.Web;
using Allabex.Core.WebViews.UIBuilders;
using Infragistics.WebUI.WebCombo;
using System.Data;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.DomainObjects.Settings;

namespace Allabex.Core.WebViews
{
    public class ObjSettingsViewUI : BaseObjSettingsViewUI
    {
        #region Поля классы

        private bool m_bOK;

        private Allabex.Core.DomainObjects.Settings.ObjProperty m_curProp;
        private UltraWebTree m_ultraTree;
        private WebCombo m_UserList;

        private bool m_saveExecuting;
        #endregion

        #region Свойства класса
        public UltraWebTree UltraWebTree
        {
            get { return m_ultraTree; }
            set { m_ultraTree = value; }
        }

        public WebCombo UserList
        {
            get { return m_UserList; }
            set { m_UserList = value; }
        }
        #endregion

        #region Методы класса

        public override void Configure()
        {
        }

        public override void Draw()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the tree, then binds the combo; UltraWebTree and UserList must be set before the
        /// call.
        /// </summary>
        public override void Draw(ITreeStruct<Allabex.Core.DomainObjects.Nodes.ILeaf> treeModel, Allabex.Core.DomainObjects.UserList userList)
        {

            UltraWebTree treeView = UltraWebTree;
            TreeBuilder<ILeaf>.Build(treeView, treeModel, false);
            // Selects the first root node when the tree has nodes and none is selected yet; an
            // empty tree stays unselected.
            if (treeView.Nodes != null && treeView.Nodes.Count > 0 && treeView.SelectedNode == null)
            {
                treeView.SelectedNode = treeView.Nodes[0];
            }

            m_userList = userList;
            UserList.DataSource = GetUserList(m_userList);
            UserList.DataTextField = "Name";
            UserList.DataValueField = "ID";
            UserList.DataBind();
            // Index 0 is the first user row, or the extra "Весь год" row when the list is empty.
            UserList.SelectedIndex = 0;
            UserList.DropDownLayout.RowSelectors = RowSelectors.No;
            // The combo's first child control is treated as its drop-down grid, so that headers
            // can be hidden, only a vertical scroll bar shown and the name column widened to the
            // full width.
            UltraWebGrid grid = (UltraWebGrid)UserList.Controls[0];
            if (grid != null)
            {
                grid.DisplayLayout.ActivationObject.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
                grid.DisplayLayout.ScrollBarView = ScrollBarView.Vertical;
                grid.DisplayLayout.ColHeadersVisibleDefault = ShowMarginInfo.No;
                grid.Columns.FromKey("Id").Hidden = true;
                grid.Columns.FromKey("Name").Width = System.Web.UI.WebControls.Unit.Percentage(100);
                grid.Columns.FromKey("Name").CellStyle.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(0);
            }
        }

        /// <summary>
        /// Converts the user list into an ID/Name table in the enumeration order of Items.Keys,
        /// then appends a row with ID 4 and name "Весь год". For example, keys 1 and 2 give rows 1,
        /// 2 and 4, and a key of 4 in the list would give two rows with ID 4.
        /// </summary>
        private static DataTable GetUserList(Allabex.Core.DomainObjects.UserList userList)
        {
            DataTable table = new DataTable("UserList");
            DataColumn columnid = new DataColumn("ID", typeof(int));
            DataColumn columnname = new DataColumn("Name", typeof(string));
            table.Columns.Add(columnid);
            table.Columns.Add(columnname);
            DataRow row;

            foreach (int user in userList.Items.Keys)
            {
                row = table.NewRow();
                // The string is stored in an int column, and DataRow converts it back to the
                // number.
                row["ID"] = user.ToString();
                row["Name"] = userList[user];
                table.Rows.Add(row);
            }
            row = table.NewRow();
            row["ID"] = 4;
            row["Name"] = "Весь год";
            table.Rows.Add(row);

            // Marks all rows unchanged before the table is handed to the combo.
            table.AcceptChanges();
            return table;
        }

        public override void DrawBranch(Allabex.Core.Nodes.ITreeStruct<Allabex.Core.DomainObjects.Nodes.ILeaf> treeModel, object node)
        {
        }

        private static void PrepareProperties(Allabex.Core.DomainObjects.PropertiesStructure objProperties)
        {
        }

        public override void DrawProperties(Allabex.Core.DomainObjects.PropertiesStructure objProperties)
        {
            PrepareProperties(objProperties);
        }

        public override void SaveComplete(bool result, string message, Exception exception)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Обработчики событий

        private ViewEH m_callHandler;

        public override event ViewEH CallHandler
        {
            add
            {
                // The lock makes concurrent adds and removes on m_callHandler apply one after
                // another. Removing a handler that was never added leaves the delegate unchanged,
                // and removing the last one leaves null.
                lock (this)
                {
                    m_callHandler = (ViewEH)Delegate.Combine(m_callHandler, value);
                }
            }
            remove
            {
                lock (this)
                {
                    m_callHandler = (ViewEH)Delegate.Remove(m_callHandler, value);
                }
            }
        }

        public override void NodeHandler()
        {
        }

        #endregion
    }

}
