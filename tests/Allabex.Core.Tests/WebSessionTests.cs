/*
 * Checks that the pages' session carries the logged-in user to controllers built without
 * arguments. NewRequest builds an HttpContext with an empty in-process session. The test stores
 * ConnectionSettings under "UserSession", connects with them, and then reads them back through
 * ConnectionSettings.Current, the project class and AdminController. A second, empty request shows
 * those lookups no longer find a user. Dispose clears the static HttpContext.Current and
 * AfterConnect so no other test sees them.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// The pages keep the user in Session["UserSession"]; the controllers without arguments
    /// (project class, main menu, password) read the user from there.
    /// </summary>
    public class WebSessionTests : IClassFixture<TestDatabase>, IDisposable
    {
        public WebSessionTests(TestDatabase db)
        {
            // Licence ten days ahead, so the CheckLicenseDate hook passes on connect.
            db.Execute("DELETE FROM license");
            db.Execute("INSERT INTO license (license_date) VALUES (current_date + 10)");
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            RegController.AfterConnect = null;
        }

        private static HttpContext NewRequest()
        {
            // A request with a null output writer, plus a new session (timeout 20 minutes, cookie
            // mode, in-process) attached to it, so Session works outside a web server.
            var context = new HttpContext(new HttpRequest("Login.aspx", "http://127.0.0.1/Login.aspx", string.Empty), new HttpResponse(TextWriter.Null));
            var session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                                                        20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            return context;
        }

        [Fact]
        public void TheLoggedInUserOfTheSessionReachesTheControllers()
        {
            HttpContext.Current = NewRequest();
            var connection = new ConnectionSettings { UserName = "admin", Password = "admin", ClientId = "PC-WEB", AppName = string.Empty };
            HttpContext.Current.Session["UserSession"] = connection;
            // The controller gets the very object stored in the session. GetUserType and
            // SetComplex run before the hook is set and Connect is called.
            var ctrl = new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);
            ctrl.GetUserType();
            ctrl.SetComplex(1, "Ревизор", "web");
            RegController.AfterConnect = DatabaseController.CheckLicenseDate;
            ctrl.Connect();

            // ConnectionSettings.Current resolves to the session's own object, not a copy.
            Assert.Same(connection, ConnectionSettings.Current);
            Assert.Equal("MAINMENU", ProjectClassController.ProjectClass.MainMenuQuery);
            int minLength = 0;
            Assert.True(new AdminController().PswCheckRightToChange(ref minLength));

            // A new request has an empty session, so Current is null and ProjectClass throws
            // InvalidOperationException.
            HttpContext.Current = NewRequest();
            Assert.Null(ConnectionSettings.Current);
            Assert.Throws<InvalidOperationException>(() => ProjectClassController.ProjectClass);
        }
    }
}
