using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The audit window's financing and information tabs (Finance, InfoNar): a row opened from the
    /// grid; the audit's financing form (FormUpdFinancExt) reopened and saved again.
    /// </summary>
    public class AuditFinanceInfoTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public AuditFinanceInfoTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// An audit of Школа N 1 with a financing and an information record, opened in its editor.
        /// </summary>
        object[] OpenAudit(Browser browser, string pageId)
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('" + pageId + "', date '2026-02-03', date '2026-02-20') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc, s_orgp) VALUES ({0}, 3, 1)", reviz));
            var financ = m_site.Scalar(string.Format("INSERT INTO financ (reviz, sorgc, dt1, dt2, summa, status) VALUES ({0}, 3, date '2025-10-01', date '2025-12-31', 2500, 1) RETURNING link", reviz));
            var info = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, summa, content, dt) VALUES ({0}, 3, 10, 'Представление', date '2026-03-01') RETURNING link", reviz));
            browser.Get("/app/RevizList.aspx?PageID=" + pageId);
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=" + pageId + "&Link=" + reviz).Status);
            return new[] { reviz, financ, info };
        }

        /// <summary>
        /// In either tab the organisation opened (+) shows the record as its row; the grid's double
        /// click runs the grid's handler, which (as Изменить) opens the row the grid's selection names.
        /// </summary>
        [Fact]
        public void RowChosenInTheGridOpens()
        {
            var browser = m_site.LoggedIn();
            var audit = OpenAudit(browser, "afi1");
            browser.Get("/app/Reviz_Damages.aspx?PageId=afi1&Link=" + audit[0]);
            foreach (var tab in new[] { new[] { "Finance", "WebAsyncRefreshPanel2", "uwgDamagesFinancing", audit[1].ToString() },
                                        new[] { "InfoNar", "WebAsyncRefreshPanel5", "uwgDamagesNar", audit[2].ToString() } })
            {
                var url = "/app/" + tab[0] + ".aspx?PageId=afi1&Link=" + audit[0];
                browser.Get(url);
                var page = WebUtility.HtmlDecode(browser.Post(url, new string[0], "__EVENTTARGET=" + tab[1] + "%24" + tab[2] + "&__EVENTARGUMENT=expand%3A0").Body);
                var grid = tab[1] + "_" + tab[2];

                Assert.Contains("id=\"" + grid + "_r_0_0\" data-link=\"" + tab[3] + "\"", page);
                Assert.Contains(tab[2] + "DblClick('" + grid + "','" + grid + "_r_0_0');", page);
                Assert.Contains("document.getElementById('" + grid + "_r_' + index.replace('.', '_'))", page);
            }
        }

        /// <summary>
        /// A financing reopened shows its amount as the form's script sends it back, so saved again
        /// with another quarter it is stored.
        /// </summary>
        [Fact]
        public void ReopenedFinancingIsStored()
        {
            var browser = m_site.LoggedIn();
            var audit = OpenAudit(browser, "afi2");
            var form = browser.Get("/app/FormUpdFinancExt.aspx?PageID=afi2&orglink=3&financlink=" + audit[1]).Body;
            // as args() sends the amount box: the spaces dropped, the first '.' made ','.
            var shown = WebUtility.HtmlDecode(Regex.Match(form, "name=\"cbSumma\" value=\"([^\"]*)\"").Groups[1].Value);
            var summa = new Regex("\\.").Replace(Regex.Replace(shown, "[\\s\u00a0]", ""), ",", 1);
            browser.Ajax("Allabex.Revizor.Web_deploy.FormUpdFinancExt", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2025\",\"1:3\",\"" + summa + "\",\"2\"],\"pageId\":\"afi2\"}");

            Assert.Equal("2025-07-01 2500.00 2", m_site.Scalar("SELECT to_char(dt1, 'YYYY-MM-DD') || ' ' || summa || ' ' || status FROM financ WHERE link = " + audit[1]));
        }

        /// <summary>
        /// Of two information records of the audit open in their forms, the first one saved stores
        /// its own changes.
        /// </summary>
        [Fact]
        public void FirstOfTwoInformationFormsSavesItsRecord()
        {
            var browser = m_site.LoggedIn();
            var audit = OpenAudit(browser, "afi3");
            var other = m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, summa, content, dt) VALUES ({0}, 3, 20, 'Второе', date '2026-03-02') RETURNING link", audit[0]));
            foreach (var info in new[] { audit[2], other })
                browser.Get("/app/FormUpdInfo.aspx?PageID=afi3_INFO" + info + "&orglink=3&infolink=" + info);
            browser.Ajax("FormUpdInfo", "OnUnload", "{\"oEvent\":true,\"arr\":[\"01.03.2026\",\"10,00\",\"Представление изменено\",\"0\",\"0\"],\"pageId\":\"afi3_INFO" + audit[2] + "\"}");

            Assert.Equal("Представление изменено", m_site.Scalar("SELECT content FROM info WHERE link = " + audit[2]));
        }
    }
}
