/*
 * Event data for an error carried in a response message; it only forwards the service id and
 * message to DesktopEventArgs.
 */
using Obtavik.DesktopConnector.Common.Message;
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class DesktopErrorEventArgs : DesktopEventArgs
    {
        public DesktopErrorEventArgs(Guid serviceId, ResponseMessage responseMessage) : base(serviceId, responseMessage)
        {
        }
    }
}
