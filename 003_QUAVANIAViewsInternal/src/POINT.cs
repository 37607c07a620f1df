namespace QUAVANIA.Views.Internal
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 POINT structure, as passed to MonitorFromPoint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
