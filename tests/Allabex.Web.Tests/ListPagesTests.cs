using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The lists of the main frame: financing entered from its list, the map's own filter and its
    /// sums, a report with a check box parameter.
    /// </summary>
    public class ListPagesTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ListPagesTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// Two financings added in turn from the financing list are both stored, each with its sum
        /// as the form sends it (decimal comma).
        /// </summary>
        [Fact]
        public void TwoFinancingsAddedFromTheListAreBothStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=lf1");
            foreach (var sum in new[] { "5000,00", "700,50" })
            {
                Assert.Equal(200, browser.Get("/app/FormUpdFinanc.aspx?PageID=lf1&orglink=3&financlink=0").Status);
                browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:2\",\"" + sum + "\",\"2\"],\"pageId\":\"lf1\"}");
            }

            Assert.Equal("5000.00 700.50", m_site.Scalar("SELECT string_agg(summa::text, ' ' ORDER BY link) FROM financ WHERE sorgc = 3"));
        }

        /// <summary>
        /// The map read again after its filter is changed shows the period chosen, with the removed
        /// and remaining sums counted as the violations list counts them (removal row: former sum).
        /// </summary>
        [Fact]
        public void MapAppliesItsFilterWithRemovedAndRemainingSums()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2) VALUES ('К-1', date '2021-03-01', date '2021-03-20', date '2020-01-01', date '2020-12-31') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc, s_orgp) VALUES ({0}, 3, 1)", reviz));
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, summa) VALUES ({0}, 3, 1, 1450) RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO factnarrem (factnar, summa) VALUES ({0}, 2000.50)", nar));
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz) VALUES ({0}) RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO narremove (documents, factnar, summa) VALUES ({0}, {1}, 100)", doc, nar));
            var browser = m_site.LoggedIn();
            Assert.DoesNotContain("650,50", browser.Get("/app/Module_Maps.aspx?PageID=lm1").Body);   // the current year

            browser.Ajax("Module_Maps", "SetFilter", "{\"orgLinks\":\"\",\"budjLink\":\"\",\"dtm1\":\"01.01.2020\",\"dtm2\":\"31.12.2020\",\"periodIn\":\"01.01.2021\",\"periodout\":\"31.12.2021\",\"narkinds\":\"\",\"indicator\":\"\",\"byRevizRegion\":false}");
            var page = browser.Post("/app/Module_Maps.aspx?PageID=lm1", new string[0], "__EVENTTARGET=&__EVENTARGUMENT=&__VIEWSTATE=").Body;

            Assert.Contains("650,50", page);     // removed: 2000,50 - 1450 + 100
            Assert.Contains("1 350,00", page);   // remaining: 1450 - 100
        }

        /// <summary>
        /// A report of an audit without violations: listed with «Только с нарушениями» left clear
        /// (sent as null), not listed with it ticked (sent as true), as the parameter form sends them.
        /// </summary>
        [Fact]
        public void ReportOnlyWithViolationsFollowsItsCheckBox()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt, dt1, dt2) VALUES ('О-2', date '2026-03-02', date '2026-02-01', date '2026-02-20') RETURNING link");
            var browser = m_site.LoggedIn();
            browser.Get("/app/Plugins/Reports/FormReport.aspx?LINK=" + m_site.Scalar("SELECT link FROM report WHERE var_code = '422A_9761_32C5EA3B6454'") + "&PageID=lr1");
            browser.Get("/app/FormParams.aspx?PageId=lr1");
            Func<string, string> report = ticked =>
            {
                browser.Ajax("Plugins_Reports_FormReport", "UpdateParameters", "{\"keys\":[\"_nReviz0\",\"iNotNull1\"],\"values\":[" + reviz + "," + ticked + "],\"conditions\":[\"\",\"\"],\"types\":[\"NumericBox\",\"CheckBox\"],\"texts\":[\"\",\"\"],\"pageID\":\"lr1\"}");
                var made = browser.Post("/app/ReportFactoryWeb.axd?pageid=lr1", new[] { "ReportFactoryWeb", "1" }, "").Body;
                Assert.StartsWith("{\"value\":\"", made);
                return browser.Get(made.Substring(10, made.Length - 12)).Body;
            };

            Assert.Contains("\"О-2\"", report("null"));
            Assert.DoesNotContain("\"О-2\"", report("true"));
        }
    }
}
