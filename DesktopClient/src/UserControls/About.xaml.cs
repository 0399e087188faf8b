/*
 * Code-behind for the About panel. It fills the product name and version text from the Version
 * helper and sets an update model as the data context. Link clicks and the update button open URLs
 * through Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using DesktopClient.Tools;

namespace DesktopClient.UserControls
{
    public partial class About : UserControl
    {
        public About()
        {
            InitializeComponent();
            DataContext = new UpdateDesktopConnectorModel(null);
            ProductNameTextBlock.Text = "OBTAVIK Desktop Connector " + Version.GetVersionName();
            VersionTextBlock.Text ="Version " + Version.GetVersion();
        }

        private void UpdateDesktopConnector_Click(object sender, RoutedEventArgs e)
        {
            Obtavik.DesktopConnector.DesktopClientLib.Configuration.UpdateDesktopClientInfo update = DataContext as Obtavik.DesktopConnector.DesktopClientLib.Configuration.UpdateDesktopClientInfo;
            // Nothing starts unless the DataContext is an UpdateDesktopClientInfo that has a
            // DownloadUrl.
            if (update != null && update.DownloadUrl != null)
            {
                Process.Start(update.DownloadUrl);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
