// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle CLOB. Here its text is held in memory (no server can supply it);
    /// built from a null string it is null.
    /// </summary>
    public sealed class OracleClob
    {
        private readonly string text;

        public OracleClob(string text)
        {
            this.text = text;
        }

        public bool IsNull
        {
            get { return text == null; }
        }

        public string Value
        {
            get
            {
                if (text == null)
                {
                    throw NullValue.Fail("OracleClob");
                }
                return text;
            }
        }
    }
}
