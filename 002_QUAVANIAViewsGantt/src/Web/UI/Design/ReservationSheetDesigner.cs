/*
 * Designer for a reservation GanttSheet. It supplies ReservationSheetActionList as the smart-tag
 * list and ReservationRowControllerConverter as the row-controller converter type, leaving all
 * other behavior to GanttSheetDesigner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ReservationSheetDesigner : GanttSheetDesigner
    {
        public override GanttSheetActionList CreateActionList()
        {
            return new ReservationSheetActionList((GanttSheet)Component, this);
        }

        protected override Type GetRowControllerConverterType()
        {
            return typeof(ReservationRowControllerConverter);
        }
    }
}
