#region Using directives
using Infragistics.Documents.Report;
using System.Web.UI;
using Infragistics.Excel;
#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the grid has started exporting the worksheet.
    /// </summary>
    public class ExcelExportingEventArgs : ExcelExportCancelEventArgs
    {
        /// <summary>
        /// Intializes a new instance of <see cref="ExcelExportingEventArgs"/> class.
        /// </summary>
        public ExcelExportingEventArgs(Worksheet ws, int rowIndex, int columnIndex, int outlineLevel)
            : base( ws, rowIndex, columnIndex, outlineLevel )
        {
        }

        /// <summary>
        /// Gets the CurrentRowIndex.
        /// </summary>
        public new int CurrentRowIndex
        {
            get
            { return _currentRowIndex; }

            // Negative values are ignored silently, so the row index never drops below zero
            // through this setter.
            set
            {
                // Setting the row here lets a handler choose the worksheet row where the export
                // begins, before any row is written.
                if( value >= 0 )
                    _currentRowIndex = value;
            }
        }
    }    
}
