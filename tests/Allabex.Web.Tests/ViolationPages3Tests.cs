using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The violations tab of the audit with its financing and
    /// information sub-tabs and their editors, and the financing list's status filter.
    /// </summary>
    public class ViolationPages3Tests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ViolationPages3Tests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// An audit of Школа N 1 opened in its editor (Edit) as the audit list opens it.
        /// </summary>
        object OpenAudit(Browser browser, string pageId, string number)
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2, dtmoney1, dtmoney2) VALUES ('" + number + "', date '2026-02-03', date '2026-02-20', date '2025-01-01', date '2025-12-31') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc, s_orgp) VALUES ({0}, 3, 1)", reviz));
            browser.Get("/app/RevizList.aspx?PageID=" + pageId);
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=" + pageId + "&Link=" + reviz).Status);
            return reviz;
        }

        /// <summary>
        /// In the audit's violations tab a violation is recorded with its sum (the audit's
        /// violation editor), its removal is recorded (FormRowFactNarRem), the audit is saved; the
        /// tab lists both violations, only the removed one in red.
        /// </summary>
        [Fact]
        public void ViolationAndItsRemovalRecordedInTheAudit()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "dmg1", "21-Н");
            m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 3, 1, 300, 'Ошибки учета')", reviz));
            browser.Get("/app/Edit.aspx?PageID=dmg1&Link=" + reviz);
            var tab = "PageId=dmg1&Link=" + reviz;

            browser.Get("/app/Plugins/Revisions/FactDamage.aspx?" + tab + "&rn=1&org%D1%81=3&personc=0");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Plugins_Revisions_FactDamage", "SaveData", "{\"_dictProg\":\"\",\"_dictnar\":\"L:1\",\"_cbSumma\":\"5000,00\",\"_ebContent\":\"Оплата без договора\",\"_dbNar\":\"\",\"_dbDetect\":\"\",\"_dictPersonP\":\"\",\"_dictPersonC\":\"\",\"_chbRepayment\":false,\"_nbOrd\":\"\"}").Body);
            browser.Get("/app/FormRowFactNarRem.aspx?" + tab + "&checknar=-1");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FormRowFactNarRem", "SaveData", "{\"save\":true,\"arr\":[\"L:1\",\"3800,00\",\"Возмещено 1200\"]}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"dmg1\"}");

            Assert.Equal("5000.00 3800.00 Возмещено 1200", m_site.Scalar("SELECT r.summa || ' ' || f.summa || ' ' || r.note FROM factnar f JOIN factnarrem r ON r.factnar = f.link WHERE f.reviz = " + reviz));
            browser.Get("/app/Edit.aspx?PageID=dmg1&Link=" + reviz);
            var page = browser.Get("/app/Reviz_Damages.aspx?" + tab).Body;
            Assert.Contains("Оплата без договора", page);
            Assert.Single(Regex.Matches(page, "<tr[^>]*color:Red"));   // the violation not removed stays black
        }

        /// <summary>
        /// Two violations of the audit open in two windows of the violation editor (rn 1 and 2):
        /// saving the first window changes the first violation, not the one opened last.
        /// </summary>
        [Fact]
        public void ViolationSavedFromTheFirstOfTwoWindows()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "dmg4", "24-Н");
            var first = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 1000, 'Первое') RETURNING link", reviz));
            var second = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 3, 1, 2000, 'Второе') RETURNING link", reviz));
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":false,\"pageId\":\"dmg4\"}");   // the audit closed, opened again with them
            browser.Get("/app/Edit.aspx?PageID=dmg4&Link=" + reviz);
            browser.Get("/app/Plugins/Revisions/FactDamage.aspx?PageId=dmg4&Link=" + reviz + "&rn=1&editdamages=" + first);
            browser.Get("/app/Plugins/Revisions/FactDamage.aspx?PageId=dmg4&Link=" + reviz + "&rn=2&editdamages=" + second);

            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Plugins_Revisions_FactDamage", "SaveData", "{\"_dictProg\":\"\",\"_dictnar\":\"L:1\",\"_cbSumma\":\"1500,00\",\"_ebContent\":\"Первое изменено\",\"_dbNar\":\"\",\"_dbDetect\":\"\",\"_dictPersonP\":\"\",\"_dictPersonC\":\"\",\"_chbRepayment\":false,\"_nbOrd\":\"\",\"_rn\":\"1\"}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"dmg4\"}");

            Assert.Equal("Первое изменено 1500.00", m_site.Scalar("SELECT content || ' ' || summa FROM factnar WHERE link = " + first));
            Assert.Equal("Второе 2000.00", m_site.Scalar("SELECT content || ' ' || summa FROM factnar WHERE link = " + second));
        }

        /// <summary>
        /// The removal of a violation that has one (FormRowFactNarRem) is opened and cancelled; the
        /// audit saved then keeps the removal.
        /// </summary>
        [Fact]
        public void CancelledRemovalOfAViolationIsKept()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "dmg3", "23-Н");
            var nar = m_site.Scalar(string.Format("INSERT INTO factnar (reviz, s_orgc, s_nar, s_vbudj, summa, content) VALUES ({0}, 3, 1, 1, 5000, 'Оплата без договора') RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO factnarrem (factnar, summa, content) VALUES ({0}, 1200, 'Возмещено')", nar));
            browser.Get("/app/Edit.aspx?PageID=dmg3&Link=" + reviz);
            var tab = "PageId=dmg3&Link=" + reviz;

            Assert.Equal(200, browser.Get("/app/FormRowFactNarRem.aspx?" + tab + "&checknar=" + nar).Status);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("FormRowFactNarRem", "SaveData", "{\"save\":false,\"arr\":[\"L:1\",\"5000,00\",\"\"]}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"dmg3\"}");

            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM factnarrem WHERE factnar = " + nar));
        }

        /// <summary>
        /// DamagesFinancingList lists the financings of the status and period chosen (and
        /// those with a sum only) - the filter SetFilter stores survives the next load of the list
        /// and its postback.
        /// </summary>
        [Fact]
        public void FinancingListKeepsTheStatusChosen()
        {
            m_site.Scalar("INSERT INTO financ (sorgc, dt1, dt2, summa, status) VALUES (3, date '2026-04-01', date '2026-06-30', 2500, 2), (4, date '2026-07-01', date '2026-09-30', 0, 1)");
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fst1");

            browser.Ajax("FinanceList", "SetFilter", "{\"dt1\":\"01.01.2026\",\"dt2\":\"31.12.2026\",\"check\":false,\"status\":\"2\"}");
            var page = browser.Get("/app/DamagesFinancingList.aspx?PageID=fst1").Body;
            Assert.Contains("Школа N 1", page);
            Assert.DoesNotContain("Больница N 2", page);          // planned, not financed

            // The filter's own button posts the list back (the grid's page count divides by its page size).
            browser.Ajax("FinanceList", "SetFilter", "{\"dt1\":\"01.01.2026\",\"dt2\":\"31.12.2026\",\"check\":true,\"status\":\"0\"}");
            page = browser.Post("/app/DamagesFinancingList.aspx?PageID=fst1", new string[0], "__EVENTTARGET=&__EVENTARGUMENT=&WebAsyncRefreshPanel5%24uwgDamagesFinancing=").Body;
            Assert.Contains("Школа N 1", page);
            Assert.DoesNotContain("Больница N 2", page);          // no sum
        }

        /// <summary>
        /// In the audit: a financing entered by quarter in FormUpdFinancExt opened from the
        /// audit's financing tab (the editor shows the quarter of the new record) belongs to the audit
        /// and is listed in that tab.
        /// </summary>
        [Fact]
        public void FinancingOfTheAuditEnteredByQuarter()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "fin5", "22-Н");

            var form = browser.Get("/app/FormUpdFinancExt.aspx?PageID=fin5&orglink=3&financlink=0").Body;
            Assert.Matches("<option selected=\"selected\" value=\"1\">Квартал", form);
            browser.Ajax("Allabex.Revizor.Web_deploy.FormUpdFinancExt", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:2\",\"2500,50\",\"2\"],\"pageId\":\"fin5\"}");

            Assert.Equal("2026-04-01 2026-06-30 2500.50 2 3", m_site.Scalar("SELECT to_char(dt1, 'YYYY-MM-DD') || ' ' || to_char(dt2, 'YYYY-MM-DD') || ' ' || summa || ' ' || status || ' ' || sorgc FROM financ WHERE reviz = " + reviz));
            browser.Get("/app/Finance.aspx?PageId=fin5&Link=" + reviz);
            var tab = browser.Post("/app/Finance.aspx?PageId=fin5&Link=" + reviz, new string[0], "__EVENTTARGET=WebAsyncRefreshPanel2%24uwgDamagesFinancing&__EVENTARGUMENT=expand%3A0").Body;
            Assert.Contains("2 500,50", tab);
        }

        /// <summary>
        /// An information record entered in FormUpdInfoExt from the audit's information tab
        /// is stored for the audit and its organisation and listed under the organisation in InfoNar.
        /// </summary>
        [Fact]
        public void InformationRecordEnteredAndListed()
        {
            var browser = m_site.LoggedIn();
            var reviz = OpenAudit(browser, "inf1", "23-Н");

            Assert.Contains("uwgDocProp_main", browser.Get("/app/FormUpdInfoExt.aspx?PageID=inf1&orglink=3&infolink=0").Body);
            browser.Ajax("FormUpdInfoExt", "OnUnload", "{\"oEvent\":true,\"arr\":[\"10.03.2026\",\"150,25\",\"Представление направлено\"],\"pageId\":\"inf1\"}");

            Assert.Equal("3 150.25 Представление направлено", m_site.Scalar("SELECT s_orgc || ' ' || summa || ' ' || content FROM info WHERE reviz = " + reviz));
            browser.Get("/app/InfoNar.aspx?PageId=inf1&Link=" + reviz);
            var tab = browser.Post("/app/InfoNar.aspx?PageId=inf1&Link=" + reviz, new string[0], "__EVENTTARGET=WebAsyncRefreshPanel5%24uwgDamagesNar&__EVENTARGUMENT=expand%3A0").Body;
            Assert.Contains("Представление направлено", tab);
        }
        /// <summary>
        /// The violations tabs of two audits open in one session: the organisation opened (+) in the
        /// financing and information tabs of the second audit, then of the first, shows the first
        /// audit's financing and record there.
        /// </summary>
        [Fact]
        public void AuditSubTabsOpenTheirOwnRowsBesideAnother()
        {
            var browser = m_site.LoggedIn();
            var first = OpenAudit(browser, "two1", "25-Н");
            var second = OpenAudit(browser, "two2", "26-Н");
            m_site.Scalar(string.Format("INSERT INTO financ (reviz, sorgc, dt1, dt2, summa, status) VALUES ({0}, 3, '2026-01-01', '2026-03-31', 1111, 2), ({1}, 3, '2026-01-01', '2026-03-31', 2222, 2)", first, second));
            m_site.Scalar(string.Format("INSERT INTO info (reviz, s_orgc, summa, content) VALUES ({0}, 3, 10, 'Сведения первой'), ({1}, 3, 20, 'Сведения второй')", first, second));
            foreach (var tab in new[] { "two1&Link=" + first, "two2&Link=" + second })
            {
                browser.Get("/app/Reviz_Damages.aspx?PageId=" + tab);
                browser.Get("/app/Finance.aspx?PageId=" + tab);
                browser.Get("/app/InfoNar.aspx?PageId=" + tab);
            }
            const string finance = "__EVENTTARGET=WebAsyncRefreshPanel2%24uwgDamagesFinancing&__EVENTARGUMENT=expand%3A0";
            const string info = "__EVENTTARGET=WebAsyncRefreshPanel5%24uwgDamagesNar&__EVENTARGUMENT=expand%3A0";
            Assert.Contains("2 222,00", browser.Post("/app/Finance.aspx?PageId=two2&Link=" + second, new string[0], finance).Body);
            Assert.Contains("Сведения второй", browser.Post("/app/InfoNar.aspx?PageId=two2&Link=" + second, new string[0], info).Body);
            Assert.Contains("1 111,00", browser.Post("/app/Finance.aspx?PageId=two1&Link=" + first, new string[0], finance).Body);
            Assert.Contains("Сведения первой", browser.Post("/app/InfoNar.aspx?PageId=two1&Link=" + first, new string[0], info).Body);
        }

        /// <summary>
        /// The information editor's sum-in-currency control gets its client script
        /// (SumValControl's embedded sumValControl.js) with the handlers the control ties its editors to.
        /// </summary>
        [Fact]
        public void InformationEditorGetsTheSumInCurrencyScript()
        {
            var browser = m_site.LoggedIn();
            OpenAudit(browser, "inf2", "24-Н");
            var page = browser.Get("/app/FormUpdInfoExt.aspx?PageID=inf2&orglink=3&infolink=0").Body;
            Assert.Contains("= new SumValControl('sumValControl','dbDT','cbSumma')", page);
            var script = Regex.Matches(page, "src=\"([^\"]*WebResource\\.axd[^\"]*)\"").Cast<Match>()
                .Select(m => browser.Get(System.Net.WebUtility.HtmlDecode(m.Groups[1].Value))).FirstOrDefault(r => r.Body.Contains("function SumValControl("));
            Assert.NotNull(script);
            Assert.Equal(200, script.Status);
            foreach (var handler in new[] { "dictVal_AfterClick", "cbSumVal_ValueChanged", "cbSumVal_InitHandler", "dt_ValueChanged", "cbSum_ValueChanged" })
                Assert.Contains("SumValControl.prototype." + handler + " =", script.Body);
        }

        /// <summary>
        /// An audit made outside the audit window (as the auto-plan adds one: plan
        /// and flag only) opens in its common tab with its own period (today while it has no dates) as money period.
        /// </summary>
        [Fact]
        public void AuditAddedByTheAutoPlanOpensInItsCommonTab()
        {
            var browser = m_site.LoggedIn();
            var reviz = m_site.Scalar("INSERT INTO reviz (s_plan, auto) VALUES (1, true) RETURNING link");
            browser.Get("/app/RevizList.aspx?PageID=auto1");
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=auto1&Link=" + reviz).Status);
            var common = browser.Get("/app/RevizCommon.aspx?PageId=auto1&Link=" + reviz);
            Assert.Equal(200, common.Status);
            Assert.Contains("id=\"DatePeriodIn_input\" value=\"" + DateTime.Today.ToString("dd.MM.yyyy") + "\"", common.Body);
        }
    }
}
