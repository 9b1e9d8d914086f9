using System;

namespace MIRIVO.Bg.CommonLib.BackgroundSysPipe
{
    /// <summary>
    /// One command from the background app; Content is an object of ContentType.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        public Command Command { get; set; }
        public Type ContentType { get; set; }
        public dynamic Content { get; set; }
    }
}
