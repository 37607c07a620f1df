/*
 * Checks the lookups behind a pick dialog on the organisation dictionary, where a typed code is
 * matched exactly or by prefix and text is matched by context. It also checks that UpdManager's
 * replace refuses to merge an entry into itself, leaving that entry in the database.
 */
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
    /// A typed code finds the rows of the pick dialog's dictionary; an entry is not replaced by itself.
    /// </summary>
    public class PickAndReplaceTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        [Fact]
        public void TypedCodeFindsRowsAndTheirText()
        {
            var list = ListManager.Create("DICTIONARY_SORG");
            bool fully;

            // fully is true only when the typed code matches a row exactly, and 002 gives one full
            // match.
            var exact = list.FindCodeRows("002", null, out fully);
            Assert.True(fully);
            Assert.Single(exact);
            Assert.Equal(new[] { "002", "Министерство финансов" }, list.GetCodeNameText(DataUtils.GetLinks(exact), null, false));

            // The prefix 00 matches all four organisations but none exactly, so fully is false.
            var partial = list.FindCodeRows("00", null, out fully);
            Assert.False(fully);
            Assert.Equal(4, partial.Count);

            // The lowercase text still finds link 4, so the context search ignores letter case.
            Assert.Equal(new List<int> { 4 }, DataUtils.GetLinks(list.FindRowsByContext("больница", null)));
        }

        [Fact]
        public void ReplaceByItselfIsRefused()
        {
            var upd = UpdManager.Get("DICTIONARY_SDOLG");

            // Replacing link 2 by itself is refused, sets HasErrors and leaves the row in place.
            Assert.False(upd.ReplaceLink(new List<int> { 2 }, 2, true, false, true));
            Assert.True(upd.HasErrors);
            Assert.Equal(1L, m_db.Scalar("SELECT count(*) FROM s_dolg WHERE link = 2"));
        }
    }
}
