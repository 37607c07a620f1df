/*
 * Checks, against the running audit site shared through the AuditSite fixture, how the audit list
 * filters and colours its rows and how the audit window's tabs behave for a new user. Each test
 * inserts its rows directly through the fixture's Scalar. It then drives the pages with a
 * logged-in Browser through GETs, form posts and Ajax calls, and checks either the returned HTML
 * or the database. OpenAudit is the common setup for the tab tests: it creates an audit with an
 * organisation row and two auditors and opens it in Edit.aspx under a page id, which the tab pages
 * then read. List filters are sent as JSON through RevizList.SetFilter, and the tests read the
 * list on the next GET.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The audit list's plan filter and cost column, and the audit window's tabs as a new user meets
    /// them: the act date of a new audit, the value editor of performed work, a new response document.
    /// </summary>
    public class AuditListAndTabsTests : IClassFixture<AuditSite>
    {
        /// <summary>
        /// xUnit gives every test of the class the same fixture, so rows one test inserts stay in
        /// the database the others read; each test therefore uses its own audit numbers and page
        /// ids.
        /// </summary>
        readonly Site m_site;

        /// <summary>
        /// xUnit passes in the one AuditSite it builds for this class; the admin's organisation and
        /// region are already set by that fixture's constructor.
        /// </summary>
        public AuditListAndTabsTests(AuditSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// An audit of Школа N 1 this year with the auditors Иванов and Петрова, opened in the audit
        /// window from the list page pageId (with the rows of the SQL extra for it); returns its link.
        /// </summary>
        int OpenAudit(Browser browser, string pageId, string number, string extra = null)
        {
            // The audit runs from today for ten days, so it lies in the current year that the list
            // shows by default; the caller's number lets a test find its row among those of other
            // tests.
            var reviz = (int)m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_work) VALUES ('" + number + "', current_date, current_date + 10, 1) RETURNING link");
            // Links the audit to organisation rows 1 (s_orgp) and 3 (s_orgc), the same pair every
            // list test in this class inserts for its audits.
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3)", reviz));
            // Both auditors, persons 1 and 2, go in with one multi-row insert; string.Format fills
            // both {0} with the same link.
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sperson (reviz, s_person) VALUES ({0}, 1), ({0}, 2)", reviz));
            // extra is a format string whose {0} becomes the new audit's link, e.g. VALUES ({0},
            // 1, 1) in the cost test's revizcost insert.
            if (extra != null)
                m_site.Scalar(string.Format(extra, reviz));
            // The list is fetched first under the same page id, the way a user reaches an audit,
            // before Edit.aspx opens the audit under that id.
            browser.Get("/app/RevizList.aspx?PageID=" + pageId);
            // Edit.aspx must answer 200; the tab pages the tests request next under this page id
            // work on the audit it opened.
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=" + pageId + "&Link=" + reviz).Status);
            return reviz;
        }

        /// <summary>
        /// Filters the list by one plan and then clears the plan filter. Both happen through a list
        /// address without a PageID, and the unplanned audit must come back there and under a fresh
        /// page id.
        /// </summary>
        [Fact]
        public void PlanFilter_ClearedShowsEveryPlanAgain()
        {
            var plan = m_site.Scalar("INSERT INTO s_plan (code, name) VALUES ('ПФ', 'План фильтра') RETURNING link");
            // Two audits of today: ПФ-1 belongs to the new plan and ПФ-2 to none, so only the plan
            // filter can tell them apart.
            m_site.Scalar(string.Format("INSERT INTO reviz (number, dt1, dt2, s_plan) VALUES ('ПФ-1', current_date, current_date, {0}), ('ПФ-2', current_date, current_date, NULL)", plan));
            m_site.Scalar("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) SELECT link, 1, 3 FROM reviz WHERE number LIKE 'ПФ-%'");
            var browser = m_site.LoggedIn();
            var year = DateTime.Today.Year;
            // The filter spans the whole current year. plain holds a literal {0} that is replaced
            // below by Replace rather than string.Format, whose other braces in the JSON would be
            // read as format items.
            var filter = "{\"pageId\":\"0\",\"dt1\":\"01.01." + year + "\",\"dt2\":\"31.12." + year + "\",\"dtm1\":null,\"dtm2\":null,\"plain\":\"{0}\"}";
            const string tree = "/app/RevizList.aspx?LINK=3&CODE=REVIZ_LIST";   // an address without a PageID
            // The list is opened once before SetFilter, as each list test here does before
            // filtering it.
            browser.Get(tree);
            // plain becomes L followed by the plan's link, e.g. L7 for plan 7, selecting that plan
            // alone, so only ПФ-1 may show.
            browser.Ajax("RevizList", "SetFilter", filter.Replace("{0}", "L" + plan));
            var list = browser.Get(tree).Body;
            Assert.Contains("ПФ-1", list);
            Assert.DoesNotContain("ПФ-2", list);

            // An empty plain clears the plan filter. ПФ-2 must then show both at the tree address
            // and under pf2, a page id that has never been filtered.
            browser.Ajax("RevizList", "SetFilter", filter.Replace("{0}", ""));
            Assert.Contains("ПФ-2", browser.Get(tree).Body);
            Assert.Contains("ПФ-2", browser.Get("/app/RevizList.aspx?PageID=pf2").Body);
        }

        /// <summary>
        /// A quarter picked in the list's period combo runs the page's Reviz_ChangeDate in the browser
        /// (no postback of its own); after the filter it sends and its postback the list holds that
        /// quarter's audits and the quarter stays picked.
        /// </summary>
        [Fact]
        public void QuarterPickedFiltersTheListAndStaysPicked()
        {
            var year = DateTime.Today.Year;
            // КВ-1 lies in February and КВ-4 in November of this year, so a first-quarter filter
            // keeps only КВ-1.
            m_site.Scalar(string.Format("INSERT INTO reviz (number, dt1, dt2) VALUES ('КВ-1', date '{0}-02-10', date '{0}-02-20'), ('КВ-4', date '{0}-11-10', date '{0}-11-20')", year));
            m_site.Scalar("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) SELECT link, 1, 3 FROM reviz WHERE number LIKE 'КВ-%'");
            var browser = m_site.LoggedIn();
            const string list = "/app/RevizList.aspx?PageID=kv";
            var page = browser.Get(list).Body;
            // The combo's onclick must call Reviz_ChangeDate in the browser, and the page must
            // hold no __doPostBack call for the combo's grid.
            Assert.Matches("onclick=\"[^\"]*Reviz_ChangeDate\\([^\"]*\" id=\"cbKvartal\"", page);
            Assert.DoesNotContain("__doPostBack('cbKvartal$grid'", page);

            // The filter Reviz_ChangeDate sends for the first quarter: January to March of this
            // year, with no plan.
            browser.Ajax("RevizList", "SetFilter", "{\"pageId\":\"kv\",\"dt1\":\"01.01." + year + "\",\"dt2\":\"31.03." + year + "\",\"dtm1\":null,\"dtm2\":null,\"plain\":\"\"}");
            // The postback names the list grid's refresh panel as event target and sends
            // cbKvartal=0, the first quarter. The page it returns must list only KВ-1 and show 1
            // квартал as the combo's value.
            page = browser.Post(list, new string[0], "__EVENTTARGET=WebAsyncRefreshPanel1%24uwgDictionary&__EVENTARGUMENT=&__VIEWSTATE=&cbKvartal=0").Body;
            Assert.Contains("КВ-1", page);
            Assert.DoesNotContain("КВ-4", page);
            Assert.Contains("value=\"1 квартал\"", page);
        }

        /// <summary>
        /// Of two audits in the list only the closed one (Закрыть доступ: a person in S_PERSON_CLOSED)
        /// is shown as closed (silver); every row was, as the list has the column.
        /// </summary>
        [Fact]
        public void OnlyTheClosedAuditIsShownClosed()
        {
            // ЗД-1 has person 1 in s_person_closed and ЗД-2 has none; both are of today, so the
            // whole-year filter below lists both.
            m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_person_closed) VALUES ('ЗД-1', current_date, current_date, 1), ('ЗД-2', current_date, current_date, NULL)");
            m_site.Scalar("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) SELECT link, 1, 3 FROM reviz WHERE number LIKE 'ЗД-%'");
            var browser = m_site.LoggedIn();
            var year = DateTime.Today.Year;
            browser.Get("/app/RevizList.aspx?PageID=closed");
            browser.Ajax("RevizList", "SetFilter", "{\"pageId\":\"closed\",\"dt1\":\"01.01." + year + "\",\"dt2\":\"31.12." + year + "\",\"dtm1\":null,\"dtm2\":null,\"plain\":\"\"}");
            var list = browser.Get("/app/RevizList.aspx?PageID=closed").Body;
            // row returns the HTML of the table row whose cell text is exactly the given number.
            // It matches from a <tr> tag lazily, never crossing a </tr>, up to >number<, and
            // Singleline lets the dot span line breaks.
            Func<string, string> row = number => Regex.Match(list, "<tr[^>]*>(?:(?!</tr>).)*?>" + number + "<", RegexOptions.Singleline).Value;

            Assert.Contains("background-color:Silver", row("ЗД-1"));
            Assert.DoesNotContain("background-color:Silver", row("ЗД-2"));
        }

        /// <summary>
        /// Enters a cost in the costs grid of the common tab by a form post, closes the audit
        /// window, and expects the list to show the sum.
        /// </summary>
        [Fact]
        public void ListShowsTheCostEnteredInTheCostsGrid()
        {
            var browser = m_site.LoggedIn();
            // The extra SQL gives the audit one revizcost row, with norm 1 and organisation 1, so
            // the costs grid has a cell to post into.
            var reviz = OpenAudit(browser, "cost", "С-1", "INSERT INTO revizcost (reviz, s_rnorm, s_org) VALUES ({0}, 1, 1)");
            var common = browser.Get("/app/RevizCommon.aspx?PageId=cost&Link=" + reviz).Body;
            Assert.Contains("id=\"NamDate_input\" value=\"\"", common);   // no act date yet: the box is empty
            // The posted field's name is read from the page: the name of the costs grid's input
            // that ends in VAL.
            var cell = Regex.Match(common, "name=\"(uwgZatr[^\"]*VAL)\"").Groups[1].Value;
            // The page's view state is posted back with the cell, so that ASP.NET can rebuild the
            // page before it applies the changed value.
            var state = Regex.Match(common, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            // The cost is posted as 15000,50, with a decimal comma, in the number form the list
            // itself shows.
            browser.Post("/app/RevizCommon.aspx?PageId=cost&Link=" + reviz, new string[0],
                "__VIEWSTATE=" + Uri.EscapeDataString(state) + "&" + Uri.EscapeDataString(cell) + "=15000,50");
            // OnUnload with oEvent true closes the audit window of this page id; the list is read
            // only after it.
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"cost\"}");
            // \s matches whatever white-space character the list puts between 15 and 000 as its
            // group separator.
            Assert.Matches("15\\s000,50", browser.Get("/app/RevizList.aspx?PageID=cost").Body);
        }

        /// <summary>
        /// Opens the value editor for a type-2 and for a type-1 indicator; the type-2 one must
        /// carry the WCE1 control and the type-1 one WNE1.
        /// </summary>
        [Fact]
        public void ValueEditorShowsMoneyAndIntegerIndicators()
        {
            var money = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('ПД', 'Проверено', 2) RETURNING link");
            var count = m_site.Scalar("INSERT INTO s_calc (code, name, type) VALUES ('ПЦ', 'Актов', 1) RETURNING link");
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "pe", "ПЕ-1");
            // The performed-work tab is opened before the editor, the way a user reaches it.
            browser.Get("/app/Perfect.aspx?PageId=pe&Link=" + reviz);
            Assert.Contains("id=\"WCE1\"", browser.Get("/app/PerfectEdit.aspx?PageId=pe&Link=" + reviz + "&perfectlink=" + money).Body);
            Assert.Contains("id=\"WNE1\"", browser.Get("/app/PerfectEdit.aspx?PageId=pe&Link=" + reviz + "&perfectlink=" + count).Body);
        }

        /// <summary>
        /// Creates a response document through the task grid, names an auditor on it and saves it.
        /// It then checks that the document keeps that auditor and that the reopened responses tab
        /// lists it.
        /// </summary>
        [Fact]
        public void NewResponseDocument_KeepsItsAuditorAndTheTabOpens()
        {
            // A taskdoc row for task 4 with document kind 2, type 8, duration 5 and initial true;
            // task 4 is the task the grid event below names.
            m_site.Scalar("INSERT INTO taskdoc (s_task, s_docvid, type, duration, initial) VALUES (4, 2, 8, 5, true)");
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "resp", "О-1");
            // The grid's client id is read from the options JSON passed to new TaskGrid, because
            // the event string must carry it.
            var id = Regex.Match(browser.Get("/app/Response.aspx?PageId=resp&Link=" + reviz).Body, "new TaskGrid\\(\\{\"id\":\"([^\"]+)\"").Groups[1].Value;
            // The event new;id;4;0;0;1 goes straight to the control's AjaxPro handler, named by
            // the X-AjaxPro-Method header. Its answer must hold showDialog false.
            Assert.Contains("showDialog\\\":false", browser.Post("/app/ajaxpro/Allabex.Revizor.Web.UI.Controls.TaskGridControl,Allabex.Revizor.Web.UI.ashx",
                new[] { "X-AjaxPro-Method", "TaskGridControl_OnClientEvent" }, "{\"e\":\"new;" + id + ";4;0;0;1\"}").Body);
            // The form of a new document (DocumentLink=0, New=1) must offer the audit's first
            // auditor.
            Assert.Contains("Иванов Иван Иванович", browser.Get("/app/FormUpdDocuments.aspx?PageID=resp&DocumentLink=0&New=1").Body);
            // persons is a run of name:flag pairs, each ending in ;, and here it marks only the
            // first auditor.
            browser.Ajax("FormUpdDocuments", "CheckSave", "{\"sOrgLinks\":\"\",\"sOrgPersonLinks\":\"\",\"persons\":\"Иванов Иван Иванович:true;\"}");
            // The first run of digits in OnUnload's answer is taken as the saved document's link.
            var doc = Regex.Match(browser.Ajax("FormUpdDocuments", "OnUnload", "{\"oEvent\":true}").Body, "\\d+").Value;

            // The document's person row must name person 1, the auditor marked on the form.
            Assert.Equal(1, m_site.Scalar("SELECT s_person FROM revizdocperson WHERE documents = " + doc));
            // The audit window is closed and Edit opened again, so the responses tab read next is
            // built afresh and must list the document by its data-link.
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"resp\"}");
            browser.Get("/app/Edit.aspx?PageID=resp&Link=" + reviz);
            Assert.Contains("data-link=\"" + doc + "\"", browser.Get("/app/Response.aspx?PageId=resp&Link=" + reviz).Body);
        }
    }
}
