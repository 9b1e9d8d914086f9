// Stand-in for the background app: in the product, the background app is the program that
// commands this module. This one sends a single command over SysPipeServer's pipe:
//   dotnet run --project stubs/BgApp -- on 60    focus mode on, darkness 60 %
//   dotnet run --project stubs/BgApp -- off      focus mode off
using MIRIVO.Bg.CommonLib;
using MIRIVO.Bg.CommonLib.BackgroundSysPipe;
using MIRIVO.Cross.Sys;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Pipes;

namespace BgApp
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || (args[0] == "on" ? args.Length < 2 : args[0] != "off"))
            {
                Console.Error.WriteLine("usage: BgApp on PERCENT | off");
                return 1;
            }
            var settings = new PartialDisplaySettings { IsPartialDisplyOn = args[0] == "on" };
            if (settings.IsPartialDisplyOn)
                settings.DimmingOpacity = int.Parse(args[1]);
            Send(Command.FetchProcessData, settings);
            return 0;
        }

        /// <summary>
        /// Sends one command in SysPipeServer's wire format: one connection, one CommandEventArgs
        /// as JSON.
        /// </summary>
        public static void Send(Command command, object content)
        {
            Write(JsonConvert.SerializeObject(new CommandEventArgs { Command = command, ContentType = content.GetType(), Content = content }));
        }

        public static void Write(string message)
        {
            using (var pipe = new NamedPipeClientStream(".", SysPipeServer.PipeName, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                    writer.Write(message);
            }
        }
    }
}
