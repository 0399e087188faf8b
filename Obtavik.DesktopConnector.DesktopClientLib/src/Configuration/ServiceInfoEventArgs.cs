/*
 * Describes a change to a service's configuration entry, or an error about it, keyed by service
 * id. ToString turns the event into a short display line.
 */
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public class ServiceInfoEventArgs : EventArgs
    {
        public enum Actions
        {
            ItemAdded,
            ItemRemoved,
            ItemChanged,
            ERROR
        }

        public ServiceInfoEventArgs(Guid serviceId, ServiceInfo item, Actions action)
        {
            ServiceId = serviceId;
            Action = action;
            Item = item;
        }
        /// <summary>
        /// OldValue is filled only by this overload; the other constructors leave it null.
        /// </summary>
        public ServiceInfoEventArgs(Guid serviceId, ServiceInfo item, Actions action, ServiceInfo oldValue) : this(serviceId, item, action)
        {
            OldValue = oldValue;
        }

        /// <summary>
        /// Message-based events leave Item and OldValue null.
        /// </summary>
        public ServiceInfoEventArgs(Guid serviceId, string message, Actions action)
        {
            ServiceId = serviceId;
            Action = action;
            Message = message;
        }

        public Guid ServiceId { get; private set; }
        public Actions Action { get; private set; }
        public ServiceInfo Item { get; private set; }
        public ServiceInfo OldValue { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            var r = "Service Info";

            // Message takes precedence over Item: with the message "timeout" the result is
            // "Service Info: timeout", and with neither set it is just "Service Info".
            if (!string.IsNullOrEmpty(Message))
            {
                r += ": " + Message;
            }
            else if (Item != null)
            {
                r += ": " + Item.BaseUrl;
            }

            return r;
        }
    }
}
