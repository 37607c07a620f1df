/*
 * Drives the web application end to end through a shared site fixture. Most tests get a Browser
 * from LoggedIn with a login and password, fetch pages with Get or Post, and call server methods
 * with Ajax by type name, method name and a JSON body. They then check the stored outcome with SQL
 * through Site.Scalar. SiteWithLicence writes its licence row once when xUnit builds the fixture,
 * and xUnit hands that one instance to every test of MainFrameTests, so rows one test inserts or
 * changes stay in the database for the others. The last two tests call the grid and
 * code-generation utilities directly, with no Browser.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The site with a licence row written by the tests' own setup.
    /// </summary>
    public class SiteWithLicence : Site
    {
        /// <summary>
        /// Runs once per fixture instance, so the licence row is in place before the first test of
        /// any class that takes SiteWithLicence as its class fixture.
        /// </summary>
        public SiteWithLicence()
        {
            WriteLicence();
        }
    }

    /// <summary>
    /// The main frame after login and the logout; password change, about box and
    /// toolbar settings; the working-days calendar; the embedded scripts and the grid profile.
    /// </summary>
    public class MainFrameTests : IClassFixture<SiteWithLicence>
    {
        /// <summary>
        /// Typed as the base Site, it holds the one SiteWithLicence instance xUnit passes in, the
        /// same object for every test of this class.
        /// </summary>
        readonly Site m_site;

        public MainFrameTests(SiteWithLicence site)
        {
            m_site = site;
        }

        [Fact]
        public void LoginOpensTheMainFrameAndLogoutRemovesTheRegRow()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            // LoggedIn must have left exactly one connected reg row for admin. The later count
            // drops the connected filter, so Disconnect has to remove every admin row, not only
            // clear connected.
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM reg WHERE user_name = 'admin' AND connected IS NOT NULL"));

            var page = browser.Get("/app/Navigator.aspx");

            Assert.Equal(200, page.Status);
            Assert.Contains("Сервис", page.Body);          // main menu
            Assert.Contains("Сменить пароль", page.Body);
            Assert.Contains("Ревизии", page.Body);         // navigator tree
            Assert.Contains("id=\"MenuToolbar\"", page.Body);
            Assert.Contains("id=\"NavigatorToolbar\"", page.Body);

            // Disconnect takes an empty JSON object and is called on the same Browser, so it acts
            // on the session LoggedIn opened.
            browser.Ajax("Allabex.Core.WebForms.Navigator", "Disconnect", "{}");

            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM reg WHERE user_name = 'admin'"));
        }

        [Fact]
        public void ChangedPasswordIsTheOneThatLogsIn()
        {
            // password_hash is built in PostgreSQL as the hex of SHA-256 over the UTF-8 bytes of
            // the password, so the row logs in with petrov1 without going through the application.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask) VALUES ('petrov', encode(sha256(convert_to('petrov1', 'UTF8')), 'hex'), 0, 1)");
            var browser = m_site.LoggedIn("petrov", "petrov1");
            // The password page is opened before the Ajax call, and its text states a minimum of
            // five characters; petrov2 has seven.
            Assert.Contains("минимум 5 символов", browser.Get("/app/ChangePassword.aspx").Body);

            var changed = browser.Ajax("Allabex.Core.WebForms.ChangePassword", "BtnChangePassword", "{\"newPassword\":\"petrov2\"}");

            Assert.Equal("{\"value\":true}", changed.Body);
            // The old password is tried with a fresh Browser that has no session, through
            // GetComplex, and its reply must hold an error key.
            Assert.Contains("\"error\"", LoginTests.GetComplex(new Browser(m_site), "petrov", "petrov1").Body);
            m_site.LoggedIn("petrov", "petrov2");
        }

        [Fact]
        public void AboutShowsTheProjectClassAndTheDatabase()
        {
            var page = m_site.LoggedIn("admin", "admin").Get("/app/About.aspx");

            Assert.Contains("Ревизор 1.0", page.Body);
            Assert.Contains("support@allabex.ru", page.Body);
            Assert.Contains("allabex_web_", page.Body);
        }

        [Fact]
        public void ToolbarSettingsAreShownAgainAfterANewLogin()
        {
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask) VALUES ('sidorov', encode(sha256(convert_to('sidorov1', 'UTF8')), 'hex'), 0, 1)");
            // The toolbar item gets link 30 under parent 10 with code TB_ABOUT. The settings key
            // below joins code and link: TB_ABOUT + 30 = TB_ABOUT30.
            m_site.Scalar("INSERT INTO objects (link, parent_link, code, name, image, plugin_name, plugin_name_web, node_type, node_style, ord) " +
                          "VALUES (30, 10, 'TB_ABOUT', 'О программе', 'tb_about', 'About', 'About.aspx', 2, 0, 5)");
            var browser = m_site.LoggedIn("sidorov", "sidorov1");
            // sidorov is new and has no saved toolbar settings, so the navigator must render no
            // such button.
            Assert.DoesNotContain("tb_about.png", browser.Get("/app/Navigator.aspx").Body);   // no saved settings: no buttons
            Assert.Contains("Панель инструментов для Меню", browser.Get("/app/ToolbarSettings.aspx?Toolbar1=WebMenuToolbar&Toolbar2=WebNavigatorToolbar").Body);

            // The visibility change comes first and SaveToolbarSettings second. The check reads
            // the result only through a new login, so only what the save stores can satisfy it.
            browser.Ajax("Allabex.Core.WebForms.ToolbarSettings", "ChangeItemVisibility", "{\"Key\":\"TB_ABOUT30\",\"value\":true,\"toolbarId\":1}");
            browser.Ajax("Allabex.Core.WebForms.ToolbarSettings", "SaveToolbarSettings", "{\"UseLargeIcons\":false,\"toolbarId\":3}");

            Assert.Contains("tb_about.png", m_site.LoggedIn("sidorov", "sidorov1").Get("/app/Navigator.aspx").Body);
        }

        [Fact]
        public void CalendarDayChangedByTheAdministratorStaysChanged()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            Assert.Contains("data-date=\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"", browser.Get("/app/Calendar.aspx").Body);   // the month of today
            const string day = "{\"day\":15,\"month\":12,\"year\":2026}";
            // GetDayType must answer 0 before the change; the database is shared, so no earlier
            // test may have changed this day.
            Assert.Equal("{\"value\":0}", browser.Ajax("Allabex.Core.WebForms.Calendar", "GetDayType", day).Body);

            browser.Ajax("Allabex.Core.WebForms.Calendar", "ChangeDayType", day);

            // A second login gives a new Browser, so the answer 2 below must come from storage,
            // not from the first session.
            var again = m_site.LoggedIn("admin", "admin");
            var calendar = again.Get("/app/Calendar.aspx").Body;
            Assert.Equal("{\"value\":2}", again.Ajax("Allabex.Core.WebForms.Calendar", "GetDayType", day).Body);

            // An arrow of the caption posts a day of another month in the view's field: that month is shown.
            var viewState = System.Text.RegularExpressions.Regex.Match(calendar, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            // The field name is the control's UniqueID with $ sent as %24, and __VIEWSTATE comes
            // from the page this session just rendered. The reply must show the posted day's
            // month, seen through its last day, and the next arrow must carry the same day one
            // month later.
            var month = again.Post("/app/Calendar.aspx", new string[0], "kscalendar%24WebAsyncRefreshPanel1%24WebCalendarView1=2027-02-14&__VIEWSTATE=" + Uri.EscapeDataString(viewState)).Body;
            Assert.Contains("data-date=\"2027-02-28\"", month);
            Assert.Contains("d.value=&#39;2027-03-14&#39;", month);   // the next arrow
        }

        [Fact]
        public void ObjectSettingSavedIsShownAgainAfterANewLogin()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            Assert.Contains("Справочники", browser.Get("/app/Settings.aspx").Body);
            const string organisations = "{\"ObjCode\":\"5\",\"NodeText\":\"Организации\"}";
            // ObjectPropertyRequest returns the property grid as markup inside a JSON string, so
            // quotes arrive escaped and the id check adds the backslashes.
            var grid = browser.Ajax("Allabex.Core.WebForms.Settings", "ObjectPropertyRequest", organisations).Body;
            Assert.Contains("Строк на странице", grid);
            // The field id is pg1_ followed by the property's caption, spaces included.
            const string id = "pg1_Строк на странице";   // the field of the property PAGE_SIZE (value 50)
            Assert.Contains("id=\\\"" + id + "\\\"", grid);

            browser.Ajax("Allabex.Core.WebForms.Settings", "SetPropertyValue", "{\"ElementID\":\"" + id + "\",\"value\":\"120\"}");
            Assert.Equal("{\"value\":true}", browser.Ajax("Allabex.Core.WebForms.Settings", "SaveProperties", "{\"ObjCode\":\"5\"}").Body);

            var again = m_site.LoggedIn("admin", "admin");
            again.Get("/app/Settings.aspx");
            Assert.Contains("value=\\\"120\\\"", again.Ajax("Allabex.Core.WebForms.Settings", "ObjectPropertyRequest", organisations).Body);
        }

        /// <summary>
        /// The tree's context menu: the main frame hands its tree (nodes with their code and node type)
        /// to SetContextMenuToTree, whose script asks Navigator.ContextMenuRequest: «Свойства» for
        /// Организации; SettingsEdit at the address the item opens saves a property.
        /// </summary>
        [Fact]
        public void TreeContextMenuOpensSettingsEditWhichSavesAProperty()
        {
            var browser = m_site.LoggedIn("admin", "admin");
            var page = browser.Get("/app/Navigator.aspx").Body;
            Assert.Contains("<li data-key=\"DICTIONARY\" data-path=\"4\" data-frame=\"Folder\">", page);
            Assert.Contains("SetContextMenuToTree('MainTree');", page);
            // The navigator.js address is read from the page's own script tag, so the check
            // follows whatever path the page links.
            Assert.Contains("Navigator.ContextMenuRequest(", browser.Get(Regex.Match(page, "src=\"([^\"]*/navigator.js)\"").Groups[1].Value).Body);

            var menu = browser.Ajax("Allabex.Core.WebForms.Navigator", "ContextMenuRequest",
                "{\"leafCode\":\"DICTIONARY_SORG\",\"leafNodeType\":\"Object\",\"leafText\":\"Организации\"}").Body;
            Assert.Contains("\"Code\":\"SETTINGS_SORG\",\"Name\":\"Свойства\"", menu);
            // The item's web address ends in @CODE; the test opens it as SettingsEdit.aspx with
            // the leaf's code as the CODE query value.
            Assert.Contains("\"PluginNameWeb\":\"SettingsEdit.aspx@CODE\"", menu);

            browser.Get("/app/SettingsEdit.aspx?CODE=DICTIONARY_SORG&");
            // Written with the short type name Settings after SettingsEdit was loaded in this
            // session; val CODE is then read back from obj_property_values.
            browser.Ajax("Settings", "SetObjProperties", "{\"userid\":0,\"tag\":\"\",\"category\":\"Вид\",\"name\":\"Сортировка\"," +
                "\"propCode\":\"SORT\",\"objCode\":\"DICTIONARY_SORG\",\"val\":\"CODE\"}");
            Assert.Equal("CODE", m_site.Scalar("SELECT value FROM obj_property_values WHERE obj_code = 'DICTIONARY_SORG' AND prop_code = 'SORT'"));
        }

        [Fact]
        public void WebResourceHelperServesAnEmbeddedScript()
        {
            // The handler reads one parameter p holding the Base64 of an ASCII query string of
            // &-joined pairs; this one names Allabex.Core.WebResources and jquery-1.9.1.min with
            // e=js.
            var query = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(
                "&a=Allabex.Core.WebResources&r=jquery-1.9.1.min&e=js&t=2026-01-01 00:00:00&f=False"));

            // A plain Browser with no login, so the script must be served without a session.
            var response = new Browser(m_site).Get("/app/WebResourceHelper.axd?p=" + query);

            Assert.Equal(200, response.Status);
            Assert.Contains("jQuery v1.9.1", response.Body);
        }

        [Fact]
        public void WebResourceHelperServesNoResourceOfAnAssemblyThePagesDoNotName()
        {
            var query = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(
                "&a=Allabex.Revizor&r=Allabex.Revizor.Schems.DICTIONARY_SCITY.xml&e=xml&t=2026-01-01 00:00:00&f=False"));

            var response = new Browser(m_site).Get("/app/WebResourceHelper.axd?p=" + query);

            Assert.NotEqual(200, response.Status);
            Assert.DoesNotContain("<xs:schema", response.Body);
        }

        [Fact]
        public void GridUtilsHandlerSavesTheGridProfile()
        {
            var browser = m_site.LoggedIn("admin", "admin");

            // The body is form-encoded: %3B is ; and %40 is @. gridsettings therefore reads
            // 1;Band_2;CODE@0@100px@… ;NAME@1@250px@…, one @-separated entry per column after two
            // leading items.
            browser.Post("/app/GridUtilsHandler.axd", new[] { "GridUtilsHandler", "1" },
                "gridsettings=1%3BBand_2%3BCODE%400%40100px%40none%40none%40true%40false%3BNAME%401%40250px%40none%40none%40true%40false&mask=0&profilekey=GRID_TEST");

            var data = (string)m_site.Scalar("SELECT data FROM profile WHERE login = 'admin' AND key = 'GRID_TEST'");
            Assert.Contains("NAME", data);
            Assert.Contains("250", data);
        }

        [Fact]
        public void GridProfileKeepsTheFooterTotalAndTheGroupByColumn()
        {
            var grid = new Infragistics.WebUI.UltraWebGrid.UltraWebGrid();
            var summa = grid.Bands[0].Columns.Add("SUMMA");
            summa.FooterText = "Итого";
            summa.Footer.Total = Infragistics.WebUI.UltraWebGrid.SummaryInfo.Sum;
            var settings = new Allabex.Core.DomainObjects.Settings.GridSettings();
            // UpdateGridSettings takes the first grid's state, including the SUMMA footer total,
            // into settings. The parse then works on that same object, passed by ref.
            Allabex.Core.WebViews.Utils.GridUtils.UpdateGridSettings(grid, settings, 0);
            Allabex.Core.WebViews.Utils.GridUtils.ParseStringToGridSettings(ref settings, "1;Band_1;SUMMA@0@100px@none@NotSet@true@true", 0);

            var reloaded = new Infragistics.WebUI.UltraWebGrid.UltraWebGrid();
            var column = reloaded.Bands[0].Columns.Add("SUMMA");
            // The reloaded grid has no footer total of its own, so Sum must come from settings.
            Allabex.Core.WebViews.Utils.GridUtils.SetGridSettings(reloaded, settings);

            Assert.Equal(Infragistics.WebUI.UltraWebGrid.SummaryInfo.Sum, column.Footer.Total);
            Assert.True(column.IsGroupByColumn);
        }

        [Fact]
        public void GeneratedAttributeTakesNoArgumentsOrAPositionalOne()
        {
            Assert.Empty(Allabex.Core.WebViews.Utils.CodeGenerate.GenerateAttribute("Serializable", "").Arguments);
            var browsable = Allabex.Core.WebViews.Utils.CodeGenerate.GenerateAttribute("Browsable", "false").Arguments[0];
            // Browsable with false gets one positional argument: an empty Name and a primitive
            // value that is the boolean false, not a string.
            Assert.Equal("", browsable.Name);
            Assert.Equal(false, ((System.CodeDom.CodePrimitiveExpression)browsable.Value).Value);
        }
    }
}
