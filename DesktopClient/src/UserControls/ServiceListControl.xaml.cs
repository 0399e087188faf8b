/*
 * Shows a list of services. The constructor wraps the collection from
 * DesktopController.GetServicesCollection in a ServiceListViewModel and sets it as DataContext.
 * The Initialized handler is attached before InitializeComponent so it is in place when
 * initialization completes. It then subscribes to item changes of the lvServices list view. The
 * add button runs a dialog loop that calls DesktopController.Instance.AddService on confirmation,
 * and on failure it shows an error box and reopens the dialog.
 */
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DesktopClient.UserControls
{
    public partial class ServiceListControl : UserControl
    {
        #region Ctor
        public ServiceListControl()
        {
            Initialized += new EventHandler(Control_Initialized);
            InitializeComponent();

            // set the data context
            DataContext = new ServiceListViewModel(DesktopController.GetServicesCollection(connectIfNecessary: true, connectBrowsersOnly: false));
        }

        /// <summary>
        /// Casts Items to INotifyCollectionChanged so that changes to the displayed items reach
        /// ListView_ItemsCollectionChanged.
        /// </summary>
        void Control_Initialized(object sender, EventArgs e)
        {
            ((INotifyCollectionChanged)lvServices.Items).CollectionChanged += ListView_ItemsCollectionChanged;
        }

        void Control_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Events
        void ListView_ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested for an exact type match, so
        /// subclasses do not count, before its own descendants are searched. The first hit is
        /// returned, and null is returned when nothing matches.
        /// </summary>
        private static DependencyObject FindChildControl(DependencyObject parent, Type type)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (type.Equals(child.GetType()))
                {
                    return child;
                }

                child = FindChildControl(child, type);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }
        #endregion

        #region Button click handlers

        private async void btnAddService_Click(object sender, RoutedEventArgs e)
        {
            await AddService();
        }

        private async Task AddService()
        {
            // Starts from ServiceInfo.Empty. Later passes reuse dlg.Service, so a retried dialog
            // reopens with what the user last entered.
            IServiceInfo item = ServiceInfo.Empty;
            bool? result = null;

            do
            {
                var dlg = new ServiceInputDialog(item, true);
                result = dlg.ShowDialog();
                item = dlg.Service;

                // Only a true dialog result tries the add. Any other non-null result ends the loop
                // without adding.
                if (result == true)
                {
                    try
                    {
                        await DesktopController.Instance.AddService(item.Name, item.BaseUri, item.AutoStart);
                    }

                    catch (Exception ex)
                    {
                        HandleException($"Failed to add service", ex);
                        // Null keeps the do-while running, so the dialog reopens after the error
                        // box instead of discarding the input.
                        result = null;
                    }
                }
            }
            while (result == null);
        }
        #endregion

        #region Error handling

        /// <summary>
        /// Shows only ex.Message, without inner exceptions.
        /// </summary>
        private void HandleException(string message, Exception ex)
        {
            HandleException(message, ex.Message);
        }

        private void HandleException(string message, string detail)
        {
            // Passes the window hosting this control as owner, so the box is tied to that window.
            MessageBox.Show(Window.GetWindow(this), message + "\r\n" + detail, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion
    }
}
