// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;

namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// Builds the exception thrown when the value of a null Oracle value is read.
    /// </summary>
    internal static class NullValue
    {
        public static InvalidOperationException Fail(string typeName)
        {
            return new InvalidOperationException("This " + typeName + " is null; check IsNull before reading Value.");
        }
    }
}
