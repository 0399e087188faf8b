using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    /// <summary>
    /// Sends single messages to a <see cref="PipeServer"/>
    /// </summary>
    public static class PipeClient
    {
        /// <summary>
        /// Connects to the pipe within the timeout and writes the message
        /// </summary>
        /// <returns>true when the message was written, else false with the exception</returns>
        public static bool TrySendMessage(string message, string pipeName, out Exception exception, int timeoutMilliseconds)
        {
            exception = null;
            try
            {
                using (var pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    pipeStream.Connect(timeoutMilliseconds);
                    pipeStream.SendMessage(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("PipeClient could not send the message to " + pipeName + ": " + ex.Message, "WARNING");
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Connects to the pipe within the timeout and writes the message
        /// </summary>
        /// <returns>null when the message was written, else the exception</returns>
        public static async Task<Exception> SendMessageAsync(string message, string pipeName, int timeoutMilliseconds)
        {
            try
            {
                using (var pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out, PipeOptions.Asynchronous))
                {
                    await pipeStream.ConnectAsync(timeoutMilliseconds);
                    await pipeStream.SendMessageAsync(message);
                }
                return null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("PipeClient could not send the message to " + pipeName + ": " + ex.Message, "WARNING");
                return ex;
            }
        }
    }
}
