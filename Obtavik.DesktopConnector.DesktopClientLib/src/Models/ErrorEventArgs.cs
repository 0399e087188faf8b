/*
 * Carries an error or warning raised for a service, with an optional message and exception, and
 * formats them into one line.
 */
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Guid selectedServiceId, string message, Exception ex, Levels? level = null)
        {
            ServiceId = selectedServiceId;
            Message = message;
            Exception = ex;
            // Omitting the level makes it an error.
            Level = level ?? Levels.Error;
        }

        public Guid ServiceId { get; private set; }

        public Exception Exception { get; private set; }

        public string Message { get; private set; }

        public Levels Level { get; set; }

        public enum Levels
        {
            Warning,
            Error
        }

        public string GetMessage()
        {
            // Builds level, then message, then exception type and message, joined by colons, e.g.
            // "Warning: Timed out: IOException: Read failed"; an empty message or null exception
            // is skipped.
            string s = $"{Level}";
            if (!string.IsNullOrEmpty(Message))
            {
                s += $": {Message}";
            }

            if (Exception != null)
            {
                s += $": {Exception.GetType().Name}";
                s += $": {Exception.Message}";
            }

            return s;
        }
    }
}
