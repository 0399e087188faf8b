/*
 * Wraps a ServicesCollection for binding as Services, fixed at construction. It also exposes
 * Settings.PersonalSettings, which is read again on each access.
 */
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace DesktopClient.UserControls
{
    public class ServiceListViewModel
    {
        public ServiceListViewModel(ServicesCollection data)
        {
            Services = data;
        }

        public ServicesCollection Services { get; private set; }

        public PersonalSettings PersonalSettings { get { return Settings.PersonalSettings; } }
    }
}
