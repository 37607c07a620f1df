/*
 * Designer for a schedule GanttSheet that reuses the resource variants: ResourceSheetActionList
 * for smart tags and ResourceRowControllerConverter for the row controller. Everything else comes
 * from GanttSheetDesigner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ScheduleSheetDesigner : GanttSheetDesigner
    {
        public override GanttSheetActionList CreateActionList()
        {
            return new ResourceSheetActionList((GanttSheet)Component, this);
        }

        protected override System.Type GetRowControllerConverterType()
        {
            return typeof(ResourceRowControllerConverter);
        }
    }
}
