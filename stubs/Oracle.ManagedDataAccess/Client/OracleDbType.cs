// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// The Oracle column types the callers bind parameters as.
    /// </summary>
    public enum OracleDbType
    {
        Varchar2,
        NVarchar2,
        Clob,
        NClob,
        Blob,
        Int32,
        Decimal,
        Date,
        TimeStamp,
        Double,
        RefCursor
    }
}
