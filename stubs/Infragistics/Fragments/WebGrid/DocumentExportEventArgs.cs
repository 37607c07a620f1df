// Stand-in for the row event data of Infragistics.WebUI.UltraWebGrid.DocumentExport (vendor library not available):
// the grid row (or header/footer rows) being written and the report table that receives it.
using System;
using Infragistics.Documents.Report.Table;

namespace Infragistics.WebUI.UltraWebGrid.DocumentExport
{
	public class DocumentRowEventArgs : EventArgs
	{
		public DocumentRowEventArgs(UltraGridRow gridRow, ITable containingTable)
		{
			GridRow = gridRow;
			ContainingTable = containingTable;
		}

		public UltraGridRow GridRow { get; private set; }
		public ITable ContainingTable { get; private set; }
	}

	public class MarginRowEventArgs : EventArgs
	{
		public MarginRowEventArgs(RowsCollection rows, ITable containingTable)
		{
			Rows = rows;
			ContainingTable = containingTable;
		}

		public RowsCollection Rows { get; private set; }
		public ITable ContainingTable { get; private set; }
	}
}
