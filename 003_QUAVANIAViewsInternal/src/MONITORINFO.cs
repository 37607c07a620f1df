namespace QUAVANIA.Views.Internal
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 MONITORINFO structure, filled by GetMonitorInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class MONITORINFO
    {
        public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
        public RECT rcMonitor;
        public RECT rcWork;
        public int dwFlags;
    }
}
