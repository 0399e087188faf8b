using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Pipes;
using Obtavik.DesktopConnector.Common.Util;
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Models;
using Obtavik.DesktopConnector.DesktopClientLib.Util;
using DesktopClient.LegacyPlugin;
using Microsoft.Win32;
using Config = Obtavik.DesktopConnector.Common.Configuration.Config;
using ClientConfig = Obtavik.DesktopConnector.DesktopClientLib.Configuration.Config;

namespace DesktopClient
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Fields

        /// <summary>
        /// Listener for external (cross process) messages.
        /// </summary>
        private IMessageListener MessageListener;
        private CancellationTokenSource MessageQueueCTS;
        private WebsocketServer WsServer;

        #endregion

        #region Private Methods

        [STAThread]
        public static int Main(string[] args)
        {
            // Create the log writer
            CreateLogWriter();

            // Log which clipboard monitor is in use
            var startUpMessage = ClientConfig.UsePluginClipboardMonitor ? "Using plug-in ClipboardMonitor" : "Using built-in ClipboardListener";
            Trace.WriteLine(startUpMessage, "STARTING");

            using (var mutex = new MutexWrapper(Config.DESKTOPCLIENTMUTEXNAME, MutexWrapper.DEFAULTTIMEOUT))
            {
                if (mutex.OwnsHandle)
                {
                    var app = new App();
                    app.InitializeComponent();
                    Trace.WriteLine("DesktopClient starting");
                    SendMessageToMonitor("Starting");
                    var result = app.Run();
                    return result;
                }
                else
                {
                    Trace.WriteLine("DesktopClient process can not start, another process is running", "ERROR");
                    SendMessageToMonitor("Exiting");
                    return Config.EXITCODE_ALREADYRUNNING;
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Exit += App_Exit;

            // Determine if this is a background-only start
            var args = Environment.GetCommandLineArgs();
            var background = args.Any(x => x.Equals("--background", StringComparison.OrdinalIgnoreCase));
            Trace.WriteLine("DesktopClient background = " + background, "DEBUG");

            // Ensure that the app isn't shut down as a result of hiding all Windows
            ShutdownMode = background ? ShutdownMode.OnExplicitShutdown : ShutdownMode.OnMainWindowClose;

            RestClient.Configure(ClientConfig.UserAgent, Settings.DesktopId, Settings.SessionId);

            // Capture context for asynchronous actions
            DesktopController.SynchronizationContext = SynchronizationContext.Current;

            if (Settings.MessagingMode.Equals(MessagingMode.MessagingService) || Settings.MessagingMode.Equals(MessagingMode.Both))
            {
                Resume().DoNotWait();
            }

            if (Settings.MessagingMode.Equals(MessagingMode.Localhost) || Settings.MessagingMode.Equals(MessagingMode.Both))
            {
                WsServer = new WebsocketServer();
                WsServer.Start();
            }

            // Create and show the main Window if not running in background-only mode
            if (!background)
            {
                ShowMainWindow(bringToTop: true);
            }

            MessageQueueCTS = new CancellationTokenSource();
            StartMessageQueueHandler(MessageQueueCTS.Token);

            // Messages may be sent to this running instance via pipe
            MessageListener = new PipeServer(Config.DESKTOPCLIENTMESSAGEPIPENAME, true);
            MessageListener.MessageReceived += AddMessageToQueue;

            // Listen for system events related to hibernation/suspension
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        /// <summary>
        /// Handle system power mode event.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private async void SystemEvents_PowerModeChanged(object s, PowerModeChangedEventArgs e)
        {
            Trace.WriteLine("PowerModeChanged: " + e.Mode, "DEBUG");
            switch (e.Mode)
            {
                case PowerModes.Suspend:
                    await Suspend();
                    break;
                case PowerModes.Resume:
                    await Resume();
                    break;
            }
        }

        private async Task Suspend()
        {
            await Task.Run(() => DesktopController.DisconnectAll());
        }

        private async Task Resume()
        {
            if (Settings.MessagingMode.Equals(MessagingMode.MessagingService) || Settings.MessagingMode.Equals(MessagingMode.Both))
            {
                await Task.Run(() => StartDesktopController());
            }
        }

        private static async Task StartDesktopController()
        {
            await DesktopController.Instance.StartupAsync();

            // Updated connected services status and keep track of changes
            await DesktopController.Instance.TestConnectedServicesAsync();
        }

        /// <summary>
        /// Creates log writer instance.
        /// </summary>
        private static void CreateLogWriter()
        {
            LogWriterFactory.TryCreateLogWriter();
        }

        /// <summary>
        /// Gets application main window instance. Creates a new instance if not instantiated.
        /// </summary>
        /// <returns></returns>
        private MainWindow GetMainWindow()
        {
            if (MainWindow == null)
            {
                MainWindow = new MainWindow();
            }

            return (MainWindow)MainWindow;
        }

        private void ShowMainWindow(bool bringToTop, string tabName = null, string modalMessage = null)
        {
            if (!Dispatcher.CheckAccess())
            {
                Trace.WriteLine("App.ShowMainWindow Invoke", "DEBUG");
                Dispatcher.InvokeAsync(() => { ShowMainWindow(bringToTop, tabName, modalMessage); }, DispatcherPriority.Send);
                return;
            }

            Trace.WriteLine("App.ShowMainWindow START", "DEBUG");

            var mainWindow = GetMainWindow();
            mainWindow.Show();

            if (bringToTop)
            {
                BringToTop(mainWindow);
            }

            if (!string.IsNullOrEmpty(tabName))
            {
                mainWindow.ShowTab(tabName);
            }

            if (!string.IsNullOrEmpty(modalMessage))
            {
                mainWindow.ShowModal(modalMessage);
            }

            Trace.WriteLine("App.ShowMainWindow DONE", "DEBUG");
        }

        private async Task ShowMainWindowAsync(bool bringToTop, string tabName = null, string modalMessage = null)
        {
            // Force async action to ensure the caller can continue executing if/when the action is synchronous
            await Task.Yield();

            ShowMainWindow(bringToTop, tabName, modalMessage);
        }

        /// <summary>
        /// Brings <see cref="Window"/> to the top above other open <see cref="Window"/>s.
        /// </summary>
        /// <param name="window"></param>
        private static void BringToTop(Window window)
        {
            // Made visible, if it was hidden
            if (window.Visibility != Visibility.Visible)
            {
                window.Visibility = Visibility.Visible;
            }

            // Restore from minimized state
            window.WindowState = WindowState.Normal;

            // Show to front
            window.Activate();
            window.Topmost = true;
            window.Topmost = false;
        }

        private void ShowErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message)) return;

            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.InvokeAsync(() => { ShowErrorMessage(message); }, DispatcherPriority.Send);
                return;
            }

            Trace.WriteLine(message, "WARNING");
            MessageBox.Show(message, @"DesktopClient", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
        }

        private async Task ShowErrorMessageAsync(string message)
        {
            // Force async action to ensure the caller can continue executing if/when the action is synchronous
            await Task.Yield();

            ShowErrorMessage(message);
        }

        private void CloseApplication(int exitCode)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.InvokeAsync(() => { CloseApplication(exitCode); }, DispatcherPriority.Send);
                return;
            }

            Trace.WriteLine("DesktopClient.CloseApplication: exitCode=" + exitCode, "DEBUG");
            Current.Shutdown(exitCode);
        }

        /// <summary>
        /// Performs all maintainence required when closing the application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Perform any exit time cleanup
            Trace.WriteLine("Exiting " + Process.GetCurrentProcess().ProcessName, "INFO");

            // Stop handling incoming messages
            if (MessageQueueCTS != null)
            {
                MessageQueueCTS.Cancel();
                MessageQueueCTS.Dispose();
            }

            // Throw away the message listener
            if (MessageListener != null)
            {
                MessageListener.MessageReceived -= AddMessageToQueue;
                ((IDisposable)MessageListener).Dispose();
            }

            Trace.WriteLine($"{nameof(MessageListener)} Disposed", "VERBOSE");

            // Close the main window
            if (MainWindow != null)
            {
                MainWindow.Close();
            }

            // This should cause all API Services to shut things down.
            DesktopController.Instance.ShutDown();

            if (WsServer != null)
            {
                WsServer.Dispose();
            }

            Trace.WriteLine($"{nameof(WsServer)} Disposed", "VERBOSE");

            // Unsubscribe from system events
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
        }

        private void AddMessageToQueue(object sender, MessageReceivedEventArgs e)
        {
            MessageQueue.Instance.Enqueue(e);
        }

        private async Task HandleMessageQueue(CancellationToken cancellationToken = default(CancellationToken))
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var e = await MessageQueue.Instance.DequeueAsync(new MessageReceivedEventArgs(null), cancellationToken);
                Trace.WriteLine("App.HandleMessageQueue Received Message: " + (e.Message ?? "(null)"), "DEBUG");
                await HandleMessage(e);
            }
        }

        private void StartMessageQueueHandler(CancellationToken cancellationToken = default(CancellationToken))
        {
            Task.Run(() => HandleMessageQueue(cancellationToken));
        }

        private async Task HandleMessage(MessageReceivedEventArgs e)
        {
            if (e?.Message != null)
            {
                Trace.WriteLine("App.HandleMessage Processing Message: " + e.Message, "VERBOSE");

                switch (e.Message)
                {
                    case "ERROR":
                        NativeMethods.RaiseException(0xC0000005, 0, 0, IntPtr.Zero);
                        break;
                    case "Close":
                        CloseApplication(Config.EXITCODE_CLOSEREQUESTED);
                        break;
                    case "Show":
                        await ShowMainWindowAsync(bringToTop: true);
                        break;
                    default:
                        await ExecuteCommandAsync(e.Message);
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the given message to DesktopMonitor process, but waits at most 1 second.
        /// This is used after initialization has completed.
        /// </summary>
        /// <param name="message"></param>
        private static void SendMessageToMonitor(string message)
        {
            var thread = new Thread(
                () =>
                {
                    PipeClient.TrySendMessage(message, Config.DESKTOPMONITORMESSAGEPIPENAME, out _, 1000);
                });

            thread.Start();
        }

        private async Task ExecuteCommandAsync(string command)
        {
            bool handled = false, isServiceFault = false;
            string tabName = null, message = null;

            try
            {
                await CommandHandler.Execute(command);
                handled = true;
            }
            catch (ConflictingServiceException csex)
            {
                isServiceFault = true;
                tabName = "Services";
                message = CreateUserMessage(csex);
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            if (!handled)
            {
                if (isServiceFault)
                {
                    // Show the Services tab and the alert message overlaid on that tab if the user needs to fix connections
                    await ShowMainWindowAsync(bringToTop: true, tabName: tabName, modalMessage: message);
                }
                else
                {
                    await ShowErrorMessageAsync(message);
                }
            }
        }

        private static string CreateUserMessage(ConflictingServiceException csex)
        {
            const string msg = @"Cannot add the new connection because it conflicts with an existing connection to the same service.

To add the new connection, remove the service named
    ""{0}""
in the Services tab of the Desktop Connector GUI, then try again.

----------------------------------------------
New connection Url: {1}
Old connection Url: {2}";

            return string.Format(msg, csex.ConflictingService.Name, csex.NewService.BaseUri.AbsoluteUri, csex.ConflictingService.BaseUri.AbsoluteUri);
        }

        #region Interop

        /// <summary>
        /// Native interop methods for raising/handling exceptions.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = false)]
            public static extern void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, IntPtr lpArguments);
        }

        #endregion

        #endregion
    }
}
