using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MIRIVO.Sys.CommonLib
{
    /// <summary>
    /// Win32 window calls of user32.
    /// </summary>
    public static class WindowHelper
    {
        const int GWL_EXSTYLE = -20;
        const int WS_EX_TOOLWINDOW = 0x00000080;
        const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", SetLastError = true)]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        /// <summary>
        /// Keeps the window out of the taskbar and Alt+Tab, and stops it from taking activation.
        /// </summary>
        public static void SetAsToolAndNoActiveWindow(IntPtr hWnd)
        {
            SetWindowLong(hWnd, GWL_EXSTYLE, GetWindowLong(hWnd, GWL_EXSTYLE) | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE);
        }

        /// <summary>
        /// File name, extension included, of the process that owns the window.
        /// </summary>
        public static string GetWindowExeName(IntPtr hWnd)
        {
            GetWindowThreadProcessId(hWnd, out uint processId);
            using (var process = Process.GetProcessById((int)processId))
                return process.ProcessName + ".exe";
        }
    }
}
