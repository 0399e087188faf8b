using System;
using System.Collections.Generic;
using System.Linq;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// The stored services (Settings.ServiceStore), with an event for each change
    /// </summary>
    public static class ServiceInfoHandler
    {
        public static event ServiceInfoEventHandler ServiceInfoEvents;

        public static bool TryGet(Guid serviceId, out ServiceInfo serviceInfo)
        {
            return Settings.ServiceStore.TryGetValue(serviceId, out serviceInfo);
        }

        public static IList<ServiceInfo> GetServices()
        {
            return Settings.ServiceStore.Values.ToList();
        }

        /// <summary>
        /// Adds the service, or replaces the stored one with the same id
        /// </summary>
        public static bool TryAddOrReplace(ServiceInfo serviceInfo, out string message)
        {
            message = string.Empty;
            if (serviceInfo == null || serviceInfo.BaseUri == null)
            {
                message = "A service needs a base URI";
                return false;
            }

            ServiceInfo oldValue;
            var existed = TryGet(serviceInfo.ServiceId, out oldValue);
            Settings.ServiceStore.AddOrUpdate(serviceInfo.ServiceId, serviceInfo, (id, stored) => serviceInfo);
            var action = existed ? ServiceInfoEventArgs.Actions.ItemChanged : ServiceInfoEventArgs.Actions.ItemAdded;
            ServiceInfoEvents?.Invoke(null, new ServiceInfoEventArgs(serviceInfo.ServiceId, serviceInfo, action, oldValue));
            return true;
        }

        public static bool TryRemove(Guid serviceId, out string message)
        {
            ServiceInfo removed;
            var result = Settings.ServiceStore.TryRemove(serviceId, out removed);
            message = result ? string.Empty : "Could not remove the service " + serviceId;
            if (result && removed != null)
            {
                ServiceInfoEvents?.Invoke(null, new ServiceInfoEventArgs(serviceId, removed, ServiceInfoEventArgs.Actions.ItemRemoved));
            }
            return result;
        }
    }
}
