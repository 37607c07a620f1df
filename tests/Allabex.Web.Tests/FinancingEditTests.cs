using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The financing form opened from the financing list: the dictionary fields picked in turn.
    /// </summary>
    public class FinancingEditTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public FinancingEditTests(SiteWithLicence site)
        {
            m_site = site;
            m_site.Scalar("UPDATE users SET org = 1, region = 1, is_financ = true WHERE login = 'admin'");
        }

        /// <summary>
        /// The organisation and the budget picked one after the other are both stored with the record.
        /// </summary>
        [Fact]
        public void FieldsPickedInTurnAreAllStored()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/DamagesFinancingList.aspx?PageID=fe1");
            const string form = "/app/FormUpdFinanc.aspx?PageID=fe1&orglink=0&financlink=0";
            Assert.Equal(200, browser.Get(form).Status);
            foreach (var pick in new[] { "dictSOrg&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:4\"]"),
                                         "dictBudj&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + Uri.EscapeDataString("[\"l:2\"]") })
                Assert.Contains("L:", browser.Post(form, new string[0], "__CONTROLCALLBACK=" + pick).Body);
            browser.Ajax("FormUpdFinanc", "OnUnload", "{\"oEvent\":true,\"arr\":[\"2026\",\"1:4\",\"300,00\",\"2\"]}");

            Assert.Equal("4/2", m_site.Scalar("SELECT sorgc || '/' || s_vbudj FROM financ WHERE summa = 300"));
        }
    }
}
