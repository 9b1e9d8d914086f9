using MIRIVO.Sys.CommonLib;
using System;
using System.Threading;

namespace MIRIVO.Sys.PartialDisplay
{
    public static class ShellEvent
    {
        static private ShellHookHelper ShellHookHelper { get; set; }
        static IntPtr EdgeHandle;
        static IntPtr LastHandle;

        /// <summary>
        /// Opacity used whenever an activated window is known: the value the last pipe command set,
        /// 0.75 until one does.
        /// </summary>
        public static double DimOpacity { get; set; } = 0.75;

        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOMOVE = 0x0002;
        const int SWP_NOACTIVATE = 0x0010;
        const int SWP_SHOWWINDOW = 0x0040;
        const int SWP_NOSENDCHANGING = 0x0400;
        const int SWP_ASYNCWINDOWPOS = 0x4000;

        public static void Start(IntPtr windowHandleForHook)
        {
            ShellHookHelper = new ShellHookHelper(windowHandleForHook, ShellHookCallback);
            ShellHookHelper.StartHook();
        }
        public static void Stop()
        {
            ShellHookHelper?.StopHook();
        }

        static void ShellHookCallback(ShellEvents shellHookEvent, IntPtr windowHandle)
        {
            //start a job if shell event is of the allowed type
            switch (shellHookEvent)
            {
                // Only activation events move the overlay; all other shell events are ignored.
                case ShellEvents.HSHELL_WINDOWACTIVATED:
                case ShellEvents.HSHELL_RUDEAPPACTIVATED:
                case ShellEvents.HSHELL_ACTIVATESHELLWINDOW:
                    var exeName = WindowHelper.GetWindowExeName(windowHandle);
                    if (exeName == "MicrosoftEdge.exe")
                    {
                        //record the Edge handle
                        EdgeHandle = windowHandle;
                    }
                    //Edge images?
                    if (exeName == "MicrosoftEdgeCP.exe")
                    {
                        //this isn't going to be 'stored' by the window. re-assign it.
                        windowHandle = EdgeHandle;
                    }

                    //if this is the first window that after the app is opened
                    if (LastHandle == IntPtr.Zero)
                    {
                        //delay it to ensure the overlay has been loaded before applying position to it
                        Thread.Sleep(200);
                    }

                    SetWindowPosition(windowHandle);
                    // A second placement runs after a delay, for windows still being maximised or
                    // restored.
                    ResetWindowPosition(windowHandle);

                    if (windowHandle == IntPtr.Zero)
                        DimWindow.SingleInstance.mainGrid.Opacity = 0;
                    else
                        DimWindow.SingleInstance.mainGrid.Opacity = DimOpacity;

                    LastHandle = windowHandle;
                    break;
            }
        }

        static void SetWindowPosition(IntPtr windowHandle)
        {
            // Puts the overlay directly behind the target window in the z-order, so only that
            // window stays above the dark layer. The window is not moved, resized or activated.
            WindowHelper.SetWindowPos(
                    DimWindow.SingleInstance.WindowHandle,    //overlay window handle
                    windowHandle,    //windows target handle
                    0, 0, 0, 0,
                    SWP_NOACTIVATE
                    | SWP_NOSENDCHANGING
                    | SWP_NOMOVE
                    | SWP_NOSIZE
                    | SWP_SHOWWINDOW
                    | SWP_ASYNCWINDOWPOS
                    );
        }

        static void ResetWindowPosition(IntPtr handle)
        {
            //need to backup the handle
            Thread thread = new Thread(ResetWindowPositionJob);
            thread.Start(handle);
        }

        static void ResetWindowPositionJob(object param)
        {
            //wait, or the window might not be correctly maximized/restored
            Thread.Sleep(500);
            var handle = (IntPtr)param;
            // Skipped if another window has been activated during the wait, so an old placement
            // can't cover the new window.
            if (handle == LastHandle)
                SetWindowPosition(handle);
        }
    }
}
