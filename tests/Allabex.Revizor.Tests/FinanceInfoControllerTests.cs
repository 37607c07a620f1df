using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// The financing and information of an audit as its violations tab lists them.
    /// </summary>
    public class FinanceInfoControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        private int Audit(string number)
        {
            var reviz = Convert.ToInt32(m_db.Scalar("INSERT INTO reviz (number) VALUES (@n) RETURNING link", new Npgsql.NpgsqlParameter("n", number)));
            m_db.Execute(string.Format("INSERT INTO t_reviz_sorg (reviz, s_orgc) VALUES ({0}, 3)", reviz));
            return reviz;
        }

        /// <summary>
        /// The financing tab: the audit's financings of the kinds of budget chosen; one is marked as
        /// checked by the audit (another audit had checked it before), then the mark is taken off.
        /// </summary>
        [Fact]
        public void FinancingOfTheAudit_FilteredByBudget_CheckedByTheAudit()
        {
            var reviz = Audit("1-Ф");
            var other = Audit("2-Ф");
            var checkedBefore = Convert.ToInt32(m_db.Scalar(string.Format("INSERT INTO financ (reviz, sorgc, s_vbudj, dt1, dt2, summa) VALUES ({0}, 3, 1, date '2026-04-01', date '2026-06-30', 2500) RETURNING link", reviz)));
            m_db.Execute(string.Format("INSERT INTO financ (reviz, sorgc, s_vbudj, dt1, dt2, summa) VALUES ({0}, 3, 2, date '2026-07-01', date '2026-09-30', 900)", reviz));
            m_db.Execute(string.Format("INSERT INTO revizmoney (reviz, financ) VALUES ({0}, {1})", other, checkedBefore));

            var upd = new RevizUpdController();
            upd.AddOrEdit(reviz);
            upd.VbudjLinks = new List<int> { 1 };
            upd.RefreshFinancListController();
            Assert.Equal(checkedBefore, upd.FLC.Data.DataSet.Tables["FINANC"].Rows.Cast<DataRow>().Single()["LINK"]);

            upd.CheckFinanc(checkedBefore, true);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal(true, m_db.Scalar(string.Format("SELECT again FROM revizmoney WHERE reviz = {0} AND financ = {1}", reviz, checkedBefore)));

            upd.CheckFinanc(checkedBefore, false);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal(0L, m_db.Scalar(string.Format("SELECT count(*) FROM revizmoney WHERE reviz = {0}", reviz)));
        }
    }
}
