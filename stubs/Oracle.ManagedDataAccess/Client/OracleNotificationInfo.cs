// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// What a change notification is about (only the kinds the callers look at).
    /// </summary>
    public enum OracleNotificationInfo
    {
        Startup,
        Shutdown,
        Dereg,
        Insert,
        Delete,
        Update
    }
}
