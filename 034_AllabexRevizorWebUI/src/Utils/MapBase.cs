/*
 * Serves as a base page for map views. It keeps filter values, a MapListController and a tooltip
 * cache in session state, and builds the HTML tables shown as tooltips for regions keyed by OKATO
 * code. GetInfo reads the session cache, a case-insensitive HybridDictionary, and when
 * ByRevizRegion is set and nothing is cached, it builds and caches one region through
 * GetInfoFromDS(string). GetInfoFromDS(bool) rebuilds the cache for every region in
 * Controller.RegionData, and GetInfoFromDS_old builds it from a DataSet. The controller-based
 * builders read Controller, so either m_controller or the session entry must be set before they
 * run.
 */
namespace Allabex.Revizor.Web.UI.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Globalization;
    using System.Text;
    using System.Web;
    using Allabex.Revizor.DomainControllers;
    using AjaxPro;
    using Allabex.Revizor.Misc;
    using Allabex.Core.Collections;
    using Allabex.Core.Logging;

    [AjaxNamespaceAttribute("PageDictionaryEdit")]
    public class MapBase : System.Web.UI.Page
    {
        protected DataSet m_dataSet;
        protected MapListController m_controller;

        #region Params

        protected string _dtm1;
        protected string _dtm2;
        protected string _dperiodin;
        protected string _periodout;

        /// <summary>
        /// The session value wins, and _dtm1 is only a fallback when the session entry is missing.
        /// The setter writes only to session, never to the field. DTM2, DPeriodIn and DPeriodOut
        /// follow the same pattern.
        /// </summary>
        protected string DTM1
        {
            get
            {
                string dtm1 = (string)HttpContext.Current.Session["DTM1"];
                return ((dtm1 == null) ? _dtm1 : dtm1);
            }
            set
            {
                HttpContext.Current.Session["DTM1"] = value;
            }
        }

        protected string DTM2
        {
            get
            {
                string dtm2 = (string)HttpContext.Current.Session["DTM2"];
                return (dtm2 == null) ? _dtm2 : dtm2;
            }
            set
            {
                HttpContext.Current.Session["DTM2"] = value;
            }
        }

        protected string DPeriodIn
        {
            get
            {
                string dPeriodIn = (string)HttpContext.Current.Session["DPeriodIn"];
                return ((dPeriodIn == null) ? _dperiodin : dPeriodIn);
            }
            set
            {
                HttpContext.Current.Session["DPeriodIn"] = value;
            }
        }

        protected string DPeriodOut
        {
            get
            {
                string dPeriodOut = (string)HttpContext.Current.Session["DPeriodOut"];
                return ((dPeriodOut == null) ? _periodout : dPeriodOut);
            }
            set
            {
                HttpContext.Current.Session["DPeriodOut"] = value;
            }
        }

        protected List<int> Sorgs
        {
            get
            {
                // Returns null when the session has no entry, as Budget also does.
                if (HttpContext.Current.Session["MapBase_Sorgs"] == null)
                {
                    return null;
                }
                return (List<int>)HttpContext.Current.Session["MapBase_Sorgs"];
            }
            set
            {
                HttpContext.Current.Session["MapBase_Sorgs"] = value;
            }
        }

        protected List<int> Budget
        {
            get
            {
                List<int> budget = (List<int>)HttpContext.Current.Session["MapBase_BUDGET"];
                return budget;
            }
            set
            {
                HttpContext.Current.Session["MapBase_BUDGET"] = value;
            }
        }

        protected List<int> SNAR
        {
            get
            {
                // A missing entry yields a new empty list that is not stored. Items added to it
                // are lost unless the list is assigned back through the setter; SCALC behaves the
                // same way.
                List<int> s = (List<int>)HttpContext.Current.Session["SNAR"];
                return ((s == null) ? new List<int>() : s);
            }
            set
            {
                HttpContext.Current.Session["SNAR"] = value;
            }
        }

        protected List<int> SCALC
        {
            get
            {
                List<int> s = (List<int>)HttpContext.Current.Session["SCALC"];
                return ((s == null) ? new List<int>() : s);
            }
            set
            {
                HttpContext.Current.Session["SCALC"] = value;
            }
        }

        protected bool ByRevizRegion
        {
            get
            {
                // Convert.ToBoolean(null) is false, so an unset entry means the mode is off.
                bool b = System.Convert.ToBoolean(HttpContext.Current.Session["ByRevizRegion"]);
                return b;
            }
            set
            {
                HttpContext.Current.Session["ByRevizRegion"] = value;
            }
        }

        public string Priznak
        {
            get
            {
                string val = (string)HttpContext.Current.Session["Priznak"];
                return val;
            }
            set
            {
                HttpContext.Current.Session["Priznak"] = value;
            }
        }

        protected List<string> Indicator
        {
            get
            {
                List<string> val = (List<string>)HttpContext.Current.Session["Indicator"];
                return val;
            }
            set
            {
                HttpContext.Current.Session["Indicator"] = value;
            }
        }

        public string PageId
        {
            get
            {
                string value;
                try
                {
                    // A missing PageId parameter yields "". The session value written by the
                    // setter is read only when accessing Request throws, since the setter never
                    // changes the query string.
                    value = Request.QueryString["PageId"];
                    return (value != null) ? value : "";
                }
                catch (Exception)
                {
                    return this.Page.Session["PageId_Map"] as string;
                }
            }
            set
            {
                Page.Session["PageId_Map"] = value;
            }
        }

        protected string CurrentRegion
        {
            get
            {
                string value = (string)HttpContext.Current.Session["CurrentRegion"];
                return value ?? (value = string.Empty);
            }
            set
            {
                HttpContext.Current.Session["CurrentRegion"] = value;
            }
        }

        protected string UserName
        {
            get
            {
                return (HttpContext.Current.Session["UserSession"] as Allabex.Core.Data.ConnectionSettings).UserName;
            }
        }

        protected MapListController Controller
        {
            get
            {
                // When the m_controller field is set, it takes precedence over the session entry.
                // The setter writes only to session and leaves the field unchanged.
                return m_controller ?? (MapListController)Page.Session["MapListController"];
            }
            set
            {
                Page.Session["MapListController"] = value;
            }
        }

        protected HybridDictionary Dictionary
        {
            get
            {
                // This is the tooltip cache. Its values are StringBuilder or string tables, and
                // GetInfo turns either into text with ToString.
                return (HybridDictionary)Page.Session["Dictionary"];
            }
            set
            {
                Page.Session["Dictionary"] = value;
            }
        }

        #endregion

        protected static string m_ret = "ok";

        /// <summary>
        /// Получить всплывающую подсказку
        /// </summary>
        /// <param name="okato">ОКАТО территории</param>
        /// <returns>Строка подсказки</returns>
        protected string GetInfo(string okato)
        {
            // A cached entry is returned as it is. A build is attempted only in ByRevizRegion mode
            // and only when the lookup gave an empty string; without that mode, an unknown code
            // yields an empty tooltip.
            string dic = Dictionary != null && Dictionary.Contains(okato) ? Dictionary[okato].ToString() : string.Empty;
            if (ByRevizRegion && string.IsNullOrEmpty(dic))
            {
                dic = GetInfoFromDS(okato);
            }
            return dic;
        }

        /// <summary>
        /// Получить подсказку для указанного ОКАТО из DomainController
        /// </summary>
        /// <param name="okato">код по ОКАТО</param>
        /// <returns>html-строка подсказки</returns>
        protected string GetInfoFromDS(string okato)
        {
            // Captured before the build, because GetInfoFromDS adds the result to this cache; a
            // null cache is first replaced by a new one stored in the session.
            var dictionary = Dictionary ?? (Dictionary = new HybridDictionary(true));

            // For every default indicator whose IndicatorsShown flag is false, the first row whose
            // first cell equals that indicator's string is dropped. At most one row is removed per
            // indicator.
            var data = CollectionUtils.Copy(Controller.GetRegionData(okato));
            for (int i = 0; i < Controller.DefaultIndicators.Length; i++)
            {
                if (!Controller.IndicatorsShown[i])
                {
                    var idx = data.FindIndex(arg => arg[0] == Controller.DefaultIndicators[i].ToString());

                    if (idx != -1)
                    {
                        data.RemoveAt(idx);
                    }
                }
            }

            // Keeps the first ten rows and marks the cut with an extra row of three "..." cells.
            // For example, 14 rows become rows 0–9 plus the marker, 11 in all, while exactly 10
            // rows are left as they are.
            if (data.Count > 10)
            {
                data.RemoveRange(10, data.Count - 10);
                data.Add(new[] { "...", "...", "..." });
            }

            string summFormat = SettingsManager.GetSumFormat();

            StringBuilder sb = new StringBuilder();
            sb.Append("<table class='Map' cellSpacing='1' cellPadding='1' border='1'>");
            sb.AppendFormat("<tr class='MapRow'><td colspan='3' align='center'><b>{0}: {1}</b></td></tr>", "Проверяющая", Controller.GetRevizOrgFullName(okato));
            sb.AppendFormat("<tr class='MapRow'><td align='center'><b>Показатель</b></td><td  align='center'><b>Значение</b></td><td  align='center'><b>Объектов</b></td></tr>");

            foreach (var row in data)
            {
                sb.Append("<tr class='MapRow'>");
                sb.AppendFormat("<td width='400px' align='left'>{0}</td>", row[0]);
                decimal dec;
                // Cell 1 is reformatted with the configured sum format in ru-RU only when it
                // parses as a decimal under the current culture. Otherwise it is shown as given,
                // so a "..." cell stays "...".
                sb.AppendFormat("<td  width='100px' align='right' style='nowrap; padding-left:5;'>{0}</td>", (decimal.TryParse(row[1], out dec) ? decimal.Parse(row[1]).ToString(summFormat, CultureInfo.CreateSpecificCulture("ru-Ru")) : row[1]));
                sb.AppendFormat("<td width='100px' align='right'>{0}</td>", row[2]);
                sb.Append("</tr>");
            }
            sb.Append("</table>");

            // The StringBuilder itself is cached, and GetInfo turns it into text later.
            dictionary.Add(okato, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Получить подсказки для всех ОКАТО из DomainController
        /// </summary>
        protected void GetInfoFromDS(bool revizOrgName)
        {
            // The new empty cache replaces the session's cache before the loop, so tooltips cached
            // earlier are dropped. The same object is stored again at the end, and entries added
            // in between reach the session through that shared reference.
            HybridDictionary dict = new HybridDictionary(true);

            Dictionary = dict;

            foreach (var kv in Controller.RegionData)
            {
                var okato = kv.Key;
                var regName = revizOrgName ? Controller.GetRevizOrgFullName(okato) : Controller.GetRegionFullName(okato);

                // Like the single-region version, this works on a copy, so removing hidden
                // indicators and trimming do not alter the controller's data.
                var data = CollectionUtils.Copy(kv.Value);
                // Regions with no data get no entry. When ByRevizRegion is set, GetInfo may later
                // build one for them on demand through the single-region builder.
                if (data.Count == 0)
                {
                    continue;
                }

                for (int i = 0; i < Controller.DefaultIndicators.Length; i++)
                {
                    if (!Controller.IndicatorsShown[i])
                    {
                        var idx = data.FindIndex(arg => arg[0] == Controller.DefaultIndicators[i].ToString());

                        if (idx != -1)
                        {
                            data.RemoveAt(idx);
                        }
                    }
                }

                if (data.Count > 10)
                {
                    data.RemoveRange(10, data.Count - 10);
                    data.Add(new[] { "...", "...", "..." });
                }

                string summFormat = SettingsManager.GetSumFormat();

                StringBuilder sb = new StringBuilder();
                sb.Append("<table class='Map' cellSpacing='1' cellPadding='1' border='1'>");
                // The heading label and name follow revizOrgName: the reviewing organization when
                // it is true, otherwise the region.
                sb.AppendFormat("<tr class='MapRow'><td colspan='3' align='center'><b>{0}: {1}</b></td></tr>", revizOrgName ? "Проверяющая" : "Территория", regName);
                sb.AppendFormat("<tr class='MapRow'><td align='center'><b>Показатель</b></td><td  align='center'><b>Значение</b></td><td  align='center'><b>Объектов</b></td></tr>");

                foreach (var row in data)
                {
                    sb.Append("<tr class='MapRow'>");
                    sb.AppendFormat("<td width='400px' align='left'>{0}</td>", row[0]);
                    decimal dec;
                    sb.AppendFormat("<td  width='100px' align='right' style='nowrap; padding-left:5;'>{0}</td>",
                                    (decimal.TryParse(row[1], out dec) ? decimal.Parse(row[1]).ToString(summFormat, CultureInfo.CreateSpecificCulture("ru-Ru")) : row[1]));
                    sb.AppendFormat("<td width='100px' align='right'>{0}</td>", row[2]);
                    sb.Append("</tr>");
                }
                sb.Append("</table>");

                dict.Add(okato, sb);
            }

            Dictionary = dict;
        }

        /// <summary>
        /// Получить подсказки по территориям из набора данных
        /// </summary>
        /// <param name="ds">Набор данных</param>
        protected void GetInfoFromDS_old(DataSet ds)
        {
            HybridDictionary dict = new HybridDictionary(true);

            // The session cache is replaced first, so a null DataSet still leaves the session
            // holding an empty cache instead of the previous one.
            Dictionary = dict;

            if (ds == null || ds.Tables == null || ds.Tables[0] == null || ds.Tables[1] == null) return;
            List<string> regions = new List<string>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (!regions.Contains(row["regioncode"].ToString().Trim()))
                {
                    regions.Add(row["regioncode"].ToString().Replace(" ", ""));
                }
            }
            List<string> priz = new List<string>();

            //Обработка данных для показателей, устанолвенных в Settings
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Only indicator names listed in the session Indicator list are kept. If that list
                // is null or matches nothing, priz stays empty and every region is skipped below.
                if (!priz.Contains(row["priznakname"].ToString()) && Indicator != null && Indicator.Contains(row["priznakname"].ToString()))
                {
                    priz.Add(row["priznakname"].ToString());
                }
            }


            foreach (string okato in regions)
            {
                // Single quotes are doubled so that the region code stays a valid string literal
                // inside the DataTable.Select filter.
                DataRow[] dretable = ds.Tables[0].Select(string.Format("regioncode='{0}'", okato.Replace("'", "''")));

                if (dretable.Length == 0 || priz.Count == 0) continue;
                string summFormat = SettingsManager.GetSumFormat();

                StringBuilder sb = new StringBuilder();
                sb.Append("<table CssClass='Map' cellSpacing='1' cellPadding='1' border='1'>");
                sb.AppendFormat("<tr CssClass='MapRow'><td colspan='3' align='center'><b>Территория: {0}</b></td></tr>", dretable[0]["regionname"].ToString());
                sb.AppendFormat("<tr CssClass='MapRow'><td align='center'><b>Показатели</b></td><td  align='center'><b>Сумма</b></td><td  align='center'><b>Объектов</b></td></tr>");
                bool find = false;
                // Indicators appear in the order they were first seen. Every row of the region
                // with that name adds a line, and an indicator with no row gets a single line with
                // a zero sum and a zero count; find is reset for each indicator.
                foreach (string s in priz)
                {
                    foreach (DataRow dr in dretable)
                    {
                        if (s == dr["priznakname"].ToString())
                        {
                            sb.Append("<tr CssClass='MapRow'>");
                            sb.AppendFormat("<td width=150 align='left'>{0}</td>", dr["priznakname"]);
                            sb.AppendFormat("<td  align='right' style='nowrap; padding-left:5;'>{0}</td>", decimal.Parse(dr["summa"].ToString()).ToString(summFormat, CultureInfo.CreateSpecificCulture("ru-Ru")));
                            sb.AppendFormat("<td  align='right'>{0}</td>", dr["countorg"]);
                            sb.Append("</tr>");
                            find = true;
                        }
                    }
                    if (!find)
                    {
                        sb.Append("<tr CssClass='MapRow'>");
                        sb.AppendFormat("<td width=150 align='left'>{0}</td>", s);
                        sb.AppendFormat("<td  align='right' style='nowrap; padding-left:5;'>{0}</td>", decimal.Parse("0").ToString(summFormat, CultureInfo.CreateSpecificCulture("ru-Ru")));
                        sb.AppendFormat("<td  align='right'>{0}</td>", 0.ToString());
                        sb.Append("</tr>");
                    }
                    find = false;
                }
                sb.Append("</table>");
                // This builder stores a string, not a StringBuilder; GetInfo handles both because
                // it calls ToString.
                dict.Add(okato, sb.ToString());
            }
            Dictionary = dict;
        }
    }
}
