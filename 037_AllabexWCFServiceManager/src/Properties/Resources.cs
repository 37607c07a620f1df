/*
 * Supplies the program's images. Each property builds a new, fully transparent 16 by 16 bitmap
 * every time it is read, so no two reads share an object and each caller owns what it gets.
 */
using System.Drawing;

namespace Allabex.WCF.ServiceManager.Properties
{
    /// <summary>
    /// Изображения программы: blank placeholders (the original images are missing).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Like every property here, each read allocates, so keep the result rather than reading it
        /// again, e.g. on every paint.
        /// </summary>
        internal static Bitmap Exit { get { return new Bitmap(16, 16); } }

        internal static Bitmap Help { get { return new Bitmap(16, 16); } }

        internal static Bitmap Information { get { return new Bitmap(16, 16); } }

        internal static Bitmap InstallService { get { return new Bitmap(16, 16); } }

        internal static Bitmap ServiceAllStart { get { return new Bitmap(16, 16); } }

        internal static Bitmap ServiceStart { get { return new Bitmap(16, 16); } }

        internal static Bitmap ServiceStop { get { return new Bitmap(16, 16); } }

        internal static Bitmap Settings { get { return new Bitmap(16, 16); } }

        internal static Bitmap ShowAllServiceForm { get { return new Bitmap(16, 16); } }

        internal static Bitmap ShowServiceForm { get { return new Bitmap(16, 16); } }

        internal static Bitmap StopAllService { get { return new Bitmap(16, 16); } }

        internal static Bitmap SvcConfigEditor { get { return new Bitmap(16, 16); } }

        internal static Bitmap UninstallService { get { return new Bitmap(16, 16); } }
    }
}
