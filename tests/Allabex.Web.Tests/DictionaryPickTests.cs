using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// A dictionary list used in the same session as the pick dialog of a dictionary field.
    /// </summary>
    public class DictionaryPickTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public DictionaryPickTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// «Выше» of the violation kinds opened from the tree (whose address has no PageId) moves
        /// "Нарушения учета" up after the pick dialog of a filter field was opened.
        /// </summary>
        [Fact]
        public void UpMovesTheRowAfterAPickDialog()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?LINK=240&CODE=DICTIONARY_SNAR&TITLE=Виды нарушений&");
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=5");
            browser.Post("/app/FilterListHandler.axd", new[] { "FilterListHandler", "1" }, "pageid=5&action=prepare");
            browser.Get("/app/FormParams.aspx?PageId=5");
            Assert.Contains("Северный регион", browser.Get("/app/Dictionary_Data.aspx?Ctl=S_REGION35&PageId=S_REGION35&Modal=1&Action=MultiSelect").Body);

            Assert.Equal("{\"value\":null}", browser.Ajax("Dictionary_Data", "ReorderRow", "{\"linkSelf\":0,\"link\":3,\"status\":1,\"pageId\":\"\"}").Body);
            Assert.Equal(1, m_site.Scalar("SELECT ord FROM s_nar WHERE link = 3"));
        }
    }
}
