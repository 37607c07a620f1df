using System;
using System.Data;
using System.Linq;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Форма документа: вкладки вида документа, возмещение по нарушениям (DOCMONEY),
    /// границы штрафов ответственных, корреспондент.
    /// </summary>
    public partial class DocumentsUpdController
    {
        /// <summary>
        /// Вкладка tab формы документа показывается для вида docvid (скрытые вкладки вида - t_sdocvid_tab)
        /// </summary>
        public bool IsTabVisible(string tab, int docvid)
        {
            return Convert.ToInt64(DataAccess.ExecuteScalar("SELECT count(*) FROM t_sdocvid_tab WHERE s_docvid = @docvid AND tab = @tab",
                DataAccess.Param("docvid", docvid), DataAccess.Param("tab", tab))) == 0;
        }

        /// <summary>
        /// Возмещение по видам нарушений ревизии документа: код, наименование, сумма нарушений
        /// (SUMNAR), сумма к возмещению по документу (SUMMA), отметка (CHECKED). Таблица набора
        /// DSEdit, сохраняется с документом (docmoney).
        /// </summary>
        public DataTable DTDocMoney
        {
            get
            {
                if (DSEdit == null || Row == null)
                {
                    return null;
                }
                if (!DSEdit.Tables.Contains("DOCMONEY"))
                {
                    const string sums = "SELECT f.s_nar, n.code, n.name, f.sumnar FROM (SELECT s_nar, sum(summa) AS sumnar FROM factnar " +
                                        "WHERE reviz = @reviz AND s_nar IS NOT NULL GROUP BY s_nar) f JOIN s_nar n ON n.link = f.s_nar";
                    var table = RevizorStore.Query("DOCMONEY",
                        "SELECT m.*, s.code, s.name, s.sumnar FROM docmoney m JOIN (" + sums + ") s ON s.s_nar = m.s_nar " +
                        "WHERE m.documents = @link ORDER BY s.code, m.link",
                        DataAccess.Param("reviz", Link("REVIZ")), DataAccess.Param("link", Row["LINK"]));
                    table.ExtendedProperties["DbTable"] = "docmoney";
                    foreach (DataRow nar in DataAccess.Fill(sums + " ORDER BY n.code, n.link", DataAccess.Param("reviz", Link("REVIZ"))).Rows)
                    {
                        // A violation kind without its row yet: the row is added with the document.
                        if (table.Select("S_NAR = " + Convert.ToInt32(nar["s_nar"])).Length == 0)
                        {
                            var row = table.NewRow();
                            row["DOCUMENTS"] = Row["LINK"];
                            row["S_NAR"] = nar["s_nar"];
                            row["CODE"] = nar["code"];
                            row["NAME"] = nar["name"];
                            row["SUMNAR"] = nar["sumnar"];
                            row["CHECKED"] = false;
                            table.Rows.Add(row);
                        }
                    }
                    DSEdit.Tables.Add(table);
                    var relation = DSEdit.Relations.Add("DOCMONEY", Row.Table.Columns["LINK"], table.Columns["DOCUMENTS"]);
                    relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                    relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
                }
                return DSEdit.Tables["DOCMONEY"];
            }
        }

        /// <summary>
        /// Границы штрафа ответственного (TEMP_MIN_VAL, TEMP_MAX_VAL) по виду нарушения и
        /// ответственности (t_snar_srespons)
        /// </summary>
        public void FillMinMax(DataRow row)
        {
            foreach (var column in new[] { "TEMP_MIN_VAL", "TEMP_MAX_VAL" })
            {
                if (!row.Table.Columns.Contains(column))
                {
                    row.Table.Columns.Add(column, typeof(decimal));
                }
            }
            var limits = DataAccess.Fill("SELECT min_val, max_val FROM t_snar_srespons WHERE s_nar = @nar AND s_respons = @respons",
                DataAccess.Param("nar", row["S_NAR"]), DataAccess.Param("respons", row["S_RESPONS"]));
            row["TEMP_MIN_VAL"] = limits.Rows.Count > 0 ? limits.Rows[0][0] : DBNull.Value;
            row["TEMP_MAX_VAL"] = limits.Rows.Count > 0 ? limits.Rows[0][1] : DBNull.Value;
        }

        /// <summary>
        /// Новая строка ответственного: границы штрафа
        /// </summary>
        public void AfterAddRespons(DataRow row)
        {
            FillMinMax(row);
        }

        /// <summary>
        /// The audit's copy of the saved document (its row of REVIZDOC in RUC) takes the saved values,
        /// except those the audit itself changed, so that saving the audit does not write back the
        /// values it read before. A new document gets its copy there (with its organisations and persons):
        /// else RUC, not finding it, reads the audit anew apart from its window, whose next new document
        /// then loses the persons ticked in it.
        /// </summary>
        private void RefreshAuditCopy()
        {
            var copy = m_ruc == null || m_ruc.Row == null ? null : m_ruc.GetRevizDocRow(SavedLink);
            if (copy == null)
            {
                if (m_ruc != null && m_ruc.Row != null && Link("REVIZ") == Convert.ToInt32(m_ruc.Row["LINK"]))
                {
                    m_ruc.DSEdit.Tables["REVIZDOC"].ImportRow(Row);
                    foreach (var name in new[] { "REVIZDOCORG", "REVIZDOCPERSON" })
                        foreach (var child in Row.GetChildRows(name))
                            m_ruc.DSEdit.Tables[name].ImportRow(child);
                }
                return;
            }
            foreach (DataColumn column in Row.Table.Columns)
            {
                var name = column.ColumnName;
                if (name != "LINK" && copy.Table.Columns.Contains(name) &&
                    (copy.RowState != DataRowState.Modified || Equals(copy[name, DataRowVersion.Original], copy[name])))
                {
                    copy[name] = Row[column];
                }
            }
        }

        private void SetLink(string column, int value)
        {
            Row[column] = value != 0 ? (object)value : DBNull.Value;
        }
    }
}
