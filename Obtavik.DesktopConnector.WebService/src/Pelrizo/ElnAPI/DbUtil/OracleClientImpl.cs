/*
 * Oracle implementation of the shared database client. It builds the connection string from
 * DbConfig, creates OracleConnection and OracleCommand objects, and maps provider-neutral
 * parameter types to OracleDbType. Command text written with [ELNSCHEMA]. prefixes and @name
 * parameters is rewritten to Oracle syntax before the base class builds the command. Each new
 * connection gets a StateChange handler that applies the default schema once it opens, and
 * ConvertParameterValue turns Oracle-specific values returned in parameters into plain .NET
 * values.
 */
using System;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Oracle.ManagedDataAccess.Types;

namespace Pelrizo.ElnAPI.DbUtil
{
    public class OracleClientImpl : DbClientImpl
    {
        public OracleClientImpl() : base()
        {
        }

        public override Type ConnectionType
        {
            get
            {
                return typeof(OracleConnection);
            }
        }

        /// <summary>
        /// Oracle needs a default schema but no catalog, the reverse of the SQL Server settings.
        /// </summary>
        public override DbConfig.RequiredValues RequiredConfigValues
        {
            get
            {
                return new DbConfig.RequiredValues()
                {
                    // true if required, false if optional or NotApply
                    DatabaseServerName = true,
                    DatabaseUsername = true,
                    DatabasePassword = true,
                    Catalog = false,
                    DefaultSchema = true,
                    DefaultMolDb = false
                };
            }
        }

        public override string ConnectionString
        {
            get
            {
                // With user u, password p, server srv and options "Pooling=false", this yields
                // "User Id=u;Password=p;Data Source=srv;Pooling=false"; ConnectionOptions is
                // appended verbatim after the last semicolon.
                return string.Format("User Id={0};Password={1};Data Source={2};{3}"
                    , DbConfig.DatabaseUsername
                    , DbConfig.DatabasePassword
                    , DbConfig.DatabaseServerName
                    , DbConfig.ConnectionOptions);
            }
        }

        public override DbConnection CreateDBConnection()
        {
            string connectionString = ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                return null;
            }

            OracleConnection dbconnection = new OracleConnection(connectionString);
            // Subscribing here makes every connection from this factory run Connection_StateChange
            // on each state change.
            dbconnection.StateChange += Connection_StateChange;

            return dbconnection;
        }

        /// <summary>
        /// This seems to work the schema is not set until you actually try to execute a query/command
        /// </summary>
        public void Connection_StateChange(object sender, StateChangeEventArgs e)
        {
            // Fires on every state change, but only the transition to Open sets the schema, so a
            // connection that is closed and reopened gets it set again.
            DbConnection connection = (DbConnection)sender;

            // set the current schema once the connection is open
            if (e.CurrentState == ConnectionState.Open)
            {
                ElnDbHelper.SetDefaultSchema(connection);
            }
        }

        public override string SetCurrentSchemaCommandString
        {
            get
            {
                // A blank DefaultSchema yields null, meaning no schema command; for example,
                // DefaultSchema ELN gives "ALTER SESSION SET CURRENT_SCHEMA=ELN ".
                if (string.IsNullOrWhiteSpace(DbConfig.DefaultSchema))
                {
                    return null;
                }


                return string.Format("ALTER SESSION SET CURRENT_SCHEMA={0} ", DbConfig.DefaultSchema);
            }
        }
        public override DbCommand CreateDBCommand()
        {
            return new OracleCommand();
        }

        public override DbCommand CreateDBCommand(CommandType commandType, string commandText, DbParameterProperties[] parameterProperties = null)
        {

            // Only plain-text commands are rewritten; stored procedure names and blank text pass
            // to the base class unchanged.
            if (!string.IsNullOrWhiteSpace(commandText) && commandType == CommandType.Text)
            {
                // Dropping the prefix leaves table names unqualified, so they resolve in the
                // session's current schema. For example, "SELECT * FROM [ELNSCHEMA].T WHERE
                // ID=@id" with a parameter named id becomes "SELECT * FROM T WHERE ID=:id".
                commandText = commandText.Replace("[ELNSCHEMA].", string.Empty);
                // adjust the command text so it can be executed with oracle
                if (parameterProperties != null)
                {
                    foreach (DbParameterProperties prop in parameterProperties)
                    {
                        // Only names listed in parameterProperties are converted; any other @ text
                        // stays as written.
                        commandText = commandText.Replace("@" + prop.Name, ":" + prop.Name);
                    }
                }
            }

            return base.CreateDBCommand(commandType, commandText, parameterProperties);
        }

        protected override void SetDbParameterType(DbParameter dbparameter, DbParameterTypes type)
        {
            OracleParameter oracleparam = dbparameter as OracleParameter;
            // DateTime maps to Oracle DATE and Float to Double; any type not listed here throws
            // NotImplementedException.
            switch (type)
            {
                case DbParameterTypes.AnsiString:
                    oracleparam.OracleDbType = OracleDbType.Varchar2;
                    break;

                case DbParameterTypes.String:
                    oracleparam.OracleDbType = OracleDbType.NVarchar2;
                    break;

                case DbParameterTypes.Clob:
                    oracleparam.OracleDbType = OracleDbType.Clob;
                    break;

                case DbParameterTypes.NClob:
                    oracleparam.OracleDbType = OracleDbType.NClob;
                    break;

                case DbParameterTypes.Blob:
                    oracleparam.OracleDbType = OracleDbType.Blob;
                    break;

                case DbParameterTypes.Int32:
                    oracleparam.OracleDbType = OracleDbType.Int32;
                    break;

                case DbParameterTypes.Decimal:
                    oracleparam.OracleDbType = OracleDbType.Decimal;
                    break;

                case DbParameterTypes.DateTime:
                    oracleparam.OracleDbType = OracleDbType.Date;
                    break;

                case DbParameterTypes.TimeStamp:
                    oracleparam.OracleDbType = OracleDbType.TimeStamp;
                    break;

                case DbParameterTypes.Float:
                    oracleparam.OracleDbType = OracleDbType.Double;
                    break;

                case DbParameterTypes.RefCursor:
                    oracleparam.OracleDbType = OracleDbType.RefCursor;
                    break;

                default:
                    throw new NotImplementedException("Cannot convert DbParameterTypes." + type.ToString() + " to OracleDbType");
            }


        }

        public override void ConvertParameterValue(DbParameter dbparameter)
        {
            // Dispatch is on the runtime type name of the current value; values of any other type,
            // including plain .NET values, are left as they are, and each Oracle null becomes a
            // CLR null.
            switch (dbparameter.Value.GetType().Name)
            {
                case "OracleBlob":
                    OracleBlob blob = (OracleBlob)dbparameter.Value;
                    if (blob.IsNull)
                    {
                        dbparameter.Value = null;
                        break;
                    }

                    // The whole blob is read into memory; Convert.ToInt32 throws OverflowException
                    // for a length above Int32.MaxValue.
                    byte[] tempblob = new byte[blob.Length];
                    blob.Read(tempblob, 0, Convert.ToInt32(blob.Length));
                    dbparameter.Value = tempblob;
                    break;

                case "OracleClob":
                    OracleClob tempclob = (OracleClob)dbparameter.Value;
                    if (tempclob.IsNull)
                    {
                        dbparameter.Value = null;
                        break;
                    }

                    // Reading Value materialises the entire CLOB as a string.
                    dbparameter.Value = tempclob.Value;
                    break;

                case "OracleDecimal":
                    OracleDecimal decimalvalue = (OracleDecimal)dbparameter.Value;
                    dbparameter.Value = decimalvalue.IsNull ? (decimal?)null : decimalvalue.Value;
                    break;

                case "OracleDate":
                    OracleDate datevalue = (OracleDate)dbparameter.Value;
                    dbparameter.Value = datevalue.IsNull ? (DateTime?)null : datevalue.Value;
                    break;

                case "OracleTimeStamp":
                    OracleTimeStamp tsvalue = (OracleTimeStamp)dbparameter.Value;
                    dbparameter.Value = tsvalue.IsNull ? (DateTime?)null : tsvalue.Value;
                    break;

                case "OracleBinary":
                    OracleBinary binaryvalue = (OracleBinary)dbparameter.Value;
                    dbparameter.Value = binaryvalue.IsNull ? null : binaryvalue.Value;
                    break;

                case "OracleString":
                    OracleString stringvalue = (OracleString)dbparameter.Value;
                    dbparameter.Value = stringvalue.IsNull ? null : stringvalue.Value;
                    break;
            }
        }
    }
}
