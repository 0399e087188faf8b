using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public interface IServiceInfo
    {
        Guid ServiceId { get; set; }
        string Name { get; set; }
        Uri BaseUri { get; set; }
        bool AutoStart { get; set; }
    }
}
