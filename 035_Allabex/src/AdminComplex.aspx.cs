/*
 * Lists users and groups in two grids for access administration. InitializeComponent configures
 * the view and wires each grid's data-source and layout events. GetData fills the view through
 * UsersController's BuildDataModel, ConfigureView and Draw, and the data-source handlers bind the
 * view's user and group lists to the grids. The layout handlers show only the name and note
 * columns. OnLoadComplete gives each non-empty grid a selected, active row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Utils = Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.WebResources;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.DomainControllers.Access;
using Allabex.Core.WebViews;
using Allabex.Core.Multithreading;

/// <summary>
/// Класс формы управления доступом.
/// </summary>
public partial class AdminComplex : System.Web.UI.Page
{
	/// <summary>
	/// Название колонки UserId
	/// </summary>
	private const string COL_UID = "USERID";

	/// <summary>
	/// Название колонки NAME
	/// </summary>
	private const string COL_NAME = "NAME";
	/// <summary>
	/// Название колонки NOTE
	/// </summary>
	private const string COL_NOTE = "NOTE";

	protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgUsers;
	protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgGroups;
	protected Infragistics.WebUI.UltraWebTab.UltraWebTab uwtAccessList;
	protected System.Web.UI.WebControls.Button BtnSave;
	protected System.Web.UI.WebControls.Button BtnColse;
	protected System.Web.UI.HtmlControls.HtmlForm RevizEdit;

	private WebUsersViewUI view = new WebUsersViewUI();
	protected readonly UsersController m_controller = new UsersController();

	/// <summary>
	/// Событие инициализации формы.
	/// </summary>
	/// <param name="e">Аргументы события.</param>
	protected override void OnInit(EventArgs e)
	{

		// Wiring runs before base.OnInit, so the grid handlers are attached before the page's Init
		// event is raised.
		this.InitializeComponent();
		base.OnInit(e);
	}

	/// <summary>
	/// Инициализация компонентов.
	/// </summary>
	private void InitializeComponent()
	{
		this.view.Configure();

        uwgUsers.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgUsers_InitializeDataSource);
        uwgUsers.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgUsers_InitializeLayout);
        uwgGroups.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgGroups_InitializeDataSource);
        uwgGroups.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgGroups_InitializeLayout);
	}

	#region Event Handlers

	private void uwgUsers_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
	{
		// On postback the model is rebuilt before binding, so the list is filled whenever this
		// event fires. Page_Load also calls GetData, so a postback builds the model more than
		// once.
		if (this.Page.IsPostBack)
			GetData();
		// This binds m_usersList as the last GetData left it.
		if (this.uwgUsers != null)
			this.uwgUsers.DataSource = this.view.m_usersList;
	}

	private void uwgGroups_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
	{
		if (this.Page.IsPostBack)
			GetData();
		if (this.uwgGroups != null)
			this.uwgGroups.DataSource = this.view.m_groupList;
	}

	/// <summary>
	/// Событие инициализации таблицы.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы события.</param>
    protected void uwgUsers_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        Allabex.Core.WebViews.Utils.GridUtils.LocalizeGrid(uwgUsers);
		// Columns are matched to NAME and NOTE ignoring case and get 30% and 70% of the width.
		// Every other column, USERID included, is hidden.
		foreach (UltraGridColumn c in this.uwgUsers.DisplayLayout.Bands[0].Columns)
		{
			if (string.Compare(c.Key, COL_NAME, StringComparison.OrdinalIgnoreCase) == 0)
			{
				c.Width = System.Web.UI.WebControls.Unit.Parse("30%");
				c.Header.Caption = "Имя";
			}
			else if (string.Compare(c.Key, COL_NOTE, StringComparison.OrdinalIgnoreCase) == 0)
			{
				c.Width = System.Web.UI.WebControls.Unit.Parse("70%");
				c.Header.Caption = "Примечание";
			}
			else
				c.Hidden = true;
		}
	}

	/// <summary>
	/// Событие инициализации таблицы.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы события.</param>
    protected void uwgGroups_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        Allabex.Core.WebViews.Utils.GridUtils.LocalizeGrid(uwgGroups);
		// The same column rules as the users grid apply: only NAME and NOTE stay visible.
		foreach (UltraGridColumn c in this.uwgGroups.DisplayLayout.Bands[0].Columns)
		{
			if (string.Compare(c.Key, COL_NAME, StringComparison.OrdinalIgnoreCase) == 0)
			{
				c.Width = System.Web.UI.WebControls.Unit.Parse("30%");
				c.Header.Caption = "Имя";
			}
			else if (string.Compare(c.Key, COL_NOTE, StringComparison.OrdinalIgnoreCase) == 0)
			{
				c.Width = System.Web.UI.WebControls.Unit.Parse("70%");
				c.Header.Caption = "Примечание";
			}
			else
				c.Hidden = true;
		}
	}

	#endregion

	/// <summary>
	/// Если undefined, есть проблемы с выбранными строками, надо их сбрасывать
	/// </summary>
	protected override void OnLoadComplete(EventArgs e)
	{
		// When a grid has rows but nothing selected, its first row is selected and made active. A
		// grid with no rows is left alone.
		if (this.uwgUsers.Rows.Count > 0 && this.uwgUsers.DisplayLayout.SelectedRows.Count == 0)
		{
			this.uwgUsers.DisplayLayout.SelectedRows.Add(this.uwgUsers.Rows[0]);
			this.uwgUsers.DisplayLayout.ActiveRow = this.uwgUsers.Rows[0];
		}
		if (this.uwgGroups.Rows.Count > 0 && this.uwgGroups.DisplayLayout.SelectedRows.Count == 0)
		{
			this.uwgGroups.DisplayLayout.SelectedRows.Add(this.uwgGroups.Rows[0]);
			this.uwgGroups.DisplayLayout.ActiveRow = this.uwgGroups.Rows[0];
		}
	}

	/// <summary>
	/// Событие загрузки страницы.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы события.</param>
	[JavaScriptLoad(
		ScriptsAllKey.RevizorExtendedJS
		, ScriptsAllKey.RevizorCommonFunctionsJS
		, ScriptsAllKey.RevizorCommonPageFunctionsJS
		, ScriptsAllKey.RevizorGlobalUtilsJS
		, ScriptsAllKey.RevizorApplicationUtilsJS
		, ScriptsAllKey.JQueryJS)]
	protected void Page_Load(object sender, EventArgs e)
	{
		AjaxPro.Utility.RegisterTypeForAjax(typeof(AdminComplex));

		Type csType = this.GetType();
		if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
			Page.ClientScript.RegisterClientScriptBlock(csType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));

		Utils.Scripts.RegisterAllScripts(Page);

		GetData();

		// Only the users grid's client double-click handler is cleared here.
		this.uwgUsers.DisplayLayout.ClientSideEvents.DblClickHandler = "";
	}

	/// <summary>
	/// Получение данных
	/// </summary>
	private void GetData()
	{
		object oModel = null;
		// oModel is not read afterwards. ConfigureView gives the controller this view, whose
		// m_usersList and m_groupList the data-source handlers bind.
		this.m_controller.BuildDataModel(null, ref oModel, null);
		this.m_controller.ConfigureView(this.view);
		this.m_controller.Draw();
	}
}
