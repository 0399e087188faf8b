using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// The About tab's update offer: the given download URL, else the one the stored services offer
    /// </summary>
    public class UpdateDesktopConnectorModel : UpdateDesktopClientInfo
    {
        public UpdateDesktopConnectorModel(string downloadUrl)
            : base(downloadUrl)
        {
        }
    }
}
