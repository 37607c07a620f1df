// Stand-in for the column and summary model of the WebDataGrid (Infragistics.Web.UI.GridControls, vendor
// library not available), as far as the grid fragments' event data and settings reach it.
using System;
using System.Web.UI.WebControls;
using System.Xml;

namespace Infragistics.Web.UI.GridControls
{
	// A column of a grid.
	public class GridField
	{
		public string Key { get; set; }
		// The type of the column's values.
		public Type Type { get; set; }
		public bool Hidden { get; set; }
		public Unit Width { get; set; }
		// The display format of the column's values, e.g. "{0:d}".
		public string DataFormatString { get; set; }

		public string FormattedString(object value)
		{
			if (value == null || value == DBNull.Value)
				return string.Empty;
			return string.IsNullOrEmpty(DataFormatString) ? Convert.ToString(value) : string.Format(DataFormatString, value);
		}
	}

	public enum SummaryType
	{
		Count,
		Custom
	}

	// One summary (count, custom, ...) shown for a column.
	public class Summary
	{
		public Summary(SummaryType summaryType)
		{
			SummaryType = summaryType;
		}

		public SummaryType SummaryType { get; private set; }
		public string CustomSummaryName { get; set; }
	}

	// The summaries of one column.
	public class ColumnSummaryInfo
	{
		public string ColumnKey { get; set; }
	}

	public static class GridBehaviorEvents
	{
		// Writes the xml of a filter list item.
		public delegate void RenderFilterItemXml(XmlTextWriter writer);
	}
}
