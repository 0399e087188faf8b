using Obtavik.DesktopConnector.Common.Message;
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    /// <summary>
    /// A response of the desktop for a service (Guid.Empty: for every connected service)
    /// </summary>
    public class DesktopEventArgs : EventArgs
    {
        public DesktopEventArgs(Guid serviceId, ResponseMessage responseMessage)
        {
            ServiceId = serviceId;
            ResponseMessage = responseMessage;
        }

        public Guid ServiceId { get; private set; }

        public ResponseMessage ResponseMessage { get; private set; }
    }
}
