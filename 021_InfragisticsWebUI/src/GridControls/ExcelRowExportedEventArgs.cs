#region Using directives

using Infragistics.Excel;

#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the grid has exported the row.
    /// </summary>
    public class ExcelRowExportedEventArgs : ExcelExportEventArgs
    {
        /// <summary>
        /// The header and footer fields are declared in a different order from the exporting type,
        /// but the constructor maps each parameter by name.
        /// </summary>
        private WorksheetRow _worksheetRow;
        private bool _isFooterRow;
        private bool _isHeaderRow;
        private bool _isSummaryRow;

        /// <summary>
        /// Intializes a new instance of <see cref="ExcelRowExportedEventArgs"/>
        /// </summary>
        internal ExcelRowExportedEventArgs(Worksheet ws, WorksheetRow worksheetRow, int rowIndex, 
            int columnIndex, int outlineLevel, bool isHeader, bool isFooter, bool isSummary)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {
            // The row is already written, so changing these flags affects only later handlers, not
            // the worksheet.
            _worksheetRow = worksheetRow;
            _isFooterRow = isFooter;
            _isHeaderRow = isHeader;
            _isSummaryRow = isSummary;
        }

        /// <summary>
        /// Provides access to the row that is currently exporting.
        /// </summary>
        public WorksheetRow WorksheetRow
        {
            get { return _worksheetRow; }
        }

        /// <summary>
        /// Determines whether the row is header row or not.
        /// </summary>
        public bool IsHeaderRow
        {
            get
            { return _isHeaderRow; }

            set
            { _isHeaderRow = value; }
        }

        /// <summary>
        /// Determines whether the row is footer row or not.
        /// </summary>
        public bool IsFooterRow
        {
            get
            { return _isFooterRow; }

            set
            { _isFooterRow = value; }
        }

        /// <summary>
        /// Determines whether the row is summary row or not.
        /// </summary>
        public bool IsSummaryRow
        {
            get
            { return _isSummaryRow; }

            set
            { _isSummaryRow = value; }
        }
    }
}
