using System;
using System.Collections.Generic;
using System.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Справка о проверке ревизии (FormRowCertif): сотрудники и организации строки справки.
    /// </summary>
    public partial class RevizUpdController
    {
        /// <summary>
        /// Подчиненные строки справки certif в таблице table (T_CERTIF_SPERSON, T_CERTIF_SORG) по
        /// отметкам links (связь column - отмечена): отмеченная без строки добавляется, снятая удаляется
        /// </summary>
        public static void SetCertifLinks(DataRow certif, string table, string column, Dictionary<int, bool> links)
        {
            var rows = certif.GetChildRows(table);
            foreach (var pair in links)
            {
                DataRow found = null;
                foreach (var row in rows)
                {
                    if (Convert.ToInt32(row[column]) == pair.Key)
                    {
                        found = row;
                    }
                }
                if (pair.Value && found == null)
                {
                    var row = certif.Table.DataSet.Tables[table].NewRow();
                    row["CERTIF"] = certif["LINK"];
                    row[column] = pair.Key;
                    certif.Table.DataSet.Tables[table].Rows.Add(row);
                }
                else if (!pair.Value && found != null)
                {
                    found.Delete();
                }
            }
        }
    }
}
