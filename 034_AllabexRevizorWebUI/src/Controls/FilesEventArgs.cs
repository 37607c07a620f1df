/*
 * Event data carrying one path string in a public, writable field.
 */
using System;

namespace Allabex.Revizor.Web.UI.Controls
{
    public class FilesEventArgs:EventArgs
    {
        public  string Path;
        public FilesEventArgs(string path)
        {
            Path =path;
        }
    }
}
