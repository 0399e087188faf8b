/*
 * Builds DbCommand objects for the stored procedures that store and read messages and client
 * records, without running them. Each method fills an array of DbParameterProperties with type,
 * name, direction, optional size and value, then passes it with the procedure name to
 * DbConfig.ClientImpl.CreateDBCommand. Guids are sent as strings from Guid.ToString(), the
 * 36-character hyphenated form. ElnDbHelper runs these commands and reads output parameters back
 * by name, so the names here must match both those lookups and the procedures' parameters.
 */
using System;
using System.Data;
using System.Data.Common;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Models;

namespace Pelrizo.ElnAPI.DbUtil
{
    /// <summary>
    /// Static Functions To Create And Execute Commands
    /// </summary>
    public static class ElnDbCommands
    {
        #region Message Commands

        /// <summary>
        /// The message id goes in as text, and the serialized message comes back in the
        /// ObjectContent CLOB output parameter. ElnDbHelper.GetMessage reads that parameter and
        /// deserializes it.
        /// </summary>
        public static DbCommand GetMessageCommand(Guid messageId)
        {
            DbParameterProperties[] dbParameters = new DbParameterProperties[]
            {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "MessageId",
                    Direction = ParameterDirection.Input,
                    Value = messageId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Clob,
                    Name = "ObjectContent",
                    Direction = ParameterDirection.Output
                }
            };

            var commandText = @"DC_GETMESSAGE";
            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// A browser's messages come back through a RefCursor output parameter. ElnDbHelper reads
        /// that result with a data reader and takes column 0 of each row as serialized message
        /// text.
        /// </summary>
        public static DbCommand GetMessagesForBrowserCommand(Guid browserId)
        {
            DbParameterProperties[] dbParameters = new DbParameterProperties[]
            {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "browserid",
                    Direction = ParameterDirection.Input,
                    Value = browserId.ToString()
                },
                // Since we have to specify an output parameter
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.RefCursor,
                    Name = "messagescursor",
                    Direction = ParameterDirection.Output
                }
            };

            var commandText = @"DC_GETMESSAGESFORBROWSER";
            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// The whole message is serialized into the ObjectContent CLOB, and its three ids are also
        /// sent as separate string parameters. The one procedure handles both insert and update.
        /// </summary>
        public static DbCommand AddUpdateMessageCommand(Message message)
        {
            var commandText = @"DC_INSERTUPDATEMESSAGE";
            var dbParameters = new[] {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "MessageId",
                    Direction = ParameterDirection.Input,
                    Value = message.MessageId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "BrowserId",
                    Direction = ParameterDirection.Input,
                    Value = message.BrowserId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "DesktopId",
                    Direction = ParameterDirection.Input,
                    Value = message.DesktopId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Clob,
                    Name = "ObjectContent",
                    Direction = ParameterDirection.Input,
                    Value = message.Serialize()
                }
            };

            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// Only an input parameter is set, so nothing is read back after running this command.
        /// </summary>
        public static DbCommand DeleteMessageCommand(Guid messageId)
        {
            var commandText = @"DC_DELETEMESSAGE";
            var dbParameters = new DbParameterProperties[]
            {
                 new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "MessageId",
                    Direction = ParameterDirection.Input,
                    Value = messageId.ToString()
                }
            };

            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        public static DbCommand CleanUpMessageCommand()
        {
            var commandText = @"DC_CLEANUPMESSAGES";

            // The procedure takes no arguments, so the parameter list is passed as null instead of
            // an empty array.
            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, null);
        }

        #endregion Message Commands

        #region Client Commands

        /// <summary>
        /// The client's fields come back in output parameters. String outputs need an explicit
        /// Size: 40 for the id fields, which fits a 36-character Guid string, and 64 for the host
        /// name. Int32 and DateTime outputs keep Size -1, the driver default. GetClient parses
        /// BrowserId and DesktopId back with new Guid(...).
        /// </summary>
        public static DbCommand GetClientCommand(Guid clientId)
        {
            var dbParameters = new[] {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ClientId",
                    Direction = ParameterDirection.Input,
                    Value = clientId.ToString()
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "BrowserId",
                    Direction = ParameterDirection.Output,
                    Size = 40
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "DesktopId",
                    Direction = ParameterDirection.Output,
                    Size = 40
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ConnectionId",
                    Direction = ParameterDirection.Output,
                    Size = 40
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ConnectionHost",
                    Direction = ParameterDirection.Output,
                    Size = 64
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Int32,
                    Name = "ClientType",
                    Direction = ParameterDirection.Output
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.DateTime,
                    Name = "LastAccessed",
                    Direction = ParameterDirection.Output,
                }
            };

            var commandText = @"DC_GETCLIENT";
            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// SetConnection turns the bool into 1 or 0 for an Int32 parameter, and ClientType sends
        /// the enum's integer value. HostName records Environment.MachineName of the machine
        /// running this code, and ConnectionId is passed as the client holds it. Action is an ANSI
        /// string output of up to 40 characters; AddUpdateClient reads it and traces it for desktop
        /// clients.
        /// </summary>
        public static DbCommand AddUpdateClientCommand(Client client, bool setConnection)
        {
            var commandText = @"DC_INSERTUPDATECLIENT";
            var dbParameters = new[] {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ClientId",
                    Direction = ParameterDirection.Input,
                    Value = client.ClientId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "BrowserId",
                    Direction = ParameterDirection.Input,
                    Value = client.BrowserId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "DesktopId",
                    Direction = ParameterDirection.Input,
                    Value = client.DesktopId.ToString()
                },
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ConnectionId",
                    Direction = ParameterDirection.Input,
                    Value = client.ConnectionId
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Int32,
                    Name = "SetConnection",
                    Direction = ParameterDirection.Input,
                    Value = setConnection ? 1 : 0
                }
                ,
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.Int32,
                    Name = "ClientType",
                    Direction = ParameterDirection.Input,
                    Value = (int)client.Type
                },

                 new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "HostName",
                    Direction = ParameterDirection.Input,
                    Value = Environment.MachineName
                },

                 new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.AnsiString,
                    Size = 40,
                    Name = "Action",
                    Direction = ParameterDirection.Output,
                }
            };

            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// The client id, as text, is the only parameter; nothing is read back.
        /// </summary>
        public static DbCommand RemoveClientCommand(Guid clientId)
        {
            var commandText = @"DC_DELETECLIENT";
            var dbParameters = new[] {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ClientId",
                    Direction = ParameterDirection.Input,
                    Value = clientId.ToString()
                }
            };

            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        /// <summary>
        /// Only the client id is sent; ElnDbHelper.TouchClient runs the command and reads no
        /// output.
        /// </summary>
        public static DbCommand TouchClientCommand(Guid clientId)
        {
            var commandText = @"DC_TOUCHCLIENT";
            var dbParameters = new[] {
                new DbParameterProperties()
                {
                    DbParameterType = DbParameterTypes.String,
                    Name = "ClientId",
                    Direction = ParameterDirection.Input,
                    Value = clientId.ToString()
                }
            };

            return DbConfig.ClientImpl.CreateDBCommand(CommandType.StoredProcedure, commandText, dbParameters);
        }

        #endregion Client Commands
    }
}
