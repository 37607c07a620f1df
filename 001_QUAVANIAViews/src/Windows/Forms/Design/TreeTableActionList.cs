/*
 * Builds the smart-tag panel for a tree table at design time. It offers a column editor, a column
 * reset, toggles for row and column resizing and moving, and an auto-format dialog. Every change
 * is routed through property descriptors or the component change service rather than plain
 * assignment, so the designer sees each edit. The constructor has to receive both the control and
 * its designer, because the column editor needs the designer while everything else uses the
 * control.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Windows.Forms.Design
{
    class TreeTableActionList : DesignerActionList
    {
        TreeTable chart;
        ControlDesigner designer;

        public TreeTableActionList(TreeTable ctrl, ControlDesigner designer) : base(ctrl)
        {
            chart = ctrl;
            this.designer = designer;
        }

        /// <summary>
        /// Copies a preset chosen in a dialog onto the table. Each column of the selected data row
        /// names a table property, and its cell text is converted to that property's type.
        /// </summary>
        public void AutoFormat()
        {
            TreeTable list = chart;
            TreeTableAutoFormatDialog dialog = new TreeTableAutoFormatDialog(list);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                DataRow row = dialog.SelectedData;
                if (row != null)
                {
                    // A transaction is opened only when a designer host is available; without one
                    // the changes are applied one by one.
                    IDesignerHost host = (IDesignerHost)Component.Site.GetService(typeof(IDesignerHost));
                    DesignerTransaction tx = null;
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(TreeTable));
                    try
                    {
                        if (host != null)
                        {
                            tx = host.CreateTransaction("Auto Format");
                        }
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            object value = row[column];
                            // A column that names no TreeTable property is skipped.
                            PropertyDescriptor prop = props[column.ColumnName];
                            if (prop != null)
                            {
                                // A DBNull or empty cell resets the property to its default rather
                                // than setting an empty value.
                                if (Convert.IsDBNull(value) || value.ToString().Length == 0)
                                {
                                    prop.ResetValue(list);
                                }
                                else
                                {
                                    try
                                    {
                                        // If conversion or assignment fails, the exception is
                                        // swallowed, so that property keeps its current value and
                                        // the remaining columns still apply.
                                        object propValue = prop.Converter.ConvertFromString(value.ToString());
                                        prop.SetValue(list, propValue);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Committing in finally keeps the property sets that already succeeded
                        // grouped in one transaction, even if a later step throws.
                        if (tx != null)
                        {
                            tx.Commit();
                        }
                    }

                }
            }

            // Repaints whether or not the dialog was confirmed.
            list.Invalidate();
        }

        public void EditColumns()
        {
            EditorServiceContext.EditValue(designer, chart, "Columns");
        }

        protected PropertyDescriptor GetPropertyByName(string propName)
        {
            // Throws an ArgumentException, naming the property, when the table has no property of
            // that name.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propName];
            if (prop == null)
                throw new ArgumentException("Matching TreeTable property not found!", propName);
            return prop;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // The property items refer to this class's own properties, which forward to
            // differently named table properties. The trailing true also lists each method as a
            // designer verb.
            DesignerActionItemCollection result =
                     new DesignerActionItemCollection
                     {
                        new DesignerActionMethodItem(this, "EditColumns", "Edit Columns...", "Appearance", true),
                        new DesignerActionMethodItem(this, "ResetDefaultColumns", "Reset Default Columns", "Appearance", true),
                        new DesignerActionPropertyItem("CanResizeRows", "Enable Resizing Rows", "Behavior", "Enable resizing rows of the table with the mouse pointer"),
                        new DesignerActionPropertyItem("CanResizeTableColumns", "Enable Resizing Columns", "Behavior", "Enable resizing columns of the table with the mouse pointer"),
                        new DesignerActionPropertyItem("CanMoveTableColumns", "Enable Moving Columns", "Behavior", "Enable changing the order of columns with the mouse pointer"),
                        new DesignerActionMethodItem(this, "AutoFormat", "Auto Format...", "All", true)
                     };
            return result;
        }

        public void ResetDefaultColumns()
        {
            PropertyDescriptor prop = GetPropertyByName("Columns");
            // Changing and changed notifications wrap the reset so the designer records it; the
            // collection read before the reset is passed as both old and new value.
            IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            object columns = chart.Columns;

            if (svc != null)
                svc.OnComponentChanging(chart, prop);

            chart.ResetColumns();

            if (svc != null)
                svc.OnComponentChanged(chart, prop, columns, columns);
        }

        public bool CanMoveTableColumns
        {
            get { return chart.CanMoveColumns; }
            // Setting through the property descriptor rather than directly lets the designer
            // observe the change.
            set { GetPropertyByName("CanMoveColumns").SetValue(chart, value); }
        }

        public bool CanResizeRows
        {
            get { return chart.CanResizeRows; }
            set { GetPropertyByName("CanResizeRows").SetValue(chart, value); }
        }

        public bool CanResizeTableColumns
        {
            get { return chart.CanResizeColumns; }
            set { GetPropertyByName("CanResizeColumns").SetValue(chart, value); }
        }

        public bool RowHeadersVisible
        {
            get { return chart.RowHeadersVisible; }
            set { GetPropertyByName("RowHeadersVisible").SetValue(chart, value); }
        }
    }
}
