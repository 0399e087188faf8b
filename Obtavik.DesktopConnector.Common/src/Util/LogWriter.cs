using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Obtavik.DesktopConnector.Common.Configuration;

namespace Obtavik.DesktopConnector.Common.Util
{
    /// <summary>
    /// How much is written to the log: each level also writes the ones before it
    /// </summary>
    public enum LogLevel
    {
        None,
        Error,
        Warning,
        Info,
        Verbose,
        Debug
    }

    /// <summary>
    /// A trace listener that writes one log file per program, in the user's application folder.
    /// The code logs with Trace.WriteLine(message, category); the category decides the level.
    /// </summary>
    public class LogWriter : TraceListener
    {
        public const string LOGFOLDERNAME = "Logs";

        private static LogWriter _instance;
        private readonly object _lock = new object();

        /// <summary>
        /// The level read from the appSetting "LogLevel", Info when there is none
        /// </summary>
        public static LogLevel LogLevel { get; set; } = new AppSettingsReader().GetValue("LogLevel", LogLevel.Info);

        private readonly string _filePath;

        private LogWriter(string filePath) : base(Path.GetFileNameWithoutExtension(filePath))
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Registers the log writer of this program with <see cref="Trace"/>, once
        /// </summary>
        /// <param name="enabled">false writes no log</param>
        /// <param name="applicationName">The name of the log file</param>
        public static void Setup(bool enabled, string applicationName)
        {
            if (!enabled || _instance != null)
            {
                return;
            }

            var folder = Config.GetUserAppFolderPath(LOGFOLDERNAME);
            Directory.CreateDirectory(folder);
            _instance = new LogWriter(Path.Combine(folder, applicationName + ".log"));
            Trace.Listeners.Add(_instance);
            Trace.WriteLine(applicationName + " started, log level " + LogLevel, "STARTING");
        }

        private static LogLevel GetLevel(string category)
        {
            switch ((category ?? string.Empty).ToUpperInvariant())
            {
                case "ERROR":
                    return LogLevel.Error;
                case "WARNING":
                    return LogLevel.Warning;
                case "VERBOSE":
                    return LogLevel.Verbose;
                case "DEBUG":
                    return LogLevel.Debug;
                default:
                    return LogLevel.Info;
            }
        }

        public override void WriteLine(string message, string category)
        {
            if (GetLevel(category) <= LogLevel)
            {
                Append((category ?? "INFO").ToUpperInvariant(), message);
            }
        }

        public override void Write(string message, string category)
        {
            WriteLine(message, category);
        }

        public override void WriteLine(string message)
        {
            WriteLine(message, null);
        }

        public override void Write(string message)
        {
            WriteLine(message, null);
        }

        private void Append(string category, string message)
        {
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}", DateTime.Now, Environment.CurrentManagedThreadId, category, message, Environment.NewLine);
            lock (_lock)
            {
                try
                {
                    File.AppendAllText(_filePath, line);
                }
                catch (IOException)
                {
                    // another process holds the file for a moment; the line is lost rather than the program
                }
            }
        }
    }
}
