using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The organisation editor (EditSOrg) after the pick dialog of its «Сотрудники» has opened the employee
    /// editor (EditSPerson, under the pick dialog's page id).
    /// </summary>
    public class NestedEditorPageIdTests : IClassFixture<SiteWithLicence>
    {
        const string Page = "Module_Dictionary_EditSorg";

        readonly Site m_site;

        public NestedEditorPageIdTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// After Отмена in the employee editor, a date typed in «История» of the organisation editor (UpdateDate,
        /// no page id) goes to the organisation's period, stored by ОК.
        /// </summary>
        [Fact]
        public void OrganisationDateTypedAfterNestedEditorIsStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=a1");
            browser.ListUtils("a1", "Edit", "link=3&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=a1");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "dictPerson_BeforeCallDictionary", "{\"listID\":\"uwtSOrg_dictPerson\",\"pageID\":\"a1\"}").Body);
            const string pick = "uwtSOrg_dictPersona1";
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + pick + "&PageId=" + pick + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(pick, "New", "link=0&linkSelf=0");
            browser.Get("/app/EditSPerson.aspx?PageId=" + pick);
            browser.Ajax("Module_Dictionary_EditSPerson", "CancelCommit", "{\"args\":[\"" + pick + "\",\"\",\"\"]}");

            Assert.Equal("{\"value\":null}", browser.Ajax(Page, "UpdateDate", "{\"link\":1,\"column\":\"DH1\",\"value\":\"2011-02-01T00:00:00.000Z\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"a1\",\"\",\"\",\"\",\"false\"]}").Body);
            Assert.Equal("01.02.2011", m_site.Scalar("SELECT to_char(dh1, 'DD.MM.YYYY') FROM org_hist WHERE link = 1"));
        }
    }
}
