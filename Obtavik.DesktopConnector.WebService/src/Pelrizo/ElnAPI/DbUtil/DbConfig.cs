using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;

namespace Pelrizo.ElnAPI.DbUtil
{
    public static class DbConfig
    {
        /// <summary>
        /// 1000 rows is the default number of rows considered by
        /// chemical reaction normal searchs
        /// This limit can be exceeded though to the max limit
        /// </summary>
        public const int DEFAULTTOPVALUECHEMICALRXN = 1000;

        /// <summary>
        /// 100 rows is the default number of rows considered by
        /// normal chemical searches more complex than a full
        /// structure search
        /// Ex. related protocol search, search using query builder
        ///     search by batch custom columns
        /// This limit can be exceeded though to the max limit
        /// </summary>
        public const int DEFAULTTOPVALUE = 100;

        /// <summary>
        /// 30000 is the default number of rows considered by
        /// the large normal chemical search.
        /// This is the default number of rows considered by
        /// normal chemical reaction searchs when an extremely
        /// high number of timeouts are recorded
        /// - close to the maxiumum number of seconds a
        /// SqlCommand object can wait.
        /// This limit can be exceeded though to the max limit
        /// </summary>
        public const int DEFAULTTOPVALUEHIGH = 30000;

        /// <summary>
        /// 1000 rows (the maxiumum top value) will be considered
        /// by a chemical reaction normal search.
        /// </summary>
        public const int MAXTOPVALUE = 1000;

        /// <summary>
        /// 2147483647 rows (the maxiumum top value) will be
        /// considered by the large normal chemical search.
        /// </summary>
        public const int MAXTOPVALUEHIGH = int.MaxValue;   // SqlCommand stores top value as an int

        public enum DatabaseTypes { ORACLE = 0, SQLSERVER = 1, UNKNOWN = 2 }

        /// <summary>
        /// whether one of the required config values is absent
        /// </summary>
        public struct RequiredValues
        {
            public bool DatabaseServerName;
            public bool DatabaseUsername;
            public bool DatabasePassword;
            public bool Catalog;
            public bool DefaultSchema;
            public bool DefaultMolDb;
        }

        public struct DbConfigValues
        {
            public string DatabaseTypeName;
            public string DatabaseServerName;
            public string DatabaseUsername;
            public string DatabasePassword;
            public string Catalog;
            public string DefaultSchema;
            public string DefaultMolDb;
            public string ConnectionOptions;
        }

        private static DatabaseTypes databaseType;
        private static string databaseTypeName;
        private static DbClientImpl clientImpl;

        static DbConfig()
        {
            if (ConfigurationManager.AppSettings.Count > 0)
            {
                ConfigValues = ReadConfig();
            }
        }

        public static string DatabaseTypeName
        {
            get { return databaseTypeName; }
            set
            {
                databaseTypeName = value;
                databaseType = ParseDatabaseType(value);
                ClientImpl = CreateClientImpl();
            }
        }

        public static DatabaseTypes DatabaseType
        {
            get { return databaseType; }
            set
            {
                databaseType = value;
                databaseTypeName = value.ToString();
                ClientImpl = CreateClientImpl();
            }
        }

        public static DbClientImpl ClientImpl
        {
            get { return clientImpl; }
            set
            {
                clientImpl = value;
                ValidateConfiguration(clientImpl.RequiredConfigValues);
            }
        }

        public static string DatabaseServerName { get; set; }
        public static string DatabaseUsername { get; set; }
        public static string DatabasePassword { get; set; }
        public static string ConnectionOptions { get; set; }
        public static string Catalog { get; set; }
        public static string DefaultSchema { get; set; }
        public static string DefaultMolDb { get; set; }

        public static DbConfigValues ConfigValues
        {
            get
            {
                return new DbConfigValues
                {
                    DatabaseTypeName = DatabaseType.ToString(),
                    DatabaseServerName = DatabaseServerName,
                    DatabaseUsername = DatabaseUsername,
                    DatabasePassword = DatabasePassword,
                    Catalog = Catalog,
                    DefaultSchema = DefaultSchema,
                    DefaultMolDb = DefaultMolDb,
                    ConnectionOptions = ConnectionOptions,
                };
            }
            set
            {
                DatabaseServerName = value.DatabaseServerName;
                DatabaseUsername = value.DatabaseUsername;
                DatabasePassword = value.DatabasePassword;
                Catalog = value.Catalog;
                DefaultSchema = value.DefaultSchema;
                DefaultMolDb = value.DefaultMolDb;
                ConnectionOptions = value.ConnectionOptions;
                DatabaseTypeName = value.DatabaseTypeName;
            }
        }
        public static void CheckConnectionType(DbConnection connection)
        {
            if (connection == null)
                throw new System.ArgumentNullException("connection", "connection must not be null");
            if (!GetDatabaseType(connection).Equals(DatabaseType))
                throw new System.ArgumentException("The provided connection does not match the DATABASETYPE application setting");
        }

        public static DatabaseTypes GetDatabaseType(DbConnection connection)
        {
            DatabaseTypes databaseType = DatabaseTypes.UNKNOWN;
            if (connection != null)
            {
                switch (connection.GetType().Name)
                {
                    case "OracleConnection":
                        databaseType = DatabaseTypes.ORACLE;
                        break;
                    case "SqlConnection":
                        databaseType = DatabaseTypes.SQLSERVER;
                        break;
                    default:
                        databaseType = DatabaseTypes.UNKNOWN;
                        break;
                }
            }
            return databaseType;
        }

        public static DbConfigValues ReadConfig()
        {
            var values = new DbConfigValues();
            try
            {
                var reader = new AppSettingsReader();
                values.DatabaseTypeName = GetValue(reader, "DATABASETYPE");
                values.DatabaseServerName = GetValue(reader, "DATABASESERVERNAME");
                values.DatabaseUsername = GetValue(reader, "DATABASEUSERNAME");
                values.DatabasePassword = GetValue(reader, "DATABASEPASSWORD");
                values.Catalog = GetValue(reader, "CATALOG");
                values.DefaultSchema = GetValue(reader, "DefaultSchema");
                values.DefaultMolDb = GetValue(reader, "DefaultMolDb");
                values.ConnectionOptions = GetValue(reader, "ConnectionOptions");
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Exception in DbConfig.ReadConfig:\r\n" + ex.ToString());
            }
            return values;
        }

        public static void ValidateConfiguration(RequiredValues requiredValues)
        {
            var missingValues = new List<string>();
            CheckValue("DATABASETYPE", DatabaseTypeName, true, missingValues);      //always validate name of data provider
            CheckValue("DATABASESERVERNAME", DatabaseServerName, requiredValues.DatabaseServerName, missingValues);
            CheckValue("DATABASEUSERNAME", DatabaseUsername, requiredValues.DatabaseUsername, missingValues);
            CheckValue("DATABASEPASSWORD", DatabasePassword, requiredValues.DatabasePassword, missingValues);
            CheckValue("CATALOG", Catalog, requiredValues.Catalog, missingValues);
            CheckValue("DefaultSchema", DefaultSchema, requiredValues.DefaultSchema, missingValues);
            CheckValue("DefaultMolDb", DefaultMolDb, requiredValues.DefaultMolDb, missingValues);

            if (missingValues.Count > 0)
            {
                throw new System.Configuration.SettingsPropertyNotFoundException("No value found for required configuration properties " + string.Join(", ", missingValues));
            }
        }

        private static DatabaseTypes ParseDatabaseType(string value)
        {
            DatabaseTypes result;
            if (!System.Enum.TryParse(value, true, out result))
            {
                return DatabaseTypes.UNKNOWN;
            }
            return result;
        }

        private static DbClientImpl CreateClientImpl()
        {
            switch(databaseType)
            {
                case DatabaseTypes.ORACLE:
                    return new OracleClientImpl();
                case DatabaseTypes.SQLSERVER:
                    return new SqlClientImpl();
                default:
                    return new UnknownClientImpl();
            }
        }

        private static string GetValue(AppSettingsReader appSettingsReader, string key)
        {
            string value = null;
            try
            {
                value = appSettingsReader.GetValue(key, typeof(string)).ToString();
            }
            catch (System.Exception)
            {
                // not found
            }
            return value;
        }

        private static void CheckValue(string key, string value, bool required, List<string> missingValues)
        {
            if (!required)
                return;

            if (string.IsNullOrWhiteSpace(value))
            {
                missingValues.Add(key);
                Trace.WriteLine("No value found for required configuration property " + key, "ERROR");
            }
        }
    }
}
