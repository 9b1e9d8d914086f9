using MIRIVO.Bg.CommonLib;
using MIRIVO.Bg.CommonLib.BackgroundSysPipe;
using MIRIVO.Cross.Logging;
using MIRIVO.Cross.Sys;
using MIRIVO.Sys.Basic;
using MIRIVO.Sys.CommonLib;
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace MIRIVO.Sys.PartialDisplay
{
    /// <summary>
    /// Runs the focus overlay: pipe commands switch it on or off and set its darkness, and a
    /// display settings change rebuilds it while focus mode is on.
    /// </summary>
    public class Entry : BaseEntry
    {
        DimWindow dimWindow;
        bool isFocusModeOn;
        object processLock = new object();

        public Entry() : base()
        {
            SysPipeServer.OnCommandReceived += SysPipeServer_OnCommandReceived;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Serialises rebuilds so two display changes in a row can't interleave their stop and
            // start.
            lock (processLock)
            {
                try
                {
                    if(isFocusModeOn)
                    {
                        StopDimming();
                        // StopDimming only queues the close on the overlay's dispatcher, so this
                        // pause gives the old window time to close before a new one is built.
                        Thread.Sleep(2000);
                        StartDimming();
                    }
                }
                catch(Exception ex)
                {
                    SysLoggingHelper.Log(string.Format("MIRIVO.Sys.PartialDisplay.SystemEvents_DisplaySettingsChanged() Error: {0}", ex));
                }
            }
        }

        private void SysPipeServer_OnCommandReceived(object sender, CommandEventArgs e)
        {
            SysLoggingHelper.Log(string.Format("PartialDisplay receives command'{0}', ContentType'{1}', Content'{2}'", e.Command, e.ContentType, e.Content));

            // Takes the same lock as a rebuild, so a command can't interleave with its stop and
            // start.
            lock (processLock)
            {
                if (e.Command == Command.FetchProcessData
                    && e.ContentType == typeof(PartialDisplaySettings))
                {
                    // While focus mode is on, an "on" command only updates the opacity; the window is
                    // not rebuilt.
                    if (e.Content.IsPartialDisplyOn)
                    {
                        // DimmingOpacity is a percentage, so 60 becomes an opacity of 0.6.
                        ShellEvent.DimOpacity = e.Content.DimmingOpacity / 100.0;
                        if (!isFocusModeOn)
                        {
                            // StartDimming returns before its thread creates the window, so dimWindow
                            // is usually still null at the next line and the opacity of this first
                            // command is applied only by ShellEvent, at the next activation.
                            StartDimming();
                            isFocusModeOn = true;
                        }
                        var window = dimWindow;
                        window?.Dispatcher.InvokeAsync(() =>
                        {
                            window.mainGrid.Opacity = ShellEvent.DimOpacity;
                        });
                    }
                    else
                    {
                        StopDimming();
                        isFocusModeOn = false;
                    }
                }
            }
        }

        private void StartDimming()
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            // The first entry of AllScreens is taken as the built-in screen; only that screen is
            // dimmed.
            var internalScreenName = screens[0].DeviceName;

            var thread = new Thread(() =>
            {
                try
                {
                    // Clears any existing overlay before a new one replaces it in dimWindow.
                    StopDimming();

                    dimWindow = new DimWindow();
                    dimWindow.Show();
                    dimWindow.Closed += (sender2, e2) =>
                    {
                        // Ends this thread's dispatcher loop when the window closes, so the thread
                        // exits.
                        Dispatcher.CurrentDispatcher.InvokeShutdown();
                    };
                    //position
                    dimWindow.ShowOnScreen(internalScreenName);
                    //position a 2nd time, otherwise sometimes it won't open in the right location.
                    dimWindow.ShowOnScreen(internalScreenName);

                    //make hook, nothing will work without this
                    ShellEvent.Start(dimWindow.WindowHandle);
                    // Keeps this STA thread pumping messages for the overlay until InvokeShutdown
                    // is called.
                    Dispatcher.Run();
                }
                catch(Exception ex)
                {
                    SysLoggingHelper.Log(string.Format("MIRIVO.Sys.PartialDisplay.StartDimming(): {0}", ex));
                }
            });
            // WPF windows need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            SysLoggingHelper.Log("MIRIVO.Sys.PartialDisplay.StartDimming()");
        }

        private void StopDimming()
        {
            // The window is taken now: a newer overlay may be in dimWindow when the close runs.
            var window = dimWindow;
            window?.Dispatcher.InvokeAsync(() =>
            {
                // Runs on the overlay's own thread, because the window can only be closed from the
                // thread that created it.
                window.Close();
                // dimWindow is cleared and the hook removed only if no newer overlay has replaced it.
                if (Interlocked.CompareExchange(ref dimWindow, null, window) == window)
                    //removes hook, useful if the app doesn't need to run in the background
                    ShellEvent.Stop();
            });

            SysLoggingHelper.Log("MIRIVO.Sys.PartialDisplay.StopDimming()");
        }
    }
}
