/*
 * Designer for an activity ScrollGanttSheet. It creates ScrollActivitySheetActionList for smart
 * tags and names ActivityRowControllerConverter as the row-controller converter, inheriting the
 * rest from ScrollGanttSheetDesigner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ScrollActivitySheetDesigner : ScrollGanttSheetDesigner
    {
        public override ScrollGanttSheetActionList CreateActionList()
        {
            return new ScrollActivitySheetActionList((ScrollGanttSheet)Component, this);
        }

        protected override System.Type GetRowControllerConverterType()
        {
            return typeof(ActivityRowControllerConverter);
        }
    }
}
