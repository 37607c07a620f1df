using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The dictionaries as a new user works them: the list's «Выше», the currency rates, the employee
    /// editor's organisation and the values of a list-type document property.
    /// </summary>
    public class DictionaryEditTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public DictionaryEditTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// «Выше» sends the direction its button names: the violation kind "Нарушения учета" (ORD 2)
        /// goes before "Нецелевое использование средств" (ORD 1).
        /// </summary>
        [Fact]
        public void UpMovesTheRowUp()
        {
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SNAR").Body;
            var up = Regex.Match(list, "id=\"btnUp\" value=\"Выше\" onclick=\"dictionaryList.Reorder\\((\\d)\\);\"").Groups[1].Value;
            browser.Ajax("Dictionary_Data", "ReorderRow", "{\"linkSelf\":0,\"link\":3,\"status\":" + up + "}");
            Assert.Equal(1, m_site.Scalar("SELECT ord FROM s_nar WHERE link = 3"));
            Assert.Equal(2, m_site.Scalar("SELECT ord FROM s_nar WHERE link = 1"));
        }

        /// <summary>
        /// The rates of two currencies on a date chosen in the list: the dollar's shown rate is of an
        /// earlier date, the rouble has none; both are new rates of the chosen date, listed for it.
        /// </summary>
        [Fact]
        public void RatesOfTheChosenDateAreEnteredAndListed()
        {
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
            var browser = m_site.LoggedIn();
            browser.Get("/app/KursList.aspx?PageId=K");
            browser.Ajax("KursList", "SetFilter", "{\"pageId\":\"K\",\"dt1\":\"01.07.2026\"}");
            var list = browser.Get("/app/KursList.aspx?PageId=K").Body;
            Assert.Contains("value=\"01.07.2026\"", list);
            var rouble = Regex.Match(list, "data-link=\"(-\\d+)\"[^>]*>(?:(?!</tr>).)*Российский рубль", RegexOptions.Singleline).Groups[1].Value;

            browser.Ajax("KursList", "SaveParams", "{\"kurslink\":\"2\",\"dt1\":\"01.07.2026\",\"val\":\"\",\"summa\":\"91,5\"}");
            browser.Ajax("KursList", "SaveParams", "{\"kurslink\":\"" + rouble + "\",\"dt1\":\"01.07.2026\",\"val\":\"\",\"summa\":\"1\"}");

            Assert.Equal(88.1m, m_site.Scalar("SELECT summa FROM kurs WHERE link = 2"));
            Assert.Equal(91.5m, m_site.Scalar("SELECT summa FROM kurs WHERE s_val = 2 AND dt = '2026-07-01'"));
            Assert.Equal(1m, m_site.Scalar("SELECT summa FROM kurs WHERE s_val = 1 AND dt = '2026-07-01'"));
            list = browser.Get("/app/KursList.aspx?PageId=K").Body;
            Assert.Contains("91,50", list);
            Assert.DoesNotContain("88,10", list);
        }

        /// <summary>
        /// A date chosen in the first of two copies of the rates list (each under its page id) is that
        /// copy's: it went to the copy opened last.
        /// </summary>
        [Fact]
        public void RatesDateGoesToTheCopyThatSetsIt()
        {
            // A user of its own: the date is kept in the user's profile.
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask, org, region) VALUES ('kursov', encode(sha256(convert_to('kursov1', 'UTF8')), 'hex'), 0, 1, 1, 1)");
            var browser = m_site.LoggedIn("kursov", "kursov1");
            browser.Get("/app/KursList.aspx?PageId=kurs1");
            browser.Get("/app/KursList.aspx?PageId=kurs2");
            browser.Ajax("KursList", "SetFilter", "{\"pageId\":\"kurs1\",\"dt1\":\"01.03.2025\"}");
            Assert.Contains("value=\"01.03.2025\"", browser.Get("/app/KursList.aspx?PageId=kurs1").Body);
        }

        /// <summary>
        /// A new employee: the organisation chosen goes to his period of work and to him; his Ф.И.О.
        /// is made of the parts entered.
        /// </summary>
        [Fact]
        public void NewEmployeeKeepsTheOrganisationChosen()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=P");
            browser.ListUtils("P", "New", "link=0&linkSelf=0");
            var editor = browser.Get("/app/EditSPerson.aspx?PageId=P").Body;
            Assert.Contains("dp.dictOrg_AfterClick();", editor);
            var hist = Regex.Match(editor, "uwgHist_main.*?data-link=\"(-?\\d+)\"", RegexOptions.Singleline).Groups[1].Value;
            foreach (var field in new[] { "LASTNAME:Кузнецова", "FIRSTNAME:Ольга", "PATRONYMIC:Викторовна" })
                browser.Ajax("Module_Dictionary_EditSPerson", "ColumnValueChanged",
                    "{\"pageId\":\"P\",\"column\":\"" + field.Split(':')[0] + "\",\"value\":\"" + field.Split(':')[1] + "\"}");
            browser.Ajax("Module_Dictionary_EditSPerson", "UpdateOrgOtdelRow",
                "{\"histlink\":" + hist + ",\"listid\":\"\",\"org\":2,\"otdel\":0,\"pageID\":\"P\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSPerson", "SaveCommit", "{\"args\":[\"P\",\"\",\"\"]}").Body);

            var link = m_site.Scalar("SELECT link FROM s_person WHERE name = 'Кузнецова Ольга Викторовна'");
            Assert.Equal(2, m_site.Scalar("SELECT s_org FROM s_person WHERE link = " + link));
            Assert.Equal(2, m_site.Scalar("SELECT s_org FROM person_hist WHERE s_person = " + link));
        }

        /// <summary>
        /// The values of a list-type property: FormItems shows those the editor gave it, with an empty
        /// row for a new one; its answer is the property's list.
        /// </summary>
        [Fact]
        public void ListPropertyTakesTheValuesOfFormItems()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPROP&PageId=D");
            browser.ListUtils("D", "Edit", "link=1&linkSelf=0");
            Assert.Contains("dialogDocprop.EditItems()", browser.Get("/app/EditSDocprop.aspx?PageId=D").Body);
            browser.Ajax("EditSDocprop", "UpdateItems", "{\"items\":\"Черновик\",\"pageID\":\"D\"}");
            browser.Ajax("EditSDocprop", "PrepareItems", "{\"pageID\":\"D\"}");
            var items = browser.Get("/app/FormItems.aspx?PageId=D").Body;
            Assert.Contains("value=\"Черновик\"", items);
            Assert.Contains("data-addnew=\"true\"", items);

            browser.Ajax("EditSDocprop", "UpdateItems", "{\"items\":\"Черновик#Подписан\",\"pageID\":\"D\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("EditSDocprop", "SaveCommit", "{\"args\":[\"D\",\"0\"]}").Body);
            Assert.Equal("Черновик;Подписан", m_site.Scalar("SELECT list FROM s_prop WHERE link = 1"));
        }
    }
}
