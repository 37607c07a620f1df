/*
 * Turns grid columns that hold ids of referenced rows into readable displays, either as a
 * drop-down value list or as extra columns filled in for each row from a list controller's data.
 * The public entry points find a grid column and a dictionary code, taken from the source column's
 * "Dictionary" extended property, an "S_" key prefix or a link column's metadata. SetRefColumn
 * then takes a ListController from the session or creates one, adds the display columns to each
 * matching band, stores a RefColumnInfo in the id column's Tag and attaches RefGridInitializeRow.
 * That handler runs as the grid initializes each row, finds the Tag and writes the looked-up
 * values into the added cells. Controllers and value lists are cached in the session under keys
 * built from the grid and column, so later calls in the same session reuse them and do not apply
 * new whereArgs. ShowDictionaryColumns drives all of this from extended properties of the grid's
 * source table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Logging;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Core.Data;
using UltraWebGrid = Infragistics.WebUI.UltraWebGrid;

namespace Allabex.Revizor.Web.UI.Utils.WebDictionaryManager
{
    using Convert = System.Convert;
    /// <summary>
    /// Класс - менеджер визуализации словарей.
    /// </summary>
    [Serializable]
    public static class WebDictionaryManager
    {
        /// <summary>
        /// A field of a referenced dictionary row shown in a grid column.
        /// </summary>
        private class ShowColumn
        {
            public ShowColumn(UltraGridColumn column, string fieldName)
            {
                Column = column;
                FieldName = fieldName;
            }

            /// <summary>
            /// The added grid column whose cell receives the value that RefGridInitializeRow reads
            /// from the referenced row.
            /// </summary>
            public UltraGridColumn Column { get; private set; }

            /// <summary>
            /// Column name in the referenced row that GetShowValue reads. For a multi field written
            /// as two words, two ShowColumns share one grid column: one holds the first word and
            /// one holds the field.
            /// </summary>
            public string FieldName { get; private set; }
        }

        /// <summary>
        /// Per-column state for a reference column, kept in the Tag of the hidden id column.
        /// RefGridInitializeRow recognises reference columns only by finding this type in a
        /// column's Tag, and GetRefInfo reads it back the same way.
        /// </summary>
        private class RefColumnInfo
        {
            /// <summary>
            /// Leaves every property unset, so Multi is false and Controller is null until they are
            /// assigned.
            /// </summary>
            public RefColumnInfo() { }
            public RefColumnInfo(ListController controller, UltraGridColumn column, List<ShowColumn> showColumns, bool isDict, DataColumn multiColumn)
            {
                Controller = controller;
                Column = column;
                ShowColumns = showColumns;
                IsDict = isDict;
                MultiColumn = multiColumn;
                // The link table is taken from the link column itself, so a non-multi column has
                // neither a MultiColumn nor a MultiTable.
                MultiTable = multiColumn != null ? multiColumn.Table : null;
            }

            /// <summary>
            /// Контроллер
            /// </summary>
            public ListController Controller { get; set; }

            /// <summary>
            /// Идентификатор родительской записи
            /// </summary>
            public int? ParentID { get; set; }

            /// <summary>
            /// Столбец грида, отображаемый как словарь
            /// </summary>
            public UltraGridColumn Column { get; set; }

            /// <summary>
            /// Показываемые колонки
            /// </summary>
            public List<ShowColumn> ShowColumns { get; set; }

            /// <summary>
            /// Отоббражаемая таблица словаря
            /// </summary>
            public DataTable ShowDictTable { get; private set; }
            
            /// <summary>
            /// Это справочник или нет
            /// </summary>
            public bool IsDict { get; set; }

            /// <summary>
            /// Столбец, на который ссылаются
            /// </summary>
            public DataColumn MultiColumn { get; set; }

            /// <summary>
            /// Таблица, на которую ссылаются
            /// </summary>
            public DataTable MultiTable { get; set; }

            /// <summary>
            /// True only when a link column was supplied, as SetMultiDictColumn does. It switches
            /// RefGridInitializeRow from a single lookup by id to collecting many ids through the
            /// link table.
            /// </summary>
            public bool Multi { get { return MultiColumn != null; } }
        }

        #region Public methods

        /// <summary>
        /// Установить необходимость выпадающего выбора для колонки столбца словаря
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="readOnly"></param>
        public static void SetDropDownColumn(UltraWebGrid.UltraWebGrid grid, string column, bool readOnly)
        {
            // Only the first band is searched for the key. A column that exists only in child
            // bands is reported as missing.
            var col = grid.Bands[0].Columns.FromKey(column);
            if (col == null)
            {
                // A missing column is only logged. The caller gets no exception and the grid is
                // left unchanged.
                Loggers.Main.Warn(string.Format("Колонка {0} не найдена", column));
                return;
            }
            // Shares the column-based overload so both entry points build the value list the same
            // way.
            SetDropDownColumn(grid, col, readOnly);
        }

        /// <summary>
        /// Установить необходимость выпадающего выбора для колонки столбца словаря
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="readOnly"></param>
        public static void SetDropDownColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, bool readOnly)
        {
            var col = column;
            if (col == null)
            {
                // With a null column the message has an empty name, because string.Format writes
                // null arguments as empty text.
                Loggers.Main.Warn(string.Format("Колонка {0} не найдена", column));
                return;
            }
            // The value list is built only when the grid has a DataSource. Before data is bound,
            // the call does nothing.
            DataTable source = GetSourceTable(grid, col);
            if (source != null)
            {
                UltraWebGrid.ValueList valueList = null;
                // The list is cached per grid and per base column name for the whole session, so
                // it is built on the first call and reused on later requests.
                if (HttpContext.Current.Session[grid.UniqueID + col.BaseColumnName] != null)
                {
                    valueList = (UltraWebGrid.ValueList)HttpContext.Current.Session[grid.UniqueID + col.BaseColumnName];
                }
                else
                {
                    valueList = new UltraWebGrid.ValueList();
                    // Items come from the extended list of the matching source column. The list's
                    // values are used in their stored order, and their original keys are not used.
                    var list = DataUtils.GetExtList(source.Columns[column.Key]);
                    if (list != null)
                    {
                        string[] items = list.Values.ToArray();
                        for (int i = 0; i < items.Length; i++)
                        {
                            // Each item's value is its position, converted to the grid column's
                            // data type. For example, values "A" and "B" in a column of type
                            // "System.Int32" become 0 → "A" and 1 → "B".
                            valueList.ValueListItems.Add(Convert.ChangeType(i, Type.GetType(column.DataType)), items[i]);
                        }
                    }
                    // Stored even when no list was found, so an empty drop-down is cached and
                    // reused.
                    HttpContext.Current.Session[grid.UniqueID + col.BaseColumnName] = valueList;
                }
                if (valueList == null)
                {
                    return;
                }
                // Switches the cell editor to a drop-down bound to the list. The readOnly flag
                // only controls whether cells can be edited.
                col.Type = UltraWebGrid.ColumnType.DropDownList;
                col.ValueList = valueList;
                col.AllowUpdate = readOnly ? UltraWebGrid.AllowUpdate.No : UltraWebGrid.AllowUpdate.Yes;
            }
        }

        /// <summary>
        /// Установить словарь, связанный с колонкой
        /// </summary>
        /// <param name="grid">Грид для установки</param>
        /// <param name="column">Колонка грида</param>
        /// <param name="whereArgs">Параметры для получения элементов словаря</param>
        /// <param name="readOnly"></param>
        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, string column, Dictionary<string, object> whereArgs, bool readOnly)
        {
            // Looks up the key in the first band and then shows the referenced row's CODE and NAME
            // fields by default.
            var col = grid.Bands[0].Columns.FromKey(column);
            if (col == null)
            {
                Loggers.Main.Warn(string.Format("Колонка {0} не найдена", column));
                return;
            }
            SetDictionaryColumn(grid, col, new string[] { "CODE", "NAME" }, whereArgs, readOnly);
        }

        /// <summary>
        /// Установить словарь для колонки
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="whereArgs"></param>
        /// <param name="readOnly"></param>
        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, Dictionary<string, object> whereArgs, bool readOnly)
        {
            // Same default display fields as the key-based overload: CODE followed by NAME.
            SetDictionaryColumn(grid, column, new[] { "CODE", "NAME" }, whereArgs, readOnly);
        }

        /// <summary>
        /// Установить словарь для колонки
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="showFields"></param>
        /// <param name="whereArgs"></param>
        /// <param name="readOnly"></param>
        public static void SetDictionaryColumn(this UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, string[] showFields, Dictionary<string, object> whereArgs, bool readOnly)
        {
            // Can be called as an extension on the grid. The display fields are read in the order
            // given, which sets the left-to-right order of the added columns.
            var col = column;
            if (col == null)
            {
                Loggers.Main.Warn(string.Format("Колонка {0} не найдена", column));
                return;
            }
            // Resolves the dictionary code from the bound data or, failing that, from the column
            // key. See GetDictCode.
            string dictCode = GetDictCode(grid, col);
            if (dictCode == string.Empty)
            {
                // No code means the column cannot be linked to any dictionary, so nothing is added
                // and the column keeps showing raw ids.
                Loggers.Main.Warn(string.Format("Код справочника {0} не найден", column));
                return;
            }
            // Passes no link column and no group, so this is always the single-reference path in
            // RefGridInitializeRow.
            SetRefColumn(grid, col, dictCode, whereArgs, readOnly, showFields, null, null, false, "");
        }

        /// <summary>
        /// Like the previous overload, but a group column can be given. SetRefColumn then checks
        /// bands for the group column's key, and on a later call it reads the RefColumnInfo from
        /// that column's Tag, so the new fields are appended under the existing group header.
        /// </summary>
        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, string[] showFields, Dictionary<string, object> whereArgs, bool readOnly, UltraWebGrid.UltraGridColumn columnGroup)
        {
            var col = column;
            if (col == null)
            {
                Loggers.Main.Warn(string.Format("Колонка {0} не найдена", column));
                return;
            }
            string dictCode = GetDictCode(grid, col);
            if (dictCode == string.Empty)
            {
                Loggers.Main.Warn(string.Format("Код справочника {0} не найден", column));
                return;
            }

            SetRefColumn(grid, col, dictCode, whereArgs, readOnly, showFields, null, columnGroup, false, "");
        }

        /// <summary>
        /// Resolves the dictionary code for a column. It returns an empty string when no code can
        /// be found, and callers test for that.
        /// </summary>
        private static string GetDictCode(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column)
        {
            DataTable source = GetSourceTable(grid, column);
            // A "Dictionary" extended property on the matching source column takes priority over
            // the naming rule below.
            if (source != null && source.Columns[column.Key] != null && source.Columns[column.Key].ExtendedProperties.Contains("Dictionary"))
            {
                return source.Columns[column.Key].ExtendedProperties["Dictionary"].ToString();
            }
            string field = column.Key;
            if (field.StartsWith("S_"))
            {
                // Derives the code from the key by removing its underscore. For example, "S_ORG"
                // becomes "SORG" and then "DICTIONARY_SORG".
                return string.Format("DICTIONARY_{0}", field.Remove(1, 1));
            }
            return string.Empty;
        }

        /// <summary>
        /// Установить словарь для колонки
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="readOnly"></param>
        public static void SetRefColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, string code, Dictionary<string, object> whereArgs, bool readOnly, string[] showFields, DataColumn multiColumn, UltraWebGrid.UltraGridColumn columnGroup, bool createGroup, string group)
        {
            ListController controller = null;
            // The cache key is upper-cased. For example, grid client id "Grid1", code
            // "DICTIONARY_SORG" and column "S_ORG" give "GRID1_DICTIONARY_SORG_S_ORG".
            string key = string.Format("{0}_{1}_{2}", grid.ClientID, code, column.BaseColumnName).ToUpper();
            // поиск в кэше контроллера
            if (HttpContext.Current.Session[key] != null)
            {
                // A cached controller already holds its data, so the current whereArgs are not
                // applied to it.
                controller = (ListController)HttpContext.Current.Session[key];
            }
            else
            {
                // A new controller is set to select all rows, filtered by whereArgs when they are
                // given. Its data is loaded once and then cached for the session.
                controller = ListManager.Create(code);
                controller.Action = SelectListAction.All;
                if (whereArgs != null)
                {
                    controller.SetPropertyFromWhereArgs((whereArgs));
                }
                controller.GetData();
                HttpContext.Current.Session[key] = controller;
            }

            // это справочник или нет
            bool isDict = controller is DictionaryListController;

            // Every band in the layout is checked. A band gets the display columns only if it has
            // the column (or the group column) and the controller loaded data.
            foreach (UltraWebGrid.UltraGridBand band in grid.DisplayLayout.Bands)
            {
                // если в бэнде есть колонка, которую нужно установить как словарь
                if (band.Columns.FromKey(columnGroup != null ? columnGroup.Key : column.Key) != null && controller.Data != null)
                {
                    // сама колонка
                    UltraWebGrid.UltraGridColumn curCol = band.Columns.FromKey(column.Key);
                    // информация о колонке
                    RefColumnInfo info = null;

                    // если информации нет в тэге колонки, создаём её
                    if (curCol.Tag == null || !(curCol.Tag is RefColumnInfo))
                    {
                        // информация о колонке
                        info = new RefColumnInfo(controller, curCol, new List<ShowColumn>(), isDict, multiColumn);
                        // отображаемые колонки
                        int x = band.Columns.Count;
                        // Group header over the added columns. x is the band's column count before
                        // anything is added, so the header and the new columns start at the first
                        // free layout position. For example, a band with 5 columns and fields
                        // CODE,NAME gets a header at X=5 spanning 2, and columns at X=5 and X=6.
                        UltraWebGrid.ColumnHeader parent = new UltraWebGrid.ColumnHeader();
                        // caption группы == имя колонки словаря
                        parent.Caption = string.IsNullOrEmpty(group) ? column.HeaderText : group;
                        // ее размер определяется количеством показываемых параметров
                        parent.RowLayoutColumnInfo.OriginY = 0;
                        parent.RowLayoutColumnInfo.OriginX = x;
                        // The span counts every requested field, including any that the access
                        // check below skips.
                        parent.RowLayoutColumnInfo.SpanX = showFields.Length;
                        parent.RowLayoutColumnInfo.SpanY = 1;
                        // The header key equals the id column key. Later calls match on this key,
                        // ignoring case, to find the header and widen it.
                        parent.Key = column.Key;
                        parent.Image.AlternateText = column.HeaderText;
                        // компоновщик отображает колонки в одну строку
                        // прячем колонку с кодом
                        column.Hidden = true;
                        // добавляем список колонок
                        if (showFields.Length > 1)
                        {
                            // A single field gets no group header. As a result, a later call for
                            // the same column finds no header and adds nothing.
                            band.HeaderLayout.Add(parent);
                        }
                        // The id column stays in the band, hidden, because RefGridInitializeRow
                        // reads its cell value and its Tag.
                        curCol.Hidden = true;
                        // добавляем отображаемые параметры
                        var labelsKeys = new List<string>();
                        for (int i = 0; i < showFields.Length; i++)
                        {
                            string field = showFields[i];
                            // In multi mode a field written as "A B" means: A names a column of
                            // the link row, and B is the referenced field. For example, "FromORG
                            // NAME" shows NAME, prefixed by the link row's ORG value.
                            if (info.Multi && field.Contains(" "))
                            {
                                field = field.Split(' ')[1];
                            }
                            // When the controller controls access, a field whose access in its
                            // table is DenyAll is skipped. No grid column and no ShowColumn are
                            // created for it.
                            if (controller.HasControlAccess)
                            {
                                if (controller.Data.DataSet.Tables[0].Columns.Contains(field) && DataUtils.GetAccess(controller.Data.DataSet.Tables[0], field) == ObjAccessMask.DenyAll)
                                {
                                    continue;
                                }
                            }
                            // The new column's key joins the id column key and the field name. For
                            // example, "S_ORG" and "NAME" give "S_ORG_NAME".
                            string key2 = string.Format("{0}_{1}", column.Key, field);
                            string caption;
                            // The id column was hidden just above, so a single field always takes
                            // the id column's own caption, or the controller's main table caption
                            // in multi mode.
                            if (showFields.Length == 1 && column.Hidden)
                            {
                                caption = !info.Multi ? column.Header.Caption : controller.GetMainTableCaption();
                            }
                            else if (isDict && field == "NAME")
                            {
                                DictionaryListController dController = (DictionaryListController)controller;
                                // For dictionaries, NAME uses the caption the dictionary
                                // controller reports as visible.
                                caption = dController.GetVisibleCaption();//"Наименование"
                            }
                            else
                            {
                                // Other fields use the caption of the data column, or an empty
                                // caption when the controller's table has no such column.
                                caption = controller.Data.DataSet.Tables[0].Columns.Contains(field) ? controller.Data.DataSet.Tables[0].Columns[field].Caption : string.Empty;
                            }
                            // MultiTable is taken from the multi column's table, so Multi is the
                            // only guard needed before MultiTable is read.
                            if (info.Multi && showFields[i].Contains(" ") && info.MultiTable.ExtendedProperties.Contains(MetadataDescriptionModule.METADATA_DESCRIPTION_KEY))
                            {
                                // For "A B" fields the link table's metadata description, when
                                // present, replaces any caption chosen above.
                                caption = info.MultiTable.ExtendedProperties[MetadataDescriptionModule.METADATA_DESCRIPTION_KEY].ToString();
                            }
                            // создаем колонку
                            UltraWebGrid.UltraGridColumn gridColumn = new UltraWebGrid.UltraGridColumn
                            {
                                Key = key2,
                                HeaderText = caption,
                                AllowUpdate = readOnly ? UltraWebGrid.AllowUpdate.No : UltraWebGrid.AllowUpdate.Yes,
                            };
                            // Integer fields keep an Int32 data type on the grid column, unlike
                            // the other added columns.
                            if (controller.Data.DataSet.Tables[0].Columns.Contains(field) && controller.Data.DataSet.Tables[0].Columns[field].DataType == typeof(int))
                            {
                                gridColumn.DataType = "System.Int32";
                                gridColumn.SortingAlgorithm = SortingAlgorithm.Maintain;
                            }
                            gridColumn.Header.RowLayoutColumnInfo.OriginX = x;
                            // Columns sit in the second layout row, under the group header, except
                            // in multi mode, where they sit in the first row.
                            gridColumn.Header.RowLayoutColumnInfo.OriginY = multiColumn != null ? 0 : 1;
                            gridColumn.Header.RowLayoutColumnInfo.SpanX = 1;
                            gridColumn.Header.RowLayoutColumnInfo.SpanY = 1;
                            // добавляем ее в список показываемых
                            if (info.Multi && showFields[i].Contains(" "))
                            {
                                // The first word of an "A B" field is registered against the same
                                // grid column before the field itself. RefGridInitializeRow picks
                                // out this entry when it starts with "From" and uses it only for
                                // the prefix.
                                info.ShowColumns.Add(new ShowColumn(gridColumn, showFields[i].Split(' ')[0]));
                            }
                            info.ShowColumns.Add(new ShowColumn(gridColumn, field));
                            // добавляем в грид
                            band.Columns.Add(gridColumn);
                            band.SortedColumns.Add(gridColumn, true);
                            // x advances only for columns that were actually added, so skipped
                            // fields leave no gap in the layout.
                            x++;
                            labelsKeys.Add(key2);
                        }
                        // When more than one column was added, each one's Tag gets a pair: the id
                        // column's header text and the list of all the added keys. All columns in
                        // the group share the same list instance.
                        if (labelsKeys.Count > 1)
                        {
                            foreach (string label in labelsKeys)
                            {
                                var myColumn = band.Columns.FromKey(label);
                                if (myColumn == null)
                                {
                                    continue;
                                }
                                myColumn.Tag = new object[]
                                            {
                                                column.HeaderText,
                                                labelsKeys
                                            };
                            }
                        }
                        // записываем информацию в колонку
                        curCol.Tag = info;
                    }
                    else
                    {
                        // On a repeat call the RefColumnInfo comes from the group column's Tag, or
                        // from the id column's own Tag. New ShowColumns are appended to that
                        // existing object.
                        UltraWebGrid.UltraGridColumn groupCol = band.Columns.FromKey(columnGroup != null ? columnGroup.Key : column.Key);
                        info = (RefColumnInfo)groupCol.Tag;
                        UltraWebGrid.ColumnHeader parent = null;
                        //нужно найти группу
                        foreach (UltraWebGrid.ColumnHeader ch in (System.Collections.ArrayList)band.HeaderLayout)
                        {
                            // The group header is the one whose key matches the group column key,
                            // ignoring case with current-culture rules. The first match wins.
                            if (ch.Key != null && ch.Key.Equals(groupCol.Key, StringComparison.CurrentCultureIgnoreCase))
                            {
                                parent = ch;
                                break;
                            }
                        }
                        // Without a group header nothing is added in this band. The alignment pass
                        // below still runs over the columns that already exist.
                        if (parent != null)
                        {
                            // изменяем количество отображаемых колонок
                            parent.RowLayoutColumnInfo.SpanX += showFields.Length;
                            // добавляем новый столбец, в группу
                            // добавляем отображаемые параметры
                            var labelsKeys = new List<string>();
                            for (int i = 0; i < showFields.Length; i++)
                            {
                                string field = showFields[i];
                                if (info.Multi && field.Contains(" "))
                                {
                                    field = field.Split(' ')[1];
                                }
                                string key2 = string.Format("{0}_{1}", column.Key, field);
                                // Fields whose column key already exists in the band are skipped,
                                // so repeating a call does not add duplicate columns.
                                if (band.Columns.FromKey(key2) != null)
                                {
                                    continue;
                                }
                                string caption;
                                if (showFields.Length == 1 && column.Hidden)
                                {
                                    caption = !info.Multi ? column.Header.Caption : controller.GetMainTableCaption();
                                }
                                else if (isDict && field == "NAME")
                                {
                                    DictionaryListController dController = (DictionaryListController)controller;
                                    caption = dController.GetVisibleCaption();//"Наименование"
                                }
                                else
                                {
                                    caption = controller.Data.DataSet.Tables[0].Columns.Contains(field) ? controller.Data.DataSet.Tables[0].Columns[field].Caption : string.Empty;
                                }
                                if (info.Multi && showFields[i].Contains(" ") && info.MultiTable.ExtendedProperties.Contains(MetadataDescriptionModule.METADATA_DESCRIPTION_KEY))
                                {
                                    caption = info.MultiTable.ExtendedProperties[MetadataDescriptionModule.METADATA_DESCRIPTION_KEY].ToString();
                                }

                                // создаем колонку
                                UltraWebGrid.UltraGridColumn gridColumn = new UltraWebGrid.UltraGridColumn
                                {
                                    Key = key2,
                                    HeaderText = caption,
                                    AllowUpdate = readOnly ? UltraWebGrid.AllowUpdate.No : UltraWebGrid.AllowUpdate.Yes,
                                };
                                if (controller.Data.DataSet.Tables[0].Columns.Contains(field) && controller.Data.DataSet.Tables[0].Columns[field].DataType == typeof(int))
                                {
                                    gridColumn.DataType = "System.Int32";
                                    gridColumn.SortingAlgorithm = SortingAlgorithm.Maintain;
                                }
                                // These columns get a layout row and a span but no OriginX of
                                // their own.
                                gridColumn.Header.RowLayoutColumnInfo.OriginY = multiColumn != null ? 0 : 1;
                                gridColumn.Header.RowLayoutColumnInfo.SpanX = 1;
                                gridColumn.Header.RowLayoutColumnInfo.SpanY = 1;
                                // добавляем ее в список показываемых
                                if (info.Multi && showFields[i].Contains(" "))
                                {
                                    info.ShowColumns.Add(new ShowColumn(gridColumn, showFields[i].Split(' ')[0]));
                                }
                                info.ShowColumns.Add(new ShowColumn(gridColumn, field));
                                // добавляем в грид
                                if (!band.Columns.Contains(gridColumn))
                                {
                                    band.Columns.Add(gridColumn);
                                }
                                // Each added column is also registered in the band's sorted
                                // columns, the same as in the first branch.
                                band.SortedColumns.Add(gridColumn, true);
                                labelsKeys.Add(key2);
                            }
                            if (labelsKeys.Count > 1)
                            {
                                foreach (string label in labelsKeys)
                                {
                                    var myColumn = band.Columns.FromKey(label);
                                    if (myColumn == null)
                                    {
                                        continue;
                                    }
                                    myColumn.Tag = new object[]
                                                {
                                                    column.HeaderText,
                                                    labelsKeys
                                                };
                                }
                            }
                            // записываем информацию в колонку
                            curCol.Tag = info;
                        }
                    }
                    // меняем символы на заголовках таблицы, которые можно спрятать или вернуть
                    GridUtilits.FormatHeaders(band);

                    // Runs over every ShowColumn of the column, including ones added on earlier
                    // calls. Only CODE and NUMBER fields get an alignment.
                    foreach (ShowColumn show in info.ShowColumns)
                    {
                        if (show.FieldName == "CODE" || show.FieldName == "NUMBER")
                        {
                            if (show.FieldName == "CODE" && info.Controller is DictionaryListController)
                            {
                                // For dictionaries, the CODE alignment follows the update
                                // controller's AlignCode: 1 is left, 2 is right, and any other
                                // value is centred. NUMBER, and CODE outside dictionaries, are
                                // always centred.
                                switch (((DictionaryListController)info.Controller).UpdController.AlignCode)
                                {
                                    case 1:
                                        {
                                            show.Column.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
                                            break;
                                        }
                                    case 2:
                                        {
                                            show.Column.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
                                            break;
                                        }
                                    default:
                                        {
                                            show.Column.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                                            break;

                                        }
                                }
                            }
                            else
                            {
                                show.Column.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                            }
                        }
                    }
                }
            }
            // Removing the handler before adding it keeps exactly one subscription, no matter how
            // many columns are set up. The single handler serves all of them by reading each
            // column's Tag.
            grid.InitializeRow -= RefGridInitializeRow;
            grid.InitializeRow += RefGridInitializeRow;
        }

        /// <summary>
        /// A DataTable source is returned as it is. Any other non-null source is cast to DataSet
        /// and its table named by the column's band key is used, so a different source type makes
        /// the cast throw.
        /// </summary>
        public static DataTable GetSourceTable(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column)
        {
            return grid.DataSource != null ? (
                grid.DataSource is DataTable
                    ? (DataTable)grid.DataSource
                    : ((DataSet)grid.DataSource).Tables[column.Band.Key])
                : null;
        }

        #endregion

        #region Heleprs (for RefGridInitializeRow event)
        /// <summary>
        /// Обработчик события установки значений в строке словаря
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void RefGridInitializeRow(object sender, RowEventArgs e)
        {
            // Only cells whose column Tag holds a RefColumnInfo are handled. These are the hidden
            // id columns set up by SetRefColumn.
            foreach (UltraWebGrid.UltraGridCell cell in e.Row.Cells)
            {
                if (cell.Column.Tag != null
                    && cell.Column.Tag is RefColumnInfo
                    )
                {
                    var info = (RefColumnInfo)cell.Column.Tag;

                    // In multi mode the id comes from the row's LINK cell when it exists.
                    // Otherwise the id column's own value is used.
                    var id = info.Multi && e.Row.Cells.Exists("LINK") ? e.Row.Cells.FromKey("LINK").Value : cell.Value;

                    // Null, DBNull or a controller without data count as empty. All display cells
                    // are then cleared below.
                    bool isEmpty = id == DBNull.Value || id == null || info.Controller.Data == null;

                    bool filled = false;

                    //заполняем строку значениями (если таковые имеются)
                    if (!isEmpty)
                    {
                        if (!info.Multi)
                        {
                            // The cell text must parse as an int. The referenced row is found by
                            // that id through the controller.
                            var dr = info.Controller.Find(int.Parse(cell.Value.ToString()));
                            if (dr != null)
                            {
                                foreach (ShowColumn showColumn in info.ShowColumns)
                                {
                                    string value = GetShowValue(info, showColumn, dr);
                                    string key = showColumn.Column.Key;
                                    // An integer CODE is written to the cell as an Int32 instead
                                    // of the text from GetShowValue. On an overflow or format
                                    // error the error is logged and that cell is left unchanged.
                                    if (showColumn.FieldName == "CODE" && !dr.IsNull(showColumn.FieldName) && !string.IsNullOrEmpty(dr[showColumn.FieldName].ToString().Trim()) && dr.Table.Columns[showColumn.FieldName].DataType == typeof(int))
                                    {
                                        try
                                        {
                                            e.Row.Cells.FromKey(key).Value = Convert.ToInt32(dr[showColumn.FieldName]);
                                        }
                                        catch (OverflowException)
                                        {
                                            Loggers.Main.ErrorFormat("{0} is outside the range of the Int32 type.", dr[showColumn.FieldName]);
                                        }
                                        catch (FormatException)
                                        {
                                            Loggers.Main.ErrorFormat("The {0} value '{1}' is not in a recognizable format.",
                                                                     dr[showColumn.FieldName].GetType().Name,
                                                                     dr[showColumn.FieldName]);
                                        }
                                        continue;
                                    }
                                    e.Row.Cells.FromKey(key).Value = value;
                                }
                                // Set only when the referenced row was found. An id with no
                                // matching row leaves filled false, so every display cell gets
                                // "?".
                                filled = true;
                            }
                        }
                        else
                        {
                            // Chooses the link-table column to filter on. If the band key starts
                            // with the name of the first table in the link table's DataSet, that
                            // table name is used. Otherwise the top-level table name is worked out
                            // from the band key.
                            var topTn = info.MultiTable != null && e.Row.Band.Key.StartsWith(info.MultiTable.DataSet.Tables[0].TableName) ? info.MultiTable.DataSet.Tables[0].TableName : HierarchicalDictionary.GetTopLevelTableName(e.Row.Band.Key);
                            // When the link table has no column of that name, relations are
                            // searched in order. First, a parent relation from the row's band
                            // gives its child column name. Failing that, a child relation into the
                            // band gives its parent column name, and the id is taken from the
                            // row's cell named by the relation's child column.
                            if (info.MultiTable != null && !info.MultiTable.Columns.Contains(topTn))
                            {
                                bool over = false;
                                foreach (DataRelation relation in info.MultiTable.ParentRelations)
                                {
                                    if (relation.ParentTable.TableName == e.Row.Band.Key)
                                    {
                                        topTn = relation.ChildColumns[0].ColumnName;
                                        over = true;
                                        break;
                                    }
                                }
                                if (!over)
                                {
                                    foreach (DataRelation relation in info.MultiTable.ChildRelations)
                                    {
                                        if (relation.ChildTable.TableName == e.Row.Band.Key && relation.ChildTable.Columns.Contains(info.MultiTable.TableName))
                                        {
                                            topTn = relation.ParentColumns[0].ColumnName;
                                            id = e.Row.Cells.Exists(relation.ChildColumns[0].ColumnName) ? e.Row.Cells.FromKey(relation.ChildColumns[0].ColumnName).Value : id;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Builds a filter such as "ORDERS=15" from the column name and id. The
                            // cast needs id to hold a boxed int.
                            DataRow[] linkRows = info.MultiTable == null ? null : info.MultiTable.Select(string.Format("{0}={1}", topTn, (int)id));
                            // The referenced ids are gathered from the link column of every
                            // matching link row.
                            List<int> multiLinks = linkRows == null || linkRows.Length == 0 ? null : DataUtils.GetLinks(linkRows,info.MultiColumn.ColumnName);
                            if (multiLinks == null || multiLinks.Count == 0)
                            {
                                // No matching links counts as empty, so the display cells are
                                // cleared rather than marked "?".
                                isEmpty = true;
                            }
                            else
                            {
                                DataRow[] refRows = info.Controller.FindRows(DataUtils.GetLinks(linkRows, info.MultiColumn.ColumnName));
                                if (refRows != null && refRows.Length > 0)
                                {
                                    filled = true;
                                    // The first ShowColumn whose field starts with "From" only
                                    // supplies a prefix. Its name without "From" is the link-row
                                    // column to read. For example, "FromORG" reads ORG. Replace
                                    // removes every "From" in the name, not only the leading one.
                                    var fromCol = info.ShowColumns.FirstOrDefault(col => col.FieldName.StartsWith("From"));
                                    var hasFrom = fromCol != null;
                                    string fromTn = hasFrom ? fromCol.FieldName.Replace("From", string.Empty) : string.Empty;
                                    foreach (ShowColumn showColumn in info.ShowColumns)
                                    {
                                        // The prefix entry writes no cell of its own, so the field
                                        // registered after it fills the shared grid column.
                                        if (showColumn == fromCol)
                                        {
                                            continue;
                                        }
                                        var column = showColumn.Column;
                                        var values = new List<string>();
                                        foreach (DataRow refRow in refRows)
                                        {
                                            string fieldValue = string.Empty;
                                            if (hasFrom)
                                            {
                                                foreach (DataRow linkRow in linkRows)
                                                {
                                                    // The prefix comes from the link row whose link
                                                    // value equals the referenced row's LINK field. A
                                                    // null gives no prefix, and any other value is
                                                    // followed by one space.
                                                    if (linkRow[info.MultiColumn].Equals(refRow["LINK"]))
                                                    {
                                                        fieldValue = !linkRow.IsNull(fromTn) ? linkRow[fromTn]+" " : string.Empty;
                                                        break;
                                                    }
                                                }
                                            }
                                            // For example, the prefix "12 " and the value "Main"
                                            // give "12 Main".
                                            fieldValue = string.Format("{0}{1}", fieldValue, GetShowValue(info, showColumn, refRow));
                                            if (string.IsNullOrEmpty(fieldValue))
                                            {
                                                continue;
                                            }
                                            // Empty results and repeated values are dropped. The
                                            // remaining values keep the order of their first
                                            // appearance.
                                            if (!values.Contains(fieldValue))
                                            {
                                                values.Add(fieldValue);
                                            }
                                        }
                                        // All values for this column go into one cell. For
                                        // example, "A" and "B" become "A; B".
                                        e.Row.Cells.FromKey(column.Key).Value = StringManager.Join("; ", values);
                                    }
                                }
                            }
                        }
                    }
                    if (isEmpty || !filled)
                    {
                        // An empty id clears the cells. An id whose lookup found nothing shows "?"
                        // in each display cell.
                        string value = isEmpty ? string.Empty : "?";
                        foreach (ShowColumn showColumn in info.ShowColumns)
                        {
                            e.Row.Cells.FromKey(showColumn.Column.Key).Value = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Text for one field of a referenced row. For dictionaries, NAME and SNAME use the
        /// controller's visible value rather than the raw field.
        /// </summary>
        private static string GetShowValue(RefColumnInfo info, ShowColumn showColumn, DataRow row)
        {
            if (info.IsDict)
            {
                if (showColumn.FieldName == "NAME" || showColumn.FieldName == "SNAME")
                {
                    return info.Controller.GetVisibleValue(row);
                }
            }

            // Если столбец SNAME он есть в dictionaries но отсутсвует в Данных гридa
            // Корректор такого столбца не добавляет и в Корректоре GetVisibleValue не выводит имя этого столбца
            // (т.е. в ZEX_* нет с списке SNAME в Корректоре но есть в dictionaries и есть SNAME и в ZEX_*)
            if (info.IsDict && showColumn.FieldName == "SNAME" && !row.Table.Columns.Contains("SNAME"))
            {
                return info.Controller.GetShortVisibleValue(row);
            }
            if (row.Table.Columns[showColumn.FieldName] != null)
            {
                // Non-null date values are formatted as a two-digit day, a two-digit month and a
                // four-digit year, separated by dots.
                if (row.Table.Columns[showColumn.FieldName].DataType == typeof(DateTime) && !row.IsNull(showColumn.FieldName))
                {
                    return ((DateTime)row[showColumn.FieldName]).ToString("dd.MM.yyyy");
                }
            }
            // Other values use ToString, so DBNull gives an empty string. A field missing from the
            // row's table throws here, from the DataRow indexer.
            return row[showColumn.FieldName].ToString();
        }
        #endregion

        /// <summary>
        /// Configures every special column of a grid from its source table's extended properties.
        /// The grid should already be bound, because nothing happens when no source table is found.
        /// </summary>
        public static void ShowDictionaryColumns(UltraWebGrid.UltraWebGrid grid)
        {
            var table = GridUtilits.GetSourceTable(grid);
            if (table == null)
            {
                return;
            }
            if (table.ExtendedProperties.Contains("DictionariesVisible"))
            {
                // "DictionariesVisible" holds entries separated by ';', each split on ':'. For
                // example, "LINKS:ORG_ID:CODE,NAME:Org" means link table LINKS, column ORG_ID,
                // display fields CODE and NAME, and group Org.
                string[] dictionaries = table.ExtendedProperties["DictionariesVisible"].ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var dict in dictionaries)
                {
                    var parts = dict.Split(':');
                    if (parts.Length == 2)
                    {
                        // Two parts give a link column with the default NAME field.
                        SetMultiDictColumn(grid, parts[0], parts[1]);
                    }
                    else
                    {
                        string group = parts.Length <= 3 ? string.Empty : parts[3];
                        bool createGroup = !string.IsNullOrEmpty(group);
                        // The third part is the comma-separated field list. A non-empty fourth
                        // part only sets createGroup, and the group text passed on is empty.
                        SetMultiDictColumn(grid, parts[0], parts[1],parts[2],createGroup,"");
                    }
                }
            }
            foreach (DataColumn column in table.Columns)
            {
                // Columns marked "Visible" false are skipped entirely. Otherwise the first of
                // DictionaryVisible, List or Enum that is present decides the column's treatment.
                if (column.ExtendedProperties.Contains("Visible") && !bool.Parse(column.ExtendedProperties["Visible"].ToString()))
                {
                    continue;
                }
                if (column.ExtendedProperties.Contains("DictionaryVisible"))
                {
                    if (bool.Parse(column.ExtendedProperties["DictionaryVisible"].ToString()))
                    {
                        // A true DictionaryVisible makes a read-only reference column that shows
                        // CODE and NAME by default.
                        WebDictionaryManager.SetDictionaryColumn(grid, column.ColumnName);
                    }
                    continue;
                }
                if (column.ExtendedProperties.Contains("List"))
                {
                    if (column.ExtendedProperties["List"] is Dictionary<int, string>)
                    {
                        var enumList = (Dictionary<int, string>)column.ExtendedProperties["List"];
                        // Only a List stored as Dictionary<int, string> is applied. Any other List
                        // value leaves the column unchanged.
                        WebDictionaryManager.FillColumnFromList(grid, column.ColumnName, enumList);
                    }
                    continue;
                }
                if (column.ExtendedProperties.Contains("Enum"))
                {
                    GridUtilits.SetColumnEnumList(grid, column.ColumnName, (Type)column.ExtendedProperties["Enum"]);
                    continue;
                }
            }
        }

        /// <summary>
        /// Заполняет ячейки грида для данного столбца таким образом, что в каждой ячейке выводиться значнеие, которое соответсвует
        /// ключу, который содержит ячейка из словаря
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="columnName"></param>
        /// <param name="enumList"></param>
        public static void FillColumnFromList(UltraWebGrid.UltraWebGrid grid, string columnName, Dictionary<int, string> enumList)
        {
            // Every band containing the column gets its own new value list. Unlike
            // SetDropDownColumn, nothing is cached and the column's editability is left unchanged.
            foreach (UltraWebGrid.UltraGridBand band in grid.Bands)
            {
                if (band.Columns.Exists(columnName))
                {
                    var column = band.Columns.FromKey(columnName);
                    var list = new UltraWebGrid.ValueList();
                    foreach (var enumItem in enumList)
                    {
                        // Keys are converted to the grid column's data type, so the stored ids
                        // match the cell values. For example, key 2 in a "System.Int16" column
                        // becomes a short 2.
                        list.ValueListItems.Add(Convert.ChangeType(enumItem.Key, Type.GetType(column.DataType)), (string)enumItem.Value);
                    }
                    column.Type = UltraWebGrid.ColumnType.DropDownList;
                    column.ValueList = list;
                }
            }
        }

        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, string columnname)
        {
            // Looks up the key in the first band and sets it read-only with the default fields. If
            // the key is missing, the column-based overload logs a warning.
            SetDictionaryColumn(grid, grid.Bands[0].Columns.FromKey(columnname), null, true);
        }

        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, string column, Dictionary<string, object> whereArgs)
        {
            // Same as the four-argument overload with readOnly fixed to true.
            SetDictionaryColumn(grid, column, whereArgs, true);
        }

        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column)
        {
            // Read-only, with no filter and with the default CODE and NAME fields.
            SetDictionaryColumn(grid, column, null, true);
        }

        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, string[] showFields)
        {
            // Read-only and unfiltered, showing only the given fields.
            SetDictionaryColumn(grid, column, showFields, null, true);
        }

        public static void SetDictionaryColumn(UltraWebGrid.UltraWebGrid grid, UltraWebGrid.UltraGridColumn column, Dictionary<string, object> whereArgs, bool readOnly, params string[] showFields)
        {
            // The fields come last as params. Passing none gives an empty array, so no display
            // columns are added.
            SetDictionaryColumn(grid, column, showFields, whereArgs, readOnly);
        }

        public static void SetMultiDictColumn(UltraWebGrid.UltraWebGrid grid, string multiTn, string multiCn)
        {
            // Shows only the NAME field of the linked rows, with no group.
            SetMultiDictColumn(grid,multiTn,multiCn,"NAME",false,"");
        }
        
        public static void SetMultiDictColumn(UltraWebGrid.UltraWebGrid grid, string multiTn, string multiCn, string visibleFields, bool createGroup, string group)
        {
            // The hidden id column's key joins the table and column names. For example, "LINKS"
            // and "ORG_ID" give "LINKSORG_ID".
            string key = string.Format("{0}{1}", multiTn, multiCn);
            UltraWebGrid.UltraGridColumn multiColumn;
            if (!grid.DisplayLayout.Bands[0].Columns.Exists(key))
            {
                // A hidden column is appended at the end of the first band and its layout X is set
                // to the last index. It carries the Tag that RefGridInitializeRow uses, while the
                // ids come from each row's LINK cell.
                multiColumn = new UltraWebGrid.UltraGridColumn
                                 {
                                     Key = key,
                                     Hidden = true,
                                 };
                grid.DisplayLayout.Bands[0].Columns.Insert(grid.DisplayLayout.Bands[0].Columns.Count, multiColumn);
                multiColumn.Header.RowLayoutColumnInfo.OriginX = grid.DisplayLayout.Bands[0].Columns.Count - 1;
            }
            else
            {
                multiColumn = grid.DisplayLayout.Bands[0].Columns.FromKey(key);
            }

            foreach (UltraWebGrid.UltraGridBand band in grid.DisplayLayout.Bands)
            {
                // Child bands whose key starts with the first band's key also get the hidden
                // column, so their rows are handled as well.
                if (band.Index != 0 && band.Key.StartsWith(grid.DisplayLayout.Bands[0].Key) && !band.Columns.Exists(key))
                {
                    var col = new UltraWebGrid.UltraGridColumn
                                {
                                    Key = key,
                                    Hidden = true,
                                };
                    band.Columns.Insert(band.Columns.Count, col);
                }
            }

            string dictCode = string.Empty;
            
            var filterTable = GridUtilits.GetSourceTable(grid);

            DataColumn multiCol = null;
            // The dictionary code is taken from the link column in the source table's DataSet. The
            // link table and column must both exist there.
            if (filterTable != null && filterTable.DataSet.Tables.Contains(multiTn))
            {
                var table = filterTable.DataSet.Tables[multiTn];
                if (table.Columns.Contains(multiCn))
                {
                    multiCol = table.Columns[multiCn];
                    dictCode = DataUtils.GetDictCode(multiCol);
                }
            }
            if (string.IsNullOrEmpty(dictCode))
            {
                // Without a code the method stops, but the hidden columns already added stay in
                // the grid.
                return;
            }
            // Fields are split on commas and the column is always read-only, with no filter and
            // the link column passed in.
            SetRefColumn(grid, multiColumn, dictCode, null, true,visibleFields.Split(','),multiCol,null,createGroup,group);
        }

        public static ListController GetRefController(UltraWebGrid.UltraGridColumn refColumn)
        {
            // Returns null for a column that has not been set up by SetRefColumn, because its Tag
            // holds no RefColumnInfo.
            var info = GetRefInfo(refColumn);
            return info == null ? null : info.Controller;
        }

        private static RefColumnInfo GetRefInfo(UltraWebGrid.UltraGridColumn refColumn)
        {
            if (refColumn.Tag == null || !(refColumn.Tag is RefColumnInfo))
            {
                return null;
            }
            return (RefColumnInfo)refColumn.Tag;
        }

        public static void SetPreviousColumn(this UltraWebGrid.UltraGridColumn column, DropDownEditor editor)
        {
            // Builds a controller for the column's band table and key, loads its data and hands it
            // to the editor.
            var controller = new PreviousListController();
            controller.Table = column.Band.Key;
            controller.Column = column.Key;
            controller.GetData();
            editor.Controller = controller;
            column.AllowUpdate = UltraWebGrid.AllowUpdate.Yes;
            column.DataType = "System.String";
            column.EditorControlID = editor.UniqueID;
            // Turns the column into an editable string column that uses the given editor control,
            // found by the editor's UniqueID.
            column.Type = UltraWebGrid.ColumnType.Custom;
        }

    }

}
