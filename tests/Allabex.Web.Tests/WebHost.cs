/*
 * Hosts the site's ASP.NET application in its own application domain and feeds it hand-built
 * requests. Create copies the test assembly into the site's bin folder and returns a cross-domain
 * proxy. Process splits the URL, wraps everything in a Request, hands it to HttpRuntime and blocks
 * until EndOfRequest signals. It returns status, cookie, location and UTF-8 body as a string
 * array. The nested Request serves the whole body as preloaded and records only those four
 * response pieces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// Runs requests through the ASP.NET pipeline of the site, in an application domain made by
    /// ApplicationHost.CreateApplicationHost over a copy of 035_Allabex/web.
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        /// <summary>
        /// physicalDir must already contain a bin folder; the copy overwrites, so a rebuilt test
        /// assembly replaces an older one.
        /// </summary>
        public static WebHost Create(string physicalDir)
        {
            File.Copy(typeof(WebHost).Assembly.Location, Path.Combine(physicalDir, "bin", Path.GetFileName(typeof(WebHost).Assembly.Location)), true);
            // CreateApplicationHost loads WebHost inside the new domain from that bin folder,
            // under the virtual directory "/app" that every request path must begin with.
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/app", physicalDir);
        }

        /// <summary>
        /// A null lease makes the remoting proxy live until its domain unloads, so it is not
        /// disconnected while tests sit idle between requests.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Returns the status code, the Set-Cookie header (or null), the Location header (or null) and the body.
        /// </summary>
        public string[] Process(string verb, string pathAndQuery, string[] headers, byte[] body)
        {
            // Splits at the first '?' only: "/app/a.aspx?x=1&y=?" gives path "/app/a.aspx" and
            // query "x=1&y=?".
            var parts = pathAndQuery.Split(new[] { '?' }, 2);
            var request = new Request(parts[0], parts.Length > 1 ? parts[1] : "", verb, headers, body);
            // The request may finish on another thread, so completion is read from Done rather
            // than from this call returning.
            HttpRuntime.ProcessRequest(request);
            // Waits up to 120 seconds, then throws with the path and query that hung.
            if (!request.Done.WaitOne(120000))
                throw new TimeoutException(pathAndQuery);
            // Callers read this fixed order: status, Set-Cookie, Location, body; the body is
            // always decoded as UTF-8.
            return new[] { request.Status.ToString(), request.SetCookie, request.Location, Encoding.UTF8.GetString(request.Output.ToArray()) };
        }

        class Request : SimpleWorkerRequest
        {
            readonly string path;
            readonly string verb;
            /// <summary>
            /// Case-insensitive, so names differing only in case share one entry and the later
            /// value wins.
            /// </summary>
            readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            readonly byte[] body;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly MemoryStream Output = new MemoryStream();
            /// <summary>
            /// Stays 200 when the pipeline never calls SendStatus.
            /// </summary>
            public int Status = 200;
            /// <summary>
            /// Holds only the last Set-Cookie sent, so when a response sets several cookies, the
            /// earlier ones are lost here.
            /// </summary>
            public string SetCookie;
            public string Location;

            public Request(string path, string query, string verb, string[] headers, byte[] body)
                : base("", query, TextWriter.Null)
            {
                this.path = path;
                this.verb = verb;
                // headers is a flat name, value, name, value array; a trailing name without a
                // value is ignored, and null values are skipped.
                for (var i = 0; i + 1 < headers.Length; i += 2)
                    if (headers[i + 1] != null)
                        this.headers[headers[i]] = headers[i + 1];
                // A null body becomes an empty array; Content-Length is set only for a real body
                // and replaces any caller value, e.g. 12 bytes gives "12".
                this.body = body ?? new byte[0];
                if (body != null)
                    this.headers["Content-Length"] = this.body.Length.ToString();
            }

            public override string GetHttpVerbName() { return verb; }
            /// <summary>
            /// Only the presence of an X-Test-Https header makes the request count as secure; its
            /// value is ignored.
            /// </summary>
            public override bool IsSecure() { return headers.ContainsKey("X-Test-Https"); }
            public override string GetUriPath() { return path; }
            /// <summary>
            /// Rebuilds the raw URL, leaving out the '?' when the query is empty.
            /// </summary>
            public override string GetRawUrl() { return string.IsNullOrEmpty(GetQueryString()) ? path : path + "?" + GetQueryString(); }
            public override string GetFilePath() { return path; }
            public override string GetPathInfo() { return ""; }
            public override string GetFilePathTranslated() { return HostingEnvironment.MapPath(path); }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override int GetPreloadedEntityBodyLength() { return body.Length; }
            public override int GetTotalEntityBodyLength() { return body.Length; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            /// <summary>
            /// Returns nothing to read, since the full body is already handed over as preloaded.
            /// </summary>
            public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

            /// <summary>
            /// Known headers are looked up by their standard name in the same dictionary the caller
            /// filled.
            /// </summary>
            public override string GetKnownRequestHeader(int index)
            {
                string value;
                return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
            }

            public override string GetUnknownRequestHeader(string name)
            {
                string value;
                return headers.TryGetValue(name, out value) ? value : null;
            }

            /// <summary>
            /// Reports only names that are not known headers, so no header is returned through both
            /// paths.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders()
            {
                var list = new List<string[]>();
                foreach (var header in headers)
                    if (GetKnownRequestHeaderIndex(header.Key) < 0)
                        list.Add(new[] { header.Key, header.Value });
                return list.ToArray();
            }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            /// <summary>
            /// HeaderSetCookie and HeaderLocation are the HttpWorkerRequest indexes for those
            /// headers; all other headers are dropped.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderSetCookie)
                    SetCookie = value;
                if (index == HeaderLocation)
                    Location = value;
            }

            /// <summary>
            /// The same two headers can also arrive by name, so both paths fill the same fields.
            /// </summary>
            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                    SetCookie = value;
                if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
                    Location = value;
            }

            /// <summary>
            /// Output arrives in chunks, which are appended in order.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

            /// <summary>
            /// Releases the wait in Process.
            /// </summary>
            public override void EndOfRequest() { Done.Set(); }
        }
    }
}
