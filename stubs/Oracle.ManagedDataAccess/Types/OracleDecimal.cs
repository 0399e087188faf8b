// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle NUMBER value. Only what the callers use: IsNull and Value. The default value is null.
    /// </summary>
    public struct OracleDecimal
    {
        private readonly bool hasValue;
        private readonly decimal value;

        public OracleDecimal(decimal value)
        {
            this.value = value;
            hasValue = true;
        }

        public bool IsNull
        {
            get { return !hasValue; }
        }

        public decimal Value
        {
            get
            {
                if (!hasValue)
                {
                    throw NullValue.Fail("OracleDecimal");
                }
                return value;
            }
        }
    }
}
