/*
 * SQL Server implementation of the shared database client. It builds a SqlClient connection string
 * from DbConfig, creates SqlConnection and SqlCommand objects, and maps provider-neutral parameter
 * types to SqlDbType. Before the base class builds a command, text using the shared schema
 * placeholder, Oracle-style :name parameters or || concatenation is rewritten for SQL Server.
 * Procedure names are qualified with the eln schema.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

namespace Pelrizo.ElnAPI.DbUtil
{
    public class SqlClientImpl : DbClientImpl
    {
        public SqlClientImpl() : base()
        {
        }

        public override Type ConnectionType
        {
            get
            {
                return typeof(SqlConnection);
            }
        }

        /// <summary>
        /// SQL Server needs a catalog; DefaultSchema does not apply because names are qualified
        /// with eln instead.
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
                    Catalog = true,
                    DefaultSchema = false,
                    DefaultMolDb = false
                };
            }
        }

        public override string ConnectionString
        {
            get
            {
                // With user u, password p, catalog c and server srv, this yields
                // "uid=u;pwd=p;Initial Catalog=c;Data Source=srv".
                return string.Format("uid={0};pwd={1};Initial Catalog={2};Data Source={3}"
                    , DbConfig.DatabaseUsername
                    , DbConfig.DatabasePassword
                    , DbConfig.Catalog
                    , DbConfig.DatabaseServerName);
            }
        }

        public override DbConnection CreateDBConnection()
        {
            string connectionString = ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                return null;
            }

            return new SqlConnection(connectionString);
        }

        public override DbCommand CreateDBCommand()
        {
            return new SqlCommand();
        }

        public override DbCommand CreateDBCommand(CommandType commandType, string commandText, DbParameterProperties[] parameterProperties = null)
        {

            if (!string.IsNullOrWhiteSpace(commandText))
            {
                if (commandType == CommandType.Text)
                {
                    // For example, "SELECT * FROM [ELNSCHEMA].T WHERE ID=:id" with a parameter
                    // named id becomes "SELECT * FROM ELN.T WHERE ID=@id".
                    commandText = commandText.Replace("[ELNSCHEMA].", "ELN.");
                    // adjust the command text so it can be executed with sqlserver 
                    if (parameterProperties != null)
                    {
                        foreach (DbParameterProperties prop in parameterProperties)
                        {
                            commandText = commandText.Replace(":" + prop.Name, "@" + prop.Name);
                        }
                    }
                }
                // else decide how to call stored procedures in Sql Server
                else if (commandText.StartsWith("["))
                {
                    // Bracketed names get a bracketed prefix: "[GetItems]" becomes
                    // "[eln].[GetItems]", while a name already starting with "[eln]." in any
                    // letter case stays as it is.
                    if (!commandText.StartsWith("[eln].", StringComparison.OrdinalIgnoreCase))
                    {
                        commandText = "[eln]." + commandText;
                    }
                }
                else if (!commandText.StartsWith("eln.", StringComparison.OrdinalIgnoreCase))
                {
                    // Unbracketed names are prefixed the same way: "GetItems" becomes
                    // "eln.GetItems", while "ELN.GetItems" is left alone.
                    commandText = "eln." + commandText;
                }

                // Applied to every non-blank command, text or not: Oracle-style concatenation such
                // as "a || b" becomes T-SQL "a + b".
                commandText = commandText.Replace("||", "+");
            }

            return base.CreateDBCommand(commandType, commandText, parameterProperties);
        }

        protected override void SetDbParameterType(DbParameter dbparameter, DbParameterTypes type)
        {
            SqlParameter sqlparam = dbparameter as SqlParameter;
            switch (type)
            {
                case DbParameterTypes.AnsiString:
                    sqlparam.SqlDbType = SqlDbType.VarChar;
                    break;

                case DbParameterTypes.String:
                    sqlparam.SqlDbType = SqlDbType.NVarChar;
                    break;

                case DbParameterTypes.Clob:
                    sqlparam.SqlDbType = SqlDbType.VarChar;
                    // Size -1 makes the parameter varchar(max); the NClob and Blob cases use it
                    // the same way for nvarchar(max) and varbinary(max).
                    sqlparam.Size = -1;
                    break;

                case DbParameterTypes.NClob:
                    sqlparam.SqlDbType = SqlDbType.NVarChar;
                    sqlparam.Size = -1;
                    break;

                case DbParameterTypes.Blob:
                    sqlparam.SqlDbType = SqlDbType.VarBinary;
                    sqlparam.Size = -1;
                    break;

                case DbParameterTypes.Int32:
                    sqlparam.SqlDbType = SqlDbType.Int;
                    break;

                case DbParameterTypes.Decimal:
                    sqlparam.SqlDbType = SqlDbType.Decimal;
                    break;

                case DbParameterTypes.DateTime:
                // Both date types share SQL Server DateTime; RefCursor and any other unlisted type
                // throw NotImplementedException.
                case DbParameterTypes.TimeStamp:
                    sqlparam.SqlDbType = SqlDbType.DateTime;
                    break;

                case DbParameterTypes.Float:
                    sqlparam.SqlDbType = SqlDbType.Float;
                    break;

                default:
                    throw new NotImplementedException("Cannot convert DbParameterTypes." + type.ToString() + " to SqlDbType");
            }
        }
    }
}
