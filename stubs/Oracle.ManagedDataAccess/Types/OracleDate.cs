// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;

namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle DATE value. Only what the callers use: IsNull and Value. The default value is null.
    /// </summary>
    public struct OracleDate
    {
        private readonly bool hasValue;
        private readonly DateTime value;

        public OracleDate(DateTime value)
        {
            this.value = value;
            hasValue = true;
        }

        public bool IsNull
        {
            get { return !hasValue; }
        }

        public DateTime Value
        {
            get
            {
                if (!hasValue)
                {
                    throw NullValue.Fail("OracleDate");
                }
                return value;
            }
        }
    }
}
