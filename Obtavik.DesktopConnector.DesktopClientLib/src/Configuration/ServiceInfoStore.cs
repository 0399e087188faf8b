using System;
using System.Linq;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// The stored services, kept in the settings file of the given name
    /// </summary>
    public class ServiceInfoStore : PersistentKeyedCollection<Guid, ServiceInfo>
    {
        public ServiceInfoStore(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The stored service whose base URI matches the given one
        /// </summary>
        public bool TryGet(Uri baseUri, out ServiceInfo serviceInfo)
        {
            serviceInfo = Values.FirstOrDefault(x => x.BaseUriMatches(baseUri));
            return serviceInfo != null;
        }

        public bool TryAdd(ServiceInfo serviceInfo, out string message)
        {
            message = TryAdd(serviceInfo) ? string.Empty : "A service with the id " + serviceInfo.ServiceId + " is stored already";
            return message.Length == 0;
        }

        public bool TryUpdate(ServiceInfo serviceInfo, out string message)
        {
            ServiceInfo stored;
            message = TryGetValue(serviceInfo.ServiceId, out stored) && TryUpdate(serviceInfo, stored)
                ? string.Empty
                : "The service " + serviceInfo.ServiceId + " is not stored";
            return message.Length == 0;
        }
    }
}
