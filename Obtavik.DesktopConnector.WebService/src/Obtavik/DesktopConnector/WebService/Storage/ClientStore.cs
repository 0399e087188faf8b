/*
 * Holds one lazily created IClientStore whose concrete class is chosen at runtime through Type,
 * and re-raises that instance's ClientStoreChanged events through a static event. Subscribers
 * therefore stay attached when the instance is replaced. Setting a new Type unhooks and drops the
 * current instance, and the next read of Instance builds a fresh one with the parameterless
 * constructor and hooks it.
 */
using Obtavik.DesktopConnector.WebService.Models;
using System;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public static class ClientStore
    {
        public static event ClientStoreChangedEventHandler ClientStoreChanged;

        private static IClientStore _instance = null;
        private static Type _type = null;
        private static readonly object _instanceLock = new object();

        public static Type Type
        {
            get { return _type; }
            set
            {
                // Null, the current type and types that do not implement IClientStore are ignored,
                // so a bad assignment leaves the existing store in place.
                if (value != null &&
                    value != _type &&
                    typeof(IClientStore).IsAssignableFrom(value))
                {
                    if (_instance != null)
                    {
                        _instance.ClientStoreChanged -= Instance_ClientStoreChanged;
                        _instance = null;
                    }
                    _type = value;
                }
            }
        }

        public static IClientStore Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null && Type != null)
                    {
                        _instance = Activator.CreateInstance(Type) as IClientStore;
                        _instance.ClientStoreChanged += Instance_ClientStoreChanged;
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Forwards the original source, so listeners see which store instance raised the change.
        /// </summary>
        private static void Instance_ClientStoreChanged(object source, ClientStoreChangedEventArgs e)
        {
            if (ClientStoreChanged != null)
                ClientStoreChanged(source, e);
        }
    }
}
