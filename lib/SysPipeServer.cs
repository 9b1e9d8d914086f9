using MIRIVO.Cross.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace MIRIVO.Bg.CommonLib.BackgroundSysPipe
{
    /// <summary>
    /// Receives the background app's commands on a named pipe. Each connection carries one
    /// CommandEventArgs as JSON (Newtonsoft.Json, ContentType as its type name).
    /// </summary>
    public static class SysPipeServer
    {
        public const string PipeName = "MIRIVO.BackgroundSysPipe";

        public static event EventHandler<CommandEventArgs> OnCommandReceived;

        static readonly object startLock = new object();
        static bool isStarted;

        public static void Start()
        {
            lock (startLock)
            {
                if (isStarted)
                    return;
                isStarted = true;
            }
            new Thread(Listen) { IsBackground = true, Name = PipeName }.Start();
        }

        static NamedPipeServerStream NewPipe()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        static void Listen()
        {
            var pipe = NewPipe();
            while (true)
            {
                string message = null;
                try
                {
                    pipe.WaitForConnection();
                    // The next instance is open before this one closes, so a command sent meanwhile
                    // waits for it instead of being lost.
                    using (var connection = pipe)
                    {
                        pipe = NewPipe();
                        message = new StreamReader(connection).ReadToEnd();
                    }
                    var args = JsonConvert.DeserializeObject<CommandEventArgs>(message);
                    // Content arrives as JSON; it becomes an object of ContentType again.
                    if (args.Content is JToken content)
                        args.Content = content.ToObject(args.ContentType);
                    OnCommandReceived?.Invoke(null, args);
                }
                catch (Exception ex)
                {
                    SysLoggingHelper.Log(string.Format("MIRIVO.Bg.CommonLib.SysPipeServer message '{0}' failed: {1}", message, ex));
                }
            }
        }
    }
}
