/*
 * Exercises the documents and violations list pages over HTTP against an AuditSite fixture. Each
 * test seeds audits, documents or violations with SQL through m_site.Scalar, logs in a browser,
 * reads the list, calls the list's AJAX methods the way its script does, and checks the database
 * afterwards. PrintedFile turns a print reply into the text of the workbook it names under the
 * site's Temp folder. Two tests open a second user's session and change that user's filter before
 * the first user deletes. The class fixture is shared by the tests, so each test seeds audits with
 * its own numbers and uses its own PageID.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The documents and violations lists' buttons: open a document in its form, delete, print.
    /// </summary>
    public class DocumentAndViolationListTests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public DocumentAndViolationListTests(AuditSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// Takes the first "/Temp/&lt;hex&gt;.xls" name in the reply body and reads that file from
        /// the site's Temp folder. If the reply names no file, the group is empty, the path is the
        /// Temp folder itself, and the read fails.
        /// </summary>
        string PrintedFile(Response print)
        {
            return File.ReadAllText(Path.Combine(m_site.Dir, "Temp", Regex.Match(print.Body, "/Temp/([0-9a-f]+\\.xls)").Groups[1].Value));
        }

        /// <summary>
        /// Открыть opens the chosen document in the document form with its audit (its ОК stores a
        /// changed field), Печать prints this list (not an audit list's controller), Удалить deletes
        /// the document.
        /// </summary>
        [Fact]
        public void DocumentsListOpensPrintsAndDeletes()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('ДС-1', current_date, current_date + 10) RETURNING link");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, number, dt, s_task, content) VALUES ({0}, 'ДС-акт', current_date, 1, 'Акт проверки') RETURNING link", reviz));
            // A second audit and its document are inserted in one statement through the CTE, so
            // the list holds a document of another audit for the re-read at 507.
            m_site.Scalar("WITH r AS (INSERT INTO reviz (number, dt1, dt2) VALUES ('ДС-2', current_date, current_date + 10) RETURNING link) INSERT INTO revizdoc (reviz, number, dt, s_task) SELECT link, 'ДС-другой', current_date, 1 FROM r");
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/DocumentsList.aspx?PageID=dvl1").Body;
            // The row carries both links, which the Edit call in the next assertion reads from the
            // row's attributes.
            Assert.Contains("data-link=\"" + doc + "\" data-reviz=\"" + reviz + "\"", list);
            Assert.Contains("DocumentsList.Edit('dvl1_Document', row.getAttribute('data-reviz'), row.getAttribute('data-link'))", list);
            Assert.Contains("DocumentsList.PrintList('dvl1', '')", list);

            // Edit answers with the page id that the document form is then opened under.
            Assert.Equal("{\"value\":\"dvl1_Document\"}", browser.Ajax("DocumentsList", "Edit", "{\"pageid\":\"dvl1_Document\",\"revizLink\":\"" + reviz + "\",\"documentlink\":\"" + doc + "\"}").Body);
            Assert.Contains("value=\"ДС-акт\"", browser.Get("/app/FormUpdDocuments.aspx?PageID=dvl1_Document&DocumentLink=" + doc).Body);
            Assert.DoesNotContain("\"error\"", browser.Ajax("FormUpdDocuments", "ColumnValueChanged", "{\"column\":\"NUMBER\",\"value\":\"ДС-акт-2\"}").Body);
            // OnUnload with oEvent true answers with the document's link, and the new number then
            // has to be in revizdoc.
            Assert.Equal("{\"value\":\"" + doc + "\"}", browser.Ajax("FormUpdDocuments", "OnUnload", "{\"oEvent\":true}").Body);   // ОК of the form opened from the list stores it
            Assert.Equal("ДС-акт-2", m_site.Scalar("SELECT number FROM revizdoc WHERE link = " + doc));
            // An empty postback makes the list read its rows again.
            Assert.Contains("ДС-другой", browser.Post("/app/DocumentsList.aspx?PageID=dvl1", new string[0], "__EVENTTARGET=&__EVENTARGUMENT=&__VIEWSTATE=").Body);   // the list read again keeps the other audits' documents
            // An empty gridSettings is passed. "ДС-акт" is also a prefix of the renamed
            // "ДС-акт-2", so the renamed document matches.
            Assert.Contains("ДС-акт", PrintedFile(browser.Ajax("DocumentsList", "PrintList", "{\"pageId\":\"dvl1\",\"gridSettings\":\"\"}")));
            // links is sent as a string, here holding the one link.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("DocumentsList", "Delete", "{\"links\":\"" + doc + "\"}").Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM revizdoc WHERE link = " + doc));
        }

        /// <summary>
        /// Удалить in the documents list keeps the user's own period when another user has opened
        /// the list with another period since.
        /// </summary>
        [Fact]
        public void DocumentDeletedKeepsTheUsersOwnPeriod()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('ДС-3', current_date, current_date + 10) RETURNING link");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, number, dt, s_task) VALUES ({0}, 'ДС-удаляемый', current_date, 1) RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, number, dt, s_task) VALUES ({0}, 'ДС-оставшийся', current_date, 1)", reviz));
            // The password_hash is the hex SHA-256 of the password, so LoggedIn("petrova",
            // "petrova1") can sign in. The user gets the same org and region as the seeded data.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, org, region) VALUES ('petrova', encode(sha256(convert_to('petrova1', 'UTF8')), 'hex'), 0, 1, 1, 1)");
            var browser = m_site.LoggedIn();
            Assert.Contains("ДС-оставшийся", browser.Get("/app/DocumentsList.aspx?PageID=dvl4").Body);
            var other = m_site.LoggedIn("petrova", "petrova1");
            other.Get("/app/DocumentsList.aspx?PageID=dvl4");
            // The second user sets a 2020 period, and the list is then loaded twice under it,
            // after the first user has already read the list with the current-date documents.
            other.Ajax("DocumentsList", "SetFilter", "{\"pageId\":\"dvl4\",\"dt1\":\"01.01.2020\",\"dt2\":\"31.12.2020\",\"dtm1\":\"01.01.2020\",\"dtm2\":\"31.12.2020\",\"docvid\":\"\"}");
            other.Get("/app/DocumentsList.aspx?PageID=dvl4");
            other.Get("/app/DocumentsList.aspx?PageID=dvl4");

            Assert.Equal("{\"value\":\"\"}", browser.Ajax("DocumentsList", "Delete", "{\"links\":\"" + doc + "\"}").Body);
            // The remaining document is dated today, so it shows only if the first user's list
            // still uses that user's own period rather than the other user's 2020 filter.
            Assert.Contains("ДС-оставшийся", browser.Get("/app/DocumentsList.aspx?PageID=dvl4").Body);
        }

        /// <summary>
        /// Печать prints the violations list (not an audit list's controller), Удалить deletes the
        /// chosen violation.
        /// </summary>
        [Fact]
        public void ViolationsListPrintsAndDeletes()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('НС-1', current_date, current_date + 10) RETURNING link");
            // s_orgc 3, s_nar 1 and s_vbudj 1 refer to rows already present in the fixture's data.
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 900, 'Недостача кассы') RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/FactNarList.aspx?PageID=dvl2").Body;
            Assert.Contains("FactNarList.Delete(link)", list);
            Assert.Contains("FactNarList.PrintList('dvl2', '')", list);

            // The printed workbook is searched for the violation's content text.
            Assert.Contains("Недостача кассы", PrintedFile(browser.Ajax("FactNarList", "PrintList", "{\"pageId\":\"dvl2\",\"gridSettings\":\"\"}")));
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FactNarList", "Delete", "{\"links\":\"" + nar + "\"}").Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM factnar WHERE link = " + nar));
        }

        /// <summary>
        /// Удалить in the violations list keeps the user's own period when another user has opened
        /// the list with another period since; the list shows the user's other violation after it.
        /// </summary>
        [Fact]
        public void ViolationDeletedKeepsTheUsersOwnPeriod()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('НС-2', current_date, current_date + 10) RETURNING link");
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 400, 'Излишек кассы') RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 500, 'Пересортица')", reviz));
            // Seeded the same way as petrova above, so LoggedIn("semenov", "semenov1") succeeds.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, org, region) VALUES ('semenov', encode(sha256(convert_to('semenov1', 'UTF8')), 'hex'), 0, 1, 1, 1)");
            var browser = m_site.LoggedIn();
            Assert.Contains("Пересортица", browser.Get("/app/FactNarList.aspx?PageID=dvl3").Body);
            var other = m_site.LoggedIn("semenov", "semenov1");
            other.Get("/app/FactNarList.aspx?PageID=dvl3");
            // This filter uses a 2020 period with a 2019 second range, unlike the first user's
            // default period.
            other.Ajax("FactNarList", "SetFilter", "{\"dt1\":\"01.01.2020\",\"dt2\":\"31.12.2020\",\"dtm1\":\"01.01.2019\",\"dtm2\":\"31.12.2019\",\"svbudj\":\"\",\"snar\":\"\"}");
            // GetInSubInfo with link 0 is one more request from the second session before the
            // reload.
            other.Ajax("FactNarList", "GetInSubInfo", "{\"link\":\"0\"}");
            other.Get("/app/FactNarList.aspx?PageID=dvl3");

            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FactNarList", "Delete", "{\"links\":\"" + nar + "\"}").Body);
            // After the delete, the first user's list still shows the other violation of the same
            // audit under the first user's own period.
            Assert.Contains("Пересортица", browser.Get("/app/FactNarList.aspx?PageID=dvl3").Body);
        }
    }
}
