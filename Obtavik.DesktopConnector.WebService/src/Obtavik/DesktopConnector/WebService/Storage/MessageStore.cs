/*
 * Holds one lazily created IMessageStore. Its implementation type is chosen at runtime through
 * Type and is built by reflection with a parameterless constructor on the first read of Instance.
 */
using Obtavik.DesktopConnector.WebService.Models;
using System;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    /// <summary>
    /// holds the server message store object
    /// </summary>
    public static class MessageStore
    {
        private static IMessageStore _instance;
        private static Type _type;
        private static readonly object _instanceLock = new object();

        public static Type Type
        {
            get { return _type; }
            set
            {
                // Ignores null, unchanged and non-IMessageStore types. A new type discards the
                // current instance, so the next Instance read builds a fresh one.
                if (value != null && value != _type && typeof(IMessageStore).IsAssignableFrom(value))
                {
                    _instance = null;
                    _type = value;
                }
            }
        }

        public static IMessageStore Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null && Type != null)
                    {
                        _instance = Activator.CreateInstance(Type) as IMessageStore;
                    }
                    return _instance;
                }
            }
        }

    }
}
