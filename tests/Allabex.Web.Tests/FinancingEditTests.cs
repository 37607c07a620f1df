using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The financing form opened from the financing list: the dictionary fields picked in turn.
    /// </summary>
    public class FinancingEditTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public FinancingEditTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// The organisation and the budget picked one after the other are both stored with the record.
        /// </summary>
        [Fact]
        public void FieldsPickedInTurnAreAllStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe1");
            const string form = "/app/FormUpdFinanc.aspx?PageID=fe1&orglink=0&financlink=0";
            Assert.Equal(200, browser.Get(form).Status);
            foreach (var pick in new[] { "dictSOrg&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:4\"]"),
                                         "dictBudj&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:2\"]") })
                Assert.Contains("L:", browser.Post(form, new string[0], "__CONTROLCALLBACK=" + pick).Body);
            browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:4\",\"300,00\",\"2\"],\"pageId\":\"fe1\"}");

            Assert.Equal("4/2", m_site.Scalar("SELECT sorgc || '/' || s_vbudj FROM financ WHERE summa = 300"));
        }

        /// <summary>
        /// Of two financing forms open over two financing lists, the first one saved stores its own
        /// record.
        /// </summary>
        [Fact]
        public void FirstOfTwoFormsSavesItsRecord()
        {
            var first = m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa) VALUES (3, date '2026-01-01', date '2026-03-31', 70) RETURNING link");
            var second = m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa) VALUES (3, date '2026-01-01', date '2026-03-31', 80) RETURNING link");
            var browser = m_site.LoggedIn();
            foreach (var list in new[] { new[] { "fe8", first }, new[] { "fe9", second } })
            {
                browser.Get("/app/DamagesFinancingList.aspx?PageID=" + list[0]);
                browser.Get("/app/FormUpdFinanc.aspx?PageID=" + list[0] + "&orglink=0&financlink=" + list[1]);
            }
            browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:2\",\"75,00\",\"2\"],\"pageId\":\"fe8\"}");

            Assert.Equal("75.00 80.00", m_site.Scalar(string.Format("SELECT string_agg(summa::text, ' ' ORDER BY link) FROM financ WHERE link IN ({0}, {1})", first, second)));
        }

        /// <summary>
        /// The financial body, ministry, subsection, budget classification codes and national project
        /// picked on the form are stored with the record.
        /// </summary>
        [Fact]
        public void ClassificationPickedIsStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe3");
            const string form = "/app/FormUpdFinanc.aspx?PageID=fe3&orglink=0&financlink=0";
            Assert.Equal(200, browser.Get(form).Status);
            foreach (var dict in new[] { "dictFinOrg", "dictMinvo", "dictPodrazdel", "dictCST", "dictST", "dictRash", "dictNacProj", "dictAddBk" })
                Assert.Contains("L:", browser.Post(form, new string[0], "__CONTROLCALLBACK=" + dict + "&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:1\"]")).Body);
            browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:4\",\"400,00\",\"2\"],\"pageId\":\"fe3\"}");

            Assert.Equal("1/1/1/1/1/1/1/1", m_site.Scalar("SELECT concat_ws('/', sorgp, s_minvo, s_podrazdel, s_cst, s_st, s_rash, s_nacproj, s_addbk) FROM financ WHERE summa = 400"));
        }

        /// <summary>
        /// A record saved with the amount left empty is not stored, and the form is told so; saved
        /// again with the amount filled in, it is stored.
        /// </summary>
        [Fact]
        public void SaveThatFailsIsReportedToTheFormAndCanBeRepeated()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe4");
            Assert.Equal(200, browser.Get("/app/FormUpdFinanc.aspx?PageID=fe4&orglink=0&financlink=0").Status);

            Assert.Contains("\"error\"", browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"0:5\",\"\",\"2\"],\"pageId\":\"fe4\"}").Body);
            Assert.Equal("{\"value\":null}", browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"0:5\",\"500,00\",\"2\"],\"pageId\":\"fe4\"}").Body);
            Assert.Equal("2026-05-01", m_site.Scalar("SELECT to_char(dt1, 'YYYY-MM-DD') FROM financ WHERE summa = 500"));
        }

        /// <summary>
        /// The financing editor of the audits (FormUpdFinancExt) opened from the financing list on a
        /// record deleted meanwhile cancels the edit and shows the form.
        /// </summary>
        [Fact]
        public void EditorOverTheFinancingListOnADeletedRecordShows()
        {
            var financ = m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa) VALUES (3, date '2026-01-01', date '2026-03-31', 20) RETURNING link");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe5");
            m_site.Scalar("DELETE FROM financ WHERE link = " + financ);

            Assert.Contains("id=\"cbSumma\"", browser.Get("/app/FormUpdFinancExt.aspx?PageID=fe5&orglink=3&financlink=" + financ).Body);
        }

        /// <summary>
        /// A copy of a financing deleted meanwhile opens as a new record without a period; it is
        /// stored with the period and amount entered.
        /// </summary>
        [Fact]
        public void NewRecordWithoutPeriodIsStored()
        {
            var financ = m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa) VALUES (3, date '2026-01-01', date '2026-03-31', 30) RETURNING link");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe6");
            m_site.Scalar("DELETE FROM financ WHERE link = " + financ);
            browser.Get("/app/FormUpdFinancExt.aspx?PageID=fe6&orglink=3&financlink=0&FormUpdFinancSame=" + financ);
            browser.Ajax("Allabex.Revizor.Web_deploy.FormUpdFinancExt", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"0:5\",\"600,00\",\"2\"],\"pageId\":\"fe6\"}");

            Assert.Equal("2026-05-01", m_site.Scalar("SELECT to_char(dt1, 'YYYY-MM-DD') FROM financ WHERE summa = 600"));
        }

        /// <summary>
        /// The financing editor posted back still lists the twelve months once.
        /// </summary>
        [Fact]
        public void PostBackListsTheMonthsOnce()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe7");
            const string form = "/app/FormUpdFinancExt.aspx?PageID=fe7&orglink=3&financlink=0";
            var state = Regex.Match(browser.Get(form).Body, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var page = browser.Post(form, new string[0], "__VIEWSTATE=" + WebUtility.UrlEncode(WebUtility.HtmlDecode(state))).Body;

            Assert.Single(Regex.Matches(page, ">январь<", RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// The audit's financing editor opened on a fourth-quarter record shows that quarter.
        /// </summary>
        [Fact]
        public void AuditFinancingOfTheFourthQuarterShowsItsQuarter()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('24-Н', date '2026-02-03', date '2026-02-20') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc, s_orgp) VALUES ({0}, 3, 1)", reviz));
            var financ = m_site.Scalar(string.Format("INSERT INTO financ (reviz, sorgc, dt1, dt2, summa) VALUES ({0}, 3, date '2025-10-01', date '2025-12-31', 10) RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=fe2");
            browser.Get("/app/Edit.aspx?PageID=fe2&Link=" + reviz);

            Assert.Contains("<option selected=\"selected\" value=\"3\">4 квартал", browser.Get("/app/FormUpdFinancExt.aspx?PageID=fe2&orglink=3&financlink=" + financ).Body);
        }
    }
}
