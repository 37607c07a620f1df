namespace Allabex.WCF.UpdateService.Common
{
    /// <summary>
    /// Свойства файла
    /// </summary>
    public enum FileAttribute
    {
        /// <summary>
        /// Separate copy of the attribute set used by the update service; it keeps the same member
        /// order as Enumer.FileAttribute.
        /// </summary>
        Directory,
        File,
        HiddenDirectory,
        /// <summary>
        /// Ссылка (symbolic link, junction); walked into like a directory.
        /// </summary>
        Link
    }
}
