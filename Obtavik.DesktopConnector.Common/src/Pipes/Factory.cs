using System.IO.Pipes;
using Obtavik.DesktopConnector.Common.Configuration;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    internal static class Factory
    {
        /// <summary>
        /// Creates the asynchronous server end of a pipe that the listeners wait on
        /// </summary>
        /// <param name="pipeName"></param>
        /// <param name="pipeSecurity">The access rules, or null where the platform has none</param>
        /// <param name="maxServerInstances"></param>
        public static NamedPipeServerStream CreateNamedPipeServerStream(string pipeName, PipeSecurity pipeSecurity, int maxServerInstances)
        {
            var transmissionMode = Config.PIPEMESSAGEMODE == PipeMessageMode.Native ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte;

            if (pipeSecurity == null)
            {
                return new NamedPipeServerStream(pipeName, PipeDirection.In, maxServerInstances, transmissionMode, PipeOptions.Asynchronous);
            }

            return new NamedPipeServerStream(pipeName, PipeDirection.In, maxServerInstances, transmissionMode, PipeOptions.Asynchronous, 0, 0, pipeSecurity);
        }
    }
}
