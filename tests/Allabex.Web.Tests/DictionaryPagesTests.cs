using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The dictionary list (Dictionary_Data), its row editor (Editing) and the list utilities
    /// (ListUtilsHandler), driven as their client scripts drive them.
    /// </summary>
    public partial class DictionaryPagesTests : IClassFixture<SiteWithLicence>
    {
        const string Editing = "Allabex.Revizor.Web.UI.Dictionaries.Module_Dictionary_Editing";

        readonly Site m_site;

        public DictionaryPagesTests(SiteWithLicence site)
        {
            m_site = site;
        }


        static string SetValue(Browser browser, string pageId, string column, string value)
        {
            return browser.Ajax(Editing, "ColumnValueChanged",
                "{\"pageId\":\"" + pageId + "\",\"column\":\"" + column + "\",\"value\":\"" + value + "\"}").Body;
        }

        /// <summary>
        /// The list shows its rows; a new row with an empty required field is refused with the
        /// page's message, then saved; an existing row is edited; the row is deleted.
        /// </summary>
        [Fact]
        public void RowIsAddedEditedAndDeleted()
        {
            var browser = m_site.LoggedIn();
            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=1");
            Assert.Equal(200, list.Status);
            Assert.Contains("Руководитель", list.Body);
            Assert.Contains("data-link=\"1\"", list.Body);

            Assert.Equal("{\"page\":\"Editing.aspx\",\"height\":\"98\"}", browser.ListUtils("1", "New", "link=0&linkSelf=0").Body);
            var editor = browser.Get("/app/Editing.aspx?PageId=1");
            Assert.Contains("id=\"NAME\"", editor.Body);
            Assert.Equal("{\"value\":\"\"}", SetValue(browser, "1", "CODE", "9"));
            Assert.Contains("Не заполнено обязательное поле \\\"Наименование\\\"",
                browser.Ajax(Editing, "Save", "{\"pageId\":\"1\"}").Body);
            SetValue(browser, "1", "NAME", "Инспектор");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Editing, "Save", "{\"pageId\":\"1\"}").Body);
            var link = m_site.Scalar("SELECT link FROM s_dolg WHERE code = '9' AND name = 'Инспектор'");
            Assert.NotNull(link);

            browser.ListUtils("1", "Edit", "link=" + link + "&linkSelf=0");
            Assert.Contains("value=\"Инспектор\"", browser.Get("/app/Editing.aspx?PageId=1").Body);
            SetValue(browser, "1", "NAME", "Старший инспектор");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(Editing, "Save", "{\"pageId\":\"1\"}").Body);
            Assert.Equal("Старший инспектор", m_site.Scalar("SELECT name FROM s_dolg WHERE link = " + link));
            Assert.Contains("Старший инспектор", browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOLG&PageId=1").Body);

            Assert.DoesNotContain("error", browser.ListUtils("1", "delete", "link=" + link).Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM s_dolg WHERE link = " + link));
        }

        /// <summary>
        /// The filter form of a list is prepared from the list, its values go to the session's
        /// parameters, the list applies them and shows them again in the form; clearing brings all rows back.
        /// </summary>
        [Fact]
        public void FilterIsSetKeptAndApplied()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=4");
            Assert.Contains("\"value\"", FilterList(browser, "4", "prepare"));
            var form = browser.Get("/app/FormParams.aspx?PageId=4");
            Assert.Contains("id=\"NAME1\"", form.Body);

            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_FormParams", "UpdateParameters",
                "{\"keys\":[\"NAME1\"],\"values\":[\"Школа\"],\"conditions\":[\"Contains\"],\"types\":[\"EditBox\"],\"texts\":[\"Школа\"],\"pageID\":\"4\"}").Body);
            Assert.Equal("{\"value\":\"1\"}", FilterList(browser, "4", "set"));

            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=4");
            Assert.Contains("Школа N 1", list.Body);
            Assert.DoesNotContain(">Минфин</td>", list.Body);   // its name is still shown as Школа N 1's finance body
            Assert.Contains("value=\"Школа\"", browser.Get("/app/FormParams.aspx?PageId=4").Body);

            Assert.Equal("{\"value\":\"4\"}", FilterList(browser, "4", "clear"));
        }

        /// <summary>
        /// The pick dialog of a dictionary field lists the field's dictionary; the rows chosen
        /// in it come back to the field (its SetValue) as codes, names and links.
        /// </summary>
        [Fact]
        public void PickDialogReturnsChosenRowsToTheField()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=5");
            FilterList(browser, "5", "prepare");
            Assert.Contains("id=\"S_REGION3\"", browser.Get("/app/FormParams.aspx?PageId=5").Body);

            var pick = browser.Get("/app/Dictionary_Data.aspx?Ctl=S_REGION35&PageId=S_REGION35&Modal=1&Action=MultiSelect");
            Assert.Contains("Северный регион", pick.Body);
            Assert.Contains("id=\"BtnSelect\"", pick.Body);

            var one = browser.Post("/app/FormParams.aspx?PageId=5", new string[0],
                "__CONTROLCALLBACK=S_REGION3&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:2\"]"));
            Assert.Equal("{\"value\":[\"02\",\"Северный регион\",\"L:2\",\"0\"]}", one.Body);
            var several = browser.Post("/app/FormParams.aspx?PageId=5", new string[0],
                "__CONTROLCALLBACK=S_REGION3&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:1;2\"]"));
            Assert.Contains("\"Центральный регион; Северный регион\",\"L:1;2\"", several.Body);
        }

        /// <summary>
        /// One entry of a dictionary is replaced by another in every reference, first keeping the
        /// old entry, then deleting it.
        /// </summary>
        [Fact]
        public void EntryIsReplacedWithAndWithoutDeletingTheOldOne()
        {
            var browser = m_site.LoggedIn();
            Assert.Contains("id=\"dictReplaceFrom\"", browser.Get("/app/FormReplace.aspx?PageId=6").Body);
            Assert.Equal("{\"value\":null}", browser.Ajax("Module_FormReplace", "dictChooseDict_AfterClick", "{\"linkDict\":3,\"pageID\":\"6\"}").Body);

            Assert.Equal("{}", browser.ListUtils("6", "replace", "dict=3&from=3&to=2&delete=false").Body);
            Assert.Equal(2, m_site.Scalar("SELECT s_dolg FROM person_hist WHERE s_person = 2"));
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM s_dolg WHERE link = 3"));

            Assert.Equal("{}", browser.ListUtils("6", "replace", "dict=3&from=2&to=1&delete=true").Body);
            Assert.Equal(1, m_site.Scalar("SELECT s_dolg FROM person_hist WHERE s_person = 2"));
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM s_dolg WHERE link = 2"));
        }

        /// <summary>
        /// The currency-rate list shows the rate of each currency on the date; a rate is written
        /// for the chosen currency, and a document picks the rate of its currency and date.
        /// </summary>
        [Fact]
        public void CurrencyRateListPicksARate()
        {
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
            var browser = m_site.LoggedIn();
            browser.Get("/app/Navigator.aspx");
            var list = browser.Get("/app/KursList.aspx?PageId=7");
            Assert.Contains("Доллар США", list.Body);
            Assert.Contains("88,10", list.Body);

            browser.Ajax("KursList", "SaveParams", "{\"kurslink\":\"2\",\"dt1\":\"01.06.2026\",\"val\":\"\",\"summa\":\"90.5\"}");
            Assert.Equal(90.5m, m_site.Scalar("SELECT summa FROM kurs WHERE link = 2"));

            var rate = browser.ListUtils("7", "kursexists", "val=2&date=02.06.2026").Body;
            Assert.Contains("\"exists\":true", rate);
            Assert.Contains("\"valKurs\":\"90.5", rate);
            Assert.Contains("\"exists\":false", browser.ListUtils("7", "kursexists", "val=2&date=01.01.2020").Body);
        }

        /// <summary>
        /// The violation-type editor edits its row and its sub-table of normative acts (the act
        /// picked in its dictionary field is saved with the row).
        /// </summary>
        [Fact]
        public void ViolationTypeEditorSavesRowAndSubTable()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SNAR&PageId=8");
            Assert.Equal("{\"page\":\"EditSNar.aspx\",\"height\":\"230\"}", browser.ListUtils("8", "Edit", "link=2&linkSelf=0").Body);
            Assert.Contains("id=\"dictNPA_Nar\"", browser.Get("/app/EditSNar.aspx?PageId=8").Body);

            var picked = browser.Post("/app/EditSNar.aspx?PageId=8", new string[0],
                "__CONTROLCALLBACK=dictNPA_Nar&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:1\"]"));
            Assert.Contains("Бюджетный кодекс", picked.Body);
            browser.Ajax("EditSNar", "ColumnValueChanged", "{\"pageId\":\"8\",\"column\":\"NAME\",\"value\":\"Оплата работ вне сметы\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("EditSNar", "SaveCommit", "{\"args\":[\"8\"]}").Body);

            Assert.Equal("Оплата работ вне сметы", m_site.Scalar("SELECT name FROM s_nar WHERE link = 2"));
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM t_snar_snpa_nar WHERE s_nar = 2 AND s_npa = 1"));
        }

        static string FilterList(Browser browser, string pageId, string action)
        {
            return browser.Post("/app/FilterListHandler.axd", new[] { "FilterListHandler", "1" }, "pageid=" + pageId + "&action=" + action).Body;
        }
    }
}
