namespace QUAVANIA.Views.Internal
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Globalization;
    using System.ComponentModel;
    using System.Drawing;
    using System.Security;
    using System.Security.Permissions;

    /// <devdoc>
    /// Unsafe native methods for System.Windows.Forms.
    /// </devdoc>
    [EditorBrowsable(EditorBrowsableState.Never), System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
    internal sealed class UnsafeNativeMethods
    {
        /// <devdoc>
        ///     Retrieves an identifier of the local system from the serial
        ///     number of the first hard drive volume found.
        /// </devdoc>
        public static string GetHostID()
        {
            // Drives are probed in the fixed order C, A, D and the first one reporting a fixed
            // disk wins, so the identifier changes if that drive's volume is reformatted or
            // removed.
            if (IsHardDrive( 'C' ))
                return GetVolumeSerial("C");

            if (IsHardDrive( 'A' ))
                return GetVolumeSerial("A");

            if (IsHardDrive( 'D' ))
                return GetVolumeSerial("D");

            // Fallback when none of the three letters is a fixed disk; every such machine gets the
            // same identifier.
            return "ffffffff";
        }

        /// <devdoc>
        ///     This function will get the volume serial number
        /// </devdoc>
        public static string GetVolumeSerial(string strDriveLetter)
        {
            uint serNum = 0;
            uint maxCompLen = 0;
            StringBuilder VolLabel = new StringBuilder(256);  // Label
            uint VolFlags = 0;
            StringBuilder FSName = new StringBuilder(256); // File System Name
            // The volume API expects a root path with a trailing backslash, so "C" becomes "C:\".
            strDriveLetter += ":\\";   // fix up the passed-in drive letter for the API call

            // The return value is not checked; if the call fails serNum stays 0 and the identifier
            // becomes "0".
            long Ret = GetVolumeInformation(strDriveLetter, VolLabel,
                (uint)VolLabel.Capacity, ref serNum, ref maxCompLen, ref VolFlags,
                FSName, (uint)FSName.Capacity);

            // Lowercase hex without leading zeros under the invariant culture, so a serial of
            // 0x00AB12CD becomes "ab12cd".
            return serNum.ToString("x", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static Rectangle GetWorkingArea(Point p) {
            // Without user32 (Mono on Linux) the screen's working area comes from WinForms.
            if (!IsWindows)
                return System.Windows.Forms.Screen.FromPoint(p).WorkingArea;
            // Mode 2 asks for the nearest monitor, so a point outside every screen still resolves
            // to a monitor.
            IntPtr monitor = MonitorFromPoint(new POINT(p.X, p.Y), 2);
            MONITORINFO mi = new MONITORINFO();
            // The returned handle is wrapped and unwrapped again; only the raw monitor handle
            // reaches the native call.
            GetMonitorInfo((IntPtr)new HandleRef(null, monitor), mi);
            // Uses the work area, which leaves out taskbars and docked bars, not the full monitor
            // bounds.
            return Rectangle.FromLTRB(mi.rcWork.left, mi.rcWork.top, mi.rcWork.right, mi.rcWork.bottom);
        }

        /// <devdoc>
        ///     Retrieves whether the drive is a hard drive or not.
        /// </devdoc>
        private static bool IsHardDrive(char drive)
        {
            // Drive type 3 is a fixed disk; removable, network, CD and unknown drives all count as
            // not a hard drive.
            if (GetDriveType(drive.ToString() + @":\") == 3)
                return true;
            else
                return false;
        }


        /// <devdoc>
        ///     Retrieves drive information.
        /// </devdoc>
        [DllImport("kernel32.dll")]
        private static extern int GetDriveType(string PathName);

        /// <devdoc>
        ///     Retrieves volume information.
        /// </devdoc>
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(string PathName,
            StringBuilder VolumeNameBuffer, uint VolumeNameSize,
            ref uint VolumeSerialNumber, ref uint MaximumComponentLength,
            ref uint FileSystemFlags, StringBuilder FileSystemNameBuffer,
            uint FileSystemNameSize);

        /// <devdoc>
        ///     Retrieves information about a monitor.
        /// </devdoc>
        [DllImport("user32")]
        private static extern IntPtr GetMonitorInfo([In] IntPtr monitor, [Out] MONITORINFO info);

        // constructor intended to block creation of UnsafeNativeMethods
        private UnsafeNativeMethods()
        {
        }

        /// <devdoc>
        ///     Causes the system to beep.
        /// </devdoc>
        [DllImport("user32.dll")]
        public static extern bool MessageBeep(int type);

        /// <devdoc>
        ///     This function creates a rectangular region.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn([In]int nLeftRect,
            [In]int nTopRect, [In]int nRightRect, [In]int nBottomRect);

        /// <devdoc>
        ///     This function deletes a GDI object.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject([In]IntPtr hobject);

        /// <devdoc>
        ///     This function retrieves device specific information for the
        ///     given device context <paramref name="hDc">.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps([In]IntPtr hDc, [In]int nIndex);

        /// <summary>
        /// The mode argument picks the fallback when the point lies on no monitor; GetWorkingArea
        /// passes 2.
        /// </summary>
        [DllImport("user32")]
        public static extern IntPtr MonitorFromPoint(POINT p, int mode);

        /// <devdoc>
        ///     This function Waits for one or more objects (e.g.
        ///     It can return when a message is in the queue when with mask
        ///     == QS_ALLINPUT.
        ///     Returns -1 if failed. Return value WAIT_OBJECT_0 + nCount
        ///     if there was a messages.
        /// </devdoc>
        [DllImport("user32.dll")]
        public static extern int MsgWaitForMultipleObjects(int nCount, int pHandles,
            bool bWaitAll, int dwMilliseconds, int dwWakeMask);

        /// <devdoc>
        ///     This function restores a device context.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern bool RestoreDC([In] IntPtr hdc, int nSaveDC);

        /// <devdoc>
        ///     This function saves a device context.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SaveDC([In]IntPtr hdc);

        /// <devdoc>
        ///     This function scrolls the contents of a client window's rectangule.
        /// </devdoc>
        public static bool ScrollWindow(IntPtr hWnd, int nXAmount,
            int nYAmount, ref RECT rectScrollRegion, ref RECT rectClip)
        {
            // Without user32 the scrolled area is repainted instead of moved.
            if (!IsWindows)
            {
                System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
                if (control != null)
                    control.Invalidate(Rectangle.FromLTRB(rectScrollRegion.left, rectScrollRegion.top, rectScrollRegion.right, rectScrollRegion.bottom));
                return true;
            }
            return ScrollWindowNative(hWnd, nXAmount, nYAmount, ref rectScrollRegion, ref rectClip);
        }

        [DllImport("user32", CharSet=CharSet.Ansi, EntryPoint="ScrollWindow")]
        private static extern bool ScrollWindowNative(IntPtr hWnd, int nXAmount,
            int nYAmount, ref RECT rectScrollRegion, ref RECT rectClip);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <devdoc>
        ///      Specifies the function to show the window.
        /// </devdoc>
        public static int ShowWindow(IntPtr hWnd, short cmdShow)
        {
            // Without user32 the window is shown or hidden through WinForms.
            if (!IsWindows)
            {
                System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
                if (control != null)
                    control.Visible = cmdShow != 0;
                return 1;
            }
            return ShowWindowNative(hWnd, cmdShow);
        }

        [DllImport("User32.dll", CharSet=CharSet.Auto, EntryPoint="ShowWindow")]
        private static extern int ShowWindowNative(IntPtr hWnd, short cmdShow);

        /// <devdoc>
        ///      This function retrieves or sets systemwide parameters.
        /// </devdoc>
        public static bool SystemParametersInfo(int uiAction, int uiParam,
            ref IntPtr pvParam, int fWinIni)
        {
            // Without user32 there are no system parameters to read: the call fails.
            if (!IsWindows)
                return false;
            return SystemParametersInfoNative(uiAction, uiParam, ref pvParam, fWinIni);
        }

        [DllImport("User32.dll", CharSet=CharSet.Auto, EntryPoint="SystemParametersInfo")]
        private static extern bool SystemParametersInfoNative([In]int uiAction, [In]int uiParam,
            ref IntPtr pvParam, [In]int fWinIni);

        /// <devdoc>
        ///     This function selects a clipping region.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SelectClipRgn([In]IntPtr hdc, [In]IntPtr hrgn);

        /// <devdoc>
        ///     This function sets the mapping mode for a device context.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SetMapMode([In]IntPtr hdc, int fnMapMode);

        /// <devdoc>
        ///     This function sets the mapping between an application's
        ///     logical drawing surface and its physical drawing surface.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SetViewportExtEx([In]IntPtr hdc,
            [In]int xExtent, [In]int yExtent, [In]IntPtr lpSize);

        /// <devdoc>
        ///     This function sets the viewport origin for a device context.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SetViewportOrgEx([In]IntPtr hdc, [In]int x, [In]int y,
            [In] IntPtr lpPoint);

        /// <devdoc>
        ///     This function sets the window's horizontal and vertical
        ///     extents for a device context.
        /// </devdoc>
        [DllImport("gdi32.dll")]
        public static extern int SetWindowExtEx([In]IntPtr hdc, [In]int xExtent,
            [In]int yExtent, [In]IntPtr lpSize);

        /// <summary>
        /// The lpPoint argument receives the previous origin; pass IntPtr.Zero when it is not
        /// needed.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetWindowOrgEx([In]IntPtr hdc, [In]int x, [In]int y,
            [In]IntPtr lpPoint);
    }
}
