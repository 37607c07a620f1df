/*
 * Keeps an operations list and a user account list, and saves or loads each as a hidden XML file
 * next to the executable. User passwords are DES-encrypted with fixed key and vector strings into
 * Base64 before saving, and decrypted after loading by default. The load methods never throw: a
 * missing or unreadable file gives an empty list. The save methods wrap any failure in a new
 * Exception. The remaining static helpers list a folder's files and compare two file lists to find
 * which files to copy or delete.
 */
using System;
using System.
Collections.Generic;
using System.IO;
using System.Xml;
using System.
Xml.Serialization;
using System.Security.
Cryptography;
using System.Windows.
Forms;
using System.Linq;
using Allabex.WCF.UpdateService.Common;



namespace Reload
{
    /// <summary>
    /// An instance holds the two lists in memory, while saving and loading go through static
    /// methods that take or return lists rather than reading these fields.
    /// </summary>
    public class AdminTools
    {
        private OperationsList m_OperationsList;
        private UserAccountList m_userProfilelist;
        /// <summary>
        /// Shared by every instance and by the static Encrypt and Decrypt; each constructor
        /// replaces it, and those methods create it only when it is still null.
        /// </summary>
        static DESCryptoServiceProvider
        m_dESCryptoServiceProvider;
        //ключ для шифрования
        private const string m_symkey = "<SYMMETRIC_KEY>";
        //ключ векторизации
        private const string
        m_symvector = "<SYMMETRIC_VECTOR>";
        #region  Properties 
        public OperationsList OperationsList
        {
            get
            {
                return m_OperationsList;
            }
            set
            {
                m_OperationsList = value;
            }
        }
        public UserAccountList UserProfileList
        {
            get
            {
                return m_userProfilelist;
            }
            set
            {
                m_userProfilelist = value;
            }
        }
        #endregion
        public AdminTools()
        {
            if (m_OperationsList == null)
            {
                m_OperationsList = new OperationsList();
            }
            if (m_userProfilelist == null)
            {
                m_userProfilelist = new UserAccountList();
            }
            m_dESCryptoServiceProvider = new DESCryptoServiceProvider();
        }
        public static void SerializeOperations(OperationsList list)
        {
            try
            {
                string file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), StaticVariablesAdminTools.FileOperations);
                XmlSerializer serializer = new
                XmlSerializer(typeof(OperationsList));
                // An existing file was left hidden by the last save, and opening a hidden file
                // with FileMode.Create throws UnauthorizedAccessException, so the attribute is
                // reset first.
                if (File.Exists(file))
                    File.SetAttributes(file,
                    FileAttributes.Normal);
                using (FileStream fs = new
                FileStream(file, FileMode.Create))
                {
                    serializer.Serialize(fs, list);
                    fs.Close();
                }
                // The file is hidden after every save, including the first one.
                File.SetAttributes(file,
                FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                // Callers see one exception type with the original error kept as the inner
                // exception.
                throw new Exception("Ошибка при сериализации", ex);
            }
        }
        public static void
        SerializeUserProfile(UserAccountList list)
        {
            try
            {
                string file =
                Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
                StaticVariablesAdminTools.UserAccount);
                // Accounts are copied into a new list so the caller's objects keep their plaintext
                // passwords; only the copies written to disk carry encrypted text.
                UserAccountList tmplist = new UserAccountList();
                foreach (UserAccount item in list.List)
                {
                    UserAccount tmp = new
                    UserAccount();
                    tmp.UserName
                    = item.UserName;
                    // Encrypt returns an empty string on any failure, so a password that fails to
                    // encrypt is saved as empty.
                    tmp.Password
                    = Encrypt(item.Password,
                    m_symkey, m_symvector);
                    tmp.Domain
                    = item.Domain;
                    tmp.Comment
                    = item.Comment;
                    tmp.Order
                    = item.Order;
                    tmplist.List.Add(tmp);
                }
                if (File.Exists(file))
                    File.SetAttributes(file,
                    FileAttributes.Normal);
                {
                    XmlSerializer
                    serializer = new
                    XmlSerializer(typeof(UserAccountList));
                    FileStream fs = new
                    FileStream(file, FileMode.Create);
                    serializer.Serialize(fs, tmplist);
                    fs.Close();
                    File.SetAttributes(file, FileAttributes.Hidden);
                }
                
            }
            catch (Exception ex)
            {
                throw
                new Exception("Ошибка при сериализации", ex);
            }
        }
        public static OperationsList DiserializeOperations()
        {
            try
            {
                string file =
                Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), StaticVariablesAdminTools.FileOperations);
                // Any exception thrown before the overload runs, such as one while building the
                // path, gives an empty list instead.
                return DiserializeOperations(file);
            }
            catch (Exception ex)
            {
                return new OperationsList();
            }
        }
        public static OperationsList DiserializeOperations(string filepath)
        {
            OperationsList list = new OperationsList();
            try
            {
                string file = filepath;
                // A missing file is a normal first-run case and gives an empty list rather than an
                // error.
                if (!File.Exists(file))
                {
                    return new
                    OperationsList();
                }
                XmlSerializer serializer
                = new XmlSerializer(typeof(OperationsList));
                using
                (FileStream fs = new FileStream(file,
                FileMode.Open))
                {
                    list = (OperationsList)serializer.Deserialize(fs);
                    fs.Close();
                }
                return list;
            }
            catch (Exception ex)
            {
                // If deserialization fails, list is still the empty list created at the start, so
                // malformed XML also gives an empty list.
                return list;
            }
        }
        public static UserAccountList
        DiserializeUserProfile()
        {
            try
            {
                string file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), StaticVariablesAdminTools.UserAccount);
                // The default load always decrypts, so callers of this overload get plaintext
                // passwords.
                return DiserializeUserProfile(file, true);
            }
            catch (Exception ex)
            {
                return new UserAccountList();
            }
        }
        public static UserAccountList DiserializeUserProfile(string filepath, bool useDecrypt)
        {
            UserAccountList list = new UserAccountList();
            try
            {
                string file = filepath;
                if (!File.Exists(file))
                {
                    return new
                    UserAccountList();
                }
                XmlSerializer serializer = new XmlSerializer(typeof(UserAccountList));
                using (FileStream fs
                = new FileStream(file, FileMode.Open))
                {
                    list = (UserAccountList)
                    serializer.Deserialize(fs);
                    fs.Close();
                }
                //проходим по списку и расшифровываем пароли
                if (useDecrypt)
                {
                    // Passwords are replaced in place on the deserialized objects; an entry that
                    // is not valid Base64 or does not decrypt becomes an empty string, because
                    // Decrypt returns "" on failure.
                    foreach (UserAccount
                    item in list.List)
                    {
                        item.Password = Decrypt(item.Password, m_symkey, m_symvector);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                // As with operations, a failed read returns the empty list created at the start.
                return list;
            }
        }
        #region CryptoUtils
        /// <summary>
        /// Encodes the text as UTF-8, encrypts it with DES in the provider's default CBC mode with
        /// PKCS7 padding, and returns the result as Base64; for example, a 5-byte password pads to
        /// one 8-byte block, which becomes 12 Base64 characters. Any failure gives "".
        /// </summary>
        public static string
        Encrypt(string decryptedString, string symkey, string symvector)
        {
            try
            {
                byte[] byKey =
                System.Text.Encoding.UTF8.GetBytes(decryptedString);
                byte[] key = MakeKey(symkey);
                byte[] vector = MakeKey(symvector);
                if (m_dESCryptoServiceProvider == null)
                {
                    m_dESCryptoServiceProvider = new DESCryptoServiceProvider();
                }
                ICryptoTransform encryptor =
                m_dESCryptoServiceProvider.CreateEncryptor(key, vector);
                MemoryStream msEncrypt = new MemoryStream();
                CryptoStream csDecrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

                csDecrypt.Write(byKey, 0, byKey.Length);
                // Closing the CryptoStream flushes the final padded block into msEncrypt; reading
                // the array before this would lose that block.
                csDecrypt.Close();

                return Convert.ToBase64String(msEncrypt.ToArray());
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        /// <summary>
        /// Reverses Encrypt: it decodes the Base64 text, runs the bytes through a DES decryptor
        /// with the same key and vector, and returns them as UTF-8. Bad Base64, wrong padding or an
        /// empty key all end in the catch and give "".
        /// </summary>
        public static string
        Decrypt(string encryptedString, string symkey, string symvector)
        {
            try
            {
                // The input must be Base64 as produced by Encrypt; plain text stored in the file
                // throws a FormatException here.
                byte[] byKey = Convert.FromBase64String(encryptedString);
                byte[] key = MakeKey(symkey);
                byte[] vector = MakeKey(symvector);
                if (m_dESCryptoServiceProvider == null)
                {
                    m_dESCryptoServiceProvider = new
                    DESCryptoServiceProvider();
                }
                ICryptoTransform decryptor =
                m_dESCryptoServiceProvider.CreateDecryptor(key, vector);
                MemoryStream msDecrypt
                = new MemoryStream();
                CryptoStream csDecrypt
                = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write);
                csDecrypt.Write(byKey, 0, byKey.Length);
                // Close strips the padding from the last block, so the plaintext is complete only
                // after this call.
                csDecrypt.Close();
                return
                System.Text.Encoding.UTF8.GetString(msDecrypt.ToArray());
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        /// <summary>
        /// Turns a phrase into an 8-byte DES key or vector; both Encrypt and Decrypt call it twice,
        /// so they must pass the same phrases for a round trip to work.
        /// </summary>
        private static byte[] MakeKey(string phrase)
        {
            try
            {
                // конвертируем строку в массив байт
                char[] arrayName = phrase.ToCharArray();
                int arraylength
                = arrayName.GetLength(0);
                byte[] bytes = new
                byte[arraylength];
                for (int i = 0; i <
                arraylength; i++)
                {
                    // Each char is cut to its low byte, so any character above U+00FF loses its
                    // high byte.
                    bytes[i] = (byte)arrayName[i];
                }
                byte[] key = new
                byte[8];
                // Моделирует процесс хэширования ключа шифра с помощью алгоритма SHA-1 .
                SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
                // TransformBlock copies its input bytes into the output buffer, so key ends up
                // holding the first 8 bytes of the phrase. A phrase shorter than 8 characters
                // makes this call throw, which leads to the catch.
                sha1.TransformBlock(bytes, 0, 8, key, 0);
                return key;
            }
            catch (Exception ex)
            {
                // On failure the user is warned and an empty array is returned; DES then rejects
                // that key in Encrypt or Decrypt, and those methods return "".
                MessageBox.Show("Не удалось зашифровать пароль.", "Шифрование пароля", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return new byte[0];
            }
        }
        #endregion
        #region FILE DIRECTORY

        /// <summary>
        /// Returns the file list that ListAppFiles builds for the folder.
        /// </summary>
        public static List<UpdateFileInfo> GetFile(string folder, bool addEmptyFolder)
        {
            return GetFile(folder);
        }
        private static
        List<UpdateFileInfo> GetFile(string folder)
        {
            ListAppFiles listfile = new ListAppFiles(folder);
            return listfile.List;
        }
        /// <summary>
        /// Returns the files in source that have no equal in dest, using UpdateFileInfo's own
        /// equality; Except also drops duplicates, so each file appears at most once.
        /// </summary>
        public static
        List<UpdateFileInfo>
        Compare(List<UpdateFileInfo> source, List<UpdateFileInfo> dest)
        {
            return (source.Except(dest)).ToList<UpdateFileInfo>();
        }
        /// <summary>
        /// The reverse of Compare: it returns the files in dest that have no equal in source.
        /// </summary>
        public static List<UpdateFileInfo> CompareDeleteDest(List<UpdateFileInfo> source, List<UpdateFileInfo> dest)
        {
            return (dest.Except(source)).ToList<UpdateFileInfo>();
        }
        /// <summary>
        /// Returns the source files that have no dest entry with the same name, ignoring case, and
        /// the same PublicKeyToken, leaving out any whose name, ignoring case, is in add. For
        /// example, source [A.dll, B.dll], dest [a.DLL] and add [b.dll] give an empty list.
        /// </summary>
        private List<UpdateFileInfo>
        CompareDeleteDest(List<UpdateFileInfo> source, List<UpdateFileInfo> dest, List<UpdateFileInfo> add)
        {
            List<UpdateFileInfo> returnlist = new List<UpdateFileInfo>();
            List<string> filteradd = new List<string>();
            foreach (UpdateFileInfo itemadd in add)
            {
                filteradd.Add(itemadd.Name.ToLower());
            }
            bool found = false;
            foreach (UpdateFileInfo item in source)
            {
                found = false;
                foreach (UpdateFileInfo item2 in dest)
                {
                    // A file with the same name but a different PublicKeyToken counts as not
                    // found.
                    if ((item.Name.ToLower() == item2.Name.ToLower()) && (item.PublicKeyToken == item2.PublicKeyToken))
                    {
                        found = true;
                        break;
                    }
                }
                // IndexOf works on the lowercased names collected from add, so this check ignores
                // case as well.
                if (!found && (filteradd.IndexOf(item.Name.ToLower()) == -1))
                {
                    returnlist.Add(item);
                }
            }
            return returnlist;
        }
        #endregion FILE DIRECTORY

    }
}
