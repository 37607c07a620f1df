using System;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Документ-основание ревизии на ее общей вкладке (Common).
    /// </summary>
    public partial class DocumentsUpdController
    {
        /// <summary>
        /// Последний сохраненный документ - основание ревизии ruc (REVIZ.DOCOSNOV); нет - пусто
        /// </summary>
        public void FillOsnov(RevizUpdController ruc)
        {
            SavedLink = ruc.Row == null || ruc.Row.IsNull("DOCOSNOV") ? 0 : Convert.ToInt32(ruc.Row["DOCOSNOV"]);
            var table = RevizorStore.Select("REVIZDOC", "link = @link", DataAccess.Param("link", SavedLink));
            SavedRow = table.Rows.Count > 0 ? table.Rows[0] : null;
        }
    }
}
