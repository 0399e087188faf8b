using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Pipes;
using Xunit;

namespace DesktopConnector.Tests
{
    public class PipeTests
    {
        private static string NewPipeName()
        {
            return "DesktopConnectorTestPipe_" + Guid.NewGuid().ToString("N");
        }

        private static string Receive(BlockingCollection<string> received)
        {
            string message;
            Assert.True(received.TryTake(out message, 10000), "no message arrived");
            return message;
        }

        [Fact]
        public async Task MessagesSentToAPipeServerArriveIntactAndInOrder()
        {
            var pipeName = NewPipeName();
            var received = new BlockingCollection<string>();
            using (var server = new PipeServer(pipeName))
            {
                server.MessageReceived += (sender, e) => received.Add(e.Message);

                var url = "desktopconnector://command?action=addservice&baseuri=http%3A%2F%2Fh%C3%B6st%3A8080%2F&action=setcookie&browser=Firefox";
                Exception exception;
                Assert.True(PipeClient.TrySendMessage(url, pipeName, out exception, 5000), exception?.ToString());
                Assert.Equal(url, Receive(received));

                // more messages than the pool's initial listeners: the pool must restock after each one
                for (var i = 0; i < PipeServer.DEFAULTINITIALLISTENERS + 3; i++)
                {
                    Assert.True(PipeClient.TrySendMessage("Show " + i, pipeName, out exception, 5000), exception?.ToString());
                    Assert.Equal("Show " + i, Receive(received));
                }

                Assert.Null(await PipeClient.SendMessageAsync("shutdown", pipeName, 5000));
                Assert.Equal("shutdown", Receive(received));
            }
        }

        [Fact]
        public async Task SendingToAPipeThatNobodyServesFailsAfterTheTimeout()
        {
            var pipeName = NewPipeName();
            var stopwatch = Stopwatch.StartNew();

            Exception exception;
            Assert.False(PipeClient.TrySendMessage("Close", pipeName, out exception, 1000));
            Assert.NotNull(exception);
            Assert.True(stopwatch.ElapsedMilliseconds >= 900, "gave up after " + stopwatch.ElapsedMilliseconds + " ms");

            Assert.NotNull(await PipeClient.SendMessageAsync("Close", pipeName, 1000));
        }
    }
}
