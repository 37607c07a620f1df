using System;
using System.Diagnostics;
using System.IO;

namespace Allabex.Revizor.Office
{
    /// <summary>
    /// Перевод выгруженных файлов Excel в формат OpenOffice.
    /// </summary>
    public static class OpenOfficeParser
    {
        /// <summary>
        /// Создает рядом с файлом Excel его копию в формате OpenOffice Calc (.ods) и возвращает ее путь.
        /// The conversion is done by the office suite installed on the server (soffice --convert-to).
        /// </summary>
        public static string CreateFromExcelFile(string excelFile)
        {
            string dir = Path.GetDirectoryName(excelFile);
            var info = new ProcessStartInfo("soffice", string.Format("--headless --convert-to ods --outdir \"{0}\" \"{1}\"", dir, excelFile))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(info))
                process.WaitForExit();
            string result = Path.Combine(dir, Path.GetFileNameWithoutExtension(excelFile) + ".ods");
            if (!File.Exists(result))
                throw new ApplicationException("Не удалось преобразовать файл в формат OpenOffice: " + excelFile);
            return result;
        }
    }
}
