using System;
using System.ComponentModel;
using Infragistics.Web.UI;
using Infragistics.Web.UI.GridControls;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using System.ComponentModel.Design;
using System.Collections;
using Infragistics.Web.UI.Framework.Data;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.GridControls
{
	#region Doc Gen Tags
	/// <summary>
	/// Holds the Behaviors and event handlers for Editing in a 
	/// WebDataGrid or Band.
	/// </summary>
	#endregion // Doc Gen Tags
	[LocalizedDescription("BHVRD_EditingCore")]
	[Infragistics.Web.UI.Framework.LocalizedDisplayName("BHVR_EditingCore")]
	public class EditingCore : GridBehaviorContainer, IEditingBehavior, IBehaviorInterface, IInheritableBehavior, IHierarchicalBehavior, IEmptyRowIslands
	{
		#region Constants specific to Editing

		/// <summary>
		/// The tag id of editing behavior.
		/// </summary>
		internal const string BehaviorName = "EditingCore";

		// for enabling/disabling inheritance from GridView to Band
		private const string EnableInheritanceID = "EC0";

		// for the enabling of Ajax editing
		private const string ENABLE_AJAX_EDITING = "EC0";

		// for the check to determine whether or not we
		// send the control off to the CRUD for our EditModes
		private const string AUTO_CRUD = "EC1";

		#endregion // Constants specifc to Editing

		#region Member Variables

		// for determining whether to focus the editor for a row
		private bool _focus;

		// on restore state these are the row ids that are in the updated state.
		private List<string> _exemptedRowIDPairs;

		// These contain the IDs of the rows that cannot be deleted.
		private List<IDPair> _deletionExemptRowIDs;

		// saved off for the response object sent to the client.
		private List<IDPair> _updatedRowIDs;

		private IDPair _updatedRowID;
		private IDPair _addedRowID;
		private IDPair _deletedRowID;

		private bool _shouldFireClientSideDeletedEvent;
		private bool _shouldFireClientSideAddedEvent;

		private bool _isAjaxPostback;

		#endregion // Member Variables

		#region Overridden Methods

		/// <summary>
		/// Handles the <see cref="Control.Load"/> event.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
			EditingClientEvents.Grid = base.Grid;
		}

		/// <summary>
		/// Creates the Behaviors object for this instance. 
		/// </summary>
		protected override GridBehaviorCollection CreateBehaviors()
		{
			EditingBehaviorCollection result = new EditingBehaviorCollection(this, (this.OwnerCollection != null ? this.OwnerCollection.ControlMain : null));
			result.Owner = this;

			if (this.IsTrackingViewState)
			{
				// set the ViewState new behaviors
				((IStateManager)result).TrackViewState();
			}
			return result;
		}

		#region Name

		/// <summary>
		/// Gets the identifier of this <see cref="GridBehavior"/> object.
		/// </summary>
		/// <value></value>
		public override string Name
		{
			get
			{
				return BehaviorName;
			}
		}

		#endregion //Name

		#endregion // Overridden Methods


		#region Properties

		#region Public Properties

		#region AutoCRUD

		#region Doc Gen Tags
		/// <summary>
		/// Property that is used to determine whether the Row updating, adding, and deleting should be handled
		/// by the dataview associated with the WebDataGrid/WebHierarchicalDataGrid/Band. If it is set to false,
		/// then the RowUpdating, RowAdding, and RowDeleting events need to be handled, or else the changes will not be reflected.
		/// </summary>
		#endregion // Doc Gen Tags
		/// <summary>
		/// Gets or sets whether or not the Row manipulation methods will go directly to the DataView or display RowDeleting/RowAdding/RowUpdating events. 
		/// Set to <b>true</b> by default.
		/// If set to <b>false</b> , the Row manipulation methods won't go directly to the DataView assigned to the DataSource 
		/// and instead will fire off the RowDeleting/RowAdding/RowUpdating events with which you can only handle the CRUD 
		/// operations through code.
		/// This also gives you the capability of stopping to perform the <b>Row manipulation</b> as well with only
		/// handling the RowDeleting/RowAdding/RowUpdating.
		/// </summary>
        [LocalizedCategory("LC_Data")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
		[LocalizedDescription("LD_WDG_P_AutoCrud")]
		public bool AutoCRUD
		{
			get { return this.GetValue( AUTO_CRUD, true ); }
			set { this.SetValue( AUTO_CRUD, value ); }
		}
		#endregion // AutoCRUD
		#endregion // Public Properties

		#region Protected Properties

		#region ExemptedRows

		/// <summary>
		/// Gets a list of the rows ids that were in edit mode on restore viewstate
		/// </summary>
		/// <value>A collection of string values that are the rowIds that were in Updating mode on restore viewstate</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected List<string> ExemptedRows
		{
			get
			{
				if (this._exemptedRowIDPairs == null)
				{
					this._exemptedRowIDPairs = new List<string>();
				}
				return this._exemptedRowIDPairs;
			}
		}
		#endregion //ExemptedRows

		#endregion // Protected Properties

		#region RegisterScripts

		/// <summary>
		/// Registers the client scripts of the editing behavior and of its child behaviors.
		/// </summary>
		/// <param name="scriptReferences">The list the script references are added to.</param>
		protected override void RegisterScripts(List<ScriptReference> scriptReferences)
		{
			base.RegisterScripts(scriptReferences);
			scriptReferences.Add(ControlRunBot.ResolveScriptReference("Infragistics.Web.UI.GridControls.WebDataGrid.js", "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf", "igWebDataGridEditing.js"));
			foreach (IGridBehavior behavior in this.Behaviors)
			{
				behavior.RegisterScripts(scriptReferences);
			}
		}

		#endregion //RegisterScripts

		#region Private Properties

		#region DeletionExemptRowIDs

		/// <summary>
		/// Gets a list of the row ids whose deletion was not dispatched to the data source
		/// </summary>
		/// <value>A collection of the IDPairs of the rows that were not deleted</value>
		private List<IDPair> DeletionExemptRowIDs
		{
			get
			{
				if (this._deletionExemptRowIDs == null)
				{
					this._deletionExemptRowIDs = new List<IDPair>();
				}
				return this._deletionExemptRowIDs;
			}
		}
		#endregion //DeletionExemptRowIDs

		#region UpdatedRowIDs

		/// <summary>
		/// Gets a list of the row ids that were updated
		/// </summary>
		/// <value>A collection of the IDPairs of the rows that were updated</value>
		private List<IDPair> UpdatedRowIDs
		{
			get
			{
				if (this._updatedRowIDs == null)
				{
					this._updatedRowIDs = new List<IDPair>();
				}
				return this._updatedRowIDs;
			}
		}
		#endregion //UpdatedRowIDs

		#region ShouldFireClientSideDeletedEvent

		/// <summary>
		/// Used to determine if we should fire the client side deleted event. We set
		/// this private member to true if we need to fire the clinet side deleted event .
		/// </summary>
		/// <value>A bool value that determines whether or not we should fire off the clientside deleted event</value>
		private bool ShouldFireClientSideDeletedEvent
		{
			get
			{
				return this._shouldFireClientSideDeletedEvent && this._shouldFireClientSideDeletedEvent;
			}
		}
		#endregion //ShouldFireClientSideDeletedEvent 

		#region ShouldFireClientSideAddedEvent

		/// <summary>
		/// Used to determine if we should fire the client side Added event. 
		/// We set this private member to true if we need to fire the client side
		/// Added event .
		/// </summary>
		/// <value>A bool value that determines whether or not we should fire off the clientside Added event</value>
		private bool ShouldFireClientSideAddedEvent
		{
			get
			{
				return this._shouldFireClientSideAddedEvent && this._shouldFireClientSideAddedEvent;
			}
		}
		#endregion //ShouldFireClientSideAddedEvent 

		#endregion // Private Properties

		#endregion //Properties


		#region Methods

		#region Private Methods

		/// <summary>
		/// Called when updating values for a data source, this method prepares the value for assignment to the provided
		/// parameter field.
		/// </summary>
		/// <param name="dataSourceView">The DataSourceObjectView assigned to the Grid's DataSource property.</param>
		/// <param name="parameters">The parameter collection assigned to the relevant ParameterCollection property.</param>
		/// <param name="dataFieldName">The name of the data field.</param>
		/// <param name="data">The object representing the data.</param>
		/// <returns>The data in a format appropriate for use with the given datasource.</returns>
		protected virtual object PrepareDataForDataSource( DataSourceObjectView dataSourceView, ParameterCollection parameters, string dataFieldName, object data )
		{
			// bail out if we don't have enough information
			if ( dataSourceView == null || dataSourceView.DataAdapter == null || 
				parameters == null || string.IsNullOrEmpty( dataFieldName ) || !( dataSourceView.DataAdapter.Source is AccessDataSource ) )
				return data;

			// otherwise, change the data type of the associated parameter
			Parameter param = parameters[dataFieldName];
			
			try
			{
				// If this is an Access database we must set it to a string or the update will fail
				if ( param != null
					&& data != null
					&& data is Guid )
					return data.ToString();
			}
			catch ( System.MissingMemberException )
			{
				if ( data == null )
					return data;

				return data.ToString( );
			}

			return data;
		}

		#endregion // Private Methods

		#region Protected Methods

		/// <summary>
		/// Handles an action from one of the child behaviors as necessary
		/// </summary>
		/// <param name="actionType">Type of the action.</param>
		/// <param name="id">The id.</param>
		/// <param name="value">The value.</param>
		/// <param name="tag">The tag.</param>
		protected override void OnAction(string actionType, object id, object value, object tag)
		{
			// The AutoCRUD value is read once here, so every branch below sees the same setting
			// even if an event handler changes the property partway through.
			bool autoCRUD = this.AutoCRUD;

			if ( actionType == "UpdateRow" )
			{
				if ( autoCRUD && string.IsNullOrEmpty( this.Grid.DataKeyFields ) )
					throw new NotSupportedException( SR.GetString( "WDG_UpdatesNotSupported" ) );

				DataSourceObjectView dataSourceView = this.Grid.GetCrudDataView();

				// The client sends the row identity as a name/value dictionary, so a value of any
				// other shape fails on this cast.
				IDPair rowId = new IDPair((Dictionary<string, object>)id);

				// load associated ViewState values if available
				if ( this.Grid.EnableDataViewState )
					this.Grid.RequireDataBinding( true );
				
				GridRecord row = this.Grid.Rows.FromIDPair(rowId);

				if (row == null)
				{
					this._updatedRowID = rowId;
					Exception ex = new MissingRecordException(SR.GetString("WDG_EC_E_MissingRecord") , rowId.Key);
					
					// A row that can no longer be found is reported through UpdatingComplete, the
					// same path a finished update takes. The exception is thrown only when the
					// RowUpdated handler does not mark it as handled.
					if (!this.UpdatingComplete( 0, ex ) )
						throw ex;
				}
				
				if (row != null)
				{
					this._updatedRowID = rowId;
					// UpdatedRowIDs is written to the client as "urp" during SaveClientProperties.
					// On an AJAX callback the updated row goes back through OnCallbackRender
					// instead, so it is left out of this list.
					if (!this._isAjaxPostback)
						this.UpdatedRowIDs.Add(rowId);

					// automatic update
					object[] changes = value as object[];

					if (changes != null)
					{
						Hashtable updateValues = new Hashtable(this.Grid.Fields.Count);

						ParameterCollection parameters = dataSourceView.UpdateParameters;
						// The column values come first. The raw data item is read only when no
						// bound column produced a value, for example when no column's field is in
						// the update parameters.
						this.FillValuesOffColumns(dataSourceView, parameters, row, ref updateValues);
						if (updateValues.Count == 0)
						{
							this.FillValuesOffDataItem(dataSourceView, parameters, row, ref updateValues);
						}

						// This shallow copy is taken before the client changes are merged in, so
						// oldValues keeps the values the row had before the edit. updateValues
						// then changes on its own.
						Hashtable oldValues = updateValues.Clone() as Hashtable;
						for (int i = 0; i < changes.Length; i++)
						{
							Dictionary<string, object> changedColumn = changes[i] as Dictionary<string, object>;

							if (changedColumn != null)
							{
								// Each change carries its column identity under "colIdPair" and
								// its new value under "value".
								IDPair columnId = new IDPair((Dictionary<string, object>)changedColumn["colIdPair"]);

								ControlDataField column = this.Grid.Fields.FromIDPair(columnId); 
								// only BoundDataFields are considered "updatable"
								// (the associated column will look for a "base" column to use
								// AND the associated data field itself).
								// we also need to make sure that it is actually part of the update parameters.
								if ( column != null 
									&& column is BoundDataField 
									&& this.IsInParameters( ( column as BoundDataField ).DataFieldName, parameters, dataSourceView.DataAdapter.OldValuesParameterFormatString ) )
								{
									// Only perform the conversion of empty strings to null for database column types
									// that do not support empty strings (i.e. not string).
									if (column.Type != typeof(string) &&
									    (changedColumn["value"] is string) &&
									    changedColumn["value"].ToString() == string.Empty)
									{
										changedColumn["value"] = null;
									}

									object temp = changedColumn["value"];
									if (column.Type == typeof(DateTime) || column.Type == typeof(DateTime?))
									{
										// A client that sends no date can send the text "null".
										// This check catches that text as well as a real null.
										if (temp == null || temp.ToString().Contains("null"))
											temp = null;
										else
										{
											// ClientUTCOffset is in milliseconds. For example, an
											// offset of -18000000 moves the value back five hours.
											temp = ((DateTime)temp).AddMilliseconds(this.Grid.ClientUTCOffset);

											// perform a similar detection of dst
											// since we've coverted to UTC before
											// this if statement and we are back to 
											// "local" times from here on.
											DaylightTime dt = System.TimeZone.CurrentTimeZone.GetDaylightChanges(((DateTime)temp).Year);

											if (dt != null)
											{
												DateTime start = dt.Start;
												DateTime end = dt.End;

												// if the end time is less than the date or the
												// date is less than the start date then we know that
												// we was not using dst at the time of the date so 
												// we subtract the offset
												if (end <= (DateTime)temp || 
													(DateTime)temp < start)
													temp = ((DateTime)temp).Subtract(dt.Delta);
												// conversly we could have checked whether it was dst
												// and if so to not subtract. those values were prepopulated
												// so we instead just altered the condition accordingly.
											}
										}
									}
									try
									{
										updateValues[( column as BoundDataField ).DataFieldName] =
											DataBot.ChangeType(temp, column.Type);
									}
									catch ( InvalidCastException )
									{
										updateValues[( column as BoundDataField ).DataFieldName] = temp;
									}
								}
							}
						}
						
						// The RowUpdating event fires only after every change has been merged into
						// updateValues. A handler can therefore read or edit the final values, or
						// cancel the update.
						bool cancelAction = this.OnRowUpdating(row, updateValues, oldValues);

						this._focus = true;

						// The update is sent to the data source only when it was not cancelled,
						// when AutoCRUD or data view state is on, and when the view reports that
						// it can update.
						if (!cancelAction &&
							( autoCRUD || this.Grid.EnableDataViewState ) &&
							dataSourceView.CanUpdate )
						{
							// The DataKeyFields names are matched to DataKey values by position.
							// The key string must list the same number of fields as each row's
							// DataKey has, or the index goes out of range.
							string[] keySplit = this.Grid.DataKeyFields.Split(',');
							
							OrderedDictionary keys = new OrderedDictionary(row.DataKey.Length);
							for (int i = 0; i < row.DataKey.Length; i++)
								keys[keySplit[i].Trim()] = row.DataKey[i];

							// UpdatingComplete is passed as the callback, so RowUpdated fires with
							// _updatedRowID. That field has to be set before this call.
							dataSourceView.Update(row.DataItem, keys, updateValues, oldValues, UpdatingComplete);
						}
						else
						{
							if (autoCRUD == false)
							{
								// With AutoCRUD off, the records are cleared so the next bind
								// shows whatever the event handler wrote.
								this.Grid.RequireRecordsClear = true;
							}
						}

						if ( cancelAction )
						{
							// A cancelled update is taken out of the list sent to the client.
							// _updatedRowID is cleared so OnCallbackRender does not send the row's
							// values back.
							this.UpdatedRowIDs.Remove( this._updatedRowID );
							this._updatedRowID = null;
						}

						bool callbacksCancelled = this.Grid.BehaviorEvents.OnRowUpdated();

						if (callbacksCancelled == false)
						{
							ISorting sortBehavior = this.Grid.Behaviors.GetBehaviorByInterface<ISorting>();
							Filtering filterBehavior = this.Grid.Behaviors.GetBehavior<Filtering>();

							SummaryRow summaryRow = this.Grid.Behaviors.GetBehavior<SummaryRow>();
							if (summaryRow != null && 
								summaryRow.Enabled && 
								summaryRow.ColumnSummaries.GetMaxSummaryCount() > 0)
							{
								this.Grid.NeedsDataSourceInvalidated = true;
							}

							// A sorted or filtered grid can move the edited row or hide it. The
							// records are bound again and the whole grid is rendered again,
							// instead of updating the row where it stands.
							if (
								( 
								(sortBehavior != null && sortBehavior.SortedColumns.Count > 0) ||
								(filterBehavior != null && filterBehavior.ColumnFilters.Count > 0)
								))
							{
								// if the grid is sorted or filtered
								// then force it to clear the existing
								// records and go grab some new ones. also
								// skip the check of whether the rows were
								// 'removed' because we do not need to do
								// those things or they will lead to queries.
								this.Grid.RequireRecordsClear = true;
								this.Grid.DataBind();
								this.Grid.RequestFullAsyncRender();
							}
						}
					}
				}
			}

			if ( actionType == "DeleteRow" )
			{
				if ( autoCRUD && string.IsNullOrEmpty( this.Grid.DataKeyFields ) )
					throw new NotSupportedException( SR.GetString( "WDG_UpdatesNotSupported" ) );

				// get associated DataSourceObjectView.
				DataSourceObjectView dataSourceView = this.Grid.GetCrudDataView( );

				GridRecord row = new GridRecord();
				// The value of a delete action is an array of row identities, so several rows can
				// be deleted in one request.
				foreach (object eachrow in (object[])(value))
				{
					IDPair rowId = new IDPair((Dictionary<string, object>)eachrow);
					row = this.Grid.Rows.FromIDPair(rowId);
					
					if (row == null)
					{
						Exception ex = new MissingRecordException(SR.GetString("WDG_EC_E_MissingRecord") , rowId.Key);
	                    
						if (!this.DeletingComplete( 0, ex ) )
							throw ex;
					}
					
					if (row != null )
					{
						// _deletedRowID is the value DeletingComplete reports. It is set for each
						// row before Delete is called, so each callback sees its own row.
						this._deletedRowID = row.IDPair;

						Hashtable oldValues = new Hashtable(this.Grid.Fields.Count);


						string[] keySplit = this.Grid.DataKeyFields.Split(',');
									
						OrderedDictionary keys = new OrderedDictionary(row.DataKey.Length);
						// The keys are built the same way as in the update branch, so
						// DataKeyFields must list as many names as DataKey has values.
						for (int i = 0; i < row.DataKey.Length; i++)
							keys[keySplit[i].Trim()] = row.DataKey[i];

						
						ParameterCollection parameters = dataSourceView.DeleteParameters;
						FillValuesOffColumns(dataSourceView, parameters, row, ref oldValues);
						if (oldValues.Count == 0)
							FillValuesOffDataItem(dataSourceView, parameters, row, ref oldValues);

						bool dispatchedDeletion = false;
						bool cancelAction = this.OnRowDeleting(row);
						if (!cancelAction &&
							( autoCRUD || this.Grid.EnableDataViewState ) &&
							dataSourceView.CanDelete )
						{
							// The row's template controls are removed from the grid's controls
							// before the delete, so they do not stay behind after the row is gone.
							this.RemoveTemplates(ref row);

							#region Remove Rows from Selection and GridRecord collections

							// Remove the delete Row from the Selected Rows collection
							if (this.Grid.Behaviors.Selection.Enabled)
								this.Grid.Behaviors.Selection.SelectedRows.Remove(row);
								
							#endregion Remove Rows from Selection and GridRecord collections
		
							#region Delete Row
							dataSourceView.Delete(keys, oldValues, DeletingComplete);
							dispatchedDeletion = true;

							if (this.Grid.EnableDataViewState)
								this.Grid.Rows.RemoveAt( row.Index );
							#endregion Delete Row
						}

						// A row whose deletion was cancelled or never sent is listed in
						// DeletionExemptRowIDs. The list is written to the client as "der".
						if (!dispatchedDeletion)
							// If we aren't going to get a deletion callback to clear this value, do it here
							this.DeletionExemptRowIDs.Add(this._deletedRowID);

						// This flag is set for every row that was found, including cancelled ones,
						// so the client-side deleted event still runs for the batch.
						this._shouldFireClientSideDeletedEvent = true;
					}
				}

				SummaryRow summaryRow = this.Grid.Behaviors.GetBehavior<SummaryRow>();
				if (summaryRow != null && 
					summaryRow.Enabled)
				{
					this.Grid.InvalidateDataSource();
				}

				// After any delete the records are bound again and the whole grid is rendered,
				// because the row indexes have shifted.
				this.Grid.RequireRecordsClear = true;
				this.Grid.DataBind();
				this.Grid.RequestFullAsyncRender();

				// Reverse the order of the DeletedRowIDs collection, so we can always remove at index 0, which is more efficient than removing at the end
				if (this.DeletionExemptRowIDs.Count > 0)
					this.DeletionExemptRowIDs.Reverse();
			}

			if ( actionType == "AddRow" )
			{
					
				// get associated DataSourceObjectView.
				DataSourceObjectView dataSourceView = this.Grid.GetCrudDataView( );

				// fill insert parameters from associated
				// columns
				ParameterCollection parameters = dataSourceView.InsertParameters;
				
				GridRecord row = ( this.Grid.Records.CreateRecord( ) as GridRecord );
				
				// assume that we will pass in a name/value collection
				// to the actual GridInternal.OnRowAdding
				Hashtable values = new Hashtable(( value as object[] ).Length );

				// for each value - createthe necessary cell dynamically
				object[] valuesArr = ( value as object[] );
				int numberOfValues = valuesArr.Length;

				for (int i = 0; i < numberOfValues; i++)
				{
					
					// There are two input shapes. A dictionary item names its field through
					// "DataKeyField" and holds "Value". Any other item is a plain value matched to
					// a field by its position in the array.
					if (valuesArr[i] != null && valuesArr[i] is Dictionary<string, object> )
					{
						Dictionary<string, object> cell = (Dictionary<string, object>)valuesArr[i];
						object val = cell["Value"];
                                        
						// Dates get the same UTC offset and daylight saving adjustment as in the
						// update branch.
						if (val is DateTime)
						{								
							val = ((DateTime)val).AddMilliseconds(this.Grid.ClientUTCOffset);

							// perform a similar detection of dst
							// since we've coverted to UTC before
							// this if statement and we are back to 
							// "local" times from here on.
							DaylightTime dt = System.TimeZone.CurrentTimeZone.GetDaylightChanges(((DateTime)val).Year);

							if (dt != null)
							{
								DateTime start = dt.Start;
								DateTime end = dt.End;

								// if the end time is less than the date or the
								// date is less than the start date then we know that
								// we was not using dst at the time of the date so 
								// we subtract the offset
								if (end <= (DateTime)val || 
									(DateTime)val < start)
									val = ((DateTime)val).Subtract(dt.Delta);
								// conversly we could have checked whether it was dst
								// and if so to not subtract. those values were prepopulated
								// so we instead just altered the condition accordingly.
							}
						}

						string key = cell["DataKeyField"] as string;

						BoundDataField bounddatafield = this.Grid.Fields.FromKey(key) as BoundDataField;
						string fieldName = null;
						if (bounddatafield != null )
						{
							fieldName = bounddatafield.DataFieldName;

							// When the bound field has no DataFieldName, the column key is used as
							// the field name.
							if ( string.IsNullOrEmpty(fieldName) )
								fieldName = key;

							// When insert parameters are declared, a field that is not among them
							// is skipped. When there are no parameters, every bound field is sent.
							if (parameters != null && parameters.Count != 0 && parameters[fieldName] == null)
							{
								// don't do anything when you find that the field is not part of the parameters.
							}
							else
								values[fieldName] = val;
						}
						
					}
					else if (valuesArr[i] != null)
					{
						// In the positional shape, item i is taken to belong to Fields[i]. More
						// values than fields throws.
						ControlDataField field = this.Grid.Fields[i];
						
						if (valuesArr[i] != null)
						{
							// Add the value to the RowItem.  
							// This Text gets used by the InsertEnd callback to reference the value back to the correct field.
							row.Items[i].Text = valuesArr[i].ToString();
						}
						
						if (field is BoundDataField)
						{
							object val = valuesArr[i];
							if (val is DateTime)
							{
								val = ((DateTime)val).AddMilliseconds(this.Grid.ClientUTCOffset);

								// perform a similar detection of dst
								// since we've coverted to UTC before
								// this if statement and we are back to 
								// "local" times from here on.
								DaylightTime dt = System.TimeZone.CurrentTimeZone.GetDaylightChanges(((DateTime)val).Year);

								if (dt != null)
								{
									DateTime start = dt.Start;
									DateTime end = dt.End;

									// if the end time is less than the date or the
									// date is less than the start date then we know that
									// we was not using dst at the time of the date so 
									// we subtract the offset
									if (end <= (DateTime)val || 
										(DateTime)val < start)
										val = ((DateTime)val).Subtract(dt.Delta);
									// conversly we could have checked whether it was dst
									// and if so to not subtract. those values were prepopulated
									// so we instead just altered the condition accordingly.

								}
							}
							
							if (IsInParameters(((BoundDataField)field).DataFieldName, parameters, dataSourceView.DataAdapter.OldValuesParameterFormatString))
							{
								// Autogenerate the name of this value and add it to the Values hashtable
								// so it can be passed off to the InsertingComplete method of this control
								try
								{
									values[((BoundDataField)field).DataFieldName] = 
										DataBot.ChangeType(val, field.Type);
								}
								catch (InvalidCastException)
								{
									values[((BoundDataField)field).DataFieldName] = val;
								}
							}
						}
					}
				}

				object[] pkeys = null;

				// The primary key values are read back from the insert values by field name. A key
				// field the client did not send gives null in pkeys.
				if (!string.IsNullOrEmpty(this.Grid.DataKeyFields))
				{
					string[] keySplit = this.Grid.DataKeyFields.Split(',');
					pkeys = new object[keySplit.Length];
					
					for (int j = 0; j< keySplit.Length; j++)
					{
						pkeys[j] = values[keySplit[j].Trim()];
					}
				}
				
				// The RowAdding event receives the values table itself, so changes a handler makes
				// to it are the values that get inserted.
				bool cancelAction = this.OnRowAdding(values);

				if (!cancelAction &&
					( autoCRUD || this.Grid.EnableDataViewState ) &&
					dataSourceView.CanInsert)
				{						
					#region Insert Row
					// The new row's identity uses the current row count as its index, and that
					// count is read before the records are bound again. AddingComplete reports
					// this identity, and the client receives it as "rai".
					this._addedRowID = new IDPair(pkeys, this.Grid.Rows.Count);
					dataSourceView.Insert(values, AddingComplete);

					SummaryRow summaryRow = this.Grid.Behaviors.GetBehavior<SummaryRow>();
					if (summaryRow != null && 
						summaryRow.Enabled)
					{
						this.Grid.InvalidateDataSource();
					}

					this._shouldFireClientSideAddedEvent = true;
					this.Grid.RequireRecordsClear = true;
					this.Grid.DataBind();
					this.Grid.RequestFullAsyncRender();
					#endregion Insert Row
				}
				else if ( cancelAction == false && this.Grid.EnableAjax )
				{
					// Ensure that the records are bound again
					this._shouldFireClientSideAddedEvent = true;
					this.Grid.RequireRecordsClear = true;
					this.Grid.DataBind();
					this.Grid.RequestFullAsyncRender();
				}
			}
			
		}

		/// <summary>
		/// Determines whether the field name passed in is a valid member of the parameter collection.
		/// </summary>		
		/// <param name="fieldName">The name of the field to be tested against the parameter collection</param>
		/// <param name="paramCollection">The parameter collection that we want to check against to determine whether the specified field is a valid update column</param>
		/// <param name="oldValueFormat">The old value format from the datasource if available</param>
		/// <returns>
		/// Boolean determining if it's valid or not as well if there are no parameters to work with defining 
		/// the valid list at all
		/// </returns>
		private bool IsInParameters(string fieldName, ParameterCollection paramCollection, string oldValueFormat)
		{
			// Without an old-values format, "{0}" is used, which leaves the field name unchanged.
			if (string.IsNullOrEmpty(oldValueFormat))
				// i was seeing the behavior locally with a the control datasource
				// and i was not seeing the old value format. hope they don't
				// change this, and if they do, then we have the fallback here.
				oldValueFormat = "{0}";

			// Treat 0 counts the same as null.
			if (paramCollection == null ||
				paramCollection.Count == 0 ||
				paramCollection[fieldName] != null ||
				paramCollection[string.Format(oldValueFormat, fieldName)] != null)
				return true;
			else
				return false;
		}


		/// <summary>
		/// Fills the Hashtable with values from the associated dataitem for the datasource
		/// </summary>
		/// <param name="dataSourceView">used for update types from the datasource with OldValuesParameterFormatString.</param>
		/// <param name="paramCollection">The parameter collection used to determine validity for anything if available</param>
		/// <param name="row">The row that contains the associated dataitem</param>
		/// <param name="values">empty hashtable that will contain the human readable values of the associated datasourceitems</param>
		private void FillValuesOffDataItem(DataSourceObjectView dataSourceView, ParameterCollection paramCollection, GridRecord row, ref Hashtable values)
		{
			// Only grab dataItem if the ds exists (DS property might not have been provided)
			if (row.DataSourceRecord != null)
			{

				string[] fields = row.DataSourceRecord.GetFieldNames();
				foreach (string fieldName in fields)
				{
					// Treat 0 counts the same as null.
					if (this.AutoCRUD == false ||
						paramCollection == null ||
						paramCollection.Count == 0 ||
						paramCollection[fieldName] != null)
					{
						object val = row.DataSourceRecord.GetValue(fieldName);
						
						if ( val is DBNull )
						{
							// DBNull is stored as a plain null.
							values[fieldName] = null;

							// NOTE: we want to put the System.DBNull in the dictionary 
							// so the database will unset the value, but it also throws
							// ArgumentException if the paramter has no value. Also we 
							// dont want to grab the schema each time because of performance
							// so this may not be the solion. The best idea - if they are not 
							// allowing nulls then they should have a column setting such as
							// AllowNull so we can defer to using the 
							// System.DBNull.Value. I haven't looked into ToList and ToTable
							// but there might be some value to reading from those for this 
							// behavior of knowing whether the database allows nulls, but 
							// what to do if we don't have a strongly typed DS?
						}
						else
							values[fieldName] = this.PrepareDataForDataSource( dataSourceView, paramCollection, fieldName, val );
					}
				}
			}
		}

		/// <summary>
		/// Fills the Hashtable with values from the associated column object for the datasource
		/// </summary>
		/// <param name="dataSourceView">used for update types from the datasource with OldValuesParameterFormatString.</param>
		/// <param name="paramCollection">The parameter collection used to determine validity for anything if available</param>
		/// <param name="row">The row that contains the cells that were saved from the provided updates so we can manually save it off</param>
		/// <param name="values">empty hashtable that will contain the human readable values of the associated columns</param>
		private void FillValuesOffColumns(DataSourceObjectView dataSourceView, ParameterCollection paramCollection, GridRecord row, ref Hashtable values)
		{
			for (int i=0; i<this.Grid.Fields.Count; ++i)
			{
				ControlDataField field = this.Grid.Fields[i];
				if (field is BoundDataField)
				{
					// Treat 0 counts the same as null.
					if (this.AutoCRUD == false ||
						paramCollection == null ||
						paramCollection.Count == 0 ||
						paramCollection[((BoundDataField)field).DataFieldName] != null)
					{
						// Here the value is read from the row's cell for the field, not from the
						// data item.
						object val = row.GetValue(field);

						// Only perform the conversion to null for database column types
						// that do not support empty strings (i.e. not string).
						if (field.Type != typeof(string) && val is DBNull)
						{
							values[(field as BoundDataField).DataFieldName] = null;

							// NOTE: we want to put the System.DBNull in the dictionary 
							// so the database will unset the value, but it also throws
							// ArgumentException if the paramter has no value. Also we 
							// dont want to grab the schema each time because of performance
							// so this may not be the solion. The best idea - if they are not 
							// allowing nulls then they should have a column setting such as
							// AllowNull so we can defer to using the 
							// System.DBNull.Value. I haven't looked into ToList and ToTable
							// but there might be some value to reading from those for this 
							// behavior of knowing whether the database allows nulls, but 
							// what to do if we don't have a strongly typed DS?
						}
						else
						{
							val = this.PrepareDataForDataSource( dataSourceView, paramCollection, ( field as BoundDataField ).DataFieldName, val );

							try
							{
								values[( field as BoundDataField ).DataFieldName] = DataBot.ChangeType( val, field.Type );
							}
							catch (InvalidCastException)
							{
								values[(field as BoundDataField).DataFieldName] = val;
							}
						}
					}
				}
			}
		}

		#endregion //Protected Methods

		#region Base Class Overridden - Public

		#region OnCallbackCreated

		/// <summary>
		/// When the control is restored from posted callback, it adds elements as necessary
		/// </summary>
		/// <param name="callbackObject">The callback object containing the data from the callback</param>
		protected override void OnCallbackCreated(CallbackObject callbackObject)
		{
			base.OnCallbackCreated(callbackObject);

			// This flag tells OnAction to leave updated rows out of UpdatedRowIDs, because
			// OnCallbackRender sends them back instead.
			this._isAjaxPostback = true;
		}
		#endregion //OnCallbackCreated

		#region OnCallbackRender

		/// <summary>
		/// Called when a callback was processed by the control and we need to 
		/// add properties to the result that is returned to the user.
		/// </summary>
		/// <param name="callbackObject"></param>
		/// <param name="responseJSONString"></param>
		protected override void OnCallbackRender(CallbackObject callbackObject, StringBuilder responseJSONString)
		{
			base.OnCallbackRender(callbackObject, responseJSONString);

			if (this._updatedRowID != null)
			{
				// The row is looked up again after the data has been bound once more. If it has
				// gone, for example because a filter now hides it, no values are sent.
				GridRecord row = this.Grid.Rows.FromIDPair(this._updatedRowID);

				if (row != null)
				{
					responseJSONString.Append("\"updatedRowIdPair\":");
					responseJSONString.Append(BaseGrid.JavaScriptSerializer.Serialize(this._updatedRowID));
					responseJSONString.Append(",\"updatedRowValues\":");
					
					Dictionary<string, object> updatedValues = new Dictionary<string, object>();
					for (int i = 0; i < row.Items.Count; i++)
					{
						GridRecordItem gridItem = row.Items[i];
	
						// Each column key maps to a pair: the raw value first, then the column's
						// formatted text.
						updatedValues[row.Items[i].Column.Key] = new object[] { gridItem.Value, gridItem.Column.FormattedString(gridItem.Value) };
					}

					responseJSONString.Append(BaseGrid.JavaScriptSerializer.Serialize(updatedValues));
				}
			}
		}
		#endregion OnCallbackRender

		#region SaveClientProperties

		/// <summary>
		/// Saving anything that needs to be a JavaScript property client side during this method
		/// </summary>
		protected override void SaveClientProperties()
		{
			base.SaveClientProperties();

			// The backing fields are tested, not the properties, so reading them here does not
			// create empty lists. Nothing is written when no row was touched.
			if (this._updatedRowIDs != null)
			{
				this.WriteClientOnlyProperty("urp", BaseGrid.JavaScriptSerializer.Serialize(this.UpdatedRowIDs));
			}
			if ( this._focus ) this.WriteClientOnlyProperty( "foc", "1" );

			// We don't want to destory the various scenarios for processing rows that change,
			// if none of the row manipulation happened and we weren't suppose to focus anything,
			// so we need to check for not null instead of count > 0
			if (this._deletionExemptRowIDs != null)
			{
				this.WriteClientOnlyProperty("der", BaseGrid.JavaScriptSerializer.Serialize(this.DeletionExemptRowIDs));
			}
			if ( this._shouldFireClientSideDeletedEvent ) this.WriteClientOnlyProperty( "fcde", BaseGrid.JavaScriptSerializer.Serialize( this.ShouldFireClientSideDeletedEvent ) );
			
			if ( this._shouldFireClientSideAddedEvent )
			{
				// "wri" always carries true here. "rai" carries the identity that was set when the
				// row was added, and it is null when the insert was not sent to the data source.
				this.WriteClientOnlyProperty( "wri", BaseGrid.JavaScriptSerializer.Serialize( this.ShouldFireClientSideAddedEvent ) );
				// Used to track if a row was added
				this.WriteClientOnlyProperty( "rai", BaseGrid.JavaScriptSerializer.Serialize( this._addedRowID ) );
			}
		}
		#endregion SaveClientProperties

		#endregion // Base Class Overridden - Public

		#region Base Class Overridden - Internal
		#endregion // Base Class Overridden - Internal

		#region Base Class Overridden - Private

		#region UpdatingComplete (Private)
		/// <summary>
		/// When an update is complete, it invokes this callback which fires the RowUpdated event
		/// so that any action that needs to be taken by the user can be handled
		/// </summary>
		/// <param name="recordsAffected">The number of records that have been affected by this update</param>
		/// <param name="exception">An exception if thrown if any were</param>
		private bool UpdatingComplete(int recordsAffected, Exception exception)
		{
			// Each completion callback returns the handler's ExceptionHandled flag. When it
			// returns false, the callers in OnAction rethrow the missing-record exception.
			return this.OnRowUpdated(this._updatedRowID, exception);
		}
		#endregion UpdatingComplete (Private)

		#region DeletingComplete (Private)
		/// <summary>
		/// When a delete is complete, it invokes this callback which fires the RowDeleted event
		/// so that any action that needs to be taken by the user can be handled
		/// </summary>
		/// <param name="affectedRecords">The number of records that have been affected by this delete</param>
		/// <param name="exception">An exception if thrown if any were</param>
		private bool DeletingComplete(int affectedRecords, Exception exception)
		{
			return this.OnRowDeleted(this._deletedRowID, exception);
		}
		#endregion DeletingComplete (Private)

		#region AddingComplete
		/// <summary>
		/// When an insert is complete, it invokes this callback which fires the RowAdded event
		/// so that any action that needs to be taken by the user can be handled
		/// </summary>
		/// <param name="affectedRecords">The number of records that have been affected by this insert</param>
		/// <param name="exception">An exception if thrown if any were</param>
		private bool AddingComplete(int affectedRecords, Exception exception)
		{
			return this.OnRowAdded(this._addedRowID, exception);
		}
		#endregion AddingComplete

		#region CreateClientEvents

		/// <summary>
		/// Creates an instance of <see cref="EditingClientEvents"/>
		/// </summary>
		/// <returns><see cref="EditingClientEvents"/></returns>
		protected override ClientEventsBase CreateClientEvents()
		{
			return new EditingClientEvents(this.Grid, this.IsTrackingViewState);
		}
		#endregion CreateClientEvents

		#endregion // Base Class Overridden - Private

		#endregion // Methods

		#region Public Members

		#region EditingClientEvents

		#region Doc Gen Tags
		/// <summary>
		/// Holds the client-side event handler names for Editing behavior
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The client-side events exposed by the EditingCore behavior allows for the hooking 
		/// up of generic client-side events for events that occur client-side such as:
		/// <ul>
		/// <li>Row in Edit Mode is canceled</li>
		/// <li>Row in Edit Mode is initiated</li>
		/// <li>Row in Edit Mode is updating</li>
		/// <li>Row in Edit Mode is updated</li>
		/// <li>Row Deletion is canceled</li>
		/// <li>Row Deletion is initiated</li>
		/// <li>Row is deleted</li>
		/// </ul>
		/// </para>
		/// </remarks>
		#endregion // Doc Gen Tags
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("LD_P_ClientEvents")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("LC_Behavior")]
		public EditingClientEvents EditingClientEvents
		{
			get { return this.ClientEvents as EditingClientEvents; }
		}

		#endregion EditingClientEvents

		#region RowUpdating

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been an update event (and when Automatic CRUD is disabled) 
		/// but before any of the updating takes place. This event can be used to provide
		/// values for manual updating if CRUD automation is turned off.
		/// </summary>
		#endregion // Doc Gen Tags
		[Browsable( false )]
		[LocalizedDescription("LD_WDG_Updated_E_RowUpdating")]
		public event RowUpdatingHandler RowUpdating
        {
            add
            {
                this.Grid.RowUpdating += value;
            }
            remove
            {
                this.Grid.RowUpdating -= value;
            }
        }

		/// <summary>
		/// If a RowUpdating Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowUpdatingHandled
		{
			get
			{
				// When the behavior is not yet attached to a grid, the handler is looked up on the
				// owner instead: the GridView of a hierarchical grid, or the band's own event
				// list.
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowUpdatingID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( this.OwnerCollection.Owner as WebHierarchicalDataGrid ).GridView.GridEvents[WebDataGrid.EventRowUpdatingID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowUpdatingID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowUpdating event. Returns whether the canceled property
		/// of the event overrides the default behavior.
		/// </summary>
		/// <param name="row">Row that has been updated</param>
		/// <param name="values">Hashtable of values that are updated for the row</param>
		/// <param name="oldValues">Hashtable of old values that are updated for the row</param>
		/// <returns></returns>
		public bool OnRowUpdating(
			GridRecord row, System.Collections.Hashtable values, System.Collections.Hashtable oldValues)
		{
			// HasRowUpdatingHandled can find a band handler when Grid is null, but the event is
			// always raised from Grid.GridEvents. CopyBandEvents is what copies band handlers into
			// that list.
			if ( this.HasRowUpdatingHandled )
			{
				RowUpdatingEventArgs args = new RowUpdatingEventArgs(row, values, oldValues);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowUpdatingID] as RowUpdatingHandler).Invoke(this.Grid, args);

				return args.Cancel;
			}
			return false;
		}

		#endregion RowUpdating

		#region RowUpdated

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been an update event (and when Automatic CRUD is disabled) 
		/// but after the updating takes place.
		/// </summary>
		#endregion // Doc Gen Tags
		[LocalizedDescription("LD_WDG_Updated_E_RowUpdated")]
		[Browsable( false )]
		public event RowUpdatedHandler RowUpdated
        {
            add
            {
                this.Grid.RowUpdated += value;
            }
            remove
            {
                this.Grid.RowUpdated -= value;
            }
        }

		/// <summary>
		/// If a RowUpdated Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowUpdatedHandled
		{
			get
			{
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowUpdatedID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( ( WebHierarchicalDataGrid )this.OwnerCollection.Owner ).GridView.GridEvents[WebDataGrid.EventRowUpdatedID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowUpdatedID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowUpdated event. Returns whether or not the Exception
		/// should be allowed to the browser or suppressed.
		/// </summary>
		/// <param name="rowID">ID collection that identifies the row that has been updated</param>
		/// <param name="exception">Exception if any</param>
		/// <returns></returns>
		public bool OnRowUpdated(IDPair rowID, Exception exception)
		{
			if ( this.HasRowUpdatedHandled )
			{
				RowUpdatedEventArgs args = new RowUpdatedEventArgs(rowID, exception);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowUpdatedID] as RowUpdatedHandler).Invoke(this.Grid, args);

				return args.ExceptionHandled;
			}
			return false;
		}

		#endregion RowUpdated

		#region RowDeleting

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been an delete event (and when Automatic CRUD is disabled) 
		/// but before any of the deleting takes place. This event can be used to provide
		/// values for manual Deleteing if CRUD automation is turned off.
		/// </summary>
		#endregion // Doc Gen Tags
		[LocalizedDescription("LD_WDG_Deleting_E_RowDeleting")]
		[Browsable( false )]
		public event RowDeletingHandler RowsDeleting
        {
            add
            {
                this.Grid.RowsDeleting += value;
            }
            remove
            {
                this.Grid.RowsDeleting -= value;
            }
        }

		/// <summary>
		/// If a RowDeleting Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowsDeletingHandled
		{
			get
			{
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowDeletingID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( this.OwnerCollection.Owner as WebHierarchicalDataGrid ).GridView.GridEvents[WebDataGrid.EventRowDeletingID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowDeletingID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowDeleting event. Returns whether the canceled property
		/// of the event overrides the default behavior.
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool OnRowDeleting(
			GridRecord row)
		{
			if ( this.HasRowsDeletingHandled )
			{
				RowDeletingEventArgs args = new RowDeletingEventArgs(row);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowDeletingID] as RowDeletingHandler).Invoke(this.Grid, args);

				return args.Cancel;
			}
			return false;
		}

        /// <summary>
        /// Removes templates from the specified GridRecord.
        /// </summary>
        /// <param name="r">The GridRecord to remove the templates from.</param>
        private void RemoveTemplates(ref GridRecord r)
        {
            if (r.HasTemplate)
                this.Grid.Controls.Remove(r.TemplateContainer);
            foreach (GridRecordItem item in r.Items)
                if (item != null && item.HasTemplate)
                    this.Grid.Controls.Remove(item.TemplateContainer);
        }

		#endregion RowDeleting

		#region RowDeleted

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been a delete event (and when Automatic CRUD is disabled) 
		/// but after the deleting takes place.
		/// </summary>
		#endregion // Doc Gen Tags
		[LocalizedDescription("LD_WDG_Deleted_E_RowsDeleted")]
		[Browsable( false )]
		public event RowDeletedHandler RowDeleted
        {
            add
            {
                this.Grid.RowDeleted += value;
            }
            remove
            {
                this.Grid.RowDeleted -= value;
            }
        }

		/// <summary>
		/// If a RowDeleted Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowDeletedHandled
		{
			get
			{
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowDeletedID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( this.OwnerCollection.Owner as WebHierarchicalDataGrid ).GridView.GridEvents[WebDataGrid.EventRowDeletedID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowDeletedID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowDeleted event. Returns whether or not the Exception
		/// should be allowed to the browser or suppressed.
		/// </summary>
		/// <param name="rowID">ID collection that identifies the row that has been updated</param>
		/// <param name="exception">Exception if any</param>
		/// <returns></returns>
		public bool OnRowDeleted(IDPair rowID, Exception exception)
		{
			if ( this.HasRowDeletedHandled )
			{
				RowDeletedEventArgs args = new RowDeletedEventArgs(rowID, exception);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowDeletedID] as RowDeletedHandler).Invoke(this.Grid, args);

				return args.ExceptionHandled;
			}
			return false;
		}

		#endregion RowDeleted

		#region RowAdding

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been an Add Row event (and when Automatic CRUD is disabled) 
		/// but before the adding takes place. 
		/// </summary>
		#endregion // Doc Gen Tags
		[Browsable( false )]
		[LocalizedDescription("LD_WDG_Added_E_RowAdding")]
		public event RowAddingHandler RowAdding
        {
            add
            {
                this.Grid.RowAdding += value;
            }
            remove
            {
                this.Grid.RowAdding -= value;
            }
        }

		/// <summary>
		/// If a RowAdding Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowAddingHandled
		{
			get
			{
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowAddingID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( this.OwnerCollection.Owner as WebHierarchicalDataGrid ).GridView.GridEvents[WebDataGrid.EventRowAddingID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowAddingID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowAdding event. Returns whether the canceled property
		/// of the event overrides the default behavior.
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public bool OnRowAdding(
			System.Collections.Hashtable values)
		{
			if ( this.HasRowAddingHandled )
			{
				RowAddingEventArgs args = new RowAddingEventArgs(values);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowAddingID] as RowAddingHandler).Invoke(this.Grid, args);

				return args.Cancel;
			}
			return false;
		}

		#endregion RowAdding

		#region RowAdded

		#region Doc Gen Tags
		/// <summary>
		/// Event that is fired after there has been a Row Add event (and when Automatic CRUD is disabled) 
		/// but after the adding takes place.
		/// </summary>
		#endregion // Doc Gen Tags
		[Browsable( false )]
		[LocalizedDescription("LD_WDG_Added_E_RowAdded")]
		public event RowAddedHandler RowAdded
        {
            add
            {
                this.Grid.RowAdded += value;
            }
            remove
            {
                this.Grid.RowAdded -= value;
            }
        }

		/// <summary>
		/// If a RowAdded Handler has been implemented.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool HasRowAddedHandled
		{
			get
			{
				if ( this.Grid != null )
				{
					return ! ( this.Grid.GridEvents[WebDataGrid.EventRowAddedID] == null );
				}
				else if ( this.OwnerCollection != null )
				{
					// check to see if it's a band or a gridview
					if ( typeof( WebHierarchicalDataGrid ).IsAssignableFrom( this.OwnerCollection.Owner.GetType() ) )
					{
						return ! ( ( this.OwnerCollection.Owner as WebHierarchicalDataGrid ).GridView.GridEvents[WebDataGrid.EventRowAddedID] == null );
					}
					else if ( this.OwnerCollection.Owner.GetType() == typeof( Band ) )
					{
						return ! ( ( this.OwnerCollection.Owner as Band ).BehaviorEvents[Band.EventRowAddedID] == null);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method that fires off the actual RowAdded event. Returns whether or not the Exception
		/// should be allowed to the browser or suppressed.
		/// </summary>
		/// <param name="rowID">ID collection that identifies the row that has been added</param>
		/// <param name="exception">Exception if any</param>
		/// <returns></returns>
		public bool OnRowAdded(IDPair rowID, Exception exception)
		{
			if ( this.HasRowAddedHandled )
			{
				RowAddedEventArgs args = new RowAddedEventArgs(rowID, exception);
				
				(this.Grid.GridEvents[WebDataGrid.EventRowAddedID] as RowAddedHandler).Invoke(this.Grid, args);

				return args.ExceptionHandled;
			}
			return false;
		}

		#endregion RowAdded

		#endregion Public Members

		#region Behavior Interface Members

		#region Behaviors

		#region Doc Gen Tags
		/// <summary>
		/// Gets the collection of Behaviors available for this container.
		/// </summary>
		#endregion // Doc Gen Tags
        [NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_EditingCore_Behaviors")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter( "Infragistics.Web.UI.Design.ExpandableCollectionConverter,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" )]
		[Editor(typeof(System.Drawing.Design.UITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[MergableProperty(false)]
        [DefaultValue(null)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedCategory("LC_Behavior")]
		public EditingBehaviorCollection Behaviors
		{
			get
			{
				ObjectBase behaviors = this.GetBehaviors();

				return behaviors as EditingBehaviorCollection;
			}
		}

		#endregion //Behaviors

		#endregion // Behavior Interface Members

		#region IInheritableBehavior Members

		#region EnableInheritance

		#region Doc Gen Tags
		/// <summary>
		/// Gets or sets whether everything above this behavior in the heirarchy, if
		/// any, is inherited.
		/// </summary>
		#endregion // Doc Gen Tags
		[LocalizedDescription( "LD_WHDG_HB_P_EnableInheritance" )]
		[NotifyParentProperty(true)]
        [DefaultValue(false)]
		public bool EnableInheritance
		{
			get
			{
				return this.GetValue( EnableInheritanceID, false );
			}

			set
			{
				this.SetValue( EnableInheritanceID, value );
			}
		}

		#endregion //EnableInheritance

		#region CopyBandEvents

		/// <summary>
		/// The band's or GridView's handlers are added to this grid's event list, so events fire in
		/// both places. Calling this twice adds each handler twice.
		/// </summary>
		void IInheritableBehavior.CopyBandEvents( IBand band )
		{
			if ( null == band || this.Grid == null )
				return;

			if ( band is Band )
			{
				EventHandlerList bandEvents = ( (Band)band ).BehaviorEvents;
				EventHandlerList gridEvents = this.Grid.GridEvents;
				if ( null == bandEvents || null == gridEvents )
					return;

				if ( null != bandEvents[Band.EventRowAddingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowAddingID, bandEvents[Band.EventRowAddingID] );

				if ( null != bandEvents[Band.EventRowAddedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowAddedID, bandEvents[Band.EventRowAddedID] );

				if ( null != bandEvents[Band.EventRowDeletingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowDeletingID, bandEvents[Band.EventRowDeletingID] );

				if ( null != bandEvents[Band.EventRowDeletedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowDeletedID, bandEvents[Band.EventRowDeletedID] );

				if ( null != bandEvents[Band.EventRowUpdatingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowUpdatingID, bandEvents[Band.EventRowUpdatingID] );

				if ( null != bandEvents[Band.EventRowUpdatedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowUpdatedID, bandEvents[Band.EventRowUpdatedID] );
			}
			else if ( band is WebHierarchicalDataGrid )
			{
				EventHandlerList gridViewEvents = ( (WebHierarchicalDataGrid)band ).GridView.GridEvents;
				EventHandlerList gridEvents = this.Grid.GridEvents;
				if ( null == gridViewEvents || null == gridEvents )
					return;

				if ( null != gridViewEvents[WebDataGrid.EventRowAddingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowAddingID, gridViewEvents[WebDataGrid.EventRowAddingID] );

				if ( null != gridViewEvents[WebDataGrid.EventRowAddedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowAddedID, gridViewEvents[WebDataGrid.EventRowAddedID] );

				if ( null != gridViewEvents[WebDataGrid.EventRowDeletingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowDeletingID, gridViewEvents[WebDataGrid.EventRowDeletingID] );

				if ( null != gridViewEvents[WebDataGrid.EventRowDeletedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowDeletedID, gridViewEvents[WebDataGrid.EventRowDeletedID] );

				if ( null != gridViewEvents[WebDataGrid.EventRowUpdatingID] )
					gridEvents.AddHandler( WebDataGrid.EventRowUpdatingID, gridViewEvents[WebDataGrid.EventRowUpdatingID] );

				if ( null != gridViewEvents[WebDataGrid.EventRowUpdatedID] )
					gridEvents.AddHandler( WebDataGrid.EventRowUpdatedID, gridViewEvents[WebDataGrid.EventRowUpdatedID] );
			}
		}

		#endregion CopyBandEvents

		#region CopyTo

		/// <summary>
		/// Method to support the inheritance of Events for Heirarchical Grid.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="deep"></param>
		public override void CopyTo(ObjectBase obj, bool deep)
		{
			base.CopyTo( obj, deep );

			EditingCore behavior = obj as EditingCore;
			if ( behavior == null || behavior.Grid == null || this.Grid == null )
				return;

			EventHandlerList behaviorEvents = behavior.Grid.GridEvents;
			EventHandlerList myEvents = this.Grid.GridEvents;
			if ( null == behaviorEvents || null == myEvents )
				return;

			// Each handler is added to the target grid's existing list rather than replacing it.
			if ( this.HasRowAddingHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowAddingID, myEvents[WebDataGrid.EventRowAddingID] );

			if ( this.HasRowAddedHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowAddedID, myEvents[WebDataGrid.EventRowAddedID] );

			if ( this.HasRowsDeletingHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowDeletingID, myEvents[WebDataGrid.EventRowDeletingID] );

			if ( this.HasRowDeletedHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowDeletedID, myEvents[WebDataGrid.EventRowDeletedID] );

			if ( this.HasRowUpdatingHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowUpdatingID, myEvents[WebDataGrid.EventRowUpdatingID] );

			if ( this.HasRowUpdatedHandled )
				behaviorEvents.AddHandler( WebDataGrid.EventRowUpdatedID, myEvents[WebDataGrid.EventRowUpdatedID] );
		}
		#endregion CopyTo

		#endregion IInheritableBehavior Members

		#region IEmptyRowIsland Members

		bool IEmptyRowIslands.EnablesEmptyRowIslands
		{
			get
			{
				// A disabled core never enables empty row islands, whatever its child behaviors
				// say.
				if ( this.Enabled == false )
					return false;

				foreach ( GridBehavior b in this.Behaviors )
				{
					IEmptyRowIslands behavior = b as IEmptyRowIslands;
					if ( behavior != null && behavior.EnablesEmptyRowIslands )
						return true;
				}

				return false;
			}
		}

		#endregion
	}
}
