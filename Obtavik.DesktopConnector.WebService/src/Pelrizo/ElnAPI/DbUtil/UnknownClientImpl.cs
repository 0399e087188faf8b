/*
 * Database client for a provider that is not recognised. It reports no connection type or
 * connection string, returns null from every connection and command factory shown here, uses a
 * default RequiredValues instance, and ignores parameter type requests.
 */
using System;
using System.Data.Common;

namespace Pelrizo.ElnAPI.DbUtil
{
    public class UnknownClientImpl : DbClientImpl
    {
        public UnknownClientImpl() : base()
        {
        }

        public override Type ConnectionType
        {
            get
            {
                return null;
            }
        }

        public override DbConfig.RequiredValues RequiredConfigValues
        {
            get
            {
                return new DbConfig.RequiredValues();
            }
        }

        public override string ConnectionString
        {
            get
            {
                return null;
            }
        }

        public override DbConnection CreateDBConnection()
        {
            return null;
        }

        public override DbCommand CreateDBCommand()
        {
            return null;
        }

        protected override void SetDbParameterType(DbParameter dbparameter, DbParameterTypes type)
        {
        }
    }
}
