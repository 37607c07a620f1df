using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Allabex.WCF.UpdateService.Common
{
    /// <summary>
    /// Список файлов и директорий каталога приложения (имена относительно каталога)
    /// </summary>
    public class ListAppFiles
    {
        private List<UpdateFileInfo> m_list = new List<UpdateFileInfo>();
        private List<UpdateFileInfo> m_deletedest = new List<UpdateFileInfo>();
        private string m_root;

        public ListAppFiles()
        {
        }

        /// <summary>
        /// Список каталога folder. A missing folder gives an empty list.
        /// </summary>
        public ListAppFiles(string folder)
        {
            m_root = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (Directory.Exists(folder))
                Fill(folder);
        }

        /// <summary>
        /// Файлы и директории каталога
        /// </summary>
        public List<UpdateFileInfo> List
        {
            get { return m_list; }
        }

        /// <summary>
        /// Записи dest, которых нет в source (по имени); заполняется Compare
        /// </summary>
        public List<UpdateFileInfo> Deletedest
        {
            get { return m_deletedest; }
        }

        /// <summary>
        /// Записи source, которых нет в dest или которые в dest другие (новые и измененные файлы).
        /// Deletedest gets the dest entries whose names source lacks.
        /// </summary>
        public List<UpdateFileInfo> Compare(List<UpdateFileInfo> source, List<UpdateFileInfo> dest)
        {
            HashSet<string> names = new HashSet<string>(source.Select(f => f.Name), StringComparer.OrdinalIgnoreCase);
            m_deletedest = dest.Where(f => !names.Contains(f.Name)).ToList();
            return source.Except(dest).ToList();
        }

        /// <summary>
        /// Тип объекта: файл, директория, скрытая директория или ссылка
        /// </summary>
        public FileAttribute GetFileAttribute(string path)
        {
            FileAttributes attributes = File.GetAttributes(path);
            if ((attributes & FileAttributes.Directory) == 0)
                return FileAttribute.File;
            if ((attributes & FileAttributes.ReparsePoint) != 0)
                return FileAttribute.Link;
            if ((attributes & FileAttributes.Hidden) != 0)
                return FileAttribute.HiddenDirectory;
            return FileAttribute.Directory;
        }

        // Same walk as Functions.GetFilesDirTemp: directories and links are entered, and the
        // children come before their parent.
        private void Fill(string path)
        {
            foreach (string entry in Directory.GetFileSystemEntries(path))
            {
                FileAttribute attribute = GetFileAttribute(entry);
                if (attribute == FileAttribute.Directory || attribute == FileAttribute.Link)
                    Fill(entry);

                UpdateFileInfo info = new UpdateFileInfo();
                info.Name = entry.Substring(m_root.Length);
                info.PublicKeyToken = attribute == FileAttribute.File ? Hash(entry) : string.Empty;
                m_list.Add(info);
            }
        }

        private static string Hash(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
