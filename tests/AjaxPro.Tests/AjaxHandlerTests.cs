using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Allabex.Web.Tests;
using Xunit;

namespace AjaxPro.Tests
{
    public class WebHostFixture : IDisposable
    {
        const string WebConfig = @"<?xml version=""1.0""?>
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
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "ajaxpro-tests-" + Guid.NewGuid().ToString("N"));
        public readonly WebHost Host;

        /// <summary>A web folder with web.config, bin (this output's dlls) and Login.aspx over TestLoginPage.</summary>
        public WebHostFixture()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "bin"));
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(typeof(WebHost).Assembly.Location), "*.dll"))
                File.Copy(file, Path.Combine(Dir, "bin", Path.GetFileName(file)), true);
            File.WriteAllText(Path.Combine(Dir, "web.config"), WebConfig);
            File.WriteAllText(Path.Combine(Dir, "Login.aspx"),
                "<%@ Page Language=\"C#\" Inherits=\"AjaxPro.Tests.TestLoginPage\" %>\n<html><head runat=\"server\"><title>t</title></head><body><form id=\"form1\" runat=\"server\"></form></body></html>\n");
            Host = WebHost.Create(Dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    public class AjaxHandlerTests : IClassFixture<WebHostFixture>
    {
        const string Url = "/app/ajaxpro/AjaxPro.Tests.TestLoginPage,AjaxPro.Tests.ashx";
        readonly WebHost host;

        public AjaxHandlerTests(WebHostFixture fixture)
        {
            host = fixture.Host;
        }

        string[] Call(string method, string json, string cookie = null)
        {
            return host.Process("POST", Url, new[] { "Content-Type", "application/json; charset=utf-8", "X-AjaxPro-Method", method, "Cookie", cookie }, Encoding.UTF8.GetBytes(json));
        }

        [Fact]
        public void CallWithArgumentsReturnsItsResult()
        {
            var answer = Call("GetUserName", "{\"useNtlm\":true,\"login\":\"ivanov\"}");

            Assert.Equal("200", answer[0]);
            Assert.Equal("{\"value\":\"DOMAIN\\\\ivanov\"}", answer[3]);
        }

        [Fact]
        public void MethodThatThrowsAnswersTheError()
        {
            var answer = Call("CheckPsw", "{}");

            Assert.Equal("{\"error\":{\"Message\":\"Срок действия пароля истёк\",\"Type\":\"System.InvalidOperationException\"}}", answer[3]);
        }

        [Fact]
        public void ReadWriteMethodSeesAndChangesSession()
        {
            var first = Call("AddVisit", "{\"step\":2}");
            var cookie = first[1].Split(';')[0];
            var second = Call("AddVisit", "{\"step\":3}", cookie);

            Assert.Equal("{\"value\":2}", first[3]);
            Assert.Equal("{\"value\":5}", second[3]);
        }

        [Fact]
        public void ReadAndNoneMethodsShareTheSession_AsLoginKeepsUserSession()
        {
            var cookie = Call("AddVisit", "{\"step\":1}")[1].Split(';')[0];

            Call("SetUser", "{\"login\":\"ivanov\"}", cookie);

            Assert.Equal("{\"value\":\"ivanov\"}", Call("GetUser", "{}", cookie)[3]);
        }

        [Fact]
        public void JavaScriptObjectArgumentDeserializesToDate()
        {
            var answer = Call("UpdateDate", "{\"link\":7,\"column\":\"DTBEG\",\"value\":\"2026-12-14T10:00:00.000Z\"}");

            Assert.Equal("{\"value\":\"7.DTBEG=2026-12-14\"}", answer[3]);
        }

        [Fact]
        public void PageGetsProxyScriptThatNamesTypeUnderItsAjaxNamespace()
        {
            var page = host.Process("GET", "/app/Login.aspx", new string[0], null);
            Assert.Contains("src=\"/app/ajaxpro/core.ashx\"", page[3]);
            var src = Regex.Match(page[3], "src=\"(/app/ajaxpro/AjaxPro[^\"]*)\"").Groups[1].Value;
            Assert.Equal(Url, src);

            var proxy = host.Process("GET", src, new string[0], null)[3];

            Assert.Contains("AjaxPro.ns(\"TestLogin\")", proxy);
            Assert.Contains("ns[\"GetUserName\"] = function () { return AjaxPro.invoke(url, \"GetUserName\", [\"useNtlm\",\"login\"], arguments); };", proxy);
            Assert.Contains("AjaxPro.invoke = function", host.Process("GET", "/app/ajaxpro/core.ashx", new string[0], null)[3]);
        }
    }
}
