/*
 * Plugin that takes a plan list controller as its single argument, checks its type, and then opens
 * the automatic-plan result dialog for it.
 */
using Allabex.Core.Plugins;
using Allabex.Revizor.DomainControllers.AutoCalc;
using Allabex.Revizor.DomainControllers.Plan;

namespace AutoCalc.Win.Plugins
{
    [PluginArguments("CONTROLLER")]
    public class AutoPlanResultView : Plugin
    {
        protected override void CheckArguments(System.Collections.ArrayList argumentsList)
        {
            // Rejects a first argument of any other type before the base class validates the list,
            // so that InternalExec can cast it directly.
            if (!(argumentsList[0] is PlanListController)) throw new System.InvalidCastException("Ошибка приведения к PlanListController.");
            base.CheckArguments(argumentsList);
        }

        protected override object InternalExec(System.Collections.ArrayList argumentsList)
        {
            // The second constructor argument is passed as a fixed 0.
            FormDialogAutoView f = new FormDialogAutoView((PlanListController)argumentsList[0], 0);
            f.Run();
            return base.InternalExec(argumentsList);
        }
    }
}
