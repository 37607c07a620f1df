/*
 * Runs the web chart pages end to end inside an in-process ASP.NET host built in a temporary
 * folder, driving them with raw GET and POST requests. The fixture copies the host's assemblies
 * into bin and writes a web.config that maps gantt.axd to WebChartPage, and xUnit shares that one
 * host across every test of the class. Each test instance keeps its own session cookie, taken from
 * index 1 of a response and sent back on the next request, so all requests within one test share a
 * session. Responses come back as string arrays, with the status at index 0 and the body at index
 * 3. PostBack rebuilds what a browser would submit from the hidden inputs of the rendered page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Allabex.Web.Tests;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    /// <summary>
    /// An ASP.NET application in a temp folder (Mono's System.Web, in process) with WebChartPage
    /// as gantt.axd; the web charts draw their Windows Forms charts, so a display is needed.
    /// </summary>
    public class WebChartHostFixture : IDisposable
    {
        /// <summary>
        /// A new folder name for each fixture, so separate runs never share an application root;
        /// Dispose deletes it again.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "quavweb-" + Guid.NewGuid().ToString("N"));
        public readonly WebHost Host;

        public WebChartHostFixture()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "bin"));
            // Every DLL beside the WebHost assembly goes into bin, so the hosted application can
            // load the test assembly named in web.config along with its dependencies; overwrite is
            // true.
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(typeof(WebHost).Assembly.Location), "*.dll"))
                File.Copy(file, Path.Combine(Dir, "bin", Path.GetFileName(file)), true);
            // Session state is in process and cookie based, which the cookie handling in Request
            // depends on; event validation is off so that posts assembled from regex matches
            // rather than by a browser are not checked against the rendered controls.
            File.WriteAllText(Path.Combine(Dir, "web.config"), @"<?xml version=""1.0""?>
<configuration>
  <system.web>
    <compilation debug=""false"" />
    <sessionState mode=""InProc"" cookieless=""false"" />
    <pages enableEventValidation=""false"" />
    <httpHandlers>
      <add verb=""*"" path=""gantt.axd"" type=""QUAVANIA.Views.Tests.WebChartPage, QUAVANIA.Views.Tests"" />
    </httpHandlers>
  </system.web>
</configuration>
");
            // The host is created only after bin and web.config are in place.
            Host = WebHost.Create(Dir);
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still in use does not fail teardown; other
            // exceptions still propagate.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    public class WebChartTests : IClassFixture<WebChartHostFixture>
    {
        private readonly WebHost host;
        /// <summary>
        /// Null until a response carries a cookie; xUnit makes a new class instance per test, so
        /// each test starts without a session.
        /// </summary>
        private string cookie;

        public WebChartTests(WebChartHostFixture fixture)
        {
            host = fixture.Host;
        }

        private string[] Request(string verb, string pathAndQuery, string body)
        {
            // Headers are a flat array of alternating names and values.
            List<string> headers = new List<string>();
            if (cookie != null)
                headers.AddRange(new[] { "Cookie", cookie });
            if (body != null)
                headers.AddRange(new[] { "Content-Type", "application/x-www-form-urlencoded" });
            string[] response = host.Process(verb, pathAndQuery, headers.ToArray(), body == null ? null : Encoding.UTF8.GetBytes(body));
            // Only the part before the first ';' is kept, dropping attributes such as the path, so
            // it can be sent back as-is; a later cookie replaces it.
            if (response[1] != null)
                cookie = response[1].Split(';')[0];
            return response;
        }

        private string Page(string chart)
        {
            // The chart value is not escaped, so callers can append further parameters, as in
            // "gantt&notips=1".
            string[] response = Request("GET", "/app/gantt.axd?chart=" + chart, null);
            // On failure, the response body becomes the assertion message.
            Assert.True(response[0] == "200", response[3]);
            return response[3];
        }

        private static string ImageUrl(string html)
        {
            // The src attribute is HTML-encoded in the markup (an & appears as &amp;), so it is
            // decoded before being used as a request path.
            Match img = Regex.Match(html, "<img [^>]*src=\"(DocumentServer\\.ashx\\?docID=[^\"]+)\"");
            Assert.True(img.Success, html);
            return HttpUtility.HtmlDecode(img.Groups[1].Value);
        }

        /// <summary>
        /// Posts the form of the page back with its hidden fields (view state) and the given ones.
        /// </summary>
        private string[] PostBack(string pathAndQuery, string html, IDictionary<string, string> fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // The regexes expect double-quoted attributes; if a name appears twice, the last value
            // wins, and an input without a value attribute is posted as an empty string.
            foreach (Match m in Regex.Matches(html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                Match name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
                Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                form[HttpUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            // Caller fields are applied last, so they override hidden fields of the same name,
            // such as __EVENTTARGET.
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            StringBuilder body = new StringBuilder();
            // Builds an application/x-www-form-urlencoded body, encoding each key and value and
            // joining the pairs with '&'.
            foreach (KeyValuePair<string, string> f in form)
                body.Append(body.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
            return Request("POST", pathAndQuery, body.ToString());
        }

        [Theory]
        [InlineData("gantt", true)]
        [InlineData("schedule", true)]
        [InlineData("reservation", true)]
        [InlineData("load", false)]
        [InlineData("calendar", true)]
        public void WebChart_RendersItsImageWithAnImageMap(string chart, bool hasAreas)
        {
            string html = Page(chart);

            ImageUrl(html);
            // Singleline lets .*? span line breaks, and the lazy match ends at the first </map>.
            Match map = Regex.Match(html, "<map name=\"([^\"]+)\"[^>]*>(.*?)</map>", RegexOptions.Singleline);
            Assert.True(map.Success, html);
            // The image must reference the map by its own name, prefixed with '#'.
            Assert.Contains("usemap=\"#" + map.Groups[1].Value + "\"", html);
            // The load chart is expected to render an empty map, while the other charts render at
            // least one area.
            Assert.Equal(hasAreas, map.Groups[2].Value.Contains("<area shape="));
        }

        [Fact]
        public void DocumentServer_ServesTheImageFromTheSession_NotAfterTheSessionEnds()
        {
            string first = ImageUrl(Page("gantt"));
            string[] image = Request("GET", "/app/" + first, null);
            Assert.Equal("200", image[0]);
            // A PNG file starts with a non-ASCII byte followed by "PNG", so characters 1 to 3 of
            // the body are checked.
            Assert.Equal("PNG", image[3].Substring(1, 3));
            // A document is handed out once: it leaves the session when read.
            Assert.NotEqual("200", Request("GET", "/app/" + first, null)[0]);

            string url = ImageUrl(Page("gantt"));
            // end=1 ends the session, dropping any documents it still holds.
            Assert.Equal("200", Request("GET", "/app/gantt.axd?end=1", null)[0]);
            string[] after = Request("GET", "/app/" + url, null);
            Assert.NotEqual("200", after[0]);
            // Math.Min keeps Substring valid when the error body is shorter than eight characters.
            Assert.DoesNotContain("PNG", after[3].Substring(0, Math.Min(8, after[3].Length)));
        }

        [Fact]
        public void ClickOnABarArea_PostsTheActivityBackToTheServerEvent()
        {
            string html = Page("gantt");
            Match area = Regex.Match(html, "<area shape=\"rect\"[^>]*onclick=\"([^\"]*)\"");
            Assert.True(area.Success, html);
            // The onclick must be exactly one activityClick call with a word-character id,
            // followed by return false.
            Match call = Regex.Match(HttpUtility.HtmlDecode(area.Groups[1].Value), @"^activityClick\('(\w+)'\); return false;$");
            Assert.True(call.Success, area.Value);
            Assert.Contains("function activityClick(id)", html);

            // What the page's activityClick does in a browser: the id into hfActivity, then
            // __doPostBack('btnActivity', '').
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["hfActivity"] = call.Groups[1].Value;
            fields["__EVENTTARGET"] = "btnActivity";
            string[] response = PostBack("/app/gantt.axd?chart=gantt", html, fields);

            Assert.Equal("200", response[0]);
            // The space after the id stops a longer id with the same prefix from matching; the
            // next line rules out a '-' in that position.
            Assert.Contains("ActivityClick " + call.Groups[1].Value + " ", response[3]);
            Assert.DoesNotContain("ActivityClick " + call.Groups[1].Value + " -", response[3]);
        }

        [Fact]
        public void ChartSettingsOfTheFirstRequest_AreKeptInTheViewStateOnPostBack()
        {
            // notips=1 makes the page render the chart without an image map.
            string html = Page("gantt&notips=1");
            Assert.DoesNotContain("usemap=", html);

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["__EVENTTARGET"] = "btnActivity";
            // The post sends no hfActivity value, only the event target.
            string[] response = PostBack("/app/gantt.axd?chart=gantt&notips=1", html, fields);

            Assert.Equal("200", response[0]);
            // The postback still renders the chart image, and still without a map.
            Assert.Contains("<img id=\"chart\"", response[3]);
            Assert.DoesNotContain("usemap=", response[3]);
        }
    }
}
