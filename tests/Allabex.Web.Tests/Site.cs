using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The site of 035_Allabex/web copied to a temp folder, over a new PostgreSQL database with the
    /// schema and seed of Allabex.Core (server from ALLABEX_TEST_PG, as test.sh sets it), run in-process.
    /// </summary>
    public class Site : IDisposable
    {
        readonly string m_admin;
        readonly string m_database = "allabex_web_" + Guid.NewGuid().ToString("N");
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "allabex-web-tests-" + Guid.NewGuid().ToString("N"));
        public readonly WebHost Host;
        public readonly string ConnectionString;

        public Site()
        {
            // Mono restarts a site on the late change notices of its freshly copied files, and a
            // restart drops the sessions (without Session_End): the sites of the tests are not watched.
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            m_admin = Environment.GetEnvironmentVariable("ALLABEX_TEST_PG");
            if (string.IsNullOrEmpty(m_admin))
                throw new InvalidOperationException("ALLABEX_TEST_PG is not set: start PostgreSQL as test.sh does");
            var root = RepoRoot();
            Execute(m_admin, string.Format("CREATE DATABASE {0} ENCODING 'UTF8' TEMPLATE template0", m_database));
            ConnectionString = new NpgsqlConnectionStringBuilder(m_admin) { Database = m_database }.ConnectionString;
            Execute(ConnectionString, File.ReadAllText(Path.Combine(root, "Allabex.Core", "Data", "schema.sql")));

            Copy(Path.Combine(root, "035_Allabex", "web"), Dir);
            var config = Path.Combine(Dir, "web.config");
            File.WriteAllText(config, Configure(Regex.Replace(File.ReadAllText(config), "name=\"Allabex\" connectionString=\"[^\"]*\"",
                "name=\"Allabex\" connectionString=\"" + ConnectionString + "\"")));
            Host = WebHost.Create(Dir);
        }

        /// <summary>
        /// The site's web.config as a derived site needs it (called before the site starts).
        /// </summary>
        protected virtual string Configure(string config)
        {
            return config;
        }

        /// <summary>
        /// Writes a licence row valid for a month (the licence check of the login then passes).
        /// </summary>
        public void WriteLicence()
        {
            Execute(ConnectionString, "INSERT INTO license (license_date) VALUES (current_date + 30)");
        }

        /// <summary>
        /// A browser logged in as the login page logs in (AjaxPro) that has opened the main frame,
        /// whose start-up plug-in stores the user's data.
        /// </summary>
        public Browser LoggedIn(string login = "admin", string password = "admin")
        {
            var browser = new Browser(this);
            Xunit.Assert.Equal("{\"value\":\"\"}", LoginTests.Connect(browser, login, password).Body);
            browser.Get("/app/Navigator.aspx");
            return browser;
        }

        public object Scalar(string sql)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
            NpgsqlConnection.ClearAllPools();
            try { Execute(m_admin, string.Format("DROP DATABASE IF EXISTS {0} WITH (FORCE)", m_database)); } catch (NpgsqlException) { }
        }

        static void Execute(string connectionString, string sql)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        static string RepoRoot()
        {
            var dir = Path.GetDirectoryName(typeof(Site).Assembly.Location);
            while (dir != null && !File.Exists(Path.Combine(dir, "Allabex.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (var dir in Directory.GetDirectories(from))
            {
                var name = Path.GetFileName(dir);
                if (name != "Logs" && name != "temp")
                    Copy(dir, Path.Combine(to, name));
            }
        }
    }

    /// <summary>
    /// One user's browser: keeps the session cookie; gets pages and calls the pages' AjaxPro methods.
    /// </summary>
    public class Browser
    {
        readonly WebHost m_host;
        string m_cookie;

        public Browser(Site site)
        {
            m_host = site.Host;
        }

        public Response Get(string path)
        {
            return Send("GET", path, new string[0], null);
        }

        /// <summary>
        /// A GET over HTTPS (the request says it is secure).
        /// </summary>
        public Response GetSecure(string path)
        {
            return Send("GET", path, new[] { "X-Test-Https", "1" }, null);
        }

        /// <summary>
        /// A list utility (ListUtilsHandler) called as the lists' scripts call it.
        /// </summary>
        public Response ListUtils(string pageId, string action, string args)
        {
            return Post("/app/ListUtilsHandler.axd?pageid=" + pageId + "&action=" + action + "&" + args,
                new[] { "ListUtilsHandler", "1" }, "");
        }

        public Response Post(string path, string[] headers, string form)
        {
            var all = new string[headers.Length + 2];
            headers.CopyTo(all, 0);
            all[headers.Length] = "Content-Type";
            all[headers.Length + 1] = "application/x-www-form-urlencoded";
            return Send("POST", path, all, Encoding.UTF8.GetBytes(form));
        }

        /// <summary>
        /// Calls an AjaxPro method of a page type of the site ("Namespace.Type") as its client proxy does.
        /// </summary>
        public Response Ajax(string type, string method, string json)
        {
            return Send("POST", "/app/ajaxpro/" + type + ",App_Code.ashx",
                new[] { "Content-Type", "application/json; charset=utf-8", "X-AjaxPro-Method", method }, Encoding.UTF8.GetBytes(json));
        }

        Response Send(string verb, string path, string[] headers, byte[] body)
        {
            var all = new string[headers.Length + 2];
            headers.CopyTo(all, 0);
            all[headers.Length] = "Cookie";
            all[headers.Length + 1] = m_cookie;
            var answer = m_host.Process(verb, path, all, body);
            if (answer[1] != null && answer[1].StartsWith("ASP.NET_SessionId"))
                m_cookie = answer[1].Split(';')[0];
            return new Response { Status = int.Parse(answer[0]), Location = answer[2], Body = answer[3] };
        }
    }

    public class Response
    {
        public int Status;
        public string Location;
        public string Body;
    }
}
