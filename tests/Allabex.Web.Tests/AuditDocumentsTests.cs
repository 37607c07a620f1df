using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The audit's documents and its violations tab: the sub-tabs of a stored audit, a new response
    /// document of a task with two kinds through the task grid, its property, date and reimbursement
    /// in the document form, its place in the task grid, the certificate and the information editor.
    /// </summary>
    public class AuditDocumentsTests : IClassFixture<SiteWithLicence>
    {
        const string TaskGrid = "/app/ajaxpro/Allabex.Revizor.Web.UI.Controls.TaskGridControl,Allabex.Revizor.Web.UI.ashx";
        readonly Site m_site;

        public AuditDocumentsTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
        }

        /// <summary>
        /// A stored audit of Школа N 1 (one violation of kind 3) opened in the audit window as the audit list opens it.
        /// </summary>
        object OpenAudit(Browser browser, string pageId)
        {
            return OpenAudit(m_site, browser, pageId);
        }

        internal static object OpenAudit(Site site, Browser browser, string pageId)
        {
            var reviz = site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2, s_work) VALUES ('" + pageId + "', date '2026-02-03', date '2026-02-20', date '2025-01-01', date '2025-12-31', 1) RETURNING link");
            site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc, s_orgp) VALUES ({0}, 3, 1)", reviz));
            site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 3, 1, 300, 'Ошибки учета')", reviz));
            browser.Get("/app/RevizList.aspx?PageID=" + pageId);
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=" + pageId + "&Link=" + reviz).Status);
            return reviz;
        }

        static string Call(Browser browser, string id, string args)
        {
            var answer = browser.Post(TaskGrid, new[] { "X-AjaxPro-Method", "TaskGridControl_OnClientEvent" },
                "{\"e\":\"" + args.Replace("ID", id) + "\"}").Body;
            Assert.DoesNotContain("error", answer);
            return answer.Replace("\\\"", "\"");   // the control's answer is a JSON text
        }

        /// <summary>
        /// Ответы → new for the task of responses, which has two kinds of outgoing document: the
        /// control answers with the dialog of kinds, the dialog lists both, the kind chosen
        /// (Справка) makes the document, which the document form then shows.
        /// </summary>
        string NewResponseDocument(Browser browser, string pageId)
        {
            m_site.Scalar("DELETE FROM taskdoc WHERE s_task = 4; INSERT INTO taskdoc (s_task, s_docvid, type, duration) VALUES (4, 1, 4, 5), (4, 2, 4, 5); " +
                "DELETE FROM t_sdocvid_sprop WHERE s_docvid = 2; INSERT INTO t_sdocvid_sprop (s_docvid, s_prop) VALUES (2, 1)");
            var page = browser.Get("/app/Response.aspx?PageId=" + pageId + "&Link=" + m_site.Scalar("SELECT link FROM reviz WHERE number = '" + pageId + "'")).Body;
            var id = Regex.Match(page, "new TaskGrid\\(\\{\"id\":\"([^\"]*)\"").Groups[1].Value;

            var answer = Call(browser, id, "new;ID;4;0;0;77");
            Assert.Contains("\"showDialog\":true", answer);
            var list = Regex.Match(answer, "\"listID\":\"([^\"]*)\"").Groups[1].Value + "77";
            var kinds = browser.Get("/app/Dictionary_Data.aspx?Ctl=" + list + "&PageId=" + list + "&Modal=1&Action=SingleSelect").Body;
            Assert.Contains("Акт ревизии", kinds);
            Assert.Contains("Справка", kinds);

            Assert.Contains("\"docvid\":2", Call(browser, id, "init;ID;2;0"));
            var form = browser.Get("/app/FormUpdDocuments.aspx?PageID=" + pageId + "&DocumentLink=0&New=1").Body;
            Assert.Contains("value=\"Справка\"", form);
            return form;
        }

        static string Save(Browser browser)
        {
            var saved = Regex.Match(browser.Ajax("FormUpdDocuments", "OnUnload", "{\"oEvent\":true}").Body, "\"value\":\"(\\d+)\"").Groups[1].Value;
            Assert.NotEqual("", saved);
            return saved;
        }

        /// <summary>
        /// The violations tab of a stored audit that has no financing, information or examined
        /// documents yet opens its three sub-tabs, where their first records are entered.
        /// </summary>
        [Fact]
        public void StoredAuditOpensItsFinancingInformationAndDocumentTabs()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "tabs1");
            var page = browser.Get("/app/Reviz_Damages.aspx?PageId=tabs1&Link=" + reviz).Body;
            foreach (var tab in new[] { "Finance", "InfoNar", "TestedDocuments" })
                Assert.Matches(tab + "\\.aspx\\?PageId=tabs1&(amp;)?Link=" + reviz, page);
        }

        /// <summary>
        /// A new document of a task with two kinds is of the kind chosen in the dialog, and a
        /// property written in its form is kept for it (its own key, not the query's 0).
        /// </summary>
        [Fact]
        public void NewDocumentOfTheKindChosenKeepsItsProperty()
        {
            var browser = m_site.LoggedIn();
            OpenAudit(browser, "doc1");
            var form = NewResponseDocument(browser, "doc1");
            var key = Regex.Match(form, "var docLink = '(-?\\d+)'").Groups[1].Value;
            Assert.NotEqual("0", key);
            Assert.DoesNotContain("\"error\"", browser.Ajax("FormUpdDocuments", "UpdateDocPropValue", "{\"document\":" + key + ",\"docprop\":1,\"type\":4,\"value\":\"П-15\"}").Body);
            var saved = Save(browser);
            Assert.Equal("2 П-15", m_site.Scalar("SELECT d.s_docvid || ' ' || p.val FROM revizdoc d JOIN docprop p ON p.documents = d.link WHERE d.link = " + saved));
        }

        /// <summary>
        /// After a tab of the document form posts the page back, its date still goes to the
        /// document as it changes, the date box of its grids keeps the key handler the page names on
        /// its first request (GridUtils.gridDT_KeyDown: Enter ends the edit), and a reimbursement sum
        /// cell is still an input; the sum typed and the box ticked, which the page's script hands to
        /// UpdateSumma and UpdateCheck, are stored for their violation kind.
        /// </summary>
        [Fact]
        public void DateAndReimbursementEnteredAfterATabPostback()
        {
            var browser = m_site.LoggedIn();
            OpenAudit(browser, "doc2");
            NewResponseDocument(browser, "doc2");
            var page = browser.Post("/app/FormUpdDocuments.aspx?PageID=doc2&DocumentLink=0&New=1", new string[0], "__EVENTTARGET=uwtDocuments&__EVENTARGUMENT=1").Body;
            Assert.Contains("id=\"DT_input\" value=\"" + System.DateTime.Today.ToString("dd.MM.yyyy") + "\" onchange=\"DT_ValueChanged(this)\"", page);
            Assert.Matches("name=\"[^\"]*uwgNarSumm\\$r0\\$SUMMA\"", page);
            Assert.Matches("id=\"wdcUtil_input\"[^>]*onkeydown=\"GridUtils.gridDT_KeyDown\\(this,event\\)\"", page);

            browser.Ajax("FormUpdDocuments", "ColumnValueChanged", "{\"column\":\"DT\",\"value\":\"2026-04-07\"}");
            Assert.DoesNotContain("\"error\"", browser.Ajax("FormUpdDocuments", "UpdateSumma", "{\"nar\":3,\"summa\":1250.5}").Body);
            Assert.Contains("FormUpdDocuments.UpdateCheck(nar, ev.target.checked)", page);
            Assert.DoesNotContain("\"error\"", browser.Ajax("FormUpdDocuments", "UpdateCheck", "{\"nar\":3,\"check\":true}").Body);
            var saved = Save(browser);
            Assert.Equal("2026-04-07 1250.50 true", m_site.Scalar("SELECT to_char(d.dt, 'YYYY-MM-DD') || ' ' || m.summa || ' ' || m.checked FROM revizdoc d JOIN docmoney m ON m.documents = d.link WHERE d.link = " + saved));
        }

        /// <summary>
        /// A document saved from the document form is listed under its task in Ответы at once (the
        /// audit is not opened anew), so it can be chosen to edit or print.
        /// </summary>
        [Fact]
        public void SavedDocumentIsListedUnderItsTask()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "doc3");
            NewResponseDocument(browser, "doc3");
            var saved = Save(browser);
            var page = browser.Get("/app/Response.aspx?PageId=doc3&Link=" + reviz).Body;
            Assert.Contains("data-link=\"" + saved + "\"", page);
        }

        /// <summary>
        /// The audit's document opens its certificate (FormRowCertif, a new one while it has none),
        /// kept with the audit; a record of the audit's information list opens in FormUpdInfo.
        /// </summary>
        [Fact]
        public void CertificateFromTheDocumentAndInformationEditorFromTheList()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "cert1");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_task, s_docvid, type, number, dt) VALUES ({0}, 4, 2, 4, '7', date '2026-03-05') RETURNING link", reviz));
            var info = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, summa, content, dt) VALUES ({0}, 3, 10, 'Представление', date '2026-03-01') RETURNING link", reviz));
            browser.Get("/app/Edit.aspx?PageID=cert1&Link=" + reviz);

            var form = browser.Get("/app/FormUpdDocuments.aspx?PageID=cert1&DocumentLink=" + doc).Body;
            Assert.Contains("data-reviz=\"" + reviz + "\" data-new=\"1\"", form);
            Assert.Equal(200, browser.Get("/app/FormRowCertif.aspx?Link=" + reviz + "&PageID=cert1&DocumentLink=" + doc + "&New=1").Status);
            browser.Ajax("FormRowCertif", "OnUnload", "{\"oEvent\":true}");
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"cert1\"}");
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM certif WHERE documents = " + doc));

            Assert.Contains("'FormUpdInfo.aspx?PageID=' + pageId + '_INFO' + i", browser.Get("/app/InfoNar.aspx?PageId=cert1&Link=" + reviz).Body);
            Assert.Contains("Представление", browser.Get("/app/FormUpdInfo.aspx?PageID=cert1_INFO" + info + "&orglink=3&infolink=" + info).Body);
        }
    }
}
