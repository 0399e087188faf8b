// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Builds the exception thrown by every member that would have to talk to an Oracle server.
    /// </summary>
    internal static class NoOracleClient
    {
        public static NotSupportedException Fail(string action)
        {
            return new NotSupportedException("No Oracle client here: " + action
                + " needs an Oracle database, but this build only has a compile stand-in for Oracle.ManagedDataAccess.");
        }
    }
}
