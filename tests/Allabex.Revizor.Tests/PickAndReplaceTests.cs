using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// The pick dialog returns one or several rows to the calling field; replace one entry by another.
    /// </summary>
    public class PickAndReplaceTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        /// <summary>
        /// The calling field as the dictionary control binds it
        /// </summary>
        private class Field : IDictEditor
        {
            public object DataSource { get; set; }
            public string DataSourceFieldLinks { get; set; }
            public string Relation { get; set; }
        }

        [Fact]
        public void PickedRowsGoToTheCallingField()
        {
            var upd = ListManager.Create("DICTIONARY_SORG").UpdController;
            Assert.True(upd.Edit(1));

            // one row into a field of the record
            DictionaryUpdController.ChangeBoundData(new Field { DataSource = upd.Row, DataSourceFieldLinks = "S_REGION", Relation = "S_ORG" }, new List<int> { 2 });
            Assert.Equal(2, upd.Row["S_REGION"]);

            // several rows into a link table: the unchecked one goes, the new ones come
            var types = new Field { DataSource = upd.Row, DataSourceFieldLinks = "S_TYPEORG", Relation = "T_STYPEORG_SORG" };
            DictionaryUpdController.ChangeBoundData(types, new List<int> { 2, 3 });
            Assert.Equal(new List<int> { 2, 3 }, DataUtils.GetLinks(upd.Row.GetChildRows("T_STYPEORG_SORG"), "S_TYPEORG"));
            Assert.True(upd.Save(), upd.ErrorMessage);

            Assert.Equal(2, m_db.Scalar("SELECT s_region FROM s_org WHERE link = 1"));
            Assert.Equal("2,3", m_db.Scalar("SELECT string_agg(s_typeorg::text, ',' ORDER BY s_typeorg) FROM t_stypeorg_sorg WHERE s_org = 1"));
        }

        [Fact]
        public void TypedCodeFindsRowsAndTheirText()
        {
            var list = ListManager.Create("DICTIONARY_SORG");
            bool fully;

            var exact = list.FindCodeRows("002", null, out fully);
            Assert.True(fully);
            Assert.Single(exact);
            Assert.Equal(new[] { "002", "Министерство финансов" }, list.GetCodeNameText(DataUtils.GetLinks(exact), null, false));

            var partial = list.FindCodeRows("00", null, out fully);
            Assert.False(fully);
            Assert.Equal(4, partial.Count);

            Assert.Equal(new List<int> { 4 }, DataUtils.GetLinks(list.FindRowsByContext("больница", null)));
        }

        [Fact]
        public void ReplaceMovesReferencesAndKeepsOrDeletesTheOldEntry()
        {
            // seeded persons 1 and 3 hold the post 1 "Руководитель", person 2 the post 3 "Ревизор" (also in their work history)
            var upd = UpdManager.Get("DICTIONARY_SDOLG");

            Assert.True(upd.ReplaceLink(new List<int> { 3 }, 2, false, false, false), upd.ErrorMessage);
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM s_person WHERE s_dolg = 3"));
            Assert.Equal(1L, m_db.Scalar("SELECT count(*) FROM s_dolg WHERE link = 3"));

            Assert.True(upd.ReplaceLink(new List<int> { 1 }, 2, true, false, true), upd.ErrorMessage);
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM person_hist WHERE s_dolg = 1"));
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM s_dolg WHERE link = 1"));
            Assert.Equal(3L, m_db.Scalar("SELECT count(*) FROM s_person WHERE s_dolg = 2"));
            Assert.Equal(3L, m_db.Scalar("SELECT count(*) FROM person_hist WHERE s_dolg = 2"));
        }

        [Fact]
        public void ReplaceByItselfIsRefused()
        {
            var upd = UpdManager.Get("DICTIONARY_SDOLG");

            Assert.False(upd.ReplaceLink(new List<int> { 2 }, 2, true, false, true));
            Assert.True(upd.HasErrors);
            Assert.Equal(1L, m_db.Scalar("SELECT count(*) FROM s_dolg WHERE link = 2"));
        }
    }
}
