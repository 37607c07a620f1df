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
    /// Issue 14, jobs 1-5: violations and their removal, financing, information and documents,
    /// certificates; the currency rates the sums are recalculated with.
    /// </summary>
    public class ViolationControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();
        private readonly int m_reviz;

        public ViolationControllerTests()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(0, 0);
            upd.Row["DT1"] = new DateTime(2024, 3, 1);
            upd.Row["DT2"] = new DateTime(2024, 3, 31);
            upd.Row["DTMONEY1"] = new DateTime(2023, 1, 1);
            upd.Row["DTMONEY2"] = new DateTime(2023, 12, 31);
            upd.DeleteAdd(null, new List<int> { 10 }, "T_REVIZ_SORG", "S_ORGC");
            Assert.True(upd.Apply(), upd.ErrorMessage);
            m_reviz = (int)upd.Row["LINK"];
        }

        public void Dispose()
        {
            m_db.Dispose();
        }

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
        public void Violation_WithRemoval_ListedByBudgetAndType()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(m_reviz);
            // FormRowFactNarRem: the removal keeps the violation's former sum (5000), the violation takes the new one.
            var a = AddViolation(upd, 1, 100, 3800m);
            AddViolation(upd, 2, 100, 700m);
            AddViolation(upd, 1, 200, 300m);
            Assert.Equal(new List<int> { 100, 200 }, upd.NarLinks);

            // The removal row of the damages tab, as Reviz_Damages and FormRowFactNarRem use it.
            Assert.Null(upd.GetFactNarRemRow(upd.DSEdit.Tables["FACTNAR"].Rows.Find(a)));
            var rem = upd.DSEdit.Tables["FACTNARREM"].NewRow();
            rem["FACTNAR"] = a;
            upd.DSEdit.Tables["FACTNARREM"].Rows.Add(rem);
            Assert.Same(rem, upd.GetFactNarRemRow(upd.DSEdit.Tables["FACTNAR"].Rows.Find(a)));
            rem["SUMMA"] = 5000m;
            rem["DT"] = new DateTime(2024, 5, 1);
            Assert.True(upd.Save(), upd.ErrorMessage);

            var list = new FactNarListController();
            list.PrepareArgs(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), new DateTime(2023, 1, 1), new DateTime(2023, 12, 31),
                new List<int> { 1 }, new List<int> { 100 });
            list.GetData(true);
            var row = list.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(a, row["LINK"]);
            Assert.Equal(1200m, row["SUMMA_REM"]);
            Assert.Equal(3800m, row["SUMMA_REST"]);

            list.PrepareArgs(list.DBegin, list.DEnd, list.DBeginMoney, list.DEndMoney, null, new List<int> { 100 });
            list.GetData(true);
            Assert.Equal(2, list.Data.DataSet.Tables[0].Rows.Count);
            list.PrepareArgs(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), list.DBeginMoney, list.DEndMoney, null, null);
            list.GetData(true);
            Assert.Equal(0, list.Data.DataSet.Tables[0].Rows.Count);
        }

        [Fact]
        public void Violation_NewRowOfTheDamagesEditor_TakesOrganisationAndFinancedSum()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(m_reviz);
            // FactDamage.2: a new violation of the audited organisation, with the sum of a financing.
            var row = upd.DSEdit.Tables["FACTNAR"].NewRow();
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
            Assert.True(list.UpdController.AddOrEdit(a));
            list.UpdController.Row["CONTENT"] = "Нецелевое использование";
            list.UpdController.Row["DTNAR"] = new DateTime(2023, 6, 1);
            Assert.True(list.UpdController.Save());
            Assert.Equal("Нецелевое использование", m_db.Scalar("SELECT content FROM factnar WHERE link = @l", DataAccess.Param("l", a)));

            var doc = new DocumentsUpdController();
            doc.AddOrEdit(0, m_reviz);
            var removed = doc.DSEdit.Tables["NARREMOVE"].NewRow();
            removed["DOCUMENTS"] = doc.Row["LINK"];
            removed["FACTNAR"] = a;
            doc.DSEdit.Tables["NARREMOVE"].Rows.Add(removed);
            Assert.True(doc.Save());

            Assert.False(list.UpdController.Delete(a));
            Assert.True(list.UpdController.HasErrors);
            Assert.NotNull(m_db.Scalar("SELECT 1 FROM factnar WHERE link = @l", DataAccess.Param("l", a)));
        }

        [Fact]
        public void Financing_ByQuarter_ListedByStatusAndPeriod()
        {
            var list = new FinancListController();
            var upd = list.UpdController;
            Assert.True(upd.AddOrEdit(0, m_reviz));
            // A new record starts as a planned financing of the current quarter.
            Assert.Equal((int)FinancStatus.Planned, upd.Row["STATUS"]);
            Assert.Equal(DateManager.GetKvartal(DateTime.Today.Month), DateManager.GetKvartal(((DateTime)upd.Row["DT1"]).Month));

            // FormUpdFinanc: year 2024, quarter 2, sum, status.
            upd.Row["DT1"] = DateManager.GetKvartalFirstDay(2, 2024);
            upd.Row["DT2"] = DateManager.GetKvartalLastDay(2, 2024);
            upd.Row["Summa"] = 2500.5;
            upd.Row["STATUS"] = (FinancStatus)Enum.Parse(typeof(FinancStatus), "2");
            Assert.True(upd.Save());
            upd.AddOrEdit(0, m_reviz);
            upd.Row["DT1"] = DateManager.GetMonthFirstDay(11, 2024);
            upd.Row["DT2"] = DateManager.GetMonthLastDay(11, 2024);
            upd.Row["STATUS"] = FinancStatus.Planned;
            Assert.True(upd.Save());

            list.PrepareArgs(new List<int>(), new DateTime(2024, 4, 1), new DateTime(2024, 6, 30), false, FinancStatus.All);
            list.GetData();
            var row = list.Data.DataSet.Tables["FINANC"].Rows.Cast<DataRow>().Single();
            Assert.Equal(new DateTime(2024, 6, 30), row["DT2"]);
            Assert.Equal(2500.50m, row["SUMMA"]);

            list.PrepareArgs(new List<int>(), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), false, FinancStatus.Planned);
            list.GetData();
            Assert.Equal(new DateTime(2024, 11, 30), list.Data.DataSet.Tables["FINANC"].Rows.Cast<DataRow>().Single()["DT2"]);
            // Only the records with a sum.
            list.PrepareArgs(new List<int>(), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), true, FinancStatus.All);
            list.GetData();
            Assert.Equal(1, list.Data.DataSet.Tables["FINANC"].Rows.Count);

            // The audit's damages tab sees them through its own financing list.
            var reviz = new RevizUpdController();
            reviz.AddOrEdit(m_reviz);
            Assert.True(reviz.IsFinanc);
            Assert.Equal(2, reviz.FLC.Data.DataSet.Tables["FINANC"].Rows.Count);
        }

        [Fact]
        public void Information_AndExaminedDocuments_EnteredAndListed()
        {
            var info = new InfoListController();
            Assert.True(info.UpdController.AddOrEdit(0, m_reviz));
            info.UpdController.Row["S_INFO"] = 3;
            info.UpdController.Row["Summa"] = 150m;
            info.UpdController.Row["CONTENT"] = "Представление";
            var prop = info.UpdController.DSEdit.Tables["T_SINFO_SPROP"].NewRow();
            prop["INFO"] = info.UpdController.Row["LINK"];
            prop["S_PROP"] = 4;
            prop["VAL"] = "да";
            info.UpdController.DSEdit.Tables["T_SINFO_SPROP"].Rows.Add(prop);
            Assert.True(info.UpdController.Save());

            var docs = new DocumentsListController();
            Assert.True(docs.UpdController.AddOrEdit(0, m_reviz));
            docs.UpdController.Row["TESTED"] = true;
            docs.UpdController.Row["NUMBER"] = "15";
            docs.UpdController.Row["DT"] = new DateTime(2024, 3, 5);
            Assert.True(docs.UpdController.Save());

            var reviz = new RevizUpdController();
            reviz.AddOrEdit(m_reviz);
            Assert.True(reviz.IsInfo);
            Assert.True(reviz.IsRDoc);
            var infoRow = reviz.ILC.Data.DataSet.Tables["INFO"].Rows.Cast<DataRow>().Single();
            Assert.Equal("Представление", infoRow["CONTENT"]);
            Assert.True(info.UpdController.AddOrEdit((int)infoRow["LINK"], 0));
            Assert.Equal("да", info.UpdController.Row.GetChildRows("T_SINFO_SPROP")[0]["VAL"]);
            Assert.Equal("15", reviz.DLC.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Single()["NUMBER"]);
        }

        [Fact]
        public void Document_WithPersonsRemovalsResponsibleAndProperties_AndOverdueFilter()
        {
            var docs = new DocumentsListController();
            var upd = docs.UpdController;
            Assert.True(upd.AddOrEdit(0, m_reviz));
            upd.Row["TYPE"] = (int)DocType.Outgoing;
            upd.Row["S_DOCVID"] = 1;
            upd.Row["DT"] = new DateTime(2024, 4, 1);
            upd.SetAutoNumeric();
            Assert.Equal("1", upd.Row["NUMBER"]);
            upd.Row["DTEND"] = DateTime.Today.AddDays(-1);
            foreach (var table in new[] { "REVIZDOCPERSON", "NARREMOVE", "RESPONS", "DOCPROP" })
            {
                var row = upd.DSEdit.Tables[table].NewRow();
                row["DOCUMENTS"] = upd.Row["LINK"];
                upd.DSEdit.Tables[table].Rows.Add(row);
            }
            upd.DSEdit.Tables["REVIZDOCPERSON"].Rows[0]["S_PERSON"] = 21;
            upd.DSEdit.Tables["RESPONS"].Rows[0]["S_PERSON"] = 22;
            upd.DSEdit.Tables["RESPONS"].Rows[0]["SUMMA"] = 3000m;
            upd.DSEdit.Tables["DOCPROP"].Rows[0]["S_PROP"] = 1;
            upd.DSEdit.Tables["DOCPROP"].Rows[0]["VAL"] = "срочно";
            upd.DSEdit.Tables["NARREMOVE"].Rows[0]["SUMMA"] = 100m;
            Assert.Equal(DocType.Outgoing, upd.Type);
            Assert.Equal(1, upd.DocVid);
            Assert.True(upd.Respons);
            Assert.Equal(m_reviz, upd.RUC.Row["LINK"]);
            // The properties of the document's kind, with this document's values.
            var props = upd.GetDocPropTable(1);
            Assert.Equal(2, props.Rows.Count);
            Assert.Equal("срочно", props.Select("S_PROP = 1")[0]["VAL"]);
            Assert.True(upd.Save());
            var overdue = upd.SavedLink;

            upd.AddOrEdit(0, m_reviz);
            upd.Row["S_DOCVID"] = 1;
            upd.Row["DT"] = new DateTime(2024, 4, 2);
            upd.SetAutoNumeric();
            Assert.Equal("2", upd.Row["NUMBER"]);
            upd.Row["DTEND"] = DateTime.Today.AddDays(-1);
            upd.Row["DTUTV"] = DateTime.Today.AddDays(-2);
            Assert.True(upd.Save());

            // The document's organisations and persons as the audit keeps them (FormUpdDocuments.CheckSave).
            var reviz = upd.RUC;
            reviz.FillRevizDoc(overdue, new List<int> { 10 }, 31, new List<int> { 21, 23 }, true, true);
            Assert.True(reviz.Apply(), reviz.ErrorMessage);

            upd.AddOrEdit(overdue);
            Assert.Equal(new List<int> { 10 }, upd.SelectedOrgs);
            Assert.Equal(31, upd.SelectedOrgPerson);
            Assert.Equal(2, upd.Row.GetChildRows("REVIZDOCPERSON").Length);
            Assert.True(upd.OrgReadOnly);
            Assert.Equal(22, upd.DSEdit.Tables["RESPONS"].Rows[0]["S_PERSON"]);
            Assert.Equal("срочно", upd.Row.GetChildRows("DOCPROP")[0]["VAL"]);
            upd.Cancel();

            docs.PrepareArgs(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), new DateTime(2023, 1, 1), new DateTime(2023, 12, 31), null, null, false);
            docs.GetData(true);
            Assert.Equal(2, docs.Data.DataSet.Tables[0].Rows.Count);
            docs.PrepareArgs(docs.DRBegin, docs.DREnd, docs.DBeginMoney, docs.DEndMoney, new List<int> { 1 }, null, true);
            docs.GetData(true);
            var row1 = docs.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(overdue, row1["LINK"]);
            Assert.Equal(true, row1["OVERDUE"]);
        }

        [Fact]
        public void Certificate_RowWithPersonsAndOrganisations()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(m_reviz);
            var certif = upd.DSEdit.Tables["CERTIF"].NewRow();
            certif["REVIZ"] = m_reviz;
            certif["NUMBER"] = "1";
            upd.DSEdit.Tables["CERTIF"].Rows.Add(certif);
            var person = upd.DSEdit.Tables["T_CERTIF_SPERSON"].NewRow();
            person["CERTIF"] = certif["LINK"];
            person["S_PERSON"] = 21;
            upd.DSEdit.Tables["T_CERTIF_SPERSON"].Rows.Add(person);
            var org = upd.DSEdit.Tables["T_CERTIF_SORG"].NewRow();
            org["CERTIF"] = certif["LINK"];
            org["S_ORG"] = 10;
            upd.DSEdit.Tables["T_CERTIF_SORG"].Rows.Add(org);
            Assert.True(upd.Save(), upd.ErrorMessage);

            upd.AddOrEdit(m_reviz);
            var row = upd.Row.GetChildRows("CERTIF").Single();
            // The certificate's dictionaries: the auditors of the audit, the persons of the audited organisation.
            upd.DeleteAdd(null, new List<int> { 21 }, "T_REVIZ_SPERSON", "S_PERSON");
            var orgRow = upd.GetRevizOrgRow(10);
            Assert.Equal(new List<int> { 21 }, RevizUpdController.GetCertifPersonPArgs(orgRow)["InLinks"]);
            Assert.Equal(10, RevizUpdController.GetCertifPersonCArgs(orgRow)["SOrg"]);
            Assert.Equal(21, row.GetChildRows("T_CERTIF_SPERSON").Single()["S_PERSON"]);
            Assert.Equal(10, row.GetChildRows("T_CERTIF_SORG").Single()["S_ORG"]);
        }

        [Fact]
        public void CurrencyRate_OnADate_AndSumRecalculation()
        {
            m_db.Execute("INSERT INTO kurs (s_val, dt, summa) VALUES (2, '2024-01-01', 90), (2, '2024-03-01', 100), (1, '2024-01-01', 1)");
            Assert.False(KursListController.KursExist(2, new DateTime(2023, 12, 31)));
            Assert.Equal(90m, KursListController.GetValKurs(2, new DateTime(2024, 2, 29)));
            Assert.Equal(1000m, KursListController.CalcSummaEx(2, new DateTime(2024, 3, 1), 10m, false));
            Assert.Equal(0.5m, KursListController.CalcSummaEx(2, new DateTime(2024, 3, 1), 50m, true));
            Assert.Throws<ArgumentException>(() => KursListController.GetValKurs(1, new DateTime(2023, 3, 1)));

            // The list shows the rates in force on its date, one per currency.
            var list = new KursListController();
            list.PrepareArgs(new DateTime(2024, 2, 1));
            list.GetData();
            Assert.Equal(new[] { 1m, 90m }, list.Data.DataSet.Tables[0].Rows.Cast<DataRow>().Select(r => (decimal)r["SUMMA"]).OrderBy(x => x));
        }
    }
}
