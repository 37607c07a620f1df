/*
 * Adds a computed "Normal" property that is true for an activity that is neither a summary nor a
 * milestone. Other property names go to the base context.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data
{
	internal class ActivityEvaluationContext : GanttEvaluationContext
	{
		public ActivityEvaluationContext(IActivity activity) : base(activity)
		{			
		}

		public override bool GetPropertyValue(string property, out object value)
		{
			if (property == "Normal")
			{
				IActivity a = (IActivity)Object;

				value = !a.IsSummary && !a.Milestone;

				return true;
			}
			else
			{
				return base.GetPropertyValue (property, out value);
			}
		}
	}
}
