using System;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Defines all the client events for the editing feature.
    /// </summary>
    public class EditingClientEvents : BehaviorClientEventsBase
    {
        /// <summary>
        /// These indexes continue after the base class's own event slots, which occupy 0 to 2. Each
        /// ID must equal the position of its name once AddNames appends _namesLocal, so the order
        /// of the array and of these constants must stay in step.
        /// </summary>
        private const int RowUpdatingID = 3;
        private const int RowUpdatedID = 4;
        private const int RowsDeletingID = 5;
        private const int RowDeletedID = 6;
        private const int RowAddingID = 7;
        private const int RowAddedID = 8;
        private const int CellValueChangingID = 9;
        private const int CellValueChangedID = 10;
        /// <summary>
        /// Count of local events, which matches the eight entries in _namesLocal.
        /// </summary>
        private const int NumberOfPropertiesLocal = 8;
        /// <summary>
        /// Total slots: the 3 base entries plus the 8 local ones, 3 + 8 = 11. It hides the base
        /// constant, so it has to grow if another event is added here.
        /// </summary>
        protected new const int NumberOfProperties = 11;

        private const string ClientSideEventEditorType = "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

        /// <summary>
        /// The order is significant. Entry k is stored at index 3 + k. For example, "RowAdding" is
        /// entry 4, which gives index 7, equal to RowAddingID.
        /// </summary>
        private static string[] _namesLocal = new string[] { 
												"RowUpdating",
                                                "RowUpdated",
                                                "RowsDeleting",
                                                "RowsDeleted",
                                                "RowAdding",
                                                "RowAdded",
                                                "CellValueChanging",
                                                "CellValueChanged"};


        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EditingClientEvents"/> class.
        /// </summary>
        public EditingClientEvents(WebDataGrid owner, bool trackViewState)
            : base(owner, trackViewState)
        {
            // The names must be registered in the constructor, before any GetProperty or
            // SetProperty call uses the indexes above.
            AddNames(_namesLocal);
        }
        #endregion Constructor

        #region Properties
        internal WebDataGrid Grid
        {
            // Uses "as", so it yields null rather than throwing when the owner is not a
            // WebDataGrid.
            get { return this.Owner as WebDataGrid; }
            set { this.Owner = value; }
        }

        private IEditingBehavior Editing
        {
            get
            {
                // With no owner there is no behavior collection to search, so callers get null.
                if (this.Owner == null)
                    return null;
                // Unlike Grid, this uses a hard cast, so an owner of another type throws here. The
                // result is null when no behavior implements IEditingBehavior.
                return (((WebDataGrid)this.Owner).Behaviors).GetBehaviorByInterface<IEditingBehavior>();
            }
        }

        #region Localized Properties

		#region RowUpdating
		/// <summary>
		/// Gets and sets the client event that is raised when a row is updating.        
		/// </summary>
		[LocalizedDescription("LD_CV_RowUpdating")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelUpdateRowEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowUpdating
		{
			get
			{
				return GetProperty(RowUpdatingID);
			}
			set
			{
				SetProperty(RowUpdatingID, value);
			}
		}
		#endregion //RowUpdating

		#region RowUpdated
		/// <summary>
		/// Gets and sets the client event that is raised After a row has been updated. 
		/// </summary>
		[LocalizedDescription("LD_CV_RowUpdated")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.RowUpdatedEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowUpdated
		{
			get
			{
				return GetProperty(RowUpdatedID);
			}
			set
			{
				SetProperty(RowUpdatedID, value);
			}
		}
		#endregion //RowUpdated

		#region RowsDeleting
		/// <summary>
		/// Gets and sets the client event that is raised when the row(s_ is deleting.        
		/// </summary>
		[LocalizedDescription("LD_CV_RowsDeleting")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelRowsDeletingEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowsDeleting
		{
			get
			{
				return GetProperty(RowsDeletingID);
			}
			set
			{
				SetProperty(RowsDeletingID, value);
			}
		}
		#endregion //RowsDeleting

		#region RowDeleted
		/// <summary>
		/// Gets and sets the client event that is raised After row(s_ have been deleted.        
		/// </summary>
		[LocalizedDescription("LD_CV_RowDeleted")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.RowsDeletedEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowDeleted
		{
			get
			{
				return GetProperty(RowDeletedID);
			}
			set
			{
				SetProperty(RowDeletedID, value);
			}
		}
		#endregion //RowDeleted


		#region RowAdding
		/// <summary>
		/// Gets and sets the client event that is raised when a row is being added.        
		/// </summary>
		[LocalizedDescription("LD_CV_RowAdding")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelAddRowEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowAdding
		{
			get
			{
				return GetProperty(RowAddingID);
			}
			set
			{
				SetProperty(RowAddingID, value);
			}
		}
		#endregion //RowAdding

		#region RowAdded
		/// <summary>
		/// Gets and sets the client event that is raised After a row has been added. 
		/// </summary>
		[LocalizedDescription("LD_CV_RowAdded")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.RowAddedEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string RowAdded
		{
			get
			{
				return GetProperty(RowAddedID);
			}
			set
			{
				SetProperty(RowAddedID, value);
			}
		}
		#endregion //RowAdded

		#region CellValueChanging
		/// <summary>
		/// Gets and sets the client event that is raised when the cell value is changing.        
		/// </summary>
		[LocalizedDescription("LD_CV_CellValueChanging")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelCellValueChangeEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string CellValueChanging
		{
			get
			{
				return GetProperty(CellValueChangingID);
			}
			set
			{
				SetProperty(CellValueChangingID, value);
			}
		}
		#endregion //CellValueChanging

		#region CellValueChanged
		/// <summary>
		/// Gets and sets the client event that is raised after the cell value is changed.        
		/// </summary>
		[LocalizedDescription("LD_CV_CellValueChanged")]
		[Editor(ClientSideEventEditorType, typeof(UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CellValueChangedEventArgs")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string CellValueChanged
		{
			get
			{
				return GetProperty(CellValueChangedID);
			}
			set
			{
				SetProperty(CellValueChangedID, value);
			}
		}
		#endregion //CellValueChanged



        #endregion Localized Properties

        #endregion //Properties

        #region Overrridden Methods

        /// <summary>
        /// Handle the autoPostBackFlag.
        /// </summary>
        /// <param name="indexOfClientEventName">The index of the client event that is being chekced</param>
        /// <returns>An <see cref="AutoPostBackFlag"/> value indicating the data grid postback type.</returns>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            // An update posts back only when a server-side RowUpdating or RowUpdated handler is
            // attached. Otherwise it falls through to the base decision, and the edit can stay on
            // the client.
            if (indexOfClientEventName == RowUpdatingID)
            {
                // This relies on Editing being non-null, so an editing behavior must be present
                // whenever the RowUpdating index is checked.
                if (Editing.HasRowUpdatingHandled || Editing.HasRowUpdatedHandled)
                {
                    // With AJAX enabled the post is asynchronous; otherwise it is a full postback.
                    if (Grid.EnableAjax)
                        return AutoPostBackFlag.Async;
                    return AutoPostBackFlag.On;
                }
            }
            // Deletes always go to the server, whether or not handlers exist. The only choice is
            // async versus full postback.
            if (indexOfClientEventName == RowsDeletingID)
            {
                if (Grid.EnableAjax)
                    return AutoPostBackFlag.Async;
                return AutoPostBackFlag.On;
            }
            // Adding a row always posts back, like deleting, and uses async when the grid has AJAX
            // enabled.
            if (indexOfClientEventName == RowAddingID)
            {
                if (Grid.EnableAjax)
                    return AutoPostBackFlag.Async;
                return AutoPostBackFlag.On;
            }
            // Every other event, including the *ed events and the cell value events, uses the base
            // class's rule.
            return base.PostBackAction(indexOfClientEventName);
        }
        #endregion Overridden Methods

    }
}
