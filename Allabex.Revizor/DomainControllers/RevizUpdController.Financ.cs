using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Финансирование ревизии (вкладка "Финансирование" нарушений): фильтр по видам бюджета и
    /// отметка проверенных ревизией средств (REVIZMONEY: FINANC, S_ORG - организация пользователя)
    /// </summary>
    public partial class RevizUpdController
    {
        /// <summary>
        /// Виды бюджета, по которым отбирается финансирование ревизии (пусто - все)
        /// </summary>
        public List<int> VbudjLinks
        {
            get { return FLC.Vbudjs ?? new List<int>(); }
            set { FLC.Vbudjs = value; }
        }

        /// <summary>
        /// Столбец REVIZMONEY: средства уже проверялись другой ревизией
        /// </summary>
        public string RevizMoneyAgain
        {
            get { return "AGAIN"; }
        }

        /// <summary>
        /// Отмечает (val) или снимает отметку о проверке ревизией финансирования link
        /// </summary>
        public void CheckFinanc(int link, bool val)
        {
            var rows = Row.GetChildRows("REVIZMONEY").Where(r => Convert.ToInt32(r["FINANC"]) == link).ToList();
            if (!val)
            {
                rows.ForEach(r => r.Delete());
                return;
            }
            if (rows.Count > 0)
            {
                return;
            }
            var row = DSEdit.Tables["REVIZMONEY"].NewRow();
            row["REVIZ"] = Row["LINK"];
            row["FINANC"] = link;
            row["S_ORG"] = Misc.User.Org;
            row[RevizMoneyAgain] = DataAccess.ExecuteScalar("SELECT 1 FROM revizmoney WHERE financ = @financ AND reviz <> @reviz LIMIT 1",
                DataAccess.Param("financ", link), DataAccess.Param("reviz", Row["LINK"])) != null;
            DSEdit.Tables["REVIZMONEY"].Rows.Add(row);
        }
    }
}
