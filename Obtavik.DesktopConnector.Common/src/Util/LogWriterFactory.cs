using System;
using System.Diagnostics;
using System.Reflection;

namespace Obtavik.DesktopConnector.Common.Util
{
    public static class LogWriterFactory
    {
        /// <summary>
        /// Sets up the log writer of the running program, named after its entry assembly
        /// </summary>
        /// <returns>false when no log can be written</returns>
        public static bool TryCreateLogWriter()
        {
            try
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                var name = entryAssembly != null ? entryAssembly.GetName().Name : Process.GetCurrentProcess().ProcessName;
                LogWriter.Setup(true, name);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Could not create the log writer: " + ex.Message, "ERROR");
                return false;
            }
        }
    }
}
