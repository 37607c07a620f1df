using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Violations and damages, financing, information, documents, certificates, maps,
    /// reports and the test pages.
    /// </summary>
    public class ViolationPagesTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ViolationPagesTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// Violations of an audit with their sums and budgets, one partly removed, listed
        /// by FactNarList filtered by budget and kind of violation (the filter SetFilter stores).
        /// </summary>
        [Fact]
        public void ViolationsListedByBudgetAndTypeWithTheirRemoval()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2) VALUES ('7-Н', date '2026-02-01', date '2026-02-20', date '2025-01-01', date '2025-12-31') RETURNING link");
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 5000, 'Оплата без договора') RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 2, 700, 'Перерасход по смете'), ({0}, 3, 3, 1, 300, 'Ошибки учета')", reviz));
            m_site.Scalar(string.Format("INSERT INTO factnarrem (factnar, dt, summa) VALUES ({0}, date '2026-03-01', 1200)", nar));
            var browser = m_site.LoggedIn();
            Assert.Equal(200, browser.Get("/app/FactNarList.aspx?PageID=nar1").Status);

            browser.Ajax("FactNarList", "SetFilter", "{\"dt1\":\"01.01.2026\",\"dt2\":\"31.12.2026\",\"dtm1\":\"01.01.2025\",\"dtm2\":\"31.12.2025\",\"svbudj\":\"1\",\"snar\":\"1\"}");
            Assert.Equal("{\"value\":\"Оплата без договора\"}", browser.Ajax("FactNarList", "GetInSubInfo", "{\"link\":\"" + nar + "\"}").Body);
            var page = browser.Get("/app/FactNarList.aspx?PageID=nar1").Body;

            Assert.Contains("Оплата без договора", page);
            Assert.Contains("3 800,00", page);                 // 5000 less the 1200 removed
            Assert.DoesNotContain("Перерасход по смете", page);  // another budget
            Assert.DoesNotContain("Ошибки учета", page);         // another kind of violation
        }

        /// <summary>
        /// A financing entered by quarter in FormUpdFinanc (the period, sum and status its
        /// save sends) is stored with the quarter's first and last day.
        /// </summary>
        [Fact]
        public void FinancingEnteredByQuarter()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fin1");
            Assert.Equal(200, browser.Get("/app/FormUpdFinanc.aspx?PageID=fin1&orglink=3&financlink=0").Status);

            browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:2\",\"2500\",\"2\"],\"pageId\":\"fin1\"}");

            Assert.Equal("2026-04-01 2026-06-30 2500.00 2 3", m_site.Scalar("SELECT to_char(dt1, 'YYYY-MM-DD') || ' ' || to_char(dt2, 'YYYY-MM-DD') || ' ' || summa || ' ' || status || ' ' || sorgc FROM financ"));
        }

        /// <summary>
        /// The map of regions with the indicators chosen to be shown.
        /// </summary>
        [Fact]
        public void MapOfRegionsWithItsIndicators()
        {
            var page = m_site.LoggedIn().Get("/app/Module_Maps.aspx?PageID=map1");

            Assert.Equal(200, page.Status);
            Assert.Contains("Центральный регион", page.Body);
            Assert.Contains("Сумма устраненных нарушений", page.Body);
            Assert.Contains("<img", page.Body);                  // the chart of the map
        }

        /// <summary>
        /// A report built from its parameter form (FormReport hands the form to FormParams)
        /// by ReportFactoryWeb and downloaded.
        /// </summary>
        [Fact]
        public void ReportBuiltFromItsParameterFormAndDownloaded()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt, dt1, dt2) VALUES ('9-О', date '2026-03-02', date '2026-02-01', date '2026-02-20') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_nar, summa) VALUES ({0}, 1, 4200)", reviz));
            var browser = m_site.LoggedIn();
            var form = browser.Get("/app/Plugins/Reports/FormReport.aspx?LINK=" + m_site.Scalar("SELECT link FROM report WHERE var_code = '422A_9761_32C5EA3B6454'") + "&PageID=rep1");
            Assert.Equal(302, form.Status);
            Assert.Contains("/Misc/FormParams.aspx?PageId=rep1", form.Location);
            Assert.Equal(200, browser.Get("/app/FormParams.aspx?PageId=rep1").Status);

            browser.Ajax("Plugins_Reports_FormReport", "UpdateParameters", "{\"keys\":[\"_nReviz0\"],\"values\":[" + reviz + "],\"conditions\":[\"\"],\"types\":[\"NumericBox\"],\"texts\":[\"\"],\"pageID\":\"rep1\"}");
            var made = browser.Post("/app/ReportFactoryWeb.axd?pageid=rep1", new[] { "ReportFactoryWeb", "1" }, "").Body;
            Assert.StartsWith("{\"value\":\"", made);
            var file = browser.Get(made.Substring(10, made.Length - 12)).Body;

            Assert.Contains("\"9-О\"", file);
            Assert.Contains("\"4200,00\"", file);
        }

        /// <summary>
        /// Each test page opens and shows what its code makes (rows, group headers, columns
        /// computed per row).
        /// </summary>
        [Fact]
        public void TestPagesOpenAndShowTheirData()
        {
            var browser = m_site.LoggedIn();
            foreach (var page in new[] {
                new[] { "/app/Plugins/Tests/TestColumnMoving.aspx", ">group<" },
                new[] { "/app/Plugins/Tests/TestResizeColumns.aspx", "Chapchap_9" },
                new[] { "/app/Plugins/Tests/TestUltraWebGrid.aspx", "Проверяемый период" },
                new[] { "/app/Plugins/Tests/TetsHierarchicalUltraWebGrid.aspx", "NAME ROW1_9" },
                new[] { "/app/Plugins/Tests/testFilterCondition.aspx", "fl1" },
                new[] { "/app/testFilterAsc.aspx", ">TEST<" },
                new[] { "/app/Plugins/testheader.aspx", "uwgDictionary" },
                new[] { "/app/testheaderFilter.aspx", ">Ext2<" },
                new[] { "/app/Plugins/test2.aspx", "form1" },
                new[] { "/app/Plugins/TestTabs.aspx", "Вторая" },
                new[] { "/app/Plugins/TestTaskGrid.aspx", "form1" } })
            {
                var response = browser.Get(page[0]);
                Assert.True(200 == response.Status, page[0] + ": " + response.Status);
                Assert.True(response.Body.Contains(page[1]), page[0] + " lacks " + page[1]);
            }
            // The column TestResizeColumns hides is not shown.
            Assert.DoesNotContain("yapyop1", browser.Get("/app/Plugins/Tests/TestResizeColumns.aspx").Body);
        }
    }
}
