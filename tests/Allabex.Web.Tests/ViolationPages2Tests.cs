using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The financing list's export and the pages mended after it.
    /// </summary>
    public class ViolationPages2Tests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ViolationPages2Tests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// The financing list exported to Excel (PrintList through GridExport.Run): an
        /// address the browser opens, and a file holding each organisation with its financings.
        /// </summary>
        [Fact]
        public void FinancingListExportedToExcel()
        {
            m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa, status) VALUES (3, date '" + DateTime.Today.Year + "-04-01', date '" + DateTime.Today.Year + "-06-30', 2500, 2)");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fin3");

            var made = browser.Ajax("FinanceList", "PrintList", "{\"pageId\":\"fin3\",\"gridSettings\":\"\"}").Body;

            Assert.StartsWith("{\"value\":\"/app/Temp/", made);
            var file = browser.Get(made.Substring(10, made.Length - 12));
            Assert.Equal(200, file.Status);
            Assert.Contains(">Школа N 1<", file.Body);
            Assert.Contains(">2500.00<", file.Body);
        }

        /// <summary>
        /// The violation editor FactDamage opens a violation of an audit (the audit's
        /// organisation row it reads through the relation FACTNAR) and records its new sum.
        /// </summary>
        [Fact]
        public void ViolationEditedWithItsSum()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2) VALUES ('8-Н', date '2026-02-01', date '2026-02-20', date '2025-01-01', date '2025-12-31') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc) VALUES ({0}, 3)", reviz));
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 5000, 'Оплата без договора') RETURNING link", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/FactNarList.aspx?PageID=nar2");

            var page = browser.Get("/app/FactDamage.aspx?PageID=nar2&reviz=" + reviz + "&editdamages=" + nar);

            Assert.Contains("Оплата без договора", page.Body);
            Assert.Contains("01.01.2025", page.Body);            // the audit's money period
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FactDamage", "SaveData", "{\"_dictProg\":\"\",\"_dictnar\":\"L:1\",\"_cbSumma\":\"6000,00\",\"_ebContent\":\"Оплата без договора\",\"_dbNar\":\"\",\"_dbDetect\":\"\",\"_dictPersonP\":\"\",\"_dictPersonC\":\"\",\"_chbRepayment\":false,\"_nbOrd\":\"\"}").Body);
            Assert.Equal("6000.00 1", m_site.Scalar("SELECT summa || ' ' || s_vbudj FROM factnar WHERE link = " + nar));
        }

        /// <summary>
        /// FactDamage opened for a new violation (editdamages 0) records it for the audit's
        /// audited organisation.
        /// </summary>
        [Fact]
        public void NewViolationRecordedForTheAuditedOrganisation()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2) VALUES ('9-Н', date '2026-02-01', date '2026-02-20', date '2025-01-01', date '2025-12-31') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc) VALUES ({0}, 3)", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/FactNarList.aspx?PageID=nar3");

            Assert.Contains("01.01.2025", browser.Get("/app/FactDamage.aspx?PageID=nar3&reviz=" + reviz + "&editdamages=0").Body);   // the audit's money period
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FactDamage", "SaveData", "{\"_dictProg\":\"\",\"_dictnar\":\"L:1\",\"_cbSumma\":\"700,00\",\"_ebContent\":\"Недостача\",\"_dbNar\":\"\",\"_dbDetect\":\"\",\"_dictPersonP\":\"\",\"_dictPersonC\":\"\",\"_chbRepayment\":false,\"_nbOrd\":\"\"}").Body);
            Assert.Equal("3 700.00 Недостача", m_site.Scalar("SELECT s_orgc || ' ' || summa || ' ' || content FROM factnar WHERE reviz = " + reviz));
        }
    }
}
