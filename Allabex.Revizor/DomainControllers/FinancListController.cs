using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список финансирования ущерба: фильтр по периоду, статусу (All - любой) и признаку
    /// "только с суммой финансирования"; ревизии - Revizs (пусто - все).
    /// </summary>
    [Serializable]
    public partial class FinancListController : RevizorDataController
    {
        private readonly FinancUpdController m_updController = new FinancUpdController();

        public FinancListController()
        {
            Code = "FINANC_LIST";
            var year = DateTime.Today.Year;
            DBegin = new DateTime(year, 1, 1);
            DEnd = new DateTime(year, 12, 31);
            Status = FinancStatus.All;
        }

        public FinancUpdController UpdController
        {
            get { return m_updController; }
        }

        public DateTime DBegin { get; set; }
        public DateTime DEnd { get; set; }
        public bool FinOnly { get; set; }
        public FinancStatus Status { get; set; }
        public List<int> Revizs { get; set; }

        public void PrepareArgs(List<int> revizs, DateTime dBegin, DateTime dEnd, bool finOnly, FinancStatus status)
        {
            Revizs = revizs;
            DBegin = dBegin;
            DEnd = dEnd;
            FinOnly = finOnly;
            Status = status;
        }

        public void LoadProfile(string user)
        {
            var values = LoadFilter(user);
            if (values == null)
            {
                return;
            }
            DBegin = ToDate(values, 0, DBegin);
            DEnd = ToDate(values, 1, DEnd);
            FinOnly = values.Length > 2 && values[2] == "1";
            int status;
            Status = values.Length > 3 && int.TryParse(values[3], out status) ? (FinancStatus)status : FinancStatus.All;
        }

        public void SaveProfile(string user)
        {
            SaveFilter(user, FromDate(DBegin), FromDate(DEnd), FinOnly ? "1" : "0", ((int)Status).ToString());
        }

        /// <summary>
        /// Финансирование, период которого пересекается с заданным
        /// </summary>
        public override void GetData()
        {
            var table = RevizorStore.Query("FINANC",
                "SELECT f.*, r.number AS reviz_number FROM financ f LEFT JOIN reviz r ON r.link = f.reviz " +
                "WHERE f.dt1 <= @dt2 AND f.dt2 >= @dt1 AND (@status = 0 OR f.status = @status) " +
                "AND (NOT @finonly OR COALESCE(f.summa, 0) <> 0) AND (@revizs::integer[] IS NULL OR f.reviz = ANY(@revizs)) " +
                "ORDER BY f.dt1, f.link",
                DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd), DataAccess.Param("status", (int)Status),
                DataAccess.Param("finonly", FinOnly), DataAccess.Param("revizs", LinksArg(Revizs)));
            new DataSet().Tables.Add(table);
            Data = table;
        }
    }

    /// <summary>
    /// Редактирование записи финансирования: период (месяц или квартал), сумма, статус
    /// </summary>
    [Serializable]
    public partial class FinancUpdController : RevizorDataController
    {
        public FinancUpdController()
        {
            Code = "FINANC";
        }

        /// <summary>
        /// Открывает запись link (0 - новую в ревизии parent)
        /// </summary>
        public bool AddOrEdit(int link, int parent)
        {
            return AddOrEdit(link, parent, 0);
        }

        /// <summary>
        /// То же; новая запись при same не 0 - копия записи same. Новая запись - текущий
        /// квартал, статус "Планируется".
        /// </summary>
        public bool AddOrEdit(int link, int parent, int same)
        {
            if (!OpenEdit("FINANC", link, same, "FINANC"))
            {
                return false;
            }
            if (link == 0)
            {
                if (parent != 0)
                {
                    Row["REVIZ"] = parent;
                }
                if (same == 0)
                {
                    var today = DateTime.Today;
                    var kvartal = DateManager.GetKvartal(today.Month);
                    Row["DT1"] = DateManager.GetKvartalFirstDay(kvartal, today.Year);
                    Row["DT2"] = DateManager.GetKvartalLastDay(kvartal, today.Year);
                    Row["STATUS"] = (int)FinancStatus.Planned;
                }
            }
            return true;
        }

        public bool Apply()
        {
            ErrorMessage = null;
            if (Row != null)
            {
                StoreEdit();
            }
            return true;
        }

        public bool Save()
        {
            if (!Apply())
            {
                return false;
            }
            Cancel();
            return true;
        }

        public void Cancel()
        {
            DSEdit = null;
            Row = null;
        }
    }
}
