/*
 * Wraps a resource in the base evaluation context and adds no behaviour of its own.
 */
namespace QUAVANIA.Views.Gantt.Data
{
	using System.Windows.Forms;

	using QUAVANIA.Views.Internal.Expressions;

	internal class ResourceEvaluationContext : GanttEvaluationContext
	{
		public ResourceEvaluationContext(IResource resource) : base(resource)
		{
		}
	}
}
