/*
 * Checks lists reached from the main tree and how a user's setup shapes them. Each test first adds
 * or changes users, employees or rights with SQL in the shared fixture database, then logs in as
 * that user and reads the list or editor page.
 */
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Lists opened from the main frame's tree: the audit list's buttons, the user's organisation and
    /// region from the employee the user is, a user's rights on a dictionary.
    /// </summary>
    public class ListsAndRightsTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ListsAndRightsTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// Adds a user whose password secret1 is stored as its hex SHA-256. The NOT EXISTS guard
        /// lets tests call it again on the shared database without adding a duplicate login.
        /// </summary>
        void AddUser(string login)
        {
            m_site.Scalar("INSERT INTO users (login, password_hash, user_type, complex_mask) " +
                "SELECT '" + login + "', encode(sha256(convert_to('secret1', 'UTF8')), 'hex'), 0, 1 " +
                "WHERE NOT EXISTS (SELECT 1 FROM users WHERE login = '" + login + "')");
        }

        [Fact]
        public void AuditListFromTheTreeOpensAndPrintsUnderItsOwnPageId()
        {
            // admin is given organisation 1 and region 1 before the list is opened.
            m_site.Scalar("UPDATE users SET org = 1, region = 1 WHERE login = 'admin'");
            var browser = m_site.LoggedIn();

            // Without a PageID in the address, the list uses 0 in its edit links and its print
            // call, and Edit opens under that 0.
            var list = browser.Get("/app/RevizList.aspx?LINK=3&CODE=REVIZ_LIST&TITLE=x").Body;   // an address without a PageID

            Assert.Contains("Edit.aspx?PageID=0&Link=", list);
            Assert.Contains("RevizList.PrintList('0', '')", list);
            Assert.Equal(200, browser.Get("/app/Edit.aspx?PageID=0&Link=0").Status);
        }

        [Fact]
        public void UserGetsTheOrganisationAndRegionOfTheEmployeeHeIs()
        {
            AddUser("petrova");
            // Employee code 2 is bound to the new user by the user's id as text; the user row
            // itself has no org or region set.
            m_site.Scalar("UPDATE s_person SET userid = (SELECT id FROM users WHERE login = 'petrova')::text WHERE code = '2'");

            var list = m_site.LoggedIn("petrova", "secret1").Get("/app/RevizList.aspx?PageID=petrova");

            Assert.Equal(200, list.Status);   // not sent to NotFoundUserSettings
            Assert.Contains("Edit.aspx?PageID=petrova&Link=", list.Body);
        }

        [Fact]
        public void ViewOnlyRightOnADictionaryLeavesItsRowsUnchanged()
        {
            AddUser("viewer");
            // Access 1 on DICTIONARY_SORG is the only right this user gets.
            m_site.Scalar("INSERT INTO user_access (login, link, access) SELECT 'viewer', link, 1 FROM objects WHERE code = 'DICTIONARY_SORG'");
            var browser = m_site.LoggedIn("viewer", "secret1");

            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=v").Body;
            Assert.Matches("id=\"btnNew\"[^>]*disabled", list);
            Assert.Matches("id=\"btnDelete\"[^>]*disabled", list);

            browser.ListUtils("v", "Edit", "link=1&linkSelf=0");
            var editor = browser.Get("/app/EditSOrg.aspx?PageId=v").Body;
            // The name field of the organisation editor is rendered read-only for this user.
            Assert.Contains("readonly=\"readonly\" id=\"uwtSOrg_NAME\"", editor);
        }
    }
}
