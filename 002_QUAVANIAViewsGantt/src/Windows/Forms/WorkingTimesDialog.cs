/*
 * Edits a WorkCalendar through a copy: setting Calendar stores the caller's calendar and gives a
 * clone to the embedded WorkingTimesEditor. ApplyCalendarModification copies the editor's calendar
 * back into the stored one. The OK and Cancel buttons only set DialogResult, so edits reach the
 * original calendar only when the caller calls ApplyCalendarModification.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
	/// <summary>
	/// Displays a dialog box to edit the working and non-working periods of a WorkCalendar.
	/// </summary>
	[Designer("QUAVANIA.Views.Windows.Forms.Design.DialogDesigner"), DesignTimeVisible(true)]
	[Description("Displays a dialog box to edit the working and non-working periods of a WorkCalendar.")]
    public class WorkingTimesDialog : System.Windows.Forms.Form {
		private Button _cancelButton;
		private WorkCalendar _editedCalendar;
		private WorkingTimesEditor _editor;
		private Button _okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private WorkCalendar workCalendar1;
		private System.Windows.Forms.HelpProvider helpProvider1;

		public WorkingTimesDialog() {
			InitializeComponent();
			this.Name = string.Empty;
		}


		/// <summary>
		/// Applies the modifications to the calendar.
		/// </summary>
		public void ApplyCalendarModification() {
			// Does nothing when no calendar was assigned; otherwise the original instance is
			// updated in place.
			if (_editedCalendar != null) {
				_editedCalendar.CopyFrom(_editor.Calendar);
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingTimesDialog));
            this.workCalendar1 = new QUAVANIA.Views.Gantt.WorkCalendar();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._editor = new QUAVANIA.Views.Gantt.Windows.Forms.WorkingTimesEditor();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.workCalendar1.BeginInit();
            this.SuspendLayout();
            // 
            // workCalendar1
            // 
            this.workCalendar1.BaseCalendar = null;
            this.workCalendar1.CalendarName = "";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.helpProvider1.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this.helpProvider1.SetShowHelp(this._okButton, ((bool)(resources.GetObject("_okButton.ShowHelp"))));
            this._okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.CausesValidation = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.helpProvider1.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this.helpProvider1.SetShowHelp(this._cancelButton, ((bool)(resources.GetObject("_cancelButton.ShowHelp"))));
            // 
            // _editor
            // 
            this._editor.FirstVisibleDate = new System.DateTime(2004, 1, 1, 0, 0, 0, 0);
            resources.ApplyResources(this._editor, "_editor");
            this._editor.Name = "_editor";
            this.helpProvider1.SetShowHelp(this._editor, ((bool)(resources.GetObject("_editor.ShowHelp"))));
            // 
            // WorkingTimesDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._editor);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkingTimesDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.workCalendar1.EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The working calendar to edit.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WorkCalendar Calendar{
			get{return _editedCalendar;}
			set{
				if(value != _editedCalendar){
					_editedCalendar = value;
				}
				// The editor works on a clone, even when the same calendar is assigned again, so
				// discarded edits leave the original unchanged.
				_editor.Calendar = (WorkCalendar) _editedCalendar.Clone();
			}
		}

		/// <summary>
		/// Gets or sets the first visible date in the calendar.
		/// </summary>
		[Category("Appearance")]
		[Description("The first visible date in the calendar")]
		public DateTime FirstVisibleDate{
			get{return _editor.FirstVisibleDate;}
			set{_editor.FirstVisibleDate = value;}
		}

		private void OkButtonClick(object sender, EventArgs e) {
            //Nothing to do.
        }

		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData) {
			// Escape closes the dialog as Cancel whatever control has focus, and returning true
			// marks the key as handled.
			if (keyData == Keys.Escape) {
				this.DialogResult = DialogResult.Cancel;
				return true;
			} else {
				return base.ProcessDialogKey(keyData);
			}
		}

	
	}

}
