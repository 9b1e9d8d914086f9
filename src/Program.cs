using System.Threading;

namespace MIRIVO.Sys.PartialDisplay
{
    public static class Program
    {
        // Main's thread stays MTA, so SystemEvents runs its own message thread for
        // DisplaySettingsChanged; the overlay makes its own STA threads.
        public static void Main()
        {
            new Entry();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
