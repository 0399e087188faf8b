/*
 * Manages one process-wide database change listener. It picks the implementation from the
 * configured database type, starts it on a background thread and relays its MessageStoreChanged
 * events through a static event. A static AutoResetEvent lets one start run at a time, and the
 * worker thread releases it when done. CheckStatus is the cheap entry point: it reports true when
 * database notification is turned off in config, already running, or started within the short
 * wait. StopNotification unhooks and discards the instance, so the next start builds a fresh one.
 */
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Models;
using Pelrizo.ElnAPI.DbUtil;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading;

namespace Obtavik.DesktopConnector.WebService.Storage
{

    /// <summary>
    /// Factory and management for all the MessageDatabaseListener implementations
    /// </summary>
    public static class MessageDatabaseListener
    {
        public static event MessageStoreChangedEventHandler MessageStoreChanged;

        public static IMessageDatabaseListener Instance { get; private set; }

        public static bool IsEnabled
        {
            get { return Instance != null && Instance.IsEnabled; }
        }

        private static IMessageDatabaseListener CreateInstance()
        {
            // Only Oracle yields a listener; SQL Server and any other type throw, and
            // StartNotificationWorker catches and traces that failure instead of passing it on.
            if (DbConfig.DatabaseType.Equals(DbConfig.DatabaseTypes.ORACLE))
                    return new MessageOracleDatabaseListener();
            if (DbConfig.DatabaseType.Equals(DbConfig.DatabaseTypes.SQLSERVER))
                    throw new System.NotImplementedException("MessageSqlServerDatabaseListener is not implemented");

            throw new ConfigurationErrorsException("Invalid database type, cannot create MessageDatabaseListener");
        }

        /// <summary>
        /// Starts signalled so the first start request passes straight through; it is reset on each
        /// successful WaitOne and set again by the worker's finally.
        /// </summary>
        static AutoResetEvent startStopEvent = new AutoResetEvent(true);
        public static bool TryStartNotification(bool forceRestart)
        {
            Trace.WriteLine(string.Format("MessageDatabaseListener.TryStartNotification: forceRestart={0}", forceRestart), "VERBOSE");
            BackgroundStartNotification(forceRestart);
            // The result is read after at most about one second of waiting on the worker, so false
            // can mean the listener is still starting rather than failed.
            return IsEnabled;
        }

        static void BackgroundStartNotification(bool forceRestart)
        {
            // A forced restart waits as long as needed for the gate, while a plain start gives up
            // after 100 ms if another start holds it and silently skips starting.
            if ((forceRestart || !IsEnabled) && startStopEvent.WaitOne(forceRestart ? Timeout.Infinite : 100))
            {
                // start the enabling off in the background; the worker opens the gate again when it is done
                Thread thread = null;
                try
                {
                    thread = new Thread(new ThreadStart(() =>
                    {
                        try { StartNotificationWorker(forceRestart); }
                        finally { startStopEvent.Set(); }
                    }));
                    thread.IsBackground = true;
                    thread.Start();
                    // Join only bounds the wait; if the worker runs longer, it keeps running in
                    // the background and still releases the gate when it finishes.
                    thread.Join(1000); // give the thread some time to get started. 
                }
                catch (Exception)
                {
                    // If the thread was never created or never started, no finally will release
                    // the gate, so it is released here; a live thread still owns it.
                    if (thread == null || !thread.IsAlive)
                        startStopEvent.Set();
                    throw;
                }
            }
        }

        static void StartNotificationWorker(bool forceRestart)
        {
            if (Instance != null)
            {
                // A forced restart tears the old instance down first, which also sets Instance to
                // null so a new one is created below.
                if (forceRestart)
                    StopNotification();
                else if (Instance.IsEnabled)
                    return;
            }

            try
            {

                // Instance is non-null here only when it exists but is not enabled, so the
                // existing listener is reused and just started again.
                if (Instance == null)
                {
                    Instance = CreateInstance();
                    Trace.WriteLine("MessageDatabaseListener created Instance: " + Instance.GetType().FullName, "VERBOSE");
                    Instance.MessageStoreChanged += Instance_MessageStoreChanged;
                }

                Trace.WriteLine("MessageDatabaseListener starting Instance: " + Instance.GetType().FullName, "VERBOSE");
                Instance.TryStartNotification(forceRestart);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MessageDatabaseListener failed to start notification: " + ex.Message); // not managed by trace switch
            }
        }

        public static bool StopNotification()
        {
            return StopNotification(10000);
        }

        public static bool StopNotification(int waitTimeout)
        {
            try
            {
                if (Instance != null)
                {
                    Trace.WriteLine("MessageDatabaseListener stopping notification", "VERBOSE");
                    Instance.StopNotification(waitTimeout);
                    Instance.MessageStoreChanged -= Instance_MessageStoreChanged;
                    Instance = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MessageDatabaseListener failed to stop notification: " + ex.Message); // not managed by trace switch
            }
            // Returns true when nothing is listening, including when Instance was already null or
            // the stop threw.
            return !IsEnabled;
        }

        public static bool CheckStatus()
        {
            // Evaluated left to right, so a start is only attempted when notification is
            // configured on and not already enabled.
            if (!Config.UseDatabaseNotification || IsEnabled || TryStartNotification(false))
            {
                return true;
            }
            return false;
        }

        static void Instance_MessageStoreChanged(object source, MessageStoreChangedEventArgs e)
        {
            if (MessageStoreChanged != null)
            {
                MessageStoreChanged(source, e);
            }
            else
            {
                Trace.WriteLine("MessageDatabaseListener.Instance_MessageStoreChanged Noone: is listening" + e.Action, "WARNING");
            }
        }
    }
}
