/*
 * Action list for activity ScrollGanttSheets. RowController keeps the inherited getter and setter,
 * which forward to the designer, but carries ActivityRowControllerConverter in place of the base
 * RowControllerConverter.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ScrollActivitySheetActionList : ScrollGanttSheetActionList
    {
        public ScrollActivitySheetActionList(ScrollGanttSheet ctrl, ScrollGanttSheetDesigner designer)
            : base(ctrl, designer)
        {
        }

        [TypeConverter(typeof(ActivityRowControllerConverter))]
        public override string RowController
        {
            get
            {
                return base.RowController;
            }
            set
            {
                base.RowController = value;
            }
        }
    }
}
