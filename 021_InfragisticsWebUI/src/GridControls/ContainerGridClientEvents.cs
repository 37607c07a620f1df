#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.Web;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;

#endregion

namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Encapsulates all of the client-side events that are supported by the Ig_Grid.
	/// </summary>
	/// <seealso cref="Infragistics.Web.UI.GridControls.GridControl.ClientEvents"/>
	public class ContainerGridClientEvents : GridClientEvents
	{
		#region Constants

		new private static string[] _namesLocal = new string[] 
		{
			"Populating",
			"Populated",
			"RowExpanding",
			"RowExpanded",
			"RowCollapsing",
			"RowCollapsed",
			"GroupedRowExpanding",
			"GroupedRowExpanded",
			"GroupedRowCollapsing",
			"GroupedRowCollapsed",
			"GroupedColumnsChanging",
			"GroupedColumnsChanged"
		};

			private const int PopulatingID				= 16;
			private const int PopulatedID				= 17;
			private const int RowExpandingID			= 18;
			private const int RowExpandedID				= 19;
			private const int RowCollapsingID			= 20;
			private const int RowCollapsedID			= 21; 
			private const int GroupedRowExpandingID		= 22;
			private const int GroupedRowExpandedID		= 23;
			private const int GroupedRowCollapsingID	= 24;
			private const int GroupedRowCollapsedID		= 25;
			private const int GroupedColumnsChangingID	= 26;
			private const int GroupedColumnsChangedID	= 27;
			private const int NumberOfPropertiesLocal	= 12;

        protected new const int NumberOfProperties = 28;
		#endregion //Constants

		#region Constructor
		/// <summary>
		/// Creates a new instance of the ContainerGridClientEvents.
		/// </summary>
		/// <param name="owner">The owner of this ContainerGridClientEvents instance.</param>
		/// <param name="trackViewState">True to track ViewState, otherwise false.</param>
		public ContainerGridClientEvents( ContainerGrid owner, bool trackViewState )
			: base( owner, trackViewState )
		{
			this.AddNames( ContainerGridClientEvents._namesLocal );
		}
		#endregion //Constructor

		#region Events

		#region Tier 1

		#region Populating

		/// <summary>
		/// Name of the client-side Java Script function that should be fired by the Ig_Grid when its client-side Populating event occurs.
		/// Occurs just before the grid is populated.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsPopulating")] // CHM-959 - localized description for Populating event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelContainerGridRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string Populating
		{
			get
			{
				return this.GetProperty( PopulatingID );
			}

			set
			{
				this.SetProperty( PopulatingID, value );
			}
		}

		#endregion //Populating

		#region Populated

		/// <summary>
		/// Name of the client-side Java Script function that should be fired by the Ig_Grid when its client-side Populated event occurs.
		/// Occurs after the client-side rows have been populated.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsPopulated")] // CHM-959 - localized description for Populated event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "row", "Infragistics.Web.UI.ContainerGridRow")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string Populated
		{
			get
			{
				return this.GetProperty(PopulatedID);
			}

			set
			{
				this.SetProperty(PopulatedID, value);
			}
		}

		#endregion //Populated

		#region RowExpanding

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side RowExpanding event occurs.
		/// Occurs before a client-side row is expanded.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsRowExpanding")] // CHM-959 - localized description for RowExpanding event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelContainerGridRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string RowExpanding
		{
			get
			{
				return this.GetProperty(RowExpandingID);
			}

			set
			{
				this.SetProperty(RowExpandingID, value);
			}
		}

		#endregion //RowExpanding

		#region RowExpanded

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side RowExpanded event occurs.
		/// Occurs after a client-side row is expanded.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsRowExpanded")] // CHM-959 - localized description for RowExpanded event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.ContainerGridRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string RowExpanded
		{
			get
			{
				return this.GetProperty(RowExpandedID);
			}

			set
			{
				this.SetProperty(RowExpandedID, value);
			}
		}

		#endregion //RowExpanded

		#region RowCollapsing

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side RowCollapsing event occurs.
		/// Occurs before a client-side row is collapsed.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsRowCollapsing")] // CHM-959 - localized description for RowCollapsing event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelContainerGridRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string RowCollapsing
		{
			get
			{
				return this.GetProperty(RowCollapsingID);
			}

			set
			{
				this.SetProperty(RowCollapsingID, value);
			}
		}

		#endregion //RowCollapsing

		#region RowCollapsed

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side RowCollapsed event occurs.
		/// Occurs after a client-side row is collapsed.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsRowCollapsed")] // CHM-959 - localized description for RowCollapsed event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.ContainerGridRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string RowCollapsed
		{
			get
			{
				return this.GetProperty(RowCollapsedID);
			}

			set
			{
				this.SetProperty(RowCollapsedID, value);
			}
		}



		#endregion //RowCollapsed

		#region GroupedRowExpanding

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedRowExpanding event occurs.
		/// Occurs before a client-side grouped row is expanded.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedRowExpanding")] // CHM-959 - localized description for GroupedRowExpanding event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelGroupedRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string GroupedRowExpanding
		{
			get
			{
				return this.GetProperty(GroupedRowExpandingID);
			}

			set
			{
				this.SetProperty(GroupedRowExpandingID, value);
			}
		}

		#endregion //GroupedRowExpanding

		#region GroupedRowExpanded

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedRowExpanded event occurs.
		/// Occurs after a client-side grouped row is expanded.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedRowExpanded")] // CHM-959 - localized description for GroupedRowExpanded event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.GroupedRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string GroupedRowExpanded
		{
			get
			{
				return this.GetProperty(GroupedRowExpandedID);
			}

			set
			{
				this.SetProperty(GroupedRowExpandedID, value);
			}
		}

		#endregion //GroupedRowExpanded

		#region GroupedRowCollapsing

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedRowCollapsing event occurs.
		/// Occurs before a client-side grouped row is collapsed.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedRowCollapsing")] // CHM-959 - localized description for GroupedRowCollapsing event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelGroupedRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string GroupedRowCollapsing
		{
			get
			{
				return this.GetProperty(GroupedRowCollapsingID);
			}

			set
			{
				this.SetProperty(GroupedRowCollapsingID, value);
			}
		}

		#endregion //GroupedRowCollapsing

		#region GroupedRowCollapsed

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedRowCollapsed event occurs.
		/// Occurs after a client-side grouped row is collapsed.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedRowCollapsed")] // CHM-959 - localized description for GroupedRowCollapsed event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.GroupedRowEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string GroupedRowCollapsed
		{
			get
			{
				return this.GetProperty(GroupedRowCollapsedID);
			}

			set
			{
				this.SetProperty(GroupedRowCollapsedID, value);
			}
		}

		#endregion //GroupedRowCollapsed

		#region GroupedColumnsChanging

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedColumnsChanging event occurs.
		/// Occurs before the client-side grouped columns change.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedColumnsChanging")] // CHM-959 - localized description for GroupedColumnsChanging event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.CancelGroupedColumnsEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
#endif
		[SwitchToDesignView(true)]
		public string GroupedColumnsChanging
		{
			get
			{
				return this.GetProperty(GroupedColumnsChangingID);
			}

			set
			{
				this.SetProperty(GroupedColumnsChangingID, value);
			}
		}

		#endregion //GroupedColumnsChanging

		#region GroupedColumnsChanged

		/// <summary>
		/// Name of the client-side JavaScript function that should be fired by the grid when its client-side GroupedColumnsChanged event occurs.
		/// Occurs after the client-side grouped columns change.
		/// </summary>
		[LocalizedDescription("LD_CV_WHDGEventsGroupedColumnsChanged")] // CHM-959 - localized description for GroupedColumnsChanged event
		[Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.ContainerGrid", "eventArgs", "Infragistics.Web.UI.GroupedColumnsEventArgs")]
		[DefaultValue(""), NotifyParentProperty(true)]
#if !LITE_EDITION
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor) )]
#endif
		[SwitchToDesignView(true)]
		public string GroupedColumnsChanged
		{
			get
			{
				return this.GetProperty(GroupedColumnsChangedID);
			}

			set
			{
				this.SetProperty(GroupedColumnsChangedID, value);
			}
		}

		#endregion //GroupedColumnsChanged

		#endregion //Tier 1
		#endregion //Events

		#region Base Class Overrides
		#region PostBackAction

		/// <summary>
		/// Specifies whether or not the triggering of an event should cause a client postback.
		/// </summary>
		/// <param name="indexOfClientEventName">An integer index value that indexes into the masterList.</param>
		/// <returns>A member of the <see cref="Infragistics.Web.UI.AutoPostBackFlag"/> enumeration.</returns>
		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			WebHierarchicalDataGrid gridPrimary = ( this.Owner as ContainerGrid ).MainGrid;
			if ( indexOfClientEventName == ContainerGridClientEvents.PopulatingID &&
				gridPrimary != null &&
				gridPrimary.InitialDataBindDepth >= 0 )
			{
				if ( gridPrimary.EnableAjax)
					return AutoPostBackFlag.Async;
				else
					return AutoPostBackFlag.On;
			}

			return base.PostBackAction(indexOfClientEventName);
		}

		#endregion //PostBackAction
		#endregion //Base Class Overrides
	}
}
