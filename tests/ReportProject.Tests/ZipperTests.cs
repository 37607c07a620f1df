/*
 * Checks that Zipper.compress packs the files of a folder whose names match a regex filter, with
 * or without subfolders. Each test works in its own temporary folder, created in the constructor
 * and removed in Dispose. Every file holds its own name as content, so the archive contents can be
 * checked.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using WebBudget;
using Xunit;

namespace ReportProject.Tests
{
    public class ZipperTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps parallel or repeated runs from sharing files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zipper-" + Guid.NewGuid().ToString("N"));

        public ZipperTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "data", "modules"));
            foreach (string name in new[] { "v_report1.ini", "c_data.dbf", "c_data.FPT", "notes.txt", "modules/function.bas", "modules/old.bas" })
            {
                File.WriteAllText(Path.Combine(dir, "data", name), name);
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string[] Entries(string zipPath)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                // Ordinal sorting places uppercase before lowercase, so "c_data.FPT" precedes
                // "c_data.dbf" in the expected arrays.
                return zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            }
        }

        [Fact]
        public void Compress_PacksTheFolderFilesThatMatchTheFilter()
        {
            string zipPath = Path.Combine(dir, "v_report1.zip");

            // The filter only has lowercase \.fpt$, yet c_data.FPT is expected in the archive.
            // notes.txt and the modules subfolder are expected to stay out without recursion.
            Zipper.compress(zipPath, Path.Combine(dir, "data"), false, @"((v_report1.ini)|(\.dbf$)|(\.fpt$))");

            Assert.Equal(new[] { "c_data.FPT", "c_data.dbf", "v_report1.ini" }, Entries(zipPath));
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            using (StreamReader r = new StreamReader(zip.GetEntry("c_data.dbf").Open()))
            {
                Assert.Equal("c_data.dbf", r.ReadToEnd());
            }
        }

        [Fact]
        public void Compress_WithRecurseTakesSubfoldersUnderTheirRelativePath()
        {
            string zipPath = Path.Combine(dir, "modules.zip");

            Zipper.compress(zipPath, Path.Combine(dir, "data"), true, @"((repmaker.bas$)|(function.bas$))");

            // Entries keep their path relative to the source folder with a forward slash, and
            // old.bas matches neither alternative.
            Assert.Equal(new[] { "modules/function.bas" }, Entries(zipPath));
        }
    }
}
