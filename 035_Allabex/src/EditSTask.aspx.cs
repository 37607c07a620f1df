/*
 * Edits one task record. On the first load it copies the controller's current row into form fields
 * and dictionary pickers; on every request it rebuilds a Gantt chart of the task's activities and
 * a grid that mirrors the chart's table columns. The chart model, the grid's DataTable and a
 * document-type list are kept in session, so later requests and the grid's async refresh can reuse
 * them. Order matters: InitChart configures columns and styles, RefreshModel then loads the model
 * and fills DT, and SetChartSize reads DT's row count. Picker changes are written back through
 * value-changed handlers, and an Ajax method deletes activities from the task document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using AjaxPro;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebNavigator;
using System.Drawing;

using System.Windows.Forms;
using LayoutEventArgs = Infragistics.WebUI.UltraWebGrid.LayoutEventArgs;

using Allabex.Revizor.DomainControllers;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Web.UI;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Windows.Forms;
using Convert = System.Convert;

[AjaxNamespace("Module_Dictionary_EditSTask")]
public partial class Module_Dictionary_EditSTask : PageDictionaryEdit
{
    /// <summary>
    /// Holds the NDAYS selected index read on the first load, or -1 when NDAYS is null. It is
    /// passed to the client EditSTask constructor in OnPreRender. On postbacks it is never
    /// assigned, so it stays 0.
    /// </summary>
    private int m_duration;
    /// <summary>
    /// Grid rows built by GetDataTable and kept under the session key. The getter returns null if
    /// the entry is missing or is not a DataTable.
    /// </summary>
    private DataTable DT
    {
        get
        {
            return Session["DTMODEL"] as DataTable;
        }
        set
        {
            Session["DTMODEL"] = value;
        }
    }
    /// <summary>
    /// Document-type list loaded on the first request. RefreshModel reads DVLC.Data.DataSet, so it
    /// depends on this entry having been stored.
    /// </summary>
    private DictionaryListController DVLC
    {
        get
        {
            return Session["DVLC"] as DictionaryListController;
        }
        set
        {
            Session["DVLC"] = value;
        }
    }

    /// <summary>
    /// Session copy of the chart model, replaced on each RefreshModel.
    /// </summary>
    private IGanttModel GanttModel
    {
        get
        {
            return Session["GanttModel"] as IGanttModel;
        }
        set
        {
            Session["GanttModel"] = value;
        }
    }

    /// <summary>
    /// Pixel sizes: the visible chart area height, the initial client width, and the row height
    /// shared by InitChart and SetChartSize.
    /// </summary>
    public int DIV_HEIGHT = 534;
    public int LOAD_WIDTH = 958;
    public int ROW_HEIGHT = 22;

    protected override void OnInit(EventArgs e)
    {
        // The grid event handlers are attached before base.OnInit runs the rest of initialisation.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        uwgData.InitializeLayout += new InitializeLayoutEventHandler(uwgData_InitializeLayout);
        uwgData.InitializeDataSource += new InitializeDataSourceEventHandler(uwgData_InitializeDataSource);
        uwgData.InitializeRow += new InitializeRowEventHandler(uwgData_InitializeRow);
    }

    void uwgData_InitializeRow(object sender, RowEventArgs e)
    {
        // The hidden A_ID cell links each grid row to its chart activity.
        string id = e.Row.Cells.FromKey("A_ID").Value.ToString();

        SimpleActivity activity = (SimpleActivity)ganttChart.GanttModel.FindActivity(id);
        // Rows whose ID has no activity in the model keep the default style.
        if (activity == null)
        {
            return;
        }
        // INITIAL and OPTIONAL must hold booleans for these casts. When both are true, a row is
        // bold and gray.
        if ((bool)activity["INITIAL"])
        {
            e.Row.Style.Font.Bold = true;
        }

        if ((bool)activity["OPTIONAL"])
        {
            e.Row.Style.ForeColor = System.Drawing.Color.Gray;
        }
    }

    void uwgData_InitializeLayout(object sender, LayoutEventArgs e)
    {
        uwgData.Columns.FromKey("A_ID").Hidden = true;
        uwgData.Columns.FromKey("A_CODE").CellStyle.HorizontalAlign = HorizontalAlign.Center;
        uwgData.Columns.FromKey("A_CODE").Width = Unit.Pixel(40);
        uwgData.Columns.FromKey("DURATION").Width = Unit.Pixel(50);
        uwgData.Columns.FromKey("DURATION").CellStyle.HorizontalAlign = HorizontalAlign.Right;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
        // Selects and activates the first row after binding. An empty grid is skipped so that
        // Rows[0] is never read.
        if (uwgData.Rows.Count > 0)
        {
            uwgData.DisplayLayout.SelectedRows.Add(uwgData.Rows[0]);
            uwgData.DisplayLayout.ActiveRow = uwgData.Rows[0];
        }
    }

    void uwgData_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // During the grid panel's async refresh, Page_Load skips the chart build. It is done here
        // instead, so DT is rebuilt before it is bound. Each request builds the chart through
        // exactly one of these two paths.
        if (gridRefreshPanel.IsAsyncPostBack)
        {
            InitChart();
            RefreshModel();
        }
        uwgData.DataSource = DT;
    }

    [JavaScriptLoad(ScriptsAllKey.Data, ScriptsAllKey.JQueryUI, ScriptsAllKey.WebDialog, 
                    ScriptsAllKey.WebDateChooser, ScriptsAllKey.DictionaryDialog, ScriptsAllKey.SpinControl, 
                    ScriptsAllKey.OrgTreeConnector, ScriptsAllKey.EditSTask)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Makes this page's and the base class's Ajax methods callable from client script.
        Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSTask));
        Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));

        Scripts.RegisterAllScripts(this);
        if (!IsPostBack)
        {
            // PageId is read from the query string only on the first request, before base.OnLoad
            // runs.
            PageId = Request.QueryString["PageId"];
        }

        base.OnLoad(sender, e);

        Title = GetTitle();

        if (!IsPostBack)
        {
            DataRow dr = Controller.Row;

            CODE.Value = dr["CODE"];
            NAME.Value = dr["NAME"];

            // Null dates become open bounds, DateMin and DateMax.
            DH.DBegin = !dr.IsNull("DH1") ? Convert.ToDateTime(dr["DH1"]) : Constants.DateMin;
            DH.DEnd = !dr.IsNull("DH2") ? Convert.ToDateTime(dr["DH2"]) : Constants.DateMax;
            DH.ClientOnAfterChange = "DH_ValueChanged('DH')";

            PERSONFORMULA.Value = dr["PERSONFORMULA"];
            BEGINFORMULA.Value = dr["BEGINFORMULA"];
            BEGINWARN.Value = dr["BEGINWARN"];
            ENDFORMULA.Value = dr["ENDFORMULA"];
            ENDWARN.Value = dr["ENDWARN"];

            // Work items are linked to the row through the T_STASK_SWORK relation. Changes are
            // handled by dictWork_ValueChanged.
            dictWork.DataSource = Controller.Row;
            dictWork.Relation = "T_STASK_SWORK";
            dictWork.DataSourceFieldLinks = "S_WORK";
            dictWork.Action = SelectListAction.STASKList2;
            dictWork.ValueChanged += dictWork_ValueChanged;
            dictWork.DataBind();

            dictPerson.DataSource = Controller.Row;
            dictPerson.DataSourceFieldLinks = "S_PERSON";
            dictPerson.Action = SelectListAction.SPERSONList;
            // Limits the person list to the current user's organisation as of now.
            dictPerson.WhereArgs = SPERSONListController.GetOrgPersonWhereArgs(Allabex.Revizor.Misc.User.Org, DateTime.Now);
            dictPerson.DataBind();

            dictNext.DataSource = Controller.Row;
            dictNext.Relation = "TASKSEQUENCE";
            dictNext.DataSourceFieldLinks = "S_TASKC";
            dictNext.Action = SelectListAction.STASKList2;
            dictNext.ClientOnAfterClick = "dictionaryDialog.OnChange();";
            dictNext.DataBind();

            // Predecessors are read from the controller, not from a relation.
            // dictPrev_ValueChanged writes them back through SetPrev.
            dictPrev.Links = ((STASKUpdController)Controller).GetPrev();
            dictPrev.Action = SelectListAction.STASKList2;
            dictPrev.ValueChanged += dictPrev_ValueChanged;
            dictPrev.ClientOnAfterClick = "dictionaryDialog.OnChange();";
            dictPrev.DataBind();
            
            DURATION.Value =  dr["DURATION"];
            if (!Convert.IsDBNull(dr["NDAYS"]))
            {
                NDAYS.SelectedValue = dr["NDAYS"].ToString();
                m_duration = NDAYS.SelectedIndex;
            } 
            else 
            {
                m_duration = -1;
            }
            NDAYS.Attributes.Add("onchange", string.Format("CMB_SelectionChanged('{0}')", NDAYS.ClientID));
            NDAYS.Attributes.Add("onkeydown", @"return CMB_KeyDown(event)");
            // Loaded once per first load and kept in session for RefreshModel on later requests.
            SDOCVIDListController dvlc = new SDOCVIDListController();
            dvlc.GetData();
            DVLC = dvlc;

            // Client callbacks that run after each refresh panel finishes.
            chartRefreshPanel.ClientSideEvents.RefreshComplete = "editSTask.AfterRefreshChart";
            gridRefreshPanel.ClientSideEvents.RefreshComplete = "editSTask.AfterRefreshGrid";
        }

        if (!gridRefreshPanel.IsAsyncPostBack)
        {
            InitChart();
            RefreshModel();
        }
        // Sizing runs after the model refresh, so the row count matches the current activities.
        SetChartSize();
        ganttChart.ZoomToFit();
    }

    /// <summary>
    /// Height is one row per activity plus one for each row of the time scale (two under the Merge
    /// policy). For example, 22 rows give 24 × 22 = 528 px, which still fits in the 534 px area. At
    /// the initial load width, a taller chart is narrowed by 18 px to leave room for the vertical
    /// scrollbar. Otherwise, the client-reported width in hfWidth is used, and it must parse as an
    /// int.
    /// </summary>
    private void SetChartSize()
    {
        int height = (DT.Rows.Count + ganttChart.TimeScaleRows.Count) * ROW_HEIGHT;
        ganttChart.Height = height;
        if (ganttChart.Height.Value > DIV_HEIGHT && hfWidth.Value == LOAD_WIDTH.ToString())
        {
            ganttChart.Width = Unit.Pixel(LOAD_WIDTH - 18);
        }
        else
        {
            ganttChart.Width = int.Parse(hfWidth.Value);
        }
    }

    /// <summary>
    /// Emits a script that creates the client editSTask object from m_duration and the base
    /// arguments. The client handler names set in InitChart and Page_Load (editSTask.*) depend on
    /// this object.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        Type rsType = this.GetType();
        ClientScriptManager cs = Page.ClientScript;
        if (!cs.IsClientScriptBlockRegistered(rsType, string.Format("{0}_Init", ClientID)))
        {
            string baseArgs = GetBaseArgs();

            Page.ClientScript.RegisterClientScriptBlock(
              rsType,
              string.Format("{0}_init", ClientID),
              string.Format(@"<script type=""text/javascript"">var editSTask = new EditSTask({0},{1});</script>",
                            m_duration,
                            baseArgs));
        }

        base.OnPreRender(e);
    }


    /// <summary>
    /// Parses the selected work IDs; int.Parse throws on a non-numeric entry. For each TASKDOC
    /// child row, it then deletes linked work rows whose S_WORK is no longer selected. For example,
    /// with selection {3,5}, a row with S_WORK 7 is deleted and a row with 3 is kept. GetChildRows
    /// returns an array, so deleting inside the loop does not disturb the iteration.
    /// </summary>
    private void dictWork_ValueChanged(string[] value)
    {
        List<int> values = new List<int>();
        foreach (string item in value)
        {
            values.Add(int.Parse(item));
        }

        foreach (DataRow row in Controller.Row.GetChildRows("TASKDOC"))
        {
            foreach (DataRow rowTW in row.GetChildRows("T_TASKDOC_SWORK"))
            {
                if (!values.Contains((int)rowTW["S_WORK"]))
                {
                    rowTW.Delete();
                }
            }
        }
    }

    /// <summary>
    /// Non-numeric entries are dropped without error. For example, {"4","","x","9"} yields [4,9],
    /// which replaces the predecessor list.
    /// </summary>
    void dictPrev_ValueChanged(string[] values)
    {
        List<int> links = new List<int>();

        foreach (string item in values)
        {
            int link;
            if (int.TryParse(item, out link))
                links.Add(link);
        }

        ((STASKUpdController)Controller).SetPrev(links);
    }

    /// <summary>
    /// Builds one string column per chart table column, named in upper case, and one row per chart
    /// row. Each value comes from GetTextValue, and null becomes an empty string. DataTable column
    /// lookup falls back to a case-insensitive match, so the mapping name "Name" fills column NAME.
    /// The grid keys A_ID, A_CODE and DURATION come from here.
    /// </summary>
    private DataTable GetDataTable()
    {
        DataTable result = new DataTable();
        foreach (TableColumn column in ganttChart.TableColumns)
        {
            var dataColumn = result.Columns.Add(column.MappingName.ToUpper(), typeof(string));
            dataColumn.Caption = column.HeaderText;
        }
        
        for (int row = 0; row < ganttChart.RowCount; row++)
        {
            DataRow dr = result.NewRow();
            foreach (TableColumn column in ganttChart.TableColumns)
            {
                object valObj = column.GetTextValue(row);
                string val = valObj != null ? valObj.ToString() : string.Empty;
                dr[column.MappingName] = val;
            }
            result.Rows.Add(dr);
        }

        return result;
    }

    private void RefreshModel()
    {
        // Loads the model from the row's LINK, the controller's edit dataset and the document-type
        // data.
        ganttChart.GanttModel = TaskManager.GetTaskDocModel(Convert.ToInt32(Controller.Row["LINK"]), Controller.DSEdit, DVLC.Data.DataSet);
        // Puts the activity tooltip expression set by InitChart on every bar style.
        foreach (ActivityBarStyle style in ganttChart.ActivityBarStyles)
        {
            style.ToolTip = ganttChart.ActivityToolTip;
        }

        // DT is rebuilt from the newly loaded model, so the grid and the chart show the same rows.
        DT = GetDataTable();
        GanttModel = ganttChart.GanttModel;
    }

    /// <summary>
    /// Clears the table columns, time grids and time-scale rows before adding them again, so these
    /// collections are rebuilt on every call.
    /// </summary>
    private void InitChart()
    {
        ganttChart.ActivityToolTip = @"((Name != '')? Name : ID) + '\n' + $duration + ' : ' + Duration";
        ganttChart.ConstraintToolTip = @"$constraint+ '\n' + $from + ' : ' + FromActivity + '\n' + $to + ' : ' + ToActivity + '\n' + $group + ' : ' + XOR + '\nУровень: ' + LEVEL";
        ganttChart.BackgroundColor = SystemColors.Window;

        ganttChart.ConstraintLinkStyle = ConstraintLinkStyle.AdjustableLine;
        ganttChart.ConstraintsColor = Color.Blue;
        ganttChart.ConstraintsWidth = 2F;

        ganttChart.ShowSelectedRowsOnGanttSheet = false;
        ganttChart.VScrollBar = ScrollBarVisibility.Visible;
        ganttChart.HScrollBar = ScrollBarVisibility.Hidden;

        ganttChart.ClientActivityClick = @"editSTask.ActivityOnClick";
        ganttChart.ClientActivityDblClick = @"editSTask.EditActivity";
        ganttChart.ClientConstraintDblClick = @"editSTask.EditConstraint";

        // Width 0 keeps the activity ID in the table without showing it; uwgData_InitializeRow
        // looks rows up by this ID.
        var id = new TableColumn
        {
            MappingName = "A_ID",
            ReadOnly = true,
            Width = 0
        };

        var code = new TableColumn
        {
            HeaderText = "Код",
            MappingName = "A_CODE",
            ReadOnly = true,
            TextAlign = StringAlignment.Center
        };

        var tree = new TreeColumn
        {
            HeaderText = "Наименование",
            LineStyle = GridLineStyle.NONE,
            MappingName = "Name",
            ReadOnly = true,
            ShowToolTip = true,
            TextAlign = StringAlignment.Near,
            Width = 150,
            WordWrapping = true,
        };

        var duration = new TableColumn
        {
            HeaderText = "Длительность",
            MappingName = "Duration",
            ReadOnly = true,
            TextAlign = StringAlignment.Far,
            Width = 75
        };

        ganttChart.TableColumns.Clear();
        ganttChart.TableColumns.AddRange(new[] 
        {
            id, code, tree, duration
        });

        // Four styles cover plain, optional (light green fill), initial (red border), and optional
        // and initial together.
        var normal = new ActivityBarStyle
        {
            RightText = { Value = @"Name" }
        };
        ganttChart.ActivityBarStyles.Add(normal);

        var normalOpt = new ActivityBarStyle
        {
            Bar = { Color = Color.FromArgb(255, 215, 253, 215) },
            StyleFor = @"Normal && OPTIONAL",
            RightText = { Value = @"Name" }
        };
        ganttChart.ActivityBarStyles.Add(normalOpt);

        var normalIni = new ActivityBarStyle
        {
            Bar = { BorderColor = Color.Red },
            StyleFor = @"Normal && INITIAL",
            RightText = { Value = @"Name" }
        };
        ganttChart.ActivityBarStyles.Add(normalIni);

        var normalOptIni = new ActivityBarStyle
        {
            Bar = {
                Color = Color.FromArgb(255, 215, 253, 215),
                BorderColor = Color.Red
            },
            StyleFor = @"Normal && OPTIONAL && INITIAL",
            RightText = { Value = @"Name" }
        };
        ganttChart.ActivityBarStyles.Add(normalOptIni);

        // Moves the name from the right of each bar to inside it.
        foreach (ActivityBarStyle style in ganttChart.ActivityBarStyles)
        {
            style.InsideText.Value = style.RightText.Value;
            style.RightText.Value = string.Empty;
        }

        // Starts with a 90-day window beginning today; Page_Load later calls ZoomToFit.
        ganttChart.FirstVisibleTime = DateTime.Now.Date;
        ganttChart.LastVisibleTime = DateTime.Now.Date.AddDays(90);

        ganttChart.TimeGrids.Clear();
        var timeGrid = new DefaultTimeGrid
        {
            DashStyle = GridLineStyle.DotDash, 
            TimeUnit = TimeUnit.Day
        };
        ganttChart.TimeGrids.Add(timeGrid);
        // EndInit is called only during the chart panel's async postback.
        if (chartRefreshPanel.IsAsyncPostBack)
        {
            ganttChart.EndInit();
        }

        ganttChart.TimeScaleRowPolicy = QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowPolicy.Merge;
        
        var tsrDay = new TimeScaleRow
        {
            DisplayFormat = "dd",
            TimeUnit = TimeUnit.Day
        };

        ganttChart.TimeScaleRows.Clear();
        ganttChart.TimeScaleRows.Add(tsrDay);

        var font = new Font(@"Arial", 8.0F);
        // The font and background are set only when the row already has a time scale.
        if (tsrDay.TimeScale != null)
        {
            tsrDay.TimeScale.Font = font;
            tsrDay.BackColor = ColorTranslator.FromHtml("#ECE9D8");
        }

        ganttChart.BarFont = font;

        // Uses the same row height that SetChartSize multiplies.
        ganttChart.SetRowHeights(ROW_HEIGHT);
    
        ganttChart.EnableViewState = false;
    }

    /// <summary>
    /// Callable from client script through AjaxPro. It removes the item identified by link from the
    /// controller's edit dataset, with read-write session access declared for the call.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void Delete_Commit(int link)
    {
        TaskManager.DeleteFromTaskDoc(link, Controller.DSEdit);
    }
}
