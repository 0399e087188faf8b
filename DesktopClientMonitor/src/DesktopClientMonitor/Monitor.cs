/*
 * Runs as a WinForms application context that launches a desktop client process, sends it startup
 * commands over a named pipe, and shows a tray icon with show, restart, exit and help items. Start
 * launches the client, then listens on the monitor pipe: "shutdown" sets ExitRequested and stops
 * the client, and any other text becomes a tooltip. Stopping sends "Close" to the client and
 * starts a background thread that kills it if it is still running after PROCESSCLOSETIMEOUT. When
 * the client exits, process_Exited either ends the application or starts a new client, depending
 * on ExitRequested. Cleanup, hooked to ThreadExit, disposes the listener, kills any client left
 * and disposes the tray icon.
 */
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Pipes;
using Obtavik.DesktopConnector.Common.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DesktopClientMonitor
{
    internal class Monitor : ApplicationContext
    {
        /// <summary>
        /// Milliseconds that KillDesktopClient sleeps after "Close" before checking the client and
        /// killing it. It is static and writable, so a change affects every instance.
        /// </summary>
        public static int PROCESSCLOSETIMEOUT = 10000;

        /// <summary>
        /// Kept from Start so the same commands are sent again to every newly started client,
        /// including after a restart.
        /// </summary>
        private string[] _startupCommands;

        /// <summary>
        /// The desktop client process monitor
        /// </summary>

        #region ctor
        public Monitor(string processExePath, string processTitle)
        {
            this.ProcessExePath = processExePath;
            this.ProcessTitle = processTitle;
        }
        #endregion ctor

        #region public interface
        /// <summary>
        /// On failure, Cleanup runs at once and false is returned. The pipe server and the tray
        /// icon are set up only after the client has started and accepted the startup commands.
        /// </summary>
        public bool Start(string[] args)
        {
            _startupCommands = args;
            // Cleanup runs when this context raises ThreadExit.
            this.ThreadExit += Cleanup;

            if (TryStartDesktopClient())
            {
                // Created only after a successful start, so monitor-pipe messages are handled only
                // while a client was started.
                MessageListener = new PipeServer(Config.DESKTOPMONITORMESSAGEPIPENAME);
                MessageListener.MessageReceived += this.HandleMessage;
                this.TrayIcon.Visible = true;
                return true;
            }

            // No listener exists yet on this path, so Cleanup only kills a started process and
            // disposes the tray icon.
            Cleanup(this, EventArgs.Empty);
            return false;
        }
        #endregion public interface

        #region private properties
        public string ProcessExePath { get; private set; }
        /// <summary>
        /// For example, "C:\app\Client.exe" gives "Client".
        /// </summary>
        private string ProcessName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.ProcessExePath);
            }
        }
        public string ProcessTitle { get; private set; }
        private Process Process { get; set; }
        private TrayIcon _trayIcon;
        /// <summary>
        /// Creates the icon lazily on first access, so this getter never returns null. Any null
        /// check made through it is always true, and reading it creates the icon.
        /// </summary>
        private TrayIcon TrayIcon
        {
            get
            {
                if (this._trayIcon == null)
                {
                    this._trayIcon = new TrayIcon(
                        Properties.Resources.App,
                        new[]
                        {
                            new TrayIcon.MenuItem("show", "Show " + this.ProcessTitle, this.showWindowMenuItem_Click),
                            new TrayIcon.MenuItem("restart", "Restart", this.restartMenuItem_Click),
                            new TrayIcon.MenuItem("exit", "Exit", this.exitMenuItem_Click),
                            new TrayIcon.MenuItem("help", "Help", this.helpMenuItem_Click)
                        },
                        true
                    );
                }
                return this._trayIcon;
            }
        }
        #endregion private properties

        #region private methods
        /// <summary>
        /// Called after the old client has exited. If no new client can be started, the whole
        /// monitor exits rather than running with no client.
        /// </summary>
        private void ReStart()
        {
            // try start a new client
            // if that fails then quit the monitor
            if (!TryStartDesktopClient())
            {
                Application.Exit();
            }
        }
        /// <summary>
        /// Callers only see a bool. Exceptions from StartDesktopClient, such as another client
        /// holding the mutex or the client not reaching input idle, are caught here, traced and
        /// shown in a message box. Each startup command gets a 5000 ms send timeout.
        /// </summary>
        private bool TryStartDesktopClient()
        {
            try
            {
                this.Process = StartDesktopClient();
                Trace.WriteLine("Started new DesktopClient", "INFO");
                this.TrayIcon.ShowToolTip("OBTAVIK Desktop Connector", "Started", ToolTipIcon.Info, 10000);
                if (TrySendDCCommands(_startupCommands, 5000))
                {
                    return true;
                }
                else
                {
                    var e = "Could not send startup commands to the DesktopClient, please try again to start OBTAVIK Desktop Connector!\r\n\r\nIf this fails, see DesktopClientMonitor log for details";
                    MessageBox.Show(e, "DesktopClientMonitor", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            catch (Exception ex)
            {
                var msg = "Could not start a Desktop Connector DesktopClient\r\n\r\n" + ex.Message;
                Trace.WriteLine(msg, "ERROR");
                MessageBox.Show(msg, "DesktopClientMonitor", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
        }
        /// <summary>
        /// Decides what happens once a client has stopped: true ends the application, false starts
        /// a new client through ReStart.
        /// </summary>
        private void ExitOrRestart(bool exitRequested)
        {
            if (exitRequested)
            {
                Trace.WriteLine("Exiting DesktopClientMonitor", "INFO");
                Application.Exit();
            }
            else
            {
                Trace.WriteLine("Restarting DesktopClient", "INFO");
                ReStart();
            }
        }
        private void Cleanup(object sender, EventArgs e)
        {
            if (this.MessageListener != null)
            {
                this.MessageListener.MessageReceived -= this.HandleMessage;
                this.MessageListener.Dispose();
                Trace.WriteLine("MessageListener Disposed", "VERBOSE");
            }

            // TryKill returns early if the process has already exited or its id cannot be read.
            if (this.Process != null)
            {
                TryKill(this.Process);
            }

            if (this.TrayIcon != null) this.TrayIcon.Dispose();
        }
        private IMessageListener MessageListener { get; set; }
        /// <summary>
        /// Set by the "shutdown" message and the Exit menu item. It is read when the client exits,
        /// and by StopDesktopClient, to choose between exiting and restarting.
        /// </summary>
        private bool ExitRequested;

        /// <summary>
        /// Launches the client with "--background" and no window, then waits up to 30000 ms for
        /// input idle. It throws if another client cannot be made to give up the mutex, or if idle
        /// is not reached.
        /// </summary>
        private Process StartDesktopClient()
        {
            bool noExistingClientRunning = EnsureNoDesktopClientRunning();
            if (!noExistingClientRunning)
            {
                throw new InvalidOperationException("Another DesktopClient process is running");
            }

            Process process = new Process();
            process.StartInfo.FileName = this.ProcessExePath;
            process.StartInfo.Arguments = "--background";
            process.StartInfo.CreateNoWindow = true;
            // Without this, Exited would not be raised, and process_Exited would never exit or
            // restart.
            process.EnableRaisingEvents = true;
            process.Exited += process_Exited;
            process.Start();
            bool inputIdle = process.WaitForInputIdle(30000);
            if (!inputIdle)
            {
                throw new ApplicationException("The DesktopClient process did not start correctly");
            }
            return process;
        }

        /// <summary>
        /// Uses the client's named mutex as a sign that a client is running. If the wrapper owns it
        /// at once, no client is running. Otherwise the running client is sent "Close" over its
        /// pipe, and the method waits up to millisecondsTimeout (default 5000 ms) to take
        /// ownership.
        /// </summary>
        private static bool EnsureNoDesktopClientRunning(int millisecondsTimeout = 5000)
        {
            bool success;
            using (var mw = new MutexWrapper(Config.DESKTOPCLIENTMUTEXNAME, MutexWrapper.DEFAULTTIMEOUT))
            {
                success = mw.OwnsHandle;
                if (!success)
                {
                    //- send close command to the running client .. 
                    TrySendDCCommand("Close", 1000);
                    success = mw.GetOwnership(millisecondsTimeout);
                }
            }

            return success;
        }

        /// <summary>
        /// The exit or restart normally happens later, in process_Exited, when the client quits.
        /// ExitOrRestart is called directly only when the client is already gone.
        /// </summary>
        async private Task StopDesktopClient()
        {
            var msg = ExitRequested ? "Stopping..." : "Restarting...";
            this.TrayIcon.ShowToolTip("OBTAVIK Desktop Connector", msg, ToolTipIcon.Info, 10000);
            // A null Process gives -1 through SafeGetId, and an exited one gives -1 here, so both
            // count as already stopped.
            var id = SafeHasExited(this.Process) ? -1 : SafeGetId(this.Process);
            if (id < 0)
            {
                // DesktopClient already stopped.
                this.ExitOrRestart(ExitRequested);
                return;
            }

            // id is known to be at least 0 here, so the thread is always created. The lambda reads
            // ExitRequested when the thread runs, not at this point.
            var threadKill = id < 0 ? null : new System.Threading.Thread(() => KillDesktopClient(id, ExitRequested));
            // The kill thread starts only after the Close send finishes or fails, which can take
            // up to 7000 ms. So the client's grace period is that time plus PROCESSCLOSETIMEOUT.
            await SendDCCommandAsync("Close");
            if(threadKill != null){
                // A background thread does not keep the process alive if the application ends
                // during the sleep.
                threadKill.IsBackground = true;
                threadKill.Start();
            }
        }
        /// <summary>
        /// Runs on the kill thread. It looks the client up again by id after the sleep and kills it
        /// only if that id still resolves to a process that has not exited.
        /// </summary>
        private void KillDesktopClient(int processId, bool exitRequested)
        {
            System.Threading.Thread.Sleep(PROCESSCLOSETIMEOUT);
            try
            {
                Process process = null;
                if (TryGetProcessById(processId, out process) && !SafeHasExited(process))
                {
                    var msg = "Timeout while waiting for the Desktop Connector DesktopClient to exit, trying to kill the process, ID = " + processId;
                    Trace.WriteLine(msg, "WARNING");
                    TryKill(process);
                }
                // The handle that was looked up is disposed even when nothing was killed;
                // SafeDispose ignores null.
                SafeDispose(process);
            }
            catch (Exception ex2)
            {
                var msg2 = "Unexpected error: " + ex2.Message;
                Trace.WriteLine(msg2, "ERROR");
                MessageBox.Show(msg2, "DesktopClientMonitor", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Any unexpected error ends the monitor. This runs on the kill thread, not on the
                // UI thread.
                this.ExitOrRestart(true);
            }
        }

        /// <summary>
        /// The tray icon is disposed through the field, not the property, because the lazy getter
        /// would create a new icon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._trayIcon != null)
                    this._trayIcon.Dispose();
                if (this.Process != null)
                    this.Process.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion private methods

        #region static
        /// <summary>
        /// Sends one command to the pipe that Start listens on.
        /// </summary>
        public static bool TrySendMonitorCommand(string command, int timeOutMilliSeconds = 1000)
        {
            return _trySendCommand(command, Config.DESKTOPMONITORMESSAGEPIPENAME, timeOutMilliSeconds);
        }
        public static bool TrySendDCCommand(string command, int timeOutMilliSeconds = 1000)
        {
            return _trySendCommand(command, Config.DESKTOPCLIENTMESSAGEPIPENAME, timeOutMilliSeconds);
        }

        /// <summary>
        /// A null or empty command counts as success and nothing is sent. Otherwise the result of
        /// PipeClient.TrySendMessage is returned, and a failure is traced with the exception's
        /// message.
        /// </summary>
        private static bool _trySendCommand(string command, string pipeName, int timeOutMilliSeconds = 1000)
        {
            if (string.IsNullOrEmpty(command))
                return true;

            Trace.WriteLine("DesktopClientMonitor sends command \"" + command + "\"", "INFO");
            Exception ex;
            var success = PipeClient.TrySendMessage(command, pipeName, out ex, timeOutMilliSeconds);
            if(!success)
            {
                Trace.WriteLine("DesktopClientMonitor failed to send command : " + ex.Message, "ERROR");
            }
            return success;
        }

        /// <summary>
        /// Sends the commands in order and stops at the first failure; a null array counts as
        /// success. For example, with ["A", "", "B"], the empty entry is skipped as a success and A
        /// and B are sent.
        /// </summary>
        public static bool TrySendDCCommands(string[] commands, int timeOutMilliSeconds = 1000)
        {
            if (commands == null)
                return true;

            for (var i = 0; i < commands.Length; i++){
                var c = commands[i];
                if (!TrySendDCCommand(c, timeOutMilliSeconds)){
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Send failures come back as an exception value and are only traced, so callers carry on
        /// whether or not the client got the message. The timeout is 7000 ms.
        /// </summary>
        async private Task SendDCCommandAsync(string message)
        {
            Trace.WriteLine("DesktopClientMonitor sending message \"" + message + "\"", "INFO");
            var ex = await PipeClient.SendMessageAsync(
                message,
                Config.DESKTOPCLIENTMESSAGEPIPENAME,
                7000);
            if (ex != null)
            {
                Trace.WriteLine("DesktopClientMonitor failed to send message : " + ex.Message, "ERROR");
            }
        }
        #endregion static

        #region event handlers

        /// <summary>
        /// Null messages are ignored. "shutdown" is matched in any letter case.
        /// </summary>
        private void HandleMessage(object sender, MessageReceivedEventArgs e)
        {
            if (e.Message == null)
                return;

            System.Diagnostics.Trace.WriteLine("Received PipeStream Message: " + e.Message, "VERBOSE");
            if (e.Message.ToLower() == "shutdown")
            {
                // Set before stopping, so that StopDesktopClient and process_Exited choose exit
                // over restart.
                this.ExitRequested = true;
                StopDesktopClient().ConfigureAwait(false);
            }
            else
            {
                this.TrayIcon.ShowToolTip("OBTAVIK Desktop Connector", e.Message, ToolTipIcon.Info, 10000);
            }
        }

        async private void showWindowMenuItem_Click(object sender, EventArgs e)
        {
            await SendDCCommandAsync("Show");
        }
        async private void restartMenuItem_Click(object sender, EventArgs e)
        {
            // ExitRequested is left as it is, so the client's exit normally leads to ReStart.
            await StopDesktopClient();
        }
        async private void exitMenuItem_Click(object sender, EventArgs e)
        {
            this.ExitRequested = true;
            await StopDesktopClient();
        }
        private void helpMenuItem_Click(object sender, EventArgs e)
        {
            var folder = AssemblyHelper.EntryAssemblyDirectory;
            // The help file is looked for in the entry assembly's directory.
            var fn = Path.Combine(folder, "DesktopConnectorHelp.chm");
            Help.ShowHelp(null, fn);
        }

        // For debugging only
        async private void sendMessageMenuItem_Click(object sender, EventArgs e)
        {
            // Neither this handler nor sendErrorMenuItem_Click is added to the menu built in
            // TrayIcon.
            await SendDCCommandAsync("TEST");
        }
        async private void sendErrorMenuItem_Click(object sender, EventArgs e)
        {
            await SendDCCommandAsync("ERROR");
        }
        /// <summary>
        /// Handles the exit of a started client. The handler is unsubscribed before anything else,
        /// and the Process object is disposed at the end.
        /// </summary>
        void process_Exited(object sender, EventArgs e)
        {
            var p = sender as Process;
            p.Exited -= process_Exited;
            switch (p.ExitCode)
            {
                // Only logged: the monitor neither exits nor restarts, so it keeps running without
                // a client it started.
                case Config.EXITCODE_ALREADYRUNNING:
                    Trace.WriteLine("DesktopClient exited: EXITCODE_ALREADYRUNNING", "INFO");
                    break;
                case Config.EXITCODE_CLOSEREQUESTED:
                    Trace.WriteLine("DesktopClient exited: EXITCODE_CLOSEREQUESTED", "INFO");
                    this.ExitOrRestart(this.ExitRequested);
                    break;
                default:
                    Trace.WriteLine("DesktopClient exited: exit code=" + p.ExitCode, "INFO");
                    // Any other exit code, crashes included, is handled like a requested close.
                    this.ExitOrRestart(this.ExitRequested);
                    break;
            }
            p.Dispose();
        }

        #endregion event handlers

        /// <summary>
        /// Returns false, instead of throwing, when no process has that id.
        /// </summary>
        private static bool TryGetProcessById(int processId, out Process process)
        {
            process = null;
            try
            {
                process = Process.GetProcessById(processId);
                return process != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// -1 stands for a null process or an id that cannot be read; callers treat it as nothing
        /// to kill.
        /// </summary>
        private static int SafeGetId(Process process)
        {
            if (process == null)
                return -1;
            try
            {
                return process.Id;
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// A null process or an error counts as not exited, so callers go on to try the id.
        /// </summary>
        private static bool SafeHasExited(Process process)
        {
            if (process == null)
                return false;
            try
            {
                return process.HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private static void SafeDispose(Process process)
        {
            if (process == null)
                return;
            try
            {
                process.Dispose();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// An exited process or an id that cannot be read counts as success. Otherwise the kill
        /// goes through _TryKill with up to maxTries attempts.
        /// </summary>
        private static bool TryKill(Process process, int maxTries = 2)
        {
            if (SafeHasExited(process))
            {
                return true;
            }

            var id = SafeGetId(process);
            if (id < 0)
            {
                return true;
            }

            return _TryKill(id, process, maxTries);
        }
        /// <summary>
        /// Reopens the process by id for each retry; a process that no longer exists counts as
        /// success.
        /// </summary>
        private static bool TryKill(int processId, int maxTries = 2)
        {
            Process process;
            if (!TryGetProcessById(processId, out process))
            {
                return true;
            }

            if (SafeHasExited(process))
            {
                SafeDispose(process);
                return true;
            }

            return _TryKill(processId, process, maxTries);
        }
        /// <summary>
        /// Each attempt kills and disposes the process, then checks whether the id still resolves.
        /// If it does, the method waits 1 s and retries through TryKill(int) with one try fewer.
        /// For example, with maxTries = 2: one attempt, a sleep, a second attempt, then an error
        /// box and false.
        /// </summary>
        private static bool _TryKill(int processId, Process process, int maxTries = 2)
        {
            {
                Trace.WriteLine("DesktopClientMonitor.TryKill(process ID=" + processId + ")", "VERBOSE");
                Exception lastException = null;
                try
                {
                    process.Kill();
                    process.Dispose();
                }
                catch (Exception ex)
                {
                    lastException = ex;
                }
                // Disposes again in case Kill threw before the first Dispose was reached.
                SafeDispose(process);
                if (!TryGetProcessById(processId, out process))
                {
                    return true;
                }
                SafeDispose(process);
                if ((--maxTries) > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    return TryKill(processId, maxTries);
                }
                else
                {
                    // Reports the last exception from Kill if there was one; otherwise it reports
                    // that the id still resolves to a running process.
                    var msg = "Could not stop the Desktop Connector DesktopClient process: " + (lastException != null ? lastException.Message : "the process is still running");
                    Trace.WriteLine(msg, "ERROR");
                    MessageBox.Show(msg, "DesktopClientMonitor", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
        }
    }
}
