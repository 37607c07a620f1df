// Stand-in for Infragistics.Documents.Report.Table.ITable (vendor document library not available):
// a table of a report document; rows are added by the exporters.
namespace Infragistics.Documents.Report.Table
{
	public partial interface ITable
	{
	}
}
