using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace DesktopConnector.Tests
{
    public class MonitorTests
    {
        /// <summary>
        /// Needs a display (the README runs the tests under xvfb-run). DesktopClient.exe is not there to start,
        /// so the monitor must end in its own message box, with the reason in its log.
        /// </summary>
        [Fact]
        public void TheMonitorStartsAndReportsThatTheDesktopClientCouldNotStart()
        {
            var dataHome = Path.Combine(Path.GetTempPath(), "dcmonitor-" + Guid.NewGuid().ToString("N"));
            var logFile = Path.Combine(dataHome, "OBTAVIK", "OBTAVIK Desktop Connector", "Logs", "DesktopClientMonitor.log");
            var startInfo = new ProcessStartInfo("mono", "DesktopClientMonitor.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            startInfo.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;

            using (var process = Process.Start(startInfo))
            {
                try
                {
                    var log = string.Empty;
                    for (var i = 0; i < 300 && !log.Contains("Could not start a Desktop Connector DesktopClient") && !process.HasExited; i++)
                    {
                        Thread.Sleep(100);
                        log = File.Exists(logFile) ? File.ReadAllText(logFile) : string.Empty;
                    }

                    Assert.False(process.HasExited, "the monitor ended before its message box: " + (process.HasExited ? process.StandardError.ReadToEnd() : ""));
                    Assert.Contains("STARTING: DesktopClientMonitor started", log);
                    Assert.Contains("ERROR: Could not start a Desktop Connector DesktopClient", log);
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    Directory.Delete(dataHome, true);
                }
            }
        }
    }
}
