/*
 * Tests the auto-plan against a fresh TestDatabase per test instance, disposed after each test.
 * AddPlan and AddOrg insert rows and return their links. PlanParameters packs a plan link the way
 * AutoPlanController.Get and WinAutoPlan.Run read it. The tests cover the modal choice dialog,
 * which plans pick which organisations across repeated runs, the plan's audit list, an unknown
 * plan, the example program's exit codes, and the result plugin's cast.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.Plugins;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.DomainControllers.AutoCalc;
using Allabex.Revizor.DomainControllers.Plan;
using Allabex.Revizor.Misc;
using Xunit;

namespace AutoCalc.Win.Tests
{
    /// <summary>
    /// The auto-plan as the host runs it: WinAutoPlan.Run over a plan, the choice in FormAPInfo.
    /// Each test gets its own database.
    /// </summary>
    public class AutoPlanTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test and calls Dispose afterwards, so no test sees
        /// another's rows.
        /// </summary>
        private readonly TestDatabase m_db = new TestDatabase();

        public AutoPlanTests()
        {
            // The seed organisations of schema.sql were audited in the plan year: none is due.
            m_db.Execute("UPDATE s_org SET last_reviz = '2027-01-01'");
        }

        public void Dispose()
        {
            m_db.Dispose();
        }

        private int AddPlan(int year)
        {
            // The year is stored only as the plan's code text, e.g. 2027 becomes code '2027'.
            return Convert.ToInt32(m_db.Scalar("INSERT INTO s_plan (code, name) VALUES (@year, 'План') RETURNING link", DataAccess.Param("year", year.ToString())));
        }

        private int AddOrg(string name, int? periodicity, DateTime? lastReviz)
        {
            // periodicity and lastReviz may be null; both are passed through as nullable
            // parameters.
            return Convert.ToInt32(m_db.Scalar("INSERT INTO s_org (name, periodicity, last_reviz) VALUES (@name, @periodicity, @last) RETURNING link",
                DataAccess.Param("name", name), DataAccess.Param("periodicity", periodicity), DataAccess.Param("last", lastReviz)));
        }

        private static Parameters PlanParameters(int plan)
        {
            var parameters = new Parameters();
            // The plan link goes under AutoPlanController.PLAN_PARAMETER, the name the controller
            // reads.
            parameters.Add(AutoPlanController.PLAN_PARAMETER).Value = plan;
            return parameters;
        }

        [Fact]
        public void RunComputesPlanAndCalcButtonSetsRunCalc()
        {
            var plc = new PlanListController(AddPlan(2027));
            // Never audited and with periodicity 3, this organisation is the only candidate.
            AddOrg("Школа", 3, null);

            // The dialog is modal: a timer of its message loop presses "Рассчитать".
            var timer = new Timer { Interval = 200 };
            // A WinForms timer ticks on the UI message loop, which the modal dialog keeps pumping,
            // so this handler runs while Run is still blocked; it polls every 200 ms until the
            // form exists.
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<FormAPInfo>().FirstOrDefault();
                if (form == null) return;
                // Stopped before the click so that a later tick cannot press the button a second
                // time.
                timer.Stop();
                ((Button)form.Controls.Find("btnCalc", true)[0]).PerformClick();
            };
            timer.Start();
            // Returns only once the dialog has been closed by the click.
            var result = WinAutoPlan.Run(PlanParameters(plc.Link), plc);
            timer.Dispose();

            Assert.Equal(AutoPlanResultState.RunCalc, result.State);
            Assert.Equal("Школа", result.Orgs.Rows.Cast<System.Data.DataRow>().Single()["NAME"]);
            // Running the auto-plan leaves one plan row flagged AUTO.
            Assert.Equal(true, plc.GetData().Rows.Cast<System.Data.DataRow>().Single()["AUTO"]);
        }

        [Fact]
        public void GetTakesOrganisationsDueByPlanYearOnce()
        {
            var plan = AddPlan(2027);
            // A last audit in 2025 plus periodicity 2 lands in 2027, the plan year; the next
            // organisation's 2025 plus 3 lands in 2028.
            AddOrg("Срок в год плана", 2, new DateTime(2025, 12, 31));
            AddOrg("Срок через год", 3, new DateTime(2025, 1, 1));
            // No periodicity means the organisation is never due, however old its last audit.
            AddOrg("Без периодичности", null, new DateTime(2020, 1, 1));
            // Would be due, with periodicity 1 and no audit yet, but it is already linked to an
            // audit of this plan.
            var inPlan = AddOrg("Уже в плане", 1, null);
            m_db.Execute("WITH r AS (INSERT INTO reviz (s_plan) VALUES (@plan) RETURNING link) INSERT INTO t_reviz_sorg (reviz, s_orgc) SELECT link, @org FROM r",
                DataAccess.Param("plan", plan), DataAccess.Param("org", inPlan));

            var first = AutoPlanController.Get(PlanParameters(plan));
            // The second run finds nothing, because the first run's audit now puts the chosen
            // organisation in the plan.
            var second = AutoPlanController.Get(PlanParameters(plan));

            Assert.Equal(new[] { "Срок в год плана" }, first.Orgs.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["NAME"]));
            Assert.Equal(0, second.Orgs.Rows.Count);
            // Two audits: the hand-made one plus one from the first Get; the second Get added
            // none. count(*) comes back as a long.
            Assert.Equal(2L, m_db.Scalar("SELECT count(*) FROM reviz WHERE s_plan = @plan", DataAccess.Param("plan", plan)));
        }

        [Fact]
        public void AuditsOfAutoPlanShowInAuditListOfPlan()
        {
            var plan = AddPlan(2027);
            var org = AddOrg("Школа", 3, null);

            AutoPlanController.Get(PlanParameters(plan));

            var list = new RevizListController();
            // Two date ranges, 2027 and 2026, and a plan list holding only this plan.
            list.PrepareArgs(new DateTime(2027, 1, 1), new DateTime(2027, 12, 31), new DateTime(2026, 1, 1), new DateTime(2026, 12, 31), new List<int> { plan });
            list.GetData(true);
            var row = list.Data.DataSet.Tables[0].Rows.Cast<System.Data.DataRow>().Single();
            // ORGS carries the organisation link as text.
            Assert.Equal(org.ToString(), row["ORGS"]);
            Assert.Equal(true, row["AUTO"]);
        }

        [Fact]
        public void RunReturnsNullWhenPlanIsUnknown()
        {
            var plc = new PlanListController(AddPlan(2027));
            AddOrg("Школа", 3, null);

            // The link after the only plan just created names no plan, so Run returns null and
            // writes no audit.
            Assert.Null(WinAutoPlan.Run(PlanParameters(plc.Link + 1), plc));
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM reviz"));
        }

        [Fact]
        public void ExampleConnectsWithTheLicenceCheckAndRefusesAnUnknownPlan()
        {
            // Calls the example's non-public static Main by reflection, with its Console output
            // captured.
            var main = Assembly.Load("AutoCalcExample").GetType("AutoCalcExample.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // Argument "99"; with no licence row Main returns 1 and reports the missing
                // licence.
                Assert.Equal(1, main.Invoke(null, new object[] { new[] { "99" } }));
                Assert.Contains("Нет действующей лицензии", output.ToString());

                // A licence dated tomorrow gets Main past the check, so it then fails on plan 99;
                // EndsWith is used because the writer still holds the first run's output.
                m_db.Execute("INSERT INTO license (license_date) VALUES (current_date + 1)");
                Assert.Equal(1, main.Invoke(null, new object[] { new[] { "99" } }));
                Assert.EndsWith("План 99 не найден" + Environment.NewLine, output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                // Clears the static RegController.AfterConnect so that nothing Main left there
                // carries into later tests.
                RegController.AfterConnect = null;
            }
        }

        [Fact]
        public void ResultViewPluginRefusesOtherThanPlanController()
        {
            // The name lookup answers every name with the string "план", not a plan controller, so
            // the plugin's cast throws.
            Assert.Throws<InvalidCastException>(() =>
                PluginHandler.Execute("AutoCalc.Win.Plugins.AutoPlanResultView, AutoCalc.Win", name => "план", null, null));
        }
    }
}
