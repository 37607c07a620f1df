/*
 * Builds map indicators for the regions one OKATO level below the selected one: each region is
 * expanded to its subtree by a recursive query, and audits, violation sums, removals and the
 * chosen calculated indicators are totalled over that subtree. PrepareArgs or LoadProfile set the
 * filters first. GetData then fills the Data table, RegionData and the name dictionaries, which
 * the region getters and GetGradientDict read afterwards. Indicators and IndicatorsShown are
 * rebuilt together on each load, so that each flag stays at the index of its indicator.
 * SaveProfile writes the filter state in the same order as the indices LoadProfile reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Карта регионов: показатели ревизий по регионам уровня OKATO ("00" - субъекты, иначе
    /// районы субъекта) за период ревизий и период проверяемых средств, с отбором проверяемых
    /// организаций, бюджетов, видов нарушений и расчетных показателей (SCalcs). Регион ревизии -
    /// регион проверяемой организации или, при ByRevizRegion, проводящей ревизию.
    /// </summary>
    [Serializable]
    public partial class MapListController : PeriodListController
    {
        /// <summary>
        /// Fixed indicators always come first in Indicators and in every region's list; GetData
        /// pairs them by index with the query columns c1..c4, so the order must match.
        /// </summary>
        private static readonly string[] s_indicators =
        {
            "Количество ревизий", "Сумма нарушений", "Сумма устраненных нарушений", "Остаток неустраненных нарушений"
        };

        public MapListController()
            : base("MAP_LIST")
        {
            // "00" selects the top level in the region query of GetData.
            OKATO = "00";
            HighlightPriznakName = string.Empty;
            RegionData = new Dictionary<string, List<string[]>>();
            Indicators = new BindingList<string>();
            // An empty flag array makes every indicator shown on the first GetData, because every
            // index is at or beyond its length.
            IndicatorsShown = new bool[0];
        }

        public List<int> SOrgs { get; set; }
        public List<int> SVbudjs { get; set; }
        public List<int> SNars { get; set; }
        public List<int> SCalcs { get; set; }

        /// <summary>
        /// ОКАТО показанного региона ("00" - страна)
        /// </summary>
        public string OKATO { get; set; }

        /// <summary>
        /// 1 - регион ревизии по проводящей организации
        /// </summary>
        public int ByRevizRegion { get; set; }

        /// <summary>
        /// Показатель, по которому раскрашиваются регионы
        /// </summary>
        public string HighlightPriznakName { get; set; }

        /// <summary>
        /// Положение разделителя страницы
        /// </summary>
        public int LSplitPos { get; set; }

        /// <summary>
        /// Показывать организации на карте
        /// </summary>
        public bool ПодсвечиватьОрганизации { get; set; }

        /// <summary>
        /// Все показатели (общие и выбранные расчетные) в порядке IndicatorsShown
        /// </summary>
        public string[] DefaultIndicators
        {
            // ToArray returns a new array each call, so changing it does not change Indicators.
            get { return Indicators.ToArray(); }
        }

        /// <summary>
        /// Какие показатели показываются (по индексу DefaultIndicators)
        /// </summary>
        public bool[] IndicatorsShown { get; private set; }

        public BindingList<string> Indicators { get; private set; }

        /// <summary>
        /// Показатели регионов: ОКАТО - строки {показатель, значение, число объектов}
        /// </summary>
        public Dictionary<string, List<string[]>> RegionData { get; private set; }

        /// <summary>
        /// Keyed by OKATO and replaced on every GetData, so regions from an earlier load do not
        /// linger.
        /// </summary>
        private Dictionary<string, string> m_regionNames = new Dictionary<string, string>();
        private Dictionary<string, string> m_revizOrgNames = new Dictionary<string, string>();

        public void PrepareArgs(List<int> sOrgs, List<int> sVbudjs, DateTime dBeginMoney, DateTime dEndMoney, DateTime dBegin, DateTime dEnd,
                                List<int> sNars, List<int> sCalcs, string okato, int byRevizRegion)
        {
            SOrgs = sOrgs;
            SVbudjs = sVbudjs;
            DBeginMoney = dBeginMoney;
            DEndMoney = dEndMoney;
            DBegin = dBegin;
            DEnd = dEnd;
            SNars = sNars;
            SCalcs = sCalcs;
            // A null or empty code falls back to the top level rather than matching no region.
            OKATO = string.IsNullOrEmpty(okato) ? "00" : okato;
            ByRevizRegion = byRevizRegion;
        }

        public new void LoadProfile(string user)
        {
            var values = LoadPeriods(user);
            if (values == null)
            {
                // On null every filter keeps its current value.
                return;
            }
            SOrgs = RevizorStore.ToLinks(values, 4);
            SVbudjs = RevizorStore.ToLinks(values, 5);
            SNars = RevizorStore.ToLinks(values, 6);
            SCalcs = RevizorStore.ToLinks(values, 7);
            // Slots missing at the end keep the current OKATO, HighlightPriznakName and LSplitPos,
            // but ByRevizRegion and ПодсвечиватьОрганизации reset to 0 and false; a profile with
            // nine values takes OKATO from slot 8 and resets both.
            OKATO = values.Length > 8 && !string.IsNullOrEmpty(values[8]) ? values[8] : OKATO;
            ByRevizRegion = values.Length > 9 && values[9] == "1" ? 1 : 0;
            HighlightPriznakName = values.Length > 10 ? values[10] ?? string.Empty : HighlightPriznakName;
            int pos;
            // Text that does not parse as an integer keeps the current splitter position.
            LSplitPos = values.Length > 11 && int.TryParse(values[11], out pos) ? pos : LSplitPos;
            ПодсвечиватьОрганизации = values.Length > 12 && values[12] == "1";
        }

        public new void SaveProfile(string user)
        {
            // The split position is written with the invariant culture, and both flags are written
            // as "1" or "0", the form LoadProfile compares against.
            SavePeriods(user, RevizorStore.FromLinks(SOrgs),
                RevizorStore.FromLinks(SVbudjs), RevizorStore.FromLinks(SNars), RevizorStore.FromLinks(SCalcs), OKATO,
                ByRevizRegion > 0 ? "1" : "0", HighlightPriznakName, LSplitPos.ToString(CultureInfo.InvariantCulture),
                ПодсвечиватьОрганизации ? "1" : "0");
        }

        public void GetData(bool refresh)
        {
            // Data already loaded is reused unless a refresh is asked for.
            if (refresh || Data == null)
            {
                GetData();
            }
        }

        /// <summary>
        /// Показатели регионов уровня OKATO: строка таблицы на регион, столбец на показатель
        /// </summary>
        public override void GetData()
        {
            // For "00" the roots (regions with no parent) are taken; otherwise the direct children
            // of the region with that code. Ordering by okato fixes the row order of the table.
            var regions = DataAccess.Fill(
                "SELECT r.link, r.okato, r.name FROM s_region r LEFT JOIN s_region p ON p.link = r.link_self " +
                "WHERE (@okato = '00' AND r.link_self IS NULL) OR p.okato = @okato ORDER BY r.okato",
                DataAccess.Param("okato", OKATO));
            // When LinksArg gives null, the empty array makes ANY match nothing, so only the four
            // fixed indicators remain.
            var calcs = DataAccess.Fill("SELECT link, name FROM s_calc WHERE link = ANY(@calcs) ORDER BY code, link",
                DataAccess.Param("calcs", RevizorStore.LinksArg(SCalcs) ?? new int[0]));

            var names = s_indicators.Concat(calcs.Rows.Cast<DataRow>().Select(r => r["name"].ToString())).ToList();
            // Computed before Indicators is replaced, because IndexOf must search the previous
            // list: a previous name keeps its old flag, other names start shown, and positions at
            // or beyond the old flag count are always shown.
            var shown = names.Select((n, i) => i >= IndicatorsShown.Length || !Indicators.Contains(n) || IndicatorsShown[Indicators.IndexOf(n)]).ToArray();
            Indicators = new BindingList<string>(names);
            IndicatorsShown = shown;

            // One decimal column per indicator name, so names must be distinct; DataTable rejects
            // a second column with the same name.
            var table = new DataTable("MAP");
            table.Columns.Add("OKATO", typeof(string));
            table.Columns.Add("NAME", typeof(string));
            foreach (var name in names)
            {
                table.Columns.Add(name, typeof(decimal));
            }
            RegionData = new Dictionary<string, List<string[]>>();
            m_regionNames = new Dictionary<string, string>();
            m_revizOrgNames = new Dictionary<string, string>();

            // An audit belongs to the region whose subtree holds the region of its organisation.
            const string inRegion =
                "WITH RECURSIVE sub AS (SELECT link FROM s_region WHERE link = @region UNION ALL " +
                "SELECT c.link FROM s_region c JOIN sub ON c.link_self = sub.link) ";
            // Formatted into the audits query: the audit is placed by the conducting organisation
            // (s_orgp) or by the audited one (s_orgc).
            var orgColumn = ByRevizRegion > 0 ? "s_orgp" : "s_orgc";
            foreach (DataRow region in regions.Rows)
            {
                var okato = region["okato"].ToString();
                // Builds a new parameter array for each of the two queries that share it. A null
                // filter list makes its "IS NULL OR" condition true, which disables that filter.
                Func<Npgsql.NpgsqlParameter[]> args = () => new[]
                {
                    DataAccess.Param("region", region["link"]), DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd),
                    DataAccess.Param("dtm1", DBeginMoney), DataAccess.Param("dtm2", DEndMoney),
                    DataAccess.Param("orgs", RevizorStore.LinksArg(SOrgs)), DataAccess.Param("budj", RevizorStore.LinksArg(SVbudjs)),
                    DataAccess.Param("nar", RevizorStore.LinksArg(SNars)), DataAccess.Param("calcs", RevizorStore.LinksArg(SCalcs) ?? new int[0])
                };
                // Removed and remaining as the violations list counts them (FactNarListController): a
                // removal row keeps the violation's former sum, the violation its new one.
                var audits = inRegion + string.Format(
                    ", audits AS (SELECT DISTINCT r.link, ro.s_orgc FROM reviz r JOIN t_reviz_sorg ro ON ro.reviz = r.link " +
                    "JOIN s_org o ON o.link = ro.{0} WHERE o.s_region IN (SELECT link FROM sub) " +
                    "AND (r.dt1 IS NULL OR r.dt1 <= @dt2) AND (r.dt2 IS NULL OR r.dt2 >= @dt1) " +
                    "AND (r.dtmoney1 IS NULL OR r.dtmoney1 <= @dtm2) AND (r.dtmoney2 IS NULL OR r.dtmoney2 >= @dtm1) " +
                    "AND (@orgs::integer[] IS NULL OR ro.s_orgc = ANY(@orgs))), " +
                    "nar AS (SELECT f.* FROM factnar f WHERE f.reviz IN (SELECT link FROM audits) " +
                    "AND (@budj::integer[] IS NULL OR f.s_vbudj = ANY(@budj)) AND (@nar::integer[] IS NULL OR f.s_nar = ANY(@nar))), " +
                    "rem AS (SELECT n.link, COALESCE((SELECT sum(m.summa - COALESCE(n.summa, 0)) FROM factnarrem m WHERE m.factnar = n.link), 0) + " +
                    "COALESCE((SELECT sum(d.summa) FROM narremove d WHERE d.factnar = n.link), 0) AS summa, " +
                    "COALESCE(n.summa, 0) - COALESCE((SELECT sum(d.summa) FROM narremove d WHERE d.factnar = n.link), 0) AS rest FROM nar n) ", orgColumn);
                // An audit counts when its dates overlap both periods, with null ends open. In
                // rem, removed = sum over factnarrem of (new sum − old sum) + sum of narremove,
                // and rest = violation sum − narremove. For example, a violation of 100 with an 80
                // row and a 30 removal gives removed (80 − 100) + 30 = 10 and rest 100 − 30 = 70.
                var totals = DataAccess.Fill(audits +
                    "SELECT (SELECT count(DISTINCT link) FROM audits) AS c1, (SELECT count(DISTINCT s_orgc) FROM audits) AS o1, " +
                    "(SELECT COALESCE(sum(summa), 0) FROM nar) AS c2, (SELECT count(DISTINCT s_orgc) FROM nar) AS o2, " +
                    "(SELECT COALESCE(sum(summa), 0) FROM rem) AS c3, (SELECT count(*) FROM rem WHERE summa > 0) AS o3, " +
                    "(SELECT COALESCE(sum(rest), 0) FROM rem) AS c4", args()).Rows[0];
                // The remaining-violations line reuses o2, the count of organisations with
                // violations, as its object count.
                var values = new List<string[]>
                {
                    Line(s_indicators[0], totals["c1"], totals["o1"]),
                    Line(s_indicators[1], totals["c2"], totals["o2"]),
                    Line(s_indicators[2], totals["c3"], totals["o3"]),
                    Line(s_indicators[3], totals["c4"], totals["o2"])
                };
                // LEFT JOIN keeps every selected calc: with no values the CASE yields 0, so the
                // total is 0, not null. Non-numeric values count as 0, so "12.5", "abc" and "-3"
                // total 9.5.
                foreach (DataRow calc in DataAccess.Fill(audits +
                    "SELECT s.link, s.name, sum(CASE WHEN c.val ~ '^-?[0-9]+(\\.[0-9]+)?$' THEN c.val::numeric ELSE 0 END) AS total, " +
                    "count(DISTINCT c.s_orgc) AS objects FROM s_calc s LEFT JOIN revizcalc c ON c.s_calc = s.link " +
                    "AND c.reviz IN (SELECT link FROM audits) WHERE s.link = ANY(@calcs) GROUP BY s.link, s.name, s.code ORDER BY s.code, s.link", args()).Rows)
                {
                    values.Add(Line(calc["name"].ToString(), calc["total"], calc["objects"]));
                }
                // Two regions with the same OKATO would leave only the later one.
                RegionData[okato] = values;
                m_regionNames[okato] = region["name"].ToString();
                // Conducting organisations located in the subtree, taken from all audits; none of
                // the period, organisation, budget or violation filters apply here.
                m_revizOrgNames[okato] = string.Join(", ", DataAccess.Fill(inRegion +
                    "SELECT DISTINCT o.name FROM s_org o JOIN t_reviz_sorg ro ON ro.s_orgp = o.link WHERE o.s_region IN (SELECT link FROM sub) ORDER BY o.name",
                    DataAccess.Param("region", region["link"])).Rows.Cast<DataRow>().Select(r => r["name"].ToString()));

                var row = table.NewRow();
                row["OKATO"] = okato;
                row["NAME"] = region["name"];
                foreach (var line in values)
                {
                    // The column is found by indicator name; the value is parsed with the
                    // invariant culture that Line wrote it in.
                    row[line[0]] = decimal.Parse(line[1], CultureInfo.InvariantCulture);
                }
                table.Rows.Add(row);
            }
            Data = RevizorStore.ToListData(table);
        }

        /// <summary>
        /// Formats with the invariant culture, so GetData and GetGradientDict parse the value back
        /// the same way whatever the UI culture.
        /// </summary>
        private static string[] Line(string name, object value, object objects)
        {
            return new[]
            {
                name, Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture), Convert.ToString(objects, CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Показатели региона (пустой список, если его нет)
        /// </summary>
        public List<string[]> GetRegionData(string okato)
        {
            List<string[]> result;
            // A null code is looked up as the empty key, since Dictionary rejects null keys; an
            // unknown code yields a new empty list, not a shared one.
            return RegionData.TryGetValue(okato ?? string.Empty, out result) ? result : new List<string[]>();
        }

        public string GetRegionFullName(string okato)
        {
            string result;
            // An unknown region shows its OKATO code instead of a name.
            return m_regionNames.TryGetValue(okato ?? string.Empty, out result) ? result : okato;
        }

        /// <summary>
        /// Организации региона, проводившие ревизии
        /// </summary>
        public string GetRevizOrgFullName(string okato)
        {
            string result;
            // The empty string means no conducting organisation was found in the region.
            return m_revizOrgNames.TryGetValue(okato ?? string.Empty, out result) ? result : string.Empty;
        }

        /// <summary>
        /// Цвета регионов по показателю priznak: от белого (наименьшее значение) до красного
        /// (наибольшее); mapData - слой карты (регионы, которых нет в данных, не окрашиваются)
        /// </summary>
        public Dictionary<string, Color> GetGradientDict(string priznak, object mapData)
        {
            var result = new Dictionary<string, Color>();
            var values = new Dictionary<string, decimal>();
            foreach (var pair in RegionData)
            {
                // Regions lacking this indicator are left out of the result and so are not
                // coloured.
                var line = pair.Value.FirstOrDefault(l => l[0] == priznak);
                if (line != null)
                {
                    values[pair.Key] = decimal.Parse(line[1], CultureInfo.InvariantCulture);
                }
            }
            // Returning here keeps Min and Max from running on an empty sequence, which would
            // throw.
            if (values.Count == 0)
            {
                return result;
            }
            var min = values.Values.Min();
            var max = values.Values.Max();
            foreach (var pair in values)
            {
                // Values are scaled to 0..1 between min and max. With min 10, max 30 and value 20,
                // share is 0.5, the channel is Math.Round(127.5) = 128 and the colour is (255,
                // 128, 128). When all values are equal, every region is pure red.
                var share = max == min ? 1m : (pair.Value - min) / (max - min);
                var channel = (int)Math.Round(255 * (1 - share));
                result[pair.Key] = Color.FromArgb(255, channel, channel);
            }
            return result;
        }
    }
}
