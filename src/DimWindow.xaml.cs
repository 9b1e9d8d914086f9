/*
 * A WPF overlay window that hides itself once it has a native handle and, when asked, covers the
 * working area of one display. The constructor stores each new instance in SingleInstance.
 * Window_Loaded records the handle, passes it to WindowHelper and hides the window. ShowOnScreen
 * moves the window by that handle, so it should run only after loading.
 */
using MIRIVO.Cross.Logging;
using MIRIVO.Sys.CommonLib;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using SWF = System.Windows.Forms;

namespace MIRIVO.Sys.PartialDisplay
{
    public partial class DimWindow : Window
    {
        public static DimWindow SingleInstance { get; private set; }
        public IntPtr WindowHandle { get; private set; } = IntPtr.Zero;

        public DimWindow()
        {
            // Each construction overwrites SingleInstance, so it always refers to the most
            // recently created window.
            SingleInstance = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowHandle = new WindowInteropHelper(this).Handle;
                WindowHelper.SetAsToolAndNoActiveWindow(WindowHandle);
                Hide();
            }
            catch (Exception ex)
            {
                SysLoggingHelper.Log(string.Format("MIRIVO.Sys.DimWindow.Window_Loaded: {0}", ex));
            }
        }

        public void ShowOnScreen(string screenName)
        {
            // Invoke runs the body on the window's thread and blocks the caller until it finishes.
            Dispatcher.Invoke(() =>
            {
                // The device name is matched case-insensitively; an unknown name leaves the window
                // unchanged.
                var screen = SWF.Screen.AllScreens.Where(s => s.DeviceName.Equals(screenName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (screen == null)
                    return;

                Hide();
                WindowState = WindowState.Normal;
                WindowHelper.MoveWindow(WindowHandle
                    , screen.WorkingArea.Left, screen.WorkingArea.Top
                    , screen.WorkingArea.Width, screen.WorkingArea.Height
                    , true);
                WindowState = WindowState.Maximized;
                Show();
            });
        }
    }
}
