// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// A command whose text, type and parameters can be set up, but which can never be executed.
    /// </summary>
    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection parameters = new OracleParameterCollection();
        private OracleConnection connection;
        private string commandText = string.Empty;

        public OracleCommand()
        {
            CommandType = CommandType.Text;
            CommandTimeout = 0;
            UpdatedRowSource = UpdateRowSource.Both;
        }

        public OracleCommand(string commandText) : this()
        {
            CommandText = commandText;
        }

        public OracleCommand(string commandText, OracleConnection connection) : this(commandText)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Whether the ROWID of each row is added to the results (used by change notifications).
        /// </summary>
        public bool AddRowid { get; set; }

        public override string CommandText
        {
            get { return commandText; }
            set { commandText = value ?? string.Empty; }
        }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (OracleConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        public override void Cancel()
        {
            throw NoOracleClient.Fail("OracleCommand.Cancel");
        }

        public override void Prepare()
        {
            throw NoOracleClient.Fail("OracleCommand.Prepare");
        }

        public override int ExecuteNonQuery()
        {
            throw NoOracleClient.Fail("OracleCommand.ExecuteNonQuery");
        }

        public override object ExecuteScalar()
        {
            throw NoOracleClient.Fail("OracleCommand.ExecuteScalar");
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw NoOracleClient.Fail("OracleCommand.ExecuteReader");
        }
    }
}
