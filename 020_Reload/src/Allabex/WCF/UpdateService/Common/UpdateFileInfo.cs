using System;

namespace Allabex.WCF.UpdateService.Common
{
    /// <summary>
    /// Файл (директория) приложения: имя относительно каталога приложения и метка содержимого
    /// </summary>
    public class UpdateFileInfo
    {
        /// <summary>
        /// Имя относительно каталога приложения, например "lib\a.dll"
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Метка содержимого файла (хеш); у директорий пустая
        /// </summary>
        public string PublicKeyToken { get; set; }

        /// <summary>
        /// Names are compared ignoring case, as the rest of the updater does.
        /// </summary>
        public override bool Equals(object obj)
        {
            UpdateFileInfo other = obj as UpdateFileInfo;
            if (other == null)
                return false;
            return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase)
                && PublicKeyToken == other.PublicKeyToken;
        }

        public override int GetHashCode()
        {
            return (Name == null ? 0 : Name.ToLowerInvariant().GetHashCode())
                ^ (PublicKeyToken == null ? 0 : PublicKeyToken.GetHashCode());
        }
    }
}
