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
    public class MarginRowExportingEventArgs : MarginRowEventArgs
    {
        /// <summary>
        /// Starts false: the header or footer rows are written unless a handler sets Cancel to
        /// true.
        /// </summary>
        private bool cancel;

        /// <summary>
        /// Takes the whole rows collection, so one Cancel flag covers the entire header or footer
        /// group.
        /// </summary>
        public MarginRowExportingEventArgs(RowsCollection rows, ITable containingTable)
            : base(rows, containingTable)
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
