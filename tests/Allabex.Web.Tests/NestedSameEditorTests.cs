using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The organisation editor (EditSOrg) after an organisation editor of the same type has been opened and
    /// closed inside the employee editor (EditSPerson) that the pick dialog of its «Сотрудники» opened.
    /// </summary>
    public class NestedSameEditorTests : IClassFixture<SiteWithLicence>
    {
        const string Page = "Module_Dictionary_EditSorg";

        readonly Site m_site;

        public NestedSameEditorTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// After Отмена in the nested organisation editor and in the employee editor, a date typed in «История»
        /// of the outer organisation editor (UpdateDate, no page id) goes to its own period, stored by ОК.
        /// </summary>
        [Fact]
        public void OuterOrganisationDateTypedAfterNestedOrganisationEditorIsStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=a1");
            browser.ListUtils("a1", "Edit", "link=3&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=a1");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "dictPerson_BeforeCallDictionary", "{\"listID\":\"uwtSOrg_dictPerson\",\"pageID\":\"a1\"}").Body);
            const string person = "uwtSOrg_dictPersona1";
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + person + "&PageId=" + person + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(person, "New", "link=0&linkSelf=0");
            browser.Get("/app/EditSPerson.aspx?PageId=" + person);
            const string org = "uwtSPerson_dictOrg" + person;
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + org + "&PageId=" + org + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(org, "Edit", "link=4&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=" + org);
            browser.Ajax(Page, "CancelCommit", "{\"args\":[\"" + org + "\",\"\",\"\",\"\",\"false\"]}");
            browser.Ajax("Module_Dictionary_EditSPerson", "CancelCommit", "{\"args\":[\"" + person + "\",\"\",\"\"]}");

            Assert.Equal("{\"value\":null}", browser.Ajax(Page, "UpdateDate", "{\"link\":1,\"column\":\"DH1\",\"value\":\"2011-02-01T00:00:00.000Z\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"a1\",\"\",\"\",\"\",\"false\"]}").Body);
            Assert.Equal("01.02.2011", m_site.Scalar("SELECT to_char(dh1, 'DD.MM.YYYY') FROM org_hist WHERE link = 1"));
        }
    }
}
