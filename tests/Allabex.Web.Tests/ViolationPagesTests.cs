using System;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Issue 14: violations and damages, financing, information, documents, certificates, maps,
    /// reports and the test pages.
    /// </summary>
    public class ViolationPagesTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public ViolationPagesTests(SiteWithLicence site)
        {
            m_site = site;
        }

        Browser LoggedIn()
        {
            var browser = new Browser(m_site);
            Assert.Equal("{\"value\":\"\"}", LoginTests.Connect(browser, "admin", "admin").Body);
            return browser;
        }

        /// <summary>
        /// Job 8: each test page opens and shows what its code makes (rows, group headers, columns
        /// computed per row).
        /// </summary>
        [Fact]
        public void TestPagesOpenAndShowTheirData()
        {
            var browser = LoggedIn();
            foreach (var page in new[] {
                new[] { "/app/Plugins/Tests/TestColumnMoving.aspx", ">group<" },
                new[] { "/app/Plugins/Tests/TestResizeColumns.aspx", "Chapchap_9" },
                new[] { "/app/Plugins/Tests/TestUltraWebGrid.aspx", "Проверяемый период" },
                new[] { "/app/Plugins/Tests/TetsHierarchicalUltraWebGrid.aspx", "NAME ROW1_9" },
                new[] { "/app/Plugins/Tests/testFilterCondition.aspx", "fl1" },
                new[] { "/app/testFilterAsc.aspx", ">TEST<" },
                new[] { "/app/Plugins/testheader.aspx", "uwgDictionary" },
                new[] { "/app/testheaderFilter.aspx", ">Ext2<" },
                new[] { "/app/Plugins/test2.aspx", "form1" },
                new[] { "/app/Plugins/TestTabs.aspx", "Вторая" },
                new[] { "/app/Plugins/TestTaskGrid.aspx", "form1" } })
            {
                var response = browser.Get(page[0]);
                Assert.True(200 == response.Status, page[0] + ": " + response.Status);
                Assert.True(response.Body.Contains(page[1]), page[0] + " lacks " + page[1]);
            }
            // The column TestResizeColumns hides is not shown.
            Assert.DoesNotContain("yapyop1", browser.Get("/app/Plugins/Tests/TestResizeColumns.aspx").Body);
        }
    }
}
