using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список организаций: отбор по типу (T_STYPEORG_SORG), региону, правопредшественнику
    /// </summary>
    public class SORGListController : DictionaryListController
    {
        public SORGListController()
            : base("DICTIONARY_SORG")
        {
        }

        /// <summary>
        /// Условие: организации типа type
        /// </summary>
        public static Dictionary<string, object> GetTypeOrgWhereArgs(TypeOrg type)
        {
            return new Dictionary<string, object> { { "STypeOrg", (int)type } };
        }

        /// <summary>
        /// Условие: организации региона region (0 - любого) типа typeOrg (0 - любого)
        /// </summary>
        public static Dictionary<string, object> GetRegionOrgWhereArgs(int region, int typeOrg)
        {
            return GetRegionOrgWhereArgs(region > 0 ? new List<int> { region } : null, typeOrg);
        }

        /// <summary>
        /// Условие: организации регионов regions (null - любых) типа typeOrg (0 - любого)
        /// </summary>
        public static Dictionary<string, object> GetRegionOrgWhereArgs(List<int> regions, int typeOrg)
        {
            var args = new Dictionary<string, object>();
            if (regions != null)
            {
                args.Add("SRegion", regions);
            }
            if (typeOrg > 0)
            {
                args.Add("STypeOrg", typeOrg);
            }
            return args;
        }

        /// <summary>
        /// Условие: возможные правопредшественники организации link (кроме нее самой)
        /// </summary>
        public static Dictionary<string, object> GetOrgPredWhereArgs(int link)
        {
            return new Dictionary<string, object> { { "NotInLinks", new List<int> { link } } };
        }

        protected override string BaseWhere()
        {
            return GetArg<int>("STypeOrg") > 0 ? "link IN (SELECT s_org FROM t_stypeorg_sorg WHERE s_typeorg = @type)" : null;
        }

        protected override NpgsqlParameter[] BaseWhereParameters()
        {
            return new[] { DataAccess.Param("type", GetArg<int>("STypeOrg")) };
        }
    }

    /// <summary>
    /// Запись организации: история наименований (ORG_HIST), отделы (T_SOTDEL_SORG) и их территории (T_SOTDEL_SREGION),
    /// типы (T_STYPEORG_SORG), должности (T_SORG_SDOLG), сотрудники (SPLC)
    /// </summary>
    public class SORGUpdController : DictionaryUpdController
    {
        private static readonly SORGUpdController m_instance = new SORGUpdController();
        private SPERSONListController m_splc;

        public SORGUpdController()
            : base("DICTIONARY_SORG")
        {
            AddedPersons = new List<int>();
        }

        /// <summary>
        /// Контроллер для запросов, не связанных с редактированием
        /// </summary>
        public static SORGUpdController Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Сотрудники, добавленные в организацию при редактировании
        /// </summary>
        public List<int> AddedPersons { get; private set; }

        /// <summary>
        /// Сотрудники редактируемой организации
        /// </summary>
        public SPERSONListController SPLC
        {
            get
            {
                if (m_splc == null)
                {
                    m_splc = new SPERSONListController();
                    m_splc.SOrg = Row != null && !Row.IsNull("LINK") ? Convert.ToInt32(Row["LINK"]) : 0;
                    if (m_splc.SOrg == 0)
                    {
                        // a new organisation has no persons yet
                        m_splc.InLinks = new List<int>();
                    }
                    m_splc.GetData();
                }
                return m_splc;
            }
        }

        /// <summary>
        /// Сотрудники организации перечитываются при следующем обращении к SPLC
        /// </summary>
        internal void ResetPersons()
        {
            m_splc = null;
        }

        public override bool Add(int linkSelf)
        {
            m_splc = null;
            AddedPersons.Clear();
            return base.Add(linkSelf);
        }

        protected override void OnAdded()
        {
            base.OnAdded();
            AddHist();
        }

        public override bool Edit(int link)
        {
            m_splc = null;
            AddedPersons.Clear();
            if (!base.Edit(link))
            {
                return false;
            }
            if (Row.GetChildRows("ORG_HIST").Length == 0)
            {
                AddHist();
            }
            return true;
        }

        /// <summary>
        /// One period of the history without bounds (as an employee's): the editor writes the contacts into it
        /// </summary>
        private void AddHist()
        {
            var hist = DSEdit.Tables["ORG_HIST"].Rows.Add();
            hist["S_ORG"] = Row["LINK"];
            hist["DH1"] = Constants.DateMin;
            hist["DH2"] = Constants.DateMax;
        }

        public override bool Apply()
        {
            // the period added without a name (AddHist) bears the organisation's (ORG_HIST.NAME is required)
            if (Row != null)
            {
                foreach (var hist in Row.GetChildRows("ORG_HIST").Where(h => h.IsNull("NAME")))
                {
                    hist["NAME"] = Row["NAME"];
                    hist["SNAME"] = Row["SNAME"];
                }
            }
            return base.Apply();
        }

        /// <summary>
        /// Регион организации и регионы ее отделов
        /// </summary>
        public List<int> GetAllOrgRegions(int org)
        {
            var table = DataAccess.Fill("SELECT s_region FROM s_org WHERE link = @org AND s_region IS NOT NULL" +
                                        " UNION SELECT r.s_region FROM t_sotdel_sregion r JOIN t_sotdel_sorg o ON o.link = r.s_otdelorg WHERE o.s_org = @org",
                                        DataAccess.Param("org", org));
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).OrderBy(l => l).ToList();
        }

        /// <summary>
        /// Должности организации
        /// </summary>
        public List<int> GetOrgDolgs(int org)
        {
            if (Row != null && Convert.ToInt32(Row["LINK"]) == org)
            {
                return DataUtils.GetLinks(Row.GetChildRows("T_SORG_SDOLG"), "S_DOLG");
            }
            var table = DataAccess.Fill("SELECT s_dolg FROM t_sorg_sdolg WHERE s_org = @org ORDER BY s_dolg", DataAccess.Param("org", org));
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
        }

        /// <summary>
        /// Отмечает (check) или снимает территорию region у отдела организации
        /// </summary>
        public void CheckRegion(DataRow otdelOrgRow, DataRow regionRow, bool check)
        {
            var region = Convert.ToInt32(regionRow["LINK"]);
            var rows = RegionRows(otdelOrgRow, region);
            if (check && rows.Length == 0)
            {
                AddRegionRow(otdelOrgRow, region, null);
            }
            else if (!check)
            {
                foreach (var row in rows)
                {
                    row.Delete();
                }
            }
        }

        /// <summary>
        /// Нормативы, отмеченные у отдела организации для территории region
        /// </summary>
        public List<int> GetNormLinksForOtdelRegion(DataRow otdelOrgRow, int region)
        {
            return DataUtils.GetLinks(RegionRows(otdelOrgRow, region), "S_RNORM");
        }

        /// <summary>
        /// Отмечает (check) или снимает норматив у территории отдела организации
        /// </summary>
        public void CheckRNorm(DataRow otdelOrgRow, DataRow rnormRow, DataRow regionRow, bool check)
        {
            var region = Convert.ToInt32(regionRow["LINK"]);
            var rnorm = Convert.ToInt32(rnormRow["LINK"]);
            var rows = RegionRows(otdelOrgRow, region);
            var found = rows.FirstOrDefault(r => !r.IsNull("S_RNORM") && Convert.ToInt32(r["S_RNORM"]) == rnorm);
            if (check && found == null)
            {
                var empty = rows.FirstOrDefault(r => r.IsNull("S_RNORM"));
                if (empty != null)
                {
                    empty["S_RNORM"] = rnorm;
                }
                else
                {
                    AddRegionRow(otdelOrgRow, region, rnorm);
                }
            }
            else if (!check && found != null)
            {
                if (rows.Length == 1)
                {
                    found["S_RNORM"] = DBNull.Value;
                }
                else
                {
                    found.Delete();
                }
            }
        }

        /// <summary>
        /// Снимает все территории отделов организации
        /// </summary>
        public void DeleteOtdelRegionRows()
        {
            foreach (var row in DSEdit.Tables["T_SOTDEL_SREGION"].Select())
            {
                row.Delete();
            }
        }

        private static DataRow[] RegionRows(DataRow otdelOrgRow, int region)
        {
            return otdelOrgRow.GetChildRows("T_SOTDEL_SREGION").Where(r => Convert.ToInt32(r["S_REGION"]) == region).ToArray();
        }

        private void AddRegionRow(DataRow otdelOrgRow, int region, int? rnorm)
        {
            var table = DSEdit.Tables["T_SOTDEL_SREGION"];
            var row = table.NewRow();
            row["S_OTDELORG"] = otdelOrgRow["LINK"];
            row["S_REGION"] = region;
            row["S_RNORM"] = rnorm.HasValue ? (object)rnorm.Value : DBNull.Value;
            table.Rows.Add(row);
        }
    }
}
