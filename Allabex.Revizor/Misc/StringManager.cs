using System.Collections.Generic;
using System.Linq;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Strings built from lists of values.
    /// </summary>
    public static class StringManager
    {
        /// <summary>
        /// The values joined by the separator: Join(";", {1, 2}) gives "1;2".
        /// </summary>
        public static string Join<T>(string separator, IEnumerable<T> values)
        {
            return values == null ? string.Empty : string.Join(separator, values.Select(v => v == null ? string.Empty : v.ToString()).ToArray());
        }

        /// <summary>
        /// Row filter (DataTable.Select) of the rows whose LINK is not among the links; "" for no links.
        /// </summary>
        public static string GetNotWhere(List<int> links)
        {
            if (links == null || links.Count == 0)
                return string.Empty;
            return string.Format("LINK NOT IN ({0})", Join(",", links));
        }
    }
}
