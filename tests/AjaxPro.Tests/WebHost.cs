using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AjaxPro.Tests
{
    /// <summary>
    /// Runs requests through the ASP.NET pipeline of an application domain made by
    /// ApplicationHost.CreateApplicationHost over a temp folder (web.config, bin, Login.aspx).
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        public const string WebConfig = @"<?xml version=""1.0""?>
<configuration>
  <system.web>
    <compilation debug=""false"" />
    <sessionState mode=""InProc"" cookieless=""false"" />
    <httpHandlers>
      <add verb=""GET,POST"" path=""ajaxpro/*.ashx"" type=""AjaxPro.AjaxHandlerFactory, AjaxPro.2"" />
    </httpHandlers>
  </system.web>
</configuration>
";

        public static WebHost Create(string physicalDir)
        {
            Directory.CreateDirectory(Path.Combine(physicalDir, "bin"));
            var outputDir = Path.GetDirectoryName(typeof(WebHost).Assembly.Location);
            foreach (var file in Directory.GetFiles(outputDir, "*.dll"))
                File.Copy(file, Path.Combine(physicalDir, "bin", Path.GetFileName(file)), true);
            File.WriteAllText(Path.Combine(physicalDir, "web.config"), WebConfig);
            File.WriteAllText(Path.Combine(physicalDir, "Login.aspx"),
                "<%@ Page Language=\"C#\" Inherits=\"AjaxPro.Tests.TestLoginPage\" %>\n<html><head runat=\"server\"><title>t</title></head><body><form id=\"form1\" runat=\"server\"></form></body></html>\n");
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/app", physicalDir);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Returns the status code, the Set-Cookie header (or null) and the body.
        /// </summary>
        public string[] Process(string verb, string pathAndQuery, string[] headers, string body)
        {
            var parts = pathAndQuery.Split(new[] { '?' }, 2);
            var request = new Request(parts[0], parts.Length > 1 ? parts[1] : "", verb, headers, body);
            HttpRuntime.ProcessRequest(request);
            if (!request.Done.WaitOne(60000))
                throw new TimeoutException(pathAndQuery);
            return new[] { request.Status.ToString(), request.SetCookie, Encoding.UTF8.GetString(request.Output.ToArray()) };
        }

        class Request : SimpleWorkerRequest
        {
            readonly string path;
            readonly string verb;
            readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            readonly byte[] body;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly MemoryStream Output = new MemoryStream();
            public int Status = 200;
            public string SetCookie;

            public Request(string path, string query, string verb, string[] headers, string body)
                : base("", query, TextWriter.Null)
            {
                this.path = path;
                this.verb = verb;
                for (var i = 0; i + 1 < headers.Length; i += 2)
                    this.headers[headers[i]] = headers[i + 1];
                this.body = body == null ? new byte[0] : Encoding.UTF8.GetBytes(body);
                if (body != null)
                    this.headers["Content-Length"] = this.body.Length.ToString();
            }

            public override string GetHttpVerbName() { return verb; }
            public override string GetUriPath() { return path; }
            public override string GetFilePath() { return path; }
            public override string GetPathInfo() { return ""; }
            public override string GetFilePathTranslated() { return HostingEnvironment.MapPath(path); }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override int GetPreloadedEntityBodyLength() { return body.Length; }
            public override int GetTotalEntityBodyLength() { return body.Length; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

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

            public override string[][] GetUnknownRequestHeaders()
            {
                var list = new List<string[]>();
                foreach (var header in headers)
                    if (GetKnownRequestHeaderIndex(header.Key) < 0)
                        list.Add(new[] { header.Key, header.Value });
                return list.ToArray();
            }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderSetCookie)
                    SetCookie = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                    SetCookie = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

            public override void EndOfRequest() { Done.Set(); }
        }
    }
}
