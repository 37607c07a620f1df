/*
 * Shows a toolbar above an Infragistics grid that lists tasks with their documents, and answers
 * the grid's client actions through AjaxPro. The host page calls Configure first, which keeps the
 * controller, work type, access mask and per-document-kind commands in fields and also in session
 * entries keyed by ClientID. The grid's InitializeDataSource, InitializeLayout and InitializeRow
 * events then build the joined dataset with day counts, add and arrange the extra columns, and
 * fill per-row sums. OnPreRender registers the scripts and creates a client object named after
 * ClientID. That object posts "key;clientId;args" strings to TaskGridControl_OnClientEvent, which
 * reloads its state from those session entries before it dispatches.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Allabex.Core.Logging;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using VirtualPathUtility = System.Web.VirtualPathUtility;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebResources;
using Allabex.Core.Data;

namespace Allabex.Revizor.Web.UI.Controls
{
    [DefaultProperty("Text"), Themeable(true), AjaxNamespace("TaskGridControl")]
    public class TaskGridControl : WebControl
    {
        /// <summary>
        /// Keys of the unbound columns that SetAdditionalColumns adds to bands; SetGridBandProperty
        /// looks the file column up again by this key.
        /// </summary>
        private const string m_infoColumn = "InfoColumn";
        private const string m_fileColumn = "FileColumn";
        private const string m_sumColumn = "SumColumn";
        /// <summary>
        /// Passed to SetColumnToFile together with the file column.
        /// </summary>
        private const string COLUMN_TEMP_EXT = "TEMP_EXT";
        /// <summary>
        /// Source of the task and document data and of the update controller behind every Ajax
        /// action; Configure sets it, and TaskGridControl_OnClientEvent restores it from the
        /// session.
        /// </summary>
        private DocumentsListController m_DLC;
        /// <summary>
        /// Dataset joined from the controller's data by JoinSTaskWithDocuments; it is bound to the
        /// grid and read by the layout code.
        /// </summary>
        public DataSet m_data;
        private ObjAccessMask m_accessMask;
        /// <summary>
        /// Maps a document kind (docvid) to the commands for its add and edit pages; OnPreRender
        /// sends it to the client, and PrepareAnotherLogic uses the session copy.
        /// </summary>
        private Dictionary<int, TaskCommands> m_anotherLogic;
        private TaskAdditionalEventHandler m_additionalColumn;
        private TaskLegalDocsEventHandler m_legalDocs;
        /// <summary>
        /// Task ids passed to the join; with more than one, the first grid band gets no extra
        /// columns, and with exactly one, GetDocLinks takes its task from here.
        /// </summary>
        public List<int> m_legalTasks = new List<int>();
        /// <summary>
        /// Turns on the "Штраф/срок" column in SetAdditionalColumns; set only by Configure.
        /// </summary>
        private bool m_penaltyColumn = false;
        /// <summary>
        /// Turns on the "Сумма" column and its per-row total in grid_InitializeRow.
        /// </summary>
        private bool m_enabledSumColumn = true;
        public static readonly string PenaltyColumn = "PenaltyColumn";
        public static readonly string DurationColumn = "DurationColumn";
        /// <summary>
        /// Флаг видимости дополнительной колонки
        /// </summary>
        private bool m_needInfo;
        /// <summary>
        /// Work type passed to the join and to TaskManager; stored in the session as ClientID +
        /// "_Work".
        /// </summary>
        private int m_work;

        #region UI
        public UltraWebGrid grid = new UltraWebGrid();
        public UltraWebToolbar tsToolbar = new UltraWebToolbar();
        #endregion

        /// <summary>
        /// Показать или нет дополнительнную колонку
        /// </summary>
        [Description("Показать или нет дополнительнную колонку"), DefaultValue(false)]
        public bool NeedInfo
        {
            get { return m_needInfo; }
            set { m_needInfo = value; }
        }

        /// <summary>
        /// Тип работ
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public int Work
        {
            get { return m_work; }
            set { m_work = value; }
        }

        internal bool IsDesign
        {
            // Returns true if any one of three checks reports design mode: the control's own
            // DesignMode, its Site, or the Page's Site; false only when all three are off or
            // missing.
            get
            {
                // this will detect the environment as being Visual Studio, and thus render the control as normal for visual editing
                if (!DesignMode)
                {
                    if ((Site == null) || !Site.DesignMode)
                    {
                        if ((Page == null) || (Page.Site == null) || !Page.Site.DesignMode)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        #region javascript

        public string GetJavaScript
        {
            // The embedded taskgrid.js resource URL, or an empty string at design time, when no
            // Page script manager is used.
            get
            {
                if (!IsDesign)
                {
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Allabex.Revizor.Web.UI.Scripts.taskgrid.js");
                }
                return string.Empty;
            }
        }

        #endregion

        #region TASKDOCS

        public TaskDocs TASKDOCS
        {
            // One TaskDocs per control instance, because the session key includes ClientID; Create
            // stores it and InitDoc reads it, so a "new" action must come before its "init".
            get { return HttpContext.Current.Session["TaskDocs" + ClientID] as TaskDocs; }
            set { HttpContext.Current.Session["TaskDocs" + ClientID] = value; }
        }

        #endregion

        #region tsbLocalPanel

        TBarButton tsbNew = new TBarButton();
        TBarButton tsbEdit = new TBarButton();
        TBarButton tsbDelete = new TBarButton();
        TBarButton tsbPrint = new TBarButton();

        #endregion

        #region Constructor

        public TaskGridControl()
        {
            // Each button's Key and TargetFrame get the same strings that
            // TaskGridControl_OnClientEvent switches on.
            tsbNew.Key = tsbNew.TargetFrame = "new";
            tsbEdit.Key = tsbEdit.TargetFrame = "edit";
            tsbDelete.Key = tsbDelete.TargetFrame = "delete";
            tsbPrint.Key = tsbPrint.TargetFrame = "print";
            tsToolbar.Items.Add(tsbNew);
            tsToolbar.Items.Add(tsbEdit);
            tsToolbar.Items.Add(tsbDelete);
            tsToolbar.Items.AddSeparator();
            tsToolbar.Items.Add(tsbPrint);
            // The separator falls between Delete and Print, so Print sits apart from the editing
            // buttons.
            ToolbarUtils.SetToolbarIconSize(tsToolbar);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Конфигурация грида ПЗ, ВД, ОП
        /// </summary>
        /// <param name="legalTasks">Список ЛЗ</param>
        /// <param name="dlc">DLC</param>
        /// <param name="accessMask">Права</param>
        /// <param name="anotherlogic">Страницы добавления/редактировпния согласно классификатору ВД</param>
        /// <param name="additionalcolumn">Делегат для доп. колонки</param>
        /// <param name="legalDocs">Делегат для юр.значимых документов</param>
        /// <param name="enabledSumColumn">Нужно ли показывать суммарную информацию по документам</param>
        /// <param name="enabledPenaltyColumn">Нужно ли показывать суммарную информацию по документам (для материалов об административных правонарушениях)</param>
        /// <param name="work">Тип работы</param>
        public void Configure(
            List<int> legalTasks, 
            DocumentsListController dlc,
            ObjAccessMask accessMask,
            Dictionary<int, TaskCommands> anotherlogic,
            TaskAdditionalEventHandler additionalcolumn,
            TaskLegalDocsEventHandler legalDocs,
            bool enabledSumColumn,
            bool enabledPenaltyColumn, 
            int work)
        {
            // The fields serve the rest of this request; the session copies below serve later Ajax
            // calls that carry only the client id.
            m_anotherLogic = anotherlogic;
            m_additionalColumn = additionalcolumn;
            m_legalTasks = legalTasks;
            m_DLC = dlc;
            m_legalDocs = legalDocs;
            m_accessMask = accessMask;
            m_enabledSumColumn = enabledSumColumn;
            m_penaltyColumn = enabledPenaltyColumn;
            m_work = work;

            HttpContext.Current.Session[ClientID] = m_DLC;
            HttpContext.Current.Session[ClientID + "_Work"] = m_work;
            HttpContext.Current.Session[ClientID + "_AccessMask"] = m_accessMask;
            HttpContext.Current.Session[ClientID + "_AnotherLogic"] = m_anotherLogic;

            // A zero mask means no rights at all: the toolbar is hidden and the per-button checks
            // are skipped.
            if (m_accessMask == 0)
            {
                tsToolbar.Visible = false;
                return;
            }

            // These are bit tests, so a mask that has Select but lacks MayUpdate keeps Edit and
            // disables New and Delete.
            if ((m_accessMask & ObjAccessMask.MayUpdate) == 0)
            {
                tsbNew.Enabled =
                    tsbDelete.Enabled = false;
            }

            if ((m_accessMask & ObjAccessMask.Select) == 0)
            {
                tsbEdit.Enabled = false;
            }
        }

        private void grid_InitializeDataSource(object sender, UltraGridEventArgs e)
        {
            // With a zero mask this clears m_data; otherwise it refreshes m_data from the
            // controller before the second join below.
            FillRespDataset();
            if (m_accessMask == 0)
            {
                grid.DataSource = null;
                return;
            }
            // A missing controller data set, or a join that returns null, leaves the grid unbound.
            var data = m_DLC.Data == null || m_DLC.Data.DataSet == null ?
                null :
                m_DLC.Data.DataSet.JoinSTaskWithDocuments(m_legalTasks, m_work);
            if (data == null)
            {
                grid.DataSource = null;
                return;
            }
            m_data.Copy();

            // TEMP_TASK from the edit dataset supplies start and done dates for tasks being
            // edited; it is read only when there are legal tasks and an edit session exists.
            var isEdit = m_DLC.UpdController.RUC != null && m_DLC.UpdController.RUC.DSEdit != null;
            DataTable edittasks = null;
            if (m_legalTasks.Count > 0)
            {
                if (isEdit)
                {
                    edittasks = m_DLC.UpdController.RUC.DSEdit.Tables["TEMP_TASK"];
                }
            }

            // Latest document end date per task id; the S_TASK pass below uses it as the end for
            // tasks that are not done yet.
            var maxdates = new Dictionary<int, DateTime>();
            foreach (DataTable table in data.Tables)
            {
                // STAMP is dropped from every table before the tables are merged and bound.
                if (table.Columns.Contains("STAMP"))
                {
                    table.Columns.Remove("STAMP");
                }
                if (!table.Columns.Contains(DurationColumn))
                {
                    // Every table gets a visible integer "Длительность" column; it stays null
                    // where no start date can be found.
                    table.Columns.Add(new DataColumn(DurationColumn, typeof(Int32)) { Caption = "Длительность" });
                    table.Columns[DurationColumn].SetColumnExtendedProperty("Visible", true);
                }
                if (table.TableName.StartsWith("DOCUMENTS"))
                {
                    var rows = table.Select();

                    foreach (var row in rows)
                    {
                        // A document without its own DT but with LINK_SELF starts on its parent
                        // row's DTUTV, or DTEND when DTUTV is null.
                        DataRow parent = row.IsNull("DT") && !row.IsNull("LINK_SELF") ? row.GetParentRow() : null;
                        // DateTime.MinValue.Date marks "no start known". Example: DT null and
                        // LINK_SELF null gives MinValue, so no duration is written unless
                        // TEMP_TASK supplies one.
                        var begin = parent == null ? row.IsNull("DT") ? DateTime.MinValue.Date : (DateTime)row["DT"] : (DateTime)parent[parent.IsNull("DTUTV") ? "DTEND" : "DTUTV"];
                        var sTask = row.IsNull("S_TASK") ? 0 : (int)row["S_TASK"];

                        // Falls back to the start date of the edited task with the same S_TASK;
                        // without a match, begin stays at the marker.
                        if (begin == DateTime.MinValue.Date && edittasks != null && sTask != 0)
                        {
                            parent = edittasks.Select(string.Format("S_TASK = {0}", sTask)).FirstOrDefault();
                            begin = parent != null ? (DateTime)parent["DTBEGIN"] : begin;
                        }
                        // The end is DTUTV when present, else DTEND; this row needs one of the two
                        // non-null for the cast.
                        var end = (DateTime)row[row.IsNull("DTUTV") ? "DTEND" : "DTUTV"];

                        if (maxdates.ContainsKey(sTask))
                        {
                            // Keeps the latest end per task. Example: ends on the 3rd and then the
                            // 10th leave the 10th.
                            maxdates[sTask] = maxdates[sTask] < end ? end : maxdates[sTask];
                        } else
                        {
                            maxdates.Add(sTask, end);
                        }
                        if (begin != DateTime.MinValue.Date)
                        {
                            // Example: a start on the 1st and an end on the 10th store whatever
                            // CntDaysInPeriod returns for those dates.
                            row[DurationColumn] = DateController.CntDaysInPeriod(begin, end);
                        }
                    }
                }
            }
            foreach (DataRow row in data.Tables["S_TASK"].Select())
            {
                // -1 means "leave the task's duration unset"; any other value is written at the
                // end of the loop body.
                var duration = -1;
                var sTask = (int)row["LINK"];
                var parent = edittasks == null ? null : edittasks.Select(string.Format("S_TASK = {0}", sTask)).FirstOrDefault();
                // The stored DURATION from FindSTask is used when the task is not being edited, or
                // when it is neither done nor has any dated document. In the else branch, a null
                // DTDONE therefore means maxdates has the key.
                if (parent == null || (parent.IsNull("DTDONE") && !maxdates.ContainsKey(sTask)))
                {
                    parent = TaskManager.FindSTask(sTask);
                    // A task that FindSTask does not find keeps -1; a found one with a null
                    // DURATION gets 0.
                    duration = parent == null ? duration : parent.IsNull("DURATION") ? 0 : (int)parent["DURATION"];
                } else
                {
                    var begin = (DateTime)parent["DTBEGIN"];
                    // A finished task runs from DTBEGIN to DTDONE; an unfinished one runs to its
                    // latest document end.
                    var end = parent.IsNull("DTDONE") ? maxdates[sTask] : (DateTime)parent["DTDONE"];
                    duration = DateController.CntDaysInPeriod(begin, end);
                }

                if (duration != -1) row[DurationColumn] = duration;
            }
            // Marks the written durations as unchanged, so the merged rows carry no pending edits.
            data.AcceptChanges();
            if (m_data == null)
            {
                m_data = data;
            }
            else
            {
                // Merging into the existing dataset keeps the same object bound to the grid
                // instead of swapping it.
                m_data.Merge(data);
            }
            grid.DataSource = m_data;
            // S_TASK is the top band; the document tables come in as child bands.
            grid.DataMember = "S_TASK";
        }

        private void grid_InitializeLayout(object sender, LayoutEventArgs e)
        {
            // A null row is passed; SetGridBandProperty does not read that argument.
            BindData(null);
        }

        public void BindData(DataRow row)
        {
            SetGridBandProperty(row, grid, m_data);
        }

        public void SetGridBandProperty(DataRow row, UltraWebGrid Grid, DataSet dataSet)
        {
            // The extra columns are added first, so that the column properties and the hiding
            // rules below also cover them.
            SetAdditionalColumns(Grid);
            foreach (DataTable table in dataSet.Tables)
            {
                GridUtilits.SetColumnProperties(table, Grid);
            }
            foreach (UltraGridBand band in Grid.DisplayLayout.Bands)
            {
                // Only bands whose key starts with DOCUMENTS get document formatting; the S_TASK
                // band is handled after the loop.
                if (!band.Key.StartsWith("DOCUMENTS"))
                {
                    continue;
                }
                if (band.Key != "DOCUMENTS")
                {
                    // Only the band named exactly DOCUMENTS shows column headers; the other
                    // document bands share its header row visually.
                    band.ColHeadersVisible = ShowMarginInfo.No;
                }
                for (int i = 0; i < band.Columns.Count; i++)
                {
                    UltraGridColumn column = band.Columns[i];
                    // A column whose caption still equals its key got no display caption from
                    // SetColumnProperties and is hidden.
                    if (column.Header.Caption == column.Key)
                    {
                        column.Hidden = true;
                    }
                }

                WebDictionaryManager.SetDictionaryColumn(Grid, band.Columns.FromKey("S_DOCVID"), new[] { "NAME" }, null, true);
                band.SetColumnToFile(band.Columns.FromKey(TaskGridControl.m_fileColumn), COLUMN_TEMP_EXT);
                if (band.Columns.Exists("S_PERSON"))
                {
                    band.Columns.FromKey("S_PERSON").Hidden = true;
                }
                if (band.Columns.Exists("S_DOCVID_NAME"))
                {
                    var column = band.Columns.FromKey("S_DOCVID_NAME");
                    column.Header.Caption = "Документ";
                    column.Width = Unit.Pixel(200);
                    // The document kind name becomes the first, 200-pixel column headed
                    // "Документ".
                    column.Move(0);

                    column.Header.RowLayoutColumnInfo.OriginY = 0;
                    column.Header.RowLayoutColumnInfo.OriginX = 0;
                    var count = 0;
                    // Renumbers the row layout across visible columns only. Example: visible A,
                    // hidden B, visible C get OriginX 0 and 1, with B skipped.
                    foreach (UltraGridColumn col in band.Columns)
                    {
                        if (col.Hidden)
                        {
                            continue;
                        }
                        col.Header.RowLayoutColumnInfo.OriginX = count;
                        col.Header.RowLayoutColumnInfo.OriginY = 0;
                        col.Header.RowLayoutColumnInfo.SpanY = 1;
                        count++;
                    }
                }
            }

            // Widens and centres the task NAME column when the S_TASK band has one.
            if (Grid.Bands.Exists("S_TASK"))
            {
                var column = Grid.Bands.FromKey("S_TASK");
                if (column.Columns.Exists("NAME"))
                {
                    Grid.Bands.FromKey("S_TASK").Columns.FromKey("NAME").Width = Unit.Pixel(300);
                    Grid.Bands.FromKey("S_TASK").Columns.FromKey("NAME").Header.Style.HorizontalAlign = HorizontalAlign.Center;
                }
            }
            // Grouping by column is not offered, so the group-by box is hidden.
            Grid.DisplayLayout.GroupByBox.Hidden = true;
        }

        public void Configure(
            List<int> legalTasks, 
            DocumentsListController dlc,
            ObjAccessMask accessMask, 
            Dictionary<int, TaskCommands> anotherlogic,
            TaskAdditionalEventHandler additionalcolumn,
            TaskLegalDocsEventHandler legalDocs,
            int work)
        {
            // The shorter overloads chain down to here, which turns the sum column off and the
            // penalty column on.
            Configure(legalTasks, dlc, accessMask, anotherlogic, null, null, false, true, work);
        }

        public void Configure(
            List<int> legalTasks, 
            DocumentsListController dlc,
            ObjAccessMask accessMask, 
            Dictionary<int, TaskCommands> anotherlogic,
            TaskAdditionalEventHandler additionalcolumn,
            int work)
        {
            Configure(legalTasks, dlc, accessMask, anotherlogic, null, null, work);
        }

        public void Configure(
            List<int> legalTasks, 
            DocumentsListController dlc,
            ObjAccessMask accessMask, 
            Dictionary<int, TaskCommands> anotherlogic,
            int work)
        {
            Configure(legalTasks, dlc, accessMask, anotherlogic, null, work);
        }

        public void Configure(
            List<int> legalTasks, 
            DocumentsListController dlc, 
            ObjAccessMask accessMask,
            int work)
        {
            Configure(legalTasks, dlc, accessMask, null, work);
        }

        public void FillRespDataset()
        {
            // A zero mask leaves no data, matching the hidden toolbar from Configure.
            if (m_accessMask == 0)
            {
                m_data = null;
                return;
            }
            // Turns New and Delete back on whenever the mask is nonzero; this runs from
            // InitializeDataSource.
            tsbNew.Enabled =
                tsbDelete.Enabled = true;

            if (m_DLC.Data == null || m_DLC.Data.DataSet == null)
            {
                return;
            }

            if (m_data == null)
            {
                m_data =
                    m_DLC.Data.DataSet.JoinSTaskWithDocuments(m_legalTasks, m_work);
            }
            else
            {
                // Clears the rows and accepts that change before merging, so the same dataset
                // object is refilled rather than replaced.
                m_data.Clear();
                m_data.AcceptChanges();
                m_data.Merge(
                    m_DLC.Data.DataSet.JoinSTaskWithDocuments(m_legalTasks, m_work));
            }
        }

        /// <summary>
        /// Установка доп.колонок (инфо/файл/сумма)
        /// </summary>
        public void SetAdditionalColumns()
        {
            SetAdditionalColumns(grid);
        }

        public void SetAdditionalColumns(UltraWebGrid grid)
        {
            // Columns are added only when their key is missing, so repeated layout passes do not
            // duplicate them.
            foreach (UltraGridBand band in grid.DisplayLayout.Bands)
            {
                // With several legal tasks the first band gets none of the extra columns; hidden
                // bands are skipped too.
                if (m_legalTasks.Count > 1 && band.Index == 0)
                {
                    continue;
                }
                if (band.Hidden)
                {
                    continue;
                }
                if (m_needInfo && !band.Columns.Exists(m_infoColumn))
                {
                    var infoColumn = new UltraGridColumn();
                    infoColumn.Key = m_infoColumn;
                    infoColumn.HeaderText = "Дополнительно";
                    infoColumn.DataType = typeof(string).ToString();
                    band.Columns.Add(infoColumn);
                }
                if (m_enabledSumColumn && !band.Columns.Exists(m_sumColumn))
                {
                    var infoColumn = new UltraGridColumn();
                    infoColumn.Key = m_sumColumn;
                    infoColumn.HeaderText = "Сумма";
                    infoColumn.DataType = typeof(double).ToString();
                    infoColumn.Format = SettingsManager.GetSumFormat();
                    band.Columns.Add(infoColumn);
                }

                if (!band.Columns.Exists(m_fileColumn))
                {
                    // Whether the file column is added depends on the access level for
                    // EF_DOCUMENTS_FILES; a zero level adds nothing.
                    var access = RevizorDataController.GetAccess("EF_DOCUMENTS_FILES", true);
                    if (access == 0)
                    {
                        var existingFileColumn = band.Columns.FromKey(m_fileColumn);
                        if (existingFileColumn != null)
                        {
                            existingFileColumn.Hidden = true;
                        }
                    }
                    else
                    {
                        var fileColumn = new UltraGridColumn();
                        fileColumn.Key = m_fileColumn;
                        fileColumn.HeaderText = "Файл";
                        fileColumn.DataType = typeof(string).ToString();
                        fileColumn.Header.Style.HorizontalAlign = HorizontalAlign.Center;
                        band.Columns.Add(fileColumn);
                        // Makes the new column show the band's file link, using the
                        // COLUMN_TEMP_EXT column.
                        band.SetColumnToFile(fileColumn, COLUMN_TEMP_EXT);
                    }
                }

                if (m_penaltyColumn && !band.Columns.Exists(PenaltyColumn))
                {
                    var infoColumn = new UltraGridColumn();
                    infoColumn.Key = PenaltyColumn;
                    infoColumn.HeaderText = "Штраф/срок";
                    infoColumn.DataType = typeof(double).ToString();
                    infoColumn.Format = SettingsManager.GetSumFormat();
                    band.Columns.Add(infoColumn);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Removing a handler before adding it keeps one subscription even if OnInit runs more
            // than once on the same instance.
            Page.PreLoad -= Page_PreLoad;
            Page.PreLoad += Page_PreLoad;

            // Same remove-then-add pattern for the three grid events that build data, layout and
            // row sums.
            grid.InitializeDataSource -= new InitializeDataSourceEventHandler(grid_InitializeDataSource);
            grid.InitializeLayout -= new InitializeLayoutEventHandler(grid_InitializeLayout);
            grid.InitializeRow -= new InitializeRowEventHandler(grid_InitializeRow);
            grid.InitializeDataSource += new InitializeDataSourceEventHandler(grid_InitializeDataSource);
            grid.InitializeLayout += new InitializeLayoutEventHandler(grid_InitializeLayout);
            grid.InitializeRow += new InitializeRowEventHandler(grid_InitializeRow);
            base.OnInit(e);
        }

        private void grid_InitializeRow(object sender, RowEventArgs e)
        {
            // Fills the sum cell for rows of bands that have the sum column.
            if (m_enabledSumColumn && e.Row.Band.Columns.Exists(m_sumColumn))
            {
                var sum = 0m;
                // The grid row's LINK value finds the data row in the update controller; when none
                // is found, the sum stays 0.
                var row = m_DLC.UpdController.GetRow((int)e.Row.Cells.FromKey("LINK").Value);
                if (row != null)
                {
                    // Adds SUMMA over the DOCMONEY child rows and skips nulls. Example: 100.5,
                    // null and 20 give 120.5.
                    foreach (DataRow moneydoc in row.GetChildRows("DOCMONEY"))
                    {
                        if (moneydoc.IsNull("SUMMA"))
                        {
                            continue;
                        }
                        sum += System.Convert.ToDecimal(moneydoc["SUMMA"]);
                    }
                }
                e.Row.Cells.FromKey(m_sumColumn).Value = sum;
            }
        }

        private void Page_PreLoad(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro on every request, so the client can call the
            // AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof (TaskGridControl));
        }

        #region Registered Properties

        private bool m_profileEnabled = true;
        public bool ProfileEnabled
        {
            get
            {
                return m_profileEnabled;
            }
            set
            {
                m_profileEnabled = value;
            }
        }
        #endregion

        #region TemplateContainer
        protected override void CreateChildControls()
        {
            // Rebuilds the child tree from scratch and resets the child view state before the
            // layout is created.
            Controls.Clear();
            ClearChildViewState();
            TrackViewState();
            CreateControlHierarchy();
            ChildControlsCreated = true;
        }

        private void CreateControlHierarchy()
        {
            // A full-width, borderless, relatively positioned table with the toolbar in the first
            // row and the grid in the second.
            var tableGrid = new Table();
            tableGrid.Width = Unit.Percentage(100);
            tableGrid.BorderWidth = Unit.Pixel(0);

            tableGrid.Style.Add(HtmlTextWriterStyle.Position, "relative");

            var tableGridRow = new TableRow();
            tableGridRow.VerticalAlign = VerticalAlign.Top;
            var tableGridToolbarCell = new TableCell();

            tableGridToolbarCell.Controls.Add(tsToolbar);
            // The toolbar and grid styling come from XML presets in the application's presets
            // folder.
            tsToolbar.LoadPreset(
                HttpContext.Current.Server.MapPath("~/presets/toolbar.xml"), false);
            // Child ids are derived from ClientID so that several instances on one page stay
            // distinct.
            tsToolbar.ID = ClientID + "_toolbar";
            tableGridRow.Cells.Add(tableGridToolbarCell);
            tableGrid.Rows.Add(tableGridRow);

            var tableGridDocsRow = new TableRow();

            var tableGridDocsCell = new TableCell();
            grid.ID = ClientID + "_uwg";
            grid.LoadPreset(HttpContext.Current.Server.MapPath("~/presets/grid.xml"), false);
            tableGridDocsCell.Controls.Add(grid);
            tableGridDocsRow.Cells.Add(tableGridDocsCell);
            tableGrid.Rows.Add(tableGridDocsRow);
            Controls.Add(tableGrid);

            // Each client handler is a method of the script object named ClientID, which
            // OnPreRender creates as new TaskGrid(...).
            tsToolbar.ClientSideEvents.Click = string.Format("{0}.tsToolbar_OnClick", ClientID);
            grid.DisplayLayout.ClientSideEvents.AfterColumnSizeChangeHandler =
                string.Format("{0}.taskGrid_AfterColumnSizeChangeHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.DblClickHandler =
                string.Format("{0}.taskGrid_DblClickHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.AfterSelectChangeHandler =
                string.Format("{0}.taskGrid_AfterSelectChangeHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.InitializeLayoutHandler =
                string.Format("{0}.taskGrid_InitializeLayoutHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.AfterRowActivateHandler =
                string.Format("{0}.taskGrid_AfterRowActivateHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.KeyDownHandler =
                string.Format("{0}.taskGrid_KeyDownHandler", ClientID);
            grid.DisplayLayout.ClientSideEvents.BeforeRowDeletedHandler =
                string.Format("{0}.taskGrid_BeforeRowDeleteHandler", ClientID);

            // The grid and its frame take the control's own Height.
            grid.DisplayLayout.FrameStyle.Height = Height;
            grid.Height = Height;
        }
        #endregion

        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                var type = GetType();
                var cs = Page.ClientScript;
                if (!cs.IsClientScriptBlockRegistered(type, "TaskGrid"))
                {
                    // Includes the embedded taskgrid.js that defines TaskGrid, then the shared
                    // Utils.js and Dict.js, each under its own registration key.
                    cs.RegisterClientScriptInclude("TaskGrid", GetJavaScript);
                }
                if (!cs.IsClientScriptBlockRegistered(type, "Utils"))
                {
                    string path = VirtualPathUtility.ToAbsolute("~/scripts/Utils.js");
                    string script = string.Format(@"<script language=""{0}"" type=""text/javascript"" src=""{1}""></script>", "javascript", path);
                    cs.RegisterClientScriptBlock(type, "Utils", script);
                }
                if (!cs.IsClientScriptBlockRegistered(type, "Dict"))
                {
                    string path = VirtualPathUtility.ToAbsolute("~/scripts/Dict.js");
                    string script = string.Format(@"<script language=""{0}"" type=""text/javascript"" src=""{1}""></script>", "javascript", path);
                    cs.RegisterClientScriptBlock(type, "Dict", script);
                }
                // Example: {5 → page "A.aspx", 7 → page "B.aspx"} becomes "5#A.aspx^7#B.aspx";
                // null or empty gives "".
                var anotherlogic = string.Empty;
                if (m_anotherLogic != null)
                {
                    foreach (var logic in m_anotherLogic)
                    {
                        // "docvid#page" pairs joined by '^' (as GridUtils joins "Operator#value" pairs).
                        anotherlogic += (anotherlogic.Length > 0 ? "^" : string.Empty) + logic.Key + "#" + logic.Value.PageName;
                    }
                }
                // Becomes tsNewEnabled: true for an empty DOCUMENTS grid; otherwise it needs the
                // MayInsert bit and a non-null result from GetNewTaskDocs for the first row's task
                // and link.
                var newdocvid = false;
                if (m_data != null)
                {
                    if (grid.DataMember == "DOCUMENTS" && grid.Rows.Count == 0)
                    {
                        newdocvid = true;
                    }
                    else
                    {
                        newdocvid = (m_accessMask & ObjAccessMask.MayInsert) > 0;
                        if (newdocvid)
                        {
                            bool hasmany = false;
                            KSBoolean isIndependent = KSBoolean.True;
                            var taskDocs = TaskManager.GetNewTaskDocs(m_DLC, GetDocLinks(), Work, ref isIndependent, ref hasmany);
                            // When the first call reports KSBoolean.Exception through the ref
                            // flag, the lookup is made a second time with the updated flag.
                            if (isIndependent == KSBoolean.Exception)
                            {
                                taskDocs = TaskManager.GetNewTaskDocs(m_DLC, GetDocLinks(), Work, ref isIndependent, ref hasmany);
                            }
                            newdocvid = taskDocs != null;
                        }
                    }
                }
                if (!cs.IsClientScriptBlockRegistered(type, string.Format("{0}_Init", ClientID)))
                {
                    // Icons for incoming, outgoing and internal documents, passed as URLs to the
                    // client object.
                    string resource = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "document_in", "png");
                    string resource1 = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "document_out", "png");
                    string resource2 = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "document", "png");

                    var json = new Json();
                    json.Add("id", ClientID);
                    json.Add("imageIn", resource);
                    json.Add("imageOut", resource1);
                    json.Add("imageInner", resource2);
                    json.Add("anotherLogic", anotherlogic);
                    json.Add("tsNewEnabled", newdocvid);
                    var value = json.ToString();
                    // Declares a global script variable named after ClientID that holds the client
                    // object, which the handler strings in CreateChildControls refer to.
                    Page.ClientScript.RegisterClientScriptBlock(
                        type, string.Format("{0}_init", ClientID),
                        string.Format(@"<script type=""text/javascript"">var {0} = new TaskGrid({1});</script>", ClientID, value));
                }
            }
            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Example: legal tasks [3, 8] give "3,8," and are trimmed to "3,8" in the legalTasks
            // attribute.
            var legalTasks = string.Empty;
            foreach (var task in m_legalTasks)
            {
                legalTasks += task + ",";
            }
            writer.AddAttribute("legalTasks", legalTasks.Trim(new[] { ',' }));
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string TaskGridControl_OnClientEvent(string e)
        {
            // The argument is "key;clientId;rest". Example: "edit;ctl00_tg;42;0;1" gives key
            // "edit", id "ctl00_tg" and param ["42","0","1"].
            var args = e.Split(';');
            var key = args[0];
            var id = args[1];
            // The call carries only the client id, so the fields are reloaded from the session
            // entries that Configure stored under that id.
            m_DLC =
                HttpContext.Current.Session[id] as DocumentsListController;
            m_work =
                HttpContext.Current.Session[id + "_Work"] is int ? (int)HttpContext.Current.Session[id + "_Work"] : 0;
            m_anotherLogic =
                HttpContext.Current.Session[id + "_AnotherLogic"] as Dictionary<int, TaskCommands>;
            m_accessMask =
                (ObjAccessMask)HttpContext.Current.Session[id + "_AccessMask"];
            // Everything after the key and the id goes to the action handler unchanged.
            var param = new string[args.Length - 2];
            Array.Copy(args, 2, param, 0, args.Length - 2);
            var result = new Json();
            // The key match ignores case; an unknown key returns a JSON object with only "id".
            switch (key.ToLower())
            {
                case "new":
                    result = Create(param);
                    break;
                case "init":
                    result = InitDoc(param);
                    break;
                case "edit":
                    result = Edit(param);
                    break;
                case "delete":
                    result = Delete(param);
                    break;
                case "print":
                    result = Print(param);
                    break;
                case "info":
                    result = GetButtonNewEnabled(param);
                    break;
                case "cancel":
                    result = Cancel();
                    break;
            }
            // The id is echoed back so the client can route the reply to the right grid.
            result.Add("id", id);
            return result.ToString();
        }

        private Json Create(string[] args)
        {
            var result = new Json();
            result.Add("action", "new");
            // Expects a task id, a link and an integer third value; args[3] is the dialog state
            // and is read only when there are several candidates.
            var stask = int.Parse(args[0]);
            var link = int.Parse(args[1]);
            int.Parse(args[2]);

            var dlc = m_DLC;

            bool hasmany = false;
            var isIndependent = KSBoolean.True;
            var taskdocs =
                TaskManager.GetNewTaskDocs(m_DLC, stask, link, m_work, ref isIndependent, ref hasmany);
            if (isIndependent == KSBoolean.Exception)
            {
                taskdocs = TaskManager.GetNewTaskDocs(m_DLC, stask, link, m_work, ref isIndependent, ref hasmany);
            }

            // No candidate documents means the client gets an object with no action.
            if (taskdocs == null)
            {
                return new Json();
            }
            TASKDOCS = taskdocs;
            // With exactly one candidate, the new document is started right away without a dialog.
            if (taskdocs.Count == 1)
            {
                var taskdoc = taskdocs[0];
                // Link is sent as 0 when the task differs from the one being edited or the
                // candidate is an initial document.
                if (dlc.UpdController.STask != stask || taskdoc.Initial)
                {
                    link = 0;
                }
                dlc.UpdController.InitDoc(stask, (int)taskdoc.Type, taskdoc, taskdocs, true);
                result.Add("showDialog", false);
                result.Add("link", link);
                result.Add("task", taskdoc.STask);
                result.Add("docvid", taskdoc.DocVid);
                result.Add("type", (int)taskdoc.Type);
            }
            else
            {
                var taskState = args[3];
                // Several candidates: builds a selection list of document kinds limited to those
                // candidates, for the client's dialog.
                var docVidList = (DictionaryListController)ListManager.Create("DICTIONARY_SDOCVID");
                docVidList.Action = SelectListAction.SELECT;
                docVidList.SetPropertyFromWhereArgs(taskdocs.GetDocVidWhereArgs());
                docVidList.Access = ObjAccessMask.Select;
                // контролируем ситуацию, когда пользователь один и тот же диалог открывает больше одного раза
                var key = ClientID + "_DICTIONARY_SDOCVID" + taskState;
                // The list and the candidates are stored under a key that ends with taskState; the
                // listID sent back leaves that suffix off.
                HttpContext.Current.Session[key] = docVidList;
                HttpContext.Current.Session[key + "_ExtraObject"] = taskdocs;
                result.Add("showDialog", true);
                result.Add("listID", ClientID + "_DICTIONARY_SDOCVID");
            }
            return result;
        }

        private Json InitDoc(string[] args)
        {
            var result = new Json();
            result.Add("action", "new");
            var stask = int.Parse(args[0]);
            var link = int.Parse(args[1]);
            // Takes the candidate from the TaskDocs stored by Create; "init" follows a "new" that
            // opened the dialog.
            var taskdoc = TASKDOCS.Get(stask);

            m_DLC.UpdController.InitDoc(taskdoc.STask, (int)taskdoc.Type, taskdoc, TASKDOCS, true);
            result.Add("showDialog", false);
            result.Add("link", link);
            result.Add("task", taskdoc.STask);
            result.Add("docvid", taskdoc.DocVid);
            result.Add("type", (int)taskdoc.Type);
            return result;
        }

        private Json Edit(string[] args)
        {
            var result = new Json();
            result.Add("action", "edit");
            // Expects a link, an integer second value and a document type.
            var link = int.Parse(args[0]);
            int.Parse(args[1]);
            var type = int.Parse(args[2]);
            m_DLC.UpdController.InitDoc(link, type, null, null, true);
            return result;
        }

        private Json Delete(string[] args)
        {
            var result = new Json();
            result.Add("action", "delete");
            var link = int.Parse(args[0]);
            // The result and the link are logged; on failure the controller's message is
            // percent-encoded into "error".
            var success = m_DLC.UpdController.Delete(link);
            Allabex.Core.Logging.Loggers.Main.InfoFormat("Удаление документа, LINK = {0}, DELETED = {1}", link, success);
            if (!success)
            {
                result.Add("error", Uri.EscapeDataString(m_DLC.UpdController.ErrorMessage));
            }
            return result;
        }

        private Json Print(string[] args)
        {
            var link = int.Parse(args[0]);
            // Resolves the document's file path for the link, then turns it into a client URL for
            // printing.
            var path = FilesUpdController.ToFile(link);
            path = Utils.Misc.GetAbsolutePath(path);

            path = ResolveClientUrl(path);
            var result = new Json();
            result.Add("action", "print");
            result.Add("path", path);
            return result;
        }

        private Json GetButtonNewEnabled(string[] args)
        {
            var task = int.Parse(args[0]);
            var docvid = int.Parse(args[1]);
            int.Parse(args[2]);
            // Needs the MayInsert bit first; then enabled means GetNewTaskDocs returns candidates
            // for the task and document kind.
            var enabled = (m_accessMask & ObjAccessMask.MayInsert) > 0;
            if (enabled)
            {
                bool hasmany = false;
                var isIndependent = KSBoolean.True;
                enabled = TaskManager.GetNewTaskDocs(m_DLC, task, docvid, Work, ref isIndependent, ref hasmany) != null;
                if (isIndependent == KSBoolean.Exception)
                {
                    enabled = TaskManager.GetNewTaskDocs(m_DLC, task, docvid, Work, ref isIndependent, ref hasmany) != null;
                }
            }
            var result = new Json();
            result.Add("action", "info");
            // Sent as the strings "True" or "False".
            result.Add("value", enabled.ToString());
            return result;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void PrepareAnotherLogic(string id, int docvid, int link, bool @add)
        {
            // Works on the session copy stored by Configure under this id; it throws when no copy
            // is there.
            var anotherlogic =
                HttpContext.Current.Session[id + "_AnotherLogic"] as Dictionary<int, TaskCommands>;
            if (anotherlogic == null)
            {
                throw new ArgumentException("Нет данных!");
            }
            if (@add)
            {
                // The docvid must already be a key of the dictionary, or the indexer throws.
                anotherlogic[docvid].AddCommand(link);
            }
            else
            {
                anotherlogic[docvid].EditCommand(link);
            }
        }

        private int[] GetDocLinks()
        {
            // An empty grid short-circuits before any row is read.
            if (grid.Rows.Count == 0)
            {
                return new int[3];
            }
            // The task is the single legal task when there is one, else the first row's LINK in
            // the S_TASK band or its S_TASK column in a document band.
            int stask = m_legalTasks.Count == 1 ? m_legalTasks[0] : grid.Rows[0].Band.Key == "S_TASK" ? (int)grid.Rows[0].Cells.FromKey("LINK").Value : (int)grid.Rows[0].Cells.FromKey("S_TASK").Value;
            // The link is 0 for a task row and the document's LINK for a document row.
            int link = m_legalTasks.Count == 1 && grid.Rows.Count == 0 ? 0 : grid.Rows[0].Band.Key == "S_TASK" ? 0 : (int)grid.Rows[0].Cells.FromKey("LINK").Value;
            return new[] { stask, link };
        }

        private Json Cancel()
        {
            // Cancels the current edit in the update controller; the reply holds only the id added
            // by the dispatcher.
            m_DLC.UpdController.Cancel();
            return new Json();
        }

        #endregion
    }
}
