/*
 * Designer that adds nothing to HierarchyChartDesigner and inherits all of its behaviour.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class GanttChartDesigner -

	internal class GanttChartDesigner: HierarchyChartDesigner
	{
		#region Constructors

		public GanttChartDesigner()
		{
		}

		#endregion
	}

	#endregion
}
