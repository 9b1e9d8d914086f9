using System;
using System.IO;

namespace MIRIVO.Cross.Logging
{
    /// <summary>
    /// Appends timestamped lines to the module's log file under the user's local application data.
    /// </summary>
    public static class SysLoggingHelper
    {
        static readonly string LogFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MIRIVO", "Logs");
        static readonly object logLock = new object();

        public static void Log(string message)
        {
            // The pipe, the overlay and the display-change threads all log, so writes are serialised.
            lock (logLock)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(Path.Combine(LogFolder, "Sys.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }
    }
}
