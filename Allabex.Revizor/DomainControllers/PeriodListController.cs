using System;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список с фильтром по периоду ревизий (DBegin - DEnd) и периоду проверяемых средств
    /// (DBeginMoney - DEndMoney), по умолчанию - текущий год; в профиле фильтра пользователя
    /// это первые четыре значения.
    /// </summary>
    [Serializable]
    public class PeriodListController : ListController
    {
        public PeriodListController(string code)
            : base(code)
        {
            var year = DateTime.Today.Year;
            DBegin = DBeginMoney = new DateTime(year, 1, 1);
            DEnd = DEndMoney = new DateTime(year, 12, 31);
        }

        public DateTime DBegin { get; set; }
        public DateTime DEnd { get; set; }
        public DateTime DBeginMoney { get; set; }
        public DateTime DEndMoney { get; set; }

        /// <summary>
        /// Читает профиль фильтра пользователя: периоды, остальные значения - наследнику; null - профиля нет
        /// </summary>
        protected string[] LoadPeriods(string user)
        {
            var values = RevizorStore.LoadFilter(user, Code);
            if (values != null)
            {
                DBegin = RevizorStore.ToDate(values, 0, DBegin);
                DEnd = RevizorStore.ToDate(values, 1, DEnd);
                DBeginMoney = RevizorStore.ToDate(values, 2, DBeginMoney);
                DEndMoney = RevizorStore.ToDate(values, 3, DEndMoney);
            }
            return values;
        }

        /// <summary>
        /// Записывает профиль фильтра пользователя: периоды и остальные значения others
        /// </summary>
        protected void SavePeriods(string user, params string[] others)
        {
            var values = new string[4 + others.Length];
            values[0] = RevizorStore.FromDate(DBegin);
            values[1] = RevizorStore.FromDate(DEnd);
            values[2] = RevizorStore.FromDate(DBeginMoney);
            values[3] = RevizorStore.FromDate(DEndMoney);
            others.CopyTo(values, 4);
            RevizorStore.SaveFilter(user, Code, values);
        }
    }
}
