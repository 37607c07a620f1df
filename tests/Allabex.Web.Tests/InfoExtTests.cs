using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The information editor of the audit window (FormUpdInfoExt) and the main frame the window is opened from.
    /// </summary>
    public class InfoExtTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public InfoExtTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
        }

        /// <summary>
        /// Every script of the information editor is served, ShowModalWindow's among them.
        /// </summary>
        [Fact]
        public void InformationEditorScriptsAreServed()
        {
            var browser = m_site.LoggedIn();
            var reviz = m_site.Scalar("INSERT INTO reviz (number) VALUES ('31-И') RETURNING link");
            browser.Get("/app/RevizList.aspx?PageID=ie1");
            browser.Get("/app/Edit.aspx?PageID=ie1&Link=" + reviz);
            var page = browser.Get("/app/FormUpdInfoExt.aspx?PageID=ie1&orglink=1&infolink=0").Body;
            var scripts = Regex.Matches(page, "<script src=\"([^\"]*)\"").Cast<Match>().Select(m => browser.Get(WebUtility.HtmlDecode(m.Groups[1].Value))).ToList();
            Assert.All(scripts, s => Assert.Equal(200, s.Status));
            Assert.Contains(scripts, s => s.Body.Contains("function ShowModalWindow("));
        }

        /// <summary>
        /// An information record of the audit without a date opens in the editor with the end date of
        /// the audit's information list (the year's end).
        /// </summary>
        [Fact]
        public void RecordWithoutDateOpensWithTheListsEndDate()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number) VALUES ('32-И') RETURNING link");
            var info = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, summa, content) VALUES ({0}, 1, 5, 'без даты') RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=ie3");
            browser.Get("/app/Edit.aspx?PageID=ie3&Link=" + reviz);
            var page = browser.Get("/app/FormUpdInfoExt.aspx?PageID=ie3&orglink=1&infolink=" + info);

            Assert.Equal(200, page.Status);
            Assert.Contains("31.12." + System.DateTime.Today.Year, page.Body);
        }

        /// <summary>
        /// A second record opened in the editor after the first was left unsaved shows the second.
        /// </summary>
        [Fact]
        public void SecondRecordOpenedShowsItself()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number) VALUES ('33-И') RETURNING link");
            var first = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, content) VALUES ({0}, 1, 'первая') RETURNING link", reviz));
            var second = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, content) VALUES ({0}, 1, 'вторая') RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=ie4");
            browser.Get("/app/Edit.aspx?PageID=ie4&Link=" + reviz);
            browser.Get("/app/FormUpdInfoExt.aspx?PageID=ie4&orglink=1&infolink=" + first);

            Assert.Contains("вторая</textarea>", browser.Get("/app/FormUpdInfoExt.aspx?PageID=ie4&orglink=1&infolink=" + second).Body);
        }

        /// <summary>
        /// Of the editors of two audit windows open in one session, the first one saved stores its
        /// record with its own audit.
        /// </summary>
        [Fact]
        public void FirstOfTwoEditorsSavesToItsOwnAudit()
        {
            var first = m_site.Scalar("INSERT INTO reviz (number) VALUES ('34-И') RETURNING link");
            var second = m_site.Scalar("INSERT INTO reviz (number) VALUES ('35-И') RETURNING link");
            var browser = m_site.LoggedIn();
            foreach (var audit in new[] { new[] { "ie5", first }, new[] { "ie6", second } })
            {
                browser.Get("/app/RevizList.aspx?PageID=" + audit[0]);
                browser.Get("/app/Edit.aspx?PageID=" + audit[0] + "&Link=" + audit[1]);
                browser.Get("/app/FormUpdInfoExt.aspx?PageID=" + audit[0] + "&orglink=1&infolink=0");
            }
            browser.Ajax("FormUpdInfoExt", "OnUnload", "{\"oEvent\":true,\"arr\":[\"10.03.2026\",\"1,00\",\"первой ревизии\"],\"pageId\":\"ie5\"}");

            Assert.Equal(first, m_site.Scalar("SELECT reviz FROM info WHERE content = 'первой ревизии'"));
        }

        /// <summary>
        /// After more pages than ASP.NET's default history (9) stored their state in the session,
        /// the main frame's tree still loads a branch on demand.
        /// </summary>
        [Fact]
        public void MainFrameTreeLoadsABranchAfterManyPages()
        {
            var browser = m_site.LoggedIn();
            var main = WebUtility.HtmlDecode(browser.Get("/app/Navigator.aspx").Body);
            var state = Regex.Match(main, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var branch = Regex.Matches(main, "WebForm_DoCallback\\('([^']*)',\\s*'([^']*)'").Cast<Match>().Last();
            for (int i = 0; i < 10; i++)
                browser.Get("/app/RevizList.aspx?PageID=ie2");
            var answer = browser.Post("/app/Navigator.aspx", new string[0], "__VIEWSTATE=" + WebUtility.UrlEncode(state) +
                "&__CALLBACKID=" + WebUtility.UrlEncode(branch.Groups[1].Value) + "&__CALLBACKPARAM=" + WebUtility.UrlEncode(branch.Groups[2].Value));
            Assert.Contains("Курсы валют", answer.Body);
        }
    }
}
