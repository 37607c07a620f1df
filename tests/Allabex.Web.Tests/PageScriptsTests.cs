using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The scripts the pages link are served, and the dictionary list pages through its footer bar.
    /// </summary>
    public class PageScriptsTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public PageScriptsTests(SiteWithLicence site)
        {
            m_site = site;
        }

        static string Src(string page, string file)
        {
            var src = Regex.Match(page, "src=\"([^\"]*" + Regex.Escape(file) + ")\"").Groups[1].Value;
            Assert.NotEqual("", src);
            return src.StartsWith("/") ? src : "/app/" + src;
        }

        /// <summary>
        /// The dictionary list links jQuery and jQuery UI at the paths DictionaryScripts names, and both answer.
        /// </summary>
        [Fact]
        public void DictionaryListLoadsJQuery()
        {
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=s1").Body;

            var jquery = browser.Get(Src(list, "scripts/jquery-1.9.1.min.js"));
            Assert.Equal(200, jquery.Status);
            Assert.Contains("jQuery v1.9.1", jquery.Body);
            Assert.Contains("jQuery UI Dialog", browser.Get(Src(list, "scripts/jquery-ui-1.10.1.custom.min.js")).Body);
        }

        /// <summary>
        /// The financing list posted back (a filter changed) links its script as its first request does.
        /// </summary>
        [Fact]
        public void ListPostedBackLinksItsScripts()
        {
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/DamagesFinancingList.aspx?PageID=s4").Body;
            var viewState = Regex.Match(list, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var posted = browser.Post("/app/DamagesFinancingList.aspx?PageID=s4", new string[0], "__VIEWSTATE=" + Uri.EscapeDataString(viewState)).Body;

            Assert.Equal(200, browser.Get(Src(posted, "scripts/financelist.js")).Status);
        }

        /// <summary>
        /// A page with a date box links the date box's script, which holds its key handler.
        /// </summary>
        [Fact]
        public void DateBoxScriptIsServed()
        {
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
            var browser = m_site.LoggedIn();
            var page = browser.Get("/app/KursList.aspx?PageId=s2").Body;

            var script = browser.Get(Src(page, "KSWebDateChooser.js"));
            Assert.Equal(200, script.Status);
            Assert.Contains("function KSWebDateChooser_KeyDown(", script.Body);
        }

        /// <summary>
        /// A list of three pages at 2 rows a page (the columns dialog's «Строк на странице»): the bar
        /// counts 3 pages; the pager's link and the bar's next page post the grid's page 2, which shows
        /// the next rows with the page size kept, in the grid and in the profile.
        /// </summary>
        [Fact]
        public void FooterBarPagesTheList()
        {
            m_site.Scalar("INSERT INTO s_dolg (code, name) VALUES ('p4', 'Должность 4'), ('p5', 'Должность 5')");
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=s3");
            Assert.Equal("{\"value\":null}", browser.Ajax("Dictionary_Data", "SaveGridSettings", "{\"strGridSettings\":\"PageSize@2;1\"}").Body);
            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=s3").Body;
            Assert.Contains("PageNext(gridRefreshPanel_uwgDictionary);", list);
            Assert.Contains(">Главный бухгалтер<", list);
            Assert.DoesNotContain(">Ревизор<", list);
            Assert.Matches("NavigatorFooterToolBar1_lbTotalPages\"[^>]*>3<", list);
            Assert.Contains("theForm.__EVENTARGUMENT.value=&#39;page:2&#39;;theForm.submit()", list);   // not __doPostBack, which the form stops

            var viewState = Regex.Match(list, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var page2 = browser.Post("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=s3", new string[0],
                "__EVENTTARGET=gridRefreshPanel%24uwgDictionary&__EVENTARGUMENT=page%3A2&__VIEWSTATE=" + Uri.EscapeDataString(viewState)).Body;

            Assert.Contains(">Ревизор<", page2);
            Assert.Contains(">Должность 4<", page2);
            Assert.DoesNotContain(">Главный бухгалтер<", page2);
            Assert.Matches("NavigatorFooterToolBar1_lbCurrentPage\"[^>]*>2<", page2);
            Assert.Matches("NavigatorFooterToolBar1_lbTotalPages\"[^>]*>3<", page2);
            Assert.Contains("PageNext(gridRefreshPanel_uwgDictionary);", page2);
            Assert.Contains("<PageSize>2</PageSize>", (string)m_site.Scalar("SELECT data FROM profile WHERE key = 'GRID_DICTIONARY_SDOLG0'"));
        }
    }
}
