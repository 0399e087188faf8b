/*
 * Reports that a service connection was added, removed or changed, identified by its service id.
 */
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    public class ServiceConnectionEventArgs : EventArgs
    {
        public enum Actions
        {
            ItemAdded,
            ItemRemoved,
            ItemChanged
        }

        public ServiceConnectionEventArgs(Guid serviceId, ServiceConnection item, Actions action)
        {
            ServiceId = serviceId;
            Action = action;
            Item = item;
        }

        public ServiceConnectionEventArgs(Guid serviceId, ServiceConnection item, Actions action, string propertyName, object value)
            : this(serviceId, item, action)
        {
            // The property name and value are kept only for ItemChanged; for added or removed
            // items they stay null even if they were passed in.
            if (action.Equals(Actions.ItemChanged))
            {
                PropertyName = propertyName;
                Value = value;
            }
        }

        /// <summary>
        /// All values are fixed at construction.
        /// </summary>
        public Guid ServiceId { get; private set; }
        public Actions Action { get; private set; }
        public ServiceConnection Item { get; private set; }
        public string PropertyName { get; private set; }
        public object Value { get; private set; }
    }
}
