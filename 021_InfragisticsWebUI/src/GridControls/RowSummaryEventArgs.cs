namespace Infragistics.Web.UI.GridControls
{
    using System;

    #region UnhandledCustomSummaryException

    /// <summary>
    /// Exception that is thrown when a custom summary is not handled.
    /// </summary>
    public class UnhandledCustomSummaryException : Exception
    {
        /// <summary>
        /// Kept so a handler catching the exception can tell which column's custom summary went
        /// unanswered.
        /// </summary>
        private string _columnKey;
        /// <summary>Creates new instance of the class.</summary>
        public UnhandledCustomSummaryException(string message, string columnKey)
            : base(message)
        {
            this._columnKey = columnKey;
        }

        /// <summary>
        /// Gets the key of the column in which the summary is calculated.
        /// </summary>
        public string ColumnKey
        {
            get { return this._columnKey; }
        }
    }

    #endregion // UnhandledCustomSummaryException

    #region CustomSummaryEventArgs

    /// <summary>
    /// Provides data for custom summary events.
    /// </summary>
    public class CustomSummaryEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Both values are fixed at construction and exposed read-only.
        /// </summary>
        private ColumnSummaryInfo _columnSummaryInfo;
        private Summary _summary;
        #endregion // Private Members

        #region Constructor

        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        public CustomSummaryEventArgs(ColumnSummaryInfo columnSummaryInfo, Summary summary)
        {
            this._columnSummaryInfo = columnSummaryInfo;
            this._summary = summary;
        }
        #endregion // Constructor

        /// <summary>
        /// The column's summary information for which the summary is being calculated.
        /// </summary>
        public ColumnSummaryInfo ColumnSummaryInfo
        {
            get { return this._columnSummaryInfo; }
        }

        /// <summary>
        /// The summary being calculated, which for custom summaries identifies the requested
        /// calculation.
        /// </summary>
        public Summary Summary
        {
            get { return this._summary; }
        }
    }

    #endregion // CustomSummaryEventArgs

    #region SummaryEventArgs

    /// <summary>
    /// Provides data for summary events, including the calculated summary value.
    /// </summary>
    public class SummaryEventArgs : CustomSummaryEventArgs
    {
        #region Private Members

        private object _summaryValue;
        #endregion // Private Members

        #region Constructor

        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        public SummaryEventArgs(ColumnSummaryInfo columnSummaryInfo, Summary summary, object summaryValue)
            : base(columnSummaryInfo, summary)
        {
            this._summaryValue = summaryValue;
        }
        #endregion // Constructor

        /// <summary>
        /// The calculated result. It is typed as object because different summary types produce
        /// different value types.
        /// </summary>
        public object SummaryValue
        {
            get { return _summaryValue; }
        }
    }
    
    #endregion // SummaryEventArgs
}
