// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// A connection that keeps its connection string but can never be opened.
    /// </summary>
    public sealed class OracleConnection : DbConnection
    {
        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return string.Empty; }
        }

        public override string ServerVersion
        {
            get { throw NoOracleClient.Fail("reading OracleConnection.ServerVersion"); }
        }

        /// <summary>
        /// Always closed, since <see cref="Open"/> never succeeds.
        /// </summary>
        public override ConnectionState State
        {
            get { return ConnectionState.Closed; }
        }

        public override void Open()
        {
            throw NoOracleClient.Fail("OracleConnection.Open");
        }

        /// <summary>
        /// Nothing to do: the connection is never open.
        /// </summary>
        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw NoOracleClient.Fail("OracleConnection.ChangeDatabase");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw NoOracleClient.Fail("OracleConnection.BeginTransaction");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand(string.Empty, this);
        }
    }
}
