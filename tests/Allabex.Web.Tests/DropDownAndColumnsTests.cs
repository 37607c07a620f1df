using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The drop-down editor of earlier values (DropDownEditor) and the «Столбцы» of the dictionary lists.
    /// </summary>
    public class DropDownAndColumnsTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public DropDownAndColumnsTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// A «Сокращение» typed in the KLADR editor is remembered (the editor's script hands it to
        /// AddValue); an entry stored with it lists the values typed, newest first, with its own chosen.
        /// </summary>
        [Fact]
        public void TypedValueIsOfferedAndShownChosen()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SKLADR&PageId=d1");
            browser.ListUtils("d1", "New", "link=0&linkSelf=0");
            var page = browser.Get("/app/EditSKladr.aspx?PageId=d1").Body;
            var scripts = Regex.Matches(page, "src=\"(/app/WebResource\\.axd[^\"]*)\"").Cast<Match>()
                .Select(m => browser.Get(WebUtility.HtmlDecode(m.Groups[1].Value)).Body);
            Assert.Contains(scripts, s => s.Contains("DropDownEditorModule.AddValue(e.target.value, id + "));

            foreach (var typed in new[] { "пгт", "г" })
                Assert.Equal("{\"value\":null}", browser.Post("/app/ajaxpro/Allabex.Revizor.Web.UI.Controls.DropDownEditor,Allabex.Revizor.Web.UI.ashx",
                    new[] { "X-AjaxPro-Method", "AddValue" }, "{\"value\":\"" + typed + "\",\"id\":\"SOCRd1\"}").Body);
            foreach (var field in new[] { "NAME\",\"value\":\"Зеленоград", "CODE\",\"value\":\"7700000000000 0101", "SOCR\",\"value\":\"пгт" })
                browser.Ajax("EditSKladr", "ColumnValueChanged", "{\"pageId\":\"d1\",\"column\":\"" + field + "\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("EditSKladr", "Save", "{\"pageId\":\"d1\"}").Body);

            browser.ListUtils("d1", "Edit", "link=" + m_site.Scalar("SELECT link FROM s_kladr WHERE name = 'Зеленоград'") + "&linkSelf=0");
            Assert.Matches("<option value=\"0\">г</option>\\s*<option selected=\"selected\" value=\"1\">пгт</option>", browser.Get("/app/EditSKladr.aspx?PageId=d1").Body);
        }

        /// <summary>
        /// «Столбцы» of the second dictionary opened as the tree opens them (no PageId) shows that list's columns.
        /// </summary>
        [Fact]
        public void ColumnsOfTheNextListOpenedAreItsOwn()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?LINK=233&CODE=DICTIONARY_SKLADR&TITLE=КЛАДР&");
            browser.Get("/app/Dictionary_Data.aspx?LINK=236&CODE=DICTIONARY_SADR&TITLE=Адреса&");
            Assert.Equal("{\"value\":null}", browser.Ajax("Dictionary_Data", "PrepareColumns",
                "{\"pageId\":\"\",\"strGridSettings\":\"1;Band_2;LINK@0@0@@NotSet@true@false;ADDTEXT@1@0@@NotSet@true@false\"}").Body);
            Assert.Contains(">Дополнительно</td>", browser.Get("/app/FormDataColumnsSettings.aspx?PageId=").Body);
        }
    }
}
