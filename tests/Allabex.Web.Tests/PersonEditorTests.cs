using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The employee editor (EditSPerson): its check before saving, and the date cells of its «История».
    /// </summary>
    public class PersonEditorTests : IClassFixture<SiteWithLicence>
    {
        const string Page = "Module_Dictionary_EditSPerson";

        readonly Site m_site;

        public PersonEditorTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// A period that ends before it starts: ОК (SaveCommit) asks the page's question (CheckSave, «&»)
        /// and stores nothing; once the user agrees (AgreeToSave, which Dictionary.js calls) it is stored.
        /// </summary>
        [Fact]
        public void PeriodQuestionIsAskedAndSavedOnlyWhenAgreed()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=35");
            browser.ListUtils("35", "Edit", "link=3&linkSelf=0");
            browser.Get("/app/EditSPerson.aspx?PageId=35");
            var hist = m_site.Scalar("SELECT link FROM person_hist WHERE s_person = 3");
            browser.Ajax(Page, "UpdateDate", "{\"link\":" + hist + ",\"column\":\"DH2\",\"val\":\"01.01.2010\"}");

            var question = browser.Ajax(Page, "SaveCommit", "{\"args\":[\"35\",\"\",\"\"]}").Body;
            Assert.Matches("^\\{\"value\":\"(&|\\\\u0026)Начало периода 01.09.2012 позже его окончания 01.01.2010\\\\nПродолжить сохранение\\?\"\\}$", question);
            Assert.Equal(0L, m_site.Scalar("SELECT count(dh2) FROM person_hist WHERE link = " + hist));

            Assert.Contains(".AgreeToSave(this.pageId)", browser.Get("/app/scripts/Dictionary.js").Body);
            browser.Ajax(Page, "AgreeToSave", "{\"pageId\":\"35\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Page, "SaveCommit", "{\"args\":[\"35\",\"\",\"\"]}").Body);
            Assert.Equal("01.01.2010", m_site.Scalar("SELECT to_char(dh2, 'DD.MM.YYYY') FROM person_hist WHERE link = " + hist));
        }

        /// <summary>
        /// A date cell of «История» takes the key handler the page names for its grid's date box
        /// (GridUtils.gridDT_KeyDown): Enter ends the edit instead of submitting the form.
        /// </summary>
        [Fact]
        public void HistoryDateCellEndsEditOnEnter()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=36");
            browser.ListUtils("36", "Edit", "link=1&linkSelf=0");
            var page = browser.Get("/app/EditSPerson.aspx?PageId=36").Body;
            Assert.Matches("name=\"uwtSPerson\\$uwgHist\\$r0\\$DH1\"[^>]*onkeydown=\"GridUtils.gridDT_KeyDown\\(this,event\\)\"", page);
        }
    }
}
