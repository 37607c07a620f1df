using System;
using System.Diagnostics;
using System.IO;

namespace Allabex.WCF.Common
{
    /// <summary>
    /// Вспомогательные функции сервисов.
    /// </summary>
    public static class ServiceUtils
    {
        public static string GetExceptionMessage(Exception exception)
        {
            return exception.GetExceptionMessage();
        }

        /// <summary>
        /// Writes the text to a temporary file and opens it in Notepad.
        /// </summary>
        public static void OpenTextToNotepad(string text)
        {
            string fileName = Path.Combine(Path.GetTempPath(), string.Format("{0}.txt", Guid.NewGuid()));
            File.WriteAllText(fileName, text);
            Process.Start("notepad.exe", string.Format("\"{0}\"", fileName));
        }
    }
}
