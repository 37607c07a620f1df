/*
 * Tests the audit tabs reached through Edit.aspx. On preparation, programme questions are added,
 * given auditors and filled from a theme. On performed work, indicator values are saved,
 * recalculated by formula, checked against rules and edited one at a time. Responses show their
 * documents' money sums. Each test creates an audit with OpenAudit, opens the tab under the same
 * page id and calls the tab's Ajax methods; Module_Reviz_Edit.Apply then writes the work to the
 * database, where the test reads it back. Indicators and rules are inserted per test under their
 * own codes, and ForcedCalculationCheckPasses deletes its rule afterwards.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The audit's tabs opened by Edit: preparation (programme questions per auditor),
    /// performed work with recalculation and the calculation check, responses.
    /// </summary>
    public class AuditPrepTests : IClassFixture<AuditSite>
    {
        /// <summary>
        /// Shared by every test of the class; each test uses its own page id, which also makes its
        /// audit number distinct.
        /// </summary>
        readonly Site m_site;

        public AuditPrepTests(AuditSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// A new audit of Школа N 1 with the auditors Иванов and Петрова, opened in Edit as the list
        /// opens it; returns its link.
        /// </summary>
        long OpenAudit(Browser browser, string pageId)
        {
            // The number is П- followed by the page id, so no two tests share an audit; the
            // period's end is what a programme question gets as its dt2 below.
            var reviz = (int)m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_work) VALUES ('П-" + pageId + "', '2026-03-01', '2026-03-20', 1) RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3)", reviz));
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sperson (reviz, s_person) VALUES ({0}, 1), ({0}, 2)", reviz));
            // Only Edit is opened, not the list; the tab pages the test requests next work on the
            // audit Edit opened under this page id.
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=" + pageId + "&Link=" + reviz).Status);
            return reviz;
        }

        /// <summary>
        /// Returns the one IBox input whose markup calls CachingCalcValues with the given indicator
        /// link. The trailing comma matters: link 12 matches CachingCalcValues(12, but not (120,.
        /// Single throws when no box or more than one box matches.
        /// </summary>
        static string Box(string page, object link)
        {
            return Regex.Matches(page, "<input class=\"IBox\"[^>]*>").Cast<Match>().Select(m => m.Value)
                .Single(b => b.Contains("CachingCalcValues(" + link + ","));
        }

        /// <summary>
        /// Adds two programme questions and assigns the second to the second auditor. After Apply
        /// it checks who answers which question and what end date the unassigned question got.
        /// </summary>
        [Fact]
        public void PreparationGivesProgrammeQuestionsTheirAuditors()
        {
            var q1 = m_site.Scalar("INSERT INTO s_rprog (code, name) VALUES ('П1', 'Расчеты с персоналом') RETURNING link");
            var q2 = m_site.Scalar("INSERT INTO s_rprog (code, name) VALUES ('П2', 'Закупки') RETURNING link");
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "prep");
            // The preparation page must list the audit's second auditor.
            Assert.Contains("Петрова Анна Сергеевна", browser.Get("/app/Preparation.aspx?PageId=prep&Link=" + reviz).Body);

            // The questions picked in the programme dictionary.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_preparation", "BtnQuestionsOnAfter", "{\"newlinks\":\"" + q1 + "," + q2 + "\"}").Body);
            var page = browser.Get("/app/Preparation.aspx?PageId=prep&Link=" + reviz).Body;
            // The programme grid's markup is cut from uwgProg_main to its first </table>, so only
            // that grid's data-links are collected.
            var grid = page.Substring(page.IndexOf("id=\"uwgProg_main\""));
            grid = grid.Substring(0, grid.IndexOf("</table>"));
            // The pattern also takes links with a minus sign. questions[1] is used as q2's row
            // below, so the grid must list the questions in the order they were picked.
            var questions = Regex.Matches(grid, "data-link=\"(-?\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(2, questions.Count);

            // Петрова answers the second question.
            Assert.Equal("{\"value\":\"Иванов Иван Иванович:False,Петрова Анна Сергеевна:False,\"}",
                browser.Ajax("Module_Reviz_preparation", "LoadCheckedInfo", "{\"work_key\":\"" + questions[1] + "\"}").Body);
            // param is a run of name:flag pairs, each ending in ;, and here it marks only the
            // second auditor on the second question.
            browser.Ajax("Module_Reviz_preparation", "SaveCheckedInfo", "{\"link_key\":\"" + questions[1] + "\",\"param\":\"Петрова Анна Сергеевна:True;\"}");
            Assert.Contains("Петрова Анна Сергеевна:True", browser.Ajax("Module_Reviz_preparation", "LoadCheckedInfo", "{\"work_key\":\"" + questions[1] + "\"}").Body);
            // ChangeProgPeriod must answer with an empty value before Apply writes the programme.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_preparation", "ChangeProgPeriod", "{}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"prep\"}");

            // q2's row must have person 2 as its only person, and no row at all must be left for
            // q1.
            Assert.Equal(2, m_site.Scalar(string.Format("SELECT p.s_person FROM progperson p JOIN t_reviz_srprog q ON q.link = p.t_reviz_srprog WHERE q.reviz = {0} AND q.s_rprog = {1}", reviz, q2)));
            Assert.Equal(0L, m_site.Scalar(string.Format("SELECT count(*) FROM progperson p JOIN t_reviz_srprog q ON q.link = p.t_reviz_srprog WHERE q.s_rprog = {0}", q1)));
            // The unassigned question's end date must equal the audit's end date set in OpenAudit.
            Assert.Equal(new System.DateTime(2026, 3, 20), m_site.Scalar(string.Format("SELECT dt2 FROM t_reviz_srprog WHERE reviz = {0} AND s_rprog = {1}", reviz, q1)));
        }

        /// <summary>
        /// Picks a theme through its field's control callback, has the page add the theme's
        /// questions, and checks after Apply that the programme holds the theme's question.
        /// </summary>
        [Fact]
        public void PreparationThemeFillsTheProgramme()
        {
            var theme = m_site.Scalar("INSERT INTO s_rtema (code, name) VALUES ('Т9', 'Закупки учреждений') RETURNING link");
            var question = m_site.Scalar(string.Format("INSERT INTO s_rprog (code, name, s_rtema) VALUES ('П9', 'Проверка контрактов', {0}) RETURNING link", theme));
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "theme");
            browser.Get("/app/Preparation.aspx?PageId=theme&Link=" + reviz);

            // The theme picked in its field (the field's call back to the page).
            var picked = browser.Post("/app/Preparation.aspx?PageId=theme&Link=" + reviz, new string[0],
                "__CONTROLCALLBACK=DictionaryControl_SRTEMA&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:" + theme + "\"]"));
            Assert.Contains("Закупки учреждений", picked.Body);
            // GetAutoQuestion must be false before SetAutoQuestion and true after it.
            Assert.Equal("{\"value\":false}", browser.Ajax("Module_Reviz_preparation", "GetAutoQuestion", "{}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_preparation", "SetAutoQuestion", "{}").Body);
            Assert.Equal("{\"value\":true}", browser.Ajax("Module_Reviz_preparation", "GetAutoQuestion", "{}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"theme\"}");
            // After Apply the audit's programme row must be the question linked to the theme.
            Assert.Equal(question, m_site.Scalar("SELECT s_rprog FROM t_reviz_srprog WHERE reviz = " + reviz));
        }

        [Fact]
        public void PerformedWorkIsRecalculatedCheckedAndSaved()
        {
            var a = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('PA', 'Проверено', 2) RETURNING link");
            var b = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('PB', 'Нарушено', 2) RETURNING link");
            // PC has the formula [PA] - [PB], so PA 100 with PB 40 gives 60.
            var c = m_site.Scalar("INSERT INTO s_calc (code, name, type, formula) VALUES ('PC', 'Без нарушений', 2, '[PA] - [PB]') RETURNING link");
            // The rule [PB] <= [PA] fails while PB exceeds PA, and CalcCheck then answers with the
            // rule's name.
            m_site.Scalar("INSERT INTO revizcheck (name, expr) VALUES ('Нарушено не больше проверенного', '[PB] <= [PA]') RETURNING link");
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "perfect");
            var page = browser.Get("/app/Perfect.aspx?PageId=perfect&Link=" + reviz).Body;
            // A box without a formula must be open to typing.
            Assert.DoesNotContain("disabled", Box(page, a));
            Assert.Contains("disabled", Box(page, c));     // a formula gives its value

            // Values travel as {link=value} pairs run together, e.g. {5=100}{6=130} for links 5
            // and 6; SaveValue must echo the whole string back.
            var values = "{" + a + "=100}{" + b + "=130}";
            Assert.Equal("{\"value\":\"" + values + "\"}", browser.Ajax("Module_Reviz_Perfect", "SaveValue", "{\"values\":\"" + values + "\"}").Body);
            // Each check below is preceded by RecalcDSCalc, which must answer with an empty value.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_Perfect", "RecalcDSCalc", "{}").Body);
            // 130 violated against 100 checked breaks the rule, so its name comes back.
            Assert.Contains("Нарушено не больше проверенного", browser.Ajax("Module_Reviz_Perfect", "CalcCheck", "{\"force\":false}").Body);

            // Only PB is sent again, lowered to 40; 40 <= 100 holds, so the next check answers
            // with an empty value.
            browser.Ajax("Module_Reviz_Perfect", "SaveValue", "{\"values\":\"{" + b + "=40}\"}");
            browser.Ajax("Module_Reviz_Perfect", "RecalcDSCalc", "{}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_Perfect", "CalcCheck", "{\"force\":false}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"perfect\"}");
            // Apply stores PC as the text 60, which is 100 - 40.
            Assert.Equal("60", m_site.Scalar(string.Format("SELECT val FROM revizcalc WHERE reviz = {0} AND s_calc = {1}", reviz, c)));
        }

        /// <summary>
        /// The calculation check asked to pass by force passes although a check rule fails.
        /// </summary>
        [Fact]
        public void ForcedCalculationCheckPasses()
        {
            var a = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('FA', 'Проверено', 2) RETURNING link");
            var b = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('FB', 'Нарушено', 2) RETURNING link");
            // The rule's link is kept so that finally can delete it even when an assertion fails.
            var rule = m_site.Scalar("INSERT INTO revizcheck (name, expr) VALUES ('Нарушено не больше проверенного', '[FB] <= [FA]') RETURNING link");
            try
            {
                var browser = m_site.LoggedIn();
                var reviz = OpenAudit(browser, "perfectforce");
                browser.Get("/app/Perfect.aspx?PageId=perfectforce&Link=" + reviz);
                browser.Ajax("Module_Reviz_Perfect", "SaveValue", "{\"values\":\"{" + a + "=100}{" + b + "=130}\"}");
                browser.Ajax("Module_Reviz_Perfect", "RecalcDSCalc", "{}");
                Assert.Contains("Нарушено не больше проверенного", browser.Ajax("Module_Reviz_Perfect", "CalcCheck", "{\"force\":false}").Body);

                // The same failing values checked with force true must answer with an empty value,
                // as a passed check does.
                Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_Perfect", "CalcCheck", "{\"force\":true}").Body);
            }
            finally
            {
                // the other checks of this class see only their own rule
                m_site.Scalar("DELETE FROM revizcheck WHERE link = " + rule);
            }
        }

        /// <summary>
        /// Posts the page back through its recalculation button, then opens the value editor of a
        /// type-3 indicator and saves 0.25 in it.
        /// </summary>
        [Fact]
        public void PerformedWorkPostsBackAndOpensTheValueEditor()
        {
            var real = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('PR', 'Доля', 3) RETURNING link");
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "perfectedit");
            var page = browser.Get("/app/Perfect.aspx?PageId=perfectedit&Link=" + reviz).Body;
            // The recalculation button posts the page back (the task grid on it is bound again).
            var state = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            // The post carries the page's view state and names tsCalc as event target with Recalc
            // as its argument.
            var posted = browser.Post("/app/Perfect.aspx?PageId=perfectedit&Link=" + reviz, new string[0],
                "__VIEWSTATE=" + System.Uri.EscapeDataString(state) + "&__EVENTTARGET=tsCalc&__EVENTARGUMENT=Recalc");
            Assert.Equal(200, posted.Status);
            // The page answering the postback must still render the indicator's box.
            Assert.Contains("CachingCalcValues(" + real + ",", posted.Body);

            var editor = browser.Get("/app/PerfectEdit.aspx?PageId=perfectedit&Link=" + reviz + "&perfectlink=" + real);
            Assert.Equal(200, editor.Status);
            Assert.Contains("id=\"WCE1\"", editor.Body);
            // The editor's SaveValue takes a single value with a decimal point; after Apply the
            // stored val must be the text 0.25.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Plugins_Revisions_PerfectEdit", "SaveValue", "{\"val\":\"0.25\"}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"perfectedit\"}");
            Assert.Equal("0.25", m_site.Scalar(string.Format("SELECT val FROM revizcalc WHERE reviz = {0} AND s_calc = {1}", reviz, real)));
        }

        /// <summary>
        /// Inserts a response document with two money rows and checks that the responses tab lists
        /// the document with their sum.
        /// </summary>
        [Fact]
        public void ResponsesShowTheAuditsResponseDocumentsWithTheirSums()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "response");
            // Task 4, document kind 2 and type 8: the same three values as the task template of
            // the new-response test.
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, content, dt, dtend, s_task, s_docvid, type) " +
                "VALUES ({0}, 'Ответ об устранении', '2026-04-01', '2026-04-10', 4, 2, 8) RETURNING link", reviz));
            // 1500.50 + 499.50 = 2000.00, which the tab must show as 2 000,00.
            m_site.Scalar(string.Format("INSERT INTO docmoney (documents, s_nar, summa) VALUES ({0}, 1, 1500.50), ({0}, 1, 499.50)", doc));
            // Edit is opened again under response2, a page id other than OpenAudit's, and the tab
            // is then read under that id.
            browser.Get("/app/Edit.aspx?PageID=response2&Link=" + reviz);

            var page = browser.Get("/app/Response.aspx?PageId=response2&Link=" + reviz);
            Assert.Equal(200, page.Status);
            Assert.Contains("new TaskGrid({\"id\":", page.Body);   // the grid's client gets its options
            Assert.Contains("data-link=\"" + doc + "\"", page.Body);
            // \s matches whatever white-space character separates the thousands in the displayed
            // sum.
            Assert.Matches("2\\s000,00", page.Body);
        }
    }
}
