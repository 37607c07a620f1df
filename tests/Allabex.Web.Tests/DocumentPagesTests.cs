/*
 * Drives a document's file through the site. Upload sends a file to UploadFile.axd as one XML
 * chunk and returns the stored path from the answer. Call posts a control callback to a page with
 * a single string argument. The test chooses the uploaded file in DocumentControl1, then numbers
 * and opens the new document, checking revizdoc and files along the way.
 */
using System;
using System.Text;
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Documents and their files (DocumentControl, UploadFile.axd).
    /// </summary>
    public class DocumentPagesTests : IClassFixture<SiteWithLicence>
    {
        readonly Site m_site;

        public DocumentPagesTests(SiteWithLicence site)
        {
            m_site = site;
        }

        internal static string Upload(Browser browser, string name, byte[] body)
        {
            // The whole file goes base64-encoded in one chunk at offset 0 with its full size, so
            // the handler can finish in a single request; a fresh Guid marks the upload.
            var xml = string.Format("<UploadData xmlns=\"http://tempuri.org/\"><sid>DocumentControl1</sid><Guid>{0}</Guid><file>{1}</file>" +
                                    "<fileSize>{2}</fileSize><offset>0</offset><fileName>{3}</fileName></UploadData>",
                                    Guid.NewGuid(), System.Convert.ToBase64String(body), body.Length, name);
            var answer = browser.Post("/app/UploadFile.axd", new[] { "UploadFile", "1" }, xml).Body;
            Assert.Contains("\"Finish\":\"true\"", answer);
            // The path starts after the 8 characters of "Path":" and runs to the next quote; it
            // comes percent-encoded and is unescaped on return.
            var start = answer.IndexOf("\"Path\":\"", StringComparison.Ordinal) + 8;
            return Uri.UnescapeDataString(answer.Substring(start, answer.IndexOf('"', start) - start));
        }

        internal static string Call(Browser browser, string page, string control, string method, string argument)
        {
            // Backslashes are doubled so that a path containing them survives as a JSON string
            // inside the one-element argument array.
            return browser.Post(page, new string[0], "__CONTROLCALLBACK=" + control + "&__CONTROLMETHOD=" + method +
                                "&__CONTROLARGS=" + Uri.EscapeDataString("[\"" + argument.Replace("\\", "\\\\") + "\"]")).Body;
        }

        /// <summary>
        /// A file uploaded through UploadFile.axd and chosen in the document control is stored
        /// with a new document, which then takes its number; the document's file is written back out when it is opened.
        /// </summary>
        [Fact]
        public void FileUploadedToADocument()
        {
            var browser = m_site.LoggedIn();
            var page = browser.Get("/app/test.aspx").Body;
            Assert.Contains("new DocumnetControl('DocumentControl1',0,", page);

            var body = Encoding.UTF8.GetBytes("Акт проверки № 5");
            var path = Upload(browser, "akt.txt", body);
            // A select: item with the uploaded path stores the file with a new document.
            var answer = Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "select:" + path);
            Assert.DoesNotContain("\"error\"", answer);

            var document = m_site.Scalar("SELECT d.link FROM revizdoc d JOIN files f ON f.link = d.files WHERE f.name = 'akt.txt'");
            Assert.NotNull(document);
            // The answer carries the new document's link.
            Assert.Contains("DocumentSavedLink=" + document, answer);
            Assert.Equal("Акт проверки № 5", Encoding.UTF8.GetString((byte[])m_site.Scalar("SELECT body FROM files WHERE name = 'akt.txt'")));

            // An N: item sets the number of the document just saved.
            Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "N:15-к");
            Assert.Equal("15-к", m_site.Scalar("SELECT number FROM revizdoc WHERE link = " + document));

            answer = Call(browser, "/app/test.aspx", "DocumentControl1", "ItemClicked", "open:" + document);
            Assert.Contains("akt.txt", answer);
            Assert.Contains("action=\\u0027open\\u0027", answer);
        }
    }
}
