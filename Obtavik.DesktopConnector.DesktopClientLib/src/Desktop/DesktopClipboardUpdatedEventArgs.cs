/*
 * Event data for a clipboard update, passing the service id and response message unchanged to
 * DesktopEventArgs and adding nothing.
 */
using Obtavik.DesktopConnector.Common.Message;
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class DesktopClipboardUpdatedEventArgs : DesktopEventArgs
    {
        public DesktopClipboardUpdatedEventArgs(Guid serviceId, ResponseMessage responseMessage) : base(serviceId, responseMessage)
        {
        }
    }
}
