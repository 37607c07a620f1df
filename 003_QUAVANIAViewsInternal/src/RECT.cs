namespace QUAVANIA.Views.Internal
{
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 RECT structure, as passed to the user32 calls of UnsafeNativeMethods.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public RECT(Rectangle r)
        {
            left = r.Left;
            top = r.Top;
            right = r.Right;
            bottom = r.Bottom;
        }
    }
}
