/*
 * Acts as the runtime helper for a WebHierarchicalDataGrid, supplying its style roles, client
 * script descriptor, view state and client state. SaveViewState packs the base state, the expand
 * and collapse buttons and the grouping settings into a four-slot list that LoadViewState reads
 * back by position. SaveClientObjects appends grouping settings, a band count and then each band;
 * LoadClientObjects reads them in that same order but only stores the band data, which
 * LoadClientStateForBands applies when called later. Client events that arrive through
 * LoadAdditionalClientState are handed to the grouping settings, and the callback action they
 * return is written back to the client by SaveClientProperties.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.EditorControls;
using System.Collections.Generic;
using Infragistics.Web.UI.Framework.AppStyling;

#endregion

namespace Infragistics.Web.UI.GridControls
{
	internal class HierarchicalGridBot : RunBot
	{
		// for Application stylesheet
		protected internal const string CssStylePrefix = "ighg_";
		protected internal const string CssFileName = "ig_hierarchicalDataGrid.css";

		public HierarchicalGridBot( IControlMain controlMain )
			: base( controlMain )
		{
			//store a reference
			this._grid = controlMain as WebHierarchicalDataGrid;
		}

		public WebHierarchicalDataGrid Grid
		{
			get
			{
				return this._grid;
			}
		}

		#region Properties

		// CHM-1991 - overriding this method because WebHierarchicalDataGrid RunBot do not use style at all
		protected override AppStyleInfo AppStyleInfo()
		{
			// Most roles carry no selector. ExpandableArea, GroupIndentCell and GroupedRow get a
			// selector built from the prefix plus the catalog's style-set placeholder; for
			// example, ExpandableArea becomes "TBODY>TR>TD.ighg_" followed by the placeholder and
			// "ExpandableArea".
			return
				new AppStyleInfo( "WebHierarchicalDataGrid", // Style-set name
									HierarchicalGridBot.CssFileName, // CSS file name
									HierarchicalGridBot.CssStylePrefix, // Class prefix
						new RoleInfo[] {
							new RoleInfo("Control", 0, null, 0 ),
							new RoleInfo("ExpandButton", -1, null, 0),
							new RoleInfo("ExpandableArea", -1,
								//	WebHierarchicalGrid - the Key column css is attached to TD in Body
								//	Attached to TD of that row when the row is Key value grid
								//
								//	<TBODY>
								//		<TR>
								//			<TD class="CSS_EXPANDABLE_AREA KEY_GRID_CLASS">
								//						OR
								//			<TD class="CSS_EXPANDABLE_AREA KEY_STYLESET_NAME-cell">
								String.Format( "TBODY>TR>TD.{0}ExpandableArea", HierarchicalGridBot.CssStylePrefix + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder) ,
								1000 ),
							new RoleInfo("ExpansionColumnHeader", -1, null, 0),
							new RoleInfo("ExpansionColumn", -1, null, 0),
							new RoleInfo("ExpansionColumnFooter", -1, null, 0),
							new RoleInfo("GroupArea", -1, null, 0),
							new RoleInfo("GroupIndentHeaderCell", -1, null, 0),
							new RoleInfo("GroupIndentFooterCell", -1, null, 0),
							new RoleInfo("GroupIndentAddNewRowCell", -1, null, 0),
							new RoleInfo("GroupIndentCell", -1,
								String.Format("TBODY>TR>TD.{0}GroupIndentCell", HierarchicalGridBot.CssStylePrefix + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder) ,
								1200),
							new RoleInfo("GroupedRow", -1,
								String.Format("TBODY>TR.{0}GroupedRow>TD", HierarchicalGridBot.CssStylePrefix + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder) ,
								1100),
							new RoleInfo("GroupedColumn", -1, null, 0),
							new RoleInfo("GroupedColumnRightEdge", -1, null, 0),
							new RoleInfo("GroupedColumnRightEdgeEnd", -1, null, 0),
							new RoleInfo("GroupedBand", -1, null, 0),
							new RoleInfo("GroupedBandRightEdge", -1, null, 0),
							new RoleInfo("ColumnGroupingTopDragIndicator", -1, null, 0),
							new RoleInfo("ColumnGroupingMiddleDragIndicator", -1, null, 0),
							new RoleInfo("ColumnGroupingBottomDragIndicator", -1, null, 0),
							new RoleInfo("GroupedColumnLeftEdge", -1, null, 0)
							}
				);
		}

		protected override StyleBot CreateStyleBot()
		{
			return new HierarchicalGridStyleBot( this.Control, this );
		}

		protected internal override void PopulateScriptDescriptor( System.Web.UI.ScriptBehaviorDescriptor descriptor )
		{
			base.PopulateScriptDescriptor( descriptor );
			descriptor.Name = this.Grid.ID;
			descriptor.Type = "Infragistics.Web.UI.WebHierarchicalDataGrid";
		}

		/// <summary>
		/// During a callback, a ContainerGrid other than this grid's own GridView is skipped here,
		/// so only the main view's script is registered; every other control goes through the base
		/// registration.
		/// </summary>
		protected override void RegisterIScriptControlScript( Control c, ArrayList scripts )
		{
			// save the container grid separately
			if ( c is ContainerGrid && this.IsCallback && c != this.Grid.GridView )
				return;

			base.RegisterIScriptControlScript( c, scripts );
		}

		

		#endregion //Properties

		#region Overrides

		public override void RegisterScriptDescriptors()
		{
			base.RegisterScriptDescriptors();

			// After the base registration, the GridView's own RunBot registers its descriptors, so
			// the child grid is described to the client together with the hierarchical grid.
			this.Grid.GridView.RunBot.RegisterScriptDescriptors();
		}


		protected override void SaveClientProperties()
		{
			WriteClientOnlyProperty( "gvId", this.Grid.GridView.ClientID );

			WriteClientOnlyProperty( "anim", this.Grid.ExpandCollapseAnimation.SaveToClient() );
			WriteClientOnlyProperty( "dataMem", this.Grid.DataMember );
			WriteClientOnlyProperty( "key", this.Grid.Key );
			WriteClientOnlyProperty( "idxAdr", ((IBand)this.Grid).BandIndexAddress );

			// Set only when LoadAdditionalClientState produced an action during this request;
			// otherwise no callback keys are sent.
			if ( _callbackAction != null )
			{
				WriteClientOnlyProperty( "cbAct", _callbackAction.Action );
				WriteClientOnlyProperty( "cbBnd", _callbackAction.BandAddress );
			}


			base.SaveClientProperties();
		}

		protected override void LoadViewState( object savedState )
		{
			// Slot order must match SaveViewState: 0 is base state, 1 the expand button, 2 the
			// collapse button, 3 the grouping settings. A null slot is skipped, so a button that
			// had no state when saved is left alone.
			ArrayList vstate = (ArrayList)savedState;

			base.LoadViewState( vstate[0] );

			if ( vstate[1] != null )
				((IStateManager)this.Grid.ExpandButton).LoadViewState( vstate[1] );
			if ( vstate[2] != null )
				((IStateManager)this.Grid.CollapseButton).LoadViewState( vstate[2] );
			if ( vstate[3] != null )
				((IStateManager)this.Grid.GroupingSettings).LoadViewState( vstate[3] );
		}

		/// <summary>
		/// The buttons are saved only when the grid reports it has them, leaving null in their
		/// slots; the grouping settings are always saved.
		/// </summary>
		protected override object SaveViewState()
		{
			return
				new ArrayList( new object[] { 
					base.SaveViewState(),
					this.Grid.HasExpandButton ? ((IStateManager)this.Grid.ExpandButton).SaveViewState() : null,
					this.Grid.HasCollapseButton ? ((IStateManager)this.Grid.CollapseButton).SaveViewState() : null,
					((IStateManager)this.Grid.GroupingSettings).SaveViewState() } );
		}

		protected override bool SupportsAjaxIndicator
		{
			get
			{
				return true;
			}
		}

		protected override void SaveClientObjects( ArrayList propertyObjectList )
		{
			// The order of entries appended here is the order LoadClientObjects reads them in, so
			// both must change together.
			base.SaveClientObjects( propertyObjectList );

			propertyObjectList.Add( this.Grid.GroupingSettings );

			// save count of bands
			BandsCountObj countObj = new BandsCountObj();
			countObj.Count = this.Grid.Bands.Count;
			propertyObjectList.Add( countObj );

			// save hierarchy
			foreach ( Band b in this.Grid.Bands)
			{
				propertyObjectList.Add( b );
			}
		}

		protected override int LoadClientObjects( object[] objects )
		{
			// i is the first entry after those the base consumed; if the base used 3 entries,
			// grouping settings are at 3, the band count at 4 and band data from 5 onward.
			int i = base.LoadClientObjects( objects );

			//     load grouping settings state
			( this.Grid.GroupingSettings as IClientState ).LoadClientState( objects[i] as object[] );
			i++;

			// get count of bands
			BandsCountObj countObj = new BandsCountObj();
			( countObj as IClientState ).LoadClientState( objects[i] as object[] );
			i++;

			// the bands are now loaded after the grid is populated

			// save the rest of the bands for later use
			if ( countObj.Count > 0 )
			{
				// The stored band count sizes the buffer, so one entry is copied per band the
				// client reported, starting at index i.
				_bandsObjectData = new object[countObj.Count];
				for ( int j = 0; j < _bandsObjectData.Length; j++ )
				{
					_bandsObjectData[j] = objects[i + j] as object[];
				}
			}

			// return the new index
			return i + this.Grid.Bands.Count;

		}

		protected override bool DeferLoadPostDataProcessing
		{
			get
			{
				return true;
			}
		}

		internal void LoadClientStateForBands()
		{
			// Returns early when the grid is hidden or no band data was stored. The loop stops at
			// the shorter of the two lengths, so surplus bands or surplus stored entries are
			// ignored.
			if ( this.Grid.Visible == false || _bandsObjectData == null || _bandsObjectData.Length == 0 )
				return;

			// load client objects for bands
			for ( int i = 0; i < Grid.Bands.Count && i < _bandsObjectData.Length; i++ )
			{
				( Grid.Bands[i] as IClientState ).LoadClientState( _bandsObjectData[i] as object[] );
			}
		}

		protected override void LoadAdditionalClientState( object state )
		{
			base.LoadAdditionalClientState( state );

			// load and process data for the event through the event dispatcher
			try
			{
				object[] args = state as object[];

				// Each entry is expected to be a dictionary whose "type" names the event and whose
				// optional "value" holds the argument dictionary. Each event is processed in order
				// and overwrites _callbackAction, so the last processed event decides what
				// SaveClientProperties sends.
				foreach ( object eventDesc in args )
				{
					Dictionary<string, object> eventArgs = eventDesc as Dictionary<string, object>;
					Dictionary<string, object> arguments = null;

					if ( eventArgs.ContainsKey( "value" ) )
						arguments = eventArgs["value"] as Dictionary<string, object>;

					string eventName = null;

					if ( eventArgs.ContainsKey( "type" ) )
						eventName = eventArgs["type"] as string;

					if ( eventName != null && eventArgs != null )
					{
						_callbackAction = Grid.GroupingSettings.ProcessCallBack( Grid, eventName, arguments );
					}
				}
			}
			catch ( Exception )
			{
				// handle the exception only if an error template is specified
				// or the control cannot otherwise handle it (such as validator framework)
				if ( Grid.GridView.HasErrorTemplate && (!Grid.EnableAjax ) )
				{
					// The exception is swallowed only in this branch, after the GridView is
					// flagged as in error.
					Grid.GridView.IsError = true;
				}
				else
				{
					// not for us - throw the exception
					throw;
				}
			}
		}

		#endregion //Overrides
		#region Fields

		private WebHierarchicalDataGrid _grid;
		/// <summary>
		/// Per-band client state held between LoadClientObjects and LoadClientStateForBands; null
		/// when the client sent no bands.
		/// </summary>
		object[] _bandsObjectData;
		WHDG_CallBackAction _callbackAction;

		#endregion // Fields

		internal bool TreatEditorProvidersAsCallBack
		{
			get
			{
				// Mirrors IsCallback, so editor providers take the callback path exactly when this
				// request is a callback.
				return this.IsCallback;
			}
		}
	}
}
