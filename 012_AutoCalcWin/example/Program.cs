using System;
using System.Configuration;
using AutoCalc.Win;
using Allabex.Core.Configuration;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.Exceptions;
using Allabex.Core.Plugins;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.DomainControllers.AutoCalc;
using Allabex.Revizor.DomainControllers.Plan;
using Allabex.Revizor.Misc;

namespace AutoCalcExample
{
    /// <summary>
    /// The host's part for the AutoCalc.Win plug-in (its host program is not in this repo):
    /// connects as the host does, runs the auto-plan of a plan through WinAutoPlan.Run, then the
    /// AutoPlanResultView plug-in.
    /// Usage: AutoCalcExample.exe PLAN_LINK [CONNECTION_STRING]
    /// </summary>
    internal static class Program
    {
        private const string Usage = "Использование: AutoCalcExample.exe <план> [<строка подключения>]";

        [STAThread]
        private static int Main(string[] args)
        {
            int planLink;
            if (args.Length == 0 || !int.TryParse(args[0], out planLink))
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
            if (args.Length > 1)
            {
                SystemSettings.Instance.ConnectionString = args[1];
            }
            PlanListController plc;
            try
            {
                // The host's login, as Login does: the seed user admin of schema.sql, its complex, then
                // the connection with the licence check after it.
                var reg = new RegController(new ConnectionSettings { UserName = "admin", Password = "admin", ClientId = Environment.MachineName, AppName = "AutoCalcExample" });
                Complex complex = reg.GetComplexList("web");
                reg.SetComplex(1 << complex[complex.ComplexName], complex.ComplexName, "web");
                RegController.AfterConnect = DatabaseController.CheckLicenseDate;
                reg.Connect();
                plc = new PlanListController(planLink);
            }
            catch (Exception e) when (e is AuthorizationException || e is IncorrectSqlResultException)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            catch (ConfigurationErrorsException)
            {
                // No connection string given and none in the config: as with no arguments.
                Console.Error.WriteLine(Usage);
                return 1;
            }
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
