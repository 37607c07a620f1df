using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The licensed site whose admin has the user data the audit pages ask for (organisation, region).
    /// </summary>
    public class AuditSite : SiteWithLicence
    {
        public AuditSite()
        {
            Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
        }
    }

    /// <summary>
    /// Issue 13, jobs 1-4: the audit list, a new audit and its common tab, preparation, performed work
    /// and responses, the tasks as a Gantt chart, a schedule and a calendar.
    /// </summary>
    public class AuditPagesTests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public AuditPagesTests(AuditSite site)
        {
            m_site = site;
        }

        Browser LoggedIn()
        {
            var browser = new Browser(m_site);
            Assert.Equal("{\"value\":\"\"}", LoginTests.Connect(browser, "admin", "admin").Body);
            browser.Get("/app/Navigator.aspx");   // the start-up plug-in stores the user data
            return browser;
        }

        [Fact]
        public void TasksShowAsGanttScheduleAndCalendar()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('Т-1', '2024-03-01', '2024-03-20') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, content, dt, dt_term) VALUES ({0}, 'Программа', '2024-02-20', '2024-02-28'), ({0}, 'Акт', NULL, '2024-03-25')", reviz));
            var browser = LoggedIn();

            var gantt = browser.Get("/app/Module_Task.aspx?PageID=tasks&Link=" + reviz);
            var schedule = browser.Get("/app/Module_Task.aspx?PageID=tasks&View=1&Link=" + reviz);
            var calendar = browser.Get("/app/Module_Task.aspx?PageID=tasks&View=2&Link=" + reviz);

            Assert.Contains("id=\"ganttChart\" src=\"DocumentServer.ashx?docID=", gantt.Body);
            Assert.Contains("id=\"scheduleChart\" src=\"DocumentServer.ashx?docID=", schedule.Body);
            Assert.Contains("id=\"calendarView\" src=\"DocumentServer.ashx?docID=", calendar.Body);
            var image = calendar.Body.Substring(calendar.Body.IndexOf("DocumentServer.ashx?docID="));
            Assert.Equal(200, browser.Get("/app/" + image.Substring(0, image.IndexOf('"'))).Status);
        }
    }
}
