/*
 * Backs one row of the service list, whose DataContext is a ServiceListItem that every action here
 * reads to find its service. A refresh click spins the refresh icon with a self-restarting
 * storyboard, reloads the item, auto-connects it when AutoStart is set and it is not connected,
 * then lets the spin stop. The Loaded handler builds the options icon's context menu in code, with
 * Connect, Disconnect, Edit and Delete entries whose enabled state or visibility come from
 * bindings. Connect and Disconnect call the shared DesktopController directly, while Edit and
 * Delete go through a dialog first. Failures appear in an error message box parented to the
 * hosting window.
 */
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using DesktopClient.CustomControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DesktopClient.UserControls
{
    /// <summary>
    /// Interaction logic for ServiceItemControl.xaml
    /// </summary>
    public partial class ServiceItemControl : UserControl
    {
        /// <summary>
        /// Shared icon fonts loaded from the application's resources folder; Connect, Edit and
        /// Delete use the first, Disconnect the second.
        /// </summary>
        private static FontFamily FontAwesome = new FontFamily(new Uri("pack://application:,,,/resources/"), "./#FontAwesome");
        private static FontFamily FontObtavikSymbols = new FontFamily(new Uri("pack://application:,,,/resources/"), "./#fendelor-obtavik-symbols");

        /// <summary>
        /// A Storyboard that begins again each time it completes, so the spin repeats for as long
        /// as the work runs. After RequestStop, the current one-second pass finishes and no new
        /// pass starts.
        /// </summary>
        private class StoryboardExt : Storyboard
        {
            /// <summary>
            /// Cleared once by RequestStop and never set back, so a stopped instance does not spin
            /// again. Each refresh creates a new instance.
            /// </summary>
            private bool _keepAlive = true;

            public StoryboardExt()
            {
                Completed += StoryBoard_Completed;
            }

            public void RequestStop()
            {
                _keepAlive = false;
            }

            /// <summary>
            /// Runs when a pass ends, and Begin starts the next pass on the same target.
            /// </summary>
            private void StoryBoard_Completed(object sender, EventArgs e)
            {
                if (_keepAlive)
                {
                    Begin();
                }
            }
        }

        public ServiceItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs on every Loaded event, so reloading the control replaces the menu with a
        /// freshly built one.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            //Context menu assign (has to be earliest here to allow for binding/converter etc. to function)
            editMenuIcon.ContextMenu = CreateContextMenu();
        }

        /// <summary>
        /// An exception escaping an async void handler would go to the UI thread's context rather
        /// than to a caller, so it is caught and shown here.
        /// </summary>
        private async void ServiceItemControl_Refresh_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await RefreshItem();
            }
            catch (Exception ex)
            {
                HandleException("Failed to refresh service", ex);
            }
        }

        /// <summary>
        /// The finally block stops the spin whether the reload or the auto-connect fails or
        /// succeeds, while exceptions still reach the caller. If DataContext is not a
        /// ServiceListItem, this only starts and stops the spin.
        /// </summary>
        private async Task RefreshItem()
        {
            //Refresh button was clicked
            var storyBoardExt = SpinControlStart(this.refreshIcon);
            try
            {
                var selectedItem = this.DataContext as ServiceListItem;

                if (selectedItem != null)
                {
                    // AutoStart and IsConnected are read after this call, so the auto-connect
                    // decision uses the reloaded values.
                    await selectedItem.RefreshPropertiesAsync(true);

                    //Auto-start connection
                    if (selectedItem.AutoStart && !selectedItem.IsConnected)
                    {
                        await DesktopController.Instance.ConnectToServiceAsync(selectedItem.ServiceId);
                    }
                }
            }
            finally
            {
                // SpinControlStart returns null when the icon element is null.
                if (storyBoardExt != null)
                {
                    storyBoardExt.RequestStop();
                }
            }
        }

        /// <summary>
        /// The IsEnabled bindings give only a path, so they resolve against the DataContext the
        /// menu items inherit once the menu is attached to editMenuIcon.
        /// </summary>
        private ContextMenu CreateContextMenu()
        {
            ContextMenu cm = new ContextMenu();
            cm.Background = Brushes.White;

            // Edit's Visibility follows the personal setting EnableEditServices through the
            // converter. Delete gets neither this binding nor an enabled binding, so it is always
            // shown and enabled.
            Binding binding = new Binding
            {
                Source = Settings.PersonalSettings,
                Path = new PropertyPath("EnableEditServices"),
                Converter = new BooleanToVisibleCollapsedConverter()
            };

            cm.Items.Add(CreateMenuItem("Connect", FontAwesome, "\xF00C", ctlConnect_Click, "CanConnect"));
            cm.Items.Add(CreateMenuItem("Disconnect", FontObtavikSymbols, "\xE001", ctlDisconnect_Click, "IsConnected"));
            cm.Items.Add(new Separator());
            var editMenu = CreateMenuItem("Edit", FontAwesome, "\xF044", ctlEditService_Click);
            BindingOperations.SetBinding(editMenu, VisibilityProperty, binding);
            cm.Items.Add(editMenu);
            var removeMenu = CreateMenuItem("Delete", FontAwesome, "\xF014", ctlRemoveService_Click);
            cm.Items.Add(removeMenu);
            return cm;
        }

        /// <summary>
        /// When isEnabledBindingProperty is null the entry stays enabled; otherwise its IsEnabled
        /// follows that property of the inherited DataContext.
        /// </summary>
        private MenuItem CreateMenuItem(string text, FontFamily iconFontFamily, string iconCharacter, Action<object, RoutedEventArgs> clickCallback, string isEnabledBindingProperty = null)
        {
            var menuItem = new MenuItem
            {
                Header = text,
                FontSize = 14,
                Icon = new TextBlock
                {
                    FontFamily = iconFontFamily,
                    FontSize = 16,
                    Text = iconCharacter
                }
            };
            // The lambda adapts the Action to the Click event's handler type, passing the menu
            // item on as sender.
            menuItem.Click += (s, e) => clickCallback(s, e);

            SetIsEnabledBinding(menuItem, isEnabledBindingProperty);
            SetIsEnabledStyle(menuItem);

            return menuItem;
        }

        private void SetIsEnabledBinding(MenuItem item, string bindingPropertyName)
        {
            if (item == null || string.IsNullOrEmpty(bindingPropertyName))
            {
                return;
            }

            var isEnabledBinding = new Binding(bindingPropertyName);

            BindingOperations.SetBinding(item, IsEnabledProperty, isEnabledBinding);
        }

        /// <summary>
        /// Wraps the item's current style in a derived one whose trigger sets Opacity to 0.3 while
        /// IsEnabled is false, so disabled entries appear faded.
        /// </summary>
        private static void SetIsEnabledStyle(MenuItem item)
        {
            if (item == null)
            {
                return;
            }

            // BasedOn keeps any existing style's setters, and a null item.Style leaves the new
            // style standing alone.
            var disabledStyle = new Style(typeof(MenuItem), item.Style);
            var disabledTrigger = new Trigger
            {
                Property = IsEnabledProperty,
                Value = false
            };
            var opacitySetter = new Setter(OpacityProperty, 0.3);
            disabledTrigger.Setters.Add(opacitySetter);
            disabledStyle.Triggers.Add(disabledTrigger);
            item.Style = disabledStyle;
        }

        private void ctlEditService_Click(object sender, RoutedEventArgs e)
        {
            ServiceListItem serviceInfo = DataContext as ServiceListItem;
            EditService(serviceInfo);
        }

        private void ctlRemoveService_Click(object sender, RoutedEventArgs e)
        {
            ServiceListItem serviceInfo = DataContext as ServiceListItem;
            RemoveService(serviceInfo);
        }

        /// <summary>
        /// The cast sits outside the try, so a DataContext that is not a ServiceListItem throws
        /// here. Connecting is attempted only from the Disconnected state, and a click in any other
        /// state does nothing.
        /// </summary>
        private async void ctlConnect_Click(object sender, RoutedEventArgs e)
        {
            ServiceListItem serviceInfo = (ServiceListItem)DataContext;

            if (serviceInfo.ServiceConnectionState.Equals(ServiceConnection.State.Disconnected))
            {
                try
                {
                    await DesktopController.Instance.ConnectToServiceAsync(serviceInfo.ServiceId);
                }
                catch (Exception ex)
                {
                    HandleException("Failed to connect service", ex);
                }
            }
        }

        /// <summary>
        /// Disconnects only from the Connected state, and a click in any other state does nothing.
        /// </summary>
        private void ctlDisconnect_Click(object sender, RoutedEventArgs e)
        {
            ServiceListItem serviceInfo = (ServiceListItem)DataContext;

            if (serviceInfo.ServiceConnectionState.Equals(ServiceConnection.State.Connected))
            {
                DesktopController.Instance.DisconnectService(serviceInfo.ServiceId);
            }
        }

        /// <summary>
        /// Opens the menu on a press of any mouse button, placed to the left of the icon. Marking
        /// the event handled stops it from bubbling to the parent row.
        /// </summary>
        private void editMenuIcon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var fe = (FrameworkElement)sender;
            if (fe.ContextMenu != null)
            {
                fe.ContextMenu.PlacementTarget = fe;
                fe.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
                fe.ContextMenu.IsOpen = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Handling the right-button release keeps the default right-click opening of the
        /// ContextMenu from running as well.
        /// </summary>
        private void editMenuIcon_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #region Service Item Control

        /// <summary>
        /// On confirmation, dialog.Service is converted to a ServiceInfo, and a conversion failure
        /// shows its error and saves nothing. After a save, RefreshItem reloads the row and may
        /// auto-connect it, and a failure in either step is reported as an update failure.
        /// </summary>
        private async void EditService(ServiceListItem selectedItem)
        {
            if (selectedItem == null)
            {
                HandleException("No service selected", "");
                return;
            }

            var dialog = new ServiceInputDialog(selectedItem, false);

            bool? result = dialog.ShowDialog();

            // ShowDialog yields null or false when the dialog is dismissed, and both skip the
            // update.
            if (result ?? false)
            {
                ServiceInfo serviceInfo;
                string serviceCreationError;
                if (!ServiceInfo.TryCreateServiceInfo(dialog.Service, out serviceInfo, out serviceCreationError))
                {
                    HandleException("Could not create a service from input values", serviceCreationError);
                    return;
                }

                try
                {
                    await DesktopController.AddOrUpdateServiceAsync(serviceInfo);

                    await RefreshItem();
                }
                catch (Exception ex)
                {
                    HandleException("Failed to update service", ex);
                }
            }
        }

        private async void RemoveService(ServiceListItem selectedItem)
        {
            if (selectedItem == null)
            {
                HandleException("No service selected", "");
            }
            else
            {
                // No is the default button, so pressing Enter cancels, and only an explicit Yes
                // removes the service.
                if (MessageBox.Show(Window.GetWindow(this), "Do you really want to remove service \"" + selectedItem.Name + "\"?", "Confirm Remove Service", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No).Equals(MessageBoxResult.Yes))
                {
                    try
                    {
                        await DesktopController.RemoveServiceAsync(selectedItem.ServiceId);
                    }
                    catch (Exception ex)
                    {
                        HandleException("Failed to remove service", ex);
                    }
                }
            }
        }

        #endregion

        private void HandleException(string message, Exception ex)
        {
            // Only the exception's Message is shown, so the stack trace and inner exceptions are
            // not displayed.
            HandleException(message, ex.Message);
        }

        private void HandleException(string message, string detail)
        {
            // Window.GetWindow makes the window hosting this control the owner of the box.
            MessageBox.Show(Window.GetWindow(this), message + "\r\n" + detail, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Rotates about the element's centre, taken from ActualWidth and ActualHeight at call
        /// time, and replaces any existing RenderTransform. For example, a 20x20 icon turns around
        /// (10,10), one full turn per second. Returns null for a null element.
        /// </summary>
        private static StoryboardExt SpinControlStart(FrameworkElement elem)
        {
            if (elem != null)
            {
                // Create a RotateTransform.  
                elem.RenderTransform = new RotateTransform(360, elem.ActualWidth / 2, elem.ActualHeight / 2);

                // Animate the RotateTransform.  
                DoubleAnimation da = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1));

                // Set the animation to target the Angle property.  
                Storyboard.SetTarget(da, elem);
                // This path reaches the Angle of the RotateTransform just assigned, and it
                // resolves only while RenderTransform remains a RotateTransform.
                Storyboard.SetTargetProperty(da, new PropertyPath("RenderTransform.Angle"));

                // Create a story board to apply the animation.  
                var sb = new StoryboardExt
                {
                    Children =
                    {
                        da
                    }
                };

                //Start the story board.  
                sb.Begin();

                return sb;
            }

            return null;
        }
    }
}
