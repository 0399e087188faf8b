using System;
using System.Data;
using System.Data.Common;

namespace Pelrizo.ElnAPI.DbUtil
{
    /// <summary>
    /// Generic implementation database client. Derived classes must implement those methods where marked as Abstract. The other
    /// Virtual methods may also be overriden in the derived classes if needed.
    /// </summary>
    public abstract class DbClientImpl
    {
        public abstract Type ConnectionType { get; }

        public abstract DbConfig.RequiredValues RequiredConfigValues { get; }

        public abstract DbConnection CreateDBConnection();

        public abstract DbCommand CreateDBCommand();

        public abstract string ConnectionString { get; }

        public virtual string SetCurrentSchemaCommandString
        {
            get
            {
                return null;
            }
        }

        protected abstract void SetDbParameterType(DbParameter dbparameter, DbParameterTypes type);

        /// <summary>
        /// Create the named database command  with the specified commandText and parameter properties
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="parameterProperties"></param>
        /// <returns></returns>
        public virtual DbCommand CreateDBCommand(CommandType commandType, string commandText, DbParameterProperties[] parameterProperties = null)
        {
            if (string.IsNullOrWhiteSpace(commandText))
                return null;

            var cmd = CreateDBCommand();
            cmd.CommandText = commandText;
            cmd.CommandType = commandType;

            if (parameterProperties != null && parameterProperties.Length > 0)
            {
                DbParameter[] parameters = CreateDBParameters(cmd, parameterProperties);
                cmd.Parameters.AddRange(parameters);
            }

            return cmd;
        }
        /// <summary>
        /// Cretae an array of DB parameters from the database provided parameter properties.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameterProperties"></param>
        /// <returns></returns>
        public virtual DbParameter[] CreateDBParameters(DbCommand command, DbParameterProperties[] parameterProperties)
        {
            var dbParameters = new DbParameter[parameterProperties.Length];
            for (int i = 0; i < parameterProperties.Length; i++)
            {
                dbParameters[i] = CreateDBParameter(command, parameterProperties[i]);
            }
            return dbParameters;
        }
        /// <summary>
        /// Create a DB parameter from the database provided parameter properties.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameterProperties"></param>
        /// <returns></returns>
        public virtual DbParameter CreateDBParameter(DbCommand command, DbParameterProperties parameterProperties)
        {
            var param = command.CreateParameter();
            SetDbParameterType(param, parameterProperties.DbParameterType);
            param.ParameterName = parameterProperties.Name;
            param.SourceColumn = parameterProperties.Name;
            param.Direction = parameterProperties.Direction;
            if(parameterProperties.Size > 0)
                param.Size = parameterProperties.Size;
            param.Value = parameterProperties.Value ?? DBNull.Value;

            return param;
        }

        public virtual void ConvertParameterValue(DbParameter dbparameter)
        {
        }

        public virtual T GetParameterValue<T>(DbParameter dbparameter)
        {
            object value = (dbparameter == null ? null : dbparameter.Value);

            string origMessage = "Cannot convert value of parameter '" + (dbparameter == null ? null : dbparameter.ParameterName) + "': ";
            return DbValueConverter.ConvertTo<T>(value, origMessage, null);
        }

        /// <summary>
        /// Execute the scalar command defined with the provided connection
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual object ExecuteScalar(DbConnection conn, DbCommand command)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");
            if (!conn.GetType().Equals(ConnectionType))
                throw new ArgumentException("Wrong connection type: " + conn.GetType().FullName);

            var state = conn.State;
            if (state != ConnectionState.Open)
                conn.Open();
            object result;
            try
            {
                command.Connection = conn;
                result = command.ExecuteScalar();
                command.Dispose();
            }
            finally
            {
                if (state == ConnectionState.Closed)
                    conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Execute the scalar command defined with the provided connection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="conn"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual T ExecuteScalar<T>(DbConnection conn, DbCommand command)
        {
            var result = ExecuteScalar(conn, command);
            return DbValueConverter.ConvertTo<T>(result);
        }

        /// <summary>
        /// Execute the scalar command defined with the provided connection
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="commandText"></param>
        /// <returns></returns>
        public virtual object ExecuteScalar(DbConnection conn, string commandText)
        {
            using (var command = CreateDBCommand(CommandType.Text, commandText))
                return ExecuteScalar(conn, command);
        }

        /// <summary>
        /// Execute the scalar command defined with the provided connection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="conn"></param>
        /// <param name="commandText"></param>
        /// <returns></returns>
        public virtual T ExecuteScalar<T>(DbConnection conn, string commandText)
        {
            var result = ExecuteScalar(conn, commandText);
            return DbValueConverter.ConvertTo<T>(result);
        }

        /// <summary>
        /// Execute the reader command defined with the provided connection
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="command"></param>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public virtual AutoClosingDbDataReader ExecuteReader(DbConnection conn, DbCommand command, CommandBehavior behavior = CommandBehavior.Default)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");
            if (!conn.GetType().Equals(ConnectionType))
                throw new ArgumentException("Wrong connection type: " + conn.GetType().FullName);

            return AutoClosingDbDataReader.Execute(conn, null, command, behavior);
        }

        /// <summary>
        /// Execute the reader command defined with the provided transaction
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="command"></param>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public virtual AutoClosingDbDataReader ExecuteReader(DbTransaction tx, DbCommand command, CommandBehavior behavior = CommandBehavior.Default)
        {
            if (tx == null)
                throw new ArgumentNullException("tx");
            if (!tx.Connection.GetType().Equals(ConnectionType))
                throw new ArgumentException("Wrong connection type: " + tx.Connection.GetType().FullName);

            return AutoClosingDbDataReader.Execute(null, tx, command, behavior);
        }

        /// <summary>
        /// Execut ethe reader command defined with the provided connection or transaction
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tx"></param>
        /// <param name="command"></param>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public virtual AutoClosingDbDataReader ExecuteReader(DbConnection conn, DbTransaction tx, DbCommand command, CommandBehavior behavior = CommandBehavior.Default)
        {
            if (tx != null)
                return ExecuteReader(tx, command, behavior);
            else
                return ExecuteReader(conn, command, behavior);
        }

        /// <summary>
        /// Execute the command defined with the provided connection
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="command"></param>
        /// <param name="convertOutputValues"></param>
        public virtual void ExecuteSqlCommand(DbConnection conn, DbCommand command, bool convertOutputValues = true)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");
            if (!conn.GetType().Equals(ConnectionType))
                throw new ArgumentException("Wrong connection type: " + conn.GetType().FullName);

            if (command == null)
                throw new ArgumentNullException("command");
            {
                var state = conn.State;
                if (state != ConnectionState.Open)
                    conn.Open();
                try
                {
                    command.Connection = conn;
                    command.ExecuteNonQuery();
                    if (convertOutputValues)
                    {
                        foreach (DbParameter p in command.Parameters)
                        {
                            if (p.Direction != ParameterDirection.Input)
                                ConvertParameterValue(p);
                        }
                    }
                }
                finally
                {
                    if (state == ConnectionState.Closed)
                        conn.Close();
                }
            }
        }

        /// <summary>
        /// Execute the command defined with the provided transaction
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="command"></param>
        /// <param name="convertOutputValues"></param>
        public virtual void ExecuteSqlCommand(DbTransaction tx, DbCommand command, bool convertOutputValues = true)
        {
            if (tx == null)
                throw new ArgumentNullException("tx");
            DbConnection conn = tx.Connection;
            if (conn == null)
                throw new ArgumentNullException("conn", "The transaction is no longer valid");
            if (conn.State != ConnectionState.Open)
                throw new ApplicationException("Connection is closed, cannot execute command");
            if (!conn.GetType().Equals(ConnectionType))
                throw new ArgumentException("Wrong connection type: " + conn.GetType().FullName);

            if (command == null)
                throw new ArgumentNullException("command");
            {
                command.Connection = conn;
                command.Transaction = tx;
                command.ExecuteNonQuery();
                if (convertOutputValues)
                {
                    foreach (DbParameter p in command.Parameters)
                    {
                        if (p.Direction != ParameterDirection.Input)
                            ConvertParameterValue(p);
                    }
                }
            }
        }

        /// <summary>
        /// Execute the command defined with the specified connection or transaction
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tx"></param>
        /// <param name="command"></param>
        /// <param name="convertOutputValues"></param>
        public virtual void ExecuteSqlCommand(DbConnection conn, DbTransaction tx, DbCommand command, bool convertOutputValues = true)
        {
            if (tx == null)
                ExecuteSqlCommand(conn, command, convertOutputValues);
            else
                ExecuteSqlCommand(tx, command, convertOutputValues);
        }
        
        /// <summary>
        /// Execute the command defined by the provided command text 
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="commandText"></param>
        /// <param name="ignoreIfNullCommand"></param>
        public virtual void ExecuteSqlCommand(DbConnection conn, string commandText, bool ignoreIfNullCommand = false)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                if (ignoreIfNullCommand) { return; }
            }
            using (var command = CreateDBCommand(CommandType.Text, commandText))
                ExecuteSqlCommand(conn, command);
        }

        /// <summary>
        /// Execute the command defined by the provided command text 
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="commandText"></param>
        /// <param name="ignoreIfNullCommand"></param>
        public virtual void ExecuteSqlCommand(DbTransaction tx, string commandText, bool ignoreIfNullCommand = false)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                if (ignoreIfNullCommand) { return; }
            }
            using (var command = CreateDBCommand(CommandType.Text, commandText))
                ExecuteSqlCommand(tx, command);
        }

        /// <summary>
        /// Execute the command defined by the provided command text on the provided connection or transaction
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tx"></param>
        /// <param name="commandText"></param>
        /// <param name="ignoreIfNullCommand"></param>
        public virtual void ExecuteSqlCommand(DbConnection conn, DbTransaction tx, string commandText, bool ignoreIfNullCommand = false)
        {
            if (tx == null)
                ExecuteSqlCommand(conn, commandText, ignoreIfNullCommand);
            else
                ExecuteSqlCommand(tx, commandText, ignoreIfNullCommand);
        }
    }
}
