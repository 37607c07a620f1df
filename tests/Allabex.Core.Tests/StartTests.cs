/*
 * Tests connection start-up: project class, navigator tree with the user's rights, main menu,
 * saved grid and toolbar settings, user data, and running plug-ins. The database fixture is shared
 * by every test of the class, but xUnit builds a new instance per test. So the constructor
 * connects as admin before each test, and Dispose disconnects afterwards. Dispose also clears the
 * static connection hook and ConnectionSettings.Current, so no test inherits another's state.
 */
using System;
using System.Collections;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainControllers.UI;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Enum;
using Allabex.Core.Personalization;
using Allabex.Core.Plugins;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// Navigator.aspx and the start-up plug-in: project class, objects tree, main menu,
    /// saved grid and toolbar settings of the connected user.
    /// </summary>
    public class StartTests : IClassFixture<TestDatabase>, IDisposable
    {
        private readonly TestDatabase m_db;
        private readonly ConnectionSettings m_settings;

        public StartTests(TestDatabase db)
        {
            m_db = db;
            // The licence row is rewritten for every test with a date one day ahead, so the
            // CheckLicenseDate hook set on the next line lets Connect succeed.
            m_db.Execute("DELETE FROM license");
            m_db.Execute("INSERT INTO license (license_date) VALUES (current_date + 1)");
            // AfterConnect is static and is called on every connect, so Dispose sets it back to
            // null.
            RegController.AfterConnect = DatabaseController.CheckLicenseDate;
            m_settings = new ConnectionSettings { UserName = "admin", Password = "admin", ClientId = "PC1", AppName = "" };
            var ctrl = new RegController(m_settings);
            // Complex 1 is the one whose project class the tests below assert.
            ctrl.SetComplex(1, "Ревизор", "web");
            ctrl.Connect();
        }

        public void Dispose()
        {
            // A fresh controller over the same settings is enough to end the session opened in the
            // constructor.
            new RegController(m_settings).Disconnect(false);
            RegController.AfterConnect = null;
            ConnectionSettings.Current = null;
        }

        [Fact]
        public void ProjectClassLoadsForTheChosenComplex()
        {
            var projectClass = ProjectClassController.ProjectClass;

            Assert.Equal("Ревизор", projectClass.Name);
            Assert.Equal("1.0", projectClass.DbVersion);
            Assert.Equal("MAINMENU", projectClass.MainMenuQuery);
            Assert.Equal("Allabex.Revizor.WebPlugins.RKSStartUpPlugin", projectClass.StartUpMethodWeb);
        }

        [Fact]
        public void ObjectsTreeLoadsWithTheUsersAccess()
        {
            // ON CONFLICT DO NOTHING is needed because the fixture database outlives this test.
            // The tree must then leave out link 6 (access 0) and show DICTIONARY_SORG with access
            // 3.
            m_db.Execute("INSERT INTO user_access (login, link, access) VALUES ('admin', 6, 0), ('admin', 5, 3) ON CONFLICT DO NOTHING");
            var ctrl = new NavigatorController(m_settings);
            object result;

            // PrepareModel must run before BuildDataModel, which fills ctrl.Model. Its out value
            // is not used here.
            ctrl.PrepareModel();
            ctrl.BuildDataModel(null, out result);

            Assert.Equal(new[] { "REVIZ", "DICTIONARY" }, ctrl.Model.Tree.Items.Select(l => l.Code));
            var dictionary = ctrl.Model.GetLeafByLink("4");
            var sorg = dictionary.Items.Single(l => l.Code == "DICTIONARY_SORG");
            Assert.Equal(3, sorg.Access);
            Assert.Equal(31, sorg.AccessBase);
            Assert.Equal("DICTIONARY", sorg.ParentCode);
            Assert.Empty(sorg.Items);
            Assert.DoesNotContain(dictionary.Items, l => l.Code == "DICTIONARY_SPERSON");   // no access: not in the tree
            Assert.Null(ctrl.Model.GetLeafByLink("6"));

            // Menu arguments for one leaf: its code and node type, the "NAVIGATOR" source and no
            // caching. GetLeafMenu needs the connection settings attached first.
            var args = CommandArgumentsBuilder.Create(new object[] { "DICTIONARY_SORG", NodeType.Object }, "NAVIGATOR", CACHE_MODE.None);
            args.SetConnectionSettings(m_settings);
            Assert.Equal("SETTINGS_SORG", Assert.Single(ctrl.GetLeafMenu(args).Items).Code);
        }

        [Fact]
        public void MainMenuLoadsFromTheProjectClassQuery()
        {
            var ctrl = new MainMenuController();
            object result;

            // The menu query name is "MAINMENU", taken from the project class loaded at connect.
            ctrl.PrepareModel(ProjectClassController.ProjectClass.MainMenuQuery);
            ctrl.BuildDataModel(null, out result);

            Assert.Equal(new[] { "MENU_SERVICE", "MENU_HELP", "MENU_ADMIN" }, ctrl.Model.Items.Select(l => l.Code));
            Assert.Equal(3, ctrl.Model.Items[0].Items.Count);
            Assert.Equal(UINodeStyle.DROPDOWN, ctrl.Model.Items[0].NodeStyle);
        }

        [Fact]
        public void SavedGridAndToolbarSettingsLoadForTheUser()
        {
            // Profiles are stored per login and per key. Each read below uses a new Profile
            // instance, so the values can only come from storage.
            var grids = new Profile<GridSettings>("admin");
            grids.Add("GRID_REVIZ", new GridSettings
                                        {
                                            PageSize = 25,
                                            Band = new[] { new GridSettingsBand { Column = new[] { new GridSettingsBandColumn { key = "NAME", order = 2, width = 120, visibility = true, sorting = "Ascending" } } } }
                                        });
            new Profile<ToolbarSettings>("admin").Add("TOOLBAR_MenuToolbar", new ToolbarSettings { Visibility = true, Button = new[] { new ToolbarSettingsButton { Key = "MENU_ABOUT16", Checked = true } } });

            var grid = new Profile<GridSettings>("admin").Get("GRID_REVIZ");
            Assert.Equal(25, grid.PageSize);
            Assert.Equal("NAME", grid.Band[0].Column[0].key);
            Assert.Equal(120, grid.Band[0].Column[0].width);
            var toolbar = new Profile<ToolbarSettings>("admin").Get("TOOLBAR_MenuToolbar");
            Assert.True(toolbar.Visibility);
            Assert.Equal("MENU_ABOUT16", toolbar.Button[0].Key);
            // A different login does not see admin's settings.
            Assert.Null(new Profile<GridSettings>("other").Get("GRID_REVIZ"));

            // Clear(false) on a profile of the same login removes the saved grid, yet one profile
            // row for admin remains.
            var profile = new Profile<object>("admin");
            profile.CreateProfileFolder("");
            profile.Clear(false);
            Assert.Null(grids.Get("GRID_REVIZ"));
            Assert.Equal(1L, (long)m_db.Scalar("SELECT count(*) FROM profile WHERE login = 'admin'"));
        }

        [Fact]
        public void StoreUserDataFillsTheRevizorUser()
        {
            // With org and region empty, StoreUserData sets User.IsError. Once both are filled, it
            // copies them into User and clears the error.
            m_db.Execute("UPDATE users SET org = NULL, region = NULL WHERE login = 'admin'");
            DatabaseController.StoreUserData();
            Assert.True(User.IsError);

            m_db.Execute("UPDATE users SET org = 12, region = 3 WHERE login = 'admin'");
            DatabaseController.StoreUserData();

            Assert.False(User.IsError);
            Assert.Equal(12, User.Org);
            Assert.Equal(3, User.Region);
        }

        [Fact]
        public void PluginHandlerRunsTheStartUpPluginWithItsArguments()
        {
            object calledBack = null;

            // The type's attribute names MENU and CONNECTIONSETTINGS. Each key goes through the
            // resolver, here lower-cased, so InternalExec gets "menu" and "connectionsettings" and
            // joins them with "+". The same result is passed to the callback.
            var result = PluginHandler.Execute(typeof(TwoArgumentsPlugin).FullName, key => key.ToLowerInvariant(), r => calledBack = r, null);

            Assert.Equal("menu+connectionsettings", result);
            Assert.Equal(result, calledBack);
        }

        [Fact]
        public void PluginErrorsGoToTheErrorCallBack()
        {
            Exception error = null;

            // ControllerPlugin lists one argument but gets an empty list. Execute then returns
            // null and hands an ArgumentException to OnErrorCallBack instead of throwing it.
            Assert.Null(new ControllerPlugin { OnErrorCallBack = e => error = e }.Execute(new ArrayList()));
            Assert.IsType<ArgumentException>(error);
            // A type name that cannot be loaded is not routed to a callback; PluginHandler.Execute
            // throws TypeLoadException.
            Assert.Throws<TypeLoadException>(() => PluginHandler.Execute("Allabex.NoSuchPlugin", key => key, null, null));
        }

        /// <summary>
        /// Comma-separated argument keys; their order gives the index of each value in
        /// argumentsList.
        /// </summary>
        [PluginArguments("MENU,CONNECTIONSETTINGS")]
        public class TwoArgumentsPlugin : Plugin
        {
            protected override object InternalExec(ArrayList argumentsList)
            {
                return argumentsList[0] + "+" + argumentsList[1];
            }
        }

        [PluginArguments("CONTROLLER")]
        public class ControllerPlugin : Plugin
        {
        }
    }
}
