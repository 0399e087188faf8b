/*
 * Drives the main window. It binds the minimize and close system commands, uses the personal
 * settings as its data context, lets the header drag the window and opens a help file from the
 * entry assembly's directory. A modal message is shown by setting its text, turning on the
 * ModalControl adorner and disabling the tabs. The CloseModal event from ModalContent bubbles to
 * ModalContentControl_OnCloseModal, which reverses both steps. Tabs can be selected by their
 * x:Name or by index.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using System;
using Obtavik.DesktopConnector.Common.Util;

namespace DesktopClient
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public EventHandler Load { get; private set; }

        /// <summary>
        /// Defaults to Visible, and the setter is private, so only this class can change it.
        /// </summary>
        static public readonly DependencyProperty ServicesVisibleProperty =
            DependencyProperty.Register("ServicesVisible", typeof(Visibility), typeof(MainWindow),
                new FrameworkPropertyMetadata(Visibility.Visible));
        public Visibility ServicesVisible
        {
            get { return (Visibility) GetValue(ServicesVisibleProperty); }
            private set { SetValue(ServicesVisibleProperty, value); }
        }

        public MainWindow()
        {
            InitializeComponent();

            // Add bindings for commands that the window can intercept
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindow));
            // Bindings in the window resolve against the personal settings object.
            DataContext = Settings.PersonalSettings;
        }
        protected override void OnInitialized(EventArgs e)
        {
            Loaded += OnLoaded;
            base.OnInitialized(e);
        }
        void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        private void MainWindowHeaderBackground_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        #region Modal Dialog Management
        public void ShowTab(string tabName)
        {
            for (var i = 0; i < MainWindowTabs.Items.Count; i++)
            {
                // Items that are not TabItems, or whose Name differs, are skipped. Only the first
                // match is selected, and no match leaves the selection unchanged.
                if (!(MainWindowTabs.Items[i] is TabItem tabItem) || tabItem.Name != tabName)
                {
                    continue;
                }

                ShowTab(i);
                break;
            }
        }

        public void ShowTab(int index)
        {
            try
            {
                // Any exception from this assignment is caught and discarded, so the caller is
                // never told whether the tab changed.
                MainWindowTabs.SelectedIndex = index;
            }
            catch (Exception exception)
            {
                //For now, we will fail gracefully
            }
        }

        public void ShowModal(string message)
        {
            ModalControlText.Text = message;
            ShowModal();
        }

        private void ShowModal()
        {
            ModalControl.IsAdornerVisible = true;
            // Disabling the tabs keeps the user from switching tabs while the message shows, and
            // HideModal enables them again.
            MainWindowTabs.IsEnabled = false;
        }

        private void HideModal()
        {
            ModalControl.IsAdornerVisible = false;
            MainWindowTabs.IsEnabled = true;
        }

        private void ModalContentControl_OnCloseModal(object sender, RoutedEventArgs e)
        {
            //Generic as Custom handling of CloseModal events happens in otherwindows
            HideModal();
        }

        #endregion

        private void ButtonHelp_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help file is expected beside the entry assembly, and any failure to open it
                // is shown in a message box with the exception text instead of propagating.
                string helpPath = Path.Combine(AssemblyHelper.EntryAssemblyDirectory, "DesktopConnectorHelp.chm");
                System.Windows.Forms.Help.ShowHelp(null, helpPath);
            }
            catch (Exception exception)
            {
                MessageBox.Show("Could not open help file\r\n" + exception.Message);
            }


        }

        private void ButtonTemp2_OnClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("A message box is shown!");
        }
    }
}
