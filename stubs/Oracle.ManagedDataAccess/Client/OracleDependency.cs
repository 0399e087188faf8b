// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;

namespace Oracle.ManagedDataAccess.Client
{
    public delegate void OnChangeEventHandler(object sender, OracleNotificationEventArgs eventArgs);

    /// <summary>
    /// A change-notification registration for a command. Here it is never registered, so it stays
    /// disabled and never raises <see cref="OnChange"/>.
    /// </summary>
    public sealed class OracleDependency
    {
        private OnChangeEventHandler onChange;

        public OracleDependency(OracleCommand command, bool isNotifiedOnce, long timeout, bool isPersistent)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The local port change notifications would be received on.
        /// </summary>
        public static int Port { get; set; }

        public string Id { get; private set; }

        /// <summary>
        /// Always false: a registration needs a server.
        /// </summary>
        public bool IsEnabled
        {
            get { return false; }
        }

        public bool QueryBasedNotification { get; set; }

        public event OnChangeEventHandler OnChange
        {
            add { onChange += value; }
            remove { onChange -= value; }
        }

        public void RemoveRegistration(OracleConnection connection)
        {
            throw NoOracleClient.Fail("OracleDependency.RemoveRegistration");
        }
    }
}
