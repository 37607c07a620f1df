using System;
using Infragistics.Web.UI.Framework;
using System.ComponentModel;
using System.Web.UI;
using System.Runtime.CompilerServices;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Object containing information about multi-line properties (only used when Mode=MultiLine)
    /// </summary>
    public class MultiLine : ObjectBase
    {
        /// <summary>
        /// Single-letter keys into the base object's value store; a changed key would no longer
        /// match values already saved under the old one.
        /// </summary>
        private const string ColumnsID = "A";
        private const string RowsID = "B";
        private const string WrapID = "C";
        private const string OverflowID = "D";

        internal MultiLine(bool trackViewState) : base(trackViewState) { }

        /// <summary>
		/// Controls whether scrollbars should be shown or not.  (Default: Auto)
		/// </summary>
		[LocalizedDescription("LD_TextEditor_MultiLine_Overflow")]
		[DefaultValue(ContentOverflow.Auto)]
		[NotifyParentProperty(true)]
		public ContentOverflow Overflow
		{
			// Stored as an int and cast back; Auto is returned when nothing has been set.
			get { return (ContentOverflow)GetValue(OverflowID, (int)ContentOverflow.Auto); }
			set { SetValue(OverflowID, (int)value); }
        }

        /// <summary>
        ///  Gets/sets the number of text rows to display. (Default: 2)
        /// </summary>
        [LocalizedDescription("LD_TextEditor_MultiLine_Rows")]
        [DefaultValue(2)]
        [NotifyParentProperty(true)] 
        public int Rows 
        {
            // Falls back to 2 rows, which must agree with the DefaultValue attribute and with
            // IsEmpty.
            get { return GetValue(RowsID, 2); }
            set { SetValue(RowsID, value); }
        }

        /// <summary>
        /// Get/sets the number of text columns to display. (Default: 20)
        /// </summary>
        [LocalizedDescription("LD_TextEditor_MultiLine_Columns")]
        [DefaultValue(20)]
        [NotifyParentProperty(true)]
        public int Columns 
        {
            // The default of 20 must stay in step with the attribute and the check in IsEmpty.
            get { return GetValue(ColumnsID, 20); }
            set { SetValue(ColumnsID, value); }
         }

        /// <summary>
        /// Sets/Gets whether text is wrapped within the text editior or not. (Default: true)
        /// </summary>
        [LocalizedDescription("LD_TextEditor_MultiLine_Wrap")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        public bool Wrap 
        {
            get { return GetValue(WrapID, true); }
            set { SetValue(WrapID, value); }
        }

        /// <summary>
        /// Overrides the base object ToString method
        /// </summary>
        /// <returns>string indicating whether object has data (or not) or an empty string</returns>
        public override string ToString()
        {
            if (IsEmpty)
            {
                return string.Empty;
            }
            // Unlike the slider classes, there is no fallback text here when the resource is
            // missing.
            return SR.GetString("LD_HasData");
        }

        /// <summary>
        /// Indicates whether the object has any data stored.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
				if (!IsDataPossible)
					return true;
				// Empty means every property still has its default (wrap on, 20 columns, 2 rows,
				// Auto overflow), even if values were stored explicitly; changing a default means
				// changing this line too.
				return Wrap && Columns == 20 && Rows == 2 && Overflow == ContentOverflow.Auto;
            }
        }
    }
}
