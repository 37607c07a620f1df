/*
 * Checks that GetStringsForSqueryUnion turns a pack and its member queries into four
 * CRLF-terminated text blocks. It returns exec commands, print-setting commands, template lines
 * and query ids, in that order. The DataSet's links table ties member queries, controls and otbors
 * to the pack. Its props table, keyed by link_up, supplies the template fields.
 */
using System;
using System.Data;
using Allabex.Reports;
using ReportProject;
using Xunit;

namespace ReportProject.Tests
{
    public class SqueryUnionOperationsTests
    {
        /// <summary>
        /// Links 1 and 2 tie the pack to queries 201 and 202 and serve as link_up keys in props.
        /// The NASTR and OTBOR rows map a member control or otbor (link_state) to a pack element
        /// (link_self), with orders deciding whether the value is carried.
        /// </summary>
        private static DataSet UnionDataSet()
        {
            DataSet ds = new DataSet();
            DataTable links = ds.Tables.Add("links");
            links.Columns.Add("obj_code", typeof(string));
            links.Columns.Add("link", typeof(int));
            links.Columns.Add("link_state", typeof(int));
            links.Columns.Add("orders", typeof(int));
            links.Columns.Add("link_n", typeof(int));
            links.Columns.Add("link_self", typeof(int));
            links.Rows.Add("SQUERY_LINK_SQUERY", 1, 201, 0, DBNull.Value, DBNull.Value);
            links.Rows.Add("SQUERY_LINK_SQUERY", 2, 202, 0, DBNull.Value, DBNull.Value);
            // Control 41 of query 201 takes pack control 21 with orders 0, while control 51 of
            // query 202 has orders 1.
            links.Rows.Add("SQUERY_LINK_NASTR", 3, 41, 0, 1, 21);
            links.Rows.Add("SQUERY_LINK_NASTR", 4, 51, 1, 2, 21);
            links.Rows.Add("SQUERY_LINK_OTBOR", 5, 31, 0, 1, 11);
            DataTable props = ds.Tables.Add("props");
            props.Columns.Add("link_up", typeof(int));
            props.Columns.Add("prop_code", typeof(string));
            props.Columns.Add("value", typeof(string));
            // The trailing space in "budget " is expected to be trimmed in the template line.
            props.Rows.Add(1, "SQUERY_SHABLON_DIR", "budget ");
            props.Rows.Add(1, "SQUERY_SHABLON_FILE", "budget.xlt");
            props.Rows.Add(2, "SQUERY_SHABLON_DIR", "plan");
            props.Rows.Add(2, "SQUERY_SHABLON_ARCH", "plan.zip");
            props.Rows.Add(2, "SQUERY_SHABLON_FILE", "plan.xlt");
            props.Rows.Add(2, "SQUERY_SHABLON_EMAIL", "plan@example.org");
            return ds;
        }

        [Fact]
        public void GetStringsForSqueryUnion_GivesCommandsPrintSettingsTemplatesAndLinks()
        {
            ReportControls pack = new ReportControls(100,
                new[] { new ReportOtbor(11, true, 501) },
                new[] { new ReportCommonControl(21, "datebox", "", "01.04.2024") });
            ReportControls query1 = new ReportControls(201,
                new[] { new ReportOtbor(31, false, 0) },
                new[] { new ReportCommonControl(41, "datebox", "", "null") });
            // Its link to the pack has order 1, so the pack's date is not carried into it.
            ReportControls query2 = new ReportControls(202,
                new ReportOtbor[0],
                new[] { new ReportCommonControl(51, "datebox", "", "null") });

            string[] ret = SqueryUnionOperations.GetStringsForSqueryUnion(pack, UnionDataSet(), new[] { query1, query2 });

            // Query 201's null date is replaced by the pack's 01.04.2024, and otbor 31, built with
            // 0, takes 501 from pack otbor 11 via link 5.
            Assert.Equal("exec m_exec_squery 201,'''20240401'',501','','','501',''\r\n" +
                "exec m_exec_squery 202,'Null','','','',''\r\n", ret[0]);
            Assert.Equal("exec m_get_print_nastr @nVar=201,@nLinkPack=100,@nMode=1\r\n" +
                "exec m_get_print_nastr @nVar=202,@nLinkPack=100,@nMode=1\r\n", ret[1]);
            // Each line is #dir#arch#file#email, and a field missing from props stays empty, as
            // the archive and email of link 1 do.
            Assert.Equal("#budget##budget.xlt#\r\n#plan#plan.zip#plan.xlt#plan@example.org\r\n", ret[2]);
            Assert.Equal("201\r\n202\r\n", ret[3]);
        }
    }
}
