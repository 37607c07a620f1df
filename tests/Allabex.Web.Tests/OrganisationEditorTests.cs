using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The organisation editor (EditSOrg): the periods of its history and their contacts.
    /// </summary>
    public class OrganisationEditorTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public OrganisationEditorTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// «Больница N 2» has no period in its history: the editor shows it one, as an employee has,
        /// and a contact typed goes into it and is stored with the organisation.
        /// </summary>
        [Fact]
        public void ContactOfAnOrganisationWithoutPeriodIsStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=41");
            browser.ListUtils("41", "Edit", "link=4&linkSelf=0");
            var editor = browser.Get("/app/EditSOrg.aspx?PageId=41").Body;
            var hist = Regex.Match(editor, "uwgHist_r_0\"[^>]*data-link=\"(-?\\d+)\"").Groups[1].Value;

            Assert.Contains("PHONE=;", browser.Ajax("Module_Dictionary_EditSorg", "GetHistInfo", "{\"link\":" + hist + ",\"pageID\":\"41\"}").Body);
            browser.Ajax("Module_Dictionary_EditSorg", "UpdateHist", "{\"histlink\":" + hist + ",\"column\":\"PHONE\",\"value\":\"55-66-77\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSorg", "SaveCommit", "{\"args\":[\"41\",\"\",\"\",\"\",\"false\"]}").Body);

            Assert.Equal("55-66-77", m_site.Scalar("SELECT phone FROM org_hist WHERE s_org = 4"));
        }
    }
}
