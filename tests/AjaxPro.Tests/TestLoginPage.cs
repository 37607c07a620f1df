using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro.Tests
{
    /// <summary>
    /// A page of the same shape as the web application's Login page: registers itself for Ajax in
    /// Page_Load and carries [AjaxMethod] members that take arguments, throw, and use Session.
    /// </summary>
    [AjaxNamespace("TestLogin")]
    public class TestLoginPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(TestLoginPage));
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetUserName(bool useNtlm, string login)
        {
            return useNtlm ? "DOMAIN\\" + login : login;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool CheckPsw()
        {
            throw new InvalidOperationException("Срок действия пароля истёк");
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int AddVisit(int step)
        {
            var visits = Session["Visits"] == null ? 0 : (int)Session["Visits"];
            Session["Visits"] = visits + step;
            return visits + step;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void SetUser(string login)
        {
            HttpContext.Current.Session["UserSession"] = login;
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public string GetUser()
        {
            return HttpContext.Current.Session["UserSession"] as string;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string UpdateDate(int link, string column, JavaScriptObject value)
        {
            var dt = (DateTime)JavaScriptDeserializer.Deserialize(value, typeof(DateTime));
            return string.Format("{0}.{1}={2:yyyy-MM-dd}", link, column, dt);
        }
    }
}
