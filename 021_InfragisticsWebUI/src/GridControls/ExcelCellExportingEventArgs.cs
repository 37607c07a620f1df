#region Using directives

using Infragistics.Excel;

#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the grid has started exporting the cell.
    /// </summary>
    public class ExcelCellExportingEventArgs : ExcelExportCancelEventArgs
    {
        private WorksheetCell _worksheetCell;
        private bool _isHeaderCell;
        private bool _isFooterCell;
        private bool _isSummaryCell;
        /// <summary>
        /// Never set by the constructor, so it stays null until the exporter or a handler assigns
        /// it.
        /// </summary>
        private Summary _summary;

        /// <summary>
        /// Intializes a new instance of <see cref="ExcelCellExportingEventArgs"/> class.
        /// </summary>
        public ExcelCellExportingEventArgs(Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {
            // Cell flags are copied as given; the constructor does not check them against the kind
            // of cell being exported.
            _worksheetCell = worksheetCell;
            _isHeaderCell = isHeader;
            _isFooterCell = isFooter;
            _isSummaryCell = isSummary;
        }

        /// <summary>
        /// Provides access to the cell that is currently exporting.
        /// </summary>
        public WorksheetCell WorksheetCell
        {
            get { return _worksheetCell; }
        }

        /// <summary>
        /// Determines whether the cell is header cell or not.
        /// </summary>
        public bool IsHeaderCell
        {
            get
            { return _isHeaderCell; }

            set
            { _isHeaderCell = value; }
        }

        /// <summary>
        ///Determines whether the cell is footer cell or not.
        /// </summary>
        public bool IsFooterCell
        {
            get
            { return _isFooterCell; }

            set
            { _isFooterCell = value; }
        }

        /// <summary>
        /// Determines whether the cell is summary cell or not.
        /// </summary>
        public bool IsSummaryCell
        {
            get
            { return _isSummaryCell; }

            set
            { _isSummaryCell = value; }
        }

        /// <summary>
        /// Provides access the summary
        /// </summary>
        public Summary Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }
    }

    /// <summary>
    /// Represents caption field has started to export
    /// </summary>
    public class GridFieldCaptionExportingEventArgs : ExcelCellExportingEventArgs
    {
        /// <summary>
        /// The grid caption behind this cell, exposed as GridCell so that every cell-exporting type
        /// offers the same member name.
        /// </summary>
        private GridFieldCaption caption;

        /// <summary>
        /// Intializes a new instance of <see cref="GridFieldCaptionExportingEventArgs"/> class.
        /// </summary>
        public GridFieldCaptionExportingEventArgs(GridFieldCaption caption, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, worksheetCell, rowIndex, columnIndex, outlineLevel, isHeader, isFooter, isSummary )
        {
            this.caption = caption;
        }

        /// <summary>
        /// Provides acces to the grid caption
        /// </summary>
        public GridFieldCaption GridCell
        {
            get { return caption; }
        }
    }
}
