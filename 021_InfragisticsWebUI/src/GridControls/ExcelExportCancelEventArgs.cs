/*
 * Carries the worksheet and the current row, column and outline level for export events that a
 * handler can cancel through the inherited Cancel flag. The values are set once at construction
 * and are read-only at this level.
 */
#region Using directives
using System.ComponentModel;
using Infragistics.Excel;
#endregion Using directives

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents that Worksheet has exported.
    /// </summary>
    public class ExcelExportCancelEventArgs : CancelEventArgs
    {
        private Worksheet _worksheet;
        /// <summary>
        /// Protected so that ExcelExportingEventArgs can add a setter, which leaves the value
        /// unchanged when given a negative number.
        /// </summary>
        protected int _currentRowIndex;
        private int _currentColumnIndex;
        private int _currentOutlineLevel;

        /// <summary>
        /// Internal, so instances come from derived classes or from code within this assembly.
        /// </summary>
        internal ExcelExportCancelEventArgs(Worksheet ws, int rowIndex, int columnIndex, int outlineLevel)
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
