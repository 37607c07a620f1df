using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список выявленных нарушений: фильтр по периоду ревизий, периоду проверяемых средств,
    /// бюджетам и видам нарушений; сумма устраненного по каждому нарушению.
    /// </summary>
    [Serializable]
    public partial class FactNarListController : PeriodListController
    {
        public FactNarListController()
            : base("FACTNAR_LIST")
        {
        }

        public new FactNarUpdController UpdController
        {
            get { return (FactNarUpdController)base.UpdController; }
        }

        protected override UpdController CreateUpdController()
        {
            return new FactNarUpdController();
        }

        /// <summary>
        /// Бюджеты (null - все)
        /// </summary>
        public List<int> SVBudjs { get; set; }

        /// <summary>
        /// Виды нарушений (null - все)
        /// </summary>
        public List<int> SNars { get; set; }

        public void PrepareArgs(DateTime dBegin, DateTime dEnd, DateTime dBeginMoney, DateTime dEndMoney, List<int> sVBudjs, List<int> sNars)
        {
            DBegin = dBegin;
            DEnd = dEnd;
            DBeginMoney = dBeginMoney;
            DEndMoney = dEndMoney;
            SVBudjs = sVBudjs;
            SNars = sNars;
        }

        public new void LoadProfile(string user)
        {
            var values = LoadPeriods(user);
            if (values == null)
            {
                return;
            }
            SVBudjs = RevizorStore.ToLinks(values, 4);
            SNars = RevizorStore.ToLinks(values, 5);
        }

        public new void SaveProfile(string user)
        {
            SavePeriods(user, RevizorStore.FromLinks(SVBudjs), RevizorStore.FromLinks(SNars));
        }

        /// <summary>
        /// Нарушения ревизий периода; SUMMA_REM - устранено (строка устранения хранит прежнюю сумму
        /// нарушения, само нарушение - новую; и документы), SUMMA_REST - остаток
        /// </summary>
        /// <summary>
        /// Данные списка; refresh - прочитать заново, иначе только если их нет
        /// </summary>
        public void GetData(bool refresh)
        {
            if (refresh || Data == null)
            {
                GetData();
            }
        }

        public override void GetData()
        {
            var table = RevizorStore.Query("FACTNAR",
                "SELECT f.*, r.number AS reviz_number, r.dt1 AS reviz_dt1, r.dt2 AS reviz_dt2, " +
                "COALESCE((SELECT sum(m.summa - COALESCE(f.summa, 0)) FROM factnarrem m WHERE m.factnar = f.link), 0) + " +
                "COALESCE((SELECT sum(n.summa) FROM narremove n WHERE n.factnar = f.link), 0) AS summa_rem, " +
                "COALESCE(f.summa, 0) - COALESCE((SELECT sum(n.summa) FROM narremove n WHERE n.factnar = f.link), 0) AS summa_rest " +
                "FROM factnar f JOIN reviz r ON r.link = f.reviz " +
                "WHERE (r.dt1 IS NULL OR r.dt1 <= @dt2) AND (r.dt2 IS NULL OR r.dt2 >= @dt1) " +
                "AND (r.dtmoney1 IS NULL OR r.dtmoney1 <= @dtm2) AND (r.dtmoney2 IS NULL OR r.dtmoney2 >= @dtm1) " +
                "AND (@budj::integer[] IS NULL OR f.s_vbudj = ANY(@budj)) AND (@nar::integer[] IS NULL OR f.s_nar = ANY(@nar)) " +
                "ORDER BY r.dt1, f.ord, f.link",
                DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd),
                DataAccess.Param("dtm1", DBeginMoney), DataAccess.Param("dtm2", DEndMoney),
                DataAccess.Param("budj", RevizorStore.LinksArg(SVBudjs)), DataAccess.Param("nar", RevizorStore.LinksArg(SNars)));
            Data = RevizorStore.ToListData(table);
        }
    }

    /// <summary>
    /// Редактирование нарушения (FACTNAR) с его устранением (FACTNARREM)
    /// </summary>
    [Serializable]
    public partial class FactNarUpdController : UpdController
    {
        public FactNarUpdController()
            : base("FACTNAR")
        {
        }


        /// <summary>
        /// Открывает нарушение link для редактирования
        /// </summary>
        public bool AddOrEdit(int link)
        {
            return AddOrEdit(link, 0);
        }

        public override bool Edit(int link)
        {
            return OpenEdit("FACTNAR", link, 0, "FACTNAR", "FACTNARREM");
        }

        /// <summary>
        /// Новое нарушение ревизии linkSelf
        /// </summary>
        public override bool Add(int linkSelf)
        {
            if (!OpenEdit("FACTNAR", 0, 0, "FACTNAR", "FACTNARREM"))
            {
                return false;
            }
            if (linkSelf != 0)
            {
                Row["REVIZ"] = linkSelf;
            }
            return true;
        }

        /// <summary>
        /// Сохраняет нарушение и его устранение
        /// </summary>
        public override bool Apply()
        {
            ErrorMessage = null;
            if (Row != null)
            {
                RevizorStore.SaveAll(DSEdit);
            }
            return true;
        }


        /// <summary>
        /// Удаляет нарушение; false и ErrorMessage, если его устранение записано документом
        /// </summary>
        public override bool Delete(int link)
        {
            ErrorMessage = null;
            if (DataAccess.ExecuteScalar("SELECT 1 FROM narremove WHERE factnar = @link LIMIT 1", DataAccess.Param("link", link)) != null)
            {
                ErrorMessage = "Устранение нарушения записано в документе: нарушение не удалено.";
                return false;
            }
            RevizorStore.Delete("FACTNAR", link);
            return true;
        }
    }
}
