using System;
using System.Text;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Documents examined by an audit; a document of an audit with its
    /// number, persons, removed violations, properties and file; the documents list; a certificate row
    /// with its persons and organisations; the footer bar's script; the report's parameter form; the
    /// document control's clear; the map for a user without financing.
    /// </summary>
    public class DocumentPages2Tests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public DocumentPages2Tests(AuditSite site)
        {
            m_site = site;
        }

        object NewAudit(string number)
        {
            var reviz = m_site.Scalar(string.Format("INSERT INTO reviz (number, dt, dt1, dt2) VALUES ('{0}', date '2026-03-02', date '2026-02-01', date '2026-02-20') RETURNING link", number));
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sperson (reviz, s_person) VALUES ({0}, 1)", reviz));
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 2)", reviz));
            return reviz;
        }

        static string Ajax(Browser browser, string method, string json)
        {
            var answer = browser.Ajax("FormUpdDocuments", method, json).Body;
            Assert.DoesNotContain("\"error\"", answer);
            return answer;
        }

        /// <summary>
        /// A document examined is entered in its form within the audit, listed on the tab and
        /// saved with the audit.
        /// </summary>
        [Fact]
        public void DocumentExaminedEnteredAndListed()
        {
            var reviz = NewAudit("ПД-1");
            var browser = m_site.LoggedIn();
            Assert.Equal(200, browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td1").Status);
            Assert.Equal(200, browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td1&doclink=0").Status);
            browser.Post("/app/FormUpdTestedDocuments.aspx?PageID=td1&doclink=0", new string[0],
                "__CONTROLCALLBACK=dictRDoc&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:1\"]"));
            Assert.Equal("{\"value\":null}", browser.Ajax("FormUpdTestedDocuments", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td1\",\"docLink\":\"0\"}").Body);

            var list = browser.Get("/app/TestedDocuments.aspx?PageID=td1&Link=" + reviz).Body;
            Assert.Contains("Виды 1", list);
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td1\"}");
            Assert.Equal(1, m_site.Scalar("SELECT s_rdoc FROM revizdoc WHERE reviz = " + reviz));
        }

        /// <summary>
        /// A document examined whose number is changed in its form and cancelled keeps its number; its
        /// kind changed and confirmed with OK is saved with the audit.
        /// </summary>
        [Fact]
        public void DocumentExaminedChangeCancelledIsDropped()
        {
            var reviz = NewAudit("ПД-7");
            var kind = m_site.Scalar("INSERT INTO s_rdoc (code, name) VALUES ('7', 'Виды 7') RETURNING link");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '7-А', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td7");
            var form = "/app/FormUpdTestedDocuments.aspx?PageID=td7&doclink=" + doc;
            var page = browser.Get(form).Body;
            var number = System.Text.RegularExpressions.Regex.Match(page, "name=\"([^\"]*ebNumber)\"").Groups[1].Value;
            var state = System.Text.RegularExpressions.Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            browser.Post(form, new string[0], "__VIEWSTATE=" + Uri.EscapeDataString(state) + "&" + Uri.EscapeDataString(number) + "=" + Uri.EscapeDataString("7-Б"));
            browser.Ajax("FormUpdTestedDocuments", "OnUnload", "{\"oEvent\":false,\"pageId\":\"td7\",\"docLink\":\"" + doc + "\"}");
            browser.Get(form);
            browser.Post(form, new string[0], "__CONTROLCALLBACK=dictRDoc&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:" + kind + "\"]"));
            browser.Ajax("FormUpdTestedDocuments", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td7\",\"docLink\":\"" + doc + "\"}");
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td7\"}");

            Assert.Equal("7-А/" + kind, m_site.Scalar("SELECT number || '/' || s_rdoc FROM revizdoc WHERE link = " + doc));
        }

        /// <summary>
        /// OK of a document examined whose audit window was saved first fails and says so (it answered
        /// as if stored); the form opened next shows its own document, not the failed one.
        /// </summary>
        [Fact]
        public void DocumentExaminedFailedOkIsReportedAndDropped()
        {
            var reviz = NewAudit("ПД-8");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '8-А', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td8");
            browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td8&doclink=0");
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td8\"}");
            Assert.Contains("\"error\"", browser.Ajax("FormUpdTestedDocuments", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td8\",\"docLink\":\"0\"}").Body);

            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td8");
            Assert.Contains("value=\"8-А\"", browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td8&doclink=" + doc).Body);
        }

        /// <summary>
        /// After the form of a document examined is closed without OK or Cancel (its X), the form
        /// opened next for another document shows that one.
        /// </summary>
        [Fact]
        public void DocumentExaminedOpenedAfterAFormLeftOpenShowsItself()
        {
            var reviz = NewAudit("ПД-9");
            var first = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '9-А', 1) RETURNING link", reviz));
            var second = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '9-Б', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td9");
            browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td9&doclink=" + first);

            Assert.Contains("value=\"9-Б\"", browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td9&doclink=" + second).Body);
        }

        /// <summary>
        /// Of two forms of documents examined open at once, the number changed in the first and its
        /// OK go to its own document, not to the one opened after it.
        /// </summary>
        [Fact]
        public void FirstOfTwoDocumentExaminedFormsChangesItsDocument()
        {
            var reviz = NewAudit("ПД-10");
            var first = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '10-А', 1) RETURNING link", reviz));
            var second = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, type, number, s_rdoc) VALUES ({0}, 1, '10-Б', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=td10");
            var form = "/app/FormUpdTestedDocuments.aspx?PageID=td10&doclink=" + first;
            var page = browser.Get(form).Body;
            browser.Get("/app/FormUpdTestedDocuments.aspx?PageID=td10&doclink=" + second);
            var number = System.Text.RegularExpressions.Regex.Match(page, "name=\"([^\"]*ebNumber)\"").Groups[1].Value;
            var state = System.Text.RegularExpressions.Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            browser.Post(form, new string[0], "__VIEWSTATE=" + Uri.EscapeDataString(state) + "&" + Uri.EscapeDataString(number) + "=" + Uri.EscapeDataString("10-А/1"));
            browser.Ajax("FormUpdTestedDocuments", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td10\",\"docLink\":\"" + first + "\"}");
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"td10\"}");

            Assert.Equal("10-А/1 10-Б", m_site.Scalar("SELECT string_agg(number, ' ' ORDER BY link) FROM revizdoc WHERE reviz = " + reviz));
        }

        /// <summary>
        /// A document of an audit gets its number, a removed violation, a property, a file and
        /// its persons in the document form; saved with the audit.
        /// </summary>
        [Fact]
        public void DocumentWithNumberPersonsRemovedViolationsPropertiesAndFile()
        {
            var reviz = NewAudit("ПД-2");
            var factnar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_nar, summa) VALUES ({0}, 1, 4200) RETURNING link", reviz));
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_docvid, type, dt, s_task) VALUES ({0}, 1, 4, date '2026-02-10', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=doc1");
            var form = browser.Get("/app/FormUpdDocuments.aspx?DocumentLink=" + doc + "&PageID=doc1").Body;
            Assert.Contains("Акт ревизии", form);          // the document's kind
            Assert.Contains("Иванов Иван Иванович", form); // the auditor, for the document's persons

            Ajax(browser, "ColumnValueChanged", "{\"column\":\"NUMBER\",\"value\":\"17-исх\"}");
            var removal = Ajax(browser, "AddNarRemove", "{}");
            var link = removal.Substring(9, removal.Length - 10);
            Ajax(browser, "UpdateNarRemove", "{\"link\":" + link + ",\"column\":\"FACTNAR\",\"val\":" + factnar + "}");
            Ajax(browser, "UpdateNarRemove", "{\"link\":" + link + ",\"column\":\"SUMMA\",\"val\":1500.5}");
            Ajax(browser, "UpdateDocPropValue", "{\"document\":" + doc + ",\"docprop\":2,\"type\":5,\"value\":\"15.02.2026\"}");
            var path = DocumentPagesTests.Upload(browser, "akt17.txt", Encoding.UTF8.GetBytes("Акт 17"));
            Assert.Contains("akt17.txt", DocumentPagesTests.Call(browser, "/app/FormUpdDocuments.aspx?DocumentLink=" + doc + "&PageID=doc1", "btnFiles", "ItemClicked", "select:" + path));
            Ajax(browser, "CheckSave", "{\"sOrgLinks\":\"\",\"sOrgPersonLinks\":\"\",\"persons\":\"Иванов Иван Иванович:true;\"}");
            Assert.Equal("{\"value\":\"" + doc + "\"}", Ajax(browser, "OnUnload", "{\"oEvent\":true}"));
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"doc1\"}");

            Assert.Equal("17-исх", m_site.Scalar("SELECT number FROM revizdoc WHERE link = " + doc));
            Assert.Equal(1500.5m, m_site.Scalar("SELECT summa FROM narremove WHERE documents = " + doc + " AND factnar = " + factnar));
            Assert.Equal("2026-02-15", m_site.Scalar("SELECT val FROM docprop WHERE documents = " + doc + " AND s_prop = 2"));
            Assert.Equal("akt17.txt", m_site.Scalar("SELECT f.name FROM revizdoc d JOIN files f ON f.link = d.files WHERE d.link = " + doc));
            Assert.Equal(1, m_site.Scalar("SELECT s_person FROM revizdocperson WHERE documents = " + doc));
        }

        /// <summary>
        /// The documents list, and with its overdue check box only the documents whose term has
        /// passed unexecuted.
        /// </summary>
        [Fact]
        public void DocumentsListWithItsOverdueFilter()
        {
            m_site.Scalar("INSERT INTO revizdoc (number, dt, dtend) VALUES ('ПР-просрочен', current_date, current_date - 3), ('ПР-в-срок', current_date, current_date + 30)");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DocumentsList.aspx?PageID=dl1");
            var year = DateTime.Today.Year;
            browser.Ajax("DocumentsList", "SetFilter", "{\"pageId\":\"dl1\",\"dt1\":\"01.01." + year + "\",\"dt2\":\"31.12." + year + "\",\"dtm1\":null,\"dtm2\":null,\"docvid\":\"\"}");
            var list = browser.Get("/app/DocumentsList.aspx?PageID=dl1").Body;
            Assert.Contains("ПР-просрочен", list);
            Assert.Contains("ПР-в-срок", list);

            list = browser.Post("/app/DocumentsList.aspx?PageID=dl1", new string[0], "__EVENTTARGET=&__EVENTARGUMENT=&__VIEWSTATE=&chkOverdue=on").Body;
            Assert.Contains("ПР-просрочен", list);
            Assert.DoesNotContain("ПР-в-срок", list);
            browser.Post("/app/DocumentsList.aspx?PageID=dl1", new string[0], "__EVENTTARGET=&__EVENTARGUMENT=&__VIEWSTATE=");   // the box cleared again (the user's filter is kept)
        }

        /// <summary>
        /// The list filtered by a kind of document keeps a document of that kind that no task names
        /// (the task filter was read from the kinds).
        /// </summary>
        [Fact]
        public void DocumentsListByKindKeepsDocumentsOfNoTask()
        {
            m_site.Scalar("INSERT INTO revizdoc (number, dt, s_docvid) VALUES ('ВД-справка', current_date, 2)");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DocumentsList.aspx?PageID=dl2");
            var year = DateTime.Today.Year;
            browser.Ajax("DocumentsList", "SetFilter", "{\"pageId\":\"dl1\",\"dt1\":\"01.01." + year + "\",\"dt2\":\"31.12." + year + "\",\"dtm1\":null,\"dtm2\":null,\"docvid\":\"L2\"}");

            Assert.Contains("ВД-справка", browser.Get("/app/DocumentsList.aspx?PageID=dl2").Body);
        }

        /// <summary>
        /// The footer bar of a list gets its client script (NavigatorFooterToolBar was not defined).
        /// </summary>
        [Fact]
        public void FooterBarScriptIsServed()
        {
            var browser = m_site.LoggedIn();
            var page = browser.Get("/app/DocumentsList.aspx?PageID=dl3").Body;
            Assert.Contains("new NavigatorFooterToolBar(", page);
            var include = System.Text.RegularExpressions.Regex.Match(page, "<script src=\"(/app/WebResource\\.axd\\?[^\"]+)\"").Groups[1].Value;
            var script = browser.Get(System.Net.WebUtility.HtmlDecode(include));
            Assert.Equal(200, script.Status);
            Assert.Contains("function NavigatorFooterToolBar(", script.Body);
        }

        /// <summary>
        /// The report form hands over to a parameter form that exists.
        /// </summary>
        [Fact]
        public void ReportFormRedirectsToAParameterFormThatOpens()
        {
            var browser = m_site.LoggedIn();
            var form = browser.Get("/app/Plugins/Reports/FormReport.aspx?LINK=" + m_site.Scalar("SELECT link FROM report WHERE var_code = '422A_9761_32C5EA3B6454'") + "&PageID=rep2");
            Assert.Equal(302, form.Status);

            var parameters = browser.Get(form.Location.Substring(form.Location.IndexOf("/app/", StringComparison.Ordinal)));
            Assert.Equal(200, parameters.Status);
            Assert.Contains("function CreateReport()", parameters.Body);
        }

        /// <summary>
        /// "Очистить" in the document control deletes its document and leaves the control with none.
        /// </summary>
        [Fact]
        public void DocumentControlClearLeavesNoDocument()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/test.aspx");
            var path = DocumentPagesTests.Upload(browser, "clear.txt", Encoding.UTF8.GetBytes("x"));
            DocumentPagesTests.Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "select:" + path);
            var document = m_site.Scalar("SELECT d.link FROM revizdoc d JOIN files f ON f.link = d.files WHERE f.name = 'clear.txt'");

            var answer = DocumentPagesTests.Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "clear");

            Assert.Contains("DocumentSavedLink=0", answer);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM revizdoc WHERE link = " + document));
        }

        object AuditCertificateDocument(string number)
        {
            // The period of the audited funds: the common tab (which lists the organisations) reads it.
            var reviz = NewAudit(number);
            m_site.Scalar("UPDATE reviz SET dtmoney1 = date '2025-01-01', dtmoney2 = date '2025-12-31' WHERE link = " + reviz);
            return new[] { reviz, m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_docvid, type, number, dt, s_task) VALUES ({0}, 2, 4, '{1}', date '2026-02-21', 2) RETURNING link", reviz, number)) };
        }

        /// <summary>
        /// A certificate row of an audit's document gets its period, persons and organisations
        /// in FormRowCertif and is saved with the audit.
        /// </summary>
        [Fact]
        public void CertificateRowWithItsPersonsAndOrganisations()
        {
            var links = (object[])AuditCertificateDocument("С-1");
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + links[0] + "&PageID=cer1");
            browser.Get("/app/RevizCommon.aspx?Link=" + links[0] + "&PageID=cer1");   // the audit's organisations
            var form = browser.Get("/app/FormRowCertif.aspx?Link=" + links[0] + "&PageID=cer1&New=1&DocumentLink=" + links[1]);
            Assert.Equal(200, form.Status);
            Assert.Contains("Иванов Иван Иванович", form.Body);

            browser.Ajax("FormRowCertif", "DTCertifColumnValueChanged", "{\"column\":\"DT1\",\"value\":\"02.02.2026\"}");
            browser.Ajax("FormRowCertif", "DTCertifColumnValueChanged", "{\"column\":\"DT2\",\"value\":\"19.02.2026\"}");
            Assert.DoesNotContain("error", browser.Ajax("FormRowCertif", "SavePersonsAndOrgs", "{\"personValues\":\"0#true;\",\"orgValues\":\"0#true;\"}").Body);
            Assert.Equal("{\"value\":\"" + links[1] + "\"}", browser.Ajax("FormRowCertif", "OnUnload", "{\"oEvent\":true}").Body);
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"cer1\"}");

            var certif = m_site.Scalar("SELECT link FROM certif WHERE reviz = " + links[0] + " AND documents = " + links[1] + " AND dt1 = date '2026-02-02' AND dt2 = date '2026-02-19'");
            Assert.Equal(1, m_site.Scalar("SELECT s_person FROM t_certif_sperson WHERE certif = " + certif));
            Assert.Equal(2, m_site.Scalar("SELECT s_org FROM t_certif_sorg WHERE certif = " + certif));
        }

        /// <summary>
        /// A saved certificate row opens again (found by its audit and document) and an organisation
        /// unchecked there leaves it.
        /// </summary>
        [Fact]
        public void CertificateRowReopenedDropsAnUncheckedOrganisation()
        {
            var links = (object[])AuditCertificateDocument("С-2");
            var certif = m_site.Scalar(string.Format("INSERT INTO certif (reviz, documents, dt1, dt2) VALUES ({0}, {1}, date '2026-02-02', date '2026-02-19') RETURNING link", links[0], links[1]));
            m_site.Scalar(string.Format("INSERT INTO t_certif_sorg (certif, s_org) VALUES ({0}, 2)", certif));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + links[0] + "&PageID=cer2");
            browser.Get("/app/RevizCommon.aspx?Link=" + links[0] + "&PageID=cer2");
            Assert.Equal(200, browser.Get("/app/FormRowCertif.aspx?Link=" + links[0] + "&PageID=cer2&DocumentLink=" + links[1]).Status);

            browser.Ajax("FormRowCertif", "SavePersonsAndOrgs", "{\"personValues\":\"\",\"orgValues\":\"0#false;\"}");
            browser.Ajax("FormRowCertif", "OnUnload", "{\"oEvent\":true}");
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"cer2\"}");

            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM t_certif_sorg WHERE certif = " + certif));
        }

        /// <summary>
        /// Two certificate rows of an audit's documents opened one after the other in the same audit
        /// window (the first closed without its unload call): the second shows its own period.
        /// </summary>
        [Fact]
        public void SecondCertificateRowShowsItsOwnPeriod()
        {
            var links = (object[])AuditCertificateDocument("С-3");
            var other = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_docvid, type, number, dt, s_task) VALUES ({0}, 2, 4, 'С-4', date '2026-02-22', 2) RETURNING link", links[0]));
            m_site.Scalar(string.Format("INSERT INTO certif (reviz, documents, dt1, dt2) VALUES ({0}, {1}, date '2026-02-03', date '2026-02-07')", links[0], links[1]));
            m_site.Scalar(string.Format("INSERT INTO certif (reviz, documents, dt1, dt2) VALUES ({0}, {1}, date '2026-02-11', date '2026-02-16')", links[0], other));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + links[0] + "&PageID=cer3");
            browser.Get("/app/RevizCommon.aspx?Link=" + links[0] + "&PageID=cer3");
            Assert.Contains("07.02.2026", browser.Get("/app/FormRowCertif.aspx?Link=" + links[0] + "&PageID=cer3&DocumentLink=" + links[1]).Body);

            var form = browser.Get("/app/FormRowCertif.aspx?Link=" + links[0] + "&PageID=cer3&DocumentLink=" + other).Body;
            Assert.Contains("16.02.2026", form);
            Assert.DoesNotContain("07.02.2026", form);
        }

        /// <summary>
        /// After a certificate window is closed without OK or Cancel (its X), the certificate opened
        /// from the next audit window shows that audit's document, not the one left open.
        /// </summary>
        [Fact]
        public void CertificateOpenedAfterAWindowLeftOpenShowsItsDocument()
        {
            var browser = m_site.LoggedIn();
            string form = null;
            foreach (var number in new[] { "С-5", "С-6" })
            {
                var links = (object[])AuditCertificateDocument(number);
                browser.Get("/app/Edit.aspx?Link=" + links[0] + "&PageID=cer5");
                form = browser.Get("/app/FormRowCertif.aspx?Link=" + links[0] + "&PageID=cer5&New=1&DocumentLink=" + links[1]).Body;
            }

            Assert.Contains("value=\"С-6\"", form);
        }

        /// <summary>
        /// After the document form opened from the documents list is closed without OK or Cancel
        /// (its X), the form opened next from the list for another document shows that one.
        /// </summary>
        [Fact]
        public void DocumentOpenedFromTheListAfterAFormLeftOpenShowsItself()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('ДП-1', current_date, current_date + 10) RETURNING link");
            var a = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, number, dt, s_task) VALUES ({0}, 'ДП-А', current_date, 1) RETURNING link", reviz));
            var b = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, number, dt, s_task) VALUES ({0}, 'ДП-Б', current_date, 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/DocumentsList.aspx?PageID=dp1");
            browser.Ajax("DocumentsList", "Edit", "{\"pageid\":\"dp1_Document\",\"revizLink\":\"" + reviz + "\",\"documentlink\":\"" + a + "\"}");
            browser.Get("/app/FormUpdDocuments.aspx?PageID=dp1_Document&DocumentLink=" + a);
            browser.Ajax("DocumentsList", "Edit", "{\"pageid\":\"dp1_Document\",\"revizLink\":\"" + reviz + "\",\"documentlink\":\"" + b + "\"}");

            Assert.Contains("value=\"ДП-Б\"", browser.Get("/app/FormUpdDocuments.aspx?PageID=dp1_Document&DocumentLink=" + b).Body);
        }

        /// <summary>
        /// A document the document control made (no task grid gave it a task) opens in the document
        /// form and stays open there (its task was read from DBNull and the form dropped it).
        /// </summary>
        [Fact]
        public void DocumentOfTheDocumentControlOpensInTheDocumentForm()
        {
            var reviz = NewAudit("ПД-3");
            var browser = m_site.LoggedIn();
            browser.Get("/app/test.aspx");
            var path = DocumentPagesTests.Upload(browser, "osnov.txt", Encoding.UTF8.GetBytes("x"));
            DocumentPagesTests.Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "select:" + path);
            var doc = m_site.Scalar("SELECT d.link FROM revizdoc d JOIN files f ON f.link = d.files WHERE f.name = 'osnov.txt'");
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=doc3");

            Assert.Contains("hfTaskPass", browser.Get("/app/FormUpdDocuments.aspx?DocumentLink=" + doc + "&PageID=doc3").Body);
            Ajax(browser, "ColumnValueChanged", "{\"column\":\"NUMBER\",\"value\":\"12\"}");
        }

        /// <summary>
        /// Switching tabs of the document form keeps its property grid (the grid's templated value
        /// column came back from the postback as a plain column).
        /// </summary>
        [Fact]
        public void DocumentFormTabsSwitchWithItsPropertyGrid()
        {
            var reviz = NewAudit("ПД-4");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_docvid, type, dt, s_task) VALUES ({0}, 1, 4, date '2026-02-10', 1) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/Edit.aspx?Link=" + reviz + "&PageID=doc4");
            var url = "/app/FormUpdDocuments.aspx?DocumentLink=" + doc + "&PageID=doc4";
            browser.Get(url);

            foreach (var tab in new[] { "5", "2", "5" })
            {
                // As a browser posts the form: with the property grid's field.
                var page = browser.Post(url, new string[0], "__EVENTTARGET=uwtDocuments&__EVENTARGUMENT=" + tab + "&__VIEWSTATE=&uwtDocuments%24WebAsyncRefreshPanel5%24uwgDocProp=");
                Assert.Contains("uwgDocProp", page.Body);
            }
        }

        /// <summary>
        /// The map opens for a user without financing, its budget filter hidden.
        /// </summary>
        [Fact]
        public void MapOpensForAUserWithoutFinancing()
        {
            var page = m_site.LoggedIn().Get("/app/Module_Maps.aspx?PageID=map2");

            Assert.Equal(200, page.Status);
            Assert.Contains("Центральный регион", page.Body);
            Assert.Matches("id=\"DivBudjet\"[^>]*display:none", page.Body);
        }
    }
}
