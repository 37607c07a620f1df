using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// A new audit in the audit window (Edit) and its common tab (RevizCommon):
    /// organisations, auditors and their participation periods, dates; the refusal of an audit with no
    /// organisation; recalculation, the calculation check and the printed report of the window.
    /// </summary>
    public class AuditEditTests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public AuditEditTests(AuditSite site)
        {
            m_site = site;
        }

        static string Value(Response response)
        {
            return Regex.Match(response.Body, "^\\{\"value\":\"?(.*?)\"?[,}]").Groups[1].Value;
        }

        [Fact]
        public void NewAuditWithItsCommonTab_IsSavedFromTheAuditWindow()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=ed");
            var edit = browser.Get("/app/Edit.aspx?PageID=ed&Link=0").Body;
            Assert.Contains("Ревизия - создание", edit);
            Assert.Contains("src=\"RevizCommon.aspx?PageId=ed&amp;Link=", edit);

            // No audited organisation: the window's Apply and Save store nothing and say why; the
            // refused audit is not shown by the window opened next for a new audit.
            var before = m_site.Scalar("SELECT count(*) FROM reviz");
            Assert.Equal("Не указана проверяемая организация.", Value(browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"ed\"}")));
            browser.Get("/app/RevizCommon.aspx?PageId=ed&Link=0");
            browser.Post("/app/RevizCommon.aspx?PageId=ed&Link=0", new string[0], "__VIEWSTATE=&Name=" + Uri.EscapeDataString("Р-13/0"));
            Assert.Equal("Не указана проверяемая организация.", Value(browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"ed\"}")));
            Assert.Equal(before, m_site.Scalar("SELECT count(*) FROM reviz"));
            browser.Get("/app/Edit.aspx?PageID=ed&Link=0");
            Assert.DoesNotContain("Р-13/0", browser.Get("/app/RevizCommon.aspx?PageId=ed&Link=0").Body);

            var number = browser.Post("/app/RevizCommon.aspx?PageId=ed&Link=0", new string[0], "__VIEWSTATE=&Name=" + Uri.EscapeDataString("Р-13/1"));
            Assert.Contains("value=\"Р-13/1\"", number.Body);
            Assert.Contains("L:4", browser.Post("/app/RevizCommon.aspx?PageId=ed&Link=0", new string[0],
                "__CONTROLCALLBACK=DictionaryControl_SORG&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:4\"]")).Body);
            browser.Ajax("ASP.RevizCommon", "DateTo_ValueChanged", "{\"val\":\"15.03.2026\",\"agree\":true}");
            browser.Ajax("ASP.RevizCommon", "DateIn_ValueChanged", "{\"val\":\"01.03.2026\",\"agree\":true}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("ASP.RevizCommon", "BtnRevizorOnBefore", "{\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("ASP.RevizCommon", "BtnRevizorOnAfter", "{\"newlinks\":\"1,2\",\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}").Body);

            // Иванов's period is the audit's; a second one inside it is refused, one after it (the audit
            // extended, the periods kept) is added.
            var auditor = Regex.Match(browser.Get("/app/RevizCommon.aspx?PageId=ed&Link=0").Body, "data-link=\"(-?\\d+)\"").Groups[1].Value;
            var part = "{\"link\":\"" + auditor + "\",\"gridId\":\"uwgRevizor\",\"dt1\":\"05.03.2026\",\"dt2\":\"10.03.2026\"}";
            Assert.Contains("alert(\\u0027Иванов Иван Иванович (таб. N 1) Невозможно создать новый период участия\\u0027)", browser.Ajax("ASP.RevizCommon", "AddPersonPart", part).Body);
            browser.Ajax("ASP.RevizCommon", "DateTo_ValueChanged", "{\"val\":\"31.03.2026\",\"agree\":false}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("ASP.RevizCommon", "AddPersonPart", part.Replace("05.03", "20.03").Replace("10.03", "31.03")).Body);

            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"ed\"}");
            var link = m_site.Scalar("SELECT link FROM reviz WHERE number = 'Р-13/1' AND dt1 = '2026-03-01' AND dt2 = '2026-03-31'");
            Assert.Equal("1/4", m_site.Scalar("SELECT string_agg(s_orgp || '/' || s_orgc, ',') FROM t_reviz_sorg WHERE reviz = " + link));
            Assert.Equal("1 2026-03-01..2026-03-15; 1 2026-03-20..2026-03-31; 2 2026-03-01..2026-03-15", m_site.Scalar(
                "SELECT string_agg(s_person || ' ' || dt1 || '..' || dt2, '; ' ORDER BY s_person, dt1) FROM person_part WHERE reviz = " + link));

            // Saved, the editing is over: the window opened next for a new audit does not show this one.
            var next = browser.Get("/app/Edit.aspx?PageID=ed&Link=0").Body;
            Assert.Contains("src=\"RevizCommon.aspx?PageId=ed&amp;Link=", next);
            Assert.DoesNotContain("Link=" + link + "\"", next);
        }

        /// <summary>
        /// The dates changed on the Общие tab of a new audit stay after the window posts back
        /// (Применить, here refused for want of an audited organisation); they were set to the
        /// list's period again.
        /// </summary>
        [Fact]
        public void NewAuditKeepsItsChangedDatesAfterAPostback()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=pb");
            browser.Get("/app/Edit.aspx?PageID=pb&Link=0");
            browser.Get("/app/RevizCommon.aspx?PageId=pb&Link=0");
            browser.Ajax("ASP.RevizCommon", "DateIn_ValueChanged", "{\"val\":\"10.02.2026\",\"agree\":false}");
            browser.Ajax("ASP.RevizCommon", "DatePeriodIn_ValueChanged", "{\"val\":\"01.07.2025\"}");
            Assert.Equal("Не указана проверяемая организация.", Value(browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"pb\"}")));
            browser.Post("/app/Edit.aspx?PageID=pb&Link=0", new string[0], "__VIEWSTATE=");

            var common = browser.Get("/app/RevizCommon.aspx?PageId=pb&Link=0").Body;
            Assert.Contains("id=\"DateIn_input\" value=\"10.02.2026\"", common);
            Assert.Contains("id=\"DatePeriodIn_input\" value=\"01.07.2025\"", common);
        }

        [Fact]
        public void AuditWindow_RecalculatesChecksAndPrints()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('П-7', '2025-02-01', '2025-02-28') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 4)", reviz));
            m_site.Scalar("INSERT INTO s_calc (code, name, type, formula) VALUES ('DAYS', 'Дней ревизии', 1, NULL), ('PERSONS', 'Ревизоров', 1, NULL), ('MANDAYS', 'Человеко-дней', 1, '[DAYS] * [PERSONS]')");
            m_site.Scalar("INSERT INTO revizcheck (name, expr) VALUES ('Человеко-дни посчитаны', '[MANDAYS] > 0')");
            m_site.Scalar(string.Format("INSERT INTO revizcalc (reviz, s_orgc, s_calc, val) SELECT {0}, 0, link, CASE code WHEN 'DAYS' THEN '28' ELSE '3' END FROM s_calc WHERE code IN ('DAYS', 'PERSONS')", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=calc");
            Assert.Contains("Ревизия - редактирование", browser.Get("/app/Edit.aspx?PageID=calc&Link=" + reviz).Body);

            Assert.Equal("Не выполнены условия проверки расчета: Человеко-дни посчитаны", Value(browser.Ajax("Module_Reviz_Edit", "CalcCheck", "{\"force\":false,\"pageId\":\"calc\"}")));
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_Edit", "RecalcDSCalc", "{\"pageId\":\"calc\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Reviz_Edit", "CalcCheck", "{\"force\":false,\"pageId\":\"calc\"}").Body);
            browser.Ajax("Module_Reviz_Edit", "Apply", "{\"pageId\":\"calc\"}");
            Assert.Equal("84", m_site.Scalar("SELECT c.val FROM revizcalc c JOIN s_calc s ON s.link = c.s_calc WHERE s.code = 'MANDAYS' AND c.reviz = " + reviz));

            var report = Value(browser.Ajax("Module_Reviz_Edit", "PrintReport", "{\"notNull\":false,\"pageId\":\"calc\"}"));
            var file = Regex.Match(report, "/Temp/([^\"]+\\.csv)").Groups[1].Value;
            Assert.Contains("\"П-7\";\"\";\"01.02.2025\";\"28.02.2025\";\"0\"", System.IO.File.ReadAllText(System.IO.Path.Combine(m_site.Dir, "Temp", file)));
        }

        [Fact]
        public void CostOfAnAuditWithNoKindOfWork_TakesItsAmount()
        {
            // Затраты of a new audit with no kind of work: a norm picked, its amount typed in the grid.
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=nw");
            browser.Get("/app/Edit.aspx?PageID=nw&Link=0");
            browser.Get("/app/RevizCommon.aspx?PageId=nw&Link=0");
            browser.Ajax("ASP.RevizCommon", "BtnZatratyOnBefore", "{\"id\":\"zatr\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("ASP.RevizCommon", "BtnZatratyOnAfter", "{\"newlinks\":\"1\",\"swork\":\"\",\"gridId\":\"uwgZatr\"}").Body);
            var common = browser.Get("/app/RevizCommon.aspx?PageId=nw&Link=0").Body;
            var cell = Regex.Match(common, "name=\"(uwgZatr[^\"]*VAL)\"").Groups[1].Value;
            var state = Regex.Match(common, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            var typed = browser.Post("/app/RevizCommon.aspx?PageId=nw&Link=0", new string[0],
                "__VIEWSTATE=" + Uri.EscapeDataString(state) + "&" + Uri.EscapeDataString(cell) + "=1500").Body;
            Assert.Matches("name=\"uwgZatr[^\"]*VAL\" value=\"\\s*1\\s500,00\"", typed);
        }

        [Fact]
        public void CommonTabGrid_KeepsItsDictionaryColumnsOnceAndHidesKeys()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=grid");
            browser.Get("/app/Edit.aspx?PageID=grid&Link=0");
            browser.Get("/app/RevizCommon.aspx?PageId=grid&Link=0");
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnBefore", "{\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnAfter", "{\"newlinks\":\"1\",\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            var first = browser.Get("/app/RevizCommon.aspx?PageId=grid&Link=0").Body;
            var again = browser.Post("/app/RevizCommon.aspx?PageId=grid&Link=0", new string[0], "__VIEWSTATE=").Body;
            Assert.Contains("Иванов Иван Иванович", again);

            // The auditor's dictionary columns come once, the first time and after a postback.
            Assert.Single(Regex.Matches(first, "&quot;key&quot;:&quot;S_PERSON_NAME&quot;"));
            Assert.Single(Regex.Matches(again, "&quot;key&quot;:&quot;S_PERSON_NAME&quot;"));
            // The keys of the row are not edited in the grid.
            Assert.DoesNotMatch("name=\"uwgRevizor.r0.(LINK|REVIZ)\"", again);
        }

        /// <summary>
        /// Сохранить of an audit that another user has deleted since it was opened fails, and the window
        /// is told so (the answer was empty, as for an audit stored).
        /// </summary>
        [Fact]
        public void AuditWindow_SaveFailureIsReported()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('У-1', '2025-02-01', '2025-02-28') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 4)", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=gone");
            browser.Get("/app/Edit.aspx?PageID=gone&Link=" + reviz);
            browser.Get("/app/RevizCommon.aspx?PageId=gone&Link=" + reviz);
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnBefore", "{\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            browser.Ajax("ASP.RevizCommon", "BtnRevizorOnAfter", "{\"newlinks\":\"1\",\"ID\":\"rev\",\"gridId\":\"uwgRevizor\"}");
            var other = m_site.LoggedIn();
            other.Get("/app/RevizList.aspx?PageID=gone");
            other.Ajax("RevizList", "Delete", "{\"links\":\"" + reviz + "\"}");

            Assert.Contains("23503", Value(browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"gone\"}")));
        }

        /// <summary>
        /// The audit window saves its audit after the violations list was opened beside it (the list
        /// kept its page id in the audit list's session slot, which Сохранить reads: it found no audit).
        /// </summary>
        [Fact]
        public void AuditWindow_SavesAfterTheViolationsListOpened()
        {
            var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('Н-1', '2025-02-01', '2025-02-28') RETURNING link");
            m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 4)", reviz));
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=REVIZ_LIST");
            browser.Get("/app/Edit.aspx?PageID=REVIZ_LIST&Link=" + reviz);
            browser.Get("/app/RevizCommon.aspx?PageId=REVIZ_LIST&Link=" + reviz);
            browser.Post("/app/RevizCommon.aspx?PageId=REVIZ_LIST&Link=" + reviz, new string[0], "__VIEWSTATE=&Name=" + Uri.EscapeDataString("Н-2"));
            browser.Get("/app/FactNarList.aspx?PageID=REVIZ_FACTNAR");

            Assert.Equal("{\"value\":null}", browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"REVIZ_LIST\"}").Body);
            Assert.Equal("Н-2", m_site.Scalar("SELECT number FROM reviz WHERE link = " + reviz));
        }

        /// <summary>
        /// Of two audit windows open over two audit lists, the first one saved stores its own audit.
        /// </summary>
        [Fact]
        public void FirstOfTwoAuditWindowsSavesItsAudit()
        {
            var browser = m_site.LoggedIn();
            var audits = new[] { "Д-1", "Д-2" };
            foreach (var number in audits)
            {
                var reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('" + number + "', '2025-02-01', '2025-02-28') RETURNING link");
                m_site.Scalar(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgp, s_orgc) VALUES ({0}, 1, 4)", reviz));
                browser.Get("/app/RevizList.aspx?PageID=" + number);
                browser.Get("/app/Edit.aspx?PageID=" + number + "&Link=" + reviz);
                browser.Get("/app/RevizCommon.aspx?PageId=" + number + "&Link=" + reviz);
                browser.Post("/app/RevizCommon.aspx?PageId=" + number + "&Link=" + reviz, new string[0], "__VIEWSTATE=&Name=" + Uri.EscapeDataString(number + "/1"));
            }
            browser.Ajax("Module_Reviz_Edit", "OnUnload", "{\"oEvent\":true,\"pageId\":\"Д-1\"}");

            Assert.Equal("Д-1/1 Д-2", m_site.Scalar("SELECT string_agg(number, ' ' ORDER BY link) FROM reviz WHERE number LIKE 'Д-%'"));
        }

        /// <summary>
        /// After an audit window closed without Сохранить or Отмена (the window's X), the audit opened
        /// next from the list shows itself, not the one left open.
        /// </summary>
        [Fact]
        public void AuditOpenedAfterAWindowLeftOpenShowsItself()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/RevizList.aspx?PageID=left");
            string reviz = null;
            foreach (var number in new[] { "О-1", "О-2" })
            {
                reviz = m_site.Scalar("INSERT INTO reviz (number, dt1, dt2) VALUES ('" + number + "', '2025-02-01', '2025-02-28') RETURNING link").ToString();
                browser.Get("/app/Edit.aspx?PageID=left&Link=" + reviz);
            }

            Assert.Contains("value=\"О-2\"", browser.Get("/app/RevizCommon.aspx?PageId=left&Link=" + reviz).Body);
        }
    }
}
