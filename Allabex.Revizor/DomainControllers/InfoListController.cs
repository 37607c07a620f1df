using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список информации ревизии (Reviz) или всех ревизий за период
    /// </summary>
    [Serializable]
    public partial class InfoListController : ListController
    {
        public InfoListController()
            : base("INFO_LIST")
        {
            var year = DateTime.Today.Year;
            DBegin = new DateTime(year, 1, 1);
            DEnd = new DateTime(year, 12, 31);
        }

        public new InfoUpdController UpdController
        {
            get { return (InfoUpdController)base.UpdController; }
        }

        protected override UpdController CreateUpdController()
        {
            return new InfoUpdController();
        }

        public DateTime DBegin { get; set; }
        public DateTime DEnd { get; set; }

        /// <summary>
        /// Ревизия (0 - все ревизии периода)
        /// </summary>
        public int Reviz { get; set; }

        /// <summary>
        /// Условие справочника организаций-получателей: организации регионов организации пользователя
        /// </summary>
        public Dictionary<string, object> OrgRWhereArgs
        {
            get { return SORGListController.GetRegionOrgWhereArgs(SORGUpdController.Instance.GetAllOrgRegions(Misc.User.Org), 0); }
        }

        /// <summary>
        /// Объекты проверки (S_ORG, S_PERSON, TYPE - вид объекта ревизии) и их информация (INFO по S_ORGC)
        /// </summary>
        public override void GetData()
        {
            const string filter = "WHERE (@reviz = 0 AND (dt IS NULL OR dt BETWEEN @dt1 AND @dt2)) OR reviz = @reviz";
            var table = RevizorStore.Query("INFO",
                "SELECT * FROM info " + filter + " ORDER BY dt, link",
                DataAccess.Param("reviz", Reviz), DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd));
            // The objects: the audited organisations of the audit and those its information is about.
            var objects = RevizorStore.Query("OBJECTS",
                "SELECT DISTINCT ON (o.s_org) o.s_org, o.s_person, COALESCE(r.reviz_obj_type, 0) AS type FROM (" +
                "SELECT s_orgc AS s_org, s_person, reviz FROM t_reviz_sorg WHERE reviz = @reviz AND s_orgc IS NOT NULL " +
                "UNION ALL SELECT s_orgc, NULL, reviz FROM info " + filter + ") o " +
                "LEFT JOIN reviz r ON r.link = o.reviz WHERE o.s_org IS NOT NULL ORDER BY o.s_org, o.s_person",
                DataAccess.Param("reviz", Reviz), DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd));
            objects.PrimaryKey = new[] { objects.Columns["S_ORG"] };
            foreach (var column in new[] { "S_ORGC", "S_ORGP", "S_ORGR" })
            {
                table.Columns[column].ExtendedProperties["Dictionary"] = "DICTIONARY_SORG";
            }
            var data = new DataSet();
            data.Tables.Add(objects);
            data.Tables.Add(table);
            data.Relations.Add("OBJECTS_INFO", objects.Columns["S_ORG"], table.Columns["S_ORGC"], false);
            Data = new ListData(data);
        }

        /// <summary>
        /// Цвета строки списка: информация о нарушении (S_NAR) - красным
        /// </summary>
        public Dictionary<string, Color> GetRowColor(DataRow row)
        {
            var nar = row.Table.Columns.Contains("S_NAR") && !row.IsNull("S_NAR");
            return new Dictionary<string, Color> { { "BackColor", Color.Empty }, { "TextColor", nar ? Color.Red : Color.Empty } };
        }
    }

    /// <summary>
    /// Редактирование информации (INFO) с ее свойствами (T_SINFO_SPROP)
    /// </summary>
    [Serializable]
    public partial class InfoUpdController : UpdController
    {
        public InfoUpdController()
            : base("INFO")
        {
        }


        public override bool Edit(int link)
        {
            return OpenEdit("INFO", link, 0, "INFO", "T_SINFO_SPROP=INFOPROP");
        }

        /// <summary>
        /// Регионы организации пользователя
        /// </summary>
        public List<int> RRegions
        {
            get { return SORGUpdController.Instance.GetAllOrgRegions(Misc.User.Org); }
        }

        /// <summary>
        /// Условие справочника организаций информации: организации регионов пользователя
        /// </summary>
        public Dictionary<string, object> OrgCWhereArgs
        {
            get { return SORGListController.GetRegionOrgWhereArgs(RRegions, 0); }
        }

        /// <summary>
        /// Условие справочника лиц: сотрудники организации, давшей информацию, на ее дату
        /// </summary>
        public Dictionary<string, object> PersonWhereArgs
        {
            get
            {
                var org = Row == null || Row.IsNull("S_ORGP") ? Misc.User.Org : Convert.ToInt32(Row["S_ORGP"]);
                var date = Row == null || Row.IsNull("DT") ? DateTime.Today : (DateTime)Row["DT"];
                return SPERSONListController.GetOrgPersonWhereArgs(org, date);
            }
        }

        /// <summary>
        /// Новая запись ревизии linkSelf от сегодняшнего дня
        /// </summary>
        public override bool Add(int linkSelf)
        {
            if (!OpenEdit("INFO", 0, 0, "INFO", "T_SINFO_SPROP=INFOPROP"))
            {
                return false;
            }
            // A record added in the information list of an audit (ILC) belongs to that audit.
            var list = List as InfoListController;
            if (linkSelf == 0 && list != null && list.Reviz > 0)
            {
                linkSelf = list.Reviz;
            }
            if (linkSelf != 0)
            {
                Row["REVIZ"] = linkSelf;
            }
            Row["DT"] = DateTime.Today;
            return true;
        }

        /// <summary>
        /// Новая запись - копия записи same
        /// </summary>
        public override bool AddSame(int same)
        {
            return OpenEdit("INFO", 0, same, "INFO", "T_SINFO_SPROP=INFOPROP");
        }

        public override bool Apply()
        {
            ErrorMessage = null;
            if (Row != null)
            {
                RevizorStore.SaveAll(DSEdit);
            }
            return true;
        }

    }
}
