using System;
using AutoCalc.Win;
using Allabex.Core.Logging;
using Allabex.Core.WinViews.Forms;
using Allabex.Revizor.DomainControllers.AutoCalc;
using Allabex.Revizor.DomainControllers.Plan;
using Allabex.Revizor.Misc;

namespace AutoCalc.Win
{
    /// <summary>
    /// Класс выполняющий автоплан.
    /// Запускаем с помощью метода Run(). 
    /// В параметрах метода указываем набор входных данных, для алгоритма автопланирования plc - это контроллер текущего плана.
    /// </summary>
    public static class WinAutoPlan
    {
        /// <summary>
        /// Запускаем автоплан.
        /// </summary>
        public static AutoPlanResult Run(Parameters parameters, PlanListController plc)
        {
            AutoPlanResult ap = null;
            try
            {
                using (new WaitCursor())
                {
                    ap = AutoPlanController.Get(parameters);
                }
                // The wait cursor is released before the dialog so the user gets a normal cursor.
                FormAPInfo form = new FormAPInfo(ap.Orgs, plc);
                switch (form.ShowDialog())
                {
                    case System.Windows.Forms.DialogResult.OK: { ap.State = AutoPlanResultState.OK; break; }
                    case System.Windows.Forms.DialogResult.Yes: { ap.State = AutoPlanResultState.RunCalc; break; }
                    // Any other dialog result, including closing the form, counts as skipping the
                    // calculation.
                    default: { ap.State = AutoPlanResultState.NoCalc; break; }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers must handle a null result.
                Loggers.Main.Error("Ошибка", e);
            }           
            // Returns null if AutoPlanController.Get threw; otherwise State reflects the dialog
            // choice, or stays as set by Get if the dialog failed.
            return ap;
        }
    }
}
