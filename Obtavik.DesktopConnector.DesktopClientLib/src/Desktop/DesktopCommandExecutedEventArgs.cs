/*
 * Event data for an executed command; it forwards the service id and response message to
 * DesktopEventArgs and adds no members.
 */
using Obtavik.DesktopConnector.Common.Message;
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class DesktopCommandExecutedEventArgs : DesktopEventArgs
    {
        public DesktopCommandExecutedEventArgs(Guid serviceId, ResponseMessage responseMessage) : base(serviceId, responseMessage)
        {
        }
    }
}
