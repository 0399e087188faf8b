/*
 * Carries one event from a SignalR connection: the service id, an event type, and either a text
 * payload or a notification message.
 */
using System;
using Obtavik.DesktopConnector.Common.Message;

namespace Obtavik.DesktopConnector.DesktopClientLib.Communication
{
    public class SignalREventArgs : EventArgs
    {
        public enum EventType
        {
            /// <summary>
            /// Only the first value is pinned to 0; the rest follow in declaration order.
            /// </summary>
            ConnectionState = 0,
            NotificationSent,
            NotificationReceived,
            NotificationError,
            ConnectionError,
            Error,
            Warning,
            Info,
            Verbose,
            Debug
        }

        private SignalREventArgs()
        {
        }

        /// <summary>
        /// Both public constructors pass through here, and each leaves null the payload it does not
        /// take, either NotificationMessage or Data.
        /// </summary>
        private SignalREventArgs(Guid serviceId, EventType type, NotificationMessage notificationMessage, string data)
        {
            ServiceId = serviceId;
            Type = type;
            NotificationMessage = notificationMessage;
            Data = data;
        }

        public SignalREventArgs(Guid serviceId, EventType type, string data)
            : this(serviceId, type, null, data)
        {
        }

        public SignalREventArgs(Guid serviceId, EventType type, NotificationMessage notificationMessage)
            : this(serviceId, type, notificationMessage, null)
        {
        }

        /// <summary>
        /// All properties are set only during construction and cannot change afterwards.
        /// </summary>
        public Guid ServiceId { get; private set; }

        public EventType Type { get; private set; }

        public string Data { get; private set; }

        public NotificationMessage NotificationMessage { get; private set; }
    }
}
