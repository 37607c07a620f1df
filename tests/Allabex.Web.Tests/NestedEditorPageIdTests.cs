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

        const string Person = "uwtSOrg_dictPersona1";

        readonly Site m_site;

        public NestedEditorPageIdTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// Organisation 3's editor under «a1», and a new employee's editor opened from its «Сотрудники».
        /// </summary>
        Browser OpenPersonEditor()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=a1");
            browser.ListUtils("a1", "Edit", "link=3&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=a1");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "dictPerson_BeforeCallDictionary", "{\"listID\":\"uwtSOrg_dictPerson\",\"pageID\":\"a1\"}").Body);
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + Person + "&PageId=" + Person + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(Person, "New", "link=0&linkSelf=0");
            browser.Get("/app/EditSPerson.aspx?PageId=" + Person);
            return browser;
        }

        /// <summary>
        /// After the nested editors' Отмена, a date typed in «История» of the organisation editor (UpdateDate,
        /// no page id) goes to the organisation's period, stored by ОК.
        /// </summary>
        void AssertDateStored(Browser browser, string date, string stored)
        {
            browser.Ajax("Module_Dictionary_EditSPerson", "CancelCommit", "{\"args\":[\"" + Person + "\",\"\",\"\"]}");
            Assert.Equal("{\"value\":null}", browser.Ajax(Page, "UpdateDate", "{\"link\":1,\"column\":\"DH1\",\"value\":\"" + date + "T00:00:00.000Z\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"a1\",\"\",\"\",\"\",\"false\"]}").Body);
            Assert.Equal(stored, m_site.Scalar("SELECT to_char(dh1, 'DD.MM.YYYY') FROM org_hist WHERE link = 1"));
        }

        [Fact]
        public void OrganisationDateTypedAfterNestedEditorIsStored()
        {
            AssertDateStored(OpenPersonEditor(), "2011-02-01", "01.02.2011");
        }

        /// <summary>
        /// An organisation editor of the same type, opened under the employee's «Организация» pick id and cancelled,
        /// gives the outer organisation editor its page id back.
        /// </summary>
        [Fact]
        public void OuterOrganisationDateTypedAfterNestedOrganisationEditorIsStored()
        {
            var browser = OpenPersonEditor();
            const string org = "uwtSPerson_dictOrg" + Person;
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + org + "&PageId=" + org + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(org, "Edit", "link=4&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=" + org);
            browser.Ajax(Page, "CancelCommit", "{\"args\":[\"" + org + "\",\"\",\"\",\"\",\"false\"]}");
            AssertDateStored(browser, "2012-03-01", "01.03.2012");
        }
    }
}
