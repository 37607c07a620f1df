/*
 * Integration tests drive the running site through a Browser taken from the Site fixture, and
 * check admin pages, the navigator menu, toolbar access and the end of a session by what the pages
 * return and by rows read with Scalar. xUnit builds the test class anew for every test while the
 * fixture and its database are shared, so the constructor's seeding must be repeatable. Some tests
 * change shared state, such as a user's toolbar access, new users or new objects. SessionEndTests
 * runs on a fixture with a one-minute session timeout and polls the reg table until the session
 * end has removed the row.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Administration: the users list, access of a user to objects and to toolbar items.
    /// </summary>
    public class AdminPagesTests : IClassFixture<SiteWithLicence>
    {
        /// <summary>
        /// Fixture shared by every test of the class, so all of them work on one database and one
        /// site directory.
        /// </summary>
        readonly Site m_site;

        public AdminPagesTests(SiteWithLicence site)
        {
            m_site = site;
            // The NOT EXISTS guard makes this insert a no-op on every construction after the
            // first. The hash is the hex SHA-256 of the UTF-8 password 'sidorov1', which is the
            // password the tests pass when they log in as sidorov.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, note) " +
                "SELECT 'sidorov', encode(sha256(convert_to('sidorov1', 'UTF8')), 'hex'), 0, 1, 'Ревизор' " +
                "WHERE NOT EXISTS (SELECT 1 FROM users WHERE login = 'sidorov')");
        }

        int UserId(string login)
        {
            // Scalar returns an object that is unboxed to int here; a login with no row gives
            // null, and the unboxing then throws NullReferenceException.
            return (int)m_site.Scalar("SELECT id FROM users WHERE login = '" + login + "'");
        }

        [Fact]
        public void UsersListShowsUsersAndGroups()
        {
            var page = m_site.LoggedIn("admin", "admin").Get("/app/AdminComplex.aspx");

            Assert.Equal(200, page.Status);
            Assert.Contains(">sidorov<", page.Body);
            Assert.Contains(">Ревизор<", page.Body);
            Assert.Contains(">Администраторы<", page.Body);
            // The attribute must carry the same id the database holds, which is the id the access
            // pages take as their userid parameter.
            Assert.Contains("data-userid=\"" + UserId("sidorov") + "\"", page.Body);   // the hidden USERID the access links take
        }

        [Fact]
        public void AccessPageShowsTheCyrillicNamesOfItsLink()
        {
            // username and objname are sent percent-encoded, so the asserts check that the page
            // decodes them as UTF-8 before it shows them.
            var page = m_site.LoggedIn("admin", "admin").Get("/app/AccessToolBar.aspx?userid=" + UserId("sidorov") +
                "&username=%D0%A1%D0%B8%D0%B4%D0%BE%D1%80%D0%BE%D0%B2&objcode=MAINMENU&objname=%D0%93%D0%BB%D0%B0%D0%B2%D0%BD%D0%BE%D0%B5%20%D0%BC%D0%B5%D0%BD%D1%8E");

            Assert.Contains("Сидоров", page.Body);
            Assert.Contains("Главное меню", page.Body);
        }

        [Fact]
        public void AccessSelectionOffersTheAccessBits()
        {
            var page = m_site.LoggedIn("admin", "admin").Get("/app/AccessSelection.aspx?userid=" + UserId("sidorov") +
                "&username=sidorov&permissions=child&permissionsaccess=true");

            Assert.Equal(200, page.Status);
            Assert.Contains("Назначить доступ на дочерние объекты", page.Body);
            // The option is matched by its whole somevalue string, exactly as the page writes it.
            Assert.Contains("somevalue=\"16^False^0\"", page.Body);   // Удаление записей
        }

        [Fact]
        public void ToolbarItemTakenAwayLeavesTheUsersMenu()
        {
            // Before any change, sidorov's freshly built menu still has the item.
            Assert.Contains("Свойства объектов", m_site.LoggedIn("sidorov", "sidorov1").Get("/app/Navigator.aspx").Body);
            var admin = m_site.LoggedIn("admin", "admin");
            var tree = admin.Get("/app/AccessToolBar.aspx?userid=" + UserId("sidorov") + "&username=sidorov&objcode=MAINMENU&objname=menu");
            Assert.Contains("Свойства объектов", tree.Body);

            // The Ajax call carries only the access string and names no user or object, so it acts
            // on the access page this admin browser opened just before; that Get must come first.
            // A value of "" in the answer means no message.
            Assert.Equal("{\"value\":\"\"}", admin.Ajax("AccessToolBar", "SetAccess", "{\"val\":\"MENU_SETTINGS=0^1;\"}").Body);

            // A new login builds the menu again with the changed access; other items, such as the
            // password change, stay.
            var menu = m_site.LoggedIn("sidorov", "sidorov1").Get("/app/Navigator.aspx").Body;
            Assert.DoesNotContain("Свойства объектов", menu);
            Assert.Contains("Сменить пароль", menu);
        }

        [Fact]
        public void AdministrationMenuIsTheAdministratorsOnly()
        {
            Assert.Contains("Пользователи и права доступа", m_site.LoggedIn("admin", "admin").Get("/app/Navigator.aspx").Body);
            // The check is against the section heading, so none of the administration menu may
            // reach a user who is not in the administrators group.
            Assert.DoesNotContain("Администрирование", m_site.LoggedIn("sidorov", "sidorov1").Get("/app/Navigator.aspx").Body);
        }

        [Fact]
        public void SettingsEditShowsTheObjectProperties()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            // The settings page is opened in this browser before its Ajax method is called.
            Assert.Contains("Справочники", browser.Get("/app/SettingsEdit.aspx?CODE=DICTIONARY_SORG&PageId=5").Body);

            var properties = browser.Ajax("Settings", "GetObjProperties", "{\"tag\":\"DICTIONARY_SORG\",\"prop\":\"\",\"user\":0}").Body;

            Assert.Contains("Строк на странице", properties);
        }

        [Fact]
        public void UserWithoutOrganisationIsToldSo()
        {
            // sidorov was inserted with no organisation, so the page meant for missing user data
            // has its message to show.
            var page = m_site.LoggedIn("sidorov", "sidorov1").Get("/app/NotFoundUserSettings.aspx");

            Assert.Contains("Не заполнены пользовательские данные!", page.Body);
        }

        [Fact]
        public void MapControlDrawsTheMapOfItsCode()
        {
            // The user control has no address of its own, so a host page that registers it is
            // written into the site directory; a later run overwrites the same file.
            File.WriteAllText(Path.Combine(m_site.Dir, "MapHost.aspx"),
                "<%@ Page Language=\"C#\" %><%@ Register Src=\"~/Map.ascx\" TagName=\"Map\" TagPrefix=\"ks\" %>" +
                "<html><body><form id=\"form1\" runat=\"server\"><ks:Map ID=\"Mymap\" runat=\"server\" MapID=\"00\" /></form></body></html>");

            var page = m_site.LoggedIn("admin", "admin").Get("/app/MapHost.aspx");

            Assert.Equal(200, page.Status);
            // The map is embedded in the page as a base64 PNG data URI, so it needs no second
            // request.
            Assert.Contains("src=\"data:image/png;base64,", page.Body);
            Assert.Contains("Северный район", page.Body);   // tooltip of a region
        }

        [Fact]
        public void DocumentServerHandlerIsRegistered()
        {
            // The id "none" is in no session, so the handler's own "not found" message, rather
            // than a missing-page error, shows that the handler answers this address.
            var answer = m_site.LoggedIn("admin", "admin").Get("/app/DocumentServer.ashx?docID=none");

            Assert.Contains("guid=(none) not found in session", answer.Body);
        }

        [Fact]
        public void MainFrameKeepsItsMenuAndTreeLinksAfterAPostback()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            // The view state of the first GET is scraped because the postback must send it back
            // for the page to restore its controls; a failed match gives an empty string.
            var viewState = Regex.Match(browser.Get("/app/Navigator.aspx").Body, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;

            // A WebForms postback from the tree: event target MainTree, argument "expand:1"
            // percent-encoded, and the view state escaped as form data.
            var page = browser.Post("/app/Navigator.aspx", new string[0],
                "__EVENTTARGET=MainTree&__EVENTARGUMENT=expand%3A1&__VIEWSTATE=" + Uri.EscapeDataString(viewState)).Body;

            Assert.Matches("id=\"MainMenu\">\\s*<ul>\\s*<li>", page);         // the main menu
            Assert.Contains("Dictionary_Data.aspx?LINK=5", page);
            Assert.DoesNotContain("target=\"Object\"", page);              // a script link opens no window
            // After a postback this style can come only from the state the page kept from its
            // first request.
            Assert.Contains("id=\"MenuToolbar\" style=\"background-image:url(", page);   // set on the first request only
        }

        [Fact]
        public void MainFrameKeepsItsToolbarButtonsAfterAPostback()
        {
            // A toolbar object with the fixed link 31; the key the settings call below uses is
            // this code followed by this link.
            m_site.Scalar("INSERT INTO objects (link, parent_link, code, name, image, plugin_name, plugin_name_web, node_type, node_style, ord) " +
                          "VALUES (31, 10, 'TB_ABOUT', 'О программе', 'tb_about', 'About', 'About.aspx', 2, 0, 5)");
            // A new user whose toolbar settings start empty, so only this test's changes shape his
            // toolbars.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask) VALUES ('kuznetsov', encode(sha256(convert_to('kuznetsov1', 'UTF8')), 'hex'), 0, 1)");
            var browser = m_site.LoggedIn("kuznetsov", "kuznetsov1");
            browser.Get("/app/Navigator.aspx");                             // the toolbars the settings page lists
            browser.Get("/app/ToolbarSettings.aspx?Toolbar1=WebMenuToolbar&Toolbar2=WebNavigatorToolbar");
            // Makes the added TB_ABOUT item visible for this user, and the next call saves the
            // toolbar settings.
            browser.Ajax("Allabex.Core.WebForms.ToolbarSettings", "ChangeItemVisibility", "{\"Key\":\"TB_ABOUT31\",\"value\":true,\"toolbarId\":1}");
            browser.Ajax("Allabex.Core.WebForms.ToolbarSettings", "SaveToolbarSettings", "{\"UseLargeIcons\":false,\"toolbarId\":3}");
            // A fresh login makes the navigator build its toolbars from the saved settings.
            browser = m_site.LoggedIn("kuznetsov", "kuznetsov1");
            var first = browser.Get("/app/Navigator.aspx").Body;
            // Singleline lets .*? run across line breaks, and the lazy match stops at the first
            // closing tag, so only one button is taken; with no match, Value is empty and the
            // title check fails.
            var button = Regex.Match(first, "<a [^>]*><img [^>]*tb_about.png[^>]*>.*?</a>", RegexOptions.Singleline).Value;
            Assert.Contains("title=\"О программе\"", button);

            var page = browser.Post("/app/Navigator.aspx", new string[0], "__EVENTTARGET=MainTree&__EVENTARGUMENT=expand%3A1&__VIEWSTATE=" +
                Uri.EscapeDataString(Regex.Match(first, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value)).Body;

            // The whole button markup of the first request must come back unchanged after the
            // postback.
            Assert.Contains(button, page);
        }
    }

    /// <summary>
    /// The site with sessions that end after a minute (the session timeout is in whole minutes).
    /// </summary>
    public class SiteWithShortSessions : SiteWithLicence
    {
        /// <summary>
        /// Config is the configuration text; the replacement hits only an exact timeout="20", and
        /// any other text comes back unchanged with the timeout as it was.
        /// </summary>
        protected override string Configure(string config)
        {
            return config.Replace("timeout=\"20\"", "timeout=\"1\"");
        }
    }

    /// <summary>
    /// The end of a session by its timeout: Global.Session_End removes the user's reg row.
    /// </summary>
    public class SessionEndTests : IClassFixture<SiteWithShortSessions>
    {
        readonly Site m_site;

        public SessionEndTests(SiteWithShortSessions site)
        {
            m_site = site;
        }

        [Fact]
        public void SessionTimeoutRemovesTheRegRow()
        {
            // A plain Browser rather than LoggedIn, so the login answer itself can be checked.
            var browser = new Browser(m_site);
            Assert.Equal("{\"value\":\"\"}", LoginTests.Connect(browser, "admin", "admin").Body);
            browser.Get("/app/Navigator.aspx");
            // count(*) comes back as a long, hence 1L; exactly one row means this is the only
            // session registered in the fixture's database.
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM reg"));

            // A minute after the last request, checked every few seconds (InProcSessionEndModule).
            var watch = Stopwatch.StartNew();
            // Polls once a second and leaves as soon as the row is gone, but waits at most 90
            // seconds: the one-minute timeout plus the module's interval between checks.
            while ((long)m_site.Scalar("SELECT count(*) FROM reg") != 0 && watch.Elapsed.TotalSeconds < 90)
                Thread.Sleep(1000);

            // After the loop, a remaining row means 90 seconds passed without the session ending.
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM reg"));
        }
    }
}
