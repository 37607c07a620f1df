/*
 * Shows a session-held dictionary of integer keys and names in an editable grid, one row per
 * entry, with the key in a hidden LINK column and the name in an editable NAME column. PageId ties
 * the pieces together: ListItems reads and writes its dictionary under a session key built from
 * it, so different PageId values keep separate lists. Page_Load rebuilds the table and rebinds the
 * grid on every request, postbacks included, and the grid allows adding and deleting rows but not
 * sorting.
 */
using System.Web.UI;

/// <summary>
/// Страничка ввода Списка элементов формы
/// </summary>
public class Plugins_Misc_FormItems : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Controls

    /// <summary>
    /// Заголовок страницы
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    /// <summary>
    /// Панель инструментов
    /// </summary>
    protected Allabex.Core.WebControls.KSWebToolbar toolbarSettings;

    /// <summary>
    /// Грид элементов
    /// </summary>
    protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwg;

    /// <summary>
    /// Кнопка "Ок"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnOK;

    /// <summary>
    /// Кнопка "Выход"
    /// </summary>
    protected System.Web.UI.WebControls.Button btnExit;

    /// <summary>
    /// Главная форма
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    #endregion

    #region Properties
    /// <summary>
    /// Класс профиля пользовательских настроек страницы
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Класс приложения
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    
    /// <summary>
    /// The session key is "ListItems" followed by PageId, so PageId "7" gives "ListItems7". The
    /// getter returns null when nothing is stored there.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, string> ListItems
    {
        get
        {
            string strKey = string.Format("ListItems{0}", PageId);
            return (System.Collections.Generic.Dictionary<int, string>)Page.Session[strKey];
        }
        set
        {
            string strKey = string.Format("ListItems{0}", PageId);
            Page.Session[strKey] = value;
        }
    }
	
	/// <summary>
    /// Читаем PageId из QueryString. 
    /// Если его нет, то читаем его из сессии.
    /// </summary>
    public string PageId
    {
        get
        {
            string res;
            // If reading the query string throws, the id comes from the session entry instead, and
            // that can be null. A missing query parameter gives an empty string, not null.
            try
            {
                res = Request.QueryString["PageId"];
            }
            catch
            {
                return Page.Session["PageId_PageDictionaryEdit"] as string;
            }
            return res ?? string.Empty;
        }
    }
    #endregion

    [Allabex.Revizor.Web.UI.Scipts.JavaScriptLoad(Allabex.Revizor.Web.UI.Scipts.ScriptsAllKey.KeyUtils)]
    protected void Page_Load(object sender, System.EventArgs e)
    {
        Title = Allabex.Revizor.Web.UI.Utils.Misc.PadString(Title);
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

        // A null from ListItems becomes an empty dictionary, so the grid binds to an empty table
        // instead of failing.
        System.Collections.Generic.Dictionary<int, string> dic = ListItems ?? new System.Collections.Generic.Dictionary<int, string>();

        System.Data.DataTable dt = new System.Data.DataTable();
        dt.Columns.Add("LINK", typeof(int));
        dt.Columns.Add("NAME", typeof(string));

        foreach (System.Collections.Generic.KeyValuePair<int, string> kvp in dic)
        {
            // The table has no primary key, so LoadDataRow adds each pair as a new row, and
            // passing true marks it accepted.
            dt.LoadDataRow(new object[] { kvp.Key, kvp.Value }, true);
        }
        
        uwg.DataSource = dt;

        // Binding must come before the layout settings below, because the LINK and NAME columns
        // they look up by key are created by this bind.
        uwg.DataBind();

        uwg.DisplayLayout.AllowDeleteDefault = Infragistics.WebUI.UltraWebGrid.AllowDelete.Yes;
        uwg.DisplayLayout.AllowAddNewDefault = Infragistics.WebUI.UltraWebGrid.AllowAddNew.Yes;
        uwg.DisplayLayout.AllowSortingDefault = Infragistics.WebUI.UltraWebGrid.AllowSorting.No;

        uwg.DisplayLayout.Bands[0].ColHeadersVisible = Infragistics.WebUI.UltraWebGrid.ShowMarginInfo.No;
        // LINK is hidden but still travels with each row. NAME fills the width and is the column
        // explicitly set as editable.
        uwg.DisplayLayout.Bands[0].Columns.FromKey("LINK").Hidden = true;
        uwg.DisplayLayout.Bands[0].Columns.FromKey("NAME").Width = System.Web.UI.WebControls.Unit.Percentage(100);
        uwg.DisplayLayout.Bands[0].Columns.FromKey("NAME").AllowUpdate = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
    }
}
