/*
 * Process-wide static settings shared by the updater: paths, versions, application name, file
 * lists, flags and back-off messages, readable and writable from anywhere. The update folder paths
 * are rebuilt from CommonPath on each read, so CommonPath must be set before any of them is used.
 * The ArrayList properties start empty, while ListOperations and TransferParams start null.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Reload
{
    public class StaticVariables
    {
        private static string _mAppalias;
        private static string _mNamebase = "";
        private static string _mUserPath;
        private static string _mCommonPath;
        private static string _mUpdateConfig;
        private static string _mVersion;
        private static string _mVersionold;
        private static string _mVersionarchive;
        private static string _mAppPath;
        private static ArrayList _mListMatch = new ArrayList();
        private static ArrayList _mDontbackup = new ArrayList();
        private static List<Operations> _mListOperations;
        private static string _mAppNameWithExtension;
        private static bool _mRunAppAfterUpdate;
        private static bool _mKillprocess;
        private static TransferParams _transferParams;
        private static ArrayList _mFilesRestore = new ArrayList();
        private static ArrayList _mFilesDelete = new ArrayList();
        private static ArrayList _mFilesNew = new ArrayList();
        private static ArrayList _mFilesReplace = new ArrayList();

        /// <summary>
        /// FormProgress compares the back-off result text with BackOffGood to decide success. These
        /// are plain static fields, so code can change them.
        /// </summary>
        public static string BackOffGood = "Откат произведен успешно.";
        public static string BackOffError = "Откат произведен с ошибкой.";

        public static string Namebase
        {
            get { return _mNamebase; }
            set
            {
                // Cuts at the second dot: "app.v1.bak" becomes "app.v1". "app.exe" has no second
                // dot and is kept whole, as is a name with no dots. A null value throws.
                int nameIndex = value.IndexOf(".", value.IndexOf(".", 0) + 1);
                if (nameIndex == -1)
                    _mNamebase = value;
                else
                    _mNamebase = value.Substring(0, nameIndex);
            }
        }

        // Пути к папкам обновления
        public static string AppPathUpdate { get { return Path.Combine(CommonPath, @"Update").ToString(); } }
        /// <summary>
        /// With CommonPath "C:\Data", AppPathUpdate is "C:\Data\Update" and this returns
        /// "C:\Data\Update\Temp". If CommonPath is unset, it is null and Path.Combine throws
        /// ArgumentNullException.
        /// </summary>
        public static string AppPathUpdateTemp { get { return Path.Combine(AppPathUpdate, @"Temp").ToString(); } }
        public static string ArchiveName { get { return @"Archive"; } }
        /// <summary>
        /// The setter stores only the version folder name. Setting "1.2" makes the getter return
        /// "C:\Data\Update\Archive\1.2".
        /// </summary>
        public static string Archive { get { return Path.Combine(Path.Combine(AppPathUpdate, ArchiveName), _mVersionarchive); } set { _mVersionarchive = value; } }
        // папка для функции "Вернуть как было"
        public static string Backup { get { return Path.Combine(AppPathUpdate, @"Backup"); } } 
        
        public static string UpadteSettings { get { return ".UpdateSettings.xml"; } }

        public static string UpdateConfig { get { return _mUpdateConfig; } set { _mUpdateConfig = value; } }

        public static string UserPath { get { return _mUserPath; } set { _mUserPath = value; } }
        /// <summary>
        /// Strips exactly one trailing separator, so "C:\Data\" becomes "C:\Data".
        /// </summary>
        public static string CommonPath { get { return _mCommonPath; } set { if (value.LastIndexOf(Path.DirectorySeparatorChar) == (value.Length - 1)) _mCommonPath = value.Substring(0, value.Length - 1); else _mCommonPath = value; } }

        public static string Version { get { return _mVersion; } set { _mVersion = value; } }
        public static string VersionOld { get { return _mVersionold; } set { _mVersionold = value; } }
        public static string AppPath { get { return _mAppPath; } set { _mAppPath = value; } }

        public static ArrayList ListMatch { get { return _mListMatch; } set { _mListMatch = value; } }

        public static ArrayList Dontbackup { get { return _mDontbackup; } set { _mDontbackup = value; } }

        public static List<Operations> ListOperations { get { return _mListOperations; } set { _mListOperations = value; } }

        public static string AppNameWithExtension { get { return _mAppNameWithExtension; } set { _mAppNameWithExtension = value; } }
        /// <summary>
        /// Returns the text before the first dot, so "app.exe" gives "app". A name with no dot
        /// makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string AppName { get { return AppNameWithExtension.Substring(0, AppNameWithExtension.IndexOf(".")); } }
        
        public static bool RunAppAfterUpdate { get { return _mRunAppAfterUpdate; } set { _mRunAppAfterUpdate = value; } }
        
        public static bool Killprocess { get { return _mKillprocess; } set { _mKillprocess = value; } }

        public static TransferParams TransferParams { get { return _transferParams; } set { _transferParams = value; } }
        
        public static ArrayList FilesRestore { get { return _mFilesRestore; } set { _mFilesRestore = value; } }
        public static ArrayList FilesDelete { get { return _mFilesDelete; } set { _mFilesDelete = value; } }
        public static ArrayList FilesNew { get { return _mFilesNew; } set { _mFilesNew = value; } }
        public static ArrayList FilesReplace { get { return _mFilesReplace; } set { _mFilesReplace = value; } }
        
        public static string AppAlias { get { return _mAppalias; } set { _mAppalias = value; } }
        
    }
}
