/*
 * Shows a page reporting that the user's settings are not filled in. On load it registers all
 * shared scripts and adds the jQuery stylesheet once under the jquery_style key. When User.IsError
 * is set, it puts an HTML message into txtShow, with Environment.NewLine inserted twice through
 * {0} and GetUserInfo's text through {1}. When the flag is not set, txtShow keeps its markup
 * value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Allabex.Revizor.Misc;
using Allabex.Core;
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;


public partial class NotFoundUserSettings : System.Web.UI.Page 
{
    
    
    [JavaScriptLoad(ScriptsAllKey.LoadSilverlightWPF, ScriptsAllKey.LoadSystemjs, ScriptsAllKey.LoadControlPageReport, ScriptsAllKey.LoadClassProperty )]
    protected void Page_Load(object sender, EventArgs e)
    {
        // загружаем все скрипты
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Type iClassType = this.GetType();
            Page.ClientScript.RegisterClientScriptBlock(iClassType, "jquery_style", string.Format(@"<link rel=""stylesheet"" href=""{0}"" type=""text/css""></link>",
            WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }

        // информация об ошибки при открытии страницы загрузки
        if(Allabex.Revizor.Misc.User.IsError)
            txtShow.Value = string.Format("<span><p>Не заполнены пользовательские данные!</p><p>Открытие окна невозможно.{0} {0}</p><p> {1}</p><span>", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo());
    }
}
