/*
 * Drives ObjSettingsController with a test view that keeps the drawn tree and a property bag, so
 * the test can read and write properties through TypeDescriptor as a property grid would. Values
 * written to the bag reach the controller's model. SaveProperties stores them for one user id, and
 * a fresh Open for each login shows that they were stored for that user only. A second test checks
 * that saving refer links replaces the old list with the new one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers.Settings;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Allabex.Core.Views.EventHandlers;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// Settings.aspx: the objects tree, the users and the properties of an object, edited through
    /// the property bag of the view and saved for a user.
    /// </summary>
    public class ObjSettingsTests : IClassFixture<TestDatabase>, IDisposable
    {
        private readonly TestDatabase m_db;

        public ObjSettingsTests(TestDatabase db)
        {
            m_db = db;
            // xUnit builds a new instance for each test, so every test starts connected as admin.
            ConnectionSettings.Current = new ConnectionSettings { UserName = "admin", Password = "admin" };
        }

        public void Dispose()
        {
            ConnectionSettings.Current = null;
        }

        /// <summary>
        /// A view that shows the properties in a PropertyBag, as WebObjSettingsViewUI does.
        /// </summary>
        private class BagView : BaseObjSettingsViewUI
        {
            /// <summary>
            /// Exposes the base view's property bag, which DrawProperties below fills.
            /// </summary>
            public PropertyBag Bag { get { return m_propBag; } }
            public ITreeStruct<ILeaf> Tree;
            public override event ViewEH CallHandler;
            public override void Configure() { }
            public override void Draw() { }
            /// <summary>
            /// Keeps the tree model for the assertions and hands the user list to the base view's
            /// field.
            /// </summary>
            public override void Draw(ITreeStruct<ILeaf> treeModel, UserList userList) { Tree = treeModel; m_userList = userList; }
            public override void DrawBranch(ITreeStruct<ILeaf> treeModel, object node) { }
            public override void SaveComplete(bool result, string message, Exception exception) { }

            public override void DrawProperties(PropertiesStructure objProperties)
            {
                m_objProperties = objProperties;
                // Each ObjProperty becomes a string-typed spec named by its display name, grouped
                // by category and carrying its current value. SetProperty from the base view
                // completes the spec. The bag's GetValue and SetValue events go to the base view's
                // handlers, so reads and writes through TypeDescriptor pass through them.
                m_propBag = new PropertyBag();
                m_propBag.GetValue += bag_GetValue;
                m_propBag.SetValue += bag_SetValue;
                foreach (ObjProperty objProperty in objProperties.Items.Values)
                {
                    var prop = new PropertySpec(objProperty.Name, typeof(string), objProperty.Category, null, objProperty.Value);
                    SetProperty(prop, objProperty);
                    m_propBag.Properties.Add(prop);
                }
            }
        }

        /// <summary>
        /// Runs the controller through these steps in order: configure, attach the view, build and
        /// draw the objects tree, load the properties of DICTIONARY_SORG for the given login, then
        /// build and draw the properties model into the bag.
        /// </summary>
        private static ObjSettingsController Open(BagView view, string user)
        {
            var ctrl = new ObjSettingsController();
            object result;
            ctrl.Configure("");
            ctrl.ConfigureView(view);
            ctrl.BuildDataModel(null, out result);
            ctrl.Draw();
            ctrl.GetProperty("DICTIONARY_SORG", string.Empty, user, 0);
            ctrl.BuildPropertiesDataModel(null, out result, new[] { "DICTIONARY_SORG", string.Empty });
            ctrl.DrawProperties();
            return ctrl;
        }

        [Fact]
        public void PropertiesLoadEditAndSaveForAUser()
        {
            m_db.AddUser("reader", "secret");
            var view = new BagView();
            var ctrl = Open(view, "admin");

            // The top of the tree holds REVIZ and DICTIONARY in that order, and the user list,
            // which maps ids to logins, includes the user just added.
            Assert.Equal(new[] { "REVIZ", "DICTIONARY" }, view.Tree.Items.Select(l => l.Code));
            Assert.Contains("reader", ctrl.Model.Users.Items.Values);
            var properties = TypeDescriptor.GetProperties(view.Bag);
            // The bag shows choices by their display text, such as "Нет" for no and "По
            // наименованию" for by name, while the saved values read below are codes such as "1"
            // and "CODE".
            Assert.Equal(50, properties["Строк на странице"].GetValue(view.Bag));
            Assert.Equal("Нет", properties["Показывать удаленные"].GetValue(view.Bag));
            Assert.Equal("По наименованию", properties["Сортировка"].GetValue(view.Bag));

            // Writes through the descriptors go through the bag's SetValue handler into the model;
            // SaveProperties then stores them under admin's user id, looked up by login.
            properties["Показывать удаленные"].SetValue(view.Bag, "Да");
            properties["Сортировка"].SetValue(view.Bag, "По коду");
            var adminId = ctrl.Model.Users.Items.First(u => u.Value == "admin").Key;
            ctrl.Model.SaveProperties(adminId);

            // Reopening as admin shows the new codes, while reader still has "0", so the save
            // applies to one user only.
            var saved = Open(new BagView(), "admin").Model.Properties.Items.Values.ToDictionary(p => p.Code, p => p.Value);
            Assert.Equal("1", saved["SHOW_DELETED"]);
            Assert.Equal("CODE", saved["SORT"]);
            var other = Open(new BagView(), "reader").Model.Properties.Items.Values.ToDictionary(p => p.Code, p => p.Value);
            Assert.Equal("0", other["SHOW_DELETED"]);
        }

        [Fact]
        public void ReferLinksAreReplaced()
        {
            // The first save starts from an empty old list and writes links 1 and 2; the second
            // passes those back as the old list, with 2 and 3 as the new one.
            ObjSettingsManager.SaveRefer("DICTIONARY_SORG", "ORGS", "DICTIONARY_SORG", new System.Collections.Generic.List<int>(), new System.Collections.Generic.List<int> { 1, 2 }, 0);
            var old = ObjSettingsManager.GetRefer("DICTIONARY_SORG", "ORGS", 0);

            ObjSettingsManager.SaveRefer("DICTIONARY_SORG", "ORGS", "DICTIONARY_SORG", old, new System.Collections.Generic.List<int> { 2, 3 }, 0);

            // The result is exactly 2 and 3, in that order: 1 is gone, 2 is kept once and 3 is
            // added.
            Assert.Equal(new[] { 2, 3 }, ObjSettingsManager.GetRefer("DICTIONARY_SORG", "ORGS", 0));
        }
    }
}
