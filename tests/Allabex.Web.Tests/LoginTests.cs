/*
 * Covers the pages before login and the refused logins, on a site that has no licence row.
 * GetComplex and Connect replay the login page's Ajax steps in their order: GetComplex, then
 * SetComplex and Authorize. Other test classes reuse them.
 */
using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Its own fixture type gives this class a site without the licence that SiteWithLicence
    /// writes.
    /// </summary>
    public class SiteWithoutLicence : Site
    {
    }

    /// <summary>
    /// The pages before login, a wrong password, the licence refusal (the seed holds no licence).
    /// </summary>
    public class LoginTests : IClassFixture<SiteWithoutLicence>
    {
        readonly Site m_site;

        public LoginTests(SiteWithoutLicence site)
        {
            m_site = site;
        }

        internal static Response GetComplex(Browser browser, string login, string password)
        {
            // The login page is fetched before its Ajax method is called.
            browser.Get("/app/login.aspx");
            return browser.Ajax("Allabex.Core.WebForms.Login", "GetComplex",
                "{\"Login\":\"" + login + "\",\"Password\":\"" + password + "\",\"useNtlm\":false,\"isDirectWorking\":false,\"ComputerID\":\"\"}");
        }

        /// <summary>
        /// The login page's client steps after GetComplex: SetComplex and Authorize; returns Authorize's answer.
        /// </summary>
        internal static Response Connect(Browser browser, string login, string password)
        {
            var complex = GetComplex(browser, login, password);
            // The login must offer the complex Ревизор with the value 0, which SetComplex then
            // selects.
            Assert.Contains("\"Ревизор\":0", complex.Body);
            Assert.Equal("{\"value\":null}", browser.Ajax("Allabex.Core.WebForms.Login", "SetComplex",
                "{\"complex\":{\"Ревизор\":0},\"complexName\":\"Ревизор\"}").Body);
            return browser.Ajax("Allabex.Core.WebForms.Login", "Authorize",
                "{\"Login\":\"" + login + "\",\"Password\":\"" + password + "\",\"Path\":\"http://127.0.0.1/app/\"}");
        }

        [Fact]
        public void PageBeforeLoginRedirectsToLogin()
        {
            var response = new Browser(m_site).Get("/app/Navigator.aspx");

            Assert.Equal(302, response.Status);
            // The redirect carries a ReturnUrl whose path is lower-cased.
            Assert.Contains("login.aspx?ReturnUrl=/app/navigator.aspx", response.Location);
        }

        [Fact]
        public void SecureRequestIsSentOnceToThePlainAddress()
        {
            var browser = new Browser(m_site);

            // The secure request is redirected once to plain http, and that address then answers
            // 200 with no further redirect.
            var secure = browser.GetSecure("/app/login.aspx");

            Assert.Equal(302, secure.Status);
            Assert.StartsWith("http://", secure.Location);
            Assert.Equal(200, browser.Get(new Uri(secure.Location).PathAndQuery).Status);
        }

        [Fact]
        public void LoginPageShowsItsForm()
        {
            var response = new Browser(m_site).Get("/app/login.aspx");

            Assert.Equal(200, response.Status);
            Assert.Contains("id=\"user\"", response.Body);
            Assert.Contains("onclick=\"return DoLogin();\"", response.Body);
            Assert.Contains("ajaxpro/Allabex.Core.WebForms.Login,App_Code.ashx", response.Body);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var response = GetComplex(new Browser(m_site), "admin", "wrong");

            // A wrong password comes back as an error naming AuthorizationException.
            Assert.Contains("\"error\"", response.Body);
            Assert.Contains("AuthorizationException", response.Body);
        }

        [Fact]
        public void LoginWithoutLicenceShowsTheLicenceRefusal()
        {
            var response = Connect(new Browser(m_site), "admin", "admin");

            // The refusal mentions the licence (the stem matches any case ending), and no reg row
            // is written.
            Assert.Contains("лицензи", response.Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM reg"));
        }
    }
}
