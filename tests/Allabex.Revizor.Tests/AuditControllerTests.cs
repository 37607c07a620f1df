/*
 * Tests the audit list and its edit controller against a fresh database per test, because each
 * instance creates its own TestDatabase and Dispose drops it. The edit controller is used in a
 * fixed order: AddOrEdit opens a row, and Row and DeleteAdd fill it and its child tables. Apply or
 * Save then writes it, and Cancel or another AddOrEdit starts over. Asserts reopen saved audits or
 * query the tables directly, so they check what reached the database.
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
    /// The audit list's profile and overdue mark, a new audit with its common tab, a combined audit,
    /// the refusal of an audit without organisation, a copy, the previous values of a field.
    /// </summary>
    public class AuditControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        /// <summary>
        /// A new audit through the list's edit controller, as Edit.aspx and Common.aspx do it.
        /// </summary>
        private int NewAudit(RevizListController list, DateTime dt1, DateTime dt2, int plan, params int[] orgs)
        {
            // The list's own edit controller, reused for each audit. AddOrEdit(0, 0) opens a new
            // row, and Cancel at the end leaves it ready for the next call.
            var upd = list.UpdController;
            Assert.True(upd.AddOrEdit(0, 0));
            Assert.True(upd.Added);
            upd.Row["NUMBER"] = "Р-" + plan;
            upd.Row["DT1"] = dt1;
            upd.Row["DT2"] = dt2;
            // The money period is the whole calendar year before DT1. For DT1 of 1 March 2024 that
            // is 1 January to 31 December 2023.
            upd.Row["DTMONEY1"] = new DateTime(dt1.Year - 1, 1, 1);
            upd.Row["DTMONEY2"] = new DateTime(dt1.Year - 1, 12, 31);
            upd.Row["S_PLAN"] = plan;
            // An empty first list means nothing is removed. Each org becomes a T_REVIZ_SORG row
            // with its link in S_ORGC.
            upd.DeleteAdd(new List<int>(), orgs.ToList(), "T_REVIZ_SORG", "S_ORGC");
            Assert.True(upd.Apply(), upd.ErrorMessage);
            // LINK is read after Apply, when the row holds its saved key.
            var link = (int)upd.Row["LINK"];
            upd.Cancel();
            return link;
        }

        [Fact]
        public void List_KeepsFilterInProfile()
        {
            var list = new RevizListController();
            // Dates and plan sections as the list's filter fields. The test shows that SaveProfile
            // and LoadProfile by login carry them to another controller.
            list.PrepareArgs(new DateTime(2022, 2, 1), new DateTime(2022, 5, 31), new DateTime(2021, 1, 1), new DateTime(2021, 12, 31), new List<int> { 3, 4 });
            list.SaveProfile("admin");

            var other = new RevizListController();
            other.LoadProfile("admin");
            Assert.Equal(new DateTime(2022, 2, 1), other.DBegin);
            Assert.Equal(new DateTime(2021, 12, 31), other.DEndMoney);
            Assert.Equal(new List<int> { 3, 4 }, other.RazdelPlan);
        }

        [Fact]
        public void List_MarksAuditsWithOverdueTasks()
        {
            var list = new RevizListController();
            var a = NewAudit(list, DateTime.Today.AddDays(-30), DateTime.Today, 1, 10);
            list.PrepareArgs(DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1), DateTime.Today.AddYears(-3), DateTime.Today.AddYears(1), null);
            list.GetData(true);
            // With no overdue task the column is absent from the result, not present with zero.
            Assert.False(list.Data.DataSet.Tables[0].Columns.Contains(RevizListController.TaskOverdueColumnName));

            // A document whose due date was yesterday makes the audit overdue. The column then
            // appears and holds 1 as a long.
            m_db.Execute("INSERT INTO revizdoc (reviz, number, dtend) VALUES (@r, 'Акт', @d)",
                DataAccess.Param("r", a), DataAccess.Param("d", DateTime.Today.AddDays(-1)));
            list.GetData(true);
            Assert.Equal(1L, list.Data.DataSet.Tables[0].Rows[0][RevizListController.TaskOverdueColumnName]);
        }

        [Fact]
        public void NewAudit_CommonTab_SavesOrganisationsAuditorsPeriodsAndCosts()
        {
            var list = new RevizListController();
            var upd = list.UpdController;
            upd.AddOrEdit(0, 0);
            upd.Row["DT1"] = new DateTime(2024, 4, 1);
            upd.Row["DT2"] = new DateTime(2024, 4, 30);
            // S_ORGC holds audited organisations and S_ORGP the performing one, both in
            // T_REVIZ_SORG.
            upd.DeleteAdd(null, new List<int> { 5, 6 }, "T_REVIZ_SORG", "S_ORGC");
            upd.DeleteAdd(null, new List<int> { 1 }, "T_REVIZ_SORG", "S_ORGP");
            upd.DeleteAdd(null, new List<int> { 21, 22 }, "T_REVIZ_SPERSON", "S_PERSON");
            // SPLC.Links is only updated by this call, after the auditor rows change.
            upd.RefreshPersonLinks();
            Assert.Equal(new List<int> { 21, 22 }, upd.SPLC.Links);
            // Participation periods (ASP/RevizCommon): one that overlaps another period of the
            // auditor or leaves the audit's dates is not created.
            var auditor = upd.Row.GetChildRows("T_REVIZ_SPERSON").First(r => (int)r["S_PERSON"] == 21);
            // A first period of 1 to 10 April is created. 10 to 12 April shares the 10th with it,
            // and 20 April to 2 May runs past the audit's end on 30 April, so both return null.
            Assert.Single(upd.AddPersonPart(auditor, upd.SPLC, new DateTime(2024, 4, 1), new DateTime(2024, 4, 10), Misc.KSBoolean.True));
            Assert.Null(upd.AddPersonPart(auditor, upd.SPLC, new DateTime(2024, 4, 10), new DateTime(2024, 4, 12), Misc.KSBoolean.True));
            Assert.Null(upd.AddPersonPart(auditor, upd.SPLC, new DateTime(2024, 4, 20), new DateTime(2024, 5, 2), Misc.KSBoolean.True));
            // ASP/RevizCommon: a new auditor gets the audit's dates; the first keeps his period.
            upd.FillPersonsPart(false, upd.SPLC);
            Assert.Equal(new DateTime(2024, 4, 30), upd.Row.GetChildRows("PERSON_PART").Single(r => (int)r["S_PERSON"] == 22)["DT2"]);
            // The last argument fills S_ORG of the new rows: 3 for norm 7 here. A list adds one
            // row per value, so norm 8 gets S_ORG 1 and 2.
            upd.DeleteAdd(null, new List<int> { 7 }, "REVIZCOST", "S_RNORM", 3);
            upd.Row.GetChildRows("REVIZCOST")[0]["VAL"] = 1500m;
            // Common.aspx: a norm for two kinds of work, then the cost of the audit.
            upd.DeleteAdd(upd.SRNLC.Links, new List<int> { 7, 8 }, "REVIZCOST", "S_RNORM", new List<int> { 1, 2 });
            upd.RefreshNormLinks();
            Assert.Equal(new List<int> { 7, 8 }, upd.SRNLC.Links);
            foreach (var row in upd.Row.GetChildRows("REVIZCOST").Where(r => (int)r["S_RNORM"] == 8))
            {
                row["VAL"] = 100m;
            }
            // COST sums VAL over the linked norms: 1500 for norm 7 plus 100 for each of norm 8's
            // two rows gives 1700.
            upd.RecalcCost(upd.SRNLC.Links);
            Assert.Equal(1700m, upd.Row["COST"]);
            Assert.True(upd.Save(), upd.ErrorMessage);

            var link = (int)m_db.Scalar("SELECT max(link) FROM reviz");
            // Reopening the saved audit reads everything back from the database.
            upd.AddOrEdit(link, 0);
            Assert.Equal(new[] { 5, 6 }, upd.GetRevizOrgRows().Where(r => !r.IsNull("S_ORGC")).Select(r => (int)r["S_ORGC"]).OrderBy(x => x));
            Assert.Equal(1, upd.GetRevizOrgRows().Single(r => !r.IsNull("S_ORGP"))["S_ORGP"]);
            Assert.Equal(2, upd.Row.GetChildRows("T_REVIZ_SPERSON").Length);
            // The first auditor kept the 1 to 10 April period set before FillPersonsPart.
            Assert.Equal(new DateTime(2024, 4, 10), upd.Row.GetChildRows("PERSON_PART")[0]["DT2"]);
            Assert.Equal(new[] { 1, 2 }, upd.Row.GetChildRows("REVIZCOST").Where(r => (int)r["S_RNORM"] == 8).Select(r => (int)r["S_ORG"]).OrderBy(w => w));
            var cost = upd.Row.GetChildRows("REVIZCOST").First(r => (int)r["S_RNORM"] == 7);
            Assert.Equal(3, cost["S_ORG"]);
            Assert.Equal(1500m, cost["VAL"]);

            // An organisation taken off the list is deleted, the other one stays.
            upd.DeleteAdd(new List<int> { 5, 6 }, new List<int> { 6 }, "T_REVIZ_SORG", "S_ORGC");
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal(2L, m_db.Scalar("SELECT count(*) FROM t_reviz_sorg WHERE reviz = @r", DataAccess.Param("r", link)));
        }

        [Fact]
        public void CombinedAudit_OffersOnlyAuditingOrganisations()
        {
            // Common.aspx (BtnCombineOnBefore): the organisations that may join the audit.
            var slc = ListManager.Create(RevizorDictionaryCodes.SORG);
            // With the seeded data only organisation 1 passes ORG_REVIZ.
            slc.Where = RevizorDictionaryConditions.ORG_REVIZ;
            slc.GetData();
            Assert.Equal(new[] { 1 }, slc.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Select(r => (int)r["LINK"]));
        }

        [Fact]
        public void AuditWithoutOrganisation_IsRefused()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(0, 0);
            upd.Row["DT1"] = new DateTime(2024, 4, 1);
            // Save refuses a row without an audited organisation and writes nothing, so reviz
            // stays empty.
            Assert.False(upd.Save());
            Assert.Equal("Не указана проверяемая организация.", upd.ErrorMessage);
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM reviz"));

            // A performing organisation alone is not an audited one.
            upd.DeleteAdd(null, new List<int> { 1 }, "T_REVIZ_SORG", "S_ORGP");
            // An S_ORGP row does not count as an audited organisation.
            Assert.False(upd.Apply());
            upd.DeleteAdd(null, new List<int> { 5 }, "T_REVIZ_SORG", "S_ORGC");
            // DT2 of 1 March before DT1 of 1 April is refused with its own message, once the
            // organisation check passes.
            upd.Row["DT2"] = new DateTime(2024, 3, 1);
            Assert.False(upd.Apply());
            Assert.Equal("Дата начала ревизии позже даты окончания.", upd.ErrorMessage);
        }

        [Fact]
        public void Copy_TakesOrganisationsAndAuditorsOfItsSource()
        {
            var list = new RevizListController();
            var a = NewAudit(list, new DateTime(2024, 3, 1), new DateTime(2024, 3, 20), 1, 10, 11);
            var upd = list.UpdController;
            // A third argument opens a new row copied from that audit. Its two organisations come
            // along, and the copy gets its own LINK. That makes four organisation rows: two for
            // the source, two for the copy.
            Assert.True(upd.AddOrEdit(0, 0, a));
            Assert.True(upd.Added);
            Assert.Equal(2, upd.GetRevizOrgRows().Length);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.NotEqual(a, (int)upd.Row["LINK"]);
            Assert.Equal(4L, m_db.Scalar("SELECT count(*) FROM t_reviz_sorg"));
        }

        [Fact]
        public void PreviousValues_OfAField()
        {
            // MaxTop keeps two values. Adding the second value again moves it to the top, so the
            // list holds it, then the third, and the first falls out.
            var previous = new PreviousListController { Table = "FACTNAR", Column = "CONTENT", MaxTop = 2 };
            previous.Add("Первое");
            previous.Add("Второе");
            previous.Add("Третье");
            previous.Add("Второе");
            Assert.Equal(new[] { "Второе", "Третье" }, previous.DataTable.Rows.Cast<DataRow>().Select(r => (string)r["CONTENT"]));
        }
    }
}
