/*
 * Checks the pipe round trip end to end: each test queues every received command through a
 * handler, sends via the stub background app's Main, Send or Write, and takes commands back in
 * order. A malformed message must leave the listener running for the next one.
 */
using MIRIVO.Bg.CommonLib;
using MIRIVO.Bg.CommonLib.BackgroundSysPipe;
using MIRIVO.Cross.Sys;
using System;
using System.Collections.Concurrent;
using Xunit;

namespace MIRIVO.CommonLib.Tests
{
    public class SysPipeServerTests : IDisposable
    {
        readonly BlockingCollection<CommandEventArgs> received = new BlockingCollection<CommandEventArgs>();

        public SysPipeServerTests()
        {
            SysPipeServer.OnCommandReceived += Receive;
            // Start does nothing after its first call, so all test instances share one listener
            // thread.
            SysPipeServer.Start();
        }

        /// <summary>
        /// Unsubscribing keeps this queue from collecting a later test's commands.
        /// </summary>
        public void Dispose() => SysPipeServer.OnCommandReceived -= Receive;

        void Receive(object sender, CommandEventArgs e) => received.Add(e);

        CommandEventArgs Next()
        {
            // Blocks until the listener thread's handler adds a command, or ten seconds pass.
            Assert.True(received.TryTake(out var e, TimeSpan.FromSeconds(10)), "no command arrived");
            return e;
        }

        [Fact]
        public void OnAndOffArriveAsPartialDisplaySettings()
        {
            BgApp.Program.Main(new[] { "on", "60" });
            var on = Next();
            Assert.Equal(Command.FetchProcessData, on.Command);
            Assert.Equal(typeof(PartialDisplaySettings), on.ContentType);
            Assert.True(on.Content.IsPartialDisplyOn);
            Assert.Equal(60, on.Content.DimmingOpacity);

            BgApp.Program.Main(new[] { "off" });
            var off = Next();
            Assert.Equal(typeof(PartialDisplaySettings), off.ContentType);
            Assert.False(off.Content.IsPartialDisplyOn);
            // The stub sets DimmingOpacity only for on, so off carries the int default 0.
            Assert.Equal(0, off.Content.DimmingOpacity);
        }

        [Fact]
        public void MessageThatIsNoCommandDoesNotStopTheServer()
        {
            // Deserialising this text throws; the listener logs it and goes on waiting on the next
            // pipe instance.
            BgApp.Program.Write("not a command");
            BgApp.Program.Send(Command.FetchProcessData, new PartialDisplaySettings { IsPartialDisplyOn = true, DimmingOpacity = 30 });
            Assert.Equal(30, Next().Content.DimmingOpacity);
        }
    }
}
