using System.Drawing;

namespace Allabex.WCF.UpdateService.Forms.Properties
{
    /// <summary>
    /// Изображения окна сервиса: blank placeholders (the original images are missing).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap ServiceStart { get { return new Bitmap(16, 16); } }

        internal static Bitmap ServiceStop { get { return new Bitmap(16, 16); } }

        internal static Bitmap settings { get { return new Bitmap(16, 16); } }

        internal static Bitmap folder32 { get { return new Bitmap(32, 32); } }
    }
}
