/*
 * Watches the DC_MESSAGES table through Oracle change notification and turns each reported row
 * change into a MessageStoreChanged event carrying the message reloaded from the database.
 * Starting opens a connection, registers a dependency on a select over the table, and attaches
 * Dependency_OnChange only if the registration becomes enabled. Stopping removes the registration
 * and drops the dependency. Start and stop share a per-instance AutoResetEvent so they do not
 * overlap. A database startup, shutdown or deregistration notice stops the listener, and a later
 * start through the static manager can register again.
 */
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Models;
using Pelrizo.ElnAPI.DbUtil;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Threading;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public class MessageOracleDatabaseListener : IMessageDatabaseListener
    {
        /// <summary>
        /// Numeric change states matched in ToMessageStoreAction when the state value is not an
        /// OracleNotificationInfo.
        /// </summary>
        private const int RowInsertedState = 1;
        private const int RowDeletedState = 16;
        private const int RowUpdatedState = 32;

        public event MessageStoreChangedEventHandler MessageStoreChanged;
        /// <summary>
        /// Signalled initially; held while a registration is created or removed, and released in
        /// each finally.
        /// </summary>
        AutoResetEvent startStopEvent = new AutoResetEvent(true);

        internal MessageOracleDatabaseListener()
        {
        }

        /// <summary>
        /// Return the Oracle dependency id of the current listener, 
        /// this will be different for each start/stop of the dependency
        /// </summary>
        public string DependencyId
        {
            get { return DependencyObject == null ? null : DependencyObject.Id; }
        }

        public bool IsEnabled
        {
            get { return DependencyObject != null && DependencyObject.IsEnabled; }
        }

        /// <summary>
        /// Null whenever the listener is not registered; IsEnabled and DependencyId both read it.
        /// </summary>
        OracleDependency DependencyObject { get; set; }

        public bool TryStartNotification()
        {
            return TryStartNotification(false);
        }

        public bool TryStartNotification(bool forceRestart)
        {
            // A non-forced call on an already enabled dependency returns at once without touching
            // the gate.
            if (DependencyObject != null)
            {
                if (forceRestart)
                    StopNotification();
                else if (DependencyObject.IsEnabled)
                    return true;
            }
            // Waits up to 100 ms; if another start or stop holds the gate longer, no registration
            // is attempted and the current IsEnabled is returned.
            bool acquired = startStopEvent.WaitOne(100);
            // Another thread finished registering while this one waited, so the gate is released
            // and that registration is kept.
            if (acquired && IsEnabled)
                startStopEvent.Set();
            if (acquired && !IsEnabled)
            {
                try
                {

                    // Bind an Oracle connection
                    using (OracleConnection connection = DbConfig.ClientImpl.CreateDBConnection() as OracleConnection)
                    {
                        Trace.WriteLine("MessageOracleDatabaseListener registering query...", "VERBOSE");

                        connection.Open();

                        // AddRowid puts row ids into the change details, which Dependency_OnChange
                        // uses to reload each changed row.
                        using (OracleCommand command = new OracleCommand("select * from DC_MESSAGES", connection))
                        {
                            // Create the Oracle dependency object
                            command.AddRowid = true;

                            // A negative configured port leaves the client's port setting as it
                            // is; OracleDependency.Port is static and applies to every dependency
                            // in the process.
                            if (Config.DatabaseNotificationPort > -1)
                            {
                                OracleDependency.Port = Config.DatabaseNotificationPort;
                                Trace.WriteLine(String.Format("MessageOracleDatabaseListener using port: {0}", Config.DatabaseNotificationPort), "VERBOSE");
                            }

                            // The flags ask for repeated rather than one-time notification and a
                            // non-persistent registration.
                            DependencyObject = new OracleDependency(command, false, 150000, false);

                            DependencyObject.QueryBasedNotification = false; // DatabaseListener depends on getting Insert events, not Changed events

                            // register this notification registration
                            command.ExecuteNonQuery();

                            // The registration may not show as enabled right after
                            // ExecuteNonQuery, so one 200 ms pause is allowed before treating it
                            // as failed.
                            if (!IsEnabled)
                                Thread.Sleep(200);
                            Trace.WriteLine("MessageOracleDatabaseListener.IsEnabled: " + IsEnabled, "VERBOSE");
                            if (IsEnabled)
                            {

                                Trace.WriteLine("MessageOracleDatabaseListener: Query Registered", "VERBOSE");
                                Trace.WriteLine("MessageOracleDatabaseListener.DependencyId: " + DependencyId, "VERBOSE");

                                // Create Event handler
                                DependencyObject.OnChange += Dependency_OnChange;
                            }
                            else
                            {
                                Trace.WriteLine("MessageOracleDatabaseListener: Registration failed", "ERROR");
                                // A failed registration is removed and discarded, so IsEnabled
                                // stays false and a later call can try again.
                                SafeRemoveRegistration(DependencyObject, connection);
                                DependencyObject = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception leaves the listener disabled; the finally below still reopens
                    // the gate so later starts are not blocked.
                    DependencyObject = null;
                    Trace.WriteLine("MessageOracleDatabaseListener: Failed to start: " + ex.Message, "ERROR");
                }
                finally
                {
                    startStopEvent.Set();
                }
            }
            return IsEnabled;
        }

        public bool StopNotification()
        {
            return StopNotification(10000);
        }

        public bool StopNotification(int waitTimeout)
        {
            if (DependencyObject != null)
            {
                // On timeout nothing is removed and a warning is traced, so the return value
                // reflects the still-enabled dependency.
                if (startStopEvent.WaitOne(waitTimeout)) // wait to be sure there is no start/stop in progress
                {
                    try
                    {

                        // Checked again after taking the gate, because a start or stop that held
                        // it may have changed DependencyObject meanwhile.
                        if (DependencyObject != null)
                        {
                            // Bind an Oracle connection
                            using (OracleConnection connection = DbConfig.ClientImpl.CreateDBConnection() as OracleConnection)
                            {
                                connection.Open();
                                SafeRemoveRegistration(DependencyObject, connection);
                                DependencyObject.OnChange -= Dependency_OnChange;
                                DependencyObject = null;
                            }
                        }
                        Trace.WriteLine("MessageOracleDatabaseListener: Stopped notification", "VERBOSE");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("MessageOracleDatabaseListener.StopNotification exception: " + ex.Message, "ERROR");
                    }
                    finally
                    {
                        startStopEvent.Set();
                    }
                }
                else
                {
                    Trace.WriteLine("MessageOracleDatabaseListener.StopNotification: Timeout while waiting for access", "WARNING");
                }
            }
            return !IsEnabled;
        }

        /// <summary>
        /// Removal errors are traced and swallowed, so both the stop path and the failed-start path
        /// still go on to clear the dependency.
        /// </summary>
        private static void SafeRemoveRegistration(OracleDependency dependencyObject, OracleConnection con)
        {
            if (dependencyObject != null)
            {
                try
                {
                    dependencyObject.RemoveRegistration(con);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("MessageOracleDatabaseListener.SafeRemoveRegistration: Could not remove registration: " + ex.Message, "ERROR");
                }
            }
        }

        private void Dependency_OnChange(object sender, OracleNotificationEventArgs e)
        {
            Trace.WriteLine("Table change notification event is raised", "VERBOSE");

            // On a startup or shutdown notice the listener stops and clears its dependency instead
            // of raising message events.
            if (e.Info.Equals(OracleNotificationInfo.Startup) || e.Info.Equals(OracleNotificationInfo.Shutdown))
            {
                // Connection to the Database has been shut down, make sure we are no longer notified
                Trace.WriteLine("MessageOracleDatabaseListener: Database is shutting down, stopping: " + e.Info.ToString(), "WARNING");
                StopNotification();
                // Cleared again after StopNotification, because a stop that times out on the gate
                // leaves DependencyObject set.
                DependencyObject = null;
                return;
            }

            if (e.Info.Equals(OracleNotificationInfo.Dereg))
            {
                Trace.WriteLine("MessageOracleDatabaseListener: Registration was removed, stopping: " + e.Info.ToString(), "WARNING");
                StopNotification();
                DependencyObject = null;
                return;
            }

            // With no subscribers the detail rows are not read at all, so no database lookups are
            // made.
            if (MessageStoreChanged != null)
            {
                using (DbConnection connection = DbConfig.ClientImpl.CreateDBConnection())
                {
                    foreach (DataRow change in e.Details.Rows)
                    {
                        // Column 1 of each detail row is read as the change state and column 2 as
                        // the row id used for the lookup.
                        MessageStoreAction action = ToMessageStoreAction(change.ItemArray[1]);
                        string rowId = change.ItemArray[2].ToString();

                        Message storedMessage = ElnDbHelper.GetMessageByRowId(connection, rowId);

                        // Rows for which the lookup returns null raise no event, so subscribers
                        // only ever receive messages that could be read back.
                        if (storedMessage != null)
                        {
                            MessageStoreChangedEventArgs args = new MessageStoreChangedEventArgs(action, storedMessage);
                            OnMessageStoreChanged(args);
                        }
                    }
                }
            }
        }

        private void OnMessageStoreChanged(MessageStoreChangedEventArgs e)
        {
            if (MessageStoreChanged != null)
            {
                Trace.WriteLine("Raising MessageStoreChanged event: " + e.Action + " " + e.Message.MessageId.ToString(), "VERBOSE");
                MessageStoreChanged(this, e);
            }
        }

        /// <summary>
        /// For example, an integer state of 1 gives Add, 16 gives Remove and 32 gives Update; a
        /// null state becomes 0 and gives Unknown.
        /// </summary>
        private MessageStoreAction ToMessageStoreAction(object stateObject)
        {
            if (stateObject is OracleNotificationInfo)
            {
                switch ((OracleNotificationInfo)stateObject)
                {
                    case OracleNotificationInfo.Insert:
                        return MessageStoreAction.Add;
                    case OracleNotificationInfo.Delete:
                        return MessageStoreAction.Remove;
                    case OracleNotificationInfo.Update:
                        return MessageStoreAction.Update;
                }
            }
            int state = stateObject as int? ?? 0;
            switch (state)
            {
                case RowInsertedState:
                    return MessageStoreAction.Add;
                case RowDeletedState:
                    return MessageStoreAction.Remove;
                case RowUpdatedState:
                    return MessageStoreAction.Update;
            }
            return MessageStoreAction.Unknown;
        }
    }
}
