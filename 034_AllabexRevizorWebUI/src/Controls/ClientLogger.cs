/*
 * A server control that, on pre-render, injects an embedded JavaScript logger and a startup script
 * that builds a logger for the page. The script sends browser errors to ClientLogger.axd, tagged
 * with the current session ID. Both scripts are keyed by the control's type and a fixed name, so
 * several instances on one page emit them once.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
namespace Allabex.Revizor.Web.UI.Controls
{
    public class ClientLogger : System.Web.UI.Control
    {
        private static string ReadResourceString(string resourceName)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The name must match a manifest resource of this assembly exactly; otherwise there is
            // no stream to read.
            using (StreamReader stmReader = new StreamReader(myAssembly.GetManifestResourceStream(resourceName)))
            {
                string ret = stmReader.ReadToEnd();
                stmReader.Close();
                return ret;
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Session is null where session state is off, so the script then gets an empty ID.
            string sessionID = (this.Context.Session != null) ? this.Context.Session.SessionID : String.Empty;
            // The doubled braces escape String.Format and yield a JavaScript object literal such
            // as {handlerUrl:'/app/ClientLogger.axd',sessionID:'abc'}.
            string configParams = String.Format("{{handlerUrl:'{0}',sessionID:'{1}'}}", ResolveClientUrl("~/ClientLogger.axd"), sessionID);

            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
            // This bootstrap script is registered as a startup script so it runs after the resource
            // script below.
            strBuild.AppendFormat("var logger = new ClientLogger({0});", configParams);
            strBuild.AppendLine();
            strBuild.AppendLine("var errorEventHandler =  function(message, url, line) {logger.Log(message, url, line); };");
            strBuild.AppendLine();
            // There are three ways to hook errors: attachEvent where the browser has it, otherwise
            // chaining an existing onerror, otherwise plain assignment.
            strBuild.AppendLine("if(window.attachEvent){");
            strBuild.AppendLine("  window.attachEvent('onerror', errorEventHandler);");
            strBuild.AppendLine("}");
            strBuild.AppendLine("else if(window.onerror != null){");
            // The existing handler is kept in a variable so the wrapper can call it after logging,
            // and page handlers still run.
            strBuild.AppendLine("  var originalOnError = window.onerror;");
            strBuild.AppendLine("  window.onerror = function(message, url, line) {errorEventHandler(message,url,line); originalOnError(message,url, line);};");
            strBuild.AppendLine("}");
            strBuild.AppendLine("else{");
            strBuild.AppendLine("  window.onerror = errorEventHandler;");
            strBuild.AppendLine("}");
            string scriptText = ReadResourceString("Allabex.Core.Web.UI.Controls.ClientLogger.js");

            Type nsType = this.GetType();
            System.Web.UI.ClientScriptManager scriptMgr = this.Page.ClientScript;
        
            // The checks use the same type and key as the registrations, so a second control on
            // the page finds them already present.
            if (!scriptMgr.IsClientScriptBlockRegistered(nsType, "Allabex.Core.Web.UI.Controls.ClientLogger.js"))
            {
                scriptMgr.RegisterClientScriptBlock(nsType, "Allabex.Core.Web.UI.Controls.ClientLogger.js", scriptText, true);
            }
            if (!scriptMgr.IsStartupScriptRegistered(nsType, "Allabex.Core.Web.UI.Controls.ClientLogger.Init"))
            {
                scriptMgr.RegisterStartupScript(nsType, "Allabex.Core.Web.UI.Controls.ClientLogger.Init", strBuild.ToString(), true);
            }
        }

       
    }
}
