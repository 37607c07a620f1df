/*
 * Builds a lookup table for choosing a quarter: rows with IDs 0 to 3 named after quarters 1 to 4,
 * then ID 4 for the whole year, in two columns, ID and Name.
 */
using System;
using System.Data;

namespace Allabex.Revizor.Web.UI.Utils
{
    public static class Dates
    {
        public static DataTable GetQuarter()
        {
            var dt = new DataTable("Квартал");

            var iDCol = new DataColumn("ID", typeof(Int32));
            var nameCol = new DataColumn("Name", typeof(String));

            dt.Columns.Add(iDCol);
            dt.Columns.Add(nameCol);

            for (int i = 0; i < 4; i++)
            {
                var dr = dt.NewRow();

                dr["ID"] = i;
                dr["Name"] = String.Format("{0} квартал", i + 1);

                dt.Rows.Add(dr);

            }

            var drAll = dt.NewRow();
            drAll["ID"] = 4;
            drAll["Name"] = "Весь год";
            dt.Rows.Add(drAll);

            // AcceptChanges marks all five rows unchanged, so the table reports no pending
            // additions.
            dt.AcceptChanges();

            return dt;
        }
    }
}
