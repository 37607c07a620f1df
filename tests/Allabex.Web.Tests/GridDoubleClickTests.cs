using System.Net;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The grid's rows in the browser: a double click runs the handler the grid names.
    /// </summary>
    public class GridDoubleClickTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public GridDoubleClickTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// In the financing list a financing row's double click runs uwgDamagesFinancingDblClick, and a
        /// click on its organisation's row takes back the financing chosen before (data-child).
        /// </summary>
        [Fact]
        public void FinancingRowDoubleClickRunsTheGridsHandler()
        {
            const string list = "/app/DamagesFinancingList.aspx?PageID=gdc1", grid = "WebAsyncRefreshPanel5_uwgDamagesFinancing";
            m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa, status) VALUES (3, date '2026-04-01', date '2026-06-30', 2500, 2)");
            var browser = m_site.LoggedIn();
            browser.Get(list);
            browser.Ajax("FinanceList", "SetFilter", "{\"dt1\":\"01.01.2026\",\"dt2\":\"31.12.2026\",\"check\":false,\"status\":\"0\"}");
            browser.Get(list);
            // the organisation's + shows its financing rows
            var page = WebUtility.HtmlDecode(browser.Post(list, new string[0], "__EVENTTARGET=WebAsyncRefreshPanel5%24uwgDamagesFinancing&__EVENTARGUMENT=expand%3A0&WebAsyncRefreshPanel5%24uwgDamagesFinancing=").Body);

            Assert.Contains("uwgDamagesFinancingDblClick('" + grid + "','" + grid + "_r_0_0');\"", page);
            Assert.Matches("id=\"" + grid + "_r_0\"[^>]*onclick=\"[^\"]*removeAttribute\\('data-child'\\)", page);
        }
    }
}
