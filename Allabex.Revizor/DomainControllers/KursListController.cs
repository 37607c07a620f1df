using System;
using System.Data;
using Allabex.Core.Data;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Курсы валют на дату DCheck: по каждой валюте последний курс не позже этой даты (таблица KURS)
    /// </summary>
    public class KursListController : ListController
    {
        public KursListController()
            : base("DICTIONARY_SKURS")
        {
            DCheck = DateTime.Today;
        }

        /// <summary>
        /// Дата, на которую показываются курсы
        /// </summary>
        public DateTime DCheck { get; private set; }

        /// <summary>
        /// Задает дату курсов
        /// </summary>
        public void PrepareArgs(DateTime date)
        {
            DCheck = date.Date;
        }

        protected override string BaseWhere()
        {
            return "dt = (SELECT max(k.dt) FROM kurs k WHERE k.s_val = kurs.s_val AND k.dt <= @date)";
        }

        protected override NpgsqlParameter[] BaseWhereParameters()
        {
            return new[] { DataAccess.Param("date", DCheck) };
        }

        /// <summary>
        /// Есть ли курс валюты val на дату date (установленный в этот день или раньше)
        /// </summary>
        public static bool KursExist(int val, DateTime date)
        {
            return FindKurs(val, date) != null;
        }

        /// <summary>
        /// Курс валюты val на дату date; 0 - курса нет
        /// </summary>
        public static decimal GetValKurs(int val, DateTime date)
        {
            var kurs = FindKurs(val, date);
            return kurs ?? 0m;
        }

        /// <summary>
        /// Пересчет суммы по курсу валюты val на дату date: toVal - из рублей в валюту, иначе из валюты в рубли
        /// </summary>
        public static decimal CalcSummaEx(int val, DateTime date, decimal summa, bool toVal)
        {
            var kurs = FindKurs(val, date);
            if (kurs == null || kurs.Value == 0m)
            {
                throw new InvalidOperationException(string.Format("Не задан курс валюты {0} на {1:d}", SVALListController.GetValName(val), date));
            }
            return Math.Round(toVal ? summa / kurs.Value : summa * kurs.Value, 2, MidpointRounding.AwayFromZero);
        }

        private static decimal? FindKurs(int val, DateTime date)
        {
            var value = DataAccess.ExecuteScalar("SELECT summa FROM kurs WHERE s_val = @val AND dt <= @date ORDER BY dt DESC LIMIT 1",
                                                 DataAccess.Param("val", val), DataAccess.Param("date", date.Date));
            return value == null ? (decimal?)null : Convert.ToDecimal(value);
        }
    }
}
