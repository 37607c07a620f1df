/*
 * Builds a report with two dictionary parameters directly in the report tables. It then checks the
 * parameter form that ReportsController derives from them. It also checks how one parameter's
 * where condition is filled from another parameter's value. GetSqueryObjects is called before the
 * form is read.
 */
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
    /// The parameter form of a report and the conditions of its dictionary parameters.
    /// </summary>
    public class ReportControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        [Fact]
        public void ReportForm_ParametersAndDictionaryConditions()
        {
            m_db.Execute("INSERT INTO report (var_code, name, query) VALUES ('ORGS', 'Организации', 'SELECT @region AS region')");
            // The second parameter's where_cond S_REGION=@region ties the organisation pick to the
            // region chosen in the first, and ord fixes their order on the form.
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
            // With @region set to 5, the where-args of @org become S_REGION = 5; @region has no
            // condition, so its where-args are empty.
            report.UpdateReportParameters(pars);
            Assert.Equal(5, report.GetOtborWhereArgs("@org")["S_REGION"]);
            Assert.Empty(report.GetOtborWhereArgs("@region"));
        }
    }
}
