using System.Collections.ObjectModel;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    /// <summary>
    /// The stored services as list items, kept in step by DesktopController
    /// </summary>
    public class ServicesCollection : ObservableCollection<ServiceListItem>
    {
    }

    /// <summary>
    /// The desktop applications that the plug-ins drive
    /// </summary>
    public class ApplicationsCollection : ObservableCollection<ApplicationInfo>
    {
        public ApplicationsCollection()
            : base(Config.SupportedApplications)
        {
        }
    }
}
