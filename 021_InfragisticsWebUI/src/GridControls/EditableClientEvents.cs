using System;
using System.Web.UI;
using System.ComponentModel;
namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Client-side editing hooks shared by the row-adding behavior. Each property holds the name of
    /// a browser function that the grid calls as a cell enters or leaves edit mode.
    /// </summary>
    public class EditableClientEvents: BehaviorClientEventsBase
    {
        #region consts

		/// <summary>
		/// Slots 3 to 6 come after the base class's own event slots and must line up with the order
		/// of _namesLocal: slot 3 is the first local name, slot 6 the last.
		/// </summary>
		private const int EnteringEditModeID	= 3;
		private const int EnteredEditModeID		= 4;
		private const int ExitingEditModeID		= 5;
		private const int ExitedEditModeID		= 6;

		/// <summary>
		/// NumberOfProperties is the base count plus these four local events, 3 + 4 = 7. A subclass
		/// adding events would start its own ids at 7.
		/// </summary>
		private const int NumberOfPropertiesLocal = 4;
		protected const int NumberOfProperties = 7;

        #endregion //consts

        #region constructor

        public EditableClientEvents(WebDataGrid owner, bool trackViewState)
			: base(owner, trackViewState)
		{
            // Registers the four local event names after the base names, so the positions match
            // the ids 3 to 6 used by the property getters and setters.
            this.AddNames(_namesLocal);
		}

        #endregion //constructor

        #region public properties


        /// <summary>
		/// Gets or sets the name of a client-side javascript function that will be executed when you enter edit mode in a cell.
		/// SwitchToDesignView/
		/// ClientSideEventArguments('sender','Infragistics.Web.UI.WebDataGrid','eventArgs','Infragistics.Web.UI.CancelEditModeEventArgs')
		/// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_EnteringEditMode")]
		[DefaultValue("")]
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelEditModeEventArgs")]
        [NotifyParentProperty(true)]
        public string EnteringEditMode
		{
			get
			{
				return this.GetProperty(EnteringEditModeID);
			}
			set
			{
				this.SetProperty(EnteringEditModeID, value);
			}
		}

        /// <summary>
        /// Gets or sets the name of a client-side javascript function that will be executed after you enter edit mode in a cell.
        /// SwitchToDesignView/
        /// ClientSideEventArguments('sender','Infragistics.Web.UI.WebDataGrid','eventArgs','Infragistics.Web.UI.EditModeEventArgs')
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.EditModeEventArgs")]
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_EnteredEditMode")]
		[DefaultValue("")]
        [NotifyParentProperty(true)]
        public string EnteredEditMode
		{
			get
			{
				return this.GetProperty(EnteredEditModeID);
			}
			set
			{
				this.SetProperty(EnteredEditModeID, value);
			}
		}

        /// <summary>
        /// Gets or sets the name of a client-side javascript function that will be executed when you exit edit mode in a cell.
        /// SwitchToDesignView/
        /// ClientSideEventArguments('sender','Infragistics.Web.UI.WebDataGrid','eventArgs','Infragistics.Web.UI.CancelEditModeEventArgs')
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelEditModeEventArgs")]
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_ExitingEditMode")]
		[DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ExitingEditMode
		{
			get
			{
				return this.GetProperty(ExitingEditModeID);
			}
			set
			{
				this.SetProperty(ExitingEditModeID, value);
			}
		}

        /// <summary>
        /// Gets or sets the name of a client-side javascript function that will be executed after you exit edit mode in a cell.
        /// SwitchToDesignView/
        /// ClientSideEventArguments('sender','Infragistics.Web.UI.WebDataGrid','eventArgs','Infragistics.Web.UI.EditModeEventArgs')
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.EditModeEventArgs")]
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_ExitedEditMode")]
		[DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ExitedEditMode
		{
			get
			{
				return this.GetProperty(ExitedEditModeID);
			}
			set
			{
				this.SetProperty(ExitedEditModeID, value);
			}
		}

        #endregion //public properties

        #region overrides

		/// <summary>
		/// Leaves the postback choice to the base class for every event index, including the four
		/// local ones.
		/// </summary>
		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			return base.PostBackAction(indexOfClientEventName);
		}

        #endregion //overrides

        #region names

        /// <summary>
        /// The order here must match EnteringEditModeID through ExitedEditModeID, because AddNames
        /// appends these names in this sequence.
        /// </summary>
        private static string[] _namesLocal = new string[] { "EnteringEditMode", "EnteredEditMode", "ExitingEditMode", "ExitedEditMode" };

        #endregion //names
    }
}
