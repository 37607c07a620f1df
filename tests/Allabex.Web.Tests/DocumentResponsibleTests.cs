using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The document form of an outgoing document: its persons responsible (tab «Ответственные») and
    /// its removed violations.
    /// </summary>
    public class DocumentResponsibleTests : IClassFixture<AuditSite>
    {
        // The list of the grid's person column (its grid, dictionary and column), which the page's script opens.
        const string PersonList = "UWTDOCUMENTS_WEBASYNCREFRESHPANEL3_UWGRESPONS_DICTIONARY_SPERSON_S_PERSON";
        readonly Site m_site;

        public DocumentResponsibleTests(AuditSite site)
        {
            m_site = site;
        }

        static string Ajax(Browser browser, string method, string json)
        {
            var answer = browser.Ajax("FormUpdDocuments", method, json).Body;
            Assert.DoesNotContain("\"error\"", answer);
            return answer;
        }

        /// <summary>
        /// The page's script adds a row (AddRespons), opens the list of a row's person (PrepareLC:
        /// the grid's list, the audited organisation's staff), hands the one chosen and the amount
        /// typed to the row (UpdateRespons), and removes a row (DeleteRespons) and a removed violation
        /// (DeleteNarRemove) added by mistake; the person is stored with the document and shown again.
        /// </summary>
        [Fact]
        public void ResponsiblePersonChosenIsStoredAndRowsAddedByMistakeAreRemoved()
        {
            var browser = m_site.LoggedIn();
            var reviz = AuditDocumentsTests.OpenAudit(m_site, browser, "resp1");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_task, s_docvid, type, number, dt) VALUES ({0}, 4, 1, 4, '9', date '2026-03-05') RETURNING link", reviz));
            var url = "/app/FormUpdDocuments.aspx?PageID=resp1&DocumentLink=" + doc;
            var form = browser.Get(url).Body;
            foreach (var call in new[] { "FormUpdDocuments.AddRespons()", "FormUpdDocuments.PrepareLC(list, code)", "FormUpdDocuments.UpdateRespons(", "FormUpdDocuments.DeleteRespons(link)", "FormUpdDocuments.DeleteNarRemove(link)" })
                Assert.Contains(call, form);

            var row = Regex.Match(Ajax(browser, "AddRespons", "{}"), "-?\\d+").Value;
            Ajax(browser, "PrepareLC", "{\"listID\":\"" + PersonList + "\",\"code\":\"DICTIONARY_SPERSON\"}");
            var list = browser.Get("/app/Dictionary_Data.aspx?Ctl=" + PersonList + "&PageId=" + PersonList + "&Modal=1&Action=SingleSelect").Body;
            Assert.Contains("Сидоров Петр Петрович", list);
            Assert.DoesNotContain("Иванов Иван Иванович", list);
            Ajax(browser, "UpdateRespons", "{\"respons\":" + row + ",\"column\":\"S_PERSON\",\"value\":3}");
            Ajax(browser, "UpdateRespons", "{\"respons\":" + row + ",\"column\":\"VAL\",\"value\":1500.5}");
            var mistake = Regex.Match(Ajax(browser, "AddRespons", "{}"), "-?\\d+").Value;
            Ajax(browser, "DeleteRespons", "{\"link\":" + mistake + "}");
            mistake = Regex.Match(Ajax(browser, "AddNarRemove", "{}"), "-?\\d+").Value;
            Ajax(browser, "DeleteNarRemove", "{\"link\":" + mistake + "}");
            Ajax(browser, "OnUnload", "{\"oEvent\":true}");

            Assert.Equal("1 3 1500.50 0", m_site.Scalar("SELECT count(*) || ' ' || max(s_person) || ' ' || max(val) || ' ' || (SELECT count(*) FROM narremove WHERE documents = " + doc + ") FROM respons WHERE documents = " + doc));
            Assert.Matches("uwgRespons_main.*Сидоров Петр Петрович", browser.Get(url).Body.Replace("\n", " "));
        }

        /// <summary>
        /// A dictionary property's button in «Реквизиты» calls the page's DictDocProp_OnClick, which opens the
        /// property's list (PrepareLC) and hands the row chosen to the document (UpdateDocPropValue); the grid
        /// shown again holds it, and it is stored with the document.
        /// </summary>
        [Fact]
        public void DictionaryPropertyPickedIsStoredAndShownAgain()
        {
            var browser = m_site.LoggedIn();
            var reviz = AuditDocumentsTests.OpenAudit(m_site, browser, "prop1");
            m_site.Scalar("INSERT INTO t_sdocvid_sprop (s_docvid, s_prop, ord) VALUES (2, 4, 1)");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_task, s_docvid, type, number, dt) VALUES ({0}, 4, 2, 4, '10', date '2026-03-06') RETURNING link", reviz));
            var url = "/app/FormUpdDocuments.aspx?PageID=prop1&DocumentLink=" + doc;
            var form = browser.Get(url).Body;
            Assert.Contains("DictDocProp_OnClick(&#39;DICTIONARY_SORG&#39;," + doc + ",4)", form);
            Assert.Contains("function DictDocProp_OnClick(code, doc, prop) { DocPropDictPick(FormUpdDocuments", form);
            Assert.Contains("function DocPropDictPick(page, msg, show, code, doc, prop)", browser.Get("/app/scripts/Dict.js").Body);

            const string list = "UWGDOCPROP_DICTIONARY_SORG_4_PROP1";
            Ajax(browser, "PrepareLC", "{\"listID\":\"" + list + "\",\"code\":\"DICTIONARY_SORG\"}");
            Assert.Contains("Больница N 2", browser.Get("/app/Dictionary_Data.aspx?Ctl=" + list + "&PageId=" + list + "&Modal=1&Action=SingleSelect").Body);
            Ajax(browser, "UpdateDocPropValue", "{\"document\":" + doc + ",\"docprop\":4,\"type\":7,\"value\":\"4\"}");
            Assert.Matches("uwgDocProp_main.*Больница N 2", browser.Get(url).Body.Replace("\n", " "));
            Ajax(browser, "OnUnload", "{\"oEvent\":true}");
            Assert.Equal("4", m_site.Scalar("SELECT val FROM docprop WHERE s_prop = 4 AND documents = " + doc));
        }
    }
}
