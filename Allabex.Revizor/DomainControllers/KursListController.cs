using System;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Курсы валют (справочник DICTIONARY_SKURS): курс валюты действует с его даты до даты
    /// следующего курса
    /// </summary>
    [Serializable]
    public partial class KursListController : ListController
    {
        public KursListController()
            : base("DICTIONARY_SKURS")
        {
            DCheck = DateTime.Today;
        }

        /// <summary>
        /// Дата, на которую показываются курсы
        /// </summary>
        public DateTime DCheck { get; set; }

        public void PrepareArgs(DateTime dCheck)
        {
            DCheck = dCheck;
        }

        public new void LoadProfile(string user)
        {
            DCheck = RevizorStore.ToDate(RevizorStore.LoadFilter(user, Code), 0, DCheck);
        }

        public new void SaveProfile(string user)
        {
            RevizorStore.SaveFilter(user, Code, RevizorStore.FromDate(DCheck));
        }

        /// <summary>
        /// Действующие на дату DCheck курсы всех валют (валюта без курса - без даты и курса)
        /// </summary>
        public override void GetData()
        {
            var data = CreateDataSet(Code);
            DictionaryStore.Load(data.Tables[0],
                "link IN (SELECT DISTINCT ON (s_val) link FROM kurs WHERE dt <= @dt ORDER BY s_val, dt DESC)",
                DataAccess.Param("dt", DCheck.Date));
            // a currency with no rate yet is listed without one (a key of its own below zero): its rate is entered in the list
            foreach (DataRow val in DataAccess.Fill("SELECT link FROM s_val WHERE link NOT IN (SELECT s_val FROM kurs WHERE dt <= @dt) ORDER BY link",
                                                    DataAccess.Param("dt", DCheck.Date)).Rows)
            {
                data.Tables[0].Rows.Add()["S_VAL"] = val[0];
            }
            data.AcceptChanges();
            Data = new ListData(data);
        }

        /// <summary>
        /// Есть ли курс валюты на дату
        /// </summary>
        public static bool KursExist(int val, DateTime date)
        {
            return Kurs(val, date) != null;
        }

        /// <summary>
        /// Курс валюты на дату
        /// </summary>
        public static decimal GetValKurs(int val, DateTime date)
        {
            var kurs = Kurs(val, date);
            if (kurs == null)
            {
                throw new ArgumentException(string.Format("Нет курса валюты на {0:d}.", date));
            }
            return kurs.Value;
        }

        /// <summary>
        /// Пересчет суммы по курсу на дату: toVal - из рублей в валюту, иначе из валюты в рубли
        /// </summary>
        public static decimal CalcSummaEx(int val, DateTime date, decimal summa, bool toVal)
        {
            var kurs = GetValKurs(val, date);
            return Math.Round(toVal ? summa / kurs : summa * kurs, 2);
        }

        private static decimal? Kurs(int val, DateTime date)
        {
            var value = DataAccess.ExecuteScalar("SELECT summa FROM kurs WHERE s_val = @val AND dt <= @dt ORDER BY dt DESC LIMIT 1",
                DataAccess.Param("val", val), DataAccess.Param("dt", date.Date));
            return value == null ? (decimal?)null : Convert.ToDecimal(value);
        }
    }
}
