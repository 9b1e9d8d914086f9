using MIRIVO.Bg.CommonLib.BackgroundSysPipe;

namespace MIRIVO.Sys.Basic
{
    /// <summary>
    /// Base of a Sys module's entry: constructing it joins the module to the background app's pipe.
    /// </summary>
    public abstract class BaseEntry
    {
        protected BaseEntry()
        {
            SysPipeServer.Start();
        }
    }
}
