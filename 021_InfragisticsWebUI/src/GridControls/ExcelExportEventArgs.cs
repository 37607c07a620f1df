#region Using directives

using System;
using Infragistics.Documents.Report;
using System.Web.UI;
using Infragistics.Excel;
#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that the workbook has exported.
    /// </summary>
    public class ExcelExportEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the cancelable variants, these values cannot be changed once the event is raised,
        /// because the worksheet has already been written.
        /// </summary>
        private Worksheet _worksheet;
        private int _currentRowIndex;
        private int _currentColumnIndex;
        private int _currentOutlineLevel;

        /// <summary>
        /// Internal, so only the grid's exporter can raise post-export events.
        /// </summary>
        internal ExcelExportEventArgs(Worksheet ws, int rowIndex, int columnIndex, int outlineLevel)
        {
            _worksheet = ws;
            _currentRowIndex = rowIndex;
            _currentColumnIndex = columnIndex;
            _currentOutlineLevel = outlineLevel;
        }

        /// <summary>
        /// Gets the Worksheet.
        /// </summary>
        public Worksheet Worksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        /// Gets the CurrentRowIndex.
        /// </summary>
        public int CurrentRowIndex
        {
            get { return _currentRowIndex; }
        }

        /// <summary>
        /// Gets the CurrentColumnIndex.
        /// </summary>
        public int CurrentColumnIndex
        {
            get { return _currentColumnIndex; }
        }

        /// <summary>
        /// Gets the CurrentOutlineLevel.
        /// </summary>
        public int CurrentOutlineLevel
        {
            get { return _currentOutlineLevel; }
        }
    }
}
