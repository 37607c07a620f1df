/*
 * Tests edit controllers that change the sub-tables of a dictionary row in their DSEdit data set,
 * after which one Save writes the row and its children together. The cases are a person's history
 * periods, a person added from an open organisation editor, and the property lists of document and
 * information types with their order. A last case moves a row within a hierarchy. Scalar reads the
 * database after each Save to prove what was written, not just what the in-memory rows hold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// Dictionaries edit their own rows and their sub-tables (history, departments and territories, properties).
    /// </summary>
    public class OrgPersonEditTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        private object Scalar(string sql)
        {
            return m_db.Scalar(sql);
        }

        [Fact]
        public void HistoryPeriodsMustFollowEachOther()
        {
            var upd = ListManager.Create("DICTIONARY_SPERSON").UpdController;
            Assert.True(upd.Edit(1));
            var table = upd.DSEdit.Tables["PERSON_HIST"];
            // Each history row reaches its organisation through the parent relation
            // TEMP_T_SOTDEL_SORG; the seeded first row points to organisation 1.
            Assert.Equal(1, table.Rows[0].GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            // Closing the open first period is accepted on its own, because a single period can
            // neither overlap nor leave a gap.
            table.Rows[0]["DH2"] = new DateTime(2019, 12, 31);
            Assert.True(upd.CheckPeriodsInHist(upd.Row), upd.ErrorMessage);

            var next = table.NewRow();
            next["S_PERSON"] = 1;
            next["S_ORG"] = 3;
            // A new period that begins before the first one ends overlaps it, so the check is
            // refused.
            next["DH1"] = new DateTime(2019, 6, 1);
            table.Rows.Add(next);
            Assert.False(upd.CheckPeriodsInHist(upd.Row));
            Assert.Contains("перекрываются", upd.ErrorMessage);

            // Starting a month after the first period ends leaves a gap, which is also refused.
            next["DH1"] = new DateTime(2020, 2, 1);
            Assert.False(upd.CheckPeriodsInHist(upd.Row));
            Assert.Contains("разрывом", upd.ErrorMessage);

            // Beginning on the day after the first period's end continues the history exactly,
            // which passes.
            next["DH1"] = new DateTime(2020, 1, 1);
            Assert.True(upd.CheckPeriodsInHist(upd.Row));
            ((SPERSONUpdController)upd).FindAndUpdateOrgOtdelRow(next, 3, 0);
            // The call just before re-parents the new row to organisation 3; the same check after
            // Save shows that the link survives the write.
            Assert.Equal(3, next.GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Equal(3, next.GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            // The person's own S_ORG follows the new period's organisation, 3.
            Assert.Equal(3, Scalar("SELECT s_org FROM s_person WHERE link = 1"));
            // There are two history rows, the edited first period and the new one; count(*) is
            // 64-bit, hence 2L.
            Assert.Equal(2L, Scalar("SELECT count(*) FROM person_hist WHERE s_person = 1"));
        }

        [Fact]
        public void PersonAddedFromTheOrganisationBelongsToIt()
        {
            var org = (SORGUpdController)ListManager.Create("DICTIONARY_SORG").UpdController;
            Assert.True(org.Edit(3));
            // Organisation 3 starts with one person, link 3, in its person sub-list SPLC.
            Assert.Equal(new List<int> { 3 }, DataUtils.GetLinks(org.SPLC.Data.DataSet.Tables["S_PERSON"].Select()));
            var person = (SPERSONUpdController)ListManager.Create("DICTIONARY_SPERSON").UpdController;
            // Linking the person editor to the open organisation editor through SOUC fixes the
            // organisation, so the organisation field cannot be edited.
            person.SOUC = org;
            Assert.False(person.EnabledOrgEdit);

            // Add without arguments takes S_ORG from the linked organisation editor.
            Assert.True(person.Add());
            Assert.Equal(3, person.Row["S_ORG"]);
            person.Row["LASTNAME"] = "Кузнецов";
            person.Row["FIRSTNAME"] = "Олег";
            person.Row["NAME"] = "Кузнецов Олег";
            Assert.True(person.Save(), person.ErrorMessage);
            // Saving reports the person back to the organisation editor: its link is recorded in
            // AddedPersons and appended to SPLC's table after link 3.
            Assert.Equal(new List<int> { (int)person.Row["LINK"] }, org.AddedPersons);
            Assert.Equal(new List<int> { 3, (int)person.Row["LINK"] }, DataUtils.GetLinks(org.SPLC.Data.DataSet.Tables["S_PERSON"].Select()));
        }

        [Fact]
        public void PropertiesOfDocumentAndInformationTypesAreChosenAndOrdered()
        {
            var docvid = (DictionaryUpdController)ListManager.Create("DICTIONARY_SDOCVID").UpdController;
            Assert.True(docvid.Edit(1));
            // Afterwards document type 1 holds only properties 2 and 3, as the final query shows.
            docvid.DeleteAddProp(new List<int> { 1, 2 }, new List<int> { 2, 3 });
            var third = docvid.Row.GetChildRows("T_SDOCVID_SPROP").Single(r => (int)r["S_PROP"] == 3);
            // Moving property 3 up among the children of the same parent makes it sort before 2 by
            // ORD.
            DataUtils.ReorderRow(docvid.Row, third, ReorderStatus.Up, "ORD", "S_DOCVID");
            Assert.True(docvid.Save(), docvid.ErrorMessage);
            // string_agg is ordered by ord, so the text "3,2" checks both which properties remain
            // and their order.
            Assert.Equal("3,2", Scalar("SELECT string_agg(s_prop::text, ',' ORDER BY ord) FROM t_sdocvid_sprop WHERE s_docvid = 1"));

            var info = (SINFOUpdController)ListManager.Create("DICTIONARY_SINFO").UpdController;
            Assert.True(info.Edit(1));
            // Property 3 goes out and property 1 comes in, so information type 1 ends with
            // property 1 only.
            info.DeleteAdd(new List<int> { 3 }, new List<int> { 1 });
            Assert.True(info.Save(), info.ErrorMessage);
            Assert.Equal("1", Scalar("SELECT string_agg(s_prop::text, ',') FROM t_sinfo_sprop WHERE s_info = 1"));
        }

        [Fact]
        public void HierarchyRefusesACycleAndMovesARow()
        {
            var list = (DictionaryListController)ListManager.Create("DICTIONARY_SNAR");
            list.GetData();
            var upd = list.UpdController;

            // The pair 2 and 1 would form a cycle, so CanBeChild refuses and leaves HasErrors set,
            // while 3 and 1 may be linked.
            Assert.False(upd.CanBeChild(upd.GetRow(2), upd.GetRow(1)));
            Assert.True(upd.HasErrors);
            Assert.True(upd.CanBeChild(upd.GetRow(3), upd.GetRow(1)));

            Assert.True(upd.Edit(3));
            // MakeChild puts row 3 under row 1; after Save its LINK_SELF is 1 and its ORD is 2,
            // which places it after the existing child 2.
            upd.MakeChild(upd.GetRow(1), upd.Row);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Equal(1, Scalar("SELECT link_self FROM s_nar WHERE link = 3"));
            Assert.Equal(2, Scalar("SELECT ord FROM s_nar WHERE link = 3"));

            list.GetData();
            // The list's ReorderRow writes straight to the database with no Save, so the children
            // of 1 now read 3 and then 2.
            list.ReorderRow(1, 3, ReorderStatus.Up, "ORD");
            Assert.Equal("3,2", Scalar("SELECT string_agg(link::text, ',' ORDER BY ord) FROM s_nar WHERE link_self = 1"));
        }
    }
}
