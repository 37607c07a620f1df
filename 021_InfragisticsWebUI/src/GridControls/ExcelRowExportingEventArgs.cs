#region Using directives

using Infragistics.Excel;

#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the grid has started exporting the row.
    /// </summary>
    public class ExcelRowExportingEventArgs : ExcelExportCancelEventArgs
    {
        private WorksheetRow _worksheetRow;
        /// <summary>
        /// Header, footer and summary are independent flags; nothing here stops more than one being
        /// set at once.
        /// </summary>
        private bool _isHeaderRow;
        private bool _isFooterRow;
        private bool _isSummaryRow;

        /// <summary>
        /// Intializes a new instance of <see cref="ExcelRowExportingEventArgs"/>
        /// </summary>
        public ExcelRowExportingEventArgs(Worksheet ws, WorksheetRow worksheetRow, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {            
            // The row flags are plain settable fields, so a handler may relabel a row as header,
            // footer or summary before it is written.
            _worksheetRow = worksheetRow;
            _isHeaderRow = isHeader;
            _isFooterRow = isFooter;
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
