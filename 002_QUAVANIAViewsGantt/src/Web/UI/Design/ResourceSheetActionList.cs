/*
 * Action list for resource GanttSheets that changes only RowController. The override keeps the
 * base getter and setter but attaches ResourceRowControllerConverter, so the smart-tag entry uses
 * that converter in place of the base one.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ResourceSheetActionList : GanttSheetActionList
    {
        public ResourceSheetActionList(GanttSheet ctrl, GanttSheetDesigner designer)
            : base(ctrl, designer)
        {
        }

        [TypeConverter(typeof(ResourceRowControllerConverter))]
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
