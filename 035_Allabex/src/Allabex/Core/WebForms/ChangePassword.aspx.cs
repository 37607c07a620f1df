/*
 * Lets the signed-in user replace their password, working from the ConnectionSettings that the
 * login page keeps in session under "UserSession". On the first load, Page_Load registers the
 * client scripts and resolves the return URLs. It then asks AdminController for the minimum
 * length, using a right-to-change check or a need-to-change check depending on whether the query
 * string carries "fromLogin". The length is stored in session so the AJAX methods, called later
 * from the client script, can read it. BtnChangePassword changes the password on the server first
 * and then updates the session copy.
 */
using System;
using System.Web.UI;
using AjaxPro;
using Infragistics.WebUI.WebDataInput;
using Allabex.Core.DomainControllers;
using Allabex.Core.WebResources;

namespace Allabex.Core.WebForms
{
    public partial class ChangePassword : Page
    {
        private AdminController m_adminController = new AdminController();

        protected override PageStatePersister PageStatePersister => new SessionPageStatePersister(this);

		public int MinPasswordLength
		{
			// Unboxing throws if Page_Load has not stored "minLength" in this session yet, so
			// GetMinPasswordLength relies on the page having been loaded first.
			get { return (int)Context.Session["minLength"]; }
			set { Context.Session["minLength"] = value; }
		}

		private Data.ConnectionSettings ConnectionSettingsInstance
		{
			get
			{
				// Yields null when the session has no "UserSession" entry or it holds another
				// type.
				return Context.Session["UserSession"] as Data.ConnectionSettings;
			}

			set
			{
				Context.Session["UserSession"] = value;
			}
		}

		string m_returnUrlSuccess, m_returnUrlFail;
		int m_minLength;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Postbacks skip all setup; the minimum length survives in session rather than in
			// m_minLength.
			if (IsPostBack)
				return;

			if (!Page.ClientScript.IsClientScriptBlockRegistered("ChangePassword"))
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "ChangePassword", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ChangePassword", "js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("UrlHelper"))
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "UrlHelper", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "UrlHelper", "js")));

			Utility.RegisterTypeForAjax(typeof(ChangePassword));
			m_returnUrlSuccess = Request.QueryString.Get("ReturnUrlSuccess");
			m_returnUrlFail = Request.QueryString.Get("ReturnUrlFail");
			// A missing or empty parameter falls back to Navigator.aspx for both outcomes.
			if (string.IsNullOrEmpty(m_returnUrlSuccess))
				m_returnUrlSuccess = "Navigator.aspx";
			if (string.IsNullOrEmpty(m_returnUrlFail))
				m_returnUrlFail = "Navigator.aspx";
      string userName = ConnectionSettingsInstance.UserName;
			if (string.IsNullOrEmpty(userName))
			{
				const string errMsg = "ChangePassword: Не определено имя пользователя";
				Utils.ErrorHelper.ShowAndLogError(errMsg, new Exception(errMsg));
			}

			string rez = string.Empty;

			if (string.IsNullOrEmpty(Request.QueryString.Get("fromLogin")))
			{
				// Without "fromLogin", the user's right to change is checked; both controller
				// calls fill m_minLength through ref.
				bool flag = m_adminController.PswCheckRightToChange(ref m_minLength);
				if (flag == false)
				{
					rez = "Вы не можете сменить свой пароль. Обратитесь к администратору комплекса";
					lblMessage.Text = rez;
					BtnAccept.Enabled = false;
				}
			}
			else {
				m_adminController.PswCheckNeedChange(userName, ref m_minLength);
			}
			MinPasswordLength = m_minLength;
			rez = "Длина нового пароля - минимум " + Allabex.Core.Utils.Utils.GetNumber("символ", m_minLength);
			lblMessage.Text = rez;
		}

	    [AjaxMethod(HttpSessionStateRequirement.Read)]
	    public bool CompareNewAndOldPassword(string password)
	    {
		    // Case-sensitive comparison with the session password; true means the proposed
		    // password equals the current one.
		    return (string.Compare(ConnectionSettingsInstance.Password, password, false) == 0);
	    }

	    [AjaxMethod(HttpSessionStateRequirement.Read)]
		public int GetMinPasswordLength()
		{
			return MinPasswordLength;
		}

		[AjaxMethod(HttpSessionStateRequirement.Read)]
		public bool BtnChangePassword(string newPassword)
		{
			var ctrl = new AdminController();
			try
			{
				// Order matters: if the server change throws, false is returned and the session
				// still holds the old password. Only after success is the session copy updated and
				// the need-change flag reset.
				ctrl.ChangePassword(ConnectionSettingsInstance.Password, newPassword);
				var cs = ConnectionSettingsInstance;
				cs.Password = newPassword;
				ConnectionSettingsInstance = cs;
				ctrl.PswResetNeedChange();
				return true;
			}
			catch (Exception) {
				return false;
			}
		}
	}
}
