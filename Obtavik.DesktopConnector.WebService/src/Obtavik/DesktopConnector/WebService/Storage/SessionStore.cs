using System;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    /// <summary>
    /// Session storage
    /// </summary>
    public static class SessionStore
    {
        private static ISessionStore _instance = null;
        private static Type _type = null;
        private static readonly object _instanceLock = new object();

        /// <summary>
        /// Type of the underlying ISessionStore instance.   The type must implement the ISessionStore interface
        /// </summary>
        public static Type Type
        {
            get { return _type; }
            set
            {
                if (value != null &&
                    value != _type &&
                    typeof(ISessionStore).IsAssignableFrom(value))
                {
                    _type = value;
                    _instance = null;
                }
            }
        }

        /// <summary>
        /// The instance of the underlying session store.   Normally there is only one instance, but if there were multiple it shouldbe kept singleton here
        /// </summary>
        public static ISessionStore Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null && Type != null)
                    {
                        _instance = Activator.CreateInstance(Type) as ISessionStore;
                    }
                    return _instance;
                }
            }
        }
    }
}
