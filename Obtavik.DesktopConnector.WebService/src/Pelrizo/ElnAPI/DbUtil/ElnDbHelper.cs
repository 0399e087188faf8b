/*
 * Runs the commands from ElnDbCommands on a connection supplied by the caller and maps the results
 * to Message and Client objects. Every data method closes that connection in a finally block, so
 * the connection is left closed after each call, and none of them dispose it. Failures are written
 * to Trace through HandleException and rethrown, except in message clean-up. GetClient instead
 * treats a not-found database error as a missing client and returns null. All execution goes
 * through DbConfig.ClientImpl, whose ExecuteSqlCommand, ExecuteReader and GetParameterValue are
 * shared by every method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Models;

namespace Pelrizo.ElnAPI.DbUtil
{
    public static class ElnDbHelper
    {
        /// <summary>
        /// Runs the schema-setting SQL supplied by DbConfig.ClientImpl. Unlike the data methods
        /// below, it does not close the connection itself.
        /// </summary>
        public static void SetDefaultSchema(DbConnection conn)
        {
            DbConfig.ClientImpl.ExecuteSqlCommand(conn, DbConfig.ClientImpl.SetCurrentSchemaCommandString, true);
        }


        #region message API

        /// <summary>
        /// Runs GetMessageCommand and rebuilds the message from its ObjectContent output with
        /// Message.DeSerialize. Any failure is traced and rethrown, and the connection is closed in
        /// either case.
        /// </summary>
        public static Message GetMessage(DbConnection conn, Guid messageId)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");

            Message M = null;
            using (var cmd = ElnDbCommands.GetMessageCommand(messageId))
            {

                try
                {
                    var dbInteractor = DbConfig.ClientImpl;
                    dbInteractor.ExecuteSqlCommand(conn, cmd, true);
                    string objString = dbInteractor.GetParameterValue<string>(cmd.Parameters["ObjectContent"]);
                    M = Message.DeSerialize(objString);
                }
                catch (Exception ex)
                {
                    string message = "Failed to get message: " + messageId;
                    HandleException(ex, message);
                }
                finally
                {
                    conn.Close();
                }
            }
            return M;
        }

        /// <summary>
        /// A row whose text fails to deserialize is written to the console and skipped, so one bad
        /// row does not lose the others; for example, three rows with the second malformed give a
        /// two-item list. A failure of the query itself is traced and rethrown instead.
        /// </summary>
        public static List<Message> GetMessagesForBrowser(DbConnection conn, Guid browserId)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");

            List<Message> messageList = new List<Message>();

            using (var cmd = ElnDbCommands.GetMessagesForBrowserCommand(browserId))
            {

                try
                {
                    // Execute the command on the database
                    using (var dataReader = DbConfig.ClientImpl.ExecuteReader(conn, cmd, CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            try
                            {
                                // Column 0 of each row from the cursor holds the serialized
                                // message text.
                                messageList.Add(Message.DeSerialize(dataReader.GetString(0)));
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Exception deserializing message in GetMessagesForBrowser(): " + ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = "Failed to get messages for browser: " + browserId.ToString();
                    HandleException(ex, message);
                }
                finally
                {
                    conn.Close();
                }
            }
            return messageList;
        }

        /// <summary>
        /// Reads a message by its row id with a plain SQL query. Only the Oracle database type is
        /// supported, and other types throw NotImplementedException before the connection is
        /// checked. Exceptions here are not traced; they go straight to the caller after the
        /// connection is closed.
        /// </summary>
        public static Message GetMessageByRowId(DbConnection conn, string rowId)
        {
            if (!DbConfig.DatabaseType.Equals(DbConfig.DatabaseTypes.ORACLE))
            {
                throw new NotImplementedException("Not implemented for this database type");
            }

            if (conn == null)
                throw new ArgumentNullException("conn");

            Message m = null;

            // A null row id becomes empty text, and each single quote is doubled so the id stays
            // inside one SQL string literal; for example AB'C becomes 'AB''C'.
            string argRowId = "'" + (rowId ?? string.Empty).Replace("'", "''") + "'";

            var sql = $"select ObjectContent from DC_MESSAGES where RowId = {argRowId}";
            using (var cmd = DbConfig.ClientImpl.CreateDBCommand(CommandType.Text, sql, null))
            {
                try
                {
                using (var dataReader = DbConfig.ClientImpl.ExecuteReader(conn, cmd, CommandBehavior.Default))
                {
                    // Only the first row is used; if there is no row, the method returns null.
                    if (dataReader.Read())
                    {
                        string objectContent = dataReader.GetString(0);
                        m = Message.DeSerialize(objectContent);
                    }
                }
                }
                finally
                {
                    conn.Close();
                }
            }

            return m;
        }

        /// <summary>
        /// The single insert-or-update procedure stores the message. On failure the message id is
        /// traced and the exception rethrown.
        /// </summary>
        public static void AddMessage(DbConnection conn, Message message)
        {
            using (var cmd = ElnDbCommands.AddUpdateMessageCommand(message))
            {

                try
                {
                   DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);
                }
                catch (Exception ex)
                {
                    string traceMessage = string.Format("Failed to store message for messageId {0}", message.MessageId);
                    HandleException(ex, traceMessage);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Deletes by id. A failure is traced with the id and rethrown, and the connection is
        /// closed either way.
        /// </summary>
        public static void DeleteMessage(DbConnection conn, Guid messageId)
        {
            using (var cmd = ElnDbCommands.DeleteMessageCommand(messageId))
            {
                try
                {
                    DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);
                }
                catch (Exception ex)
                {
                    string traceMessage = string.Format("Failed to delete message for messageId {0}", messageId);
                    HandleException(ex, traceMessage);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// throwException is false here, so a failed clean-up is only traced and the caller never
        /// sees an exception.
        /// </summary>
        public static void CleanUpMessage(DbConnection conn)
        {
            using (var cmd = ElnDbCommands.CleanUpMessageCommand())
            {

                try
                {
                    DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);
                }
                catch (Exception ex)
                {
                    string traceMessage = "Failed to clean messages";
                    HandleException(ex, traceMessage, false);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        #endregion message API

        #region client API

        /// <summary>
        /// Creates a Browser or a Desktop according to the ClientType output, then fills in the
        /// ids, connection id and connection host from the other output parameters.
        /// </summary>
        public static Client GetClient(DbConnection conn, Guid clientId)
        {
            if (conn == null)
                throw new ArgumentNullException("conn");

            Client client = null;

            using (var cmd = ElnDbCommands.GetClientCommand(clientId))
            {
                try
                {
                    var dbInteractor = DbConfig.ClientImpl;
                    dbInteractor.ExecuteSqlCommand(conn, cmd, true);
                    ClientType type = (ClientType)dbInteractor.GetParameterValue<int>(cmd.Parameters["ClientType"]);
                    if (type == ClientType.Browser)
                    {
                        client = new Browser();
                    }
                    else if (type == ClientType.Desktop)
                    {
                        client = new Desktop();
                    }
                    // The ids come back as text and are parsed with new Guid. An empty Guid is not
                    // assigned, so the new object keeps its own value for that property.
                    Guid browserId = new Guid(dbInteractor.GetParameterValue<string>(cmd.Parameters["BrowserId"]));
                    Guid desktopId = new Guid(dbInteractor.GetParameterValue<string>(cmd.Parameters["DesktopId"]));
                    if (!browserId.Equals(Guid.Empty))
                    {
                        client.BrowserId = browserId;
                    }
                    if (!desktopId.Equals(Guid.Empty))
                    {
                        client.DesktopId = desktopId;
                    }
                    client.ConnectionId = dbInteractor.GetParameterValue<string>(cmd.Parameters["ConnectionId"]);
                    client.ConnectionHost = dbInteractor.GetParameterValue<string>(cmd.Parameters["ConnectionHost"]);
                    client.LastAccessedDataBase = DateTime.Now; //sql date time does not fetch miliseconds so setting it to current time
                }
                catch (Exception ex)
                {

                    // A not-found error means the procedure has no row for this id. It is traced
                    // at VERBOSE and the method returns null instead of throwing.
                    if (IsDataNotFoundException(ex))
                    {
                        var traceMessage = "Client " + clientId.ToString() + " not found";
                        Trace.WriteLine(traceMessage, "VERBOSE");
                    }
                    else
                    {
                        string traceMessage = "Failed to get client: " + clientId.ToString();
                        HandleException(ex, traceMessage);
                    }
                }
                finally
                {
                    conn.Close();
                }
            }
            return client;
        }

        // get list of clients based on the ClientType, if ClientType.None then list of all clients, if Browser return empty guid for desktopId, if Desktop return empty guid for browserId
        public static List<Client> GetClients(DbConnection conn, ClientType clientType, Guid desktopId, Guid browserId)
        {
            // ClientType.None is sent as -1, and an empty Guid is sent as a null parameter value,
            // so any filter left at its default reaches the procedure as no value.
            if (conn == null)
                throw new ArgumentNullException("conn");

            var dbParameters = new List<DbParameterProperties>
            {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Int32,
                    Name = "p_clienttype",
                    Direction = ParameterDirection.Input,
                    Value = ((int)(clientType.Equals(ClientType.None) ? (ClientType)(-1) : clientType))
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "p_browserid",
                    Direction = ParameterDirection.Input,
                    Value = browserId.Equals(Guid.Empty) ? null : browserId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "p_desktopid",
                    Direction = ParameterDirection.Input,
                    Value = desktopId.Equals(Guid.Empty) ? null : desktopId.ToString()
                }
            };
            //oracle specific - add column name for refcursor in DB
            if (DbConfig.DatabaseType.Equals(DbConfig.DatabaseTypes.ORACLE))
            {
                // Only the Oracle type gets the RefCursor output parameter, through which its
                // procedure returns the rows.
                dbParameters.Add(

                    new DbParameterProperties()
                    {
                        DbParameterType = DbParameterTypes.RefCursor,
                        Name = "memberscursor",
                        Direction = ParameterDirection.Output
                    }
                );
            }

            var clients = new List<Client>();
            const string commandText = @"DC_GETCLIENTS";

            try
            {
                using (var cmd = DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters.ToArray()))
                {
                    using (var dataReader = DbConfig.ClientImpl.ExecuteReader(conn, cmd, CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            // Each row becomes a client through Client.CreateInstance, with column
                            // values read by name through a GetValue<T> call on the reader. The
                            // "0", Guid.Empty and true arguments are the same for every row.
                            var client = Client.CreateInstance((ClientType)dataReader.GetValue<int>("CLIENTTYPE"), "0",
                                dataReader.GetValue<Guid>("DESKTOPID"), dataReader.GetValue<Guid>("BROWSERID"),
                                Guid.Empty, dataReader.GetValue<string>("CONNECTIONID"),
                                dataReader.GetValue<string>("CONNECTIONHOST"), true);
                            clients.Add(client);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string traceMessage = "Failed to get clients";
                HandleException(ex, traceMessage);
            }
            finally
            {
                // The connection is closed here, after the reader and command have been disposed
                // by their using blocks.
                conn.Close();
            }

            return clients;
        }


        /// <summary>
        /// The same procedure handles both insert and update. For desktop clients, the Action
        /// output set by the procedure is traced at DEBUG together with whether the client is
        /// connected; other client types skip that read.
        /// </summary>
        public static void AddUpdateClient(DbConnection conn, Client client, bool setConnection)
        {
            using (var cmd = ElnDbCommands.AddUpdateClientCommand(client, setConnection))
            {

                try
                {
                    // Execute the command on the database. We need to tell if the action was a
                    // "real" or "just a touch"; the SP tells us that via the Action parameter.

                    DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);

                    if (client.Type.Equals(ClientType.Desktop))
                    {
                        var actionDone = DbConfig.ClientImpl.GetParameterValue<string>(cmd.Parameters["Action"]);
                        var isConnected = client.IsConnected ? "connected" : "NOT connected";
                        Trace.WriteLine("CELN-9274: Desktop " + client.ClientId + " " + actionDone + " in database as " + isConnected, "DEBUG");
                    }
                }
                catch (Exception ex)
                {
                    string traceMessage = string.Format("Failed to store client for clientId {0}", client.ClientId);
                    HandleException(ex, traceMessage);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the client by id. A failure is traced with the id and rethrown, and the
        /// connection is closed either way.
        /// </summary>
        public static void RemoveClient(DbConnection conn, Guid clientId)
        {
            using (var cmd = ElnDbCommands.RemoveClientCommand(clientId))
            {
                try
                {
                    DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);
                }
                catch (Exception ex)
                {
                    string traceMessage = string.Format("Failed to remove client for clientId {0}", clientId);
                    HandleException(ex, traceMessage);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Runs the touch procedure for one client id and reads nothing back. A failure is traced
        /// and rethrown.
        /// </summary>
        public static void TouchClient(DbConnection conn, Guid clientId)
        {
            using (var cmd = ElnDbCommands.TouchClientCommand(clientId))
            {
                try
                {
                    DbConfig.ClientImpl.ExecuteSqlCommand(conn, cmd, true);
                }
                catch (Exception ex)
                {
                    string traceMessage = string.Format("Failed to touch client for clientId {0}", clientId);
                    HandleException(ex, traceMessage);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        #endregion Client Helper

        #region Helper Methods
        /// <summary>
        /// Writes the full exception text, including the stack trace, to Trace under traceCategory
        /// (ERROR by default), then rethrows unless throwException is false.
        /// </summary>
        public static void HandleException(Exception ex, string message = null, bool throwException = true, string traceCategory = "ERROR")
        {
            Trace.WriteLine(ex.ToString(), traceCategory);
            if (throwException)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only a DbException qualifies. It matches when the message starts with ORA-01403 or
        /// SQL-01403, or contains "not found" in any case and does not start with ORA-00923 or
        /// SQL-00923. For example, a DbException saying "Client row not found" gives true, while an
        /// InvalidCastException with the same text gives false.
        /// </summary>
        private static bool IsDataNotFoundException(Exception ex)
        {
            return ex is DbException &&
                   (ex.Message.StartsWith("ORA-01403") ||
                    ex.Message.StartsWith("SQL-01403") ||
                    (ex.Message.IndexOf("not found", StringComparison.OrdinalIgnoreCase) >= 0 &&
                     !ex.Message.StartsWith("ORA-00923") &&
                     !ex.Message.StartsWith("SQL-00923")));
        }
        #endregion
    }
}
