/*
 * Drives user sign-in: Page_Load emits an ActiveX object tag and the script and style blocks on
 * every request. On the first GET only, it also warns about the browser, clears the session and
 * prefills the user under NTLM. The client then calls the AJAX methods in sequence. GetComplex
 * builds ConnectionSettings, stores it in session under "UserSession" and returns the complex
 * list. SetComplex selects one of them, and Authorize connects through Start and TryAuthorization
 * using that session object, then writes a user-name cookie. Flags such as IsNTLM, IsDirectWorking
 * and IsOffline go to the shared SystemSettings instance, and RegController.AfterConnect and
 * RCalculator.Extentions are static.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Allabex.Core.Calculator.Functions;
using Allabex.Core.Configuration;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.Exceptions;
using Allabex.Core.DomainObjects;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using Allabex.Core.WebResources;
using Allabex.Revizor.Functions;
using Allabex.Revizor.Misc;

namespace Allabex.Core.WebForms
{
	public partial class Login : System.Web.UI.Page
	{
		/// <summary>
		/// Reads the first line of "&lt;path&gt;.version"; any read failure or an empty line yields
		/// "", otherwise a fragment, e.g. "1.2" becomes "#version=1.2".
		/// </summary>
		private static string GetFileVersion(string pathToFile)
		{
			var versionFile = string.Format("{0}.version", pathToFile);
			string version;
			try
			{
				using (var fs = new System.IO.StreamReader(versionFile))
				{
					version = fs.ReadLine();
					fs.Close();
				}
			}
			catch (Exception)
			{
				version = null;
			}

			if (version != null && version != "")
				version = string.Format("#version={0}", version);
			else
				version = "";
			return version;
		}

		protected override PageStatePersister PageStatePersister
		{
			get { return new SessionPageStatePersister(this); }
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			var t = GetType();
			string fileVersion;

			if (!Page.ClientScript.IsClientScriptBlockRegistered("IDRequester"))
			{
				// Replace runs on the format string before formatting, so only the literal's
				// separators are converted; with MapPath "C:\site" the file read is
				// "C:\site\ActiveX\IDRequester.cab.version".
				fileVersion = GetFileVersion(string.Format("{0}\\ActiveX\\IDRequester.cab".Replace('\\', System.IO.Path.DirectorySeparatorChar), Server.MapPath("")));
				// The codebase is the relative cab URL plus the version fragment, e.g.
				// "ActiveX/IDRequester.cab#version=1.2", so the browser can compare it with the
				// installed control.
				Page.ClientScript.RegisterClientScriptBlock(t, "IDRequester",
					string.Format(@"<object id=""IDRequester"" 
                                                                            classid='CLSID:51446219-AEED-4E58-B4AB-D64D35A3FE2A' 
		                                                                    codebase='{0}{1}'
                                                                            height='32' style='display: none' 
                                                                            width='32'></object>", "ActiveX/IDRequester.cab", fileVersion));
			}

			// These blocks are registered before the postback check, so they are emitted on
			// postbacks as well; jQuery is registered before the UI plugins that follow.
			if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery"))
				Page.ClientScript.RegisterClientScriptBlock(t, "jquery", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery-1.9.1.min", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("core"))
				Page.ClientScript.RegisterClientScriptBlock(t, "core", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.core", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("dialog"))
				Page.ClientScript.RegisterClientScriptBlock(t, "dialog", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.dialog", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("draggable"))
				Page.ClientScript.RegisterClientScriptBlock(t, "draggable", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.draggable", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("resizable"))
				Page.ClientScript.RegisterClientScriptBlock(t, "resizable", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.resizable", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
				Page.ClientScript.RegisterClientScriptBlock(t, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_watermark"))
				Page.ClientScript.RegisterClientScriptBlock(t, "jquery_watermark", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery.watermark.min", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("common_script"))
				Page.ClientScript.RegisterClientScriptBlock(t, "common_script", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "common", "js")));

			// Everything below runs only on the first GET.
			if (IsPostBack)
				return;

			Loggers.Main.Info("Регистрация пользователя");

			var browserCaps = Request.Browser;
			// The flag ends true only for IE with major version 6 or 7, or major 5 with minor 0.5;
			// every other browser or version shows the warning.
			var flag = browserCaps.Browser.ToUpper() == "IE";
			if (flag)
				flag = browserCaps.MajorVersion == 6 || browserCaps.MajorVersion == 7 || browserCaps.MajorVersion == 5 && browserCaps.MinorVersion == 0.5;
			if (!flag)
				SetMessage("Внимание!!! Для корректной работы приложения необходимо использовать <B>Internet Explorer</B>  версии <B>5.5</B> и выше!");

			// Clears all session keys, including "UserSession", so a new sign-in starts without a
			// connection.
			System.Web.HttpContext.Current.Session.RemoveAll();

			Utility.RegisterTypeForAjax(typeof(Login));
			if (Request.Browser.Cookies && !IsPostBack)
			{
				var userCookie = Request.Cookies[!String.IsNullOrEmpty(SystemSettings.Instance.UserApplicationName)
				                                 	? SystemSettings.Instance.UserApplicationName
				                                 	: ""];
			}

			// Under NTLM the user box shows the identity the request runs under, and the password
			// box is emptied.
			if (SystemSettings.Instance.IsNTLM)
			{
				var wi = System.Security.Principal.WindowsIdentity.GetCurrent();
				user.Text = wi.Name;
				password.Text = "";
			}

			// The client DoLogin result decides whether the button posts back.
			BtnAccept.OnClientClick = "return DoLogin();";

			SetFocus("Login");
		}

		/// <summary>
		/// Shows the text in the control with ID "Message" when it is a Label, otherwise logs an
		/// error.
		/// </summary>
		void SetMessage(string _value)
		{
			var obj = FindControl("Message");
			obj.Visible = true;
			if (obj != null && obj is Label)
			{
				((Label)obj).Text = _value;
			}
			else
			{
				Loggers.Main.Error("Ошибки поиска Label, Возможно была модификация кода");
			}
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public string Authorize(string Login, string Password, string Path)
		{
			string message = "";
			try
			{
				Session["ServerPath"] = Path;
				Loggers.Main.Info("Проверка прав");
				new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);

				if (String.IsNullOrEmpty(Start()))
				{
					Loggers.Main.Info("Регистрация успешна");
				}
				if (HttpContext.Current.Request.Browser.Cookies)
				{
					// The cookie is named after UserApplicationName, or "" when that is empty, and
					// lasts 20 days.
					HttpCookie userCookie = new HttpCookie(!String.IsNullOrEmpty(SystemSettings.Instance.UserApplicationName)
					                                       	? SystemSettings.Instance.UserApplicationName
					                                       	: "");
					userCookie.Values.Add("UserName", Login);
					userCookie.Expires = DateTime.Now.AddDays(20);
					HttpContext.Current.Response.Cookies.Add(userCookie);
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				Loggers.Main.Error("Внимание ошибка:", ex);
				message = ex.Message;
			}
			return message;
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public string GetUserName(bool useNtlm)
		{
			if (useNtlm)
			{
				var wi = System.Security.Principal.WindowsIdentity.GetCurrent();
				return wi.Name;
			}
			else
				return SystemSettings.Instance.UserName;
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public object GetComplex(string Login, string Password, bool useNtlm, bool isDirectWorking, string ComputerID)
		{
			var connection = new ConnectionSettings();
			connection.UserName = Login;
			connection.Password = Password;
			connection.ClientId = ComputerID;
			
			connection.AppName = String.Empty;
			Allabex.Core.Configuration.SystemSettings.Instance.IsNTLM = useNtlm;
			Allabex.Core.Configuration.SystemSettings.Instance.IsDirectWorking = isDirectWorking;
			var ctrl = new RegController(connection);

			HttpContext.Current.Session["UserSession"] = connection;

			try
			{
				ctrl.GetUserType();
			}
			catch (IncorrectSqlResultException e)
			{
				throw new AuthorizationException(e.Message, e);
			}

			try
			{
				ctrl.TestCollation();
			}
			catch (IncorrectSqlResultException e)
			{
				HttpContext.Current.Session["UserSession"] = null;
				throw new AuthorizationException(e.Message, e);
			}

			Complex complex;
			try
			{
				complex = ctrl.GetComplexList("web");
			}
			catch (IncorrectSqlResultException e)
			{
				throw new AuthorizationException(e.Message, e);
			}
			HttpContext.Current.Session["UserSession"] = connection;

		  // Replaces the static calculator function list on every successful call.
		  RCalculator.Extentions = new List<Type> {
          typeof (Allabex.Core.Calculator.Functions.Functions),
          typeof (FunctionsKS),
          typeof (FunctionsRKS)
        };
      
			return complex;
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public void SetComplex(Complex complex, string complexName)
		{
			var ctrl = new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);
			// The value stored in complex under complexName is used as a shift count, e.g. 3 gives
			// the mask 8.
			ctrl.SetComplex(1 << complex[complexName], complexName, "web");
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public void Disconnect()
		{
			var ctrl = new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);
			ctrl.Disconnect(false);
		}

		/// <summary>
		/// Always returns "" when it returns at all; a connect failure propagates and IsOffline
		/// stays unchanged.
		/// </summary>
		string Start()
		{
			try
			{
				TryAuthorization();
				Configuration.SystemSettings.Instance.IsOffline = false;
			}
			catch (Exception)
			{
			    throw;
			}
			return string.Empty;
		}

		void TryAuthorization()
		{
			RegController ctrl = new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);
            // The static hook is set before Connect so the license date check runs after the
            // connection is made.
            RegController.AfterConnect = Allabex.Revizor.DomainControllers.DatabaseController.CheckLicenseDate;
			ctrl.Connect();
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public bool WriteToLog(string logMessage, String Type)
		{
			try
			{
				// "Err" logs an error; any other value, null included, logs as info. false is
				// returned only if logging throws.
				switch (Type)
				{
					case "Info":
						Loggers.Main.Info(logMessage);
						break;
					case "Err":
						Loggers.Main.Error(logMessage);
						break;
					default:
						Loggers.Main.Info(logMessage);
						break;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

        [AjaxMethod(HttpSessionStateRequirement.Read)]
		public bool CheckPsw()
		{
			RegController controller = new RegController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);
			int expired;
			// Only the boolean result is passed on; the expired count is discarded.
			return controller.CheckPsw(out expired);
		}

	}
}
