using System.Windows.Media;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// A desktop application that the plug-ins drive, as the client lists it
    /// </summary>
    public class ApplicationInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string ApplicationKey { get; set; }
        public ImageSource Icon { get; set; }
    }
}
