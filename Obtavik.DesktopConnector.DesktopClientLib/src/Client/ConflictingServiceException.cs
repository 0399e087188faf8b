using System;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    /// <summary>
    /// A new service cannot be added beside a stored one that is the same service under another address
    /// </summary>
    public class ConflictingServiceException : Exception
    {
        public ConflictingServiceException(ServiceInfo conflictingService, ServiceInfo newService)
            : base("The service " + newService.BaseUri + " conflicts with the stored service \"" + conflictingService.Name + "\" (" + conflictingService.BaseUri + ")")
        {
            ConflictingService = conflictingService;
            NewService = newService;
        }

        public ServiceInfo ConflictingService { get; private set; }

        public ServiceInfo NewService { get; private set; }
    }
}
