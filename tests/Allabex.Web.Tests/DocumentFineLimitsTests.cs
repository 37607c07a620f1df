using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The document form opened again: each stored person responsible («Ответственные») shows the
    /// fine limits of its violation and measure (FillMinMax on Edit).
    /// </summary>
    public class DocumentFineLimitsTests : IClassFixture<AuditSite>
    {
        readonly Site m_site;

        public DocumentFineLimitsTests(AuditSite site)
        {
            m_site = site;
        }

        [Fact]
        public void StoredResponsibleRowShowsItsFineLimits()
        {
            var browser = m_site.LoggedIn();
            var reviz = AuditDocumentsTests.OpenAudit(m_site, browser, "lim1");
            m_site.Scalar("INSERT INTO t_snar_srespons (s_nar, s_respons, min_val, max_val) VALUES (3, 1, 321, 654)");
            var doc = m_site.Scalar(string.Format("INSERT INTO revizdoc (reviz, s_task, s_docvid, type, number, dt) VALUES ({0}, 4, 1, 4, '11', date '2026-03-07') RETURNING link", reviz));
            m_site.Scalar(string.Format("INSERT INTO respons (documents, s_nar, s_respons, s_person, val) VALUES ({0}, 3, 1, 3, 500)", doc));
            var form = browser.Get("/app/FormUpdDocuments.aspx?PageID=lim1&DocumentLink=" + doc).Body.Replace("\n", " ");
            Assert.Matches("uwgRespons_main.*321,00.*654,00", form);
        }
    }
}
