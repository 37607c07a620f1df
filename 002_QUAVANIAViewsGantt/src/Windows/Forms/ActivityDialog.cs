/*
 * Edits one Gantt activity in a tabbed form and writes the user's changes back to the model only
 * when OK is pressed. Setting Activity calls FillDialog, which copies the activity's fields into
 * the controls and copies its reservations and incoming constraints into two editable lists bound
 * to grids. Control and list events set "modified" and "changed" flags. okButton_Click opens an
 * undo macro and runs ValidateDialog, which writes back only the flagged parts. A failure rolls
 * the macro back and keeps the dialog open; closing the dialog clears the lists and drops the
 * activity.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;

using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
	{
	/// <summary>
	/// The form can be reused for several activities: ActivityDialog_Closed clears the bindings,
	/// lists and activity reference, and setting Activity again rebuilds everything through
	/// FillDialog.
	/// </summary>
	[System.ComponentModel.Designer("QUAVANIA.Views.Windows.Forms.Design.DialogDesigner")]
	[System.ComponentModel.Description("Displays a dialog box to edit the properties of an activity.")]
	[System.ComponentModel.DesignTimeVisible(true)]
	[System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.Assert,Unrestricted=true)]
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert,Unrestricted=true)]
	[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert,Unrestricted=true)]
	public class ActivityDialog : System.Windows.Forms.Form
		{
			#region Constructors

			/// <summary>
			/// Prepares the parts that do not depend on an activity: the date format, default edit
			/// permissions, the edited lists with their change listeners, grid table styles, column
			/// widths and combo contents.
			/// </summary>
			public ActivityDialog()
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				this.Name = String.Empty;
				// The start and finish pickers share one culture-specific custom format taken from
				// the resource manager.
				string dateFormat
					= GanttResourceManager.GetString(
						System.Globalization.CultureInfo.CurrentCulture,
						GanttResourceManager.ActivityDialogDateTimeFormat
						);
				startDateTimePicker.CustomFormat = dateFormat;
				finishDateTimePicker.CustomFormat = dateFormat;

				_canEditConstraints	= true;	// Default is true
				_canEditReservations	= true;	// Default is true

				tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
					
				// Each list's ListChanged event sets _reservationChanged or _constraintChanged,
				// and ValidateReservations and ValidateConstraints skip their work unless that
				// flag is set.
				_reservations = new EditedReservationList();
				_reservations.ListChanged += new System.ComponentModel.ListChangedEventHandler(ReservationsChanged);
					
				_constraints = new EditedConstraintList();
				_constraints.ListChanged += new System.ComponentModel.ListChangedEventHandler(ConstraintsChanged);

				// A DataGrid uses the table style whose MappingName matches the name of the bound
				// list, so these names tie each style to its list.
				resourceGridTableStyle.MappingName = typeof(EditedReservationList).Name;
				predecessorGridTableStyle.MappingName = typeof(EditedConstraintList).Name;

				// The name column takes the width the units column leaves free. For example, a
				// grid 400 wide with a units column of 80 and a row header of 20 gives 400 - 4 -
				// 80 - 20 = 296.
				nameColumn.Width = resourcesGrid.Width - 4 - unitsColumn.Width - resourcesGrid.RowHeaderWidth;
				nameColumn.Combo.Sorted = true;
				predecessorNameColumn.Width = predecessorsGrid.Width -  4 - predecessorTypeColumn.Width - resourcesGrid.RowHeaderWidth;
				predecessorNameColumn.Combo.Sorted = true;

				predecessorTypeColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				// The type combo lists the predecessor constraint types and sorts them.
				predecessorTypeColumn.Combo.Items.AddRange(PrettyConstraintType.PrettyConstraintTypes);
				predecessorTypeColumn.Combo.Sorted = true;
								
				// Registered in addition to whatever the designer wires, so the warning below runs
				// when the duration control fails validation.
				durationTimeSpanUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.durationTimeSpanUpDown_Validating);
				
			}

			#endregion

			#region Members

			// Information about edited activity. This is the model value.
			private IActivity _activity;

			// The following lists shows the user's edit of the reservation. Need changes to write into model
			private EditedReservationList _reservations;

			/// <summary>
			/// When false, ActivityDialog_Load removes the predecessors tab.
			/// </summary>
			private bool _canEditConstraints;
			/// <summary>
			/// When false, ActivityDialog_Load removes the resources tab.
			/// </summary>
			private bool _canEditReservations;
			/// <summary>
			/// Set by any ListChanged on _constraints and reset to false by FillDialog after the
			/// list is refilled.
			/// </summary>
			private bool _constraintChanged;
			/// <summary>
			/// The "Modified" flags are set by the ValueChanged and SelectedIndexChanged handlers.
			/// FillDialog clears them after loading the controls, because loading also raises those
			/// events.
			/// </summary>
			private bool _constraintDateModified;
			private EditedConstraintList _constraints;
			private bool _constraintTypeModified;
			private bool _durationModified;
			private bool _endDateModified;
			/// <summary>
			/// Set by any ListChanged on _reservations and reset by FillDialog after refilling.
			/// </summary>
			private bool _reservationChanged;

			private bool _startDateModified;

			#endregion
			#region Public Properties

			/// <summary>
			/// Returns ot sets the edited activity.
			/// </summary>
			[
				Browsable(false)
				, System.ComponentModel.DefaultValue(null)
			]
			public virtual IActivity Activity
			{
				get {return _activity;}
				set
				{
					// When the activity has no Gantt model, the value is stored but the controls
					// are not refreshed, and okButton_Click later writes nothing.
					_activity = value;
					if(_activity != null && _activity.GanttModel != null)
					{
						OnActivityChanged();
					}
				}	// end set
			}	// end Activity property

			/// <summary>
			/// Summary description for CanEditConstraints.
			/// </summary>
			[
				Category("Behavior"),
				Description("Indicates whether the user can edit the predecessor constraints of the edited activity."),
				Browsable(true),
				DefaultValue(true)
			]
			public bool CanEditConstraints
			{
				get {return _canEditConstraints;}
				set {_canEditConstraints = value;}
			}	// end CanEditConstraints property

			/// <summary>
			/// Summary description for CanEditReservations.
			/// </summary>
			[
				Category("Behavior"),
				Description("Indicates whether the user can edit the reservations of the edited activity."),
				Browsable(true),
				DefaultValue(true)
			]
			public bool CanEditReservations
			{
				get {return _canEditReservations;}
				set {_canEditReservations = value;}
			}	// end CanEditReservations property

			/// <summary>
			/// Redeclared so that ShouldSerializeClientSize and ShouldSerializeText pair with these
			/// properties for designer serialization.
			/// </summary>
			public new System.Drawing.Size ClientSize
			{
				get  { return base.ClientSize; }
				set { base.ClientSize = value; }
			}

			[
				Browsable(true)
			]
			public override string Text
			{
				get	{ return base.Text;	}
				set	{ base.Text = value; }
			}

			#endregion
			#region Protected Methods
			/// <summary>
			/// Escape marks the dialog as cancelled and hides it before normal key processing
			/// continues; none of the edits are written back.
			/// </summary>
			protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
			{			
				if(keyData == Keys.Escape )
				{
					//close dialog no changes
					this.DialogResult = DialogResult.Cancel;
					this.Hide();
				}
				return base.ProcessDialogKey(keyData);
			}

			/// <summary>
			/// Moves the shared controls onto whichever tab is current each time the form is shown
			/// or hidden.
			/// </summary>
			protected override void OnVisibleChanged(EventArgs e)
			{
				base.OnVisibleChanged(e);
				tabControl_SelectedTabChanged( this, EventArgs.Empty );
			}

			protected virtual void OnActivityChanged()
			{
				this.FillDialog();
			}

			protected override void Dispose( bool disposing )
			{
				if( disposing && components != null )
				{
					components.Dispose();
				}
				base.Dispose( disposing );
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// The OK and Cancel buttons and the name and duration fields have a single instance
			/// each. They are reparented to the selected tab so they appear on every page.
			/// AcceptButton and CancelButton are assigned again each time. Layout is suspended on
			/// both the form and the tab so the moves cause only one layout pass.
			/// </summary>
			private void tabControl_SelectedTabChanged( object sender, System.EventArgs e )
			{
				System.Windows.Forms.TabPage selectedTab = tabControl.SelectedTab;
				
				if ( this.buttonOK.Parent != selectedTab )
				{
					this.SuspendLayout();
				
					selectedTab.SuspendLayout();
					this.buttonOK.Parent 		= selectedTab;
					this.buttonCancel.Parent 	= selectedTab;
					this.nameLabel.Parent		= selectedTab;
					this.nameTextBox.Parent		= selectedTab;
					this.durationLabel.Parent	= selectedTab;
					this.durationTimeSpanUpDown.Parent	= selectedTab;
					this.CancelButton = buttonCancel;
					this.AcceptButton = buttonOK;
					selectedTab.ResumeLayout();
					this.ResumeLayout();
				}
			}

			/// <summary>
			/// The designer writes ClientSize only when it differs from the size stored in the
			/// form's resources.
			/// </summary>
			private bool ShouldSerializeClientSize()
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(ActivityDialog));
				return ClientSize != (System.Drawing.Size)resourceManager.GetObject("$this.ClientSize");
			}

			/// <summary>
			/// The designer writes Text only when it differs from the caption stored in the form's
			/// resources.
			/// </summary>
			private bool ShouldSerializeText()
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(ActivityDialog));
				return Text != resourceManager.GetString("$this.Text");
			}
			#endregion

			#region Validation Methods
			/// <summary>
			/// Checks the edited activity's current incoming constraints for one with the same
			/// predecessor and type, so ValidateConstraints creates no duplicate link.
			/// </summary>
			private bool ConstraintAlreadyExist( IActivity from, ConstraintType type )
			{
				foreach( IConstraint c in this._activity.ToConstraints )
				{
					if( c.FromActivity == from && c.Type == type )
						return true;
				}
					
				return false;
			}
			/// <summary>
			/// Converts a constraintTypeComboBox index to a constraint kind. The order must match
			/// the order of the combo's resource items. Any index outside 0–7, including -1 when
			/// nothing is selected, gives AsSoonAsPossible.
			/// </summary>
			private QUAVANIA.Views.Gantt.Data.ActivityConstraintType GetConstraintType( int index )
			{
				switch( index )
				{
					case 0:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsSoonAsPossible;

					case 1:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsLateAsPossible;

					case 2:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartNoEarlierThan;

					case 3:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishNoEarlierThan;

					case 4:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartNoLaterThan;

					case 5:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishNoLaterThan;

					case 6:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartOn;

					case 7:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishOn;

					default:
						return QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsSoonAsPossible;
				}
			}
			/// <summary>
			/// This is the inverse of the index mapping above; for example, StartNoLaterThan gives
			/// 4, and index 4 gives StartNoLaterThan again. Unlisted values give 0.
			/// </summary>
			private int GetConstraintType( QUAVANIA.Views.Gantt.Data.ActivityConstraintType type )
			{
				switch( type )
				{
					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsSoonAsPossible:
						return 0;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsLateAsPossible:
						return 1;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishNoLaterThan:
						return 5;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishNoEarlierThan:
						return 3;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartNoEarlierThan:
						return 2;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartNoLaterThan:
						return 4;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.FinishOn:
						return 7;

					case QUAVANIA.Views.Gantt.Data.ActivityConstraintType.StartOn:
						return 6;

					default:
						return 0;
				}
			}

			/// <summary>
			/// Walks every top-level activity and its descendants depth first, collecting the
			/// possible predecessors into res.
			/// </summary>
			private void GetAllActivities( QUAVANIA.Views.Gantt.Data.IGanttModel model, IList res, IActivity exclude )
			{
				foreach( QUAVANIA.Views.Gantt.Data.IActivity a in model.Activities )
					GetAllActivities( a, res, exclude );
			}

			private void GetAllActivities( QUAVANIA.Views.Gantt.Data.IActivity activity, IList res, IActivity exclude )
			{
				// The excluded activity and activities with empty or null names are skipped, but
				// their children are still visited, so the edited activity's own children can
				// appear as predecessors.
				if( activity != exclude && activity.Name != null && activity.Name.Length > 0 )
					res.Add( activity );

				foreach( QUAVANIA.Views.Gantt.Data.IActivity a in activity.ChildActivities )
					GetAllActivities( a, res, exclude );
			}

			/// <summary>
			/// Collects every named resource in the model, including nested ones, into res, which
			/// fills the resource name combo.
			/// </summary>
			private void GetAllResources( QUAVANIA.Views.Gantt.Data.IGanttModel model, IList res )
			{
				foreach( QUAVANIA.Views.Gantt.Data.IResource r in model.Resources )
					GetAllResources( r, res );
			}

			private void GetAllResources( QUAVANIA.Views.Gantt.Data.IResource resource, IList res )
			{
				if( resource.Name != null && resource.Name.Length > 0 )
					res.Add( resource );

				foreach( QUAVANIA.Views.Gantt.Data.IResource r in resource.ChildResources )
					GetAllResources( r, res );
			}

			/// <summary>
			/// Returns the top-level resource with exactly this name, or adds a new one with that
			/// name. Empty or null names give null. Only model.Resources is searched, not child
			/// resources.
			/// </summary>
			private QUAVANIA.Views.Gantt.Data.IResource FindOrCreateResource( QUAVANIA.Views.Gantt.Data.IGanttModel model, string name )
			{
				QUAVANIA.Views.Gantt.Data.IResource found = null;

				if( name == null || name.Length == 0 )
					return null;

				foreach( QUAVANIA.Views.Gantt.Data.IResource r in model.Resources )
				{
					if( r.Name == name )
					{
						found = r;
						break;
					}
				}

				if( found == null )
				{
					found = model.NewResource();

					if( found != null )
					{
						found.Name = name;
						model.Resources.Add( found );

						// If the model did not keep the new resource, null is returned, so callers
						// leave the reservation unchanged or skip it.
						if( !model.Resources.Contains( found ) )
							found = null;
					}
				}

				return found;
			}

			#endregion
		
			#region Dialog event handlers

			/// <summary>
			/// Perform OK button action. All validation, etc. happens here.
			/// </summary>
			private void okButton_Click(object sender, System.EventArgs e)
			{
				// When there is no activity or model, nothing is written and the button's own
				// DialogResult of OK closes the dialog.
				if(this._activity != null && this._activity.GanttModel != null)
				{
					// All model changes made while writing back form one undo step, so a single
					// undo reverts the whole dialog edit.
					Data.GanttModelUndoManager.BeginMacro(_activity.GanttModel);	

					try
					{
						this.ValidateDialog();
					}
					catch(Exception)
					{
						// Rolling back undoes any partial writes, and DialogResult.None cancels
						// the button's OK result so the dialog stays open for correction.
						Data.GanttModelUndoManager.RollbackMacro(_activity.GanttModel);
						this.DialogResult = DialogResult.None;
						return;
					}
					
					Data.GanttModelUndoManager.EndMacro(_activity.GanttModel);			
				}
			}

			/// <summary>
			/// Adds or removes the predecessors and resources tabs to match the edit permissions. A
			/// tab that is re-added is placed after the existing tabs.
			/// </summary>
			private void ActivityDialog_Load(object sender, System.EventArgs e)
			{
				if( _canEditConstraints )
				{
					if( !this.tabControl.TabPages.Contains( this.predecessorsTab ) )
						this.tabControl.TabPages.Add( this.predecessorsTab );
				}
				else if( this.tabControl.TabPages.Contains( this.predecessorsTab ) )
				{
					this.tabControl.TabPages.Remove( this.predecessorsTab );
				}

				if( _canEditReservations )
				{
					if( !this.tabControl.TabPages.Contains( this.resourcesTab ) )
						this.tabControl.TabPages.Add( this.resourcesTab );
				}
				else if( this.tabControl.TabPages.Contains( this.resourcesTab ) )
				{
					this.tabControl.TabPages.Remove( this.resourcesTab );
				}
			}

			#endregion

			#region Child control event handlers

			private void startDateTimePicker_ValueChanged(object sender, System.EventArgs e)
			{
				_startDateModified = true;
			}

			private void finishDateTimePicker_ValueChanged(object sender, System.EventArgs e)
			{
				_endDateModified = true;
			}

			private void durationTimeSpanUpDown_Validating(object sender, System.ComponentModel.CancelEventArgs e)
			{
				// The message appears only when an earlier handler of the event has already set
				// Cancel; focus then stays on the duration control.
				if(e.Cancel)
				{
					MessageBox.Show(
						this,
						GanttResourceManager.GetString(GanttResourceManager.ActivityDialogInvalidDuration),
						this.Text,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation
						);
				}
			}

			private void durationTimeSpanUpDown_ValueChanged(object sender, QUAVANIA.Views.Windows.Forms.ValueChangedEventArgs e)
			{
				_durationModified = true;
			}

			private void constraintDateEditor_ValueChanged(object sender, System.EventArgs e)
			{
				_constraintDateModified = true;
			}

			private void constraintTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				// For AsSoonAsPossible and AsLateAsPossible a date does not apply, so the date
				// editor is hidden and the "not applicable" label is shown in its place.
				QUAVANIA.Views.Gantt.Data.ActivityConstraintType type = GetConstraintType( constraintTypeComboBox.SelectedIndex );

				if( type == QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsSoonAsPossible
					|| type == QUAVANIA.Views.Gantt.Data.ActivityConstraintType.AsLateAsPossible )
				{
					this.constraintDateEditor.Visible = false;
					this.notApplicableLabel.Left = this.constraintDateEditor.Left;
					this.notApplicableLabel.Top = this.constraintDateEditor.Top;
					this.notApplicableLabel.Visible = true;
				}
				else
				{
					this.constraintDateEditor.Visible = true;
					this.notApplicableLabel.Visible = false;
				}

				// Set for every index change, including the one FillDialog causes, which is why
				// FillDialog clears this flag last.
				_constraintTypeModified = true;
			}
			
			#endregion

			#region Child control event handlers related to menu

			private void removePredecessorMenuItem_Click(object sender, System.EventArgs e)
			{
				// Selected rows are collected first and removed afterwards, because removing
				// inside the index loop would shift later rows and skip or misread selections.
				ArrayList constraints = new ArrayList();
			
				int count = this._constraints.Count;
				for( int i = 0 ; i < count; i ++ )
				{
					if( this.predecessorsGrid.IsSelected( i ) )
						constraints.Add( this._constraints[i] );
				}

				foreach( EditedConstraint constraint in constraints )
					this._constraints.Remove( constraint );
			}

			private void removeResourceMenuItem_Click(object sender, System.EventArgs e)
			{
				// The same collect-then-remove approach as for predecessors, for the same
				// index-shift reason.
				ArrayList reservations = new ArrayList();
			
				int count = this._reservations.Count;
				for( int i = 0 ; i < count ; i ++ )
				{
					if( this.resourcesGrid.IsSelected( i ) )
						reservations.Add( this._reservations[i] );
				}

				foreach( EditedReservation reservation in reservations )
					this._reservations.Remove( reservation );
			}

			/// <summary>
			/// "Remove" is enabled only when at least one predecessor row is selected.
			/// </summary>
			private void predecessorContextMenu_Popup(object sender, System.EventArgs e)
			{
				this.removePredecessorMenuItem.Enabled = false;
				int rc = this._constraints.Count;
				for( int i = 0 ; i < rc ; i ++ )
				{
					if( this.predecessorsGrid.IsSelected( i ) )
					{
						this.removePredecessorMenuItem.Enabled = true;
						break;
					}	// end if
				}	// end for
			}

			/// <summary>
			/// "Remove" is enabled only when at least one reservation row is selected.
			/// </summary>
			private void removeResourceMenuItem_Popup(object sender, System.EventArgs e)
			{
				this.removeResourceMenuItem.Enabled = false;
				int rc = this._reservations.Count;
				for( int i = 0 ; i < rc ; i ++ )
				{
					if( this.resourcesGrid.IsSelected( i ) )
					{
						this.removeResourceMenuItem.Enabled = true;
						break;
					}	// end if
				}	// end for
			}

			#endregion

			#region Data validation methods

			/// <summary>
			/// Copies the general fields into the activity. Name, Info, dates and duration are
			/// assigned only when they differ, and dates and duration only when the user touched
			/// them. Any exception shows a message and is rethrown so okButton_Click rolls back.
			/// </summary>
			void ValidateActivity()
			{
				IGanttModel model = _activity.GanttModel;
				try
				{
					string name = this.nameTextBox.Text;
					if(name.Equals(_activity.Name) == false)
					{
						_activity.Name = name;
					}
					// The up-down holds a percentage, so 50 becomes 0.5.
					_activity.WorkComplete = (float)(float)this.percentCompleteUpDown.Value / 100;   
					_activity.Milestone = this.milestoneCheckBox.Checked;
					// If both start and finish were edited, only the start is written, because the
					// finish branch is an else.
					if( this._startDateModified && 
						_activity.StartTime.Equals( startDateTimePicker.Value ) == false)
						{
							_activity.StartTime = startDateTimePicker.Value;
						}
					else if(this._endDateModified &&
						_activity.EndTime.Equals( finishDateTimePicker.Value ) == false)
						{
							_activity.EndTime = finishDateTimePicker.Value;
						}
					
					if( this._durationModified && _activity.Duration != (TimeSpan)this.durationTimeSpanUpDown.Value  )
					{
						_activity.Duration = (TimeSpan)this.durationTimeSpanUpDown.Value;
					}

					if (_activity.Info.Equals( this.noteTextBox.Text ) == false)
					{
						_activity.Info = this.noteTextBox.Text;
					}

					// Constraint date and type are written only for non-summary scheduling
					// activities. The calendar is written for every scheduling activity.
					if (_activity is SchedulingActivity)
					{
						SchedulingActivity schedAct = (SchedulingActivity)this.Activity;

						if (schedAct.IsSummary == false)
						{
							if ( _constraintDateModified )
							{
								schedAct.ConstraintDate = constraintDateEditor.Value;
							}

							if ( _constraintTypeModified )
							{
								schedAct.Constraint = GetConstraintType( constraintTypeComboBox.SelectedIndex );
							}
						}

						// Index 0 is the first combo item, kept by FillDialog as the "no calendar"
						// entry, and maps to null.
						if (calendarComboBox.SelectedIndex == 0)
						{
							schedAct.Calendar = null;
						}
						else
						{
							schedAct.Calendar = (WorkCalendar)calendarComboBox.SelectedItem;
						}
					}
				}
				catch(Exception)
				{
					System.Windows.Forms.MessageBox.Show(
						this,
						"Error during validation of activity properties.",
						this.Text,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation
						);
					throw;
				}
			}

			/// <summary>
			/// Makes the activity's reservations match the edited rows: model reservations with no
			/// row pointing back to them are removed, existing ones are updated, and rows without
			/// an original reservation become new reservations.
			/// </summary>
			private void ValidateReservations()
			{
				if( _reservationChanged )
				{
					IGanttModel model = _activity.GanttModel;
					try
					{
						//
						// find the reservations removed by user and delete them
						//
						ArrayList reservationsRemoved = new ArrayList();
						// A model reservation survives only if some edited row has it as
						// OriginalReservation; rows removed from the grid therefore delete their
						// reservation.
						foreach( IReservation r in _activity.Reservations )
						{
							bool remove = true;

							foreach( object o in _reservations )
							{
								EditedReservation er = (EditedReservation)o;

								if( er.OriginalReservation == r )
								{
									remove = false;
									break;
								}
							}

							if( remove )
								reservationsRemoved.Add( r );
						}	// end foreach

						foreach( IReservation r in reservationsRemoved )
							model.Reservations.Remove( r );


						// update all
						foreach(EditedReservation res in _reservations )
						{
							IReservation modelReservation = res.OriginalReservation;

							if( modelReservation != null )
							{
								bool removedReservation = false;

								if(modelReservation.Resource != res.Resource )
								{
									// A blank or whitespace resource cell deletes the reservation.
									// A resource object is assigned directly. Any other value is
									// treated as a typed name and resolved or created by
									// FillDialog's sibling FindOrCreateResource.
									if( res.Resource == null || (res.Resource is string && ((string)res.Resource).Trim().Length == 0) )
									{
										model.Reservations.Remove( modelReservation );
										removedReservation = true;
									}
									else if( res.Resource is QUAVANIA.Views.Gantt.Data.IResource )
									{
										modelReservation.Resource = (QUAVANIA.Views.Gantt.Data.IResource)res.Resource;
									}
									else
									{
										string resname = ((string)res.Resource).Trim();

										IResource resource = this.FindOrCreateResource( model, resname );
										if( resource != null )
											modelReservation.Resource = resource;
									}
								}

								// Units are not copied onto a reservation that was just removed.
								if( !removedReservation && res.Units != modelReservation.Units )
									modelReservation.Units = res.Units;
							}
							else
							{
								// New rows with no resolvable resource are dropped without a
								// reservation being created.
								IResource modelResource = null;
								if( res.Resource is QUAVANIA.Views.Gantt.Data.IResource )
								{
									modelResource = (QUAVANIA.Views.Gantt.Data.IResource)res.Resource;
								}
								else if( res.Resource != null )
								{
									string name = ((string)res.Resource).Trim();

									modelResource = this.FindOrCreateResource( model, name );
								}
								
								// Add only if the resource exists
								if( modelResource != null )
								{
									IReservation reservation = model.NewReservation( _activity, modelResource );
									if( reservation != null )
									{
										reservation.Units = res.Units;
										model.Reservations.Add( reservation );
									}
								}
							}	// end if..else
						}	// end foreach
					}
					catch(Exception)
					{
						System.Windows.Forms.MessageBox.Show(
							this,
							"Error during validation of reservations.",
							this.Text,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation
							);
						throw;
					}
				}	// end if


			}

			/// <summary>
			/// Makes the activity's incoming constraints match the edited rows, in the same way as
			/// ValidateReservations. Only BadConstraintPathException shows a message here; every
			/// exception still reaches okButton_Click, which rolls back.
			/// </summary>
			private void ValidateConstraints()
			{
				if( _constraintChanged )
				{
					IGanttModel model = _activity.GanttModel;
					try
					{
						//
						// find the constraints removed by user and delete them
						//
						ArrayList constraintsRemoved = new ArrayList();
						foreach( IConstraint r in _activity.ToConstraints )
						{
							bool remove = true;

							foreach( object o in _constraints )
							{
								EditedConstraint er = (EditedConstraint)o;

								if( er.OriginalConstraint == r )
								{
									remove = false;
									break;
								}
							}

							if( remove )
								constraintsRemoved.Add( r );
						}	// end foreach

						foreach( IConstraint r in constraintsRemoved )
							model.Constraints.Remove( r );

						// update all
						foreach( EditedConstraint constraint in _constraints )
						{
							IActivity before = constraint.Activity;
							ConstraintType type = constraint.Type.Type;
							IConstraint existingConstraint = constraint.OriginalConstraint;

							// If a row's predecessor changed, the old constraint is removed and a
							// new one is created, unless an identical predecessor and type pair
							// already exists. Otherwise the type and lag are updated in place.
							if( existingConstraint != null )
							{
								//
								// New from activity is different, just create a new constraint
								//
								if( existingConstraint.FromActivity != before )
								{
									// Remove old one
									model.Constraints.Remove( existingConstraint );

									// Create new one
									if( before != null && !model.Constraints.Contains( existingConstraint ) && !ConstraintAlreadyExist( before, type ) )
									{
										IConstraint con = model.NewConstraint( before, _activity, type );
										
										
										if ( con != null )
										{
											if( con is SchedulingConstraint )
											{
												SchedulingConstraint sc = (SchedulingConstraint)con;

												// LagFormat is set before Lag, because the row
												// computes the lag value against the target
												// constraint.
												sc.LagFormat = constraint.LagFormat;
												sc.Lag = constraint.GetLag( sc );
											}

											model.Constraints.Add( con );
										}	// end if
									}	// end if
								}
								else
								{
									//
									// just update the constraint type
									//
									if( existingConstraint.Type != type )
									{
										existingConstraint.Type = type;
									}

									if( existingConstraint is SchedulingConstraint )
									{
										SchedulingConstraint sc = (SchedulingConstraint)existingConstraint;

										sc.LagFormat = constraint.LagFormat;
										sc.Lag = constraint.GetLag( sc );
									}
								}
							}
							else 
							{
								// Create new one
								if( before != null && !ConstraintAlreadyExist( before, type ) )
								{
									IConstraint con = model.NewConstraint( before, _activity, type );

									if ( con != null )
									{
										if( con is SchedulingConstraint )
										{
											SchedulingConstraint sc = (SchedulingConstraint)con;

											sc.LagFormat = constraint.LagFormat;
											sc.Lag = constraint.GetLag( sc );
										}

										model.Constraints.Add( con );
									}
								}
							}
						}
					}
					catch( BadConstraintPathException )
					{
						System.Windows.Forms.MessageBox.Show(
							this,
							GanttResourceManager.GetString("ActivityDialog.BadConstraintPathMessage"),
							this.Text,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation
							);
						throw;
					}
				}	// end if changed
			}

			/// <summary>
			/// Runs the three write-back steps inside one scheduling session when the model
			/// supports it. Any exception from them is passed on after the step has shown its own
			/// message, so okButton_Click rolls back the undo macro and keeps the dialog open.
			/// </summary>
			protected virtual void ValidateDialog()
			{
				try
				{
					if( _activity.GanttModel is ProjectSchedulingModel )
						((ProjectSchedulingModel)_activity.GanttModel).BeginScheduleSession();

					this.ValidateActivity();
					this.ValidateReservations();
					this.ValidateConstraints();
				}
				catch( Exception )
				{
					throw;
				}
				finally
				{
					// The schedule session is ended even when a step throws, so each
					// BeginScheduleSession is matched.
					if( _activity.GanttModel is ProjectSchedulingModel )
						((ProjectSchedulingModel)_activity.GanttModel).EndScheduleSession();
				}
			}

			#endregion

			#region Data transfer methods

			/// <summary>
			/// Unbinding the grids before clearing the lists means no grid is bound to a list as it
			/// empties. Clearing also raises ListChanged, but FillDialog resets those flags on the
			/// next use.
			/// </summary>
			private void ActivityDialog_Closed(object sender, System.EventArgs e)
			{
				this.resourcesGrid.SetDataBinding( null, null );
				this.predecessorsGrid.SetDataBinding( null, null );

				this._reservations.Clear();
				this._constraints.Clear();
				this._activity = null;

				this.nameColumn.Combo.Items.Clear();
				this.predecessorNameColumn.Combo.Items.Clear();
			}

			/// <summary>
			/// Loads the controls and the edited lists from _activity. Because loading raises
			/// change events, every modified and changed flag is reset once its data is in place.
			/// </summary>
			private void FillDialog()
			{
				IGanttModel model = _activity.GanttModel;

				//Activity
				this.nameTextBox.Text = _activity.Name;
				this.durationTimeSpanUpDown.Value	= _activity.Duration;
				// WorkComplete is a fraction; for example 0.25 appears as 25.
				this.percentCompleteUpDown.Value	= (decimal)( _activity.WorkComplete * 100f );
				this.milestoneCheckBox.Checked = _activity.Milestone;
				this.noteTextBox.Text = _activity.Info;

				this.startDateTimePicker.Value	= this._activity.StartTime;
				this.finishDateTimePicker.Value	= this._activity.EndTime;
				// Dates and duration are locked only for summary activities that actually have
				// children.
				bool isSummaryActivity = this._activity.IsSummary && this._activity.ChildActivities.Count > 0;
				this.durationTimeSpanUpDown.Enabled =  !isSummaryActivity;
				this.startDateTimePicker.Enabled = !isSummaryActivity;
				this.finishDateTimePicker.Enabled = !isSummaryActivity;

				_reservations.Clear();
				foreach(IReservation res in _activity.Reservations)
				{
					_reservations.Add(new EditedReservation(res));
				}
				_reservationChanged = false;

				// Resoure
				this.nameColumn.Combo.Items.Clear();
				this.GetAllResources( model, this.nameColumn.Combo.Items );

				// DropDown lets the user type a resource name that is not in the list;
				// ValidateReservations creates such resources. Predecessors use DropDownList, so
				// they must be existing activities.
				this.nameColumn.DropDownStyle = ComboBoxStyle.DropDown;

				// Predecessor
				this.predecessorNameColumn.Combo.Items.Clear();
				this.GetAllActivities( model, this.predecessorNameColumn.Combo.Items, _activity );
				this.predecessorNameColumn.DropDownStyle = ComboBoxStyle.DropDownList;

				// If the activity is a scheduling activity, display the Lag column,
				//  otherwise remove it
				if( _activity is SchedulingActivity )
				{
					this.lagColumn.MappingName = "Lag";
					this.predecessorNameColumn.Width = predecessorsGrid.Width -  4 - predecessorTypeColumn.Width 
						- this.lagColumn.Width - resourcesGrid.RowHeaderWidth;
				}
				else
				{
					// Any name other than "Lag" leaves the lag column unbound. The predecessor
					// name column then takes the width the lag column would have used.
					this.lagColumn.MappingName = "Foo";
					this.predecessorNameColumn.Width = predecessorsGrid.Width -  4 - predecessorTypeColumn.Width 
						- resourcesGrid.RowHeaderWidth;
				}

				_constraints.Clear();
				foreach(IConstraint c in _activity.ToConstraints)
				{
					_constraints.Add(new EditedConstraint(c));
				}
				_constraintChanged = false;
					
				this.resourcesGrid.SetDataBinding( this._reservations, null );
				this.predecessorsGrid.SetDataBinding( this._constraints, null );

				// Scheduling info
				if( _activity is SchedulingActivity )
				{
					SchedulingActivity sa = (SchedulingActivity)_activity;

					this.durationTimeSpanUpDown.Converter = new QUAVANIA.Views.Gantt.Data.WorkDurationConverter();
					// One step of the duration control is one working day of the model. For
					// example, 480 minutes per day gives steps of 8 hours.
					durationTimeSpanUpDown.Increment = TimeSpan.FromMinutes( sa.GanttModel.MinutesPerDay );
					durationTimeSpanUpDown.Context = new DurationFieldContext( sa );

					this.constraintTypeComboBox.SelectedIndex	= GetConstraintType( sa.Constraint );
					// DateTime.MinValue is treated as "no constraint date", so the editor shows
					// the activity start instead.
					if( sa.ConstraintDate != DateTime.MinValue )
					{
						this.constraintDateEditor.Value				= sa.ConstraintDate;
					}
					else
					{
						this.constraintDateEditor.Value				= _activity.StartTime;
					}

					// The first item is kept as the "no calendar" entry, and the model's base
					// calendars are added after it on each fill.
					object first = this.calendarComboBox.Items[0];
					this.calendarComboBox.Items.Clear();
					this.calendarComboBox.Items.Add( first );
					foreach( WorkCalendar c in sa.GanttModel.BaseCalendars )
						this.calendarComboBox.Items.Add( c );

					if( sa.Calendar == null )
					{
						this.calendarComboBox.SelectedIndex = 0;
					}
					else
					{
						this.calendarComboBox.SelectedItem = sa.Calendar;
					}

					this.constraintTypeComboBox.Enabled = !sa.IsSummary;

					// The advanced page exists only for scheduling activities and is removed
					// otherwise.
					if( !this.tabControl.TabPages.Contains( this.advancedPage ) )
						this.tabControl.TabPages.Add( this.advancedPage );
				}
				else
				{
					// The converter is replaced only when it is not already a
					// PrettyTimeSpanConverter. Non-scheduling durations step by whole calendar
					// days and use no context.
					if( ! (this.durationTimeSpanUpDown.Converter is QUAVANIA.Views.Util.PrettyTimeSpanConverter) )
						this.durationTimeSpanUpDown.Converter = new QUAVANIA.Views.Util.PrettyTimeSpanConverter();

					durationTimeSpanUpDown.Increment = TimeSpan.FromDays( 1 );
					durationTimeSpanUpDown.Context = null;
						
					if( this.tabControl.TabPages.Contains( this.advancedPage ) )
						this.tabControl.TabPages.Remove( this.advancedPage );

				}

				_startDateModified = _durationModified = this._endDateModified = false;
				_constraintTypeModified = _constraintDateModified = false;
			}

			private void ReservationsChanged( object source, System.ComponentModel.ListChangedEventArgs e )
			{
				this._reservationChanged = true;
			}

			private void ConstraintsChanged( object source, System.ComponentModel.ListChangedEventArgs e )
			{
				this._constraintChanged = true;
			}

			/// <summary>
			/// Builds the controls and applies their localized text, layout and help strings from
			/// the form's resources. Every tab, including predecessors, resources and advanced, is
			/// present until Load and FillDialog remove the ones that do not apply.
			/// </summary>
			private void InitializeComponent()
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityDialog));
				QUAVANIA.Views.Util.PrettyTimeSpanConverter prettyTimeSpanConverter1 = new QUAVANIA.Views.Util.PrettyTimeSpanConverter();
				this.tabControl = new System.Windows.Forms.TabControl();
				this.generalTab = new System.Windows.Forms.TabPage();
				this.milestoneCheckBox = new System.Windows.Forms.CheckBox();
				this.durationTimeSpanUpDown = new QUAVANIA.Views.Windows.Forms.TimeSpanUpDown();
				this.durationLabel = new System.Windows.Forms.Label();
				this.nameTextBox = new System.Windows.Forms.TextBox();
				this.nameLabel = new System.Windows.Forms.Label();
				this.buttonCancel = new System.Windows.Forms.Button();
				this.buttonOK = new System.Windows.Forms.Button();
				this.finishLabel = new System.Windows.Forms.Label();
				this.startLabel = new System.Windows.Forms.Label();
				this.finishDateTimePicker = new System.Windows.Forms.DateTimePicker();
				this.startDateTimePicker = new System.Windows.Forms.DateTimePicker();
				this.separator1 = new System.Windows.Forms.GroupBox();
				this.datesLabel = new System.Windows.Forms.Label();
				this.percentCompleteUpDown = new System.Windows.Forms.NumericUpDown();
				this.percentCompleteLabel = new System.Windows.Forms.Label();
				this.separator2 = new System.Windows.Forms.GroupBox();
				this.predecessorsTab = new System.Windows.Forms.TabPage();
				this.predecessorsGrid = new System.Windows.Forms.DataGrid();
				this.predecessorContextMenu = new System.Windows.Forms.ContextMenu();
				this.removePredecessorMenuItem = new System.Windows.Forms.MenuItem();
				this.predecessorGridTableStyle = new System.Windows.Forms.DataGridTableStyle();
				this.predecessorNameColumn = new DataGridComboBoxColumn();
				this.predecessorTypeColumn = new DataGridComboBoxColumn();
				this.lagColumn = new DataGridLagColumn();
				this.predecessorsLabel = new System.Windows.Forms.Label();
				this.resourcesTab = new System.Windows.Forms.TabPage();
				this.resourcesGrid = new System.Windows.Forms.DataGrid();
				this.resourceContextMenu = new System.Windows.Forms.ContextMenu();
				this.removeResourceMenuItem = new System.Windows.Forms.MenuItem();
				this.resourceGridTableStyle = new System.Windows.Forms.DataGridTableStyle();
				this.nameColumn = new DataGridComboBoxColumn();
				this.unitsColumn = new SafeDataGridColumn();
				this.resourcesLabel = new System.Windows.Forms.Label();
				this.advancedPage = new System.Windows.Forms.TabPage();
				this.notApplicableLabel = new System.Windows.Forms.Label();
				this.constraintTypeComboBox = new System.Windows.Forms.ComboBox();
				this.calendarComboBox = new System.Windows.Forms.ComboBox();
				this.calendarLabel = new System.Windows.Forms.Label();
				this.constraintDateLabel = new System.Windows.Forms.Label();
				this.constraintTypeLabel = new System.Windows.Forms.Label();
				this.constraintDateEditor = new System.Windows.Forms.DateTimePicker();
				this.constrainTaskLabel = new System.Windows.Forms.Label();
				this.groupBox3 = new System.Windows.Forms.GroupBox();
				this.notesTab = new System.Windows.Forms.TabPage();
				this.notesLabel = new System.Windows.Forms.Label();
				this.noteTextBox = new System.Windows.Forms.TextBox();
				this.helpProvider = new System.Windows.Forms.HelpProvider();
				this.tabControl.SuspendLayout();
				this.generalTab.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.percentCompleteUpDown)).BeginInit();
				this.predecessorsTab.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.predecessorsGrid)).BeginInit();
				this.resourcesTab.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.resourcesGrid)).BeginInit();
				this.advancedPage.SuspendLayout();
				this.notesTab.SuspendLayout();
				this.SuspendLayout();
				// 
				// tabControl
				// 
				this.tabControl.Controls.Add(this.generalTab);
				this.tabControl.Controls.Add(this.predecessorsTab);
				this.tabControl.Controls.Add(this.resourcesTab);
				this.tabControl.Controls.Add(this.advancedPage);
				this.tabControl.Controls.Add(this.notesTab);
				resources.ApplyResources(this.tabControl, "tabControl");
				this.tabControl.Name = "tabControl";
				this.tabControl.SelectedIndex = 0;
				this.helpProvider.SetShowHelp(this.tabControl, ((bool)(resources.GetObject("tabControl.ShowHelp"))));
				this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
				this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedTabChanged);
				// 
				// generalTab
				// 
				this.generalTab.Controls.Add(this.milestoneCheckBox);
				this.generalTab.Controls.Add(this.durationTimeSpanUpDown);
				this.generalTab.Controls.Add(this.durationLabel);
				this.generalTab.Controls.Add(this.nameTextBox);
				this.generalTab.Controls.Add(this.nameLabel);
				this.generalTab.Controls.Add(this.buttonCancel);
				this.generalTab.Controls.Add(this.buttonOK);
				this.generalTab.Controls.Add(this.finishLabel);
				this.generalTab.Controls.Add(this.startLabel);
				this.generalTab.Controls.Add(this.finishDateTimePicker);
				this.generalTab.Controls.Add(this.startDateTimePicker);
				this.generalTab.Controls.Add(this.separator1);
				this.generalTab.Controls.Add(this.datesLabel);
				this.generalTab.Controls.Add(this.percentCompleteUpDown);
				this.generalTab.Controls.Add(this.percentCompleteLabel);
				this.generalTab.Controls.Add(this.separator2);
				resources.ApplyResources(this.generalTab, "generalTab");
				this.generalTab.Name = "generalTab";
				this.helpProvider.SetShowHelp(this.generalTab, ((bool)(resources.GetObject("generalTab.ShowHelp"))));
				this.generalTab.UseVisualStyleBackColor = true;
				// 
				// milestoneCheckBox
				// 
				resources.ApplyResources(this.milestoneCheckBox, "milestoneCheckBox");
				this.milestoneCheckBox.BackColor = System.Drawing.Color.Transparent;
				this.milestoneCheckBox.Name = "milestoneCheckBox";
				this.helpProvider.SetShowHelp(this.milestoneCheckBox, ((bool)(resources.GetObject("milestoneCheckBox.ShowHelp"))));
				this.milestoneCheckBox.UseVisualStyleBackColor = false;
				// 
				// durationTimeSpanUpDown
				// 
				this.durationTimeSpanUpDown.Converter = prettyTimeSpanConverter1;
				this.durationTimeSpanUpDown.EditedType = typeof(System.TimeSpan);
				this.helpProvider.SetHelpString(this.durationTimeSpanUpDown, resources.GetString("durationTimeSpanUpDown.HelpString"));
				resources.ApplyResources(this.durationTimeSpanUpDown, "durationTimeSpanUpDown");
				this.durationTimeSpanUpDown.Name = "durationTimeSpanUpDown";
				this.helpProvider.SetShowHelp(this.durationTimeSpanUpDown, ((bool)(resources.GetObject("durationTimeSpanUpDown.ShowHelp"))));
				this.durationTimeSpanUpDown.ShowUpDownButton = true;
				this.durationTimeSpanUpDown.ValueChanged += new QUAVANIA.Views.Windows.Forms.ValueChangedEventHandler(this.durationTimeSpanUpDown_ValueChanged);
				// 
				// durationLabel
				// 
				this.durationLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.durationLabel, "durationLabel");
				this.durationLabel.Name = "durationLabel";
				this.helpProvider.SetShowHelp(this.durationLabel, ((bool)(resources.GetObject("durationLabel.ShowHelp"))));
				// 
				// nameTextBox
				// 
				this.helpProvider.SetHelpString(this.nameTextBox, resources.GetString("nameTextBox.HelpString"));
				resources.ApplyResources(this.nameTextBox, "nameTextBox");
				this.nameTextBox.Name = "nameTextBox";
				this.helpProvider.SetShowHelp(this.nameTextBox, ((bool)(resources.GetObject("nameTextBox.ShowHelp"))));
				// 
				// nameLabel
				// 
				this.nameLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.nameLabel, "nameLabel");
				this.nameLabel.Name = "nameLabel";
				this.helpProvider.SetShowHelp(this.nameLabel, ((bool)(resources.GetObject("nameLabel.ShowHelp"))));
				// 
				// buttonCancel
				// 
				this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				resources.ApplyResources(this.buttonCancel, "buttonCancel");
				this.helpProvider.SetHelpString(this.buttonCancel, resources.GetString("buttonCancel.HelpString"));
				this.buttonCancel.Name = "buttonCancel";
				this.helpProvider.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
				// 
				// buttonOK
				// 
				this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
				resources.ApplyResources(this.buttonOK, "buttonOK");
				this.helpProvider.SetHelpString(this.buttonOK, resources.GetString("buttonOK.HelpString"));
				this.buttonOK.Name = "buttonOK";
				this.helpProvider.SetShowHelp(this.buttonOK, ((bool)(resources.GetObject("buttonOK.ShowHelp"))));
				this.buttonOK.Click += new System.EventHandler(this.okButton_Click);
				// 
				// finishLabel
				// 
				this.finishLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.finishLabel, "finishLabel");
				this.finishLabel.Name = "finishLabel";
				this.helpProvider.SetShowHelp(this.finishLabel, ((bool)(resources.GetObject("finishLabel.ShowHelp"))));
				// 
				// startLabel
				// 
				this.startLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.startLabel, "startLabel");
				this.startLabel.Name = "startLabel";
				this.helpProvider.SetShowHelp(this.startLabel, ((bool)(resources.GetObject("startLabel.ShowHelp"))));
				// 
				// finishDateTimePicker
				// 
				resources.ApplyResources(this.finishDateTimePicker, "finishDateTimePicker");
				this.finishDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
				this.helpProvider.SetHelpString(this.finishDateTimePicker, resources.GetString("finishDateTimePicker.HelpString"));
				this.finishDateTimePicker.Name = "finishDateTimePicker";
				this.helpProvider.SetShowHelp(this.finishDateTimePicker, ((bool)(resources.GetObject("finishDateTimePicker.ShowHelp"))));
				this.finishDateTimePicker.ValueChanged += new System.EventHandler(this.finishDateTimePicker_ValueChanged);
				// 
				// startDateTimePicker
				// 
				this.startDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
				this.helpProvider.SetHelpString(this.startDateTimePicker, resources.GetString("startDateTimePicker.HelpString"));
				resources.ApplyResources(this.startDateTimePicker, "startDateTimePicker");
				this.startDateTimePicker.Name = "startDateTimePicker";
				this.helpProvider.SetShowHelp(this.startDateTimePicker, ((bool)(resources.GetObject("startDateTimePicker.ShowHelp"))));
				this.startDateTimePicker.ValueChanged += new System.EventHandler(this.startDateTimePicker_ValueChanged);
				// 
				// separator1
				// 
				resources.ApplyResources(this.separator1, "separator1");
				this.separator1.Name = "separator1";
				this.helpProvider.SetShowHelp(this.separator1, ((bool)(resources.GetObject("separator1.ShowHelp"))));
				this.separator1.TabStop = false;
				// 
				// datesLabel
				// 
				this.datesLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.datesLabel, "datesLabel");
				this.datesLabel.Name = "datesLabel";
				this.helpProvider.SetShowHelp(this.datesLabel, ((bool)(resources.GetObject("datesLabel.ShowHelp"))));
				// 
				// percentCompleteUpDown
				// 
				this.helpProvider.SetHelpString(this.percentCompleteUpDown, resources.GetString("percentCompleteUpDown.HelpString"));
				resources.ApplyResources(this.percentCompleteUpDown, "percentCompleteUpDown");
				this.percentCompleteUpDown.Name = "percentCompleteUpDown";
				this.helpProvider.SetShowHelp(this.percentCompleteUpDown, ((bool)(resources.GetObject("percentCompleteUpDown.ShowHelp"))));
				// 
				// percentCompleteLabel
				// 
				this.percentCompleteLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.percentCompleteLabel, "percentCompleteLabel");
				this.percentCompleteLabel.Name = "percentCompleteLabel";
				this.helpProvider.SetShowHelp(this.percentCompleteLabel, ((bool)(resources.GetObject("percentCompleteLabel.ShowHelp"))));
				// 
				// separator2
				// 
				resources.ApplyResources(this.separator2, "separator2");
				this.separator2.Name = "separator2";
				this.helpProvider.SetShowHelp(this.separator2, ((bool)(resources.GetObject("separator2.ShowHelp"))));
				this.separator2.TabStop = false;
				// 
				// predecessorsTab
				// 
				this.predecessorsTab.Controls.Add(this.predecessorsGrid);
				this.predecessorsTab.Controls.Add(this.predecessorsLabel);
				resources.ApplyResources(this.predecessorsTab, "predecessorsTab");
				this.predecessorsTab.Name = "predecessorsTab";
				this.helpProvider.SetShowHelp(this.predecessorsTab, ((bool)(resources.GetObject("predecessorsTab.ShowHelp"))));
				this.predecessorsTab.UseVisualStyleBackColor = true;
				// 
				// predecessorsGrid
				// 
				resources.ApplyResources(this.predecessorsGrid, "predecessorsGrid");
				this.predecessorsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
				this.predecessorsGrid.CaptionVisible = false;
				this.predecessorsGrid.ContextMenu = this.predecessorContextMenu;
				this.predecessorsGrid.DataMember = "";
				this.predecessorsGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
				this.helpProvider.SetHelpString(this.predecessorsGrid, resources.GetString("predecessorsGrid.HelpString"));
				this.predecessorsGrid.Name = "predecessorsGrid";
				this.helpProvider.SetShowHelp(this.predecessorsGrid, ((bool)(resources.GetObject("predecessorsGrid.ShowHelp"))));
				this.predecessorsGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																											  this.predecessorGridTableStyle});
				// 
				// predecessorContextMenu
				// 
				this.predecessorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										this.removePredecessorMenuItem});
				this.predecessorContextMenu.Popup += new System.EventHandler(this.predecessorContextMenu_Popup);
				// 
				// removePredecessorMenuItem
				// 
				this.removePredecessorMenuItem.Index = 0;
				resources.ApplyResources(this.removePredecessorMenuItem, "removePredecessorMenuItem");
				this.removePredecessorMenuItem.Click += new System.EventHandler(this.removePredecessorMenuItem_Click);
				// 
				// predecessorGridTableStyle
				// 
				this.predecessorGridTableStyle.DataGrid = this.predecessorsGrid;
				this.predecessorGridTableStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																														 this.predecessorNameColumn,
																														 this.predecessorTypeColumn,
																														 this.lagColumn});
				resources.ApplyResources(this.predecessorGridTableStyle, "predecessorGridTableStyle");
				// 
				// predecessorNameColumn
				// 
				resources.ApplyResources(this.predecessorNameColumn, "predecessorNameColumn");
				// 
				// predecessorTypeColumn
				// 
				resources.ApplyResources(this.predecessorTypeColumn, "predecessorTypeColumn");
				// 
				// lagColumn
				// 
				resources.ApplyResources(this.lagColumn, "lagColumn");
				// 
				// predecessorsLabel
				// 
				this.predecessorsLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.predecessorsLabel, "predecessorsLabel");
				this.predecessorsLabel.Name = "predecessorsLabel";
				this.helpProvider.SetShowHelp(this.predecessorsLabel, ((bool)(resources.GetObject("predecessorsLabel.ShowHelp"))));
				// 
				// resourcesTab
				// 
				this.resourcesTab.Controls.Add(this.resourcesGrid);
				this.resourcesTab.Controls.Add(this.resourcesLabel);
				resources.ApplyResources(this.resourcesTab, "resourcesTab");
				this.resourcesTab.Name = "resourcesTab";
				this.helpProvider.SetShowHelp(this.resourcesTab, ((bool)(resources.GetObject("resourcesTab.ShowHelp"))));
				this.resourcesTab.UseVisualStyleBackColor = true;
				// 
				// resourcesGrid
				// 
				this.resourcesGrid.AllowSorting = false;
				resources.ApplyResources(this.resourcesGrid, "resourcesGrid");
				this.resourcesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
				this.resourcesGrid.CaptionVisible = false;
				this.resourcesGrid.ContextMenu = this.resourceContextMenu;
				this.resourcesGrid.DataMember = "";
				this.resourcesGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
				this.helpProvider.SetHelpString(this.resourcesGrid, resources.GetString("resourcesGrid.HelpString"));
				this.resourcesGrid.Name = "resourcesGrid";
				this.resourcesGrid.RowHeadersVisible = false;
				this.helpProvider.SetShowHelp(this.resourcesGrid, ((bool)(resources.GetObject("resourcesGrid.ShowHelp"))));
				this.resourcesGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										 this.resourceGridTableStyle});
				// 
				// resourceContextMenu
				// 
				this.resourceContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.removeResourceMenuItem});
				this.resourceContextMenu.Popup += new System.EventHandler(this.removeResourceMenuItem_Popup);
				// 
				// removeResourceMenuItem
				// 
				this.removeResourceMenuItem.Index = 0;
				resources.ApplyResources(this.removeResourceMenuItem, "removeResourceMenuItem");
				this.removeResourceMenuItem.Click += new System.EventHandler(this.removeResourceMenuItem_Click);
				// 
				// resourceGridTableStyle
				// 
				this.resourceGridTableStyle.DataGrid = this.resourcesGrid;
				this.resourceGridTableStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.nameColumn,
																												  this.unitsColumn});
				resources.ApplyResources(this.resourceGridTableStyle, "resourceGridTableStyle");
				// 
				// nameColumn
				// 
				resources.ApplyResources(this.nameColumn, "nameColumn");
				// 
				// unitsColumn
				// 
				resources.ApplyResources(this.unitsColumn, "unitsColumn");
				this.unitsColumn.FormatInfo = null;
				// 
				// resourcesLabel
				// 
				this.resourcesLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.resourcesLabel, "resourcesLabel");
				this.resourcesLabel.Name = "resourcesLabel";
				this.helpProvider.SetShowHelp(this.resourcesLabel, ((bool)(resources.GetObject("resourcesLabel.ShowHelp"))));
				// 
				// advancedPage
				// 
				this.advancedPage.Controls.Add(this.notApplicableLabel);
				this.advancedPage.Controls.Add(this.constraintTypeComboBox);
				this.advancedPage.Controls.Add(this.calendarComboBox);
				this.advancedPage.Controls.Add(this.calendarLabel);
				this.advancedPage.Controls.Add(this.constraintDateLabel);
				this.advancedPage.Controls.Add(this.constraintTypeLabel);
				this.advancedPage.Controls.Add(this.constraintDateEditor);
				this.advancedPage.Controls.Add(this.constrainTaskLabel);
				this.advancedPage.Controls.Add(this.groupBox3);
				resources.ApplyResources(this.advancedPage, "advancedPage");
				this.advancedPage.Name = "advancedPage";
				this.helpProvider.SetShowHelp(this.advancedPage, ((bool)(resources.GetObject("advancedPage.ShowHelp"))));
				this.advancedPage.UseVisualStyleBackColor = true;
				// 
				// notApplicableLabel
				// 
				resources.ApplyResources(this.notApplicableLabel, "notApplicableLabel");
				this.notApplicableLabel.BackColor = System.Drawing.Color.Transparent;
				this.notApplicableLabel.Name = "notApplicableLabel";
				this.helpProvider.SetShowHelp(this.notApplicableLabel, ((bool)(resources.GetObject("notApplicableLabel.ShowHelp"))));
				// 
				// constraintTypeComboBox
				// 
				this.constraintTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.helpProvider.SetHelpString(this.constraintTypeComboBox, resources.GetString("constraintTypeComboBox.HelpString"));
				resources.ApplyResources(this.constraintTypeComboBox, "constraintTypeComboBox");
				this.constraintTypeComboBox.Items.AddRange(new object[] {
																			 resources.GetString("constraintTypeComboBox.Items"),
																			 resources.GetString("constraintTypeComboBox.Items1"),
																			 resources.GetString("constraintTypeComboBox.Items2"),
																			 resources.GetString("constraintTypeComboBox.Items3"),
																			 resources.GetString("constraintTypeComboBox.Items4"),
																			 resources.GetString("constraintTypeComboBox.Items5"),
																			 resources.GetString("constraintTypeComboBox.Items6"),
																			 resources.GetString("constraintTypeComboBox.Items7")});
				this.constraintTypeComboBox.Name = "constraintTypeComboBox";
				this.helpProvider.SetShowHelp(this.constraintTypeComboBox, ((bool)(resources.GetObject("constraintTypeComboBox.ShowHelp"))));
				this.constraintTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.constraintTypeComboBox_SelectedIndexChanged);
				// 
				// calendarComboBox
				// 
				this.calendarComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.helpProvider.SetHelpString(this.calendarComboBox, resources.GetString("calendarComboBox.HelpString"));
				resources.ApplyResources(this.calendarComboBox, "calendarComboBox");
				this.calendarComboBox.Items.AddRange(new object[] {
																	  resources.GetString("calendarComboBox.Items")});
				this.calendarComboBox.Name = "calendarComboBox";
				this.helpProvider.SetShowHelp(this.calendarComboBox, ((bool)(resources.GetObject("calendarComboBox.ShowHelp"))));
				// 
				// calendarLabel
				// 
				this.calendarLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.calendarLabel, "calendarLabel");
				this.calendarLabel.Name = "calendarLabel";
				this.helpProvider.SetShowHelp(this.calendarLabel, ((bool)(resources.GetObject("calendarLabel.ShowHelp"))));
				// 
				// constraintDateLabel
				// 
				resources.ApplyResources(this.constraintDateLabel, "constraintDateLabel");
				this.constraintDateLabel.BackColor = System.Drawing.Color.Transparent;
				this.constraintDateLabel.Name = "constraintDateLabel";
				this.helpProvider.SetShowHelp(this.constraintDateLabel, ((bool)(resources.GetObject("constraintDateLabel.ShowHelp"))));
				// 
				// constraintTypeLabel
				// 
				this.constraintTypeLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.constraintTypeLabel, "constraintTypeLabel");
				this.constraintTypeLabel.Name = "constraintTypeLabel";
				this.helpProvider.SetShowHelp(this.constraintTypeLabel, ((bool)(resources.GetObject("constraintTypeLabel.ShowHelp"))));
				// 
				// constraintDateEditor
				// 
				resources.ApplyResources(this.constraintDateEditor, "constraintDateEditor");
				this.constraintDateEditor.Format = System.Windows.Forms.DateTimePickerFormat.Short;
				this.helpProvider.SetHelpString(this.constraintDateEditor, resources.GetString("constraintDateEditor.HelpString"));
				this.constraintDateEditor.Name = "constraintDateEditor";
				this.helpProvider.SetShowHelp(this.constraintDateEditor, ((bool)(resources.GetObject("constraintDateEditor.ShowHelp"))));
				this.constraintDateEditor.ValueChanged += new System.EventHandler(this.constraintDateEditor_ValueChanged);
				// 
				// constrainTaskLabel
				// 
				this.constrainTaskLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.constrainTaskLabel, "constrainTaskLabel");
				this.constrainTaskLabel.Name = "constrainTaskLabel";
				this.helpProvider.SetShowHelp(this.constrainTaskLabel, ((bool)(resources.GetObject("constrainTaskLabel.ShowHelp"))));
				// 
				// groupBox3
				// 
				resources.ApplyResources(this.groupBox3, "groupBox3");
				this.groupBox3.Name = "groupBox3";
				this.helpProvider.SetShowHelp(this.groupBox3, ((bool)(resources.GetObject("groupBox3.ShowHelp"))));
				this.groupBox3.TabStop = false;
				// 
				// notesTab
				// 
				this.notesTab.Controls.Add(this.notesLabel);
				this.notesTab.Controls.Add(this.noteTextBox);
				resources.ApplyResources(this.notesTab, "notesTab");
				this.notesTab.Name = "notesTab";
				this.helpProvider.SetShowHelp(this.notesTab, ((bool)(resources.GetObject("notesTab.ShowHelp"))));
				this.notesTab.UseVisualStyleBackColor = true;
				// 
				// notesLabel
				// 
				this.notesLabel.BackColor = System.Drawing.Color.Transparent;
				resources.ApplyResources(this.notesLabel, "notesLabel");
				this.notesLabel.Name = "notesLabel";
				this.helpProvider.SetShowHelp(this.notesLabel, ((bool)(resources.GetObject("notesLabel.ShowHelp"))));
				// 
				// noteTextBox
				// 
				resources.ApplyResources(this.noteTextBox, "noteTextBox");
				this.helpProvider.SetHelpString(this.noteTextBox, resources.GetString("noteTextBox.HelpString"));
				this.noteTextBox.Name = "noteTextBox";
				this.helpProvider.SetShowHelp(this.noteTextBox, ((bool)(resources.GetObject("noteTextBox.ShowHelp"))));
				// 
				// ActivityDialog
				// 
				this.AcceptButton = this.buttonOK;
				resources.ApplyResources(this, "$this");
				this.CancelButton = this.buttonCancel;
				this.Controls.Add(this.tabControl);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.HelpButton = true;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "ActivityDialog";
				this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
				this.ShowInTaskbar = false;
				this.Closed += new System.EventHandler(this.ActivityDialog_Closed);
				this.Load += new System.EventHandler(this.ActivityDialog_Load);
				this.tabControl.ResumeLayout(false);
				this.generalTab.ResumeLayout(false);
				this.generalTab.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.percentCompleteUpDown)).EndInit();
				this.predecessorsTab.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.predecessorsGrid)).EndInit();
				this.resourcesTab.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.resourcesGrid)).EndInit();
				this.advancedPage.ResumeLayout(false);
				this.notesTab.ResumeLayout(false);
				this.notesTab.PerformLayout();
				this.ResumeLayout(false);

			}

			/// <summary>
			/// Passes the scheduling activity to the duration control's converter as the descriptor
			/// context instance. No services, container or property descriptor are supplied.
			/// </summary>
			internal class DurationFieldContext : IServiceProvider, System.ComponentModel.ITypeDescriptorContext
			{
				public DurationFieldContext( object instance )
				{
					_instance = instance;
				}
				public object GetService( Type serviceType )
				{
					return null;
				}

				public void OnComponentChanged()
				{
					// doesn't matter
				}

				/// <summary>
				/// Returns false from the change notification and does nothing else.
				/// </summary>
				public bool OnComponentChanging()
				{
					return false;
				}

				public System.ComponentModel.IContainer Container
				{
					get { return null; }
				}

				public object Instance
				{
					get { return _instance; }
				}

				public PropertyDescriptor PropertyDescriptor
				{
					get { return null; }
				}

				object _instance;
			}

			#endregion		

			#region Components

			/// <summary>
			/// Dispose releases this container only when it is not null.
			/// </summary>
			private System.ComponentModel.Container components = null;
			
			/// <summary>
			/// nameLabel, nameTextBox, durationLabel, durationTimeSpanUpDown, buttonOK and
			/// buttonCancel are created on the general tab but move between tabs through
			/// tabControl_SelectedTabChanged.
			/// </summary>
			protected Label nameLabel;
			protected TextBox nameTextBox;
			protected Label durationLabel;
			protected QUAVANIA.Views.Windows.Forms.TimeSpanUpDown durationTimeSpanUpDown;
			protected Label startLabel;
			public DateTimePicker startDateTimePicker;
			protected Label finishLabel;
			public DateTimePicker finishDateTimePicker;
			protected Button buttonCancel;
			protected Button buttonOK;
			protected Label datesLabel;
			protected NumericUpDown percentCompleteUpDown;
			protected Label percentCompleteLabel;
			private HelpProvider helpProvider;

			protected Label notesLabel;
			/// <summary>
			/// The tab pages are public so callers can reach them; Load and FillDialog add and
			/// remove predecessorsTab, resourcesTab and advancedPage from the tab control.
			/// </summary>
			public TabPage generalTab, predecessorsTab, resourcesTab, advancedPage, notesTab;
			public TabControl tabControl;
			protected TextBox noteTextBox;
			protected GroupBox separator1,separator2;
			protected CheckBox milestoneCheckBox;

			protected Label resourcesLabel;
			protected Label predecessorsLabel;

			protected DataGrid predecessorsGrid;
			private ContextMenu predecessorContextMenu;
			private MenuItem removePredecessorMenuItem;
			private DataGridTableStyle predecessorGridTableStyle;
			private DataGridComboBoxColumn predecessorNameColumn;
			private DataGridComboBoxColumn predecessorTypeColumn;
			/// <summary>
			/// Bound to the rows' Lag property only for scheduling activities, as set in
			/// FillDialog.
			/// </summary>
			private DataGridLagColumn lagColumn;

			protected DataGrid resourcesGrid;
			private ContextMenu resourceContextMenu;
			private MenuItem removeResourceMenuItem;
			private DataGridTableStyle resourceGridTableStyle;
			private DataGridComboBoxColumn nameColumn;
			/// <summary>
			/// Edits the Units value of each reservation row.
			/// </summary>
			private SafeDataGridColumn unitsColumn;

			protected Label constrainTaskLabel;

			protected Label constraintDateLabel;
			protected Label constraintTypeLabel;
			protected Label calendarLabel;
			protected DateTimePicker constraintDateEditor;
			protected ComboBox constraintTypeComboBox;
			protected ComboBox calendarComboBox;

			private GroupBox groupBox3;
			/// <summary>
			/// Shown in the constraint date editor's place when the constraint type takes no date.
			/// </summary>
			protected Label notApplicableLabel;

			#endregion
		}

}	// end namespace
