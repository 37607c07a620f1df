/*
 * Checks how list controllers narrow their rows in several ways. These are explicit filter
 * parameters with conditions, and a filter saved to and read back from a user profile. They also
 * include where-arguments supplied by a calling form, an exclusion list and a parent link. A last
 * test checks a saved parameter variant and its period check. Names reads the NAME column of the
 * first table after GetData, so every assertion compares lists of names in row order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// A list's filter parameters are set, applied and kept in the user's profile; the conditions of the lists.
    /// </summary>
    public class ListFilterTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        private static List<string> Names(ListController list)
        {
            // This only reflects the last GetData call, which is why each change of filter below
            // is followed by a new GetData.
            return list.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["NAME"]).ToList();
        }

        [Fact]
        public void FilterParametersAreAppliedAndKeptInTheProfile()
        {
            // Creates the user whose name SaveProfile and LoadProfile are given below.
            m_db.AddUser("filter", "secret");
            var list = ListManager.Create("DICTIONARY_SORG");
            var form = list.FilterFormParameters;
            // The filter form offers these four parameters in this order, and @S_REGION is picked
            // from a dictionary rather than typed.
            Assert.Equal(new[] { "@CODE", "@NAME", "@INN", "@S_REGION" }, form.Select(p => p.Name).ToArray());
            Assert.Equal("Dictionary", form.GetParameterByName("@S_REGION").ControlType);

            // The applied filter is a separate Parameters set built by hand; each entry names its
            // column in Field and carries a Condition and a Value.
            var filter = new Parameters();
            var name = filter.Add("@NAME");
            name.Field = "NAME";
            name.Condition = Conditions.Contains;
            name.Value = "N";
            var region = filter.Add("@S_REGION");
            region.Field = "S_REGION";
            // A list value for the region selects rows in region 1 or region 3; together with the
            // NAME condition, two organisations pass.
            region.Value = new List<int> { 1, 3 };
            list.FilterParameters = filter;
            list.GetData();
            Assert.Equal(new List<string> { "Школа N 1", "Больница N 2" }, Names(list));

            // Saving the profile and loading it into a second controller must give the same rows,
            // so both the values and the conditions survive the round trip.
            list.SaveProfile("filter");
            var again = ListManager.Create("DICTIONARY_SORG");
            again.LoadProfile("filter");
            again.GetData();
            Assert.Equal(Names(list), Names(again));

            // name is the same object that list.FilterParameters still holds, so changing it takes
            // effect at the next GetData without assigning the filter again.
            name.Condition = Conditions.StartsWith;
            name.Value = "Школа";
            list.GetData();
            Assert.Equal(new List<string> { "Школа N 1" }, Names(list));

            // Assigning null clears the filter, and all four seeded organisations come back.
            list.FilterParameters = null;
            list.GetData();
            Assert.Equal(4, list.Data.DataSet.Tables[0].Rows.Count);
        }

        [Fact]
        public void WhereArgsOfTheCallingFormLimitTheList()
        {
            var orgs = ListManager.Create("DICTIONARY_SORG");
            // The where-args from the organisation type helper restrict the list to
            // TypeOrg.Контролируемое, which gives the two names asserted below.
            orgs.SetPropertyFromWhereArgs(SORGListController.GetTypeOrgWhereArgs(TypeOrg.Контролируемое));
            orgs.GetData();
            Assert.Equal(new List<string> { "Школа N 1", "Больница N 2" }, Names(orgs));

            // NotInLinks removes link 3 from the already restricted list, leaving one of the two
            // rows.
            orgs.NotInLinks = new List<int> { 3 };
            orgs.GetData();
            Assert.Equal(new List<string> { "Больница N 2" }, Names(orgs));

            var persons = ListManager.Create("DICTIONARY_SPERSON");
            // Limits the person list to the persons of organisation 1 at the date passed.
            persons.SetPropertyFromWhereArgs(SPERSONListController.GetOrgPersonWhereArgs(1, new DateTime(2016, 1, 1)));
            persons.GetData();
            Assert.Equal(new List<string> { "Иванов Иван Иванович" }, Names(persons));

            var otdels = (SOTDELListController)ListManager.Create("DICTIONARY_SOTDEL");
            // SOrg chooses whose departments are listed; organisation 3 has none, so the list is
            // empty.
            otdels.SOrg = 3;
            otdels.GetData();
            Assert.Empty(Names(otdels));
        }

        [Fact]
        public void ChildrenOfARowAreListedThroughLinkSelf()
        {
            var regions = ListManager.Create("DICTIONARY_SREGION");
            // GetLinkSelfWhereArgs(1) lists the rows whose parent link is 1, that is, the direct
            // children of region 1.
            regions.SetPropertyFromWhereArgs(ListController.GetLinkSelfWhereArgs(1));
            regions.GetData();
            Assert.Equal(new List<string> { "Центральный район" }, Names(regions));
        }

        [Fact]
        public void ParameterVariantIsSavedAndAWrongPeriodRefused()
        {
            var upd = ListManager.Create("DICTIONARY_SVARPARAM").UpdController;
            Assert.True(upd.Add(0));
            upd.Row["NAME"] = "Первый квартал";
            upd.Row["FORMNAME"] = "FactNarList";
            // The variant row is saved first so that its generated LINK exists to key the values
            // stored below.
            Assert.True(upd.Save(), upd.ErrorMessage);
            var link = (int)upd.Row["LINK"];

            var values = new Parameters();
            var period = values.Add("@Period");
            period.Caption = "Период";
            // A period is a two-element array holding the start and then the end, and
            // CheckParameters compares the two.
            period.Value = new[] { new DateTime(2026, 1, 1), new DateTime(2026, 3, 31) };
            values.Add("@SVbudj").Value = new List<int> { 1, 2 };
            string message, key;
            // CheckParameters is static and runs before SaveValues; it reports the failing
            // parameter's name through key and the text through message.
            Assert.True(SVARPARAMUpdController.CheckParameters(values, out message, out key));
            SVARPARAMUpdController.Instance.SaveValues(values, link);

            var read = SVARPARAMUpdController.Instance.GetValues(link);
            // The values read back keep their types: the date pair and the list of budget links
            // equal what was saved.
            Assert.Equal(new[] { new DateTime(2026, 1, 1), new DateTime(2026, 3, 31) }, read.GetParameterByName("@Period").Value);
            Assert.Equal(new List<int> { 1, 2 }, read.GetParameterByName("@SVbudj").Value);

            // Swapping the dates puts the start after the end, so the check fails, returns @Period
            // in key and quotes the Caption "Период" in the message.
            period.Value = new[] { new DateTime(2026, 3, 31), new DateTime(2026, 1, 1) };
            Assert.False(SVARPARAMUpdController.CheckParameters(values, out message, out key));
            Assert.Equal("@Period", key);
            Assert.Equal("Дата начала периода \"Период\" больше даты окончания", message);
        }
    }
}
