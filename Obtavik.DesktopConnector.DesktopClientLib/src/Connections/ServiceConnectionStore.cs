/*
 * Holds one ServiceConnection per service id in a thread-safe dictionary, and makes concurrent
 * GetOrAdd callers for the same id end up with the same instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    public class ServiceConnectionStore
    {
        private ConcurrentDictionary<Guid, ServiceConnection> _dictionary;

        public ServiceConnectionStore()
        {
            _dictionary = new ConcurrentDictionary<Guid, ServiceConnection>();
        }

        /// <summary>
        /// ConcurrentDictionary returns a point-in-time copy, so later adds or removes do not
        /// appear in a collection already obtained.
        /// </summary>
        public ICollection<ServiceConnection> Values => _dictionary.Values;

        public bool TryGetValue(Guid serviceId, out ServiceConnection value)
        {
            return _dictionary.TryGetValue(serviceId, out value);
        }

        public bool ContainsKey(Guid serviceId)
        {
            return _dictionary.ContainsKey(serviceId);
        }

        public ServiceConnection GetOrAdd(Guid serviceId, out bool itemAdded)
        {
            // If another thread adds the id between the lookup and TryAdd, TryAdd fails and the
            // loop retries. It then returns that thread's instance and discards the one created
            // here. itemAdded is true only for the caller whose add succeeded.
            while (true)
            {
                ServiceConnection existing;
                if (_dictionary.TryGetValue(serviceId, out existing))
                {
                    itemAdded = false;
                    return existing;
                }

                ServiceConnection created = ServiceConnection.CreateInstance(serviceId);
                if (_dictionary.TryAdd(serviceId, created))
                {
                    itemAdded = true;
                    return created;
                }
            }
        }

        public bool TryRemove(Guid serviceId, out ServiceConnection value)
        {
            return _dictionary.TryRemove(serviceId, out value);
        }

        /// <summary>
        /// Convenience overload that discards the removed connection.
        /// </summary>
        public bool TryRemove(Guid serviceId)
        {
            ServiceConnection value;
            return TryRemove(serviceId, out value);
        }
    }
}
