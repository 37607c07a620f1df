/*
 * Configures Infragistics UltraWebGrid bands from DataTable extended properties ("Visible",
 * "Width", "HAlign", "HeaderPosition", "HeaderGroups", "GroupColumns"), stores per-user column
 * widths under the application's Temp folder, and supplies cell templates for calculated values,
 * dictionaries, plan icons and document properties. SetColumnProperties hides and formats columns,
 * moves grouped columns next to each other, records each group in the column Tag as object[] {
 * groupName, List<string> memberKeys }, adds a free header for the group, and then FormatHeaders
 * renumbers header X positions. LoadProfile later rebuilds the per-page band settings in session
 * from those Tags, and RepairHeaders uses the same Tags to re-span group headers after visibility
 * changes. PrintList chains binding, SetColumnProperties and profile loading on a detached grid
 * before export. All path and session helpers read HttpContext.Current, so they only work inside
 * an ASP.NET request.
 */
namespace Allabex.Revizor.Web.UI.Utils
{
    using Infragistics.WebUI.Misc;
    using Infragistics.WebUI.Shared;
    using Infragistics.WebUI.UltraWebGrid;
    using Infragistics.WebUI.WebDataInput;
    using Allabex.Core;
    using Allabex.Core.DomainObjects.Settings;
    using Allabex.Core.Logging;
    using Allabex.Core.Utils;
    using Allabex.Core.WebResources;
    using Allabex.Core.WebViews.Controls;
    using Allabex.Core.WebViews.Utils;
    using Allabex.Revizor.DomainControllers;
    using Allabex.Revizor.DomainControllers.Plan;
    using Allabex.Revizor.Misc;
    using Allabex.Revizor.Web.UI.Styles;
    using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Утилиты для настройки гридов
    /// </summary>
    public static class GridUtilits
    {
        /// <summary>
        /// Путь к файлам раскладки
        /// </summary>
        public static string LayoutPath = "Layout";

        /// <summary>
        /// Путь к файлам печати
        /// </summary>
        public static string ReportPath = "Report";

        /// <summary>
        /// Получаем путь к папке Temp текущего пользователя
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <returns>Путь к папке</returns>
        public static string GetUserTemp(string userName)
        {
            // The folder is the physical path of "~/Temp" plus the user name, e.g. "ivanov" gives
            // "<app>\Temp\ivanov"; it is created on first use, so callers that write files there
            // can assume it exists.
            string userPath = string.Format("{0}\\{1}",HttpContext.Current.Server.MapPath("~/Temp"), userName);

            if (!Directory.Exists(userPath))
            {
                Directory.CreateDirectory(userPath);
            }

            return userPath;
        }

        /// <summary>
        /// Получаем путь к файлам раскладки ГРИДа по текущему пользователю
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <returns>Путь к папке</returns>
        public static string GetUserTempLayout(string userName)
        {
            // Appends the public static LayoutPath ("Layout" unless reassigned, which affects
            // every user) to the user's Temp folder, creating it if needed; LoadBandFromUserPath
            // and SaveBandFromUserPath put their files here.
            string userLayPath = string.Format("{0}\\{1}",GetUserTemp(userName),LayoutPath);
            if (!Directory.Exists(userLayPath))
            {
                Directory.CreateDirectory(userLayPath);
            }

            return userLayPath;
        }

        /// <summary>
        /// Дополняет колонки грида настройками из DataTable для него.
        /// Скрытые, Ширина, Тип Выравнивания и т.д.
        /// </summary>
        /// <param name="table">DataTable</param>
        /// <param name="grid">Грид</param>
        public static void SetColumnProperties_old(System.Data.DataTable table, UltraWebGrid grid)
        {
            // Forwards with the third argument false.
            SetColumnProperties_old(table, grid, false);
        }

        /// <summary>
        /// Earlier layout routine: inserts group headers from "HeaderGroups", moves columns to
        /// their "HeaderPosition" slots, hides columns marked invisible while packing the visible
        /// ones to the left, and finally tags grouped columns so RepairHeaders and LoadProfile can
        /// find their group.
        /// </summary>
        public static void SetColumnProperties_old(DataTable table, UltraWebGrid grid, bool revertPOsition)
        {
            // Child bands, whose keys start with the table name but differ from it, lose their
            // column headers and row filtering before the layout is built.
            HideChildHeaderAndRow(grid, table.TableName);
            if (table.ExtendedProperties.Contains("HeaderGroups"))
            {
                // Each group entry has the form "Name=x1:y1>x2:y2", where x1:y1 is the origin and
                // x2:y2 are the spans; e.g. "Сумма=2:0>3:1" gives a header at X 2, row 0, three
                // columns wide and one row high. An entry without '=' or with non-numeric parts
                // throws.
                string[] groups = table.ExtendedProperties["HeaderGroups"].ToString().Split(';');


                foreach (string fg in groups)
                {
                    string key = fg.Split('=')[0];
                    string value = fg.Split('=')[1];
                    int x1 = System.Convert.ToInt32(value.Split('>')[0].Split(':')[0]);
                    int y1 = System.Convert.ToInt32(value.Split('>')[0].Split(':')[1]);
                    int x2 = System.Convert.ToInt32(value.Split('>')[1].Split(':')[0]);
                    int y2 = System.Convert.ToInt32(value.Split('>')[1].Split(':')[1]);

                    foreach (UltraGridBand band in grid.DisplayLayout.Bands)
                    {
                        // A band gets the group header only if it belongs to the table and has no
                        // column whose key equals the group name.
                        if (band.Key.StartsWith(table.TableName) && !band.Columns.Exists(key))
                        {
                            ColumnHeader parent = new ColumnHeader(true);
                            parent.Caption = key;
                            parent.RowLayoutColumnInfo.OriginY = y1;
                            // When the band has the "CHECKED" selection column, which
                            // AddCheckedColumn puts at index 0, every X origin is shifted right by
                            // one.
                            parent.RowLayoutColumnInfo.OriginX = x1 + (band.Columns.FromKey("CHECKED") == null ? 0 : 1);
                            parent.RowLayoutColumnInfo.SpanX = x2;
                            parent.RowLayoutColumnInfo.SpanY = y2;
                            parent.Image.AlternateText = key;
                            parent.Key = key;
                            parent.Style.HorizontalAlign = HorizontalAlign.Center;
                            // The header is inserted into HeaderLayout at the index equal to its X
                            // origin, so the list order follows horizontal position.
                            if (!band.HeaderLayout.Contains(parent))
                            {
                                band.HeaderLayout.Insert(parent.RowLayoutColumnInfo.OriginX, parent);
                            }
                        }
                    }
                }
            }

            foreach (UltraGridBand band in grid.DisplayLayout.Bands)
            {
                if (band.Key.StartsWith(table.TableName))
                {
                    // Columns with a "HeaderPosition" property ("x1:y1>x2:y2", same format as a
                    // group entry) are collected from a copy of the column collection, keyed by
                    // their X so they can be placed from left to right.
                    ColumnsCollection cc = new ColumnsCollection();
                    cc.CopyFrom(band.Columns);
                    SortedList<int, string> sl = new SortedList<int, string>();
                    foreach (UltraGridColumn column in cc)
                    {
                        UltraGridColumn col = column;
                        DataColumn dc = table.Columns[col.Key];
                        if (dc != null && dc.ExtendedProperties.Contains("HeaderPosition"))
                        {
                            string header = dc.ExtendedProperties["HeaderPosition"].ToString();
                            int x1 = System.Convert.ToInt32(header.Split('>')[0].Split(':')[0]);
                            // The SortedList is keyed by X, so two columns with the same X origin
                            // make Add throw.
                            sl.Add(x1, col.Key);
                        }
                    }
                    foreach (KeyValuePair<int, string> s in sl)
                    {
                        DataColumn dc = table.Columns[s.Value];
                        if (dc != null && dc.ExtendedProperties.Contains("HeaderPosition"))
                        {
                            string header = dc.ExtendedProperties["HeaderPosition"].ToString();
                            int x1 = System.Convert.ToInt32(header.Split('>')[0].Split(':')[0]);
                            int y1 = System.Convert.ToInt32(header.Split('>')[0].Split(':')[1]);
                            int x2 = System.Convert.ToInt32(header.Split('>')[1].Split(':')[0]);
                            int y2 = System.Convert.ToInt32(header.Split('>')[1].Split(':')[1]);

                            {
                                UltraGridColumn col = band.Columns.FromKey(s.Value);
                                // Columns already at the target X are left alone; otherwise origin
                                // and spans are set and the column is moved. With groups present
                                // the move index gets one more, e.g. x1 2 with a CHECKED column
                                // gives OriginX 3 and Move(4).
                                if (col.Header.RowLayoutColumnInfo.OriginX != x1 + (band.Columns.FromKey("CHECKED") == null ? 0 : 1))
                                {
                                    col.Header.RowLayoutColumnInfo.OriginX = x1 + (band.Columns.FromKey("CHECKED") == null ? 0 : 1);
                                    col.Header.RowLayoutColumnInfo.OriginY = y1;
                                    col.Header.RowLayoutColumnInfo.SpanX = x2;
                                    col.Header.RowLayoutColumnInfo.SpanY = y2;

                                    int colPosition = col.Header.RowLayoutColumnInfo.OriginX + (table.ExtendedProperties.Contains("HeaderGroups") ? 1 : 0);
                                    col.Move(colPosition);
                                }
                            }
                        }
                    }
                    // maxY is the deepest header row used in the band; single-row headers above it
                    // are stretched down later so all headers end on the same line.
                    int maxY = 0;
                    foreach (ColumnHeader headers in (ArrayList)band.HeaderLayout)
                    {
                        maxY = Math.Max(maxY, headers.RowLayoutColumnInfo.OriginY);
                    }
                    // Counts visible columns placed so far and is the next free slot for a visible
                    // column.
                    int hiddenCount = 0;

                    for (int i = 0; i < band.Columns.Count; i++)
                    {
                        UltraGridColumn col = band.Columns[i];

                        if (!col.Hidden)
                        {
                            DataColumn dc = null;
                            bool hide = false;
                            // A grid column missing from the table only logs a warning, stays
                            // visible, and gets type-based formatting only, since dc stays null.
                            if (!table.Columns.Contains(col.Key))
                            {
                                Loggers.Main.Warn(string.Format("Колонка '{0}' не найдена в таблице '{1}'", col.Key, table.TableName));
                            }
                            else
                            {
                                dc = table.Columns[col.Key];
                                if (dc.ExtendedProperties.Contains("Visible"))
                                {
                                    hide = !System.Convert.ToBoolean(dc.ExtendedProperties["Visible"].ToString());
                                }
                            }

                            if (!hide)
                            {
                                ColumnHeader head = null;
                                // The first header in HeaderLayout that shares this column's old X
                                // (a group header or the column's own) is moved along with the
                                // column to the packed slot.
                                foreach (ColumnHeader columnHeader in (ArrayList)band.HeaderLayout)
                                {
                                    if (columnHeader.RowLayoutColumnInfo.OriginX == col.Header.RowLayoutColumnInfo.OriginX)
                                    {
                                        head = columnHeader;
                                        break;
                                    }
                                }
                                // Visible columns are packed left: e.g. if columns at index 0 and
                                // 1 are hidden, the next visible one moves to X 0.
                                col.Header.RowLayoutColumnInfo.OriginX = hiddenCount;
                                col.Move(hiddenCount);
                                if (head != null)
                                {
                                    head.RowLayoutColumnInfo.OriginX = hiddenCount;
                                }
                                hiddenCount++;
                            }

                            col.Hidden = hide;
                            if (hide)
                            {
                                // Hidden columns also get a display:none header and zero width, so
                                // they take no space in the rendered grid.
                                col.HeaderStyle.CustomRules = "display:none";
                                col.Width = Unit.Pixel(0);
                            }

                            if (!col.Hidden)
                            {
                                SetAdditionalProperties(col, dc, 3);
                                // Headers sitting above the deepest row span down to it, e.g. with
                                // maxY 1 an ungrouped header at row 0 gets SpanY 2.
                                if (col.Header.RowLayoutColumnInfo.OriginY < maxY)
                                {
                                    col.Header.RowLayoutColumnInfo.SpanY = maxY + 1;
                                }
                            }
                        }
                    }

                }
            }

            // Last pass: for every group, the HeaderLayout entries from the group header's X
            // across its span are pushed to the second header row, and each member column is
            // tagged with object[] { groupName, memberKeys }.
            if (table.ExtendedProperties.Contains("HeaderGroups"))
            {
                string[] groups = table.ExtendedProperties["HeaderGroups"].ToString().Split(';');
                foreach (string fg in groups)
                {
                    string key = fg.Split('=')[0];
                    string value = fg.Split('=')[1];
                    int x2 = System.Convert.ToInt32(value.Split('>')[1].Split(':')[0]);
                    foreach (UltraGridBand band in grid.DisplayLayout.Bands)
                    {
                        if (band.Key.StartsWith(table.TableName))
                        {
                            for (int i = 0; i < band.HeaderLayout.Count; i++)
                            {
                                if (band.HeaderLayout[i].Key.Equals(key))
                                {
                                    int x = band.HeaderLayout[i].RowLayoutColumnInfo.OriginX;
                                    List<string> keys = new List<string>();
                                    // x indexes HeaderLayout directly and is bounded by both the
                                    // span and the list size, so this relies on HeaderLayout order
                                    // matching X positions.
                                    for (; x < band.HeaderLayout[i].RowLayoutColumnInfo.OriginX + x2 && x < band.HeaderLayout.Count; x++)
                                    {
                                        if (band.HeaderLayout[x].Column != null)
                                            keys.Add(band.HeaderLayout[x].Column.Key);
                                        band.HeaderLayout[x].RowLayoutColumnInfo.OriginY = 1;
                                        band.HeaderLayout[x].RowLayoutColumnInfo.SpanY = 1;
                                    }
                                    foreach (string hks in keys)
                                    {
                                        UltraGridColumn column = band.Columns.FromKey(hks);
                                        if (column != null)
                                        {
                                            // All members of one group share the same keys list
                                            // instance in their Tags.
                                            column.Tag = new object[] { key, keys };
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Дополняет колонки грида настройками из DataTable для него.
        /// Скрытые, Ширина, Тип Выравнивания и т.д.
        /// </summary>
        /// <param name="table">DataTable</param>
        /// <param name="grid">Грид</param>
        public static void SetColumnProperties(DataTable table, UltraWebGrid grid)
        {
            // Uses alignment code 3, which SetAdditionalProperties maps to centered alignment for
            // "CODE" columns.
            SetColumnProperties(table, grid, 3);
        }

        /// <summary>
        /// Дополняет колонки грида настройками из DataTable для него.
        /// Скрытые, Ширина, Тип Выравнивания и т.д.
        /// </summary>
        /// <param name="table">DataTable</param>
        /// <param name="grid">Грид</param>
        /// <param name="alignCode">Выравнивание по умолчанию - Center</param>
        public static void SetColumnProperties(System.Data.DataTable table, UltraWebGrid grid, int alignCode)
        {
            //Прячем дочерние заголовки и строки
            HideChildHeaderAndRow(grid, table.TableName);
            
            // Pass one hides columns marked invisible and formats the rest; pass two handles
            // "GroupColumns" by moving visible members next to each other and tagging them; pass
            // three inserts a centered group header above them; FormatHeaders then packs X
            // positions. Columns that are already hidden are skipped, so this method never makes a
            // column visible again.
            foreach (UltraGridBand gridBand in grid.DisplayLayout.Bands)
            {
                //Скрытие колонок таблиц
                if (gridBand.Key.StartsWith(table.TableName))
                {
                    foreach (UltraGridColumn gridBandColumn in gridBand.Columns)
                    {
                        if (!gridBandColumn.Hidden)
                        {
                            bool isHideColumn = false;
                            // Grid columns missing from the table get a null DataColumn: they stay
                            // visible and receive only type-based formatting.
                            DataColumn dataTableColumn = table.Columns.Contains(gridBandColumn.Key) ? table.Columns[gridBandColumn.Key] : null;
                            if (dataTableColumn != null && dataTableColumn.ExtendedProperties.Contains("Visible"))
                            {
                                // "Visible" is stored as text and read with Convert.ToBoolean, so
                                // "False" hides the column and non-boolean text throws
                                // FormatException.
                                isHideColumn = !System.Convert.ToBoolean(dataTableColumn.ExtendedProperties["Visible"].ToString());
                            }
                            gridBandColumn.Hidden = isHideColumn;

                            if (gridBandColumn.Hidden)
                            {
                                gridBandColumn.HeaderStyle.CustomRules = "display:none";
                                gridBandColumn.Width = Unit.Pixel(0);
                            }

                            if (!gridBandColumn.Hidden)
                            {
                                SetAdditionalProperties(gridBandColumn, dataTableColumn, alignCode);
                            }
                        }
                    }
                }

            }

            //Объединение заголовков таблиц
            {
                // "GroupColumns" has the form "Group=COL1:COL2;Other=COL3", e.g.
                // "Адрес=CITY:STREET" maps the group "Адрес" to [CITY, STREET]; a group name
                // repeated in the string makes Dictionary.Add throw.
                if (table.ExtendedProperties.Contains("GroupColumns"))
                {
                    var groups = new Dictionary<string, List<string>>();
                    //Получаем все группы
                    var groupsitems = table.ExtendedProperties["GroupColumns"].ToString().Split(';');
                    foreach (var groupsitem in groupsitems)
                    {
                        string groupkey = groupsitem.Split('=')[0];
                        string groupsColumnValue = groupsitem.Split('=')[1];
                        var groupsColumnData = new List<string>();
                        foreach (var groupsColumn in groupsColumnValue.Split(':'))
                        {
                            groupsColumnData.Add(groupsColumn);
                        }
                        groups.Add(groupkey, groupsColumnData);
                    }
                    var groupInfo = new Dictionary<string, GroupInfo>();
                    //Ищем группы и определяем для каждой группы их места
                    foreach (KeyValuePair<string, List<string>> groupitem in groups)
                    {
                        string groupname = groupitem.Key;
                        List<string> groupcolumns = groupitem.Value;
                        foreach (UltraGridBand gridBand in grid.DisplayLayout.Bands)
                        {
                            if (gridBand.Key.StartsWith(table.TableName))
                            {
                                // The start position begins at Columns.Count as a "not found"
                                // value and ends at the lowest index among visible members, e.g.
                                // members at indexes 5 and 2 give 2.
                                int posiiton = gridBand.Columns.Count;
                                foreach (string groupcolumn in groupcolumns)
                                {
                                    var column = gridBand.Columns.FromKey(groupcolumn);
                                    if (column != null && column.Index < posiiton && (!column.Hidden))
                                        posiiton = column.Index;
                                }
                                int span = 0;
                                //Перемещаем колонки которые будут в группе для отображения их объединенным столбцом
                                foreach (string groupcolumn in groupcolumns)
                                {
                                    var column = gridBand.Columns.FromKey(groupcolumn);
                                    if (column != null && !column.Hidden)
                                    {
                                        // Members go to header row 1 with at most one row height,
                                        // leaving row 0 for the group header.
                                        column.Header.RowLayoutColumnInfo.OriginY = 1;
                                        if (column.Header.RowLayoutColumnInfo.SpanY > 1)
                                        {
                                            column.Header.RowLayoutColumnInfo.SpanY = 1;
                                        }

                                        column.Tag = new object[] { groupname, groupcolumns };
                                        // Members are placed one after another in the order they
                                        // are listed: with start 2, CITY moves to 2 and STREET to
                                        // 3, and span ends as 2, the number of visible members.
                                        column.Move(posiiton + span);
                                        span++;
                                    }
                                }
                                // GroupInfo is recorded only when a column exists at the start
                                // position; with several matching bands only the first one's entry
                                // is kept because of the ContainsKey check.
                                if (gridBand.Columns[posiiton] != null)
                                {
                                    var groupInfoItem = new GroupInfo() { SpanX = span, FirstColumn = gridBand.Columns[posiiton] };
                                    if (!groupInfo.ContainsKey(groupname))
                                        groupInfo.Add(groupname, groupInfoItem);
                                }
                            }
                        }
                    }
                    //Формируем общие заголовки для колонок
                    foreach (UltraGridBand gridBand in grid.DisplayLayout.Bands)
                    {
                        //Сохраняем установленные порядки столбцов
                        if (gridBand.Key.StartsWith(table.TableName))
                        {
                            foreach (UltraGridColumn column in gridBand.Columns)
                            {
                                // X origins are reset from the final column indexes, so the group
                                // header below takes the final X of the group's first column.
                                column.Header.RowLayoutColumnInfo.OriginX = column.Index;
                            }
                            foreach (KeyValuePair<string, List<string>> groupitem in groups)
                            {

                                string groupkey = groupitem.Key;
                                //Формируем заголовки если имеется такая группа
                                if (groupInfo.ContainsKey(groupkey))
                                {
                                    GroupInfo groupinfoitem = groupInfo[groupkey];
                                    UltraGridColumn firstColumn = groupinfoitem.FirstColumn;
                                    // Reusing a free header with the same caption means calling
                                    // this again does not add a second group header.
                                    HeaderBase currentHeader = FindHeaderByCaption(gridBand, groupkey);
                                    if (currentHeader == null)
                                    {
                                        // The group header sits on row 0 and spans as many columns
                                        // as the group had visible members.
                                        currentHeader = new ColumnHeader(true)
                                        {
                                            Caption = groupkey,
                                            RowLayoutColumnInfo = { OriginY = 0, OriginX = firstColumn.Header.RowLayoutColumnInfo.OriginX, SpanX = groupinfoitem.SpanX, SpanY = 1 },
                                            Image = { AlternateText = groupkey },
                                            Key = groupkey,
                                            Style = { HorizontalAlign = HorizontalAlign.Center }
                                        };
                                        if (!gridBand.HeaderLayout.Contains(currentHeader))
                                        {
                                            gridBand.HeaderLayout.Insert(currentHeader.RowLayoutColumnInfo.OriginX, currentHeader);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                // Runs for every band of the grid whether or not groups were defined, so X
                // positions are always packed at the end.
                FormatHeaders(grid);
            }
        }

        /// <summary>
        /// Отображение заголовков в правильном порядке
        /// </summary>
        /// <param name="grid">грид</param>
        public static void FormatHeaders(UltraWebGrid grid)
        {
            //Обработка всех банд грида
            foreach (UltraGridBand band in grid.DisplayLayout.Bands)
            {
                // Each band is packed on its own.
                FormatHeaders(band);
            }
        }

        /// <summary>
        /// Отображение заголовков в правильном порядке
        /// </summary>
        /// <param name="band">грид</param>
        public static void FormatHeaders(UltraGridBand band)
        {
            // Visible columns get consecutive X positions 0, 1, 2… in collection order, a free
            // header at a column's old X moves with it, and headers above the deepest row are
            // stretched; e.g. visible columns at X 0 and 3 become 0 and 1, and a group header at 3
            // moves to 1.
            int counter = 0;
            //Получаем список свободных заголовков (без колонок)
            var freeHeadersList = GetFreeHeaders(band);
            //Максимум вложенности заголовков
            int maxLevel = band.HeaderLayout.Cast<ColumnHeader>().Select(head => head.RowLayoutColumnInfo.OriginY).Concat(new[] { 0 }).Max();
            foreach (UltraGridColumn col in band.Columns)
            {
                var orX = col.Header.RowLayoutColumnInfo.OriginX;
                if (!col.Hidden)
                {
                    // Only the first free header at the column's old X is moved, thanks to the
                    // break.
                    foreach (ColumnHeader columnHeader in freeHeadersList)
                    {
                        if (columnHeader.RowLayoutColumnInfo.OriginX == orX)
                        {
                            columnHeader.RowLayoutColumnInfo.OriginX = counter;
                            break;
                        }
                    }
                    col.Header.RowLayoutColumnInfo.OriginX = counter;
                    // The column is moved as well as renumbered, so collection order and OriginX
                    // stay in step for later passes.
                    col.Move(counter);
                    counter++;
                    //Если заголовок находиться выше максимального положения в маске он должен быть расширен
                    if (col.Header.RowLayoutColumnInfo.OriginY < maxLevel)
                        col.Header.RowLayoutColumnInfo.SpanY = maxLevel + 1;
                }
            }

            //Для скрытых колонок устанавливаются оригинальные параметры
            foreach (UltraGridColumn col in band.Columns)
            {
                if (col.Hidden)
                {
                    // This runs after all moves, so each hidden column takes its final collection
                    // index as its X.
                    col.Header.RowLayoutColumnInfo.OriginX = col.Index;
                }
                else
                    continue;
            }
        }

        /// <summary>
        /// Возвращает заголовки, не привязанные к колонкам
        /// </summary>
        /// <param name="band">Банда</param>
        /// <returns>Список заголовков</returns>
        public static List<HeaderBase> GetFreeHeaders(UltraGridBand band)
        {
            // Free headers are HeaderLayout entries not bound to a column, such as the group
            // headers this class creates.
            var freeHeaders = band.HeaderLayout.Cast<HeaderBase>().Where(header => header.Column == null);
            return freeHeaders.ToList();
        }

        /// <summary>
        /// Устанавливает дополнительные параметры для колонки
        /// </summary>
        /// <param name="column">Колонка</param>
        /// <param name="dc">DataTable</param>
        /// <param name="alignCode">Код выравнивания</param>
        private static void SetAdditionalProperties(UltraGridColumn column, DataColumn dc, int alignCode)
        {
            // Later rules override earlier ones: type-based alignment first, then centering for
            // "CODE" columns, then, only when a DataColumn is known, Width, the alignCode setting
            // for "CODE" columns, and finally an explicit "HAlign".
            column.HeaderStyle.Wrap = true;

            //Устанавливаем свойства детализации
            if (column.Key.Equals("CHECKED", StringComparison.InvariantCultureIgnoreCase) || column.DataType.Equals(typeof(bool).ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                column.AllowUpdate = AllowUpdate.Yes;
                column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
            }
            column.Header.Style.HorizontalAlign = HorizontalAlign.Center;

            // Double and decimal columns are right-aligned and use the sum format from
            // SettingsManager.
            if (column.DataType.Equals(typeof(double).ToString(), StringComparison.InvariantCultureIgnoreCase) || column.DataType.Equals("System.Decimal", StringComparison.InvariantCultureIgnoreCase))
            {
                column.CellStyle.HorizontalAlign = HorizontalAlign.Right;
                column.Format = SettingsManager.GetSumFormat();
                column.CellStyle.HorizontalAlign = HorizontalAlign.Right;
            }

            // Date columns are centered and shown as day.month.year, e.g. 05.03.2021.
            if (column.DataType.Equals(typeof(DateTime).ToString(), StringComparison.InvariantCultureIgnoreCase) || column.DataType.Equals("System.DateTime", StringComparison.InvariantCultureIgnoreCase))
            {
                column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                column.Format = "dd.MM.yyyy";
            }

            //Выравнивание, по Х по умалчанию По центру
            if (column.Key.Contains("CODE"))
            {
                column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
            }

            // Without a DataColumn the Width, alignCode and "HAlign" rules are skipped, and "CODE"
            // columns keep the centering set above.
            if (dc == null)
            {
                return;
            }

            //выставить стили согласно extended параметров
            if (dc.ExtendedProperties.Contains("Width"))
            {
                // int.Parse throws on non-numeric text; a width of 0 leaves the grid's own width.
                int width = int.Parse(dc.ExtendedProperties["Width"].ToString());
                if (width != 0)
                {
                    column.Width = Unit.Pixel(width);
                }
            }

            if (column.Key.Contains("CODE"))
            {
                HorizontalAlign align;
                // 1 gives left, 2 right, 3 center, and any other value NotSet.
                switch (alignCode)
                {
                    case 1:
                        align = HorizontalAlign.Left;
                        break;
                    case 2:
                        align = HorizontalAlign.Right;
                        break;
                    case 3:
                        align = HorizontalAlign.Center;
                        break;
                    default:
                        align = HorizontalAlign.NotSet;
                        break;
                }
                column.CellStyle.HorizontalAlign = align;
            }

            if (dc.ExtendedProperties.Contains("HAlign"))
            {
                // "HAlign" holds an enum member name such as "Right"; being applied last, it
                // overrides every alignment set above.
                column.CellStyle.HorizontalAlign = EnumManager.StringToEnum<HorizontalAlign>(dc.ExtendedProperties["HAlign"].ToString());
            }
        }

        /// <summary>
        /// Прячет дочерние таблицы грида
        /// </summary>
        /// <param name="grid">грид</param>
        public static void HideChildHeaderAndRow(UltraWebGrid grid, string key)
        {
            // Bands are matched by key prefix: for key "ORDERS", band "ORDERS" is left unchanged,
            // while a visible band "ORDERS_LINES" loses its column headers and row filtering.
            foreach (UltraGridBand band in grid.DisplayLayout.Bands)
            {
                if (band.Key.StartsWith(key))
                {
                    if ((band.Key != key) && (!band.Hidden))
                    {
                        band.ColHeadersVisible = ShowMarginInfo.No;
                        band.FilterOptions.AllowRowFiltering = RowFiltering.No;
                    }
                }
            }
        }

        /// <summary>
        /// Парсер extended параметров
        /// </summary>
        /// <param name="table">Дата тейбл</param>
        /// <param name="grid">грид</param>
        [ObsoleteAttribute("Please replace this method to SetColumnProperties")]
        public static void ParserHideFileds(System.Data.DataTable table, UltraWebGrid grid)
        {
            // Only band 0 is processed; columns are matched to the table by BaseColumnName,
            // visible ones are moved to consecutive positions and hidden ones are flagged.
            if (table == null)
            {
                return;
            }

            int pos = 0;
            DataColumn dc = null;

            foreach (UltraGridColumn ugc in grid.Bands[0].Columns)
            {
                bool hide = false;
                if (table.Columns.Contains(ugc.BaseColumnName))
                {
                    dc = table.Columns[ugc.BaseColumnName];
                    if (dc.ExtendedProperties.Contains("Visible"))
                    {
                        hide = !System.Convert.ToBoolean(dc.ExtendedProperties["Visible"].ToString());
                    }
                }

                // In this overload hidden columns still fall through to the date and number
                // formatting below.
                if (!hide)
                {
                    ugc.Move(pos);
                    pos++;
                }
                else
                {
                    ugc.Hidden = true;
                }

                // Here DataType is compared as a System.Type, not as a type-name string.
                if (dc != null && dc.DataType == typeof(DateTime))
                {
                    ugc.Format = "dd.MM.yyyy";
                }

                if (dc != null && dc.DataType == typeof(double))
                {
                    ugc.Format = SettingsManager.GetSumFormat();
                }
            }
        }

        /// <summary>
        /// Парсер extended параметров
        /// </summary>
        /// <param name="grid">грид</param>
        public static void ParserHideFileds(UltraWebGrid grid)
        {
            // For a DataSet source the table named by DataMember is used, or the first table when
            // DataMember is null; a DataTable source takes precedence; any other source ends the
            // method.
            DataTable table = null;
            var datasetgrid = grid.DataSource as DataSet;
            if (datasetgrid != null)
            {
                table = (grid.DataMember != null)
                            ? datasetgrid.Tables[grid.DataMember]
                            : datasetgrid.Tables[0];
            }

            var dt = grid.DataSource as DataTable;
            if (dt != null)
            {
                table = dt;
            }

            if (table == null)
            {
                return;
            }

            int pos = 0;
            DataColumn dc = null;

            foreach (UltraGridColumn ugc in grid.Bands[0].Columns)
            {
                bool hide = false;
                if (table.Columns.Contains(ugc.BaseColumnName))
                {
                    dc = table.Columns[ugc.BaseColumnName];
                    if (dc.ExtendedProperties.Contains("Visible"))
                    {
                        hide = !System.Convert.ToBoolean(dc.ExtendedProperties["Visible"].ToString());
                    }
                }

                if (!hide)
                {
                    ugc.Move(pos);
                    pos++;
                }
                else
                {
                    ugc.Hidden = true;
                    // Unlike the overload above, hidden columns skip formatting.
                    continue;
                }

                if (dc != null && dc.DataType == typeof(DateTime))
                {
                    ugc.Format = "dd.MM.yyyy";
                }

                if (dc != null && dc.DataType == typeof(double))
                {
                    ugc.Format = SettingsManager.GetSumFormat();
                }
            }
        }

        /// <summary>
        /// Парсер extended параметров
        /// </summary>
        /// <param name="grid">грид</param>
        public static void ParserHideFiledsAllBands(UltraWebGrid grid)
        {
            // Same as ParserHideFileds(grid) but across all bands, with each band's columns looked
            // up in the same single table.
            DataTable table = null;
            var datasetgrid = grid.DataSource as DataSet;
            if (datasetgrid != null)
            {
                table = (grid.DataMember != null)
                            ? datasetgrid.Tables[grid.DataMember]
                            : datasetgrid.Tables[0];
            }

            var dt = grid.DataSource as DataTable;
            if (dt != null)
            {
                table = dt;
            }

            if (table == null)
            {
                return;
            }

            // pos is shared across bands, so if band 0 has three visible columns, the first
            // visible column of band 1 is moved to index 3.
            int pos = 0;
            DataColumn dc = null;

            foreach (UltraGridBand ugcInBand in grid.Bands)
            {
                foreach (UltraGridColumn ugc in ugcInBand.Columns)
                {
                    bool hide = false;
                    if (table.Columns.Contains(ugc.BaseColumnName))
                    {
                        dc = table.Columns[ugc.BaseColumnName];
                        if (dc.ExtendedProperties.Contains("Visible"))
                        {
                            hide = !System.Convert.ToBoolean(dc.ExtendedProperties["Visible"].ToString());
                        }
                    }

                    if (!hide)
                    {
                        ugc.Move(pos);
                        pos++;
                    }
                    else
                    {
                        ugc.Hidden = true;
                        continue;
                    }

                    if (dc != null && dc.DataType == typeof(DateTime))
                    {
                        ugc.Format = "dd.MM.yyyy";
                    }

                    if (dc != null && dc.DataType == typeof(double))
                    {
                        ugc.Format = SettingsManager.GetSumFormat();
                    }
                }
            }
        }

        /// <summary>
        /// Настраивает грид для отображения в виде чек-бокса
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="link">Колонка.</param>
        public static void SetColumnToChekBox(UltraWebGrid grid, string link)
        {
            // Only band 0 is searched; a missing column is logged as a warning and nothing
            // changes.
            UltraGridColumn ugc = grid.Bands[0].Columns.FromKey(link);

            if (ugc == null)
            {
                Loggers.Main.Warn("Колонка " + link + " не найдена");
                return;
            }

            ugc.AllowUpdate = AllowUpdate.Yes;
        }

        /// <summary>
        /// Задаем ширину колонок грида
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="boundNames">Идентификатор массива колонок из базы.</param>
        public static void LoadBandFromUserPath(UltraWebGrid grid, string userName, string boundNames)
        {
            // The file is "<Temp>\<user>\Layout\<boundNames>.xml"; despite the extension it holds
            // plain "key:width;" pairs, as written by SaveBandFromUserPath.
            string filePath = string.Format("{0}\\{1}.xml", GetUserTempLayout(userName), boundNames);
            if (!File.Exists(filePath))
            {
                Loggers.Main.Warn(string.Format("Файл с настройками по пути: {0} не найден", filePath));
                return;
            }

            string source;
            // Read as ASCII, matching the encoding used when saving.
            using (var sr = new StreamReader(filePath, Encoding.ASCII))
            {
                source = sr.ReadToEnd();
            }

            int pos = 0;
            string src = source;
            // Each ';' entry is "key:width"; an empty entry, such as the one after the final ';',
            // fails the check and takes the else branch.
            foreach (string columnStr in src.Split(';'))
            {
                string[] option = columnStr.Split(':');
                if ((option.Length > 0) && (option.Length <= 2) && (option[0] != string.Empty))
                {
                    var ugc = grid.DisplayLayout.Bands[0].Columns.FromKey(option[0]);
                    if (ugc == null)
                    {
                        // The first key not found in band 0 ends the method, so later entries are
                        // not applied.
                        return;
                    }

                    try
                    {
                        // Saved widths are bare numbers, which Unit.Parse reads as pixels, e.g.
                        // "summa:120" sets 120px; parse errors are logged and the entry is
                        // skipped.
                        Unit UnitItem = Unit.Parse(option[1], CultureInfo.InvariantCulture);
                        ugc.Width = UnitItem;
                        // pos grows only after a successful entry, so columns end up in file order
                        // from index 0.
                        ugc.Move(pos++);
                    }
                    catch (Exception ex)
                    {
                        Loggers.Main.Error(string.Format("Неизвестная ошибка с полем:{0}", option[1]), ex);
                    }
                }
                else
                {
                    Loggers.Main.Error(string.Format("Слишком много параметров :{0}", option.Length));
                }
            }
        }

        /// <summary>
        /// Задаем ширину колонок грида
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="userName">Имя пользователя.</param>
        public static void LoadBandFromUserPath(UltraWebGrid grid, string userName)
        {
            // The grid's ID is used as the file name.
            LoadBandFromUserPath(grid, userName, grid.ID);
        }

        /// <summary>
        /// Сохраняем конфигурацию ширины колонок
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="boundNames">Идентификатор массива колонок из базы.</param>
        public static void SaveBandFromUserPath(UltraWebGrid grid, string userName, string boundNames)
        {
            var sb = new StringBuilder();
            // Only visible columns are written, each as the trimmed lower-case BaseColumnName and
            // the numeric width, e.g. "summa:120;"; the unit is dropped.
            foreach (UltraGridColumn ugc in grid.Columns)
            {
                if (!ugc.Hidden)
                {
                    sb.Append(string.Format("{0}:{1};", ugc.BaseColumnName.Trim().ToLower(), ugc.Width.Value));
                }
            }

            // The file is overwritten (append is false).
            string filePath = string.Format("{0}\\{1}.xml", GetUserTempLayout(userName), boundNames);            
            using (var sw = new StreamWriter(filePath, false, Encoding.ASCII))
            {
                sw.Write(sb); //54321:123;12345:456
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Сохраняем конфигурацию ширины колонок
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="userName">Имя пользователя.</param>
        public static void SaveBandFromUserPath(UltraWebGrid grid, string userName)
        {
            SaveBandFromUserPath(grid, userName, grid.ID);
        }

        /// <summary>
        /// Сохраняет указанные параметры в указанный файл
        /// </summary>
        /// <param name="params"></param>
        /// <param name="userName"></param>
        /// <param name="boundNames"></param>
        public static void SaveBandFromUserPath(string @params, string userName, string boundNames)
        {
            // The text is written as given, so callers must supply the "key:width;" format that
            // LoadBandFromUserPath reads.
            string filePath = string.Format("{0}\\{1}.xml", GetUserTempLayout(userName), boundNames);
            using (var sw = new StreamWriter(filePath, false, Encoding.ASCII))
            {
                sw.Write(@params); //54321:123;12345:456
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Устанавливает выделяющую колонку для всех этих банд
        /// </summary>
        /// <param name="grid">Грид для обработки</param>
        /// <param name="forAll">Если true - добавит на все бэнды</param>
        public static void AddCheckedColumn(UltraWebGrid grid, bool forAll)
        {
            // Needs a bound grid; with forAll false only visible bands whose key starts with the
            // source table's name get the column, with forAll true every visible band does.
            if (grid != null && grid.DataSource != null)
            {
                DataTable dt = GetSourceTable(grid);
                foreach (UltraGridBand ugc in grid.DisplayLayout.Bands)
                {
                    if (!ugc.Hidden)
                    {
                        if (ugc.Key.StartsWith(dt.TableName) || forAll)
                        {
                            // Uses the caption "M".
                            ugc.AddCheckedColumn("M");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает выделяющую колонку для всех этих банд
        /// </summary>
        /// <param name="grid">Грид для обработки</param>
        public static void AddCheckedColumn(UltraWebGrid grid)
        {
            AddCheckedColumn(grid, true);
        }

        /// <summary>
        /// Устанавливает выделяющую колонку для банды
        /// </summary>
        /// <param name="band">Банда для обработки</param>
        public static void AddCheckedColumn(this UltraGridBand band)
        {
            AddCheckedColumn(band, "M");
        }

        /// <summary>
        /// Устанавливает выделяющую колонку для банды
        /// </summary>
        /// <param name="band">Банда для обработки</param>
        public static void AddCheckedColumn(this UltraGridBand band, string Caption)
        {
            if (band == null)
            {
                return;
            }
            // Existing "CHECKED" columns are kept, so repeated calls add nothing; a new column
            // goes to index 0, which is why layout code adds one to X positions when it exists.
            if (!band.Columns.Exists("CHECKED"))
            {
                UltraGridColumn ugc = new UltraGridColumn() { Type = ColumnType.CheckBox, DefaultValue = false, Key = "CHECKED" };
                ugc.Header.Caption = Caption;
                ugc.AllowUpdate = AllowUpdate.Yes;
                band.Columns.Add(ugc);
                ugc.Move(0);
            }
        }

        /// <summary>
        /// Метод, добавляющий колонку выделения
        /// с заголовком Value
        /// </summary>
        /// <param name="band"></param>
        /// <param name="Caption"></param>
        public static void AddAnotherCheckedColumn(this UltraGridBand band, string Caption)
        {
            if (band == null)
            {
                return;
            }
            // The caption doubles as the key, so it must not clash with an existing column key,
            // otherwise nothing is added.
            if (!band.Columns.Exists(Caption))
            {
                UltraGridColumn ugc = new UltraGridColumn() { Type = ColumnType.CheckBox, DefaultValue = false, Key = Caption };
                ugc.Header.Caption = Caption;
                ugc.AllowUpdate = AllowUpdate.Yes;
                band.Columns.Add(ugc);
                ugc.Move(0);
            }
        }
        /// <summary>
        /// Перемещает колонку с заголовком Caption
        /// на позицию Position во всех бэндах грида grid  
        /// </summary>
        /// <param name="grid">Грид для обработки</param>
        /// <param name="Caption">Заголовок колонки</param>
        /// <param name="Position">Позиция колонки</param>
        public static void MoveColumnToFirstPosition(this UltraWebGrid grid, string Caption, int Position)
        {
            // Applies the move to every band; bands without the key are skipped by the band
            // overload.
            foreach (UltraGridBand band in grid.Bands)
            {
                band.MoveColumnToFirstPosition(Caption, Position);
            }
        }

        /// <summary>
        /// Перемещает колонку с заголовком Caption
        /// на позицию Position в бэнде band 
        /// </summary>
        /// <param name="band">Бэнд для обработки</param>
        /// <param name="Caption">Заголовок колонки</param>
        /// <param name="Position">Позиция колонки</param>
        public static void MoveColumnToFirstPosition(this UltraGridBand band, string Caption, int Position)
        {
            if (band == null)
            {
                return;
            }

            // Despite the name, the column goes to the given Position, which need not be 0.
            if (band.Columns.Exists(Caption))
            {
                var column = band.Columns.FromKey(Caption);
                column.Move(Position);
            }
        }


        /// <summary>
        /// Ищет таблицу
        /// </summary>
        /// <param name="grid">грид</param>
        /// <returns>таблица</returns>
        public static DataTable GetSourceTable(BaseDataList grid)
        {
            // Without a key a DataSet source yields its first table.
            return GetSourceTable(grid, null);
        }

        /// <summary>
        /// Ищет таблицу
        /// </summary>
        /// <param name="grid">Грид</param>
        /// <param name="key">Ключ</param>
        /// <returns>таблица</returns>
        private static DataTable GetSourceTable(BaseDataList grid, string key)
        {
            // Lookup order: a DataTable source itself; for a DataSet, the first table when key is
            // empty, then the table named key, then the child table of the relation named key;
            // otherwise null.
            if (grid.DataSource != null)
            {
                var dt = grid.DataSource as DataTable;
                if (dt != null)
                {
                    return dt;
                }

                var gridDataSource = grid.DataSource as DataSet;
                if (gridDataSource != null)
                {
                    if(string.IsNullOrEmpty(key)) return gridDataSource.Tables[0];
                    if(gridDataSource.Tables.Contains(key)) return gridDataSource.Tables[key];
                    if (gridDataSource.Relations.Contains(key))
                        return gridDataSource.Relations[key].ChildTable;
                }
            }

            return null;
        }

        /// <summary>
        /// Устанавливает тип ячейки в выпадающем меню
        /// </summary>
        /// <param name="grid">Грид.</param>
        /// <param name="columnname">Название колонки.</param>
        /// <param name="type">Тип клонки.</param>
        public static void SetColumnEnumList(UltraWebGrid grid, string columnname, Type type)
        {
            // The column is switched to a drop-down before the enum list is checked, so it stays a
            // drop-down even when no list is returned.
            var column = grid.Bands[0].Columns.FromKey(columnname);
            column.Type = ColumnType.DropDownList;
            var dict = EnumManager.GetEnumList(type);
            if (dict == null)
            {
                return;
            }

            ValueList valueList = new ValueList(true);
            foreach (var pair in dict)
            {
                // Each enum key is converted to the column's own data type, e.g. a "System.Byte"
                // column stores keys as byte, so values match the bound cell values.
                valueList.ValueListItems.Add(System.Convert.ChangeType(pair.Key, Type.GetType(column.DataType)), pair.Value);
            }

            valueList.DataBind();
            column.ValueList = valueList;
        }

        /// <summary>
        /// Метод, заменяющий колонку VAL грида на колонку с шаблоном ввода
        /// при использовании типов проверки
        /// </summary>
        /// <param name="grid"></param>
        public static void SetCalcTypeEditor(UltraWebGrid grid, DataSet ds)
        {
            // In every band, the "VAL" column is replaced at the same index by a templated column
            // with the same key, base column and header text, whose cells are drawn by
            // CalcTypeItemTemplate.
            Infragistics.WebUI.UltraWebGrid.UltraGridColumn columnval;
            Infragistics.WebUI.UltraWebGrid.TemplatedColumn newColumn;
            ITemplate templateValue;
            int index;
            foreach (Infragistics.WebUI.UltraWebGrid.UltraGridBand band in grid.Bands)
            {
                columnval = band.Columns.FromKey("VAL");
                if (columnval != null)
                {
                    newColumn = new Infragistics.WebUI.UltraWebGrid.TemplatedColumn();
                    newColumn.Key = columnval.Key;
                    // Grid editing is turned off for this column; values are entered in the
                    // template's own input element and sent through client script.
                    newColumn.AllowUpdate = Infragistics.WebUI.UltraWebGrid.AllowUpdate.No;
                    newColumn.BaseColumnName = columnval.BaseColumnName;
                    newColumn.Header.Key = columnval.Header.Key;
                    newColumn.Footer.Key = columnval.Footer.Key;
                    newColumn.HeaderText = columnval.HeaderText;
                    newColumn.Type = Infragistics.WebUI.UltraWebGrid.ColumnType.Custom;
                    newColumn.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                    // Each band gets its own template instance over the same DataSet.
                    templateValue = new CalcTypeItemTemplate(ds);
                    newColumn.CellTemplate = templateValue;
                    newColumn.Header.RowLayoutColumnInfo.OriginY = columnval.Header.RowLayoutColumnInfo.OriginY;
                    newColumn.Header.RowLayoutColumnInfo.OriginX = columnval.Header.RowLayoutColumnInfo.OriginX;
                    // The index is read before removal so the replacement takes the same position.
                    index = columnval.Index;
                    band.Columns.Remove(columnval);
                    band.Columns.Insert(index, newColumn);
                }
            }
        }

        /// <summary>
        /// Устанавливает вывод календаря для дат
        /// </summary>
        /// <param name="grid">грид</param>
        /// <param name="wdc">календарь</param>
        public static void SetColumnToDate(UltraWebGrid grid, Control wdc)
        {
            //Для всех банд
            foreach (UltraGridBand gridband in grid.Bands)
            {
                //Обрабатываем все колонки банды
                foreach (UltraGridColumn ugc in gridband.Columns)
                {
                    // Every date column in every band is edited with the given calendar control,
                    // found by its UniqueID; ColumnType.Custom makes the grid use that external
                    // editor.
                    if (ugc.DataType == typeof(DateTime).ToString())
                    {
                        ugc.AllowUpdate = AllowUpdate.Yes;
                        ugc.DataType = "System.DateTime";
                        ugc.EditorControlID = wdc.UniqueID;
                        ugc.Type = ColumnType.Custom;
                        ugc.Format = "dd.MM.yyyy";
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает вывод окна для ввода суммы
        /// </summary>
        /// <param name="grid">грид</param>
        /// <param name="colName">имя колонки</param>
        /// <param name="control">редактор суммы</param>
        public static void SetColumnToCurrency(UltraWebGrid grid, string colName, WebCurrencyEdit control)
        {
            // Only the named column in grid.Columns is set; the font and number format are applied
            // to the shared editor control, not to the column.
            var uwgColum = grid.Columns.FromKey(colName);
            if (uwgColum == null)
            {
                return;
            }
            uwgColum.AllowUpdate = AllowUpdate.Yes;
            uwgColum.DataType = "System.Decimal";
            uwgColum.EditorControlID = control.UniqueID;
            uwgColum.Type = ColumnType.Custom;
            control.Font.Size= new FontUnit(Unit.Pixel(14));
            control.NumberFormat = CurrencyFormat.GetFormat;
        }

        /// <summary>
        /// Устанавливает вывод справочника
        /// </summary>
        /// <param name="grid">грид</param>
        /// <param name="names">ключи</param>
        /// <param name="baseNames">ключи базовые</param>
        public static void SetColumnToDict(UltraWebGrid grid, string[] names, string[] baseNames)
        {
            // For each key, a templated column with the same key is inserted at the original's
            // index and the original is hidden, so its value stays available in the row cells.
            foreach (string key in names)
            {
                var columnName = grid.Columns.FromKey(key);
                if (columnName != null)
                {
                    Infragistics.WebUI.UltraWebGrid.TemplatedColumn newColumn;

                    newColumn = new Infragistics.WebUI.UltraWebGrid.TemplatedColumn();
                    newColumn.Key = columnName.Key;
                    newColumn.HeaderText = columnName.HeaderText;
                    newColumn.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    DictItemTemplate template = new DictItemTemplate();

                    newColumn.CellTemplate = template;
                    newColumn.Header.RowLayoutColumnInfo.OriginY = columnName.Header.RowLayoutColumnInfo.OriginY;
                    newColumn.Header.RowLayoutColumnInfo.OriginX = columnName.Header.RowLayoutColumnInfo.OriginX;
                    var index = columnName.Index;
                    grid.Bands[0].Columns.Insert(index, newColumn);
                    columnName.Hidden = true;
                }
            }
            // Runs for every row: names and baseNames are parallel arrays, pairing each display
            // column with the base column that holds the dictionary reference; any exception ends
            // processing for that row without being reported.
            grid.InitializeRow += delegate(object sender, RowEventArgs e)
                {
                    try
                    {
                        for (int i = 0; i < names.Length; i++)
                        {
                            var key = names[i];
                            var basekey = baseNames[i];

                            var value = e.Row.Cells.FromKey(key);
                            // A missing cell ends the handler for the whole row, so later keys are
                            // not processed.
                            if (value == null) return;
                            object par = value.Value;

                            var uwgColumn = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)grid.Columns.FromKey(key);
                            var baseColumn = grid.Columns.FromKey(basekey);
                            if (uwgColumn == null)
                            {
                                return;
                            }

                            {
                                // The cell control is expected to be the table built by
                                // DictItemTemplate: row 0, cell 0 holds the text box and cell 1
                                // the image button.
                                var itemCont = ((CellItem)uwgColumn.CellItems[e.Row.Index]).Controls[0];
                                if (itemCont.GetType().Name == "Table")
                                {
                                    var tbl = (Table)itemCont;
                                    {
                                        Control cT = tbl.Rows[0].Cells[0].Controls[0];
                                            // Types are checked by name before casting.
                                            if (cT.GetType().Name == "TextBox")
                                        {
                                            TextBox txt = (TextBox)cT;
                                            txt.Text = par != null ? par.ToString() : string.Empty;
                                        }

                                        Control cB = tbl.Rows[0].Cells[1].Controls[0];
                                        // The button is wired only when the base column has a Tag,
                                        // which GetRefController reads to find the dictionary
                                        // controller.
                                        if (cB.GetType().Name == "ImageButton" && baseColumn.Tag != null)
                                        {
                                            var type = WebDictionaryManager.WebDictionaryManager.GetRefController(baseColumn);
                                            // The last ':' segment is dropped and ':' replaced
                                            // with '_', e.g. "grid:_ctl3:btn" gives "grid__ctl3";
                                            // the session key appends the PageId query value, and
                                            // the same id is passed to the client handler so both
                                            // sides agree.
                                            string controlId = (cB.UniqueID.LastIndexOf(':') > 0) ? cB.UniqueID.Substring(0, cB.UniqueID.LastIndexOf(':')) : cB.UniqueID;
                                            controlId = controlId.Replace(":", "_");
                                            string refKey = HttpContext.Current.Request != null ? controlId + HttpContext.Current.Request.QueryString["PageId"] : controlId;
                                            HttpContext.Current.Session[refKey] = type;
                                            ImageButton btn = (ImageButton)cB;

                                            btn.OnClientClick = string.Format("DictItem_OnClick('{0}','{1}'); return false;", controlId, baseColumn.Key);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
        }

        /// <summary>
        /// Устанавливает вывод файла
        /// </summary>
        /// <param name="band">Банда.</param>
        /// <param name="column">Исходная колонка.</param>
        /// <param name="columnName">Имя колонки файла.</param>
        public static void SetColumnToFile(this UltraGridBand band, UltraGridColumn column, string columnName)
        {
            // The source column is replaced at its index by a templated column drawn by
            // FileItemTemplate for the given file column name; grouping by this column is
            // disabled.
            if (column == null)
            {
                return;
            }

            TemplatedColumn newColumn = new TemplatedColumn { Key = column.Key, HeaderText = column.HeaderText, CellStyle = { HorizontalAlign = HorizontalAlign.Center } };
            FileItemTemplate template = new FileItemTemplate(columnName);

            newColumn.CellTemplate = template;
            newColumn.AllowGroupBy = AllowGroupBy.No;
            newColumn.Header.RowLayoutColumnInfo.OriginY = column.Header.RowLayoutColumnInfo.OriginY;
            newColumn.Header.RowLayoutColumnInfo.OriginX = column.Header.RowLayoutColumnInfo.OriginX;
            var index = column.Index;
            // Removal happens only if the column belongs to this band; the insert index was taken
            // from the column beforehand.
            if (band.Columns.Contains(column))
            {
                band.Columns.Remove(column);
            }
            column.Hidden = true;
            band.Columns.Insert(index, newColumn);
        }

        /// <summary>
        /// метод настройки грида ПЕЧАТИ
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="dt">Таблица, к которой привязан грид</param>
        public static void SetDocPropEditor(UltraWebGrid grid, DataTable dt)
        {
            // Works on band 0 only: the hidden "VAL" column keeps the value, and a "VAL_EXT"
            // companion column shows it through DocPropItemTemplate.
            Infragistics.WebUI.UltraWebGrid.UltraGridColumn columnVAL = grid.Bands[0].Columns.FromKey("VAL");
            if (columnVAL == null)
            {
                return;
            }

            string colkeyExt = columnVAL.Key + "_EXT";
            Infragistics.WebUI.UltraWebGrid.TemplatedColumn column = null;

            // The companion column is created once, 200px wide, at VAL's index; on later calls the
            // existing one is reused and gets a fresh template.
            if (grid.Bands[0].Columns.FromKey(colkeyExt) == null)
            {
                column = new Infragistics.WebUI.UltraWebGrid.TemplatedColumn();
                column.Key = colkeyExt;
                column.HeaderText = columnVAL.HeaderText;
                column.Width = Unit.Pixel(200);
                column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                column.CellStyle.Padding.Left = Unit.Pixel(0);
                column.Header.RowLayoutColumnInfo.OriginY = columnVAL.Header.RowLayoutColumnInfo.OriginY;
                column.Header.RowLayoutColumnInfo.OriginX = columnVAL.Header.RowLayoutColumnInfo.OriginX;
                var index = columnVAL.Index;
                grid.Bands[0].Columns.Insert(index, column);
            }
            else
            {
                column = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)grid.Bands[0].Columns.FromKey(colkeyExt);
            }
            DocPropItemTemplate tempalate = new DocPropItemTemplate();

            column.CellTemplate = tempalate;

            // VAL is hidden but stays in the band, so the template can still read its cell in each
            // row.
            columnVAL.Hidden = true;
        }

        /// <summary>
        /// генерация словарного представления ячейки грида
        /// table
        ///   tr
        ///     td (text ..)
        /// </summary>
        /// <returns>таблица</returns>
        public static Table GetDictItem()
        {
            // Builds a one-row, one-cell table holding a read-only text box and an image button;
            // DocPropItemTemplate uses it for dictionary properties, and its binding code expects
            // both controls in that single cell.
            Table tab = new System.Web.UI.WebControls.Table
                            {
                                CellPadding = 0,
                                CellSpacing = 0,
                                Width = Unit.Percentage(100)
                            };

            //text-box
            TableRow tr = new TableRow();

            TableCell txtCell = new TableCell { Width = Unit.Percentage(100) };
            var r = new Random();
            // The text box ID is a random number plus "_txt".
            var txtID = string.Format("{0}_txt", r.Next());
            TextBox txt = new TextBox
                              {
                                  ID = txtID
                              };
            txt.CssClass = "webtextedit";
            txt.ReadOnly = true;
            txt.Style.Add(HtmlTextWriterStyle.BorderStyle, "solid");
            txt.Style.Add(HtmlTextWriterStyle.BorderWidth, "1px");
            txt.Style.Add(HtmlTextWriterStyle.BorderColor, "#8080FF");
            txt.Style.Add(HtmlTextWriterStyle.Top, "1px");
            txt.Style.Add(HtmlTextWriterStyle.Width, "97.5%");
            ImageButton btn = new ImageButton { ImageUrl = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "dict", "png") };
            // The negative margin pulls the button left over the text box's right end.
            btn.Style.Add(HtmlTextWriterStyle.MarginLeft, "-20px");
            txtCell.Controls.Add(txt);
            txtCell.Controls.Add(btn);

            tr.Cells.Add(txtCell);
            tab.Rows.Add(tr);

            return tab;
        }

        /// <summary>
        /// Печать ГРИДа
        /// </summary>
        /// <param name="lc">Контроллер с данными.</param>
        /// <param name="profileKey">Ключ настроек грида.</param>
        /// <param name="gridSettings">Настройки грида в виде строки.</param>
        /// <returns>Имя файла.</returns>
        public static string PrintList(ListController lc, string profileKey, string gridSettings)
        {
            // Prints the controller's DataSet.
            return PrintList(lc.Data.DataSet, profileKey, gridSettings);
        }

        /// <summary>
        /// Печать ГРИДа
        /// </summary>
        /// <param name="ds">Dataset с данными.</param>
        /// <param name="profileKey">Ключ настроек грида.</param>
        /// <param name="gridSettings">Настройки грида в виде строки.</param>
        /// <returns>Имя файла.</returns>
        public static string PrintList(DataSet ds, string profileKey, string gridSettings) 
        {
            // Генерируем грид
            UltraWebGrid grid = new UltraWebGrid() { DataSource = ds };
            // A detached grid is created, given the shared preset and bound first so its columns
            // exist before layout settings are applied.
            grid.LoadPreset(HttpContext.Current.Server.MapPath("~/presets/grid.xml"), false);
            grid.DataBind();

            // Применяем настройки для формирования
            if (!string.IsNullOrEmpty(gridSettings))
            {
                // The settings string is saved as profile "GRID_<key>" before LoadProfile reads
                // the same key, so the printout uses the settings just sent.
                GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", profileKey), GridSettingsMask.None);
            }

            // Column properties from the first table are applied first and the stored profile
            // afterwards, so the profile overrides them; the grid is then bound again.
            SetColumnProperties(ds.Tables[0], grid);
            GridUtils.LoadProfile(grid, string.Format("GRID_{0}", profileKey));
            grid.DataBind();

            // Returns the file name produced by the export.
            string drawfileName = GridExport.Run(grid);
            return drawfileName;
        }

        /// <summary>
        /// Подготавливает настройки грида и банд и сохраняет их в сессии
        /// </summary>
        /// <param name="strGridSettings"></param>
        /// <param name="lc"></param>
        /// <param name="pageId"></param>
        public static void PrepareGridSettings(string strGridSettings, ListController lc, string pageId)
        {
            // Parses the settings string and reads the band settings LoadProfile stored in session
            // for this page; without them nothing is stored.
            GridSettings gs = new GridSettings();
            GridUtils.ParseStringToGridSettings(ref gs, strGridSettings, GridSettingsMask.None);
            Dictionary<string, string>[] cs = HttpContext.Current.Session["BANDSETTINGS_" + pageId] as Dictionary<string, string>[];
            if (cs == null)
            {
                return;
            }

            // cs must have at least as many entries as the parsed settings have bands.
            for (int i = 0; i < gs.Band.Length; i++)
            {
                string bk = cs[i]["BANDKEY"];
                // Child bands share the first band's key prefix, e.g. "ORDERS_LINES" after
                // "ORDERS", and are skipped.
                if (i > 0 && bk.StartsWith(cs[0]["BANDKEY"]))
                {
                    continue;
                }

                var bandCaption = DataUtils.GetTableCaption(lc.Data.DataSet.Tables[bk]);
                // The caption is added only once.
                if (!cs[i].ContainsKey("BANDCAPTION"))
                    cs[i].Add("BANDCAPTION", bandCaption);
                foreach (GridSettingsBandColumn col in gs.Band[i].Column)
                {
                    string key = col.key;
                    if (!cs[i].ContainsKey(key))
                    {
                        continue;
                    }

                    // "1" keeps the column's text and "0" clears it; a "Dictionary" property or
                    // the key "TEMP_EXT" forces "0" even when the column is visible, because they
                    // are checked after "Visible".
                    string par = "1";
                    if (lc.Data.DataSet.Tables[bk].Columns.Contains(key))
                    {
                        var dc = lc.Data.DataSet.Tables[bk].Columns[key];
                        if (dc.ExtendedProperties.Contains("Visible"))
                        {
                            par = System.Convert.ToBoolean(dc.ExtendedProperties["Visible"].ToString()) ? "1" : "0";
                        }

                        if (dc.ExtendedProperties.Contains("Dictionary"))
                        {
                            par = "0";
                        }
                    }

                    if (key == "TEMP_EXT")
                    {
                        par = "0";
                    }

                    if (par == "0")
                    {
                        // The entry is blanked, not removed, so the key stays in the band
                        // dictionary.
                        cs[i][key] = string.Empty;
                    }
                }
            }

            // Both the parsed settings and the updated band dictionaries are stored under
            // page-specific session keys.
            string SessionName = string.Format("GRIDSETTINGS_{0}", pageId);
            HttpContext.Current.Session[SessionName] = gs;

            SessionName = string.Format("BANDSETTINGS_{0}", pageId);
            HttpContext.Current.Session[SessionName] = cs;
        }

        /// <summary>
        /// Метод позволяет переопределить заголовки грида для множественного объединения текста.
        /// </summary>
        /// <param name="grid">Грид, для которого необходимо восстановить заголовки.</param>
        public static void RepairHeaders(UltraWebGrid grid)
        {
            // Per band: empty groups are pushed out first, then visible columns get X 0, 1, 2… and
            // hidden ones X = Columns.Count; the first visible member of each group places its
            // header at its X and sets the span to the number of visible members.
            foreach (UltraGridBand band in grid.Bands)
            {
                HideGroupsWithoutColumns(band);

                // Проходим колонки
                List<string> resetheaders = new List<string>();
                int index = 0;
                foreach (UltraGridColumn col in band.Columns)
                {
                    if (col.Hidden)
                    {
                        // Скрытые колонки переносятся в конец
                        col.Header.RowLayoutColumnInfo.OriginX = band.Columns.Count;
                        continue;
                    }
                    else
                    {
                        col.Header.RowLayoutColumnInfo.OriginX = index;
                    }
                    // Only Tags of runtime type object[], as set by the grouping code, are treated
                    // as group data.
                    if (col.Tag != null && col.Tag.GetType().Name == "Object[]")
                    {
                        string key = (string)((object[])col.Tag)[0];
                        if (!resetheaders.Contains(key))
                        {
                            var cols = (List<string>)((object[])col.Tag)[1];
                            var header = FindHeaderByCaption(band, key);
                            if (header == null) continue; //Какая-то неправильная настройка мешает найти основной заголовок
                            // E.g. group [CITY, STREET] with STREET hidden gives span 1; CITY
                            // still goes to row 1 because the test uses the listed member count,
                            // not the visible count.
                            int span = 0;
                            foreach (string column in cols)
                            {
                                UltraGridColumn c = band.Columns.FromKey(column);
                                if (c != null && c.Hidden == false)
                                {
                                    span++;
                                    c.Header.RowLayoutColumnInfo.OriginY = cols.Count > 1 ? 1 : 0;
                                }
                            }
                            // The group header starts at the X of the first member met in column
                            // order.
                            header.RowLayoutColumnInfo.OriginX = index;
                            header.RowLayoutColumnInfo.SpanX = span;
                            resetheaders.Add(key);
                        }
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Метод, позволяющий скрыть объединенные заголовки грида
        /// при скрытии всех колонок этого объединения
        /// </summary>
        /// <param name="band">Бэнд с заголовками</param>
        private static void HideGroupsWithoutColumns(UltraGridBand band)
        {
            // Each group caption is checked once; if none of its members exist and are visible,
            // its header gets X = Columns.Count, past all visible columns.
            List<string> groupsCaption = new List<string>();
            foreach (UltraGridColumn col in band.Columns)
            {
                if (col.Tag == null || col.Tag.GetType().Name != "Object[]")
                    continue;

                var currentCaption = (string)((object[])col.Tag)[0];
                if (groupsCaption.Contains(currentCaption))
                    continue;

                groupsCaption.Add(currentCaption);

                var cols = (List<string>)((object[])col.Tag)[1];
                bool notHided = false;
                foreach (string column in cols)
                {

                    UltraGridColumn c = band.Columns.FromKey(column);

                    if (c != null && c.Hidden == false)
                    {
                        notHided = true;
                        break;
                    }
                }

                if (!notHided)
                {
                    var header = FindHeaderByCaption(band, currentCaption);
                    if (header != null)
                    {
                        header.RowLayoutColumnInfo.OriginX = band.Columns.Count;
                    }
                }

            }
        }

        /// <summary>
        /// Ищет свободный заголовок по его тексту
        /// </summary>
        /// <param name="band">Банда</param>
        /// <param name="caption">Текст заголовка</param>
        /// <returns>Заголовок или null</returns>
        private static HeaderBase FindHeaderByCaption(UltraGridBand band, string caption)
        {
            // Returns the first free header whose caption matches exactly, or null.
            HeaderBase currentHeader = null;
            var freeHeaders = GetFreeHeaders(band);
            foreach (var freeHeader in freeHeaders)
            {
                if (freeHeader.Column == null && freeHeader.Caption == caption)
                {
                    currentHeader = freeHeader;
                    break;
                }
            }
            return currentHeader;
        }

        /// <summary>
        /// Восстановление профиля грида
        /// </summary>
        /// <param name="grid">грид.</param>
        /// <param name="profileKey">ключ профиля.</param>
        /// <param name="pageId">ключ страницы.</param>
        public static void LoadProfile(UltraWebGrid grid, string profileKey, string pageId)
        {
            // Applies the stored profile "GRID_<key>" first, then makes sure the session holds
            // band settings for this page, and finally repairs group headers.
            GridUtils.LoadProfile(grid, string.Format("GRID_{0}", profileKey));

            // Сразу загрузим доп настройки из сессии
            // They are built anew where they hold another grid's bands: the tree opens every dictionary
            // list with the same PageId ("").
            var stored = HttpContext.Current.Session["BANDSETTINGS_" + pageId] as Dictionary<string, string>[];
            // The stored settings are reused only when their first BANDKEY matches this grid's
            // first band.
            if (stored == null || stored.Length == 0 || stored[0]["BANDKEY"] != grid.Bands[0].Key)
            {
                Dictionary<string, string>[] cs = new Dictionary<string, string>[grid.Bands.Count];
                foreach (UltraGridBand band in grid.Bands)
                {
                    cs[band.Index] = new Dictionary<string, string>();
                    cs[band.Index].Add("BANDKEY", band.Key);
                    foreach (UltraGridColumn col in band.Columns)
                    {
                        // Each band dictionary holds "BANDKEY" plus column key to header text; the
                        // first column with a key wins, and grouped columns are shown as "group -
                        // header", e.g. "Адрес - Город".
                        if (!cs[band.Index].ContainsKey(col.Key))
                        {
                            cs[band.Index].Add(col.Key, col.HeaderText);
                        }
                        
                        if (col.Tag != null && col.Tag.GetType().Name == "Object[]")
                        {
                            var key = (string)((object[])col.Tag)[0];
                            cs[band.Index][col.Key] = string.Format("{0} - {1}", key, col.HeaderText);
                        }
                    }
                }

                HttpContext.Current.Session["BANDSETTINGS_" + pageId] = cs;
            }

            // Run after the profile so group header spans reflect the visibility it set.
            RepairHeaders(grid);
        }

        /// <summary>
        /// Сведения о группе колонок
        /// </summary>
        private class GroupInfo
        {
            /// <summary>
            /// Количество колонок в группе
            /// </summary>
            public int SpanX { get; set; }

            /// <summary>
            /// Первая колонка группы
            /// </summary>
            public UltraGridColumn FirstColumn { get; set; }
        }

        /// <summary>
        /// CalcTypeItemTemplate
        /// </summary>
        private class CalcTypeItemTemplate : ITemplate
        {
            /// <summary>
            /// dataset
            /// </summary>
            private DataSet m_ds;

            /// <summary>
            /// Цвет для блокированной строки
            /// </summary>
            private static Color m_BackColor;

            /// <summary>
            /// Цвет Доступной строки...
            /// </summary>
            private static Color m_ColorEmtry = Color.Empty;

            /// <summary>
            /// Создает экземпляр класса
            /// </summary>
            /// <param name="ds">DataSet</param>
            public CalcTypeItemTemplate(DataSet ds)
            {
                // The gray color is a static field assigned by every constructor, so it is shared
                // by all instances.
                this.m_ds = ds;
                m_BackColor = ColorTranslator.FromHtml("#ECE9D8");
            }

            /// <summary>
            /// instantiate
            /// </summary>
            /// <param name="container">контрол для тага</param>
            public void InstantiateIn(Control container)
            {
                // Renders one raw HTML input per cell; the row must contain "TYPE", "LINK",
                // "ReadOnly", "FORMULA" and "VAl" cells.
                CellItem item = (CellItem)container;

                CalcType tp;
                string calcname = null;
                // A null TYPE means a decimal editor and no type name in the tooltip; otherwise
                // the value is unboxed as byte, so the cell must hold a byte.
                if (item.Cell.Row.Cells.FromKey("TYPE").Value == null)
                {
                    tp = CalcType.Decimal;
                }
                else
                {
                    tp = (CalcType)(byte)item.Cell.Row.Cells.FromKey("TYPE").Value;
                    calcname = tp.ToString();
                }

                var sb = new StringBuilder();
                sb.Append("<input class=\"IBox\" ");
                switch (tp)
                {
                    case CalcType.Decimal:
                        sb.Append(" onkeydown = \"CalcTypeDoCheck(this,\'decimal\')\"");
                        // LINK is written unquoted into the script; each JavaScript string replace
                        // removes only the first match, so up to two non-breaking spaces are
                        // removed, e.g. "1 234 567" with two becomes "1234567".
                        string script = "CachingCalcValues(" + item.Cell.Row.Cells.FromKey("LINK").Value.ToString() + ", (String(this.value).replace('\u00A0','').replace('\u00A0',''))" + ");";
                        sb.AppendFormat(" onfocusout=\"{0}\"", script);
                        sb.AppendFormat(" onblur=\"{0}\"", script);
                        item.Cell.Style.HorizontalAlign = HorizontalAlign.Right;
                        break;
                    case CalcType.Integer:
                        // Integer and other types pass the raw input value to CachingCalcValues on
                        // focus-out and blur.
                        sb.AppendFormat(" onkeydown=\"{0}\"", "CalcTypeDoCheck(this,'integer')");
                        sb.AppendFormat(" onfocusout=\"{0}\"", "CachingCalcValues(" + item.Cell.Row.Cells.FromKey("LINK").Value.ToString() + ",this.value);");
                        sb.AppendFormat(" onblur=\"{0}\"", "CachingCalcValues(" + item.Cell.Row.Cells.FromKey("LINK").Value.ToString() + ",this.value);");
                        item.Cell.Style.HorizontalAlign = HorizontalAlign.Right;
                        break;
                    default:
                        sb.AppendFormat(" onkeydown=\"{0}\"", "CalcTypeDoCheck(this,'text')");
                        sb.AppendFormat(" onfocusout=\"{0}\"", "CachingCalcValues(" + item.Cell.Row.Cells.FromKey("LINK").Value.ToString() + ",this.value);");
                        sb.AppendFormat(" onblur=\"{0}\"", "CachingCalcValues(" + item.Cell.Row.Cells.FromKey("LINK").Value.ToString() + ",this.value);");
                        item.Cell.Style.HorizontalAlign = HorizontalAlign.Right;
                        break;
                }

                item.Cell.Style.Margin.Left = Unit.Pixel(0);
                item.Cell.Style.Margin.Right = Unit.Pixel(0);
                item.Cell.Style.Margin.Top = Unit.Pixel(0);
                item.Cell.Style.Margin.Bottom = Unit.Pixel(0);
                item.Cell.Style.Padding.Left = Unit.Pixel(0);
                item.Cell.Style.Padding.Right = Unit.Pixel(3);
                item.Cell.Style.Padding.Top = Unit.Pixel(0);
                item.Cell.Style.Padding.Bottom = Unit.Pixel(0);
                // isReadonly is true when ReadOnly is not DBNull and its text parses to false;
                // e.g. "False" sets the gray cell color, while "True" or DBNull leaves it empty.
                bool isReadonly = item.Cell.Row.Cells.FromKey("ReadOnly").Value != System.DBNull.Value && !bool.Parse(item.Cell.Row.Cells.FromKey("ReadOnly").Value.ToString());
                item.Cell.Style.BackColor = isReadonly ? m_BackColor : m_ColorEmtry;//Accessibility Readonly

                StringBuilder sbuild = new StringBuilder();
                if (!string.IsNullOrEmpty(item.Cell.Row.Cells.FromKey("FORMULA").Value as string))
                {
                    sbuild.AppendFormat("Формула: {0}", item.Cell.Row.Cells.FromKey("FORMULA").Value);
                }

                if (calcname != null)
                {
                    sbuild.AppendFormat("Тип: {0}", calcname);
                }

                if (item.Cell.Row.Cells.FromKey("VAl").Value != null)
                {
                    sb.AppendFormat(" value=\"{0}\"", HttpUtility.HtmlAttributeEncode(item.Cell.Row.Cells.FromKey("VAl").Value.ToString()));
                }

                // When isReadonly is false the input is disabled and drawn on the gray background.
                if (!isReadonly)
                {
                    sb.Append(" disabled = \"disabled\"");
                }
                if (!isReadonly)
                {
                    sb.AppendFormat(" style=\"background-color:{0}; width:100%; border:0px; text-align: right;\"", "#ECE9D8");
                }
                else
                {
                    sb.Append(" style=\"background-color:{0}; width:100%; border:0px; text-align: right; \"");
                }
                // The tooltip joins the formula and type text; both it and the value are
                // HTML-attribute encoded before being written into the markup.
                sb.AppendFormat(" title=\"{0}\"", HttpUtility.HtmlAttributeEncode(sbuild.ToString()));

                sb.Append(" />");
                // The input is added as literal markup, not as a server control, so its value
                // reaches the server only through client script.
                item.Controls.Add(new LiteralControl(sb.ToString()));
            }

            /// <summary>
            /// Привязка данных к текстовому полю ячейки
            /// </summary>
            /// <param name="sender">текстовое поле</param>
            /// <param name="e">аргументы</param>
            private void control_DataBinding(object sender, EventArgs e)
            {
                TextBox txt = sender as TextBox;
                CellItem item = txt.NamingContainer as CellItem;

                bool isReadonly = item.Cell.Row.Cells.FromKey("ReadOnly").Value != System.DBNull.Value && !bool.Parse(item.Cell.Row.Cells.FromKey("ReadOnly").Value.ToString());
                item.Cell.Style.BackColor = isReadonly ? m_BackColor : m_ColorEmtry;

			    CalcType tp;
				string calcname = null;
				if (item.Cell.Row.Cells.FromKey("TYPE").Value == null)
				{
					tp = CalcType.Decimal;
				}
				else
				{
					tp = (CalcType)(byte)item.Cell.Row.Cells.FromKey("TYPE").Value;
					calcname = tp.ToString();
				}

				StringBuilder sbuild = new StringBuilder();
				if (!string.IsNullOrEmpty(item.Cell.Row.Cells.FromKey("FORMULA").Value as string))
				{
					sbuild.AppendFormat("Формула: {0}", item.Cell.Row.Cells.FromKey("FORMULA").Value);
				}

				if (calcname != null)
				{
					if (sbuild == null) sbuild.AppendFormat("Тип: {0}", calcname);
					else sbuild.AppendFormat("Тип: {0}", calcname);
				}

				if (item.Cell.Row.Cells.FromKey("VAl").Value != null)
				{
					txt.Text = item.Cell.Row.Cells.FromKey("VAl").Value.ToString();
				}

				if (!isReadonly)
				{
					txt.Attributes["disabled"] = "disabled";
				}

				txt.BackColor = isReadonly ? m_ColorEmtry : m_BackColor;
				txt.ToolTip = sbuild.ToString();

            }
        }

        /// <summary>
        /// PlanTypeItemTemplate
        /// </summary>
        public class PlanTypeItemTemplate : ITemplate
        {
            /// <summary>
            /// dataset
            /// </summary>
            private DataSet m_ds;

            /// <summary>
            /// Цвет для блокированной строки
            /// </summary>
            private static Color m_BackColor;

            /// <summary>
            /// Цвет Доступной строки...
            /// </summary>
            private static Color m_ColorEmtry = Color.Empty;

            /// <summary>
            /// Создает экземпляр класса
            /// </summary>
            /// <param name="ds">DataSet</param>
            public PlanTypeItemTemplate(DataSet ds)
            {
                this.m_ds = ds;
                m_BackColor = ColorTranslator.FromHtml("#ECE9D8");
            }

            /// <summary>
            /// instantiate
            /// </summary>
            /// <param name="container">контрол для тага</param>
            public void InstantiateIn(Control container)
            {
                // Shows a disabled 16x16 icon: the plan image when PLANREVIZ is set, the grayscale
                // image when only the S_ROSNOV code is in SROSNOVUpdController.Plan, and nothing
                // otherwise.
                CellItem item = (CellItem)container;
                string image = null;

                // System.Convert.ToInt32 turns a null S_ROSNOV value into 0, while DBNull throws.
                bool isBossNPU = (item.Cell.Row.Cells.FromKey("S_ROSNOV") != null) && (SROSNOVUpdController.Plan.Contains(System.Convert.ToInt32(item.Cell.Row.Cells.FromKey("S_ROSNOV").Value)));

                if (item.Cell.Row.Cells.FromKey("PLANREVIZ").Value != null || isBossNPU)
                {
                    image = (item.Cell.Row.Cells.FromKey("PLANREVIZ").Value != null)
                        ? WebResourceHelper.GetWebResourceUrl("PlanImage", PlanListController.PlanImage)
                        : WebResourceHelper.GetWebResourceUrl("PlanImageGrayScale", (isBossNPU ? PlanListController.PlanImageGrayScale : null));
                }
                // With no image the cell gets no control.
                if (string.IsNullOrEmpty(image)) return;
                if (image != null)
                {
                    Loggers.Main.InfoFormat("Выгрузили файл по пути :{0}", image);
                    Loggers.Main.InfoFormat("Url.Authority:{0}", HttpContext.Current.Request.Url.Authority);

                    string Host, AbsolutePath, Path;
                    Host = string.Format("{0}",
                                         HttpContext.Current.Request.Url.AbsoluteUri.Substring(0,
                                                                                               HttpContext.Current
                                                                                                          .Request.Url.
                                                                                                          AbsoluteUri.
                                                                                                          IndexOf(
                                                                                                              HttpContext.
                                                                                                                  Current.Request.
                                                                                                                  Url
                                                                                                                  .AbsolutePath)));
                    AbsolutePath = string.Format("{0}",
                                                 image.Replace(HttpContext.Current.Request.PhysicalApplicationPath,
                                                               ""));
                    Path = string.Format("{0}{1}", Host, AbsolutePath);
                    System.Web.UI.Page somePage = new System.Web.UI.Page();
                    image = somePage.ResolveClientUrl(Path);
                }
                StringBuilder sb = new StringBuilder();
                sb.Append("<input class=\"IBox\" type=\"button\" disabled=\"disabled\" ");

                item.Cell.Style.Margin.Left = Unit.Pixel(0);
                item.Cell.Style.Margin.Right = Unit.Pixel(0);
                item.Cell.Style.Margin.Top = Unit.Pixel(0);
                item.Cell.Style.Margin.Bottom = Unit.Pixel(0);
                item.Cell.Style.Padding.Left = Unit.Pixel(0);
                item.Cell.Style.Padding.Right = Unit.Pixel(3);
                item.Cell.Style.Padding.Top = Unit.Pixel(0);
                item.Cell.Style.Padding.Bottom = Unit.Pixel(0);
                // The image is drawn as a non-repeating CSS background on the button.
                sb.Append("style='");
                sb.Append("background: url(" + image);
                sb.Append(") no-repeat; border:0px; width:16px; height:16px;' ");
                sb.Append(" />");
                item.Controls.Add(new LiteralControl(sb.ToString()));
            }
        }

        /// <summary>
        /// edit template
        /// </summary>
        private class RowEditTemplate : ITemplate
        {
            /// <summary>
            /// таблица для биндинга
            /// </summary>
            private System.Data.DataSet m_ds;

            /// <summary>
            /// ctor of template
            /// </summary>
            /// <param name="ds">источник данных</param>
            public RowEditTemplate(System.Data.DataSet ds)
            {
                this.m_ds = ds;
            }

            /// <summary>
            /// инстанс
            /// </summary>
            /// <param name="container">контейнер</param>
            public void InstantiateIn(Control container)
            {
                WebCurrencyEdit wce = new WebCurrencyEdit { ID = "WCE1" };
                wce.Attributes["columnKey"] = "VAL";
                WebNumericEdit wne = new WebNumericEdit { ID = "NE1" };
                wne.Attributes["columnKey"] = "VAL";
                TextBox tb = new TextBox();
                tb.ID = "TB1";
                tb.Attributes["columnKey"] = "VAL";
                container.Controls.Add(wce);
                container.Controls.Add(wne);
                container.Controls.Add(tb);

                LiteralControl lit = new LiteralControl("<br/>");
                container.Controls.Add(lit);

                Button btnOk = new Button();
                btnOk.OnClientClick = "igtbl_gRowEditButtonClick(event);";
                btnOk.Text = "OK";
                btnOk.ID = "igtbl_reOkBtn";
                container.Controls.Add(btnOk);

                Button btnCancel = new Button();
                btnCancel.Text = "Отменить";
                btnCancel.ID = "igtbl_reCancelBtn";
                btnCancel.OnClientClick = "igtbl_gRowEditButtonClick(event);";
                container.Controls.Add(btnCancel);

                container.DataBinding += new EventHandler(container_DataBinding);
            }

            /// <summary>
            /// биндинг
            /// </summary>
            /// <param name="sender">форма с гридом</param>
            /// <param name="e">аргументы</param>
            private void container_DataBinding(object sender, EventArgs e)
            {
            }
        }

        /// <summary>
        /// шаблон ячейки, содержащей информацию словаря
        /// </summary>
        private class DictItemTemplate : ITemplate
        {
            /// <summary>
            /// конструкция, по умолчанию
            /// образует таблицу, использующуюся, как ячейку
            /// </summary>
            /// <param name="container">ячейка</param>
            public void InstantiateIn(Control container)
            {
                // Builds a one-row table: a 90% cell with a read-only text box and a second cell
                // with the dictionary button; SetColumnToDict's row handler depends on this layout
                // of Rows[0].Cells[0] and Cells[1].
                CellItem cell = (CellItem)container;
                cell.Cell.Style.HorizontalAlign = HorizontalAlign.Left;
                Table tab = new System.Web.UI.WebControls.Table();
                TableRow tr = new TableRow();
                TableCell td;
                TableCell imgtd;
                td = new TableCell();
                td.Width = Unit.Percentage(90);

                var r = new Random();
                var txtID = string.Format("{0}_txt", r.Next());
                var txt = new TextBox { ID = txtID, BorderWidth = Unit.Pixel(0), Width = Unit.Percentage(100) };
                txt.CssClass = "webtextedit";
                // Text box styling comes from StyleProject.GetStyle.
                txt.ApplyStyle(StyleProject.GetStyle);
                txt.ReadOnly = true;
                td.Controls.Add(txt);

                tr.Cells.Add(td);
                imgtd = new TableCell();
                var btn = new ImageButton { ImageUrl = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "dict", "png") };
                imgtd.Controls.Add(btn);
                tr.Cells.Add(imgtd);
                tab.Rows.Add(tr);
                cell.Controls.Add(tab);
            }
        }

        /// <summary>
        /// Шаблон ячейкип для печати
        /// </summary>
        private class DocPropItemTemplate : ITemplate
        {
            /// <summary>
            /// Создание шаблона ячейки
            /// </summary>
            /// <param name="container">Контрол ячейки</param>
            public void InstantiateIn(Control container)
            {
                // The editor is chosen from the property type of the row's S_PROP value: check box
                // for Flag, GetDictItem table for Dictionary, drop-down for List, right-aligned
                // text box otherwise; values are filled in by control_DataBinding.
                CellItem cell = (CellItem)container;
                Control ctrl = null;
                PropType proptype = SPROPListController.GetPropType(cell.Cell.Row.Cells.FromKey("S_PROP").Value);

                switch (proptype.CalcType)
                {
                    //Если колонка типа Bool
                    //Нарисовать чек - бокс
                    case CalcType.Flag:
                        {
                            ctrl = new CheckBox();
                            break;
                        }

                    case CalcType.Dictionary:
                        ctrl = GridUtilits.GetDictItem();
                        break;

                    case CalcType.List:
                        ctrl = new DropDownList();
                        using (DropDownList ddl = (DropDownList)ctrl)
                        {
                            ddl.CssClass = "dropdown";
                            ddl.Width = Unit.Percentage(100);
                        }
                        break;

                    default:
                        ctrl = new TextBox();
                        using (TextBox txt = (TextBox)ctrl)
                        {
                            txt.BorderWidth = Unit.Pixel(0);
                            txt.Width = Unit.Percentage(90);
                            txt.CssClass = "webtextedit";
                            txt.Style.Add(HtmlTextWriterStyle.TextAlign, "right");
                        }
                        cell.Cell.Style.HorizontalAlign = HorizontalAlign.Right;
                        break;
                }
                if (ctrl != null)
                {
                    cell.Controls.Add(ctrl);
                    // The handler is attached after the control is added, so its NamingContainer
                    // resolves to the cell item.
                    ctrl.DataBinding += new EventHandler(control_DataBinding);
                }
            }

            /// <summary>
            /// Создание связи с данными
            /// </summary>
            /// <param name="sender">Контрол</param>
            /// <param name="e">Аргументы</param>
            private void control_DataBinding(object sender, EventArgs e)
            {
                Control ctrl = (Control)sender;
                CellItem item = (CellItem)ctrl.NamingContainer;

                // The handler reads the value, document id and property id from the row cells
                // named here.
                object v = item.Cell.Row.Cells.FromKey("VAl").Value;
                object docs = item.Cell.Row.Cells.FromKey("DOCUMENTS").Value;
                object prop = item.Cell.Row.Cells.FromKey("S_PROP").Value;
                PropType proptype = SPROPListController.GetPropType(item.Cell.Row.Cells.FromKey("S_PROP").Value);

                CalcType elementType = proptype.CalcType;

                // Builds e.g. "DocProp_OnChange(15,4,n)", where 15 is the document, 4 the property
                // and n the type code; docs and prop are written unquoted.
                string jsFunction = string.Format("DocProp_OnChange({0},{1},{2})", docs, prop, (byte)elementType);

                switch (elementType)
                {
                    case CalcType.Flag:
                        {
                            CheckBox cb = (CheckBox)ctrl;
                            cb.Attributes.Add("onClick", jsFunction);
                            if (v != null)
                            {
                                bool check;
                                // Text that does not parse as a boolean leaves the box unchecked.
                                Boolean.TryParse(v.ToString(), out check);
                                cb.Checked = check;
                            }
                            break;
                        }

                    case CalcType.Dictionary:
                        {
                            // Expects the GetDictItem layout: table, first row, one cell holding
                            // the text box at index 0 and the button at index 1.
                            if (item.Controls.Count > 0 && item.Controls[0].Controls.Count > 0)
                            {
                                TableRow row = (TableRow)item.Controls[0].Controls[0];
                                TextBox txt = (TextBox)row.Controls[0].Controls[0];
                                string code = proptype.DictCode;

                                if (!string.IsNullOrEmpty(code) && !Allabex.Core.Utils.Utils.IsNullOrDBNull(v))
                                {
                                    // The dictionary controller is cached in session per code
                                    // under "docProp_<code>" and loaded once through ListManager
                                    // and GetData.
                                    DictionaryListController dict = HttpContext.Current.Session["docProp_" + code] as DictionaryListController;
                                    if (dict == null)
                                    {
                                        dict = (DictionaryListController)ListManager.Create(code);
                                        dict.GetData();

                                        HttpContext.Current.Session["docProp_" + code] = dict;
                                    }

                                    // Looks up the single id; element 1 of the result is shown as
                                    // text and tooltip.
                                    string[] DictName = dict.GetCodeNameText(new List<int> { System.Convert.ToInt32(v) });
                                    txt.Text = DictName[1];
                                    txt.Attributes.Add("title", DictName[1]);
                                }

                                ImageButton btn = (ImageButton)row.Controls[0].Controls[1];
                                // The code is quoted, docs and prop are not; "return false" stops
                                // the button from posting back.
                                btn.OnClientClick = string.Format("DictDocProp_OnClick('{0}',{1},{2}); return false;", code, docs, prop);
                            }
                            break;
                        }

                    case CalcType.List:
                        {
                            DropDownList ddl = (DropDownList)ctrl;
                            ddl.Attributes.Add("onchange", jsFunction);
                                        // An empty first item with value "-1" shifts every entry
                                        // by one, so a value v selects index v + 1, e.g. 2 selects
                                        // the third listed entry.
                                        ddl.Items.Add(new ListItem(string.Empty, "-1"));
                            foreach (var menu in proptype.List)
                            {
                            
                                ListItem li = new ListItem(menu.Value, menu.Key.ToString());
                                li.Attributes["title"] = menu.Value;
                                ddl.Items.Add(li);
                                    }
                            if (!Allabex.Core.Utils.Utils.IsNullOrDBNull(v))
                                    ddl.SelectedIndex = System.Convert.ToInt32(v)+1;
                            break;
                        }
                    default:
                        {
                            TextBox txt = (TextBox)ctrl;
                            // Any other type edits as plain text, reporting changes through the
                            // same client function.
                            txt.Attributes.Add("onchange", jsFunction);
                            if (v != null)
                            {
                                txt.Text = v.ToString();
                            }
                            break;
                        }
                }
            }
        }
    }
}
