using Infragistics.Documents.Report.Table;
using System.Web;

namespace Infragistics.WebUI.UltraWebGrid.DocumentExport
{
    /// <summary>
    /// Holds event data associated with <see cref="DocumentExport.RowExporting"/> event.
    /// </summary>
    /// <seealso cref="DocumentRowEventArgs"/>
    /// <seealso cref="DocumentCellFormattingEventArgs"/>
    /// <seealso cref="DocumentExport.RowExported"/>
    /// <seealso cref="DocumentExport.RowExporting"/>
    public class RowExportingEventArgs : DocumentRowEventArgs
    {
        /// <summary>
        /// Starts false: the row is written unless a handler sets Cancel to true.
        /// </summary>
        private bool cancel;

        /// <summary>
        /// The grid row and target table pass straight to the base; this type adds only the cancel
        /// flag.
        /// </summary>
        public RowExportingEventArgs(UltraGridRow gridRow, ITable containingTable)
			: base(gridRow, containingTable)
		{
		}

        /// <summary>
        /// Determines whether the row content will be exported.
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
