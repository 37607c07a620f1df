using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Issue 14, second round: the financing list's export and the pages mended after it.
    /// </summary>
    public class ViolationPages2Tests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ViolationPages2Tests(SiteWithLicence site)
        {
            m_site = site;
        }

        Browser LoggedIn()
        {
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
            var browser = new Browser(m_site);
            Assert.Equal("{\"value\":\"\"}", LoginTests.Connect(browser, "admin", "admin").Body);
            browser.Get("/app/Navigator.aspx");
            return browser;
        }

        /// <summary>
        /// Job 7: the financing list exported to Excel (PrintList through GridExport.Run): an
        /// address the browser opens, and a file holding each organisation with its financings.
        /// </summary>
        [Fact]
        public void FinancingListExportedToExcel()
        {
            m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa, status) VALUES (3, date '" + DateTime.Today.Year + "-04-01', date '" + DateTime.Today.Year + "-06-30', 2500, 2)");
            var browser = LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fin3");

            var made = browser.Ajax("FinanceList", "PrintList", "{\"pageId\":\"fin3\",\"gridSettings\":\"\"}").Body;

            Assert.StartsWith("{\"value\":\"/app/Temp/", made);
            var file = browser.Get(made.Substring(10, made.Length - 12));
            Assert.Equal(200, file.Status);
            Assert.Contains(">Школа N 1<", file.Body);
            Assert.Contains(">2500.00<", file.Body);
        }
    }
}
