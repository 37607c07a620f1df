/*
 * Checks that each dictionary editor saves the columns its page shows. A test opens a dictionary
 * list under a PageId and asks ListUtils which editor and dialog height that list gives for New or
 * Edit on a link. It then loads the editor under the same PageId, sends the editor's Ajax calls
 * for changed values and its save, and reads the stored row back with SQL. The employee and KLADR
 * tests also check that the page or Dictionary.js carries the client calls the server methods
 * answer. A helper counts read-only markers to tell an added KLADR entry from a seed one.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The address, employee and KLADR editors save the columns their pages bind.
    /// </summary>
    public partial class DictionaryPagesTests
    {
        /// <summary>
        /// The address editor keeps its additional text (ADDTEXT) with the row.
        /// </summary>
        [Fact]
        public void AddressEditorSavesAdditionalText()
        {
            var browser = m_site.LoggedIn();
            // Every later call of this test uses the same PageId as this list.
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SADR&PageId=21");
            // ListUtils answers with the editor page and its dialog height for Edit of link 1.
            Assert.Equal("{\"page\":\"EditSAdr.aspx\",\"height\":\"313\"}", browser.ListUtils("21", "Edit", "link=1&linkSelf=0").Body);
            Assert.Contains("id=\"ADDTEXT\"", browser.Get("/app/EditSAdr.aspx?PageId=21").Body);
            // The changed value is held until Save; the query reads it only after Save.
            browser.Ajax("Module_Dictionary_EditSAdr", "ColumnValueChanged", "{\"pageId\":\"21\",\"column\":\"ADDTEXT\",\"value\":\"вход со двора\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSAdr", "Save", "{\"pageId\":\"21\"}").Body);
            // The address row with link 1 now holds the additional text.
            Assert.Equal("вход со двора", m_site.Scalar("SELECT addtext FROM s_adr WHERE link = 1"));
        }

        /// <summary>
        /// The employee editor writes the phone of a work period into its history row.
        /// </summary>
        [Fact]
        public void EmployeeEditorSavesPhoneOfHistoryRow()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=22");
            Assert.Equal("{\"page\":\"EditSPerson.aspx\",\"height\":\"492\"}", browser.ListUtils("22", "Edit", "link=2&linkSelf=0").Body);
            Assert.Contains("id=\"uwtSPerson", browser.Get("/app/EditSPerson.aspx?PageId=22").Body);
            // The link of person 2's history row, whose phone the editor sets.
            var hist = m_site.Scalar("SELECT link FROM person_hist WHERE s_person = 2");
            // GetHistInfo loads the history row before UpdateHist changes one of its columns.
            browser.Ajax("Module_Dictionary_EditSPerson", "GetHistInfo", "{\"link\":" + hist + ",\"pageID\":\"22\"}");
            browser.Ajax("Module_Dictionary_EditSPerson", "UpdateHist", "{\"link\":" + hist + ",\"column\":\"PHONE\",\"value\":\"123-45-67\"}");
            // SaveCommit takes its arguments as a list: the PageId and two empty strings.
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSPerson", "SaveCommit", "{\"args\":[\"22\",\"\",\"\"]}").Body);
            Assert.Equal("123-45-67", m_site.Scalar("SELECT phone FROM person_hist WHERE link = " + hist));
        }

        /// <summary>
        /// The employee editor's «Отсутствия»: «Добавить» of its toolbar adds an absence (OutNew_OnClick)
        /// whose cells typed go to it (UpdateOut); a period's start typed in «История» goes to the period
        /// (UpdateDate); both are stored.
        /// </summary>
        [Fact]
        public void EmployeeEditorStoresAbsenceAndPeriodStart()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPERSON&PageId=25");
            browser.ListUtils("25", "Edit", "link=3&linkSelf=0");
            // The absence toolbar's New button calls dp.toolbarOut_OnClick; the quotes appear
            // HTML-encoded in the page.
            Assert.Contains("dp.toolbarOut_OnClick(&#39;uwtSPerson_toolbarOut&#39;,&#39;New&#39;,event)", browser.Get("/app/EditSPerson.aspx?PageId=25").Body);
            var script = browser.Get("/app/scripts/Dictionary.js").Body;
            // The script must hold each call this test then makes directly.
            foreach (var call in new[] { "ajax.OutNew_OnClick()", "ajax.UpdateOut(", "ajax.UpdateDate(" })
                Assert.Contains(call, script);

            // OutNew_OnClick answers with the new absence's link, taken as the first number,
            // possibly negative, in the body.
            var link = Regex.Match(browser.Ajax("Module_Dictionary_EditSPerson", "OutNew_OnClick", "{}").Body, "-?\\d+").Value;
            // Dates are sent as day.month.year text.
            browser.Ajax("Module_Dictionary_EditSPerson", "UpdateOut", "{\"link\":" + link + ",\"column\":\"DT1\",\"val\":\"01.03.2026\"}");
            browser.Ajax("Module_Dictionary_EditSPerson", "UpdateOut", "{\"link\":" + link + ",\"column\":\"REASON\",\"val\":\"Отпуск\"}");
            var hist = m_site.Scalar("SELECT link FROM person_hist WHERE s_person = 3");
            // The period start DH1, typed in History, goes through UpdateDate, not UpdateHist.
            browser.Ajax("Module_Dictionary_EditSPerson", "UpdateDate", "{\"link\":" + hist + ",\"column\":\"DH1\",\"val\":\"01.03.2013\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSPerson", "SaveCommit", "{\"args\":[\"25\",\"\",\"\"]}").Body);
            // Date and reason are read back joined by a space, so one query checks both.
            Assert.Equal("01.03.2026 Отпуск", m_site.Scalar("SELECT to_char(dt1, 'DD.MM.YYYY') || ' ' || reason FROM person_out WHERE s_person = 3"));
            Assert.Equal("01.03.2013", m_site.Scalar("SELECT to_char(dh1, 'DD.MM.YYYY') FROM person_hist WHERE link = " + hist));
        }

        /// <summary>
        /// A KLADR entry added by the user stays editable and keeps its «Сокращение», which the page
        /// hands to socrAfterChange (Dictionary.js); a classifier entry is read-only.
        /// </summary>
        [Fact]
        public void KladrEntryAddedByUserIsEditable()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SKLADR&PageId=23");
            // New with link 0 opens the KLADR editor for a new entry.
            Assert.Equal("{\"page\":\"EditSKladr.aspx\",\"height\":\"300\"}", browser.ListUtils("23", "New", "link=0&linkSelf=0").Body);
            var added = browser.Get("/app/EditSKladr.aspx?PageId=23").Body;
            Assert.Contains("id=\"NAME\"", added);
            browser.Ajax("EditSKladr", "ColumnValueChanged", "{\"pageId\":\"23\",\"column\":\"NAME\",\"value\":\"Новая\"}");
            browser.Ajax("EditSKladr", "ColumnValueChanged", "{\"pageId\":\"23\",\"column\":\"CODE\",\"value\":\"7700000000000 0002\"}");
            Assert.Contains("function socrAfterChange(", browser.Get("/app/scripts/Dictionary.js").Body);
            // The «Сокращение» goes through the same call as the other columns, as column SOCR.
            browser.Ajax("EditSKladr", "ColumnValueChanged", "{\"pageId\":\"23\",\"column\":\"SOCR\",\"value\":\"пгт\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("EditSKladr", "Save", "{\"pageId\":\"23\"}").Body);
            // user_added turned into text reads true for the entry added here.
            Assert.Equal("true пгт", m_site.Scalar("SELECT user_added || ' ' || socr FROM s_kladr WHERE name = 'Новая'"));

            // Edit of link 1 opens an entry of the seed to compare against.
            browser.ListUtils("23", "Edit", "link=1&linkSelf=0");
            var classifier = browser.Get("/app/EditSKladr.aspx?PageId=23").Body;
            // Only the two counts of read-only markers are compared.
            Assert.NotEqual(ReadOnlyCount(added), ReadOnlyCount(classifier));
        }

        /// <summary>
        /// The value list of a document property goes from its editor to the item dialog (FormItems).
        /// </summary>
        [Fact]
        public void PropertyValueListIsShownInItemDialog()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SPROP&PageId=24");
            Assert.Equal("{\"page\":\"EditSDocprop.aspx\",\"height\":\"135\"}", browser.ListUtils("24", "New", "link=0&linkSelf=0").Body);
            browser.Get("/app/EditSDocprop.aspx?PageId=24");
            // The value list goes as one string; PrepareItems then readies it for FormItems under
            // the same PageID.
            browser.Ajax("EditSDocprop", "UpdateItems", "{\"items\":\"красный##зеленый#\",\"pageID\":\"24\"}");
            browser.Ajax("EditSDocprop", "PrepareItems", "{\"pageID\":\"24\"}");
            var items = browser.Get("/app/FormItems.aspx?PageId=24").Body;
            Assert.Contains("красный", items);
            Assert.Contains("зеленый", items);
            Assert.Contains("id=\"btnOK\"", items);
        }

        /// <summary>
        /// Counts the words readonly or disabled in any letter case anywhere in the body, text and
        /// scripts included, so the count serves only to compare two pages.
        /// </summary>
        static int ReadOnlyCount(string body)
        {
            return System.Text.RegularExpressions.Regex.Matches(body, "(?i)readonly|disabled").Count;
        }
    }
}
