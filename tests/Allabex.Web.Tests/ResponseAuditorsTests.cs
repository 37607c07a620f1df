/*
 * Checks that a response document made in an audit's Ответы tab stores the auditor ticked in it,
 * both before and after the audit is applied, and that a document of a new, applied audit is
 * listed in that tab. Each test seeds rows through Site.Scalar, logs in and opens the audit list
 * and editor first, so the session holds the audit. The pages are then driven through their
 * AjaxPro calls. NewResponseDocument reads the task grid's id from the Ответы page, asks that grid
 * for a new document, ticks the auditor with CheckSave and saves with OnUnload.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The auditors ticked in a new response document of the audit window.
    /// </summary>
    public class ResponseAuditorsTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ResponseAuditorsTests(SiteWithLicence site)
        {
            m_site = site;
            // xUnit builds the class once per test, so every test starts with the admin user set
            // to organisation 1 and region 1.
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
        }

        /// <summary>
        /// Ответы → new in the audit window, the auditor ticked, the document saved; returns its link.
        /// </summary>
        static string NewResponseDocument(Browser browser, object reviz, string auditor)
        {
            // The group captures the id from the page's script that constructs its TaskGrid; the
            // client event posted next must name it.
            var id = Regex.Match(browser.Get("/app/Response.aspx?PageId=ra&Link=" + reviz).Body, "new TaskGrid\\(\\{\"id\":\"([^\"]+)\"").Groups[1].Value;
            browser.Post("/app/ajaxpro/Allabex.Revizor.Web.UI.Controls.TaskGridControl,Allabex.Revizor.Web.UI.ashx",
                new[] { "X-AjaxPro-Method", "TaskGridControl_OnClientEvent" }, "{\"e\":\"new;" + id + ";4;0;0;1\"}");
            // The new-document form must list the auditor by name before CheckSave can tick it.
            Assert.Contains(auditor, browser.Get("/app/FormUpdDocuments.aspx?PageID=ra&DocumentLink=0&New=1").Body);
            browser.Ajax("FormUpdDocuments", "CheckSave", "{\"sOrgLinks\":\"\",\"sOrgPersonLinks\":\"\",\"persons\":\"" + auditor + ":true;\"}");
            // The first run of digits in the answer is taken as the link: {"value":"17"} gives
            // "17".
            return Regex.Match(browser.Ajax("FormUpdDocuments", "OnUnload", "{\"oEvent\":true}").Body, "\\d+").Value;
        }

        /// <summary>
        /// A new document made after the audit's Применить keeps its auditor, as the one made before.
        /// </summary>
        [Fact]
        public void NewDocumentAfterTheAuditWasApplied_KeepsItsAuditors()
        {
            // Both tests reset task 4 to this single document row before they start.
            m_site.Scalar("DELETE FROM taskdoc WHERE s_task = 4; INSERT INTO taskdoc (s_task, s_docvid, type, duration, initial) VALUES (4, 2, 8, 5, true)");
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_work) VALUES ('ОА-1', current_date, current_date + 10, 1) RETURNING link");
            // Persons 1 and 2 become the audit's auditors; the asserts below expect person 1 in
            // the first document and person 2 in the second.
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3); INSERT INTO t_reviz_sperson (reviz, s_person) VALUES ({0}, 1), ({0}, 2)", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=ra");
            browser.Get("/app/Edit.aspx?PageID=ra&Link=" + reviz);

            var first = NewResponseDocument(browser, reviz, "Иванов Иван Иванович");
            // Applying between the two documents is the case under test.
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"ra\"}");
            var second = NewResponseDocument(browser, reviz, "Петрова Анна Сергеевна");

            Assert.Equal(1, m_site.Scalar("SELECT s_person FROM revizdocperson WHERE documents = " + first));
            Assert.Equal(2, m_site.Scalar("SELECT s_person FROM revizdocperson WHERE documents = " + second));
        }

        /// <summary>
        /// An audit made with Создать and applied: a document saved in its Ответы is listed there at once.
        /// </summary>
        [Fact]
        public void NewAuditApplied_ListsItsNewDocumentInResponses()
        {
            m_site.Scalar("DELETE FROM taskdoc WHERE s_task = 4; INSERT INTO taskdoc (s_task, s_docvid, type, duration, initial) VALUES (4, 2, 8, 5, true)");
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=ra");
            // Link 0 opens a new, unsaved audit; the later calls of this test keep using 0 for it.
            browser.Get("/app/Edit.aspx?PageID=ra&Link=0");
            browser.Get("/app/RevizCommon.aspx?PageId=ra&Link=0");
            browser.Post("/app/RevizCommon.aspx?PageId=ra&Link=0", new string[0], "__VIEWSTATE=&Name=" + Uri.EscapeDataString("ОС-1"));
            // Sets the audit's organisation through the dictionary control's callback, as its
            // script posts it.
            browser.Post("/app/RevizCommon.aspx?PageId=ra&Link=0", new string[0],
                "__CONTROLCALLBACK=DictionaryControl_SORG&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:4\"]"));
            // The two calls add person 1 to the revizor grid.
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnBefore", "{\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnAfter", "{\"newlinks\":\"1\",\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"ra\"}");

            // The response page is still addressed with Link 0 after Apply.
            var doc = NewResponseDocument(browser, 0, "Иванов Иван Иванович");
            Assert.Contains("data-link=\"" + doc + "\"", browser.Get("/app/Response.aspx?PageId=ra&Link=0").Body);
        }
    }
}
