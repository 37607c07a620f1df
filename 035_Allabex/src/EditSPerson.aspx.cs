/*
 * Drives the employee edit dialog. On the first request, Page_Load copies the person row and its
 * current history row from Controller.DSEdit into the tab's fields and dictionary pickers, and
 * OnPreRender emits the client object dp that all the control event strings call. After that, the
 * browser edits data through Ajax methods that change PERSON_HIST and PERSON_OUT rows in place,
 * and the two grids are rebuilt from filtered copies of those tables. The history row being edited
 * stays in session under PageId between calls, and CheckSave runs before SaveCommit so the client
 * can put its question to the user. Grid layouts are loaded from profiles on the first request and
 * written back by SaveBounds on save or cancel.
 */
using System;
using Convert = System.Convert;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebDataInput;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.Views;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.Data;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using SelectListAction = Allabex.Revizor.Misc.SelectListAction;
using Allabex.Core.Logging;

/// <summary>
/// Страница редактирования сотрудника
/// </summary>
[AjaxPro.AjaxNamespace("Module_Dictionary_EditSPerson")]
public partial class Module_Dictionary_EditSPerson : Allabex.Revizor.Web.UI.Utils.PageDictionaryEdit
{
    protected int m_link;
    /// <summary>
    /// Holds the selected index in the USERID list, not a user key, or -1 when the row's user is
    /// not in that list. It stays 0 for non-administrators, who never see the list, and it becomes
    /// the first DialogSPerson argument.
    /// </summary>
    private int m_userid;
    /// <summary>
    /// IDs of the absence and history grids, used both to find the grids and to build their profile
    /// keys.
    /// </summary>
    private const string m_out = "uwgOut";
    private const string m_hist = "uwgHist";
    /// <summary>
    /// Takes exactly one placeholder, the picker's control ID, so every history picker shares one
    /// client handler.
    /// </summary>
    private string m_dictHistAfterClickEvent = "dp.dictHist_AfterClick('{0}');";
    /// <summary>
    /// Works like m_userid for the SEX list: the selected index, or -1 when SEX is DBNull.
    /// </summary>
    private int m_sex;
    private bool m_orgEnabled;

    /// <summary>
    /// Доступ к данным зарегистрированного пользователя
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }
    /// <summary>
    /// Доступ к текущему экземпляру пользовательской инструкции
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Keeps the history row chosen by GetHistInfo in session per PageId, so Page_Load can refill
    /// the pickers from that row instead of the first one. SaveCommit and CancelCommit reset it to
    /// null.
    /// </summary>
    private DataRow HistRow
    {
        get
        {
            DataRow dr = Page.Session["PersonHistRow" + PageId] as DataRow;
            return dr;
        }
        set
        {
            Page.Session["PersonHistRow" + PageId] = value;
        }
    }

    [Allabex.Revizor.Web.UI.Scipts.JavaScriptLoad(
        ScriptsAllKey.GridUtils,
        ScriptsAllKey.InfragisticsWebGrid,
        ScriptsAllKey.JqueryLayout,
        ScriptsAllKey.KSWebDateChooser,
        ScriptsAllKey.KSKeyMask,
       ScriptsAllKey.DictionaryEdit,
        ScriptsAllKey.jQuery)]

    protected void Page_Load(object sender, EventArgs e)
    {
        // Both types are registered so the client script can call the Ajax methods declared here
        // and those inherited from PageDictionaryEdit.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSPerson));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));

        //Регистрируем обработчики событий таблиц из гридов
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            Page.ClientScript.RegisterClientScriptBlock(
                GetType(),
                "GridUtils",
                string.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
        }

        //Регистрируем все скрипты
        Scripts.RegisterAllScripts(this);

        // PageId is read from the query string only on the first request, which keeps separate
        // tabs of the same page apart in session.
        if (!IsPostBack)
        {
            PageId = Request.QueryString["PageId"];
        }

        base.OnLoad(sender, e);
        Title = GetTitle();

        // The trailing 2 is appended to the format text, so string.Format(ProfileKey, m_out)
        // yields "EditSPERSON_uwgOut2", and the stored key becomes "GRID_EditSPERSON_uwgOut2".
        ProfileKey = "EditSPERSON_{0}" + 2;
        DataRow local = Controller.Row;

        if (!IsPostBack)
        {
            // When the dialog was opened from an organization editor, that editor's controller is
            // handed to this person's controller.
            if (Tag is SORGUpdController)
            {
                (Controller as SPERSONUpdController).SOUC = Tag as SORGUpdController;
            }

            int code = 0;
            // A CODE that does not parse as an integer, including DBNull, leaves the numeric field
            // empty.
            if (int.TryParse(local["CODE"].ToString(), out code))
            {
                ((WebTextEdit)(WebNumericEdit)uwtSPerson.FindControl("CODE")).Value = code;
            }
            
            ((WebTextEdit)uwtSPerson.FindControl("LASTNAME")).Value = local["LASTNAME"].ToString();
            ((WebTextEdit)uwtSPerson.FindControl("FIRSTNAME")).Value = local["FIRSTNAME"].ToString();
            ((WebTextEdit)uwtSPerson.FindControl("PATRONYMIC")).Value = local["PATRONYMIC"].ToString();
            ((WebTextEdit)uwtSPerson.FindControl("INN")).Value = local["INN"].ToString();
            ((WebTextEdit)uwtSPerson.FindControl("PASSPORT")).Value = local["PASSPORT"].ToString();
            ((WebTextEdit)uwtSPerson.FindControl("INSURNUMBER")).Value = local["INSURNUMBER"].ToString();
            
            KSWebDateChooser birthday = (KSWebDateChooser)uwtSPerson.FindControl("BIRTHDAY");
            birthday.ClientSideEvents.ValueChanged = "DHWebDateChooserValueChanged";
            
            DateTime dtBirthday;
            if (!Convert.IsDBNull(local["BIRTHDAY"]))
            {
                if (DateTime.TryParse(local["BIRTHDAY"].ToString(), out dtBirthday))
                {
                    birthday.Value = dtBirthday;
                }
            }
            birthday.RedInput = false;

            // The user picker is shown and filled only for administrators. For everyone else it
            // stays hidden and m_userid keeps 0.
            ConnectionSettings connSettings = HttpContext.Current.Session["UserSession"] as ConnectionSettings;
            if (connSettings != null)
            {
                if (connSettings.UserType == UserTypes.Administrator)
                {
                    Label user = (Label)uwtSPerson.FindControl("lblUser");
                    DropDownList userid = (DropDownList)uwtSPerson.FindControl("USERID");
                    user.Visible = true;
                    userid.Visible = true;

                    userid.Items.Clear();
                    UserList userList = ObjSettingsManager.GetUsers();
                    if (userList != null)
                    {
                        foreach (int key in userList.Items.Keys)
                        {
                            //Если пользователь не db администратор - добавляем в выпадающий список
                            if (key != -1)
                            {
                                ListItem li = new ListItem(userList[key], key.ToString());
                                userid.Items.Add(li);
                            }
                        }
                    }

                    // The stored USERID is selected only if it exists among the listed users;
                    // otherwise nothing is selected and -1 is reported to the client.
                    if (!Convert.IsDBNull(local["USERID"]) && userid.Items.FindByValue(local["USERID"].ToString()) != null)
                    {
                        userid.SelectedValue = local["USERID"].ToString();
                        m_userid = userid.SelectedIndex;
                    }
                    else
                    {
                        m_userid = -1;
                    }

                    userid.Attributes.Add("onChange", string.Format("dictionaryDialog.Combo_SelectionChanged('{0}')", userid.ClientID));
                }
            }

            DropDownList sex = (DropDownList)uwtSPerson.FindControl("SEX");
            if (!Convert.IsDBNull(local["SEX"]))
            {
                // Any value other than "0" maps to item "1". For example, a stored SEX of 2
                // selects "1".
                sex.SelectedValue = local["SEX"].ToString() == "0" ? "0" : "1"; // SEX holds the item: 0 - Мужской, 1 - Женский
                m_sex = sex.SelectedIndex;
            }
            else
            {
                m_sex = -1;
            }
            sex.Attributes.Add("onChange", string.Format("dictionaryDialog.Combo_SelectionChanged('{0}')", sex.ClientID));


            // A history row chosen earlier in this tab wins over the first PERSON_HIST row, which
            // is used only when nothing was chosen. When the table is empty, histRow stays null
            // and the history pickers are left unbound.
            DataRow histRow = HistRow;
            if (histRow == null)
            {
                histRow = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Count > 0 ? Controller.DSEdit.Tables["PERSON_HIST"].Rows[0] : null;
            }

            DataRow histDataRow = histRow != null ? histRow.GetParentRow("TEMP_T_SOTDEL_SORG") : null;
            // sorg is 0 when there is no history row, no linked organization/department row, or a
            // DBNull S_ORG. In that case the department and position lists are filtered with SOrg
            // 0.
            int sorg = histDataRow != null && !histDataRow.IsNull("S_ORG") ? 
                (int)histDataRow["S_ORG"] : 0;

            DictionaryControl orgDict = (DictionaryControl)uwtSPerson.FindControl(string.Format("dict{0}", "Org"));
            orgDict.Code = "DICTIONARY_SORG";
            orgDict.ClientOnAfterClick = "dp.dictOrg_AfterClick();";
            if (histDataRow != null && !histDataRow.IsNull("S_ORG"))
            {
                orgDict.Link = sorg;
            }
            // When the server-side organization value changes, dictOrg_ValueChanged re-filters the
            // department and position lists that are kept in session.
            orgDict.ValueChanged += dictOrg_ValueChanged;
            orgDict.DataBind();

            m_orgEnabled = (Controller as SPERSONUpdController).EnabledOrgEdit;

            //Dictionary_SOTDEL
            DictionaryControl dictOtdel = (DictionaryControl)uwtSPerson.FindControl(string.Format("DictionaryControl{0}", "_SOTDEL"));
            dictOtdel.Code = "DICTIONARY_SOTDEL";
            dictOtdel.ClientOnAfterClick = "dp.dictOtdel_AfterClick();";
            dictOtdel.WhereArgs.Clear();
            // Departments are limited to the organization of the current history row.
            dictOtdel.WhereArgs.Add("SOrg", sorg);
            if (histDataRow != null && !histDataRow.IsNull("S_OTDEL"))
            {
                dictOtdel.Link = (int)histDataRow["S_OTDEL"];
            }

            dictOtdel.DataBind();

            //Dictionary_SDOLG
            DictionaryControl dictDolg = (DictionaryControl)uwtSPerson.FindControl(string.Format("DictionaryControl{0}", "_SDOLG"));
            dictDolg.Code = "DICTIONARY_SDOLG";
            if (histRow != null)
            {
                dictDolg.DataSource = histRow;
                dictDolg.DataSourceFieldLinks = "S_DOLG";
            }
            dictDolg.WhereArgs.Clear();
            dictDolg.WhereArgs.Add("SOrg", sorg);
            // For example, this produces "dp.dictHist_AfterClick('DictionaryControl_SDOLG');",
            // because FindControl matched the control by that ID.
            dictDolg.ClientOnAfterClick = string.Format(m_dictHistAfterClickEvent, dictDolg.ID); //в строке должен быть только один аргумент. Остальное внутри
            dictDolg.DataBind();

            //Dictionary_SRANG
            DictionaryControl dictRang = (DictionaryControl)uwtSPerson.FindControl(string.Format("DictionaryControl{0}", "_SRANG"));
            dictRang.Code = "DICTIONARY_SRANG";
            if (histRow != null)
            {
                dictRang.DataSource = histRow;
                dictRang.DataSourceFieldLinks = "S_RANG";
            }
            dictRang.ClientOnAfterClick = string.Format(m_dictHistAfterClickEvent, dictRang.ID); //в строке должен быть только один аргумент. Остальное внутри
            dictRang.DataBind();

            //Dictionary_SWORK
            DictionaryControl dictWork = (DictionaryControl)uwtSPerson.FindControl(string.Format("DictionaryControl{0}", "_SWORK"));
            dictWork.Code = "DICTIONARY_SWORK";
            if (histRow != null)
            {
                dictWork.DataSource = histRow;
                dictWork.DataSourceFieldLinks = "S_WORK";
                // Work types come from child rows through the relation, so one history row can
                // carry several works.
                dictWork.Relation = "T_PERSONHIST_SWORK";
            }
            dictWork.Action = SelectListAction.SELECT;
            dictWork.ClientOnAfterClick = string.Format(m_dictHistAfterClickEvent, dictWork.ID); //в строке должен быть только один аргумент. Остальное внутри
            dictWork.DataBind();
 			
 			//Dictionary_SADR
            DictionaryControl dictAddr = (DictionaryControl)uwtSPerson.FindControl(string.Format("DictionaryControl{0}", "_SADR"));
            dictAddr.Code = "DICTIONARY_SADR";
            if (histRow != null)
            {
                dictAddr.DataSource = histRow;
                dictAddr.DataSourceFieldLinks = "S_ADR";
            }
            dictAddr.ClientOnAfterClick = string.Format(m_dictHistAfterClickEvent, dictAddr.ID); //в строке должен быть только один аргумент. Остальное внутри
            dictAddr.DataBind();

            if (histRow != null)
            {
                ((WebTextEdit)uwtSPerson.FindControl("PHONE")).Value = histRow["PHONE"];
            }

            toolbarOut.ClientSideEvents.Click = "dp.toolbarOut_OnClick";

            wdcDH.ClientSideEvents.EditKeyDown = "GridUtils.gridDT_KeyDown";
        }
    }

    protected override void OnInit(EventArgs e)
    {
        // The grid handlers are attached on every request, so the data-source handlers also run on
        // postbacks. The layout handlers return early there.
        InitializeComponent();                
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        ((UltraWebGrid)uwtSPerson.FindControl(m_out)).InitializeLayout += uwgOut_InitializeLayout;
        ((UltraWebGrid)uwtSPerson.FindControl(m_out)).InitializeDataSource += uwgOut_InitializeDataSource;

        ((UltraWebGrid)uwtSPerson.FindControl(m_hist)).InitializeLayout += uwgHist_InitializeLayout;
        ((UltraWebGrid)uwtSPerson.FindControl(m_hist)).InitializeDataSource += uwgHist_InitializeDataSource;                
    }

    private void uwgOut_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The filter is applied to a copy, so the controller's own table and its default view keep
        // no filter. For example, LINK 15 gives the filter "S_PERSON = 15".
        DataTable dt = Controller.DSEdit.Tables["PERSON_OUT"].Copy();
        dt.DefaultView.RowFilter = "S_PERSON = " + Controller.Row["LINK"];
        ((UltraWebGrid)sender).DataSource = dt.DefaultView;
    }

    protected void uwgOut_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Column setup, the date editor and the REASON dictionary editor are applied only on the
        // first request.
        if (IsPostBack) { return; }

        UltraWebGrid grid = (UltraWebGrid)sender;
        GridUtilits.SetColumnProperties(Controller.DSEdit.Tables["PERSON_OUT"], grid);
        GridUtilits.SetColumnToDate(grid, wdcDH);               
        WebDictionaryManager.SetPreviousColumn(grid.Columns.FromKey("REASON"), reasonEditor);
    }

    private void uwgHist_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        DataTable dt = Controller.DSEdit.Tables["PERSON_HIST"].Copy();
        // Same approach as the absence grid: a filtered copy of PERSON_HIST showing only this
        // person's history rows.
        dt.DefaultView.RowFilter = "S_PERSON = " + Controller.Row["LINK"];
        ((UltraWebGrid)sender).DataSource = dt.DefaultView;
    }

    protected void uwgHist_InitializeLayout(object sender, LayoutEventArgs e)
    {
        if (IsPostBack) { return; }

        GridUtilits.SetColumnProperties(Controller.DSEdit.Tables["PERSON_HIST"], (UltraWebGrid)sender);
        GridUtilits.SetColumnToDate((UltraWebGrid)sender, wdcDH);
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type cstype = GetType();
        ClientScriptManager cs = Page.ClientScript;
        // Registers the script that creates the global dp with the selected user index, the sex
        // index, 1 or 0 for organization editing, and the base dialog arguments. Every
        // ClientOnAfterClick string set in Page_Load calls this object.
        if (!cs.IsClientScriptBlockRegistered(cstype, string.Format("{0}_Init", ClientID)))
        {
            string args = GetBaseArgs();
            Page.ClientScript.RegisterClientScriptBlock(cstype, string.Format("{0}_init", ClientID),
                string.Format("<script type=\"text/javascript\">var dp = new DialogSPerson({0},{1},{2},{3});</script>",
                                                             m_userid, m_sex, m_orgEnabled ? 1 : 0, args));
        }

        base.OnPreRender(e);
    }

    protected override void OnLoadComplete(EventArgs e)
    {         
        if (!IsPostBack)
        {            
            // Saved column layouts are applied only on the first request, after the grids have
            // their data and default layout.
            GridUtils.LoadProfile(uwgOut, string.Format("GRID_{0}", string.Format(ProfileKey, m_out)));
            GridUtils.LoadProfile(uwgHist, string.Format("GRID_{0}", string.Format(ProfileKey, m_hist)));                                                           
        }

        // On every request the first history row is selected and made active, so the history
        // pickers and the grid start on the same row.
        if (uwgHist.Rows.Count > 0)
        {
            uwgHist.DisplayLayout.SelectedRows.Add(uwgHist.Rows[0]);
            uwgHist.DisplayLayout.ActiveRow = uwgHist.Rows[0];
        }

        base.OnLoadComplete(e);
    }

    /// <summary>
    /// Takes the serialized layouts of the absence grid and the history grid, in that order. An
    /// empty string skips that grid.
    /// </summary>
    public void SaveBounds(string strGridSettings1, string strGridSettings2)
    {
        try
        {
            if (!string.IsNullOrEmpty(strGridSettings1))
            {
                Loggers.Main.InfoFormat("Сохраняем настройки грида отсутствия: {0}", strGridSettings1);
                string profileKeyOut = string.Format(ProfileKey, m_out);
                GridUtils.SaveProfile(strGridSettings1, string.Format("GRID_{0}",profileKeyOut), Allabex.Core.DomainObjects.Settings.GridSettingsMask.None);
            }
            if (!string.IsNullOrEmpty(strGridSettings2))
            {
                Loggers.Main.InfoFormat("Сохраняем настройки грида истории: {0}", strGridSettings2);
                string profileKeyHist = string.Format(ProfileKey, m_hist);
                GridUtils.SaveProfile(strGridSettings2, string.Format("GRID_{0}", profileKeyHist), Allabex.Core.DomainObjects.Settings.GridSettingsMask.None);
            }
           
        }
        catch (Exception ex)
        {
            // Any failure while saving the layouts is only logged, so a save or cancel that calls
            // this still goes ahead.
            Loggers.Main.ErrorFormat("Неудалось выполнить сохранения профиля", ex);
        }
    }

    #region HIST

    /// <summary>
    /// Возвращает информацию по записи истории по ключу
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public string GetHistInfo(int link, string pageID)
    {
        //Перенос открываемой страницы на своб вкладку
        PageId = pageID;

        // Looks up the row by the table's primary key. An unknown link returns an empty string,
        // and the session row is left unchanged.
        DataRow dr = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Find(link);
        if (dr == null) { return string.Empty; }

        // Remembered in session so a later Page_Load of this PageId binds its pickers to this row.
        HistRow = dr;

        DataRow histDataRow = dr.GetParentRow("TEMP_T_SOTDEL_SORG");
        string org = string.Empty;
        string otdel = string.Empty;
        if (histDataRow != null)
        {
            if (!Convert.IsDBNull(histDataRow["S_ORG"]))
            {
                org = histDataRow["S_ORG"].ToString();
            }
            if (!Convert.IsDBNull(histDataRow["S_OTDEL"]))
            {
                otdel = histDataRow["S_OTDEL"].ToString();
            }
        }

        string dolg = (!Convert.IsDBNull(dr["S_DOLG"]) ? dr["S_DOLG"].ToString() : string.Empty);
        string rang = (!Convert.IsDBNull(dr["S_RANG"]) ? dr["S_RANG"].ToString() : string.Empty);
        string works = string.Empty;
        // Work keys are joined with commas and no trailing comma. For example, child rows with
        // S_WORK 3 and 7 give "3,7", and no child rows give an empty string.
        foreach (DataRow drWork in dr.GetChildRows("T_PERSONHIST_SWORK"))
        {
            if (!string.IsNullOrEmpty(works))
            {
                works += ",";
            }
            works += drWork["S_WORK"];
        }
        string addr = (!Convert.IsDBNull(dr["S_ADR"]) ? dr["S_ADR"].ToString() : string.Empty);
        string phone = (!Convert.IsDBNull(dr["PHONE"]) ? dr["PHONE"].ToString() : string.Empty);

        // Every value is sent as a string, with DBNull turned into an empty string, under the keys
        // the client reads: org, otdel, dolg, rang, works, adr and phone.
        Json json = new Json();
        json.Add("org", org);
        json.Add("otdel", otdel);
        json.Add("dolg", dolg);
        json.Add("rang", rang);
        json.Add("works", works);
        json.Add("adr", addr);
        json.Add("phone", phone);

        return json.ToString();
    }

    private void dictOrg_ValueChanged(string[] value)
    {
        int sorg = 0;

        if (value != null && value.Length > 0)
        {
            // A missing or non-numeric first value leaves sorg at 0.
            int.TryParse(value[0], out sorg);
        }
        // The list controllers are kept in session under the picker's ClientID plus PageId. Only
        // those already present are updated and written back with the new organization filter.
        SOTDELListController soc =Page.Session[DictionaryControl_SOTDEL.ClientID + PageId] as SOTDELListController;
        if (soc != null)
        {
            soc.SOrg = sorg;
            Page.Session[DictionaryControl_SOTDEL.ClientID + PageId] = soc;
        }
        SDOLGListController sdc = Page.Session[DictionaryControl_SDOLG.ClientID + PageId] as SDOLGListController;
        if (sdc != null)
        {
            sdc.SOrg = sorg;
            Page.Session[DictionaryControl_SDOLG.ClientID + PageId] = sdc;
        }


    }

    #endregion HIST


    #region OUT

    /// <summary>
    /// Создает новую строку PERSON_OUT и возвращает ее ключ
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public string OutNew_OnClick()
    {
        // The new row is tied to the current person before it is added. The returned LINK is the
        // key the client passes to UpdateOut and OutDelete_OnClick.
        DataRow dr = Controller.DSEdit.Tables["PERSON_OUT"].NewRow();
        dr["S_PERSON"] = Controller.Row["LINK"];
        Controller.DSEdit.Tables["PERSON_OUT"].Rows.Add(dr);
        return dr["LINK"].ToString();            
    }

    /// <summary>
    /// Удаляет строку отсутсвия
    /// </summary>
    /// <param name="link"></param>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public void OutDelete_OnClick(int link)
    {
        DataRow dr = Controller.DSEdit.Tables["PERSON_OUT"].Rows.Find(link);
        if (dr != null)
        {
            // With DataRow.Delete, a row added in this session is removed at once, and a loaded
            // row is only marked deleted until the data set is saved.
            dr.Delete();
        }                                                                  
    }

    /// <summary>
    /// Обновляет значение в строке истории в DataSet
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public object UpdateHist(int link, string column, object value)
    {
        DataRow dr = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Find(link);
        object str = DBNull.Value;
        // A null value from the client is stored as DBNull, and that DBNull is returned so the
        // client sees what was written.
        if (value !=null)
        {
            str = value;
        }

        dr[column] = str;
        return str;
    }

    /// <summary>
    /// Обновляет дату в строке истории в DataSet. Неверный или пустой формат даты записывается как null
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public void UpdateDate(int link, string column, string val)
    {
        DateTime dt;
        // Text that DateTime.TryParse rejects under the server culture, including an empty string,
        // is stored as DBNull.
        object obj = DateTime.TryParse(val, out dt) ? dt : (object)DBNull.Value;
        DataRow dr = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Find(link);
        dr[column] = obj;
    }

    /// <summary>
    /// Обновляет значение в строке отсутствия в DataSet
    /// </summary>                
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public object UpdateOut(int link, string column, object val)
    {
        object obj = val ?? DBNull.Value;

        DataRow dr = Controller.DSEdit.Tables["PERSON_OUT"].Rows.Find(link);

        // Only columns whose names start with "DT" are parsed as dates; other columns keep the
        // value as sent. For example, unparseable text for DT1 becomes DBNull, while REASON stores
        // the text unchanged.
        if (val != null && column.StartsWith("DT"))
        {
            DateTime dt;
            obj = DateTime.TryParse(val.ToString(), out dt) ? dt : (object)DBNull.Value;
        }

        dr[column] = obj;

        return obj;
    }

    #endregion OUT


    /// <summary>
    /// Обновляет организацию в истории
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public bool UpdateOrgOtdelRow(int histlink, string listid, int org, int otdel, string pageID)
    {
        //Перенос открываемой страницы на своб вкладку
        PageId = pageID;
        DataRow drHist = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Find(histlink);
        DataRow drOrg = drHist.GetParentRow("TEMP_T_SOTDEL_SORG");

        // A nonzero org hands the organization and department to the controller for this history
        // row. An org of 0 deletes the linked organization/department row, if there is one, and
        // otdel is ignored.
        if (org != 0)
        {
            (Controller as SPERSONUpdController).FindAndUpdateOrgOtdelRow(drHist, org, otdel);
        }
        else
        {
            if (drOrg != null)
            {
                drOrg.Delete();
            }
        }
        
        // The result is always true; the client gets no failure signal from this value.
        return true;
    }

    /// <summary>
    /// Выполняет проверку сохранения
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    protected override string CheckSave()
    {
        // An empty result means nothing to confirm. Each question starts with "&", and two
        // questions are joined with ";".
        string Question = string.Empty;

        // Если ничего не введено - вводим сразу во всех строках по умолчанию.
        if (Controller.Row.GetChildRows("PERSON_HIST").Length == 0)
        { 
            // A person with no history gets one default row spanning Constants.DateMin to
            // Constants.DateMax before the checks run, so the period check below always sees at
            // least one row.
            DataRow dr = Controller.DSEdit.Tables["PERSON_HIST"].Rows.Add();
            dr["S_PERSON"] = Controller.DSEdit.Tables[0].Rows[0]["LINK"];
            dr["DH1"] = Constants.DateMin;
            dr["DH2"] = Constants.DateMax;
        }
        
        // Проверка на соблюдение непрерывности, хронологии и отсутствия перекрытия перидов.
        // Если есть конфликты, то выдаем стандартный вопрос.

        bool bWorks = false;
        bool bOrg = false;
        // bOrg is set when any history row belongs to the current user's organization, and bWorks
        // is set when at least one such row has work types.
        foreach (DataRow drHist in Controller.Row.GetChildRows("PERSON_HIST")) 
        {
            DataRow drOrg = drHist.GetParentRow("TEMP_T_SOTDEL_SORG");
            if (drOrg != null && !drOrg.IsNull("S_ORG") &&
                Convert.ToInt32(drOrg["S_ORG"]) == Allabex.Revizor.Misc.User.Org)
            {
                bOrg = true;
                if (drHist.GetChildRows("T_PERSONHIST_SWORK").Length > 0)
                {
                    bWorks = true;
                }
            }
        }

        // Asks about missing work types only when a history row in the user's organization exists
        // and none of those rows has works.
        if (bOrg && !bWorks)
        {
            Question = string.Format("&Не заполнены виды работ!\nПродолжить сохранение?");
        }

        // The controller's period error is copied into the question and then cleared, so it does
        // not carry over to a later check. For example, if both checks fail, the result is "&Не
        // заполнены виды работ!\nПродолжить сохранение?;&" followed by the error and "\nПродолжить
        // сохранение?".
        if (!Controller.CheckPeriodsInHist(Controller.Row))
        {
            string error = Controller.ErrorMessage;
            Controller.ClearErrorMessages();

            Question += string.Format("{0}{1}{2}\nПродолжить сохранение?", (!string.IsNullOrEmpty(Question) ? ";" : ""), "&", error);
        }

        return Question;
    }

    /// <summary>
    /// Сохраняет данные
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public string SaveCommit(string[] args)
    {
        // args[0] goes to Save, and args[1] and args[2] are the absence and history grid layouts.
        // Layouts are stored first, and the remembered history row is cleared after saving.
        SaveBounds(args[1], args[2]);
        string returnUrl = Save(args[0]);
        HistRow = null;
        return returnUrl;
    }

    /// <summary>
    /// Отменяет данные
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public void CancelCommit(string[] args)
    {
        // Uses the same argument layout as SaveCommit, so grid layouts are kept even when the edit
        // is cancelled.
        SaveBounds(args[1], args[2]);
        Cancel(args[0]);
        HistRow = null;
    }

    /// <summary>
    /// Применяет данные
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
    public string ApplyCommit(string[] args)
    {
        // Applies changes without storing grid layouts and without clearing the remembered history
        // row, so the dialog keeps its current history row.
        return Apply(args[0]);
    }
}
