/*
 * Smart-tag panel for a ScrollGanttSheet in the designer. It offers the row controller and first
 * visible date as editable entries, plus verbs to edit bar styles, restore the default bar styles
 * and apply an auto-format preset. Changes go through property descriptors, a designer transaction
 * or IComponentChangeService notifications so the designer host records them. After changing the
 * chart, the three verbs re-render through designer.UpdateDesignTimeHtml. The sheet and its
 * designer are captured at construction, and subclasses override RowController to attach a
 * narrower type converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ScrollGanttSheetActionList : DesignerActionList
    {
        private ScrollGanttSheet chart;
        private ScrollGanttSheetDesigner designer;
        /// <summary>
        /// Created on the first EditBarStyle call and reused by later calls.
        /// </summary>
        private ActivityBarStylesDialog editor;

        public ScrollGanttSheetActionList(ScrollGanttSheet ctrl, ScrollGanttSheetDesigner designer)
            : base(ctrl)
        {
            this.chart = ctrl;
            this.designer = designer;
        }

        /// <summary>
        /// Applies a preset chosen in a dialog. Each column of the selected DataRow whose name
        /// matches a ScrollGanttSheet property sets that property. DBNull or an empty string resets
        /// the property; any other value is converted from its string form with the property's
        /// TypeConverter, and a value that fails to convert or set is skipped. Example: a matching
        /// column holding an empty string resets its property, while a column with no matching
        /// property name is ignored.
        /// </summary>
        public void AutoFormat()
        {
            ScrollGanttSheet chart = (ScrollGanttSheet)Component;
            ScrollGanttSheetAutoFormatDialog dialog = new ScrollGanttSheetAutoFormatDialog(chart.InnerControl);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                DataRow result = dialog.SelectedData;
                if (result != null)
                {
                    IDesignerHost host = (IDesignerHost)Component.Site.GetService(typeof(IDesignerHost));
                    DesignerTransaction transaction = null;
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(ScrollGanttSheet));
                    try
                    {
                        // With a designer host, all property changes fall into one "Auto Format"
                        // transaction. It is committed in finally, even when the loop throws, so
                        // the changes undo as a single step.
                        if (host != null)
                        {
                            transaction = host.CreateTransaction("Auto Format");
                        }
                        foreach (DataColumn column in result.Table.Columns)
                        {
                            object value = result[column];
                            PropertyDescriptor prop = props[column.ColumnName];
                            if (prop != null)
                            {
                                prop.GetValue(chart);
                                if (Convert.IsDBNull(value) || value.ToString().Length == 0)
                                {
                                    prop.ResetValue(chart);
                                }
                                else
                                {
                                    try
                                    {
                                        object newValue = prop.Converter.ConvertFromString(value.ToString());
                                        prop.SetValue(chart, newValue);
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                }
            }
            // Redraws even when the dialog is cancelled or returns no row.
            designer.UpdateDesignTimeHtml();
        }

        /// <summary>
        /// Edits the sheet's ActivityBarStyles in a modal dialog. On OK, the new styles are applied
        /// between OnComponentChanging and OnComponentChanged so the host registers the change. The
        /// same collection object is passed as both the old and the new value.
        /// </summary>
        public void EditBarStyle()
        {
            ScrollGanttSheet chart = (ScrollGanttSheet)Component;
            if (editor == null)
            {
                editor = new ActivityBarStylesDialog();
            }

            ActivityBarStyleCollection styles = chart.ActivityBarStyles;
            editor.Styles = styles;
            if (editor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
                IComponentChangeService notifier = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                if (notifier != null)
                {
                    notifier.OnComponentChanging(chart, prop);
                }
                QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.SetDesignTimeBarStyles(chart, styles, editor.Styles);
                if (notifier != null)
                {
                    notifier.OnComponentChanged(chart, prop, styles, styles);
                }
                designer.UpdateDesignTimeHtml();
            }
        }

        /// <summary>
        /// Looks up a property of the sheet by name and throws ArgumentException, with the name as
        /// the parameter name, when the sheet has none.
        /// </summary>
        private PropertyDescriptor GetPropertyByName(string propName)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propName];
            if (prop == null)
            {
                throw new ArgumentException("Matching HierarchyChart property not found!", propName);
            }
            return prop;
        }

        /// <summary>
        /// The two property items bind by name to RowController and FirstVisibleTime on this list.
        /// The three method items also appear as designer verbs because of their final true
        /// argument.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            return new DesignerActionItemCollection {
					new DesignerActionPropertyItem("RowController","Connect To", "Data", "Sets the row controller component."),
					new DesignerActionPropertyItem("FirstVisibleTime", "Set Date", "Appearance", "Sets the first visible date"),
					new DesignerActionMethodItem(this,"EditBarStyle", "Edit Bar Style...", "Appearance", true),
					new DesignerActionMethodItem(this,"ResetDefaultBarStyle", "Reset Default Bar Styles", "Appearance",true),
					new DesignerActionMethodItem(this,"AutoFormat","Auto Format...", "Appearance", true)
			};
        }

        /// <summary>
        /// Keeps the collection returned before the reset so the change notification has a value to
        /// report, then resets on the chart and redraws.
        /// </summary>
        public void ResetDefaultBarStyle()
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
            IComponentChangeService notifier = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            ActivityBarStyleCollection oldStyles = chart.ActivityBarStyles;
            if (notifier != null)
            {
                notifier.OnComponentChanging(chart, prop);
            }
            chart.ResetActivityBarStyles();
            if (notifier != null)
            {
                notifier.OnComponentChanged(chart, prop, oldStyles, oldStyles);
            }
            designer.UpdateDesignTimeHtml();
        }

        /// <summary>
        /// The setter goes through the sheet's property descriptor so the standard change
        /// notifications fire for the sited component.
        /// </summary>
        public DateTime FirstVisibleTime
        {
            get { return chart.FirstVisibleTime; }
            set { GetPropertyByName("FirstVisibleTime").SetValue(chart, value); }
        }

        /// <summary>
        /// Reads and writes the designer's RowController rather than the sheet's. The setter uses
        /// the designer's property descriptor, so the designer's own descriptor and notifications
        /// apply. It is virtual so subclasses can attach a converter for their own controller
        /// interface.
        /// </summary>
        [TypeConverter(typeof(RowControllerConverter))]
        public virtual string RowController
        {
            get
            {
                return designer.RowController;
            }
            set
            {
                TypeDescriptor.GetProperties(designer)["RowController"].SetValue(designer, value);
            }
        }
    }
}
