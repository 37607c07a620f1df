/*
 * Checks that ExportDBF's private createDir empties the session's DBF folder. The test builds an
 * export over a one-column table in a fresh temp folder, plants leftover table files in pathDbf,
 * calls createDir by reflection and expects the folder to be empty.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Allabex.Reports;
using Xunit;

namespace ReportProject.Tests
{
    public class ExportDBFTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder for each test instance keeps runs from seeing each other's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "exportdbf-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            // The delete is recursive, so the DBF folder created under it is removed too.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CreateDir_RemovesTheTablesLeftByTheLastExportOfTheSession()
        {
            DataSet data = new DataSet();
            data.Tables.Add("data").Columns.Add("name", typeof(string));
            ExportDBF export = new ExportDBF("user", "201", "", "", "", data, "http://localhost", "s1", "", "", "", "", "", dir, dir, "temp", 0, 1);
            // The folder must exist before the leftover files can be written into it.
            DirectoryInfo dbf = Directory.CreateDirectory(export.pathDbf);
            foreach (string name in new[] { "c_data.dbf", "c_data.fpt", "c_nastr.dbf" })
            {
                File.WriteAllText(Path.Combine(dbf.FullName, name), name);
            }

            // createReport prepares the folders this way before its first OleDb connection, which Mono lacks.
            typeof(ExportDBF).GetMethod("createDir", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(export, null);

            Assert.Empty(dbf.GetFiles());
        }
    }
}
