/*
 * Tests violations, the FACTNAR rows of a REVIZ row, through RevizUpdController, the violation
 * list's own editor and a document that removes a violation. The constructor saves a REVIZ row
 * with two date ranges and organisation 10 and keeps its LINK in m_reviz. AddViolation adds a
 * FACTNAR row to the editor's DSEdit and applies it. Field initialisers run before the constructor
 * body, so the database exists when the row is saved, and xUnit repeats this for every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// A new violation of the damages editor; a violation edited through its own controller, and
    /// not deleted once a document removed it.
    /// </summary>
    public class ViolationControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();
        /// <summary>
        /// This is the LINK of the REVIZ row saved in the constructor, written into REVIZ by every
        /// test and by AddViolation.
        /// </summary>
        private readonly int m_reviz;

        public ViolationControllerTests()
        {
            var upd = new RevizUpdController();
            // Zero arguments open a new row rather than an existing one.
            upd.AddOrEdit(0, 0);
            upd.Row["DT1"] = new DateTime(2024, 3, 1);
            upd.Row["DT2"] = new DateTime(2024, 3, 31);
            upd.Row["DTMONEY1"] = new DateTime(2023, 1, 1);
            upd.Row["DTMONEY2"] = new DateTime(2023, 12, 31);
            // Links organisation 10 through T_REVIZ_SORG, which is the row GetRevizOrgRow(10)
            // later finds.
            upd.DeleteAdd(null, new List<int> { 10 }, "T_REVIZ_SORG", "S_ORGC");
            // Apply writes the row and fills its LINK, which the next line reads.
            Assert.True(upd.Apply(), upd.ErrorMessage);
            m_reviz = (int)upd.Row["LINK"];
        }

        public void Dispose()
        {
            m_db.Dispose();
        }

        /// <summary>
        /// Adds one FACTNAR row to the open editor, applies it at once and returns its generated
        /// LINK, with budget and nar written into S_VBUDJ and S_NAR.
        /// </summary>
        private int AddViolation(RevizUpdController upd, int budget, int nar, decimal summa)
        {
            var row = upd.DSEdit.Tables["FACTNAR"].NewRow();
            row["REVIZ"] = m_reviz;
            row["S_ORGC"] = 10;
            row["S_VBUDJ"] = budget;
            row["S_NAR"] = nar;
            row["SUMMA"] = summa;
            upd.DSEdit.Tables["FACTNAR"].Rows.Add(row);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            return (int)row["LINK"];
        }

        [Fact]
        public void Violation_NewRowOfTheDamagesEditor_TakesOrganisationAndFinancedSum()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(m_reviz);
            // FactDamage.2: a new violation of the audited organisation, with the sum of a financing.
            var row = upd.DSEdit.Tables["FACTNAR"].NewRow();
            // AfterNewFactNarRow fills the new row from organisation 10's row and the sum 250, so
            // the saved row has S_ORGC 10 and SUMMA 250 without setting them by hand.
            upd.AfterNewFactNarRow(row, upd.GetRevizOrgRow(10), null, 250m, new List<int>());
            upd.DSEdit.Tables["FACTNAR"].Rows.Add(row);
            Assert.True(upd.Apply(), upd.ErrorMessage);
            Assert.Equal(10, m_db.Scalar("SELECT s_orgc FROM factnar WHERE reviz = @r", DataAccess.Param("r", m_reviz)));
            Assert.Equal(250m, m_db.Scalar("SELECT summa FROM factnar WHERE reviz = @r", DataAccess.Param("r", m_reviz)));
        }

        [Fact]
        public void Violation_EditedThroughItsOwnController_AndDeleteRefusedWhenRemovedByDocument()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(m_reviz);
            var a = AddViolation(upd, 1, 100, 5000m);

            var list = new FactNarListController();
            // The list's own editor opens the same violation by its LINK, separately from the
            // REVIZ editor.
            Assert.True(list.UpdController.AddOrEdit(a));
            list.UpdController.Row["CONTENT"] = "Нецелевое использование";
            list.UpdController.Row["DTNAR"] = new DateTime(2023, 6, 1);
            Assert.True(list.UpdController.Save());
            Assert.Equal("Нецелевое использование", m_db.Scalar("SELECT content FROM factnar WHERE link = @l", DataAccess.Param("l", a)));

            var doc = new DocumentsUpdController();
            doc.AddOrEdit(0, m_reviz);
            // A NARREMOVE row ties the document to violation a, so once saved, a is referenced by
            // the document.
            var removed = doc.DSEdit.Tables["NARREMOVE"].NewRow();
            removed["DOCUMENTS"] = doc.Row["LINK"];
            removed["FACTNAR"] = a;
            doc.DSEdit.Tables["NARREMOVE"].Rows.Add(removed);
            Assert.True(doc.Save());

            // The delete is refused with HasErrors set, and the query shows the row is still
            // present.
            Assert.False(list.UpdController.Delete(a));
            Assert.True(list.UpdController.HasErrors);
            Assert.NotNull(m_db.Scalar("SELECT 1 FROM factnar WHERE link = @l", DataAccess.Param("l", a)));
        }
    }
}
