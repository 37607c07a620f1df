using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The organisation editor (EditSOrg) of a new organisation after Применить.
    /// </summary>
    public class OrganisationEditorApplyTests : IClassFixture<SiteWithLicence>
    {
        const string Page = "Module_Dictionary_EditSorg";

        readonly Site m_site;

        public OrganisationEditorApplyTests(SiteWithLicence site)
        {
            m_site = site;
        }

        static string HistLink(Browser browser)
        {
            return Regex.Match(browser.Get("/app/EditSOrg.aspx?PageId=o1").Body, "uwgHist_r_0\"[^>]*data-link=\"(-?\\d+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Применить (and the «…» of «Сотрудники», which applies too) stores the new period under a key of the
        /// database: the script shows «История» again (as the page renders it now), whose key then takes a date
        /// and a phone typed, stored by ОК.
        /// </summary>
        [Fact]
        public void DateAndPhoneTypedAfterApplyAreStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=o1");
            browser.ListUtils("o1", "New", "link=0&linkSelf=0");
            Assert.Equal("-1", HistLink(browser));
            browser.Ajax(Page, "ColumnValueChanged", "{\"pageId\":\"o1\",\"column\":\"NAME\",\"value\":\"ООО Василёк\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "ApplyCommit", "{\"args\":[\"o1\",\"\",\"\",\"\",\"false\"]}").Body);

            var script = browser.Get("/app/scripts/Dictionary.js").Body;
            Assert.Matches("this\\.Message\\('Изменения записаны'\\); this\\.ShowStoredRows\\(\\);[\\s\\S]*DictionaryDialog\\.prototype\\.ShowStoredRows = function \\(\\) \\{[^}]*uwgHist[^}]*this\\.ReloadGrid\\(", script);
            Assert.Contains("if (!r.error && !r.value && this.ShowStoredRows()) r = this.ajax.dictPerson_BeforeCallDictionary(id, this.pageId);", script);
            var hist = HistLink(browser);
            browser.Ajax(Page, "UpdateDate", "{\"link\":" + hist + ",\"column\":\"DH1\",\"value\":\"2021-03-01T00:00:00.000Z\"}");
            browser.Ajax(Page, "UpdateHist", "{\"histlink\":" + hist + ",\"column\":\"PHONE\",\"value\":\"11-22-33\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"o1\",\"\",\"\",\"\",\"false\"]}").Body);
            Assert.Equal("01.03.2021 11-22-33", m_site.Scalar("SELECT to_char(h.dh1, 'DD.MM.YYYY') || ' ' || h.phone FROM org_hist h JOIN s_org o ON o.link = h.s_org WHERE o.name = 'ООО Василёк' AND h.link = " + hist));
        }
    }
}
