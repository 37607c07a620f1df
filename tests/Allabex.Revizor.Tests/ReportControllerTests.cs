using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// A report built from its parameters and written as a file.
    /// </summary>
    public class ReportControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();
        private readonly string m_temp = Path.Combine(Path.GetTempPath(), "reports_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            m_db.Dispose();
            if (Directory.Exists(m_temp))
            {
                Directory.Delete(m_temp, true);
            }
        }

        [Fact]
        public void AuditReport_AsTheAuditEditorPrintsIt()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(0, 0);
            upd.Row["NUMBER"] = "Р-7";
            upd.DeleteAdd(null, new List<int> { 10 }, "T_REVIZ_SORG", "S_ORGC");
            Assert.True(upd.Apply(), upd.ErrorMessage);

            Parameters param;
            var report = ReportsController.Create("422A_9761_32C5EA3B6454", out param);
            Assert.Equal("422A_9761_32C5EA3B6454", report.VarCode);
            param.GetParameterByName("@_nReviz").Value = (int)upd.Row["LINK"];
            param.GetParameterByName("@iNotNull").Value = false;
            var files = report.CreateReport(param, m_temp, "http://localhost/temp");
            var lines = File.ReadAllLines(files.Single());
            Assert.Equal("\"Номер\";\"Дата\";\"Начало\";\"Окончание\";\"Нарушений\";\"Сумма нарушений\"", lines[0]);
            Assert.StartsWith("\"Р-7\"", lines[1]);

            // Only audits with violations: none here.
            param.GetParameterByName("@iNotNull").Value = true;
            Assert.Single(File.ReadAllLines(report.CreateReport(param, m_temp, null).Single()));

            Parameters none;
            Assert.Null(ReportsController.Create("NO_SUCH_REPORT", out none));
            Assert.Null(none);
        }

        [Fact]
        public void ReportForm_ParametersAndDictionaryConditions()
        {
            m_db.Execute("INSERT INTO report (var_code, name, query) VALUES ('ORGS', 'Организации', 'SELECT @region AS region')");
            m_db.Execute("INSERT INTO report_param (report, name, caption, control_type, dict_code, where_cond, ord) " +
                         "SELECT link, '@region', 'Регион', 'Dictionary', 'DICTIONARY_SREGION', NULL, 1 FROM report WHERE var_code = 'ORGS' UNION ALL " +
                         "SELECT link, '@org', 'Организация', 'Dictionary', 'DICTIONARY_SORG', 'S_REGION=@region', 2 FROM report WHERE var_code = 'ORGS'");
            var link = Convert.ToInt32(m_db.Scalar("SELECT link FROM report WHERE var_code = 'ORGS'"));
            var report = new ReportsController(link, "REPORTS", null);
            report.GetSqueryObjects();
            var form = report.GetReportFormParameters();
            Assert.Equal(2, form.Count);
            Assert.Equal("DICTIONARY_SORG", form.GetParameterByName("@org").PropertyValues["Code"]);
            Assert.Equal("@org", form[1].Name);

            var pars = new Parameters();
            pars.Add("@region").Value = 5;
            report.UpdateReportParameters(pars);
            Assert.Equal(5, report.GetOtborWhereArgs("@org")["S_REGION"]);
            Assert.Empty(report.GetOtborWhereArgs("@region"));
        }
    }
}
