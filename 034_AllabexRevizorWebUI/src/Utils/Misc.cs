using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Small helpers of the web pages: dialog titles and the paths of files written on the server.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// Width, in characters, a dialog title is padded to.
        /// </summary>
        private const int TitleLength = 150;

        /// <summary>
        /// Pads a dialog title with non-breaking spaces, so the window caption shows the title alone.
        /// </summary>
        public static string PadString(string value)
        {
            return (value ?? string.Empty).PadRight(TitleLength, '\u00A0');
        }

        /// <summary>
        /// True for a path that is not under this application ("http://...", "file:...").
        /// </summary>
        public static bool IsPathVirtual(string path)
        {
            return !string.IsNullOrEmpty(path) && path.Contains(":");
        }

        /// <summary>
        /// Application-relative path ("~/temp/x.xls") of a file under the application's folder.
        /// </summary>
        public static string GetVirtualPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("~") || path.StartsWith("/") && !File.Exists(path))
                return path;
            string root = Path.GetFullPath(HostingEnvironment.ApplicationPhysicalPath ?? HttpRuntime.AppDomainAppPath);
            string full = Path.GetFullPath(path);
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("Файл {0} находится вне каталога приложения", path));
            return "~/" + full.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// Absolute URL path ("/app/temp/x.xls") of a file under the application's folder.
        /// </summary>
        public static string GetAbsolutePath(string path)
        {
            return VirtualPathUtility.ToAbsolute(GetVirtualPath(path));
        }

        /// <summary>
        /// The rows of a bound data source: a DataView, a DataTable, or the table named by dataMember
        /// (else the first one) of a DataSet; null for any other source.
        /// </summary>
        public static IEnumerable GetResolvedDataSource(object dataSource, string dataMember)
        {
            var view = dataSource as DataView;
            if (view != null)
                return view;
            var table = dataSource as DataTable;
            var set = dataSource as DataSet;
            if (set != null)
                table = string.IsNullOrEmpty(dataMember) ? (set.Tables.Count > 0 ? set.Tables[0] : null) : set.Tables[dataMember];
            return table == null ? null : table.DefaultView;
        }

        /// <summary>
        /// Loads on demand the list of a classifier category: the list controller of the dictionary
        /// code is kept in session under listID (as the dictionary controls keep theirs) with its data read.
        /// </summary>
        public static void PrepareLC(string listID, string code)
        {
            var session = HttpContext.Current.Session;
            var list = session[listID] as ListController;
            if (list == null || list.Code != code)
            {
                list = ListManager.Create(code);
                session[listID] = list;
            }
            if (list.Data == null)
                list.GetData();
        }
    }
}
