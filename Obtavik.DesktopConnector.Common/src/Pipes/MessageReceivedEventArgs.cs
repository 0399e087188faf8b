using System;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    /// <summary>
    /// Carries one message read from a pipe
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
