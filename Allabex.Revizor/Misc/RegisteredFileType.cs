using System.Drawing;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// The icon of the file type a file is registered as. The Windows shell that holds these icons is
    /// not here: every type gets the same blank 16x16 icon.
    /// </summary>
    public static class RegisteredFileType
    {
        public static Image ExtractAssociatedImage(string fileName)
        {
            return new Bitmap(16, 16);
        }
    }
}
