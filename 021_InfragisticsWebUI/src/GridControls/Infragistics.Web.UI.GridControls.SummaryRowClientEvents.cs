namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Infragistics.Web.UI.Framework;


    [AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class SummaryRowClientEvents : BehaviorClientEventsBase
    {
        #region Members

        /// <summary>
        /// Property ids 3 to 8 continue the ids used by the base class, so they must stay unique
        /// and contiguous with it. Each id indexes both the stored handler name and its entry in
        /// the names list.
        /// </summary>
        private const int SummaryCalculatedID = 3;
        private const int SummaryDropdownDisplayingID = 4;
        private const int SummaryDropdownDisplayedID = 5;
        private const int SummaryDropdownHidingID = 6;
        private const int SummaryDropdownHiddenID = 7;
        private const int CalculateCustomSummaryID = 8;
        /// <summary>
        /// Six local events, one per constant from 3 to 8; the list added in the constructor must
        /// have the same count.
        /// </summary>
        private const int NumberOfPropertiesLocal = 6;

        /// <summary>
        /// The number of properties associated with the behavior.
        /// </summary>
        protected const int NumberOfProperties = 9;

        /// <summary>
        /// The summary row this event set belongs to, fixed at construction.
        /// </summary>
        private SummaryRow _gridSummaryRow;
        #endregion // Members

        #region Properties

        #region Internal

        private SummaryRow SummaryRow
        {
            get
            {
                return this._gridSummaryRow;
            }
        }

        #endregion // Internal

        #region Browsable

        /// <summary>
        /// Returns/sets a script block name which is passed to the SummaryCalculated delegate. 
        /// This event is triggered when the Summaries are recalculated. It can happen when the grid is loaded, paging is executed, or a record is edited. 
        /// </summary>
        [LocalizedDescription("LD_CV_SummaryCalculated")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", 
            "Infragistics.Web.UI.SummaryCalculatedArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string SummaryCalculated
        {
            // Returns the name of the browser script function to run; an empty string means no
            // handler is attached.
            get { return this.GetProperty(SummaryCalculatedID); }
            set
            {
                this.SetProperty(SummaryCalculatedID, value);
            }
        }

        /// <summary>
        /// Returns/sets a script block name which is passed to the SummaryDropdownDisplaying delegate. 
        /// This event is triggered when the summary options drop down is going to popup. This will allow the end user to programmatically add select options to the drop down.
        /// </summary>
        [LocalizedDescription("LD_CV_SummaryDropdownDisplaying")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs",
            "Infragistics.Web.UI.CancelDropDownEventArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string SummaryDropdownDisplaying
        {
            get { return this.GetProperty(SummaryDropdownDisplayingID); }
            set
            {
                this.SetProperty(SummaryDropdownDisplayingID, value);
            }
        }

        /// <summary>
        /// Returns/sets a script block name which is passed to the SummaryDropdownDisplayed delegate. 
        /// This event is triggered when the summary options drop down is popped up. This will allow the end user to programmatically modify the drop down.
        /// </summary>
        [LocalizedDescription("LD_CV_SummaryDropdownDisplayed")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs",
            "Infragistics.Web.UI.DropDownEventArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string SummaryDropdownDisplayed
        {
            get { return this.GetProperty(SummaryDropdownDisplayedID); }
            set
            {
                this.SetProperty(SummaryDropdownDisplayedID, value);
            }
        }

        /// <summary>
        /// Returns/sets a script block name which is passed to the SummaryDropdownHiding delegate. 
        /// This event is triggered when the summary options drop down is going to hide. This will allow the end user to programmatically cancel the dropdown hiding.
        /// </summary>
        [LocalizedDescription("LD_CV_SummaryDropdownHiding")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs",
            "Infragistics.Web.UI.CancelDropDownEventArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string SummaryDropdownHiding
        {
            get { return this.GetProperty(SummaryDropdownHidingID); }
            set
            {
                this.SetProperty(SummaryDropdownHidingID, value);
            }
        }

        /// <summary>
        /// Returns/sets a script block name which is passed to the SummaryDropdownHidden delegate. 
        /// This event is triggered when the summary options drop down is hidden.
        /// </summary>
        [LocalizedDescription("LD_CV_SummaryDropdownHidden")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs",
            "Infragistics.Web.UI.DropDownEventArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string SummaryDropdownHidden
        {
            get { return this.GetProperty(SummaryDropdownHiddenID); }
            set
            {
                this.SetProperty(SummaryDropdownHiddenID, value);
            }
        }

        /// <summary>
        /// Returns/sets a script block name which is passed to the CalculateCustomSummary delegate when the "Custom" option is selected in the summary options drop down.
        /// </summary>
        [LocalizedDescription("LD_CV_CalculateCustomSummary")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs",
            "Infragistics.Web.UI.CalculateCustomSummaryArgs")]
        [SwitchToDesignView(true)]        
        [NotifyParentPropertyAttribute(true), DefaultValue("")]
        public string CalculateCustomSummary
        {
            get { return this.GetProperty(CalculateCustomSummaryID); }
            set
            {
                this.SetProperty(CalculateCustomSummaryID, value);
            }
        }
        #endregion // Browsable

        #endregion // Properties

        #region Methods

        #region Public
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryRowClientEvents"/> class. 
        /// </summary>
        public SummaryRowClientEvents(WebDataGrid owner, SummaryRow gridSummaryRow, bool trackViewState)
            : base(owner, trackViewState)
        {
            // Names are appended in the same order as the ids 3 to 8, so reordering this array
            // breaks the pairing of an id with its client event name.
            this.AddNames(_namesLocal);
            this._gridSummaryRow = gridSummaryRow;
        }

        #endregion // Public

        #region Protected

        /// <summary>
        /// Order matters: entry k corresponds to id k + 3, from SummaryCalculated at 3 up to
        /// CalculateCustomSummary at 8.
        /// </summary>
        private static string[] _namesLocal =
        {
            "SummaryCalculated",
            "SummaryDropdownDisplaying",
            "SummaryDropdownDisplayed",
            "SummaryDropdownHiding",
            "SummaryDropdownHidden",
            "CalculateCustomSummary"
        };

        #endregion // Protected

        #endregion // Methods
    }
}
