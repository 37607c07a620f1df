/*
 * Sets up the audit site fixture and tests the audit list's period and plan filters, its printing
 * and deletion, the keeping of each user's and each page copy's period, and the task views.
 * AuditSite extends the licensed site and gives the admin organisation 1 and region 1 once for
 * each test class that uses it. Each test inserts its audits and their organisation rows, logs in,
 * and drives RevizList through SetFilter, PrintList and Delete, or Module_Task through its View
 * parameter. It then checks page bodies, a written file or the database.
 */
using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The licensed site whose admin has the user data the audit pages ask for (organisation, region).
    /// </summary>
    public class AuditSite : SiteWithLicence
    {
        /// <summary>
        /// Runs after the licensed site's own constructor, once for each test class that takes it
        /// as a fixture, so the audit pages find the logged-in admin's organisation and region.
        /// </summary>
        public AuditSite()
        {
            Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
        }
    }

    /// <summary>
    /// The audit list, a new audit and its common tab, preparation, performed work
    /// and responses, the tasks as a Gantt chart, a schedule and a calendar.
    /// </summary>
    public class AuditPagesTests : IClassFixture<AuditSite>
    {
        /// <summary>
        /// Shared by every test of the class; each test picks its own audit numbers, page ids and
        /// users, so their rows and filters stay apart.
        /// </summary>
        readonly Site m_site;

        public AuditPagesTests(AuditSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// Takes one page id through three filters: the default current year, then one plan over
        /// the plans' year, then the second quarter over two plans. It then prints and deletes.
        /// </summary>
        [Fact]
        public void AuditListFiltersByPeriodAndPlanDeletesAndPrints()
        {
            var plan = m_site.Scalar("INSERT INTO s_plan (code, name) VALUES ('2023', 'План на 2023 год') RETURNING link");
            // РЛ-1 lies in March and belongs to the new plan; РЛ-2, inserted next, runs from May
            // into June and belongs to plan 1.
            var first = m_site.Scalar(string.Format("INSERT INTO reviz (number, dt1, dt2, s_plan) VALUES ('РЛ-1', '2023-03-01', '2023-03-20', {0}) RETURNING link", plan));
            var second = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, s_plan) VALUES ('РЛ-2', '2023-05-10', '2023-06-05', 1) RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3), ({1}, 1, 4)", first, second));
            var browser = m_site.LoggedIn();
            Assert.DoesNotContain("РЛ-1", browser.Get("/app/RevizList.aspx?PageID=revizlist").Body);   // this year's audits

            // Both date pairs span the whole year, and plain selects only the new plan, so РЛ-1
            // passes and РЛ-2 does not.
            browser.Ajax("RevizList", "SetFilter", "{\"pageId\":\"revizlist\",\"dt1\":\"01.01.2023\",\"dt2\":\"31.12.2023\",\"dtm1\":\"01.01.2023\",\"dtm2\":\"31.12.2023\",\"plain\":\"L" + plan + "\"}");
            var list = browser.Get("/app/RevizList.aspx?PageID=revizlist").Body;
            Assert.Contains("РЛ-1", list);
            Assert.DoesNotContain("РЛ-2", list);
            // A second-quarter period with both plans in plain as comma-separated L-links: РЛ-2
            // passes, while РЛ-1 now falls outside the period although its plan is picked.
            browser.Ajax("RevizList", "SetFilter", "{\"pageId\":\"revizlist\",\"dt1\":\"01.04.2023\",\"dt2\":\"30.06.2023\",\"dtm1\":null,\"dtm2\":null,\"plain\":\"L1,L" + plan + "\"}");
            list = browser.Get("/app/RevizList.aspx?PageID=revizlist").Body;
            Assert.DoesNotContain("РЛ-1", list);
            Assert.Contains("РЛ-2", list);

            // PrintList with empty gridSettings answers with the path of an .xls file written
            // under Temp, which is read from the site's own directory.
            var print = browser.Ajax("RevizList", "PrintList", "{\"pageId\":\"revizlist\",\"gridSettings\":\"\"}").Body;
            // The file name is taken from the answer as hex digits followed by .xls.
            var file = System.Text.RegularExpressions.Regex.Match(print, "/Temp/([0-9a-f]+\\.xls)").Groups[1].Value;
            Assert.Contains("РЛ-2", System.IO.File.ReadAllText(System.IO.Path.Combine(m_site.Dir, "Temp", file)));

            // Delete takes the links as a string and answers with an empty value; the reviz row
            // must then be gone.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("RevizList", "Delete", "{\"links\":\"" + second + "\"}").Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM reviz WHERE link = " + second));
        }

        /// <summary>
        /// Удалить in the audit list keeps the user's own period when another user has opened the
        /// list with another period since.
        /// </summary>
        [Fact]
        public void AuditDeletedKeepsTheUsersOwnPeriod()
        {
            // Both audits run from today for ten days, so the default period lists them.
            var gone = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('РС-1', current_date, current_date + 10) RETURNING link");
            var kept = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('РС-2', current_date, current_date + 10) RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3), ({1}, 1, 4)", gone, kept));
            // A second user whose password hash is computed in SQL as hex SHA-256 of semenov1, so
            // the test can log in with that password.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, org, region) VALUES ('semenov', encode(sha256(convert_to('semenov1', 'UTF8')), 'hex'), 0, 1, 1, 1)");
            var browser = m_site.LoggedIn();
            Assert.Contains("РС-2", browser.Get("/app/RevizList.aspx?PageID=revizlist2").Body);
            // The other user opens the same page id, sets a whole-year period that does not
            // include the current year, and loads the list twice more.
            var other = m_site.LoggedIn("semenov", "semenov1");
            other.Get("/app/RevizList.aspx?PageID=revizlist2");
            other.Ajax("RevizList", "SetFilter", "{\"pageId\":\"revizlist2\",\"dt1\":\"01.01.2020\",\"dt2\":\"31.12.2020\",\"dtm1\":\"01.01.2020\",\"dtm2\":\"31.12.2020\",\"plain\":\"\"}");
            other.Get("/app/RevizList.aspx?PageID=revizlist2");
            other.Get("/app/RevizList.aspx?PageID=revizlist2");

            // Delete is called from the admin's session; the list the admin loads next must still
            // use the admin's period and so show РС-2.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("RevizList", "Delete", "{\"links\":\"" + gone + "\"}").Body);
            Assert.Contains("РС-2", browser.Get("/app/RevizList.aspx?PageID=revizlist2").Body);
        }

        /// <summary>
        /// A period set in the first of two copies of the audit list (each under its page id) is that
        /// copy's: it went to the copy opened last.
        /// </summary>
        [Fact]
        public void AuditListPeriodGoesToTheCopyThatSetsIt()
        {
            // An audit outside the current year, so only a period set for its year can list it.
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('РК-1', '2021-03-01', '2021-03-20') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 3)", reviz));
            // A user of its own: the period is kept in the user's profile.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, org, region) VALUES ('kopiev', encode(sha256(convert_to('kopiev1', 'UTF8')), 'hex'), 0, 1, 1, 1)");
            var browser = m_site.LoggedIn("kopiev", "kopiev1");
            browser.Get("/app/RevizList.aspx?PageID=copy1");
            // copy2 is opened after copy1, so it is the copy opened last when the period is set.
            browser.Get("/app/RevizList.aspx?PageID=copy2");
            // The period is sent with copy1's pageId, and copy1 must then list РК-1.
            browser.Ajax("RevizList", "SetFilter", "{\"pageId\":\"copy1\",\"dt1\":\"01.01.2021\",\"dt2\":\"31.12.2021\",\"dtm1\":null,\"dtm2\":null,\"plain\":\"\"}");
            Assert.Contains("РК-1", browser.Get("/app/RevizList.aspx?PageID=copy1").Body);
        }

        /// <summary>
        /// Requests the task module in its three views for one audit, checks that each embeds an
        /// image from DocumentServer.ashx, and fetches the calendar's image.
        /// </summary>
        [Fact]
        public void TasksShowAsGanttScheduleAndCalendar()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('Т-1', '2024-03-01', '2024-03-20') RETURNING link");
            // One document has both a start and an end, the other only an end, so the views also
            // get a task without a start date.
            m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, content, dt, dtend) VALUES ({0}, 'Программа', '2024-02-20', '2024-02-28'), ({0}, 'Акт', NULL, '2024-03-25')", reviz));
            var browser = m_site.LoggedIn();

            // No View gives the Gantt page, View=1 the schedule and View=2 the calendar, as the
            // element ids asserted below pair them.
            var gantt = browser.Get("/app/Module_Task.aspx?PageID=tasks&Link=" + reviz);
            var schedule = browser.Get("/app/Module_Task.aspx?PageID=tasks&View=1&Link=" + reviz);
            var calendar = browser.Get("/app/Module_Task.aspx?PageID=tasks&View=2&Link=" + reviz);

            Assert.Contains("id=\"ganttChart\" src=\"DocumentServer.ashx?docID=", gantt.Body);
            Assert.Contains("id=\"scheduleChart\" src=\"DocumentServer.ashx?docID=", schedule.Body);
            Assert.Contains("id=\"calendarView\" src=\"DocumentServer.ashx?docID=", calendar.Body);
            // Cuts the body from the first DocumentServer.ashx?docID= to the next quote, which
            // closes the src attribute; this gives the image address relative to /app/.
            var image = calendar.Body.Substring(calendar.Body.IndexOf("DocumentServer.ashx?docID="));
            Assert.Equal(200, browser.Get("/app/" + image.Substring(0, image.IndexOf('"'))).Status);
        }
    }
}
