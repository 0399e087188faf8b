using System.Linq;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// Where a newer desktop client can be downloaded: the given URL, else the Windows download of the first
    /// stored service that offers one
    /// </summary>
    public class UpdateDesktopClientInfo
    {
        private readonly string _downloadUrl;

        public UpdateDesktopClientInfo(string downloadUrl)
        {
            _downloadUrl = downloadUrl;
        }

        public string DownloadUrl
        {
            get
            {
                return _downloadUrl ?? ServiceInfoHandler.GetServices()
                    .Select(x => x.GetServiceConfig().DesktopClientWindowsDownloadUri)
                    .Where(x => x != null)
                    .Select(x => x.AbsoluteUri)
                    .FirstOrDefault();
            }
        }
    }
}
