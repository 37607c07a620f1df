using System;
using AutoCalc.Win;
using Allabex.Core.Configuration;
using Allabex.Core.Plugins;
using Allabex.Revizor.DomainControllers.AutoCalc;
using Allabex.Revizor.DomainControllers.Plan;
using Allabex.Revizor.Misc;

namespace AutoCalcExample
{
    /// <summary>
    /// The host's part for the AutoCalc.Win plug-in (its host program is not in this repo):
    /// runs the auto-plan of a plan through WinAutoPlan.Run, then the AutoPlanResultView plug-in.
    /// Usage: AutoCalcExample.exe PLAN_LINK [CONNECTION_STRING]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length > 1)
            {
                SystemSettings.Instance.ConnectionString = args[1];
            }
            var plc = new PlanListController(int.Parse(args[0]));
            var parameters = new Parameters();
            parameters.Add(AutoPlanController.PLAN_PARAMETER).Value = plc.Link;

            AutoPlanResult result = WinAutoPlan.Run(parameters, plc);
            if (result == null)
            {
                Console.WriteLine("Автоплан не выполнен, подробности в журнале.");
                return 1;
            }
            Console.WriteLine("Включено в план организаций: {0}; выбор: {1}", result.Orgs.Rows.Count, result.State);

            PluginHandler.Execute("AutoCalc.Win.Plugins.AutoPlanResultView, AutoCalc.Win", name => plc, null, null);
            return 0;
        }
    }
}
