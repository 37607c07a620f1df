using System;
using System.Data;
using System.IO;
using Allabex.Core.Data;
using Allabex.Core.Utils;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Файл, прикрепленный к записи (колонка FILES документа или вида документа): имя и содержимое
    /// хранятся в таблице FILES.
    /// </summary>
    [Serializable]
    public class FilesUpdController
    {
        /// <summary>
        /// Контроллер записи, к которой прикреплен файл (его строка хранит ссылку FILES)
        /// </summary>
        public UpdController UC { get; set; }

        /// <summary>
        /// Строка прикрепленного файла (LINK, NAME), null - файла нет
        /// </summary>
        public DataRow SavedRow { get; private set; }

        /// <summary>
        /// Ключ прикрепленного файла (0 - нет)
        /// </summary>
        public int SavedLink
        {
            get { return SavedRow == null ? 0 : Convert.ToInt32(SavedRow["LINK"]); }
        }

        /// <summary>
        /// Читает файл по ссылке FILES (DBNull или 0 - файла нет)
        /// </summary>
        public void Fill(object files)
        {
            SavedRow = null;
            if (files == null || files == DBNull.Value || Convert.ToInt32(files) == 0)
                return;
            var table = DataAccess.Fill("SELECT link, name FROM files WHERE link = @link", DataAccess.Param("link", Convert.ToInt32(files)));
            SavedRow = table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// Файл редактируемой записи контроллера
        /// </summary>
        public void Fill(UpdController uc)
        {
            UC = uc;
            Fill(uc == null || uc.Row == null || !uc.Row.Table.Columns.Contains("FILES") ? null : uc.Row["FILES"]);
        }

        /// <summary>
        /// Сохраняет файл с диска и прикрепляет его к записи контроллера
        /// </summary>
        public void Load(string path)
        {
            var link = Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO files (name, body) VALUES (@name, @body) RETURNING link",
                                                                DataAccess.Param("name", Path.GetFileName(path)),
                                                                DataAccess.Param("body", File.ReadAllBytes(path))));
            if (UC != null && UC.Row != null)
                UC.ChangeValue("FILES", link);
            Fill(link);
        }

        /// <summary>
        /// Открепляет файл от записи контроллера
        /// </summary>
        public void Clear()
        {
            if (UC != null && UC.Row != null)
                UC.ChangeValue("FILES", DBNull.Value);
            SavedRow = null;
        }

        /// <summary>
        /// Записывает прикрепленный файл во временную папку и возвращает путь к нему (null - файла нет)
        /// </summary>
        public string ToFile()
        {
            return SavedRow == null ? null : WriteFile("SELECT name, body FROM files WHERE link = @link", SavedLink);
        }

        /// <summary>
        /// Записывает файл документа во временную папку и возвращает путь к нему (null - файла нет)
        /// </summary>
        public static string ToFile(int document)
        {
            return WriteFile("SELECT f.name, f.body FROM files f JOIN revizdoc d ON d.files = f.link WHERE d.link = @link", document);
        }

        private static string WriteFile(string sql, int link)
        {
            var table = DataAccess.Fill(sql, DataAccess.Param("link", link));
            if (table.Rows.Count == 0)
                return null;
            var folder = Path.Combine(PathHelper.TempPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Path.GetFileName(table.Rows[0]["NAME"].ToString()));
            File.WriteAllBytes(path, (byte[])table.Rows[0]["BODY"]);
            return path;
        }

        /// <summary>
        /// Расширение файла строки (без точки; пустая строка - файла нет)
        /// </summary>
        public static string GetExt(DataRow row)
        {
            if (row == null || row.IsNull("NAME"))
                return string.Empty;
            return Path.GetExtension(row["NAME"].ToString()).TrimStart('.');
        }
    }
}
