/*
 * Shows the list of applications in a user control: the constructor wraps the collection from
 * DesktopController in a small view model and sets it as the DataContext, so XAML bindings reach
 * it through the Applications property.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;
using Obtavik.DesktopConnector.DesktopClientLib.Client;

#endregion

namespace DesktopClient.UserControls
{
    public partial class ApplicationListControl : UserControl
    {
        public ApplicationListControl()
        {
            this.InitializeComponent();

            DataContext = new ApplicationListViewModel(
                DesktopController.GetApplicationsCollection());
        }

        private void ApplicationsControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }

    public class ApplicationListViewModel
    {
        public ApplicationListViewModel(ApplicationsCollection data)
        {
            Applications = data;
        }

        /// <summary>
        /// The private setter means the collection reference is fixed once the view model is built.
        /// </summary>
        public ApplicationsCollection Applications { get; private set; }
    }
}
