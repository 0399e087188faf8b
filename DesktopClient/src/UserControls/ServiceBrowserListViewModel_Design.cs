/*
 * Exposes an array of three browser entries that SampleBrowserInfo.CreateArray builds at
 * construction.
 */
namespace DesktopClient.UserControls
{
    public class ServiceBrowserListViewModel_Design
    {
        public ServiceBrowserListViewModel_Design()
        {
            BrowserInfoCollection = SampleBrowserInfo.CreateArray();
        }

        public SampleBrowserInfo[] BrowserInfoCollection { get; set; }
    }
}
