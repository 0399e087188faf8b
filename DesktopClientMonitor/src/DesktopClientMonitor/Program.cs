/*
 * Makes the monitor a single instance through a named mutex. The process that gets the mutex runs
 * the Windows Forms Monitor for the client executable. Later launches pass their arguments on to
 * the running instance instead. A "shutdown" argument is sent as a monitor command, and other
 * arguments go as client commands. The exit code is set to 1 when passing them on fails.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Util;

namespace DesktopClientMonitor
{
    static class Program
    {
        /// <summary>
        /// Resolved beside the assembly's own directory, so it does not depend on the working
        /// directory.
        /// </summary>
        private static string exeFilePath = Path.Combine(AssemblyHelper.AssemblyDirectory, "DesktopClient.exe");
        private static string processTitle = "OBTAVIK Desktop Connector";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LogWriterFactory.TryCreateLogWriter();

            using (var mutexWrapper = new MutexWrapper(Config.DESKTOPCLIENTMONITORMUTEXNAME, MutexWrapper.DEFAULTTIMEOUT))
            {
                // The mutex stays held for the whole using block, so it is held until
                // Application.Run returns and the monitor closes.
                var isOwningMutex = mutexWrapper.OwnsHandle;

                if (isOwningMutex)
                {
                    RunApplication(args);
                }
                else
                {
                    var success = SendDCCommands(args);
                    if (!success)
                    {
                        Environment.ExitCode = 1;
                    }
                }
            }
        }

        private static void RunApplication(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var monitor = new Monitor(exeFilePath, processTitle);
            // If Start returns false, no message loop runs and Main ends.
            if (monitor.Start(args))
            {
                Application.Run(monitor);
            }
        }

        private static bool SendDCCommands(string[] args)
        {
            // With null arguments nothing is sent and the exit code stays 0.
            if (args == null)
            {
                // If there are no args treat it as success.
                return true;
            }

            var cleanArgs = args.Where(x => x != null);
            // ToLower makes the match case-insensitive, so "Shutdown" counts. A shutdown argument
            // takes precedence, and no other arguments are sent.
            var hasShutDownCommand = cleanArgs.Any(x => x.ToLower() == "shutdown");

            if (hasShutDownCommand)
            {
                return Monitor.TrySendMonitorCommand("shutdown", 5000);
            }

            var failureMessage = "Could not send commands to the DesktopClient, please try Restarting OBTAVIK Desktop Connector!\r\n\r\nSee DesktopClientMonitor log for details";
            var result = Monitor.TrySendDCCommands(args, 5000);
            if (!result)
            {
                // The error box is shown only in the forwarding process, and Main then sets the
                // exit code to 1.
                MessageBox.Show(
                    failureMessage,
                    @"DesktopClientMonitor",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }

            return result;
        }

    }
}
