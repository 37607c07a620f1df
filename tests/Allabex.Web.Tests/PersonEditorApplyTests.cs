using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The employee editor (EditSPerson) of a new employee: after Применить, its period's phone, and added in the organisation editor's pick dialog.
    /// </summary>
    public class PersonEditorApplyTests : IClassFixture<SiteWithLicence>
    {
        const string Page = "Module_Dictionary_EditSPerson";

        readonly Site m_site;

        public PersonEditorApplyTests(SiteWithLicence site)
        {
            m_site = site;
        }

        static string HistLink(Browser browser, string pageId)
        {
            return Regex.Match(browser.Get("/app/EditSPerson.aspx?PageId=" + pageId).Body, "uwgHist_r_0\"[^>]*data-link=\"(-?\\d+)\"").Groups[1].Value;
        }

        static void Name(Browser browser, string pageId, string lastName)
        {
            foreach (var field in new[] { "LASTNAME:" + lastName, "FIRSTNAME:Олег" })
                browser.Ajax(Page, "ColumnValueChanged", "{\"pageId\":\"" + pageId + "\",\"column\":\"" + field.Split(':')[0] + "\",\"value\":\"" + field.Split(':')[1] + "\"}");
        }

        /// <summary>
        /// Применить stores the new period under a key of the database: the script shows «История» again
        /// (as the page renders it now), whose key then takes a date typed, stored by ОК.
        /// </summary>
        [Fact]
        public void DateTypedAfterApplyIsStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=a1");
            browser.ListUtils("a1", "New", "link=0&linkSelf=0");
            Assert.Equal("-1", HistLink(browser, "a1"));
            Name(browser, "a1", "Кузнецов");
            browser.Ajax(Page, "UpdateOrgOtdelRow", "{\"histlink\":-1,\"listid\":\"\",\"org\":3,\"otdel\":0,\"pageID\":\"a1\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "ApplyCommit", "{\"args\":[\"a1\",\"\",\"\"]}").Body);

            Assert.Matches("this\\.Message\\('Изменения записаны'\\); this\\.ShowStoredRows\\(\\);[\\s\\S]*DictionaryDialog\\.prototype\\.ShowStoredRows = function \\(\\) \\{[^}]*uwgHist[^}]*this\\.ReloadGrid\\(",
                browser.Get("/app/scripts/Dictionary.js").Body);
            var hist = HistLink(browser, "a1");
            browser.Ajax(Page, "UpdateDate", "{\"link\":" + hist + ",\"column\":\"DH1\",\"val\":\"01.02.2020\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"a1\",\"\",\"\"]}").Body);
            Assert.Equal("01.02.2020", m_site.Scalar("SELECT to_char(h.dh1, 'DD.MM.YYYY') FROM person_hist h JOIN s_person p ON p.link = h.s_person WHERE p.lastname = 'Кузнецов' AND h.link = " + hist));
        }

        /// <summary>
        /// «Телефон» is the phone of the period the fields edit: the script writes it to that period (UpdateHist)
        /// and shows a period's phone on a click in «История» (ShowHist); stored by ОК, the editor opened again shows it.
        /// </summary>
        [Fact]
        public void PhoneIsStoredOnThePeriodAndShownAgain()
        {
            var browser = m_site.LoggedIn();
            var script = browser.Get("/app/scripts/Dictionary.js").Body;
            Assert.Contains("DialogSPerson.prototype.HistColumns = { PHONE: 1 };", script);
            Assert.Contains("DialogSPerson.prototype.Fields = DictionaryDialog.prototype.HistFields;", script);
            Assert.Contains("this.ajax.UpdateHist(hist, ", Regex.Match(script, "DialogSPerson\\.prototype\\.WriteHist = function.*").Value);
            Assert.Matches("this\\.Fields\\(\\);[\\s\\S]*\\.value = info\\.phone;", Regex.Match(script, "DialogSPerson\\.prototype\\.ShowHist = function[\\s\\S]*?\\n\\};").Value);

            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=a3");
            browser.ListUtils("a3", "New", "link=0&linkSelf=0");
            Assert.Equal("-1", HistLink(browser, "a3"));
            Name(browser, "a3", "Телефонов");
            browser.Ajax(Page, "UpdateOrgOtdelRow", "{\"histlink\":-1,\"listid\":\"\",\"org\":3,\"otdel\":0,\"pageID\":\"a3\"}");
            browser.Ajax(Page, "UpdateHist", "{\"link\":-1,\"column\":\"PHONE\",\"value\":\"900-47-01\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"a3\",\"\",\"\"]}").Body);
            Assert.Equal("900-47-01 900-47-01", m_site.Scalar("SELECT h.phone || ' ' || p.phone FROM person_hist h JOIN s_person p ON p.link = h.s_person WHERE p.lastname = 'Телефонов'"));

            browser.ListUtils("a3", "Edit", "link=" + m_site.Scalar("SELECT link FROM s_person WHERE lastname = 'Телефонов'") + "&linkSelf=0");
            Assert.Matches("name=\"uwtSPerson\\$PHONE\" value=\"900-47-01\"", browser.Get("/app/EditSPerson.aspx?PageId=a3").Body);
        }

        /// <summary>
        /// An employee added in the pick dialog of the organisation editor's «Сотрудники» works in that
        /// organisation from its first period: ОК (in reach: the editor's frame no taller than the dialog) stores it there.
        /// </summary>
        [Fact]
        public void PersonAddedFromOrganisationGetsIt()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=a2");
            browser.ListUtils("a2", "Edit", "link=4&linkSelf=0");
            browser.Get("/app/EditSOrg.aspx?PageId=a2");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSorg", "dictPerson_BeforeCallDictionary", "{\"listID\":\"uwtSOrg_dictPerson\",\"pageID\":\"a2\"}").Body);
            const string pick = "uwtSOrg_dictPersona2";
            browser.Get("/app/Dictionary_Data.aspx?Ctl=" + pick + "&PageId=" + pick + "&Modal=1&Action=SingleSelect");
            browser.ListUtils(pick, "New", "link=0&linkSelf=0");
            browser.Get("/app/EditSPerson.aspx?PageId=" + pick);
            Assert.Contains("max-height:calc(100% - 40px);", browser.Get("/app/scripts/Data.js").Body);   // its ОК within the pick dialog
            Name(browser, pick, "Волков");

            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"" + pick + "\",\"\",\"\"]}").Body);
            Assert.Equal("4 4", m_site.Scalar("SELECT p.s_org || ' ' || h.s_org FROM s_person p JOIN person_hist h ON h.s_person = p.link WHERE p.lastname = 'Волков'"));
        }
    }
}
