/*
 * Lists the properties of the table's row type for column editing and, for Gantt row types, adds
 * extra display formats. GetBrowsableProperties hands the row type and the current GanttModel to
 * GanttDescriptor. GetFormats and GetFormatDescriptions answer the same property checks in the
 * same order, so their arrays pair up by position. Setting GanttModel reruns the row-type change
 * handling, so property lists can depend on the model.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Displays a dialog box to edit the properties of a column of
  /// a Gantt Chart.
  /// </summary>
  [Description( "Displays a dialog box to edit the properties of a column of a Gantt Chart." )]
  public class GanttTableColumnDialog : TableColumnDialog
  {
    private System.ComponentModel.Container components;
    private IGanttModel _model;
    /// <summary>
    /// Initializes a new instance of the <see cref="GanttTableColumnDialog"/> class.
    /// </summary>
    public GanttTableColumnDialog() : base()
    {
      InitializeComponent();
      // Clears the name that InitializeComponent has just set.
      this.Name = string.Empty;

    }

    /// <summary>
    /// Releases the resources used by the dialog.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// The displays the columns in the dialog box.
    /// </summary>
    /// <returns></returns>
    public override PropertyDescriptorCollection GetBrowsableProperties()
    {
      // A null base type means the row type has no Gantt base. In that case the inherited property
      // list is used unchanged.
      Type baseType = GanttDescriptor.GetBaseType(base.TableRowType);
      if (baseType != null)
      {
        return GanttDescriptor.GetBrowsableProperties(
          baseType, 
          base.TableRowType, 
          this.GanttModel);
      }
      return base.GetBrowsableProperties();
    }

    /// <summary>
    /// Gets the descriptions of the formats available for a property.
    /// </summary>
    protected override string[] GetFormatDescriptions(System.ComponentModel.PropertyDescriptor pd)
    {
      // The result is read once so the property-name checks below don't evaluate it again. The
      // DateTimeInterval check comes first and does not depend on it, so it applies to any row
      // type.
      bool isABaseType = IsABaseGanttType;
      if (pd.PropertyType == typeof(DateTimeInterval))
      {
        // Each description array must match the GetFormats array for the same property in length
        // and order, because they are paired by index. For example, Reservations has five
        // descriptions and five format codes.
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
          GanttResourceManager.GetString("GanttTableColumnDialog.startTime"),
          GanttResourceManager.GetString("GanttTableColumnDialog.endTime")};
      }
      // Property-name matches only count when the row type derives from one of the four Gantt base
      // classes. A same-named property on another type falls through to the base formats.
      if (isABaseType && pd.Name == "Reservations")
      {
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
          GanttResourceManager.GetString("GanttTableColumnDialog.activityNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.activityIDs"),
          GanttResourceManager.GetString("GanttTableColumnDialog.resourceNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.resourceIDs")};
      }
      if (isABaseType && pd.Name == "ChildActivities")
      {
        // ChildActivities and ChildResources have no default-value description, unlike the other
        // cases. Their GetFormats entry still starts with an empty code, so the first name entry
        // pairs with it.
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.activityNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.activityIDs")};
      }
      if (isABaseType && pd.Name == "ChildResources")
      {
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.resourceNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.resourceIDs")};
      }
      if (isABaseType && pd.Name == "FromConstraints")
      {
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
          GanttResourceManager.GetString("GanttTableColumnDialog.toNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.toIDs")};
      }
      if (isABaseType && pd.Name == "ToConstraints")
      {
        return new string[]{
          GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
          GanttResourceManager.GetString("GanttTableColumnDialog.fromNames"),
          GanttResourceManager.GetString("GanttTableColumnDialog.fromIDs")};
      }
      return base.GetFormatDescriptions(pd);
    }

    /// <summary>
    ///  The displays data type of the columns in the dialog box.
    /// </summary>
    protected override string[] GetFormats(System.ComponentModel.PropertyDescriptor pd)
    {
      bool isABaseType = IsABaseGanttType;
      if (pd.PropertyType == typeof(DateTimeInterval))
      {
        return new string[]{"", "s", "e"};
      }
      if (isABaseType && pd.Name == "Reservations")
      {
        return new string[]{"", "a", "ai", "r", "ri"};
      }
      // ChildActivities and ChildResources share one format array here, but GetFormatDescriptions
      // gives each its own descriptions.
      if (isABaseType)
      {
        if (pd.Name == "ChildActivities"  || pd.Name == "ChildResources")
        {
          return new string[]{"", "i"};
        }
      }
      if (isABaseType && pd.Name == "FromConstraints")
      {
        return new string[]{"", "t", "ti"};
      }
      if (isABaseType && pd.Name == "ToConstraints")
      {
        return new string[]{"", "f", "fi"};
      }
      return base.GetFormats(pd);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanttTableColumnDialog));
      this.SuspendLayout();
      // 
      // GanttTableColumnDialog
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "GanttTableColumnDialog";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    ///  The displays the columns in the dialog box.
    /// </summary>
    [Browsable(false)]
    public IGanttModel GanttModel
    {
      get 
      { 
        return this._model; 
      }
      set 
      {
        // Assigning the same model does nothing, so the row-type change handling does not rerun
        // needlessly.
        if (this._model != value)
        {
          this._model = value;
          // The change is routed through the row-type change path because the browsable properties
          // depend on both the row type and this model.
          this.OnTableRowTypeChanged();
        }
      }
    }

    private bool IsABaseGanttType
    {
      get
      {
        // IsAssignableFrom also accepts the base classes themselves. It returns false when
        // TableRowType is null, so a table with no row type gets only the base formats.
        return typeof(BaseActivity).IsAssignableFrom(base.TableRowType) ||
               typeof(BaseResource).IsAssignableFrom(base.TableRowType) ||
               typeof(BaseReservation).IsAssignableFrom(base.TableRowType) ||
               typeof(BaseConstraint).IsAssignableFrom(base.TableRowType);
      }
    }
  }
}
