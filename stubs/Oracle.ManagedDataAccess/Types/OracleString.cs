// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle character value; built from a null string, or by default, it is null.
    /// Only what the callers use: IsNull and Value.
    /// </summary>
    public struct OracleString
    {
        private readonly bool hasValue;
        private readonly string value;

        public OracleString(string value)
        {
            this.value = value;
            hasValue = value != null;
        }

        public bool IsNull
        {
            get { return !hasValue; }
        }

        public string Value
        {
            get
            {
                if (!hasValue)
                {
                    throw NullValue.Fail("OracleString");
                }
                return value;
            }
        }
    }
}
