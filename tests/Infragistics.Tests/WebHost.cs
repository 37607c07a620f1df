using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace Infragistics.Tests
{
	/// <summary>
	/// Runs test pages in ASP.NET (System.Web of the runtime, here Mono's) in an application made in
	/// a temporary folder: the pages are handlers named in web.config ("grid.axd" and the like).
	/// </summary>
	public sealed class WebApp : IDisposable
	{
		private static WebApp instance;
		private readonly string root;
		private readonly Host host;

		private WebApp()
		{
			root = Path.Combine(Path.GetTempPath(), "igtests-" + Guid.NewGuid().ToString("N"));
			string bin = Path.Combine(root, "bin");
			Directory.CreateDirectory(bin);
			string here = Path.GetDirectoryName(typeof(WebApp).Assembly.Location);
			foreach (string dll in Directory.GetFiles(here, "*.dll"))
				File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)));
			File.WriteAllText(Path.Combine(root, "web.config"),
@"<?xml version=""1.0""?>
<configuration>
  <system.web>
    <compilation debug=""true"" />
    <pages enableEventValidation=""false"" />
    <globalization culture=""ru-RU"" uiCulture=""ru-RU"" />
    <httpHandlers>
      <add verb=""*"" path=""grid.axd"" type=""Infragistics.Tests.GridPage, Infragistics.Tests"" />
      <add verb=""*"" path=""editors.axd"" type=""Infragistics.Tests.EditorsPage, Infragistics.Tests"" />
      <add verb=""*"" path=""nav.axd"" type=""Infragistics.Tests.NavigationPage, Infragistics.Tests"" />
    </httpHandlers>
  </system.web>
</configuration>");
			File.WriteAllText(Path.Combine(root, "markup.aspx"), MarkupPage.Markup);
			host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
			AppDomain.CurrentDomain.DomainUnload += (s, e) => Dispose();
		}

		public static WebApp Instance
		{
			get
			{
				if (instance == null)
					instance = new WebApp();
				return instance;
			}
		}

		public string Get(string page)
		{
			return host.Process(page, null);
		}

		/// <summary>
		/// Posts the form of the last response back with the hidden fields it holds (view state)
		/// and the given fields.
		/// </summary>
		public string PostBack(string page, string html, IDictionary<string, string> fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(html, "<input[^>]*type=\"hidden\"[^>]*>"))
			{
				Match name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
				Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
				if (name.Success)
					form[HttpUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "";
			}
			foreach (KeyValuePair<string, string> f in fields)
				form[f.Key] = f.Value;
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> f in form)
			{
				if (body.Length > 0)
					body.Append('&');
				body.Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
			}
			return host.Process(page, body.ToString());
		}

		public void Dispose()
		{
			try
			{
				Directory.Delete(root, true);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		public class Host : MarshalByRefObject
		{
			public override object InitializeLifetimeService()
			{
				return null;
			}

			public string Process(string page, string postData)
			{
				StringWriter output = new StringWriter();
				HttpRuntime.ProcessRequest(new Request(page, postData, output));
				return output.ToString();
			}
		}

		private class Request : SimpleWorkerRequest
		{
			private readonly byte[] body;

			public Request(string page, string postData, TextWriter output) : base(page, string.Empty, output)
			{
				body = postData == null ? null : Encoding.UTF8.GetBytes(postData);
			}

			public override string GetHttpVerbName()
			{
				return body == null ? "GET" : "POST";
			}

			public override byte[] GetPreloadedEntityBody()
			{
				return body;
			}

			public override int GetPreloadedEntityBodyLength()
			{
				return body == null ? 0 : body.Length;
			}

			public override bool IsEntireEntityBodyIsPreloaded()
			{
				return true;
			}

			public override int ReadEntityBody(byte[] buffer, int size)
			{
				return 0;
			}

			public override string GetKnownRequestHeader(int index)
			{
				if (body != null && index == HeaderContentType)
					return "application/x-www-form-urlencoded; charset=utf-8";
				if (body != null && index == HeaderContentLength)
					return body.Length.ToString();
				return base.GetKnownRequestHeader(index);
			}
		}
	}
}
