/*
 * Financing list and record editing. FinancListController keeps the filter: a period, a status, an
 * only-with-amount flag and optional Revizs and Vbudjs link lists. It persists the first four
 * through RevizorStore. GetData runs two queries with one shared WHERE clause and links their
 * results in a DataSet: financing rows with the REVIZ number, and the S_ORG organizations those
 * rows name in SORGC. FinancUpdController opens FINANC records, presets new ones from today's date
 * and the list's single Revizs link, and saves the whole edit set in Apply.
 */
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
    public partial class FinancListController : ListController
    {
        public FinancListController()
            : base("FINANC_LIST")
        {
            // The default filter covers the whole current year with status All.
            var year = DateTime.Today.Year;
            DBegin = new DateTime(year, 1, 1);
            DEnd = new DateTime(year, 12, 31);
            Status = FinancStatus.All;
        }

        public new FinancUpdController UpdController
        {
            get { return (FinancUpdController)base.UpdController; }
        }

        protected override UpdController CreateUpdController()
        {
            return new FinancUpdController();
        }

        public DateTime DBegin { get; set; }
        public DateTime DEnd { get; set; }
        public bool FinOnly { get; set; }
        public FinancStatus Status { get; set; }
        public List<int> Revizs { get; set; }

        /// <summary>
        /// Виды бюджета (пусто - все)
        /// </summary>
        public List<int> Vbudjs { get; set; }

        public void PrepareArgs(List<int> revizs, DateTime dBegin, DateTime dEnd, bool finOnly, FinancStatus status)
        {
            Revizs = revizs;
            DBegin = dBegin;
            DEnd = dEnd;
            FinOnly = finOnly;
            Status = status;
        }

        public new void LoadProfile(string user)
        {
            // The saved values are read by position, in the order SaveProfile writes them: begin
            // date, end date, flag, status. ToDate receives the current value as a fallback.
            var values = RevizorStore.LoadFilter(user, Code);
            if (values == null)
            {
                return;
            }
            DBegin = RevizorStore.ToDate(values, 0, DBegin);
            DEnd = RevizorStore.ToDate(values, 1, DEnd);
            // Missing or unparsable trailing values fall back to a false flag and status All.
            FinOnly = values.Length > 2 && values[2] == "1";
            int status;
            Status = values.Length > 3 && int.TryParse(values[3], out status) ? (FinancStatus)status : FinancStatus.All;
        }

        public new void SaveProfile(string user)
        {
            // Like LoadProfile, this hides the base method with new, so a call made through a
            // ListController reference runs the base version instead.
            RevizorStore.SaveFilter(user, Code, RevizorStore.FromDate(DBegin), RevizorStore.FromDate(DEnd), FinOnly ? "1" : "0", ((int)Status).ToString());
        }

        /// <summary>
        /// Организации (S_ORG) и их финансирование (FINANC, по SORGC), период которого пересекается с заданным
        /// </summary>
        public override void GetData()
        {
            // The period test keeps rows whose DT1..DT2 range overlaps DBegin..DEnd. A @status of
            // 0 turns the status test off, and a null array turns the Revizs or Vbudjs test off.
            // Example: DBegin 1 April and DEnd 30 June keep a row dated 15 March to 15 May.
            const string filter = "WHERE f.dt1 <= @dt2 AND f.dt2 >= @dt1 AND (@status = 0 OR f.status = @status) " +
                "AND (NOT @finonly OR COALESCE(f.summa, 0) <> 0) AND (@revizs::integer[] IS NULL OR f.reviz = ANY(@revizs)) " +
                "AND (@vbudjs::integer[] IS NULL OR f.s_vbudj = ANY(@vbudjs)) ";
            var table = RevizorStore.Query("FINANC",
                "SELECT f.*, r.number AS reviz_number FROM financ f LEFT JOIN reviz r ON r.link = f.reviz " + filter +
                "ORDER BY f.dt1, f.link", Args());
            // Only organizations with at least one financing row passing the same filter are
            // loaded, sorted by name.
            var orgs = RevizorStore.Query("S_ORG",
                "SELECT o.link AS s_org, o.code, o.inn, o.name FROM s_org o " +
                "WHERE o.link IN (SELECT f.sorgc FROM financ f " + filter + ") ORDER BY o.name", Args());
            var data = new DataSet();
            data.Tables.Add(orgs);
            data.Tables.Add(table);
            // The last argument, false, creates no constraints, so a financing row whose SORGC has
            // no loaded organization does not raise an error.
            data.Relations.Add("S_ORG_FINANC", orgs.Columns["S_ORG"], table.Columns["SORGC"], false);
            Data = new ListData(data);
        }

        private Npgsql.NpgsqlParameter[] Args()
        {
            // Each call builds new parameter objects, so each of the two queries gets its own set.
            return new[] { DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd), DataAccess.Param("status", (int)Status),
                DataAccess.Param("finonly", FinOnly), DataAccess.Param("revizs", RevizorStore.LinksArg(Revizs)),
                DataAccess.Param("vbudjs", RevizorStore.LinksArg(Vbudjs)) };
        }
    }

    /// <summary>
    /// Редактирование записи финансирования: период (месяц или квартал), сумма, статус
    /// </summary>
    [Serializable]
    public partial class FinancUpdController : UpdController
    {
        public FinancUpdController()
            : base("FINANC")
        {
        }


        public override bool Edit(int link)
        {
            return OpenEdit("FINANC", link, 0, "FINANC");
        }

        /// <summary>
        /// Новая запись ревизии linkSelf: текущий квартал, статус "Планируется"
        /// </summary>
        public override bool Add(int linkSelf)
        {
            if (!OpenEdit("FINANC", 0, 0, "FINANC"))
            {
                return false;
            }
            // A record added in the financing list of one audit (FLC) belongs to that audit.
            var list = List as FinancListController;
            // With no explicit parent, a list filtered to exactly one positive Revizs link gives
            // the new record that link; for example, Revizs [42] sets REVIZ to 42.
            if (linkSelf == 0 && list != null && list.Revizs != null && list.Revizs.Count == 1 && list.Revizs[0] > 0)
            {
                linkSelf = list.Revizs[0];
            }
            if (linkSelf != 0)
            {
                Row["REVIZ"] = linkSelf;
            }
            var today = DateTime.Today;
            // The preset period is the three-month block containing today. A date in May gives
            // block 2, so DT1 is 1 April and DT2 is 30 June.
            var kvartal = DateManager.GetKvartal(today.Month);
            Row["DT1"] = DateManager.GetKvartalFirstDay(kvartal, today.Year);
            Row["DT2"] = DateManager.GetKvartalLastDay(kvartal, today.Year);
            Row["STATUS"] = (int)FinancStatus.Planned;
            return true;
        }

        /// <summary>
        /// Новая запись - копия записи same
        /// </summary>
        public override bool AddSame(int same)
        {
            return OpenEdit("FINANC", 0, same, "FINANC");
        }

        public override bool Apply()
        {
            // The error is cleared first, and the whole edit set is saved only while a row is
            // open. The method always reports success.
            ErrorMessage = null;
            if (Row != null)
            {
                RevizorStore.SaveAll(DSEdit);
            }
            return true;
        }

    }
}
