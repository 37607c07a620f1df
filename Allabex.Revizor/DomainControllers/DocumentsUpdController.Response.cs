using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Документы в таблице задач ревизии (TaskGridControl: подготовка, оформление, ответы)
    /// </summary>
    public partial class DocumentsUpdController
    {
        /// <summary>
        /// Документ link с суммами возмещения по нарушениям (DOCMONEY: сумма документа в таблице
        /// задач); null - нет
        /// </summary>
        public new DataRow GetRow(int link)
        {
            var data = new DataSet();
            var docs = RevizorStore.Select("REVIZDOC", "link = @link", DataAccess.Param("link", link));
            var money = RevizorStore.Select("DOCMONEY", "documents = @link", DataAccess.Param("link", link));
            data.Tables.Add(docs);
            data.Tables.Add(money);
            data.Relations.Add("DOCMONEY", docs.Columns["LINK"], money.Columns["DOCUMENTS"]);
            return docs.Rows.Count > 0 ? docs.Rows[0] : null;
        }
    }
}
