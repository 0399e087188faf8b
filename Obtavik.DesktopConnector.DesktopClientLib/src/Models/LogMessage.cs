using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    /// <summary>
    /// An entry of the client's log list
    /// </summary>
    public class LogMessage
    {
        /// <summary>
        /// Ordered by detail: a list that keeps a level keeps the ones before it
        /// </summary>
        public enum Levels
        {
            Error,
            Warning,
            Info,
            Verbose,
            Debug
        }

        public LogMessage(Levels level, string message)
        {
            Time = DateTime.Now;
            Level = level;
            Message = message;
        }

        public DateTime Time { get; private set; }
        public Levels Level { get; private set; }
        public string Message { get; private set; }

        public string GetTraceMessage()
        {
            return Time.ToString("HH:mm:ss.fff") + " " + Level.ToString().ToUpperInvariant() + ": " + Message;
        }
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(LogMessage logMessage)
        {
            LogMessage = logMessage;
        }

        public LogMessage LogMessage { get; private set; }
    }
}
