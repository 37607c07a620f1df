using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The properties of an information kind (EditSInfo), driven as the page's script drives them.
    /// </summary>
    public class KindPropertiesTests : IClassFixture<SiteWithLicence>
    {
        const string EditSInfo = "Allabex.Revizor.Web.UI.Dictionaries.Module_Dictionary_EditSInfo";

        readonly Site m_site;

        public KindPropertiesTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// An information kind opened from the tree's list (no page id): the page offers the pick of
        /// properties; the one picked is attached, a row moved down and a default value typed in the
        /// grid, all saved with the kind.
        /// </summary>
        [Fact]
        public void InformationKindPropertiesArePickedMovedAndValued()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SINFO");
            Assert.Contains("EditSInfo.aspx", browser.ListUtils("", "Edit", "link=1&linkSelf=0").Body);
            Assert.Contains("onclick=\"dialog.PickProps();\"", browser.Get("/app/EditSInfo.aspx?PageId=").Body);

            Assert.Equal("{\"value\":null}", browser.Ajax(EditSInfo, "dictDocProp_OnAfterClick",
                "{\"links\":\"3,1\",\"gridId\":\"uwgDocProp\",\"pageid\":\"\"}").Body);
            Assert.Equal("{\"value\":null}", browser.Ajax(EditSInfo, "ReorderRow", "{\"link\":\"1\",\"status\":2}").Body);
            Assert.Equal("{\"value\":null}", browser.Ajax(EditSInfo, "UpdateDocPropValue", "{\"link\":1,\"value\":\"100\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax(EditSInfo, "SaveCommit", "{\"args\":[\"\",\"\"]}").Body);

            Assert.Equal("1:,3:100", m_site.Scalar("SELECT string_agg(s_prop || ':' || coalesce(val, ''), ',' ORDER BY ord) FROM t_sinfo_sprop WHERE s_info = 1"));
        }
    }
}
