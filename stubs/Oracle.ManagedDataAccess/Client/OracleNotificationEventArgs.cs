// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;
using System.Data;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// The data of an <see cref="OracleDependency.OnChange"/> event. Nothing here raises that event;
    /// the public constructor lets tests build one by hand.
    /// </summary>
    public sealed class OracleNotificationEventArgs : EventArgs
    {
        public OracleNotificationEventArgs(OracleNotificationInfo info, DataTable details)
        {
            Info = info;
            Details = details ?? new DataTable();
        }

        public OracleNotificationInfo Info { get; private set; }

        /// <summary>
        /// One row per changed database row.
        /// </summary>
        public DataTable Details { get; private set; }
    }
}
