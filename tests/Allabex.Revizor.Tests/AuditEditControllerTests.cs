/*
 * Tests what the audit window asks of RevizUpdController: the theme's programme kept within the
 * audit dates, auditors' participation periods, the cost from a norm row, and the link to a plan.
 * Each test gets its own database from a TestDatabase field, which Dispose drops. NewAudit opens
 * an unsaved March 2024 audit of organisation 4, and each test edits it through Row and the child
 * tables of DSEdit. Save and Apply write it, and the asserts read the database back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// What the audit window and its common tab ask of the audit's controller: the
    /// programme of the audit's theme within its dates, the participation periods of the auditors,
    /// a new audit of a plan.
    /// </summary>
    public class AuditEditControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        private static RevizUpdController NewAudit()
        {
            var upd = new RevizUpdController();
            Assert.True(upd.AddOrEdit(0, 0));
            upd.Row["DT1"] = new DateTime(2024, 3, 1);
            upd.Row["DT2"] = new DateTime(2024, 3, 31);
            upd.DeleteAdd(null, new List<int> { 4 }, "T_REVIZ_SORG", "S_ORGC");
            return upd;
        }

        [Fact]
        public void Programme_IsTheThemesAndStaysWithinTheAuditDates()
        {
            var upd = NewAudit();
            // SetAutoProg builds the programme from theme 1. Its single question ends on the
            // audit's DT2, 31 March.
            upd.Row["S_RTEMA"] = 1;
            upd.SetAutoProg();
            var question = upd.Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG).Single();
            Assert.Equal(1, question["S_RPROG"]);
            Assert.Equal(new DateTime(2024, 3, 31), question["DT2"]);

            question["DT2"] = new DateTime(2024, 4, 10);
            // A question ending on 10 April, past the audit's end, fails the check. The message
            // names the programme, and the date is left as it was.
            Assert.False(upd.CheckProgPeriod(null, false));
            Assert.Equal("Сроки вопросов программы выходят за сроки ревизии: Программа комплексной ревизии", upd.ErrorMessage);
            Assert.Equal(new DateTime(2024, 4, 10), question["DT2"]);
            // Checking this one row with true still reports false, but afterwards the whole
            // programme passes, so this call brings the row back within the audit's dates.
            Assert.False(upd.CheckProgPeriod(question, true));
            Assert.True(upd.CheckProgPeriod(null, false));

            upd.Row["DT2"] = new DateTime(2024, 3, 20);
            // ChangeProgPeriod moves the question's end to the new audit end, 20 March.
            upd.ChangeProgPeriod();
            Assert.Equal(new DateTime(2024, 3, 20), question["DT2"]);
            Assert.True(upd.Save(), upd.ErrorMessage);
            // Dates are concatenated as text, so the expected string relies on the server's ISO
            // date output.
            Assert.Equal("2024-03-01 2024-03-20", m_db.Scalar("SELECT dt1 || ' ' || dt2 FROM t_reviz_srprog"));
        }

        [Fact]
        public void PersonParts_BelongToTheAuditorRowAndTheLastOneStays()
        {
            var upd = NewAudit();
            upd.DeleteAdd(null, new List<int> { 1 }, "T_REVIZ_SPERSON", "S_PERSON");
            // With no period given, FillPersonsPart gives the auditor one period covering the
            // whole audit. 1 to 31 March inclusive is 31 days.
            upd.FillPersonsPart(false, null);
            var auditor = upd.Row.GetChildRows("T_REVIZ_SPERSON").Single();
            var first = auditor.GetChildRows("T_REVIZ_SPERSON_PERSON_PART").Single();
            Assert.Equal(31, first["TEMP_DAYS"]);
            // The only period of an auditor cannot be deleted.
            Assert.False(upd.CanDeletePersonPart((int)first["LINK"]));

            // Returns all periods of the auditor, the new one second. 1 to 5 April inclusive is 5
            // days. With two periods the first may now be deleted.
            var parts = upd.AddPersonPart(auditor, null, new DateTime(2024, 4, 1), new DateTime(2024, 4, 5), Misc.KSBoolean.False);
            Assert.Equal(2, parts.Length);
            Assert.Equal(5, parts[1]["TEMP_DAYS"]);
            Assert.True(upd.CanDeletePersonPart((int)first["LINK"]));

            Assert.True(upd.Save(), upd.ErrorMessage);
            // Both periods are saved under the auditor row with the same person.
            Assert.Equal(2L, m_db.Scalar("SELECT count(*) FROM person_part p JOIN t_reviz_sperson s ON s.link = p.t_reviz_sperson AND s.s_person = p.s_person"));
        }

        [Fact]
        public void PersonParts_AreSavedAfterTheCommonTabAcceptsTheirChanges()
        {
            // RevizCommon's grid: a period's date set, then PERSON_PART's changes accepted.
            var upd = NewAudit();
            upd.DeleteAdd(null, new List<int> { 1 }, "T_REVIZ_SPERSON", "S_PERSON");
            upd.FillPersonsPart(false, null);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            var auditor = upd.Row.GetChildRows("T_REVIZ_SPERSON").Single();
            var parts = upd.AddPersonPart(auditor, null, new DateTime(2024, 4, 1), new DateTime(2024, 4, 5), Misc.KSBoolean.False);
            parts[0]["DT2"] = new DateTime(2024, 3, 20);
            // The grid accepts PERSON_PART's changes before Apply. Both the edited first period
            // and the added one still reach the database.
            upd.DSEdit.Tables["PERSON_PART"].AcceptChanges();
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal("2024-03-01..2024-03-20; 2024-04-01..2024-04-05", m_db.Scalar("SELECT string_agg(dt1 || '..' || dt2, '; ' ORDER BY dt1) FROM person_part"));

            // A deletion accepted the same way is also carried out by Apply.
            parts[1].Delete();
            upd.DSEdit.Tables["PERSON_PART"].AcceptChanges();
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal("2024-03-01..2024-03-20", m_db.Scalar("SELECT string_agg(dt1 || '..' || dt2, '; ') FROM person_part"));
        }

        [Fact]
        public void CostAmount_IsFoundByTheCostGridsKeysAndMakesTheCost()
        {
            // The norm added for the audit's kind of work as the common tab adds it; the amount is
            // then set in the row its cost grid finds by REVIZ, S_RNORM and S_ORG (VAL column).
            var upd = NewAudit();
            // The current norm links are passed as the first list. Norm 7 is added with S_ORG 2,
            // the work kind its cost grid uses.
            upd.DeleteAdd(upd.SRNLC.Links, new List<int> { 7 }, "REVIZCOST", "S_RNORM", new List<int> { 2 });
            upd.RefreshNormLinks();
            // The row is found by REVIZ, S_RNORM and S_ORG, as the cost grid does. The new audit's
            // LINK already fills REVIZ.
            var rows = upd.DSEdit.Tables["REVIZCOST"].Select(string.Format("REVIZ={0} and S_RNORM={1} and S_ORG={2}", upd.Row["LINK"], 7, 2));
            Assert.Single(rows)["VAL"] = 250.5m;
            upd.RecalcCost(upd.SRNLC.Links);
            Assert.Equal(250.5m, upd.Row["COST"]);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Equal(250.5m, m_db.Scalar("SELECT val FROM revizcost"));
        }

        [Fact]
        public void NewAuditOfAPlan_JoinsIt()
        {
            // LinkPlanReviz puts the plan into S_PLAN of the next new audit. After Cancel, a new
            // audit no longer gets it, so the link serves one audit only.
            var upd = new RevizUpdController { LinkPlanReviz = 1 };
            upd.AddOrEdit(0, 0);
            Assert.Equal(1, upd.Row["S_PLAN"]);
            upd.Cancel();
            upd.AddOrEdit(0, 0);
            Assert.True(upd.Row.IsNull("S_PLAN"));
        }
    }
}
