/*
 * Code-behind for an ASP.NET page that shows a revision's calculated parameters in an Infragistics
 * grid and lets the client edit them through AjaxPro calls. Page_Load loads the page data, fills
 * the organization list from T_REVIZ_SORG and configures the task grid. On the first request only,
 * it fills DSCalc for the selected organization and binds gridCalc. The grid's data-source and
 * layout events read the controller's DSCalc, and edits are written back into DSCalc rows that are
 * found by their Link value. The Ajax methods act on the same controller state and report failures
 * as the exception message in their string result.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Collections.Generic;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.DomainControllers;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Scipts;

/// <summary>
/// Перфектирование
/// </summary>
[AjaxPro.AjaxNamespace("Module_Reviz_Perfect")]
public partial class Module_Reviz_Perfect : IBasePageRevizEdit
{
    /// <summary>
    /// SessionPageStatePersister keeps page state in session rather than in the rendered page, and
    /// the Ajax methods below work on that same session-held controller state.
    /// </summary>
    protected override System.Web.UI.PageStatePersister PageStatePersister
    {
        get { return new SessionPageStatePersister(this); }
    }

    protected override void OnInit(EventArgs e)
    {
        // The grid handlers are attached before base.OnInit, so they are in place before the grid
        // raises any event.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.gridCalc.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.gridCalc_InitializeLayout);
        this.gridCalc.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.gridCalc_InitializeDataSource);
        this.gridCalc.UpdateCell += new Infragistics.WebUI.UltraWebGrid.UpdateCellEventHandler(this.gridCalc_UpdateCell);
    }


    [JavaScriptLoad(ScriptsAllKey.websurveys_js, 
            ScriptsAllKey.js_ui_controllers_TaskGridController_js, 
            ScriptsAllKey.js_ui_controllers_RuleController_js,
            ScriptsAllKey.js_ui_Perfect_js,
            ScriptsAllKey.js_ui_controllers_WebDictionaryManager_js)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registering the type makes the AjaxMethod members below callable from client script.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Reviz_Perfect));
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);
        // base.GetData fills m_dataSet, and the combo filling below reads T_REVIZ_SORG from it, so
        // a null set stops the request here.
        base.GetData();
        if (m_dataSet == null) throw new ArgumentException("DataSet is NULL");

        // The list is cleared and refilled on every request, before FillDSCalcWEB reads its
        // SelectedValue; on a first request that is normally the first item's LINK.
        InitializeComboBobWithController(cmbOrgc);
         
        // The task grid is configured on every request (a postback binds it again); the calculated
        // parameters are loaded only on the first request, postbacks rely on the session-persisted state.
        gridFormalize.Configure(new List<int> { STASKUpdController.STaskFormalize, STASKUpdController.STaskPass },
                                ((RevizUpdController)UpdController).DLC,
                                ((RevizUpdController)UpdController).FormalizeTaskGridAccess,
                                ((RevizUpdController)UpdController).SWork);
        // An empty selection, as when no organizations are listed, passes 0; an item whose value
        // is "17" passes 17.
        if (!Page.IsPostBack) {
            ((RevizUpdController)UpdController).FillDSCalcWEB(string.IsNullOrEmpty(cmbOrgc.SelectedValue) ? 0 : System.Convert.ToInt32(cmbOrgc.SelectedValue));
        }
        if (!Page.IsPostBack) {
            // DataBind raises InitializeDataSource and InitializeLayout, which read DSCalc filled
            // just above.
            gridCalc.DataBind();
            // The first row is made active only when DSCalc yields at least one row.
            if (gridCalc.Rows.Count > 0) gridCalc.DisplayLayout.ActiveRow = gridCalc.Rows[0];
            gridCalc.Bands[0].AllowColSizing = AllowSizing.Free;
            
        }
        
        // These are client function names given as strings, so renaming a script function means
        // changing them here.
        tsCalc.ClientSideEvents.Click      = "tsCalc_OnClick";
        gridCalc.DisplayLayout.ClientSideEvents.CellClickHandler = "EnableOrDisabletsCalc";
        gridCalc.DisplayLayout.ClientSideEvents.CellChangeHandler = "EnableOrDisabletsCalc";
    }
    
    /// <summary>
    /// Проинициализировать комбобокс для выбора организации
    /// </summary>
    /// <param name="dropDownList"></param>
    public void InitializeComboBobWithController(DropDownList dropDownList)
    {
        // Collects the S_ORGC links of the revision's organizations. Deleted rows are skipped
        // because reading their current values throws, and values that Int32.Parse rejects, such
        // as an empty DBNull string, are dropped by the empty catch.
        List<int> inlinks = new List<int>();
        foreach (DataRow row in m_dataSet.Tables["T_REVIZ_SORG"].Rows)
        {
            try
            {
                if (row.RowState != DataRowState.Deleted) inlinks.Add(Int32.Parse(row["S_ORGC"].ToString()));
            }
            catch (Exception)
            {
            }
        }
        // Заполняем организации
        using (DictionaryListController orgLc = (DictionaryListController)ListManager.Create("DICTIONARY_SORG"))
        {
            dropDownList.Items.Clear();
            // The dictionary controller gets the collected links before GetData runs.
            orgLc.Action = SelectListAction.Assigned;
            orgLc.InLinks = inlinks;
            orgLc.GetData();
            DataRowCollection rows = orgLc.Data.DataSet.Tables[0].Rows;
            if (rows.Count > 0)
            {
                foreach (DataRow row in rows)
                {
                    // Each item shows NAME and carries LINK as its value, which Page_Load converts
                    // with Convert.ToInt32.
                    dropDownList.Items.Add(new ListItem(row["NAME"].ToString(),
                                                        row["LINK"].ToString()));
                }
            }
        }
        // The list is made read-only only after it has been filled.
        WebUtils.SetReadOnly(dropDownList);
    }

    private void gridCalc_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // Without a controller or DSCalc, DataSource is left unset and the grid binds nothing.
        if (UpdController != null && ((RevizUpdController)UpdController).DSCalc != null)
        {
            // Binding to DefaultView of the first table means the RowFilter set by
            // ShowOrHideEmptryRows decides which rows the grid shows.
            gridCalc.DataSource = ((RevizUpdController)UpdController).DSCalc.Tables[0].DefaultView;
        }
    }

    private void gridCalc_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Editors and column properties come from DSCalc first, and the band styling below then
        // overrides widths and colors.
        Allabex.Revizor.Web.UI.Utils.GridUtilits.SetCalcTypeEditor(gridCalc, ((RevizUpdController)UpdController).DSCalc);
        Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnProperties(((RevizUpdController)UpdController).DSCalc.Tables[0], gridCalc);

        
        e.Layout.AllowSortingDefault = AllowSorting.No;
        e.Layout.AllowUpdateDefault = AllowUpdate.Yes;
        foreach (UltraGridBand band in e.Layout.Bands)
        {
            if (band.Key.StartsWith("S_CALC")) // это группа столбцов с полями _CALC
            {
                // In S_CALC bands the CODE and NAME columns are shaded, and the widths of 5, 80
                // and 15 percent add up to 100.
                band.Columns.FromKey("CODE").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");
                band.Columns.FromKey("CODE").Width = Unit.Percentage(5);
                band.Columns.FromKey("NAME").CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#ECE9D8");
                band.Columns.FromKey("NAME").Width = Unit.Percentage(80);
                band.Columns.FromKey("VAL").Width = Unit.Percentage(15);
            }
            else
                // Для всех бэндов сотрудников делаем выпадающий список
                if (band.Key.StartsWith("PERSON_") || band.Key.StartsWith("DT_PERSON_"))
                {
                    // S_PERSON in these bands becomes a dictionary drop-down, limited by the
                    // WhereArgs of the controller's SPLC.
                    Allabex.Revizor.Web.UI.Utils.WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridCalc, band.Columns.FromKey("S_PERSON"), (Dictionary<string, object>)((ListController)((RevizUpdController)UpdController).SPLC).WhereArgs, true);
                }
        }
    }

    private void gridCalc_UpdateCell(object sender, Infragistics.WebUI.UltraWebGrid.CellEventArgs e)
    {
        //в этом месте происходит чтение и считывание калькулятивного параметра
        //который был изменен в гриде. эта таблица с изменениями еще не была
        //сохранена в базе, поэтому ее нужно взять и изменить у себя.
        DataRow DSCalcRow = ((RevizUpdController)UpdController).DSCalc.Tables.Cast<DataTable>()
                                                                            .Where(tabl => tabl.Columns.Contains("Link"))
                                                                            .Select(tabl => tabl.Select(string.Format("link={0}", e.Cell.Row.Cells.FromKey("Link").Value)))
                                                                            .Where(rows => rows.Length > 0)
                                                                            .Select(rows => rows[0])
                                                                            .FirstOrDefault();
        //в исключительной ситуации (это не теоретична, могут быть ошибки обновления таблице динамически) НЕ ОТЛАВЛИВАЕМ, ЧТОБ ПРОГА СРАЗУ УПАЛА. ИНАЧЕ БУДУТ СТРАННЫЕ ОШИБКИ ПРИ СОХРАНЕНИИ
        if (DSCalcRow == null)
            throw new ArgumentException("ненайдена запись!!!");
        DSCalcRow["VAL"] = e.Cell.Value;
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string SaveValue(string values)
    {
        Json errors = null;
        foreach (string valueLink in values.Replace("{", "").Split('}'))
        {
            if (!string.IsNullOrEmpty(valueLink))
            {
                var valueLinkArray = valueLink.Split('=');
                string link = valueLinkArray[0];
                string value = valueLinkArray[1];
                try
                {
                    // A non-numeric link fails in long.Parse below, and that failure is reported
                    // through the catch.
                    if (string.IsNullOrEmpty(link)) throw new ArgumentException("Не присвоен идентификатор организации");
                    DataRow DSCalcRow = ((RevizUpdController)UpdController).DSCalc.Tables.Cast<DataTable>()
                                                                            .Where(tabl => tabl.Columns.Contains("Link"))
                                                                            .Select(tabl => tabl.Select(string.Format("link={0}", long.Parse(link))))
                                                                            .Where(rows => rows.Length > 0)
                                                                            .Select(rows => rows[0])
                                                                            .FirstOrDefault();
                    if (DSCalcRow == null)
                        throw new ArgumentException("ненайдена запись!!!");
                    // A null TYPE is treated as Boolean and falls to the default branch, which
                    // stores the raw string. The double and int branches parse with the current
                    // culture, and an empty value becomes DBNull in every branch.
                    CalcType calcType = DSCalcRow.IsNull("TYPE") ? CalcType.Boolean : (CalcType)((byte)DSCalcRow["TYPE"]);
                    switch (calcType)
                    {
                        case CalcType.Dobule:
                            if (string.IsNullOrEmpty(value)) DSCalcRow["VAL"] = DBNull.Value;
                            else DSCalcRow["VAL"] = double.Parse(value);
                            break;
                        case CalcType.Integer:
                            if (string.IsNullOrEmpty(value)) DSCalcRow["VAL"] = DBNull.Value;
                            else DSCalcRow["VAL"] = int.Parse(value);
                            break;
                        default:
                            if (string.IsNullOrEmpty(value)) DSCalcRow["VAL"] = DBNull.Value;
                            else DSCalcRow["VAL"] = value;
                            break;
                    }


                }
                catch (Exception ex)
                {
                    // The first failing pair ends the call with its message. Pairs applied before
                    // it stay changed in DSCalc, and later pairs are not processed.
                    if (errors == null) errors = new Json();
                    errors.Add("link", link);
                    errors.Add("val", link);
                    errors.Add("error", ex.Message);
                    return ex.Message;
                }
            }
        }
        // On success the input string is returned unchanged.
        return values;
         
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string RecalcDSCalc()
    {
        try
        {
            ((RevizUpdController)UpdController).RecalcDSCalc();
            // An empty string means success; otherwise the exception message is returned.
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
         
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string ShowOrHideEmptryRows(bool show)
    {
        try
        {
            // With show true, rows whose VAL is null, empty, 'False' or '0' are filtered out; with
            // false the filter is cleared. The filter stays on the session-held view, so later
            // bindings use it too.
            if (UpdController != null && ((RevizUpdController)UpdController).DSCalc != null)
            {
                ((RevizUpdController)UpdController).DSCalc.Tables[0].DefaultView.RowFilter
                    = show ? "VAL IS NOT NULL AND VAL <> '' AND VAL<>'False' AND VAL <>'0' "
                                    : "";
            }
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string CalcCheck(bool force)
    {
        try
        {
            // CheckDSCalc resets cancel before using it, and when it returns true cancel is false.
            // So with no check rules, or with rules and no errors, the result is empty. With rules
            // and errors, the result is the controller's ErrorMessage unless force is true.
            bool cancel = force;
            if (CheckDSCalc(ref cancel))
            {
                // Unless forced, errors found with rules present are returned to the client as the
                // controller's error message through the catch below.
                if (!cancel && !force)
                    throw new ArithmeticException(((RevizorDataController)UpdController).ErrorMessage);
                else
                    return string.Empty;
            }
            else return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
        
    }

    /// <summary>
    /// Returns true only when SCkLC's table has rows and the controller's CheckDSCalc finds errors.
    /// cancel becomes true only when that table is empty.
    /// </summary>
    private bool CheckDSCalc(ref bool cancel)
    {
        bool showMessage = false;
        cancel = false;

        if (((RevizorDataController)((RevizUpdController)UpdController).SCkLC).Table.Rows.Count > 0)
        {
            var errors = ((RevizUpdController)UpdController).CheckDSCalc();
            if (errors.Count > 0)
            {
                showMessage = true;
            }
        }
        else cancel = true;

        return showMessage;
    }
}
