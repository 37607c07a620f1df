using System.Data;

namespace Allabex.Core.Data
{
    /// <summary>
    /// Look-ups in the DataSets of the lists.
    /// </summary>
    public static class DataUtilities
    {
        /// <summary>
        /// The row with this key (LINK) in the first table of the set; null when there is none.
        /// </summary>
        public static DataRow FindRow(this DataSet dataSet, int link)
        {
            if (dataSet == null || dataSet.Tables.Count == 0)
                return null;
            DataTable table = dataSet.Tables[0];
            if (table.PrimaryKey.Length == 1)
                return table.Rows.Find(link);
            foreach (DataRow row in table.Select(string.Format("LINK = {0}", link)))
                return row;
            return null;
        }
    }
}
