/*
 * Web form of the object-settings view, holding an object tree, a user drop-down list and a
 * property grid. A page injects these through the write-only setters, or Configure creates the
 * tree and list. The expected order is Configure, then Draw to fill the tree and user list, then
 * DrawProperties to load one object's properties into the grid. SaveProperties raises CallHandler
 * with a SAVE request naming the save plugin and the current user.
 */
using System;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebNavigator;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Nodes;
using Allabex.Core.Utils;
using Allabex.Core.Views;
using Allabex.Core.Views.EventHandlers;
using Allabex.Core.WebControls;


namespace Allabex.Core.WebViews
{
    [Serializable]
    public class WebObjSettingsViewUI : BaseObjSettingsViewUI
    {
        /// <summary>
        /// Each plugin reference has the form type name, '@', then assembly path.
        /// </summary>
        private const string PLUGIN_GET_PROPERTIES = "Allabex.Core.WebPlugins.GetObjProperties@bin\\Allabex.Core.WebPlugins.dll";
        private const string PLUGIN_RESET_PROPERTY = "Allabex.Core.Plugins.ResetProperty@Allabex.Core.Plugins.dll";
        private const string PLUGIN_SAVE_PROPERTIES = "Allabex.Core.WebPlugins.SaveProperties@bin\\Allabex.Core.WebPlugins.dll";

        private readonly WebTreeViewUI m_treeView = new WebTreeViewUI();
        private string m_user;
        private ObjProperty m_curProp;
        private DropDownList m_DropDownList;
        private PropertyGrid m_PropertyGrid;
        private bool m_saveExecuting;
        private UltraWebTree m_ultraWebTree;

        public override void Draw()
        {
        }

        public WebTreeViewUI GetTreeView()
        {
            return m_treeView;
        }

        public override event ViewEH CallHandler;

        public override void Configure()
        {
            // Controls injected before Configure are kept and only missing ones are created; the
            // tree font is set either way.
            if (m_ultraWebTree == null) {
                m_ultraWebTree = new UltraWebTree();
            }
            if (m_DropDownList == null) {
                m_DropDownList = new DropDownList();
            }
            m_ultraWebTree.Font.Name = "MS Sans Serif";
            m_ultraWebTree.Font.Size = 10;
        }

        public override void Draw(ITreeStruct<ILeaf> treeModel, UserList userList)
        {
            // The shared tree view draws into whichever UltraWebTree this view holds, so Configure
            // or SetObjectTree must come first.
            m_treeView.UltraWebTree = m_ultraWebTree;
            m_treeView.Draw(treeModel);

            m_userList = userList;
            // User names are appended to the drop-down without clearing it, so drawing twice lists
            // each name twice.
            foreach (string listItem in userList.Items.Values) {
                m_DropDownList.Items.Add(listItem);
            }
            m_DropDownList.DataBind();
        }

        public override void DrawBranch(ITreeStruct<ILeaf> treeModel, object node)
        {

        }

        /// <summary>
        /// Процедура отрисовки параметров.
        /// </summary>
        /// <param name="objProperties">Свойства объекта.</param>
        public override void DrawProperties(PropertiesStructure objProperties)
        {
            if (objProperties == null) {
                return;
            }
            m_objProperties = objProperties;
            // A fresh PropertyBag replaces the previous one on every call, and its value handlers
            // are attached before any properties are added.
            m_propBag = new PropertyBag();
            m_propBag.GetValue += bag_GetValue;
            m_propBag.SetValue += bag_SetValue;
            foreach (ObjProperty objProperty in objProperties.Items.Values) {
                // Every property is exposed as a string, grouped by its Category and defaulting to
                // its current Value.
                var prop = new PropertySpec(objProperty.Name, typeof(string), objProperty.Category, null, objProperty.Value);
                SetProperty(prop, objProperty);
                m_propBag.Properties.Add(prop);
            }
            // The grid must already be set through ObjectPropertyGrid; the bag becomes its
            // selected object after the refresh.
            RefreshPropGrid();
            m_PropertyGrid.SelectedObject = m_propBag;
        }

        public override void SaveComplete(bool result, string message, Exception exception)
        {
        }

        public void SaveComplete(bool result, string message)
        {
        }

        public void PropertyHandler(PropertiesStructure objProperties)
        {
            foreach (ObjProperty item in objProperties.Items.Values) {
                // Each listed data type gets the assembly-qualified name of ReferTypeConverter as
                // its TypeName, and any other type keeps its existing TypeName.
                switch (item.DataType) {
                    case "FMT_PRIM":
                        item.TypeName = typeof(Configuration.ReferTypeConverter).AssemblyQualifiedName;
                        break;
                    case "OPERATION":
                        item.TypeName = typeof(Configuration.ReferTypeConverter).AssemblyQualifiedName;
                        break;
                    case "REFER":
                    case "SINGLE_REFER":
                    case "REFER_01":
                    case "REFER_02":
                        item.TypeName = typeof(Configuration.ReferTypeConverter).AssemblyQualifiedName;
                        break;
                }
            }
        }

        public bool SaveProperties()
        {
            // With no subscriber nothing is sent and false is returned; true only means the save
            // request was raised.
            if (CallHandler == null) {
                return false;
            }
            m_saveExecuting = true;
            CallHandler(this, new ViewEventArgs2("SAVE", PLUGIN_SAVE_PROPERTIES, m_user));
            return true;
        }

        #region Accessors

        public UltraWebTree SetObjectTree
        {
            set { m_ultraWebTree = value; }
        }

        public DropDownList SetUserDropDownList
        {
            set { m_DropDownList = value; }
        }

        public PropertyGrid ObjectPropertyGrid
        {
            get { return m_PropertyGrid; }
            set { m_PropertyGrid = value; }
        }

        public UserList SetUserList
        {
            set { m_userList = value; }
        }

        public string SetUser
        {
            set { m_user = value; }
        }

        #endregion
    }
}
