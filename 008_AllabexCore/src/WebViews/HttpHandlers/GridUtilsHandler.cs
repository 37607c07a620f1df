using System.Web;
using System.Web.SessionState;
using Allabex.Core.Data;
using Allabex.Core.WebViews.Utils;

namespace Allabex.Core.WebViews.HttpHandlers
{
    public class GridUtilsHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Handles HTTP requests used by UltraWebGridUtils javascript library.
        /// </summary>
        /// <param name="context">The <see cref="HttpContext"/> object for the current request.</param>
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;

            // Only requests carrying a non-empty "GridUtilsHandler" header are handled; any other
            // request gets an empty response.
            if (!string.IsNullOrEmpty(request.Headers["GridUtilsHandler"])) {
                // Request is a web service call

                string ugSettings = request.Form["gridsettings"];
                string mask = request.Form["mask"];
                string profileSessionId = request.Form["profilesessionid"];

                string profileKey;
                // With a session id the key becomes "GRID_" plus the session value, e.g. a session
                // value "Docs" gives "GRID_Docs"; a missing session value yields just "GRID_".
                if (!string.IsNullOrEmpty(profileSessionId)) {
                    // ProfileSessionId was specified
                    profileKey = string.Format("GRID_{0}", context.Session[profileSessionId] as string);
                }
                else {
                    // No ProfileSessionId was specified
                    profileKey = request.Form["profilekey"];
                }
                GridUtils.SaveProfile(ugSettings, profileKey, mask);
            }
        }

        /// <summary>
        /// The handler keeps no per-request state, so one instance can serve many requests.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }
    }
}
