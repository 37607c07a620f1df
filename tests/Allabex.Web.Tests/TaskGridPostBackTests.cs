using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The task grid of the audit's «Подготовка» when the document form closes and the grid's script
    /// posts the tab page back.
    /// </summary>
    public class TaskGridPostBackTests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public TaskGridPostBackTests(AuditSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// The posted page (after «Ответы» configured its grid) shows the preparation task with its
        /// document, and its grid names the preparation task for a new document.
        /// </summary>
        [Fact]
        public void PreparationPostedBackShowsItsTasksAndDocuments()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_work) VALUES ('ТП-1', '2026-03-01', '2026-03-20', 1) RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3)", reviz));
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, content, dt, dtend, s_task, s_docvid, type) " +
                "VALUES ({0}, 'План ревизии', '2026-02-20', '2026-02-25', 1, 2, 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=tgpost&Link=" + reviz).Status);
            var page = browser.Get("/app/Preparation.aspx?PageId=tgpost&Link=" + reviz).Body;
            Assert.Equal(200, browser.Get("/app/Response.aspx?PageId=tgpost&Link=" + reviz).Status);

            var state = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var posted = browser.Post("/app/Preparation.aspx?PageId=tgpost&Link=" + reviz, new string[0],
                "__VIEWSTATE=" + System.Uri.EscapeDataString(state)).Body;
            Assert.Contains("data-link=\"" + doc + "\"", posted);
            Assert.Contains("legalTasks=\"1\"", posted);
        }

        /// <summary>
        /// The documents list keeps its own columns after an audit's «Подготовка» configured its grid.
        /// </summary>
        [Fact]
        public void DocumentsListShowsNoColumnOfAnotherPagesTaskGrid()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_work) VALUES ('ТП-2', '2026-03-01', '2026-03-20', 1) RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3)", reviz));
            var browser = m_site.LoggedIn();
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=tgcols&Link=" + reviz).Status);
            Assert.Equal(200, browser.Get("/app/Preparation.aspx?PageId=tgcols&Link=" + reviz).Status);
            Assert.DoesNotContain("Штраф/срок", browser.Get("/app/DocumentsList.aspx?PageID=tgcols2").Body);
        }
    }
}
