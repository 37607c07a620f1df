/*
 * Edits one constraint between two activities in a modal dialog: its type, and its lag when it is
 * a SchedulingConstraint. Assigning Constraint fills the controls from that object. OK applies the
 * selected type and lag back through ValidateDialog, and Remove deletes the constraint from its
 * model and closes the dialog. The edited constraint lives in _constraint. It is cleared when the
 * form closes, so OK and Remove do nothing once the dialog has been closed.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System;
  using System.Windows.Forms;
  using System.Security.Permissions;
  using System.ComponentModel;

  using QUAVANIA.Views.Gantt.Data;

  [Description("Displays a dialog box to edit the properties of a constraint.")]
  [DesignerAttribute("QUAVANIA.Views.Windows.Forms.Design.DialogDesigner")]
  [DesignTimeVisible(true)]
  [UIPermissionAttribute(SecurityAction.Assert, Unrestricted=true)]
  public class ConstraintDialog : System.Windows.Forms.Form {
    /// <summary>
    /// The constraint being edited, or null before Constraint is set and after the dialog closes;
    /// every handler checks it before use.
    /// </summary>
    private QUAVANIA.Views.Gantt.Data.IConstraint _constraint;

    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.ComboBox comboBox;
    private System.ComponentModel.Container components;
    private System.Windows.Forms.Label fromLabel;
    private System.Windows.Forms.HelpProvider helpProvider;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private QUAVANIA.Views.Windows.Forms.GenericValueEditor lagEditor;
    private System.Windows.Forms.Label lagLabel;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button removeButton;
    private System.Windows.Forms.Label toLabel;
    /// <summary>
    /// Remembered separately from removeButton.Visible so that CanRemove only touches the button
    /// when the value actually changes.
    /// </summary>
    private bool _canRemove = true;

    /// <summary>Initializes a new instance of the <see cref="ConstraintDialog"/> class.
    /// </summary>
    public ConstraintDialog() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // InitializeComponent must run first so that comboBox and lagEditor exist. The combo has
      // Sorted = true, so the type entries are shown alphabetically rather than in
      // PrettyConstraintTypes order.
      ComboBox.ObjectCollection oc = this.comboBox.Items;
      object[] cc = PrettyConstraintType.PrettyConstraintTypes;
      oc.AddRange(cc);
      lagEditor.EditedType = typeof(Lag);
      this.Name = string.Empty;
    }

    /// <summary>
    /// Drops the reference to the edited object when the form closes, so a closed dialog keeps no
    /// hold on it.
    /// </summary>
    private void ConstraintDialog_Closed(object sender, System.EventArgs e) {
      this._constraint = null;
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"></see> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Precondition: _constraint is not null; the Constraint setter is the only caller and checks
    /// this first.
    /// </summary>
    private void FillDialog() {
      string fn = this._constraint.FromActivity.Name;
      string tn = this._constraint.ToActivity.Name;

      // Shows the activity name, or its ID when the name is empty; for example, an unnamed
      // activity with ID "A12" shows "A12".
      fromLabel.Text = (fn.Length > 0) ? fn : this._constraint.FromActivity.ID;
      toLabel.Text = (tn.Length > 0) ? tn : this._constraint.ToActivity.ID;

      comboBox.SelectedItem = PrettyConstraintType.FromConstraintType(this._constraint.Type);
      // Remove is usable only for a constraint attached to a model; CanRemove separately controls
      // whether the button is visible at all.
      removeButton.Enabled = this._constraint.GanttModel != null;
      SchedulingConstraint sc = this._constraint as SchedulingConstraint;

      // Only scheduling constraints carry a lag, so the lag label and editor are hidden for every
      // other constraint kind.
      if (sc != null) {
        lagLabel.Visible = true;
        lagEditor.Visible = true;
        lagEditor.Value = Lag.FromConstraint(sc);
      } else {
        lagLabel.Visible = false;
        lagEditor.Visible = false;
      }
    }
    
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConstraintDialog));
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.comboBox = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.removeButton = new System.Windows.Forms.Button();
      this.fromLabel = new System.Windows.Forms.Label();
      this.toLabel = new System.Windows.Forms.Label();
      this.helpProvider = new System.Windows.Forms.HelpProvider();
      this.lagLabel = new System.Windows.Forms.Label();
      this.lagEditor = new QUAVANIA.Views.Windows.Forms.GenericValueEditor();
      this.SuspendLayout();
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.helpProvider.SetHelpString(this.cancelButton, resources.GetString("cancelButton.HelpString"));
      this.cancelButton.Name = "cancelButton";
      this.helpProvider.SetShowHelp(this.cancelButton, ((bool)(resources.GetObject("cancelButton.ShowHelp"))));
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.helpProvider.SetHelpString(this.okButton, resources.GetString("okButton.HelpString"));
      this.okButton.Name = "okButton";
      this.helpProvider.SetShowHelp(this.okButton, ((bool)(resources.GetObject("okButton.ShowHelp"))));
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // comboBox
      // 
      resources.ApplyResources(this.comboBox, "comboBox");
      this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.helpProvider.SetHelpString(this.comboBox, resources.GetString("comboBox.HelpString"));
      this.comboBox.Name = "comboBox";
      this.helpProvider.SetShowHelp(this.comboBox, ((bool)(resources.GetObject("comboBox.ShowHelp"))));
      this.comboBox.Sorted = true;
      // 
      // label1
      // 
      this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      this.helpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
      // 
      // label2
      // 
      this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      this.helpProvider.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
      // 
      // label3
      // 
      this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      this.helpProvider.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
      // 
      // removeButton
      // 
      resources.ApplyResources(this.removeButton, "removeButton");
      this.helpProvider.SetHelpString(this.removeButton, resources.GetString("removeButton.HelpString"));
      this.removeButton.Name = "removeButton";
      this.helpProvider.SetShowHelp(this.removeButton, ((bool)(resources.GetObject("removeButton.ShowHelp"))));
      this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
      // 
      // fromLabel
      // 
      resources.ApplyResources(this.fromLabel, "fromLabel");
      this.helpProvider.SetHelpString(this.fromLabel, resources.GetString("fromLabel.HelpString"));
      this.fromLabel.Name = "fromLabel";
      this.helpProvider.SetShowHelp(this.fromLabel, ((bool)(resources.GetObject("fromLabel.ShowHelp"))));
      // 
      // toLabel
      // 
      resources.ApplyResources(this.toLabel, "toLabel");
      this.helpProvider.SetHelpString(this.toLabel, resources.GetString("toLabel.HelpString"));
      this.toLabel.Name = "toLabel";
      this.helpProvider.SetShowHelp(this.toLabel, ((bool)(resources.GetObject("toLabel.ShowHelp"))));
      // 
      // lagLabel
      // 
      resources.ApplyResources(this.lagLabel, "lagLabel");
      this.lagLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lagLabel.Name = "lagLabel";
      this.helpProvider.SetShowHelp(this.lagLabel, ((bool)(resources.GetObject("lagLabel.ShowHelp"))));
      // 
      // lagEditor
      // 
      resources.ApplyResources(this.lagEditor, "lagEditor");
      this.helpProvider.SetHelpString(this.lagEditor, resources.GetString("lagEditor.HelpString"));
      this.lagEditor.Name = "lagEditor";
      this.helpProvider.SetShowHelp(this.lagEditor, ((bool)(resources.GetObject("lagEditor.ShowHelp"))));
      this.lagEditor.ShowUpDownButton = true;
      this.lagEditor.DownButtonClick += new System.EventHandler(this.lagEditor_DownButtonClick);
      this.lagEditor.UpButtonClick += new System.EventHandler(this.lagEditor_UpButtonClick);
      // 
      // ConstraintDialog
      // 
      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.lagEditor);
      this.Controls.Add(this.lagLabel);
      this.Controls.Add(this.toLabel);
      this.Controls.Add(this.fromLabel);
      this.Controls.Add(this.removeButton);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.comboBox);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ConstraintDialog";
      this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.Closed += new System.EventHandler(this.ConstraintDialog_Closed);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Decreases the lag count by one and assigns the value back so the editor shows it; this
    /// handler applies no lower limit.
    /// </summary>
    private void lagEditor_DownButtonClick(object sender, System.EventArgs e) {
      Lag l = (Lag)this.lagEditor.Value;
      l._lag --;
      this.lagEditor.Value = l;
    }

    /// <summary>
    /// Increases the lag count by one and writes the value back to the editor, mirroring the
    /// down-button handler.
    /// </summary>
    private void lagEditor_UpButtonClick(object sender, System.EventArgs e) {
      Lag l = (Lag)this.lagEditor.Value;
      l._lag ++;
      this.lagEditor.Value = l;
    }

    /// <summary>
    /// okButton has DialogResult.OK, so the dialog closes after this handler; changes are applied
    /// only while a constraint is still attached.
    /// </summary>
    private void okButton_Click(object sender, System.EventArgs e) {
      if (this._constraint != null) {
        this.ValidateDialog();
      }
    }

    /// <summary>
    /// Removes the constraint only if it currently belongs to a model, then closes the dialog
    /// whether or not anything was removed.
    /// </summary>
    private void removeButton_Click(object sender, System.EventArgs e) {
      if (this._constraint != null && this._constraint.IsInModel) {
        this._constraint.GanttModel.Constraints.Remove(this._constraint);
      }
      this.Close();
    }
    
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override System.Drawing.Size AutoScaleBaseSize {
      get {
        return base.AutoScaleBaseSize;
      }
      set {
        base.AutoScaleBaseSize = value;
      }
    }
    
    /// <summary>
    /// Returning false keeps the designer from ever writing AutoScaleBaseSize into generated code.
    /// </summary>
    private bool ShouldSerializeAutoScaleBaseSize() {
      return false;
    }

    /// <summary>Indicates if the dialog box contains a button to remove the constraint.
    /// </summary>
    [DefaultValue(true)]
    [Category("Behavior")]
    [Description("Indicates if the dialog box contains a button to remove the constraint.")]
    public bool CanRemove {
      get {
        return this._canRemove;
      }
      set {
        if (this._canRemove != value) {
          this._canRemove = value;
          this.removeButton.Visible = value;
        }
      }
    }
    
    /// <summary>
    /// Redeclared only so that the ShouldSerializeClientSize method below controls designer
    /// serialization.
    /// </summary>
    public new System.Drawing.Size ClientSize {
      get {
        return base.ClientSize;
      }
      set {
        base.ClientSize = value;
      }
    }
    
    /// <summary>
    /// The size is serialized only when it differs from the value stored in the form's resources;
    /// an equal size is left to the resources.
    /// </summary>
    private bool ShouldSerializeClientSize() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConstraintDialog));
      return this.ClientSize != ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
    }

    /// <summary>Returns the constraint being edited by the dialog box.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(null)]
    public virtual QUAVANIA.Views.Gantt.Data.IConstraint Constraint {
      get {
        return this._constraint;
      }
      // Setting null stores null but leaves the controls showing whatever the previous constraint
      // put in them.
      set {
        this._constraint = value;
        if (this._constraint != null) {
          this.FillDialog();
        }
      }
    }
    
    [Browsable(true)]
    public override string Text {
      get {
        return base.Text;
      }
      set {
        base.Text = value;
      }
    }
    
    /// <summary>
    /// The caption is serialized only when it differs from the resource string "$this.Text".
    /// </summary>
    private bool ShouldSerializeText() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConstraintDialog));
      return this.Text != resources.GetString("$this.Text");
    }

    /// <summary>Checks to see if the dialog box contents are valid. Override this in a derived
    /// class to implement custom validation.
    /// </summary>
    protected virtual void ValidateDialog() {
      // Assumes an item is selected in the combo; FillDialog selects the entry that matches the
      // constraint's current type.
      ConstraintType ct = ((PrettyConstraintType)this.comboBox.SelectedItem).Type;

      SchedulingConstraint sc = this._constraint as SchedulingConstraint;
      // For a scheduling constraint, the lag, lag format and type changes are all made inside one
      // schedule session of its model, and the finally block ends that session even if a setter
      // throws.
      try {
        if (sc != null) {
          Lag l = (Lag)this.lagEditor.Value;
          sc.GanttModel.BeginScheduleSession();
          sc.Lag = l.GetLag(sc);
          sc.LagFormat = l._format;
        }
        // The type is assigned only when it actually changed, so an unchanged selection leaves the
        // constraint untouched.
        if (ct != this._constraint.Type) {
          this._constraint.Type = ct;
        }
      } finally {
        if (sc != null) {
          sc.GanttModel.EndScheduleSession();
        }
      }
    }
  }
}
