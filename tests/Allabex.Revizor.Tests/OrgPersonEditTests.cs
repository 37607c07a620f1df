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
        public void NewOrganisationIsSavedWithHistoryDepartmentsAndTerritories()
        {
            var upd = (SORGUpdController)ListManager.Create("DICTIONARY_SORG").UpdController;
            Assert.True(upd.Add(0));
            upd.Row["CODE"] = "005";
            upd.Row["NAME"] = "Поликлиника N 5";

            var hist = upd.DSEdit.Tables["ORG_HIST"].NewRow();
            hist["S_ORG"] = upd.Row["LINK"];
            hist["DH1"] = new DateTime(2020, 1, 1);
            hist["NAME"] = "Поликлиника N 5";
            upd.DSEdit.Tables["ORG_HIST"].Rows.Add(hist);

            var otdel = upd.DSEdit.Tables["T_SOTDEL_SORG"].NewRow();
            otdel["S_ORG"] = upd.Row["LINK"];
            otdel["S_OTDEL"] = 2;
            upd.DSEdit.Tables["T_SOTDEL_SORG"].Rows.Add(otdel);
            upd.CheckRegion(otdel, upd.GetRow(1) ?? ListManager.Create("DICTIONARY_SREGION").Find(1), true);
            upd.CheckRNorm(otdel, ListManager.Create("DICTIONARY_SRNORM").Find(1), ListManager.Create("DICTIONARY_SREGION").Find(1), true);
            Assert.Equal(new List<int> { 1 }, upd.GetNormLinksForOtdelRegion(otdel, 1));

            Assert.True(upd.Save(), upd.ErrorMessage);
            var link = (int)upd.Row["LINK"];
            Assert.Equal(1L, m_db.Scalar("SELECT count(*) FROM org_hist WHERE s_org = @l", DataAccess.Param("l", link)));
            Assert.Equal(1, m_db.Scalar("SELECT r.s_rnorm FROM t_sotdel_sregion r JOIN t_sotdel_sorg o ON o.link = r.s_otdelorg WHERE o.s_org = @l AND r.s_region = 1", DataAccess.Param("l", link)));
            Assert.Equal(new List<int> { 1 }, SORGUpdController.Instance.GetAllOrgRegions(link));

            // a second edit sees the nested rows and unchecks the territory
            Assert.True(upd.Edit(link));
            var saved = upd.Row.GetChildRows("T_SOTDEL_SORG").Single();
            upd.CheckRegion(saved, ListManager.Create("DICTIONARY_SREGION").Find(1), false);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Empty(SORGUpdController.Instance.GetAllOrgRegions(link));
        }

        [Fact]
        public void HistoryPeriodsMustFollowEachOther()
        {
            var upd = ListManager.Create("DICTIONARY_SPERSON").UpdController;
            Assert.True(upd.Edit(1));
            var table = upd.DSEdit.Tables["PERSON_HIST"];
            Assert.Equal(1, table.Rows[0].GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            table.Rows[0]["DH2"] = new DateTime(2019, 12, 31);
            Assert.True(upd.CheckPeriodsInHist(upd.Row), upd.ErrorMessage);

            var next = table.NewRow();
            next["S_PERSON"] = 1;
            next["S_ORG"] = 3;
            next["DH1"] = new DateTime(2019, 6, 1);
            table.Rows.Add(next);
            Assert.False(upd.CheckPeriodsInHist(upd.Row));
            Assert.Contains("перекрываются", upd.ErrorMessage);

            next["DH1"] = new DateTime(2020, 2, 1);
            Assert.False(upd.CheckPeriodsInHist(upd.Row));
            Assert.Contains("разрывом", upd.ErrorMessage);

            next["DH1"] = new DateTime(2020, 1, 1);
            Assert.True(upd.CheckPeriodsInHist(upd.Row));
            ((SPERSONUpdController)upd).FindAndUpdateOrgOtdelRow(next, 3, 0);
            Assert.Equal(3, next.GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Equal(3, next.GetParentRow("TEMP_T_SOTDEL_SORG")["S_ORG"]);
            Assert.Equal(3, Scalar("SELECT s_org FROM s_person WHERE link = 1"));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM person_hist WHERE s_person = 1"));
        }

        [Fact]
        public void PersonAddedFromTheOrganisationBelongsToIt()
        {
            var org = (SORGUpdController)ListManager.Create("DICTIONARY_SORG").UpdController;
            Assert.True(org.Edit(3));
            Assert.Equal(new List<int> { 3 }, DataUtils.GetLinks(org.SPLC.Data.DataSet.Tables["S_PERSON"].Select()));
            var person = (SPERSONUpdController)ListManager.Create("DICTIONARY_SPERSON").UpdController;
            person.SOUC = org;
            Assert.False(person.EnabledOrgEdit);

            Assert.True(person.Add());
            Assert.Equal(3, person.Row["S_ORG"]);
            person.Row["LASTNAME"] = "Кузнецов";
            person.Row["FIRSTNAME"] = "Олег";
            person.Row["NAME"] = "Кузнецов Олег";
            Assert.True(person.Save(), person.ErrorMessage);
            Assert.Equal(new List<int> { (int)person.Row["LINK"] }, org.AddedPersons);
            Assert.Equal(new List<int> { 3, (int)person.Row["LINK"] }, DataUtils.GetLinks(org.SPLC.Data.DataSet.Tables["S_PERSON"].Select()));
        }

        [Fact]
        public void PropertiesOfDocumentAndInformationTypesAreChosenAndOrdered()
        {
            var docvid = (DictionaryUpdController)ListManager.Create("DICTIONARY_SDOCVID").UpdController;
            Assert.True(docvid.Edit(1));
            docvid.DeleteAddProp(new List<int> { 1, 2 }, new List<int> { 2, 3 });
            var third = docvid.Row.GetChildRows("T_SDOCVID_SPROP").Single(r => (int)r["S_PROP"] == 3);
            DataUtils.ReorderRow(docvid.Row, third, ReorderStatus.Up, "ORD", "S_DOCVID");
            Assert.True(docvid.Save(), docvid.ErrorMessage);
            Assert.Equal("3,2", Scalar("SELECT string_agg(s_prop::text, ',' ORDER BY ord) FROM t_sdocvid_sprop WHERE s_docvid = 1"));

            var info = (SINFOUpdController)ListManager.Create("DICTIONARY_SINFO").UpdController;
            Assert.True(info.Edit(1));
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

            Assert.False(upd.CanBeChild(upd.GetRow(2), upd.GetRow(1)));
            Assert.True(upd.HasErrors);
            Assert.True(upd.CanBeChild(upd.GetRow(3), upd.GetRow(1)));

            Assert.True(upd.Edit(3));
            upd.MakeChild(upd.GetRow(1), upd.Row);
            Assert.True(upd.Save(), upd.ErrorMessage);
            Assert.Equal(1, Scalar("SELECT link_self FROM s_nar WHERE link = 3"));
            Assert.Equal(2, Scalar("SELECT ord FROM s_nar WHERE link = 3"));

            list.GetData();
            list.ReorderRow(1, 3, ReorderStatus.Up, "ORD");
            Assert.Equal("3,2", Scalar("SELECT string_agg(link::text, ',' ORDER BY ord) FROM s_nar WHERE link_self = 1"));
        }

        [Fact]
        public void TaskTemplateIsSavedWithItsDocumentsTheirSequenceAndPreviousTasks()
        {
            var upd = (STASKUpdController)ListManager.Create("DICTIONARY_STASK").UpdController;
            Assert.True(upd.Add(0));
            upd.Row["NAME"] = "Внеплановая проверка";
            upd.SetPrev(new List<int> { STASKUpdController.STaskPrepare });
            var docs = upd.DSEdit.Tables["TASKDOC"];
            var first = docs.NewRow();
            first["S_TASK"] = upd.Row["LINK"];
            first["S_DOCVID"] = 2;
            STASKUpdController.AfterAddTaskDocSequence(first);
            docs.Rows.Add(first);
            var second = docs.NewRow();
            second["S_TASK"] = upd.Row["LINK"];
            second["S_DOCVID"] = 1;
            STASKUpdController.AfterAddTaskDocSequence(second);
            docs.Rows.Add(second);
            var sequence = upd.DSEdit.Tables["TASKDOCSEQUENCE"].NewRow();
            sequence["S_TASK"] = upd.Row["LINK"];
            sequence["TASKDOCP"] = first["LINK"];
            sequence["TASKDOCC"] = second["LINK"];
            STASKUpdController.FillTaskDocSequenceRow(sequence);
            upd.DSEdit.Tables["TASKDOCSEQUENCE"].Rows.Add(sequence);
            Assert.Equal(new List<int> { 2 }, STASKUpdController.GetNexPrevDocs(second, "S_DOCVID")[0]);
            Assert.Equal(new List<int> { 2 }, STASKUpdController.GetAllowDocVidForPrevAndNextWhereArgs(second)["InLinks"]);

            Assert.True(upd.Save(), upd.ErrorMessage);
            var link = (int)upd.Row["LINK"];
            Assert.True(upd.Edit(link));
            Assert.Equal(new List<int> { STASKUpdController.STaskPrepare }, upd.GetPrev());
            var saved = upd.Row.GetChildRows("TASKDOC").Single(r => (int)r["S_DOCVID"] == 1);
            Assert.Equal(new List<int> { 2 }, STASKUpdController.GetNexPrevDocs(saved, "S_DOCVID")[0]);
        }
    }
}
