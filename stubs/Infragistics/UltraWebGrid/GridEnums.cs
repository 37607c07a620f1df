// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebGrid enumerations
// that the application and the WebCombo part (027) use. Written from the callers in this repo only.
namespace Infragistics.WebUI.UltraWebGrid
{
	public enum AllowUpdate { NotSet, Yes, No, RowTemplateOnly }
	public enum AllowSorting { NotSet, No, Yes, OnClient }
	public enum AllowSizing { NotSet, Fixed, Free }
	public enum AllowGroupBy { NotSet, Yes, No }
	public enum AllowAddNew { NotSet, Yes, No }
	public enum AllowDelete { NotSet, Yes, No }
	public enum ShowMarginInfo { NotSet, Yes, No }
	public enum SortIndicator { NotSet, None, Ascending, Descending, Disabled }
	public enum SortingAlgorithm { NotSet, Default, Maintain, OrdinalIgnoreCase, CustomInternal }
	public enum ColumnType { NotSet, Custom, CheckBox, DropDownList, Button, HyperLink }
	public enum RowSelectors { NotSet, Yes, No }
	public enum ScrollBarView { Both, Horizontal, Vertical, None }
	public enum ShowFilterString { NotSet, Always, Never }
	public enum IndentationType { NotSet, FirstColumn, MultiRow, Outlook }
	public enum StationaryMargins { No, Header, Footer, HeaderAndFooter }
	public enum RowFilterMode { NotSet, AllRowsInBand, SiblingRowsOnly }
	public enum RowFiltering { NotSet, Yes, No }
	public enum ViewType { NotSet, Flat, Hierarchical, OutlookGroupBy }
	public enum HeaderClickAction { NotSet, Select, SortSingle, SortMulti }
	public enum BorderCollapse { NotSet, Collapse, Separate }
	public enum UltraGridLines { NotSet, None, Horizontal, Vertical, Both }
	public enum TableLayout { Auto, Fixed }
	public enum XmlLoadOnDemandType { NotSet, ClientSide, XmlHttp, Synchronous }
	public enum FilterComparisionOperator
	{
		All, Equals, EqualsTo = Equals, NotEqual, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, Like, NotLike, Contains, StartsWith, EndsWith, Empty, NotEmpty
	}
}
