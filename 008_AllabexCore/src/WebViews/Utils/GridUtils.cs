/*
 * Saves and restores per-user layouts of Infragistics UltraWebGrid controls. UpdateGridSettings
 * copies page size, column order, width, visibility, sort, footer total and row filters from a
 * grid into a GridSettings object. SetGridSettings writes such an object back, pairing bands by
 * position and columns by key. ParseStringToGridSettings fills the same object from a
 * semicolon-separated string, so client-built changes can be merged into a stored layout. The
 * SaveProfile and LoadProfile overloads store these objects in a Profile<GridSettings> for the
 * user held in the session under "UserSession". IsTypeOf, GetValue and LocalizeGrid support filter
 * values and captions.
 */
namespace Allabex.Core.WebViews.Utils
{
    #region using
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI.WebControls;
    using Infragistics.WebUI.UltraWebGrid;
    using Allabex.Core.Personalization;
    using Allabex.Core.DomainObjects.Settings;
    using Allabex.Core.Logging;
    using Allabex.Core.ResourcesHelper;

    using ConnectionSettings = Allabex.Core.Data.ConnectionSettings;
    #endregion

    /// <summary>
    /// Вспомогательные методы для работ с гридами
    /// </summary>
    public static class GridUtils
    {
        /// <summary>
        /// Заполняет настроиками грида объект настроек <param name="gridSettings">Настройки</param> (<see cref="GridSettings"/>)
        /// </summary>
        /// <param name="grid">Грид, с которого необходимо считать настройки</param>
        /// <param name="gridSettings">Куда будут записаны настройки</param>
        /// <param name="invMask"><para>Маска настроек убираемых настроек грида</para>
        ///     <para>перечисление возможных настроек <see cref="GridSettingsMask"/></para></param>
        /// <code>
        /// GridSettings gridSettings = new GridSettings();
        /// 
        /// GridUtils.UpdateGridSettings(grid,gridSettings,GridSettingsMask.RowFilters | GridSettingsMask.Sorting);
        /// </code>
        /// <exception cref="ArgumentNullException">Обязательные параметры <param name="grid">Грид</param> и <param name="gridSettings">Настройки</param> </exception>
        public static void UpdateGridSettings(UltraWebGrid grid, GridSettings gridSettings, GridSettingsMask invMask)
        {
            // Both arguments are required. The Band array is replaced, so no earlier band or
            // column data survives, and groupby is never set by this method.
            if (grid == null)
            {
                throw new ArgumentNullException("grid", "Не инициализирован грид");
            }
            if (gridSettings == null)
            {
                throw new ArgumentNullException("gridSettings", "Не инициализированы настройки грида");
            }

            // Размер страницы
            gridSettings.PageSize = grid.DisplayLayout.Pager.PageSize;

            // Настройки Bands
            gridSettings.Band = new GridSettingsBand[grid.DisplayLayout.Bands.Count];
            // The slot comes from band.Index rather than enumeration order, so the array lines up
            // with the grid's band indexes, which SetGridSettings relies on when it pairs bands by
            // position.
            foreach (UltraGridBand band in grid.DisplayLayout.Bands)
            {
                gridSettings.Band[band.Index] = new GridSettingsBand();

                // Настройки Column
                int indexCount = band.Columns.Count;
                // A band with no columns still gets a one-slot column array; its only entry stays
                // null because the column loop below does not run, and SetGridSettings skips null
                // entries.
                if (indexCount == 0)
                {
                    indexCount = 1;
                }

                gridSettings.Band[band.Index].Column = new GridSettingsBandColumn[indexCount];
                // i is the array slot and grows with enumeration; the column's own Index is
                // recorded separately as order.
                var i = 0;

                foreach (UltraGridColumn gridColumn in band.Columns)
                {
                    gridSettings.Band[band.Index].Column[i] = new GridSettingsBandColumn();

                    // Key
                    gridSettings.Band[band.Index].Column[i].key = gridColumn.Key;

                    // Порядок расположения
                    gridSettings.Band[band.Index].Column[i].order = (ushort)(gridColumn.Index < ushort.MaxValue ? gridColumn.Index : ushort.MaxValue);

                    // Ширина
                    double width = gridColumn.Width.Value > gridColumn.WidthResolved.Value ? gridColumn.Width.Value : gridColumn.WidthResolved.Value; 

                    // Width is the larger of the declared and resolved widths, clamped to fit
                    // ushort; for example Width 0 and WidthResolved 150 store 150, and 70000
                    // stores 65535. Order is clamped the same way.
                    gridSettings.Band[band.Index].Column[i].width = (ushort)(width < ushort.MaxValue ? width : ushort.MaxValue);

                    // Видимость
                    gridSettings.Band[band.Index].Column[i].visibility = !gridColumn.Hidden;

                    // Сортировка
                    gridSettings.Band[band.Index].Column[i].sorting = gridColumn.SortIndicator.ToString();

                    // The footer total is stored as its enum name so SetGridSettings can
                    // Enum.Parse it back; columns without a footer store an empty string, which
                    // SetGridSettings treats as nothing to restore.
                    if (gridColumn.HasFooter)
                    {
                        gridSettings.Band[band.Index].Column[i].result = gridColumn.Footer.Total.ToString();
                    }
                    else
                    {
                        gridSettings.Band[band.Index].Column[i].result = string.Empty;
                    }

                    // Фильтрация
                    var columnFilter = grid.Rows.ColumnFilters.GetFilterByColumn(gridColumn) ??
                                       grid.Bands[band.Index].ColumnFilters.GetFilterByColumn(gridColumn);

                    // The filter above is looked up in the root rows' filters first and in the
                    // band's filters only when none is found, the same two places SetGridSettings
                    // registers filters in. Filters are captured unless invMask contains the
                    // RowFilters bit.
                    if ((GridSettingsMask.RowFilters & invMask) != GridSettingsMask.RowFilters)
                    {
                        if (columnFilter != null)
                        {
                            StringBuilder filters = new StringBuilder();
                            // Each condition with a nonzero operator becomes "Operator#Value",
                            // with "^" between conditions, so two conditions give "Op1#a^Op2#b",
                            // which SetGridSettings splits on "^" and then on "#". Conditions
                            // whose operator is 0 are not written.
                            for (int cf = 0; cf < columnFilter.FilterConditions.Count; cf++)
                            {
                                var compareValue = columnFilter.FilterConditions.All[cf].CompareValue.ToString();

                                if (columnFilter.FilterConditions.All[cf].ComparisonOperator != 0)
                                {
                                    filters.AppendFormat(
                                        "{0}#{1}{2}",
                                        columnFilter.FilterConditions.All[cf].ComparisonOperator,
                                        ((object)columnFilter.FilterConditions.All[cf].CompareValue).ToString(),
                                        cf + 1 < columnFilter.FilterConditions.Count ? "^" : string.Empty);
                                }
                            }

                            // When no condition was written the column's filter field is left as
                            // the new column object holds it.
                            if (filters.Length > 0)
                            {
                                gridSettings.Band[band.Index].Column[i].filter = filters.ToString();
                            }
                        }
                    }

                    i++;
                }
            }
        }
        /// <summary>
        /// Проверяет принадлежит ли текст типу
        /// </summary>
        /// <param name="typ">Тип (дата, int32, double, decimal)</param>
        /// <param name="value">Текст</param>
        /// <returns><param name="value">Текст</param> принадлежит типу <param name="typ">Тип</param></returns>
        public static bool IsTypeOf(string typ, string value)
        {
            // Null or empty text throws ArgumentException before any reflection is done.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("text can not be null or empty.", value);
            }

            var result = false;
            // typ must be a name Type.GetType resolves, such as "System.Int32"; the lookup then
            // asks for a static TryParse(string, out T) by building the by-ref parameter type.
            var type = Type.GetType(typ);

            var tryParse = type.GetMethod(
                "TryParse", new Type[] { typeof(string), type.MakeByRefType() });

            if (tryParse != null)
            {
                // The out slot is passed as null and only the bool result is used; for
                // "System.Int32", "42" gives true and "4.2" gives false. A type with no such
                // TryParse yields false.
                result = (bool)tryParse.Invoke(null, new object[] { value, null });
            }

            return result;
        }
        /// <summary>
        /// Получить объект заданного типа <param name="typ">Тип (дата, int32, double, decimal)</param>, из текста <param name="value">текст</param>
        /// </summary>
        /// <param name="typ">Тип (дата, int32, double, decimal)</param>
        /// <param name="value">Текст</param>
        /// <returns>Объект типа <param name="typ">Тип</param></returns>
        public static object GetValue(string typ, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("text can not be null or empty.", value);
            }

            object result = null;
            // Resolves the type as IsTypeOf does, but looks up static Parse(string) and returns
            // its boxed result, or null when the type has no such method.
            var type = Type.GetType(typ);
            var tryParse = type.GetMethod(
                "Parse", new[] { typeof(string) });

            if (tryParse != null)
            {
                // Because Parse runs through reflection, unparsable text surfaces as a
                // TargetInvocationException wrapping the parse error. SetGridSettings uses this to
                // turn stored decimal filter text into a typed value.
                result = tryParse.Invoke(null, new[] { value });
            }

            return result;
        }
        /// <summary>
        /// Применение настроек к гриду
        /// </summary>
        /// <param name="grid">Грид на который применяются настройки</param>
        /// <param name="gridSettings">Настройки применяемые к гриду <see cref="GridSettings"/></param>
        /// <exception cref="ArgumentNullException">обязательные параметры</exception>
        public static void SetGridSettings(UltraWebGrid grid, GridSettings gridSettings)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid", "Не инициализирован грид");
            }
            if (gridSettings == null)
            {
                throw new ArgumentNullException("gridSettings", "Не инициализированы настройки грида");
            }
            // Without band data the method returns before touching the grid, so the page size is
            // not applied either.
            if (gridSettings.Band == null)
            {
                return;
            }

            // Размер страницы
            grid.DisplayLayout.Pager.PageSize = gridSettings.PageSize;

            // Применяем настройки банд
            int bc = 0;

            // Stored bands are paired with grid bands by position through bc, not by key; stored
            // bands beyond the grid's band count fail the bound check below and are ignored.
            foreach (var band in gridSettings.Band)
            {
                foreach (var gSetColumn in band.Column)
                {
                    // Each column is applied inside its own try, so a bad stored value, such as an
                    // unknown sort name or a filter part without "#", is logged and the loop moves
                    // on, keeping whatever was already applied to the failing column.
                    try
                    {
                        // Null entries, such as the filler slot of an empty band, and keys the
                        // grid no longer has are skipped silently.
                        if (gSetColumn != null && bc < grid.DisplayLayout.Bands.Count && grid.DisplayLayout.Bands[bc].Columns.Exists(gSetColumn.key))
                        {
                            var gridColumn = grid.DisplayLayout.Bands[bc].Columns.FromKey(gSetColumn.key);

                            // Индекс колонок
                            if (gridColumn.Index != gSetColumn.order)
                            {
                                // Move changes the column's position in the collection, and
                                // OriginX is set to the same value so the row-layout header
                                // position agrees with it.
                                gridColumn.Move(gSetColumn.order);
                            }
                            if (gridColumn.Header.RowLayoutColumnInfo.OriginX != gSetColumn.order)
                            {
                                gridColumn.Header.RowLayoutColumnInfo.OriginX = gSetColumn.order;
                            }

                            // Ширина колонок
                            gridColumn.Width = gSetColumn.width;

                            // Видимость колонок
                            gridColumn.Hidden = !gSetColumn.visibility;

                            // Сортировка колонок
                            gridColumn.SortIndicator = (SortIndicator)Enum.Parse(gridColumn.SortIndicator.GetType(), gSetColumn.sorting);
                            // Only ascending or descending columns are added to SortedColumns; the
                            // indicator itself is set on every restored column.
                            if (gridColumn.SortIndicator == SortIndicator.Ascending ||
                                gridColumn.SortIndicator == SortIndicator.Descending)
                            {
                                grid.DisplayLayout.Bands[bc].SortedColumns.Add(gridColumn);
                            }

                            // Фильтра колонок
                            if (!string.IsNullOrEmpty(gSetColumn.filter) && "none" != gSetColumn.filter)
                            {
                                // Empty text and the stored value "none" mean no filter. Each "^"
                                // part is "Operator#Value", and empty parts are dropped by
                                // RemoveEmptyEntries.
                                var filters = gSetColumn.filter.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (var filter in filters)
                                {
                                    var strFilters = filter.Split('#');
                                    gridColumn.AllowRowFiltering = true;

                                    // The column filter is registered where the grid's
                                    // RowFilterMode expects it, per band or on the root rows, and
                                    // then fetched with the same two-step lookup as in
                                    // UpdateGridSettings.
                                    if (grid.DisplayLayout.FilterOptionsDefault.RowFilterMode == RowFilterMode.AllRowsInBand)
                                    {
                                        grid.Bands[bc].ColumnFilters.Add(gridColumn);
                                    }
                                    else
                                    {
                                        grid.Rows.ColumnFilters.Add(gridColumn);
                                    }

                                    var columnFilter = grid.Rows.ColumnFilters.GetFilterByColumn(gridColumn) ??
                                       grid.Bands[bc].ColumnFilters.GetFilterByColumn(gridColumn);

                                    // Any "Filter" text is removed from the stored operator name
                                    // and spaces trimmed before it is parsed as
                                    // FilterComparisionOperator.
                                    FilterComparisionOperator filterComparisionOperator = (FilterComparisionOperator)Enum.Parse(typeof(FilterComparisionOperator), strFilters[0].Replace("Filter", "").Trim(' '));

                                    // For a decimal column an EqualsTo condition gets a decimal
                                    // parsed through GetValue from the column's DataType name;
                                    // every other case adds the raw text after "#".
                                    if (gridColumn.DataType == typeof(decimal).ToString() && filterComparisionOperator == FilterComparisionOperator.EqualsTo)
                                    {

                                        columnFilter.FilterConditions.Add(FilterComparisionOperator.EqualsTo, GetValue(gridColumn.DataType, strFilters[1]));
                                    }
                                    else
                                    {
                                        columnFilter.FilterConditions.Add(filterComparisionOperator, strFilters[1]);
                                    }
                                }
                            }

                            // Результаты в Footer
                            if (!string.IsNullOrEmpty(gSetColumn.result))
                            {
                                // A non-empty stored result turns footers on for the grid layout
                                // and sets this column's total from the stored enum name.
                                grid.DisplayLayout.ColFootersVisibleDefault = (gSetColumn.result.Length == 0) ? ShowMarginInfo.No : ShowMarginInfo.Yes;
                                gridColumn.Footer.Total = (SummaryInfo)Enum.Parse(gridColumn.FooterTotal.GetType(), gSetColumn.result);
                            }

                            // Колонка группировки
                            if (gSetColumn.groupby)
                            {
                                // Group-by is only switched on here; a false stored value leaves
                                // the column's current setting.
                                gridColumn.IsGroupByColumn = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Loggers.Main.Error("Произошла ошибка при считывании настроек грида.", ex);
                    }
                }

                // bc advances after every stored band, including ones whose columns were all
                // skipped, which keeps the positional pairing intact.
                bc++;
            }
        }
        /// <summary>
        /// Разбирает строку <paramref name="strGridSettings"/> на объекты настроек баннд и колонок <see cref="GridSettingsBand"/> <see cref="GridSettings"/>
        /// 
        /// </summary>
        /// <param name="gridSettings">Настройки грида</param>
        /// <param name="strGridSettings">Строка разделенная точкой с запятой</param>
        /// <param name="mask">Маска добовляемых настроек <code>(GridSettingsMask)~mask</code> перечсление содержит в себе необходимые значения</param>
        /// <example>Например настройки хранятся в таблице, и есть необходимость обновить только некоторые настройки</example>
        /// <code>
        /// GridSettings gSet = new GridSettings();
        /// ParseStringToGridSettings(ref gSet,"preferedSettings",(GridSettingsMask)~GridSettingsMask.Sorting);
        /// </code>
        public static void ParseStringToGridSettings(ref GridSettings gridSettings, string strGridSettings, GridSettingsMask mask)
        {
            // Format read below: an optional first token containing "PageSize" with its value
            // after "@", then the band count, then for each band a token starting with "Band"
            // followed by that band's column tokens of seven "@"-separated fields: key, order,
            // width, filter, sorting, visibility and group-by.
            if (string.IsNullOrEmpty(strGridSettings))
            {
                throw new ArgumentException("Параметр strGridSettings пуст. Разбор параметров не возможна");
            }

            string tmpStr = strGridSettings;
            string[] strParam = tmpStr.Split(';');
            // i is the first token after the header: 1 without a page size, 2 with one. For
            // example "PageSize@25;1;Band 2;..." sets PageSize 25 and a band count of 1, and
            // reading starts at "Band 2".
            int i = 1;
            int bs;
            if (strParam[0].IndexOf("PageSize", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                gridSettings.PageSize = int.Parse(strParam[0].Split('@')[1]);
                bs = int.Parse(strParam[1]);
                i++;
            }
            else
            {
                bs = int.Parse(strParam[0]);
            }

            int bd = 0;
            // Existing band and column arrays are kept, so when merging into a stored profile
            // their lengths come from the stored data, not from the counts in the string.
            if (gridSettings.Band == null)
            {
                gridSettings.Band = new GridSettingsBand[bs];
            }

            int cd = 0;
            for (int li = i; li < strParam.Length; li++)
            {
                // Decoder банд
                if (strParam[li].StartsWith("Band"))
                {
                    // Each Band token opens the next band slot; bd then points one past it, so
                    // column tokens write to Band[bd - 1] and cd restarts at zero. Column tokens
                    // must therefore follow a Band token.
                    if (gridSettings.Band[bd] == null)
                    {
                        gridSettings.Band[bd] = new GridSettingsBand();
                    }

                    if (gridSettings.Band[bd].Column == null)
                    {
                        // Remove(0, 5) drops "Band" and the one character after it, so "Band 3"
                        // gives a column count of 3.
                        gridSettings.Band[bd].Column = new GridSettingsBandColumn[int.Parse(strParam[li].Remove(0, 5))];
                    }

                    bd++;
                    cd = 0;
                    continue;
                }

                // Decoder колонок и их настроек
                string[] RowValue = strParam[li].Split('@');
                // Tokens that do not split into exactly seven fields are skipped without advancing
                // cd.
                if (RowValue.Length == 7)
                {
                    // Максимум считается следующим образом
                    // Необходимо добавлять колонку в случае добавление новой колонки в Metadata
                    if (gridSettings.Band[bd - 1].Column.Length <= cd)
                    {
                        // Once a band's column array is full the whole parse stops, so later
                        // column tokens and any later bands in the string are not read.
                        return;
                    }
                    if (gridSettings.Band[bd - 1].Column[cd] == null)
                    {
                        gridSettings.Band[bd - 1].Column[cd] = new GridSettingsBandColumn();
                    }

                    gridSettings.Band[bd - 1].Column[cd].key = RowValue[0];
                    // A set bit in mask keeps that field's existing value, while key, visibility
                    // and group-by are always overwritten; for example mask Sorting keeps the
                    // stored sorting and updates order, width and filter.
                    if ((GridSettingsMask.ColumnOrder & mask) != GridSettingsMask.ColumnOrder)
                    {
                        gridSettings.Band[bd - 1].Column[cd].order = (ushort)int.Parse(RowValue[1]);
                    }

                    if ((GridSettingsMask.ViewParameters & mask) != GridSettingsMask.ViewParameters)
                    {
                        // Width may carry a "px" suffix: "200PX" lowercases to "200px" and trims
                        // to "200".
                        gridSettings.Band[bd - 1].Column[cd].width = (ushort)int.Parse(RowValue[2].ToLower().Trim('p', 'x'));
                    }

                    if ((GridSettingsMask.RowFilters & mask) != GridSettingsMask.RowFilters)
                    {
                        gridSettings.Band[bd - 1].Column[cd].filter = RowValue[3];
                    }

                    if ((GridSettingsMask.Sorting & mask) != GridSettingsMask.Sorting)
                    {
                        gridSettings.Band[bd - 1].Column[cd].sorting = RowValue[4];
                    }

                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                    // FormatException for other text.
                    gridSettings.Band[bd - 1].Column[cd].visibility = Convert.ToBoolean(RowValue[5]);

                    // Примечание: При построение по RowValue[6] пустой загружаемой настройки трихается эксепшен,
                    // т.к проверяем IsNullOrEmpty. Осторожно править!
                    gridSettings.Band[bd - 1].Column[cd].groupby = Convert.ToBoolean(RowValue[6]);

                    cd++;
                }
            }
        }
        /// <summary>
        /// Сохраняет текущие настройки грида в профиль пользователя
        /// </summary>
        /// <param name="grid">Грид, с которого необходимо считать настройки</param>
        /// <param name="invMask"><para>Маска маска убираемых настроек грида</para>
        ///     <para>перечисление возможных настроек <see cref="GridSettingsMask"/></para></param>
        /// <param name="key">Ключ настроек в базе данных</param>
        public static void SaveProfile(UltraWebGrid grid, string key, GridSettingsMask invMask)
        {
            // Captures the grid with the given exclusions and stores the result under key for the
            // session user; the session must hold a ConnectionSettings under "UserSession" or the
            // cast result is dereferenced as null.
            GridSettings gridSettings = new GridSettings();
            UpdateGridSettings(grid, gridSettings, invMask);
            string user = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;
            var profile = new Profile<GridSettings>(user);
            profile.Add(key, gridSettings);
        }
        /// <summary>
        /// Сохранение профиля грида на основании строки
        /// </summary>
        /// <param name="strGridSettings">Строка разделенная точкой с запятой <code>ParseString(gridSettings,strGridSettings)</code></param>
        /// <param name="key">Ключ настроек в базе данных</param>
        /// <param name="invMask"><para>Маска убираемых настроек грида</para>
        ///     <para>Перечисление возможных настроек <see cref="GridSettingsMask"/></para></param>
        public static void SaveProfile(string strGridSettings, string key, GridSettingsMask invMask)
        {
            // Without a session the call returns quietly; an empty user name is logged before
            // returning.
            if (HttpContext.Current.Session["UserSession"] == null)
            {
                return;
            }

            string user = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;

            if (string.IsNullOrEmpty(user))
            {
                Loggers.Main.ErrorFormat("GridUtils.SavePorfile(string strGridSettings, string key, GridSettingsMask invMask). Не доступна сессия!");
                return;
            }

            GridSettings gridSettings = new GridSettings();
            // The stored layout is loaded first so the parse below only overwrites the fields the
            // mask allows and the rest stay as stored. A load failure removes the stored entry and
            // keeps the empty object; no stored entry yields null, which is replaced by a fresh
            // object.
            LoadProfile(ref gridSettings, key);

            if (gridSettings == null)
            {
                Loggers.Main.ErrorFormat("GridUtils.SavePorfile. Не найден файл настроек:{0}", string.Format("GRID_{0}", key));
                gridSettings = new GridSettings();
            }

            ParseStringToGridSettings(ref gridSettings, strGridSettings, invMask);

            var profile = new Profile<GridSettings>(user);
            profile.Add(key, gridSettings);
        }
        /// <summary>
        /// Сохраняет текущие настройки грида в профиль пользователя
        /// </summary>
        /// <param name="grid">Грид, с которого необходимо считать настройки</param>
        /// <param name="key">Ключ настроек в базе данных</param>
        public static void SaveProfile(UltraWebGrid grid, string key)
        {
            // A zero mask excludes nothing, so every captured setting is saved.
            SaveProfile(grid, key, (GridSettingsMask)0);
        }
        /// <summary>
        /// Сохранение профиля грида на основании строки
        /// </summary>
        /// <param name="strGridSettings">Строка разделенная точкой с запятой <code>ParseString(gridSettings,strGridSettings)</code></param>
        /// <param name="key">Ключ настроек в базе данных</param>
        /// <param name="strMask">Строка из перечисления <see cref="GridSettingsMask"/>, разделенная знаком |</param>
        public static void SaveProfile(string strGridSettings, string key, string strMask)
        {
            // Returns early only when all three arguments are empty.
            if (string.IsNullOrEmpty(strGridSettings) && string.IsNullOrEmpty(key) && string.IsNullOrEmpty(strMask))
            {
                return;
            }

            // Mask names are separated by "|" and trimmed, so "RowFilters | Sorting" combines both
            // bits. An unknown name is logged and rethrown; since Split always yields at least one
            // part, an empty strMask reaches Enum.Parse as an empty name and throws the same way.
            GridSettingsMask mask = (GridSettingsMask)0;
            var masks = strMask.Split('|');
            foreach (var smask in masks)
            {
                try
                {
                    mask |= (GridSettingsMask)Enum.Parse(typeof(GridSettingsMask), smask.Trim());
                }
                catch (Exception)
                {
                    Loggers.Main.Info("DocumentList: Не удалось преобразовать полученную маску");
                    throw;
                }
            }

            SaveProfile(strGridSettings, key, mask);
        }
        /// <summary>
        /// Загружает профиля настроек грида из базы
        /// </summary>
        /// <param name="grid">Грид, с которого необходимо считать настройки</param>
        /// <param name="key">Ключ настроек в базе данных</param>
        public static void LoadProfile(UltraWebGrid grid, string key)
        {
            string user = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;

            var profile = new Profile<GridSettings>(user);
            try
            {
                // A stored layout is applied; when none exists the grid's current layout is saved
                // under key as the baseline for later loads.
                GridSettings gridSettings = profile.Get(key);
                if (gridSettings != null)
                {
                    SetGridSettings(grid, gridSettings);
                }
                else
                {
                    SaveProfile(grid, key);
                }
            }
            catch (Exception)
            {
                // Any exception from reading, applying or saving removes the stored entry, so the
                // next load finds nothing and saves the grid's current layout instead. Per-column
                // errors are caught inside SetGridSettings and do not reach here.
                profile.Remove(key);
            }
        }

        /// <summary>
        /// Replaces the caller's object with whatever the profile returns for key, which may be
        /// null; on failure the entry is removed and the caller's object is left unchanged.
        /// SaveProfile with a settings string relies on both outcomes.
        /// </summary>
        public static void LoadProfile(ref GridSettings gridSettings, string key)
        {
            string user = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;

            var profile = new Profile<GridSettings>(user);
            try
            {
                gridSettings = profile.Get(key);
            }
            catch (Exception)
            {
                profile.Remove(key);
            }
        }
        /// <summary>
        /// Локализация фильтров грида
        /// </summary>
        /// <param name="grid">Грид у которого локализуем фильтры</param>
        /// <exception cref="ArgumentNullException">Обязательный параметр</exception>
        public static void LocalizeGrid(this UltraWebGrid grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid", "Не инициализирован грид");
            }

            try
            {
                // Extension method that sets the grid's default filter dropdown texts from the
                // "Allabex.Core.Views" resources and makes the all, blanks and non-blanks entries
                // always shown.
                FilterOptions fo = grid.DisplayLayout.FilterOptionsDefault;
                fo.ContainsString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_Contains");
                fo.DoesNotContainString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_DoesNotContain");
                fo.DoesNotEndWithString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_DoesNotEndWith");
                fo.DoesNotStartWithString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_DoesNotStartWith");
                fo.EndsWithString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_EndsWith");
                fo.EqualsString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_Equals");
                fo.GreaterThanString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_GreaterThan");
                fo.GreaterThanOrEqualsString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_GreaterThanOrEqualTo");
                fo.LessThanString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_LessThan");
                fo.LessThanOrEqualsString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_LessThanOrEqualTo");
                fo.LikeString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_Like");
                fo.NotLikeString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_NotLike");
                fo.NotEqualsString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_NotEquals");
                fo.StartsWithString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDown_Operator_StartsWith");

                fo.AllString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDownAllItem");
                fo.EmptyString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDownBlanksItem");
                fo.NonEmptyString = ResourceHelper.LoadString("Allabex.Core.Views", "RowFilterDropDownNonBlanksItem");

                fo.ShowAllCondition = ShowFilterString.Always;
                fo.ShowEmptyCondition = ShowFilterString.Always;
                fo.ShowNonEmptyCondition = ShowFilterString.Always;
            }
            catch (Exception ex)
            {
                // A resource failure is logged and rethrown, leaving any texts already assigned in
                // place.
                Loggers.Main.Error("Ошибка при локализации грида.", ex);
                throw;
            }
        }
    }
}
