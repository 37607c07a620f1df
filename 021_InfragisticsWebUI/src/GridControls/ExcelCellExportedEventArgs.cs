#region Using directives

using Infragistics.Documents.Report;
using System.Web.UI;
using Infragistics.Excel;
#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the grid has exported the cell.
    /// </summary>
    public class ExcelCellExportedEventArgs : ExcelExportEventArgs
    {
        private WorksheetCell _worksheetCell;
        private bool _isHeaderCell;
        private bool _isFooterCell;
        private bool _isSummaryCell;
        /// <summary>
        /// Not set by the constructor; it stays null unless assigned after construction.
        /// </summary>
        private Summary _summary;

        /// <summary>
        /// Intializes a new instance of <see cref="ExcelCellExportedEventArgs"/> class.
        /// </summary>
        internal ExcelCellExportedEventArgs(Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {
            // The flags repeat those of the matching exporting event, but handlers may still
            // change them after the cell has been written.
            _worksheetCell = worksheetCell;
            _isHeaderCell = isHeader;
            _isFooterCell = isFooter;
            _isSummaryCell = isSummary;
        }

        /// <summary>
        /// Provides acees to the worksheet cell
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
        ///</summary>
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
    /// Represents caption field has exported
    /// </summary>
    public class GridFieldCaptionExportedEventArgs : ExcelCellExportedEventArgs
    {
        /// <summary>
        /// Holds the caption that produced the exported cell; it is exposed as GridCell, matching
        /// the other cell event types.
        /// </summary>
        private GridFieldCaption caption;

        /// <summary>
        /// Intializes a new instance of <see cref="GridFieldCaptionExportedEventArgs"/> class.
        /// </summary>
        public GridFieldCaptionExportedEventArgs(GridFieldCaption caption, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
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

    /// <summary>
    /// Represents cell has started exporting
    /// </summary>
    public class GridRecordItemExportingEventArgs : ExcelCellExportingEventArgs
    {
        /// <summary>
        /// The record item whose value is being written; a handler can read it before cancelling or
        /// changing the cell.
        /// </summary>
        private GridRecordItem cell;

        /// <summary>
        /// Intializes a new instance of <see cref="GridRecordItemExportingEventArgs"/> class.
        /// </summary>
        public GridRecordItemExportingEventArgs(GridRecordItem cell, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, worksheetCell, rowIndex, columnIndex, outlineLevel, isHeader, isFooter, isSummary )
        {
            this.cell = cell;
        }

        /// <summary>
        /// Provides acces to the grid cell
        /// </summary>
        public GridRecordItem GridCell
        {
            get { return cell; }
        }
    }

    /// <summary>
    /// Represents cell has exported
    /// </summary>
    public class GridRecordItemExportedEventArgs : ExcelCellExportedEventArgs
    {
        private GridRecordItem cell;

        /// <summary>
        /// Intializes a new instance of <see cref="GridRecordItemExportedEventArgs"/> class.
        /// </summary>
        public GridRecordItemExportedEventArgs(GridRecordItem cell, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, worksheetCell, rowIndex, columnIndex, outlineLevel, isHeader, isFooter, isSummary )
        {
            this.cell = cell;
        }

        /// <summary>
        /// Provides acces to the grid cell
        /// </summary>
        public GridRecordItem GridCell
        {
            get { return cell; }
        }
    }

    /// <summary>
    /// Represents summary cell has started exporting
    /// </summary>
    public class SummaryCellExportingEventArgs : ExcelCellExportingEventArgs
    {
        /// <summary>
        /// Summary cells are identified by their owning field, not by a record item, since a
        /// summary belongs to a column.
        /// </summary>
        private ControlDataField summaryCell;

        /// <summary>
        /// Intializes a new instance of <see cref="SummaryCellExportingEventArgs"/> class.
        /// </summary>
        public SummaryCellExportingEventArgs(ControlDataField summaryCell, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, worksheetCell, rowIndex, columnIndex, outlineLevel, isHeader, isFooter, isSummary )
        {
            this.summaryCell = summaryCell;
        }

        /// <summary>
        /// Provides acces to the summary cell
        /// </summary>
        public ControlDataField GridCell
        {
            get { return summaryCell; }
        }
    }

    /// <summary>
    /// Represents that the grid has exported the summary cell.
    /// </summary>
    public class SummaryCellExportedEventArgs : ExcelCellExportedEventArgs
    {
        /// <summary>
        /// The owning field of the exported summary cell, exposed as GridCell for consistency with
        /// the other types.
        /// </summary>
        private ControlDataField summaryCell;

        /// <summary>
        /// Intializes a new instance of <see cref="SummaryCellExportedEventArgs"/> class.
        /// </summary>
        public SummaryCellExportedEventArgs(ControlDataField summaryCell, Worksheet ws, WorksheetCell worksheetCell, int rowIndex, int columnIndex, int outlineLevel,
            bool isHeader, bool isFooter, bool isSummary)
            : base( ws, worksheetCell, rowIndex, columnIndex, outlineLevel, isHeader, isFooter, isSummary )
        {
            this.summaryCell = summaryCell;
        }

        /// <summary>
        /// Provides acces to the summary cell
        /// </summary>
        public ControlDataField GridCell
        {
            get { return summaryCell; }
        }
    }

    /// <summary>
    /// Represents that the worksheet has completed exporting.
    /// </summary>
    public class ExcelExportedEventArgs : ExcelExportEventArgs
    {
        /// <summary>
        /// Intializes a new instance of <see cref="ExcelExportedEventArgs"/> class.
        /// </summary>
        internal ExcelExportedEventArgs(Worksheet ws, int rowIndex, int columnIndex, int outlineLevel)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {
        }
    }
}
