/*
 * Forwards Windows shell-hook notifications for one window to a callback. The constructor stores
 * the window handle and the callback, and it looks up the number of the registered "SHELLHOOK"
 * message. StartHook registers the window for shell messages and attaches WndProc to the window's
 * HwndSource. WndProc passes each matching message on as an event code from wParam and a window
 * handle from lParam. StopHook only detaches the WPF hook and throws if StartHook never ran.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace MIRIVO.Sys.PartialDisplay
{
    public class ShellHookHelper
    {
        private IntPtr _Handle;
        private HwndSource _HwndSource;
        private HwndSourceHook _HwndSourceHook;
        private ShellHookProc _HookProc;
        private int _shellHookMsg;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "RegisterWindowMessage")]
        private static extern int RegisterWindowMessage(string lpString);
        [DllImport("user32.dll", EntryPoint = "RegisterShellHookWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int RegisterShellHookWindow(IntPtr hWnd);

        public ShellHookHelper(IntPtr handle, ShellHookProc hookProc)
        {
            _Handle = handle;
            _HookProc = hookProc;
            _shellHookMsg = RegisterWindowMessage("SHELLHOOK");
        }

        public void StartHook()
        {

            RegisterShellHookWindow(_Handle);
            // RegisterWindowMessage returns the same number for the same string, so this repeats
            // the constructor's value.
            _shellHookMsg = RegisterWindowMessage("SHELLHOOK");
            // FromHwnd returns null unless the handle belongs to a WPF window, so _Handle must be
            // one.
            _HwndSource = HwndSource.FromHwnd(_Handle);
            _HwndSourceHook = new HwndSourceHook(WndProc);
            _HwndSource.AddHook(_HwndSourceHook);
        }

        public void StopHook()
        {
            _HwndSource.RemoveHook(_HwndSourceHook);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if (msg == _shellHookMsg)
            {
                _HookProc((ShellEvents)wParam, lParam);
            }
            // The message is never marked handled, so WPF goes on processing every message.
            return IntPtr.Zero;
        }
    }

    public delegate void ShellHookProc(ShellEvents shellHookEvent, IntPtr windowHandle);

    public enum ShellEvents
    {
        Unknown = 0,

        HSHELL_ACCESSIBILITYSTATE = 11,
        HSHELL_ACTIVATESHELLWINDOW = 3,
        HSHELL_APPCOMMAND = 12,
        HSHELL_ENDTASK = 10,
        HSHELL_FLASH = 32774,
        HSHELL_GETMINRECT = 5,
        HSHELL_LANGUAGE = 8,
        HSHELL_MONITORCHANGED = 16,
        HSHELL_REDRAW = 6,
        HSHELL_SYSMENU = 9,
        HSHELL_TASKMAN = 7,
        HSHELL_RUDEAPPACTIVATED = 32772,
        HSHELL_WINDOWACTIVATED = 4,
        HSHELL_WINDOWCREATED = 1,
        HSHELL_WINDOWDESTROYED = 2,
        HSHELL_WINDOWREPLACED = 13,
        HSHELL_WINDOWREPLACING = 14,

        SizeToMax = 53,
        SizeToNormal = 54
    }
}
