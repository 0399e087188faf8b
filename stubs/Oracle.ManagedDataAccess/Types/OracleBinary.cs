// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle RAW value; built from a null array, or by default, it is null.
    /// Only what the callers use: IsNull and Value.
    /// </summary>
    public struct OracleBinary
    {
        private readonly bool hasValue;
        private readonly byte[] value;

        public OracleBinary(byte[] value)
        {
            this.value = value;
            hasValue = value != null;
        }

        public bool IsNull
        {
            get { return !hasValue; }
        }

        public byte[] Value
        {
            get
            {
                if (!hasValue)
                {
                    throw NullValue.Fail("OracleBinary");
                }
                return value;
            }
        }
    }
}
