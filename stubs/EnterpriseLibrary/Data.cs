// Stand-in for Microsoft Enterprise Library Data Access Application Block
// (Microsoft.Practices.EnterpriseLibrary.Data), which the package registries do not serve.
// A small working replacement over ADO.NET's DbProviderFactory with only the members the code
// calls: the provider comes from the connectionStrings entry's providerName (looked up in
// DbProviderFactories, so the app config may register MySql.Data); a stored-procedure call with
// values finds the procedure's parameters in INFORMATION_SCHEMA.PARAMETERS, caches them and
// assigns the values in order. Outside a transaction each call opens its own connection (a reader
// closes it when closed); inside one the transaction's connection is used.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data.Instrumentation;

namespace Microsoft.Practices.EnterpriseLibrary.Data.Instrumentation
{
    /// <summary>The object a database hands out for its instrumentation events.</summary>
    public class DataInstrumentationProvider
    {
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>Builds a Database from the "connectionStrings" section of a configuration source.</summary>
    public class DatabaseProviderFactory
    {
        private readonly IConfigurationSource configurationSource;

        public DatabaseProviderFactory(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public Database Create(string name)
        {
            ConnectionStringsSection section = configurationSource.GetSection("connectionStrings") as ConnectionStringsSection;
            return Database.FromSettings(section == null ? null : section.ConnectionStrings[name], name);
        }
    }

    /// <summary>Builds a Database from the application's own configuration file.</summary>
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            return Database.FromSettings(ConfigurationManager.ConnectionStrings[name], name);
        }
    }

    /// <summary>
    /// Database is concrete here, with a public constructor, unlike Enterprise Library, where
    /// Database is abstract and the factories hand out a derived type such as SqlDatabase or
    /// GenericDatabase.
    /// </summary>
    public class Database
    {
        private static readonly Dictionary<string, DbParameter[]> parameterCache = new Dictionary<string, DbParameter[]>();
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;
        private readonly DataInstrumentationProvider instrumentationProvider = new DataInstrumentationProvider();

        public Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        internal static Database FromSettings(ConnectionStringSettings settings, string name)
        {
            if (settings == null)
                throw new ConfigurationErrorsException("The connection string '" + name + "' was not found in the configuration.");
            string provider = string.IsNullOrEmpty(settings.ProviderName) ? "System.Data.SqlClient" : settings.ProviderName;
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(provider));
        }

        public DbProviderFactory DbProviderFactory
        {
            get { return dbProviderFactory; }
        }

        /// <summary>
        /// This hands out an object with no members, and nothing in this stub raises
        /// instrumentation events, unlike Enterprise Library, whose provider carries events for
        /// connections and commands.
        /// </summary>
        public object GetInstrumentationEventProvider()
        {
            return instrumentationProvider;
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = dbProviderFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return CreateCommand(CommandType.Text, query);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        #region ExecuteReader
        public IDataReader ExecuteReader(DbCommand command)
        {
            // A fresh connection is opened even inside a System.Transactions TransactionScope,
            // unlike Enterprise Library, which shares one connection per ambient transaction; here
            // only an explicit DbTransaction shares a connection.
            DbConnection connection = CreateConnection();
            try
            {
                command.Connection = connection;
                connection.Open();
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        public IDataReader ExecuteReader(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteReader();
        }

        public IDataReader ExecuteReader(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteReader(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public IDataReader ExecuteReader(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteReader(GetStoredProcCommand(storedProcedureName, parameterValues), transaction);
        }

        public IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            return ExecuteReader(CreateCommand(commandType, commandText));
        }

        public IDataReader ExecuteReader(DbTransaction transaction, CommandType commandType, string commandText)
        {
            return ExecuteReader(CreateCommand(commandType, commandText), transaction);
        }

        /// <summary>commandTimeout is in seconds, as DbCommand.CommandTimeout.</summary>
        public IDataReader ExecuteReader(CommandType commandType, string commandText, int commandTimeout)
        {
            DbCommand command = CreateCommand(commandType, commandText);
            command.CommandTimeout = commandTimeout;
            return ExecuteReader(command);
        }

        public IDataReader ExecuteReader(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout)
        {
            DbCommand command = CreateCommand(commandType, commandText);
            command.CommandTimeout = commandTimeout;
            return ExecuteReader(command, transaction);
        }
        #endregion

        #region ExecuteScalar
        public object ExecuteScalar(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public object ExecuteScalar(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteScalar();
        }

        public object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteScalar(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public object ExecuteScalar(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteScalar(GetStoredProcCommand(storedProcedureName, parameterValues), transaction);
        }

        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            return ExecuteScalar(CreateCommand(commandType, commandText));
        }

        public object ExecuteScalar(DbTransaction transaction, CommandType commandType, string commandText)
        {
            return ExecuteScalar(CreateCommand(commandType, commandText), transaction);
        }
        #endregion

        #region ExecuteNonQuery
        public int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteNonQuery();
        }

        public int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteNonQuery(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteNonQuery(GetStoredProcCommand(storedProcedureName, parameterValues), transaction);
        }
        #endregion

        private static void PrepareCommand(DbCommand command, DbTransaction transaction)
        {
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
        }

        private DbCommand CreateCommand(CommandType commandType, string commandText)
        {
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return command;
        }

        private DbCommand GetStoredProcCommand(string storedProcedureName, object[] parameterValues)
        {
            DbCommand command = CreateCommand(CommandType.StoredProcedure, storedProcedureName);
            if (parameterValues == null || parameterValues.Length == 0)
                return command;

            DbParameter[] parameters;
            string key = connectionString + ":" + storedProcedureName;
            lock (parameterCache)
            {
                if (!parameterCache.TryGetValue(key, out parameters))
                    parameterCache[key] = parameters = DiscoverParameters(storedProcedureName);
            }

            // The procedure's own parameters in order; a return value takes none of the values.
            int assigned = 0;
            foreach (DbParameter cached in parameters)
            {
                DbParameter parameter = (DbParameter)((ICloneable)cached).Clone();
                if (parameter.Direction != ParameterDirection.ReturnValue)
                {
                    if (assigned == parameterValues.Length)
                        throw new InvalidOperationException("The number of parameters does not match number of values for stored procedure " + storedProcedureName + ".");
                    parameter.Value = parameterValues[assigned++] ?? DBNull.Value;
                }
                command.Parameters.Add(parameter);
            }
            if (assigned != parameterValues.Length)
                throw new InvalidOperationException("The number of parameters does not match number of values for stored procedure " + storedProcedureName + ".");
            return command;
        }

        /// <summary>
        /// Asks the server, on a connection of its own, for the procedure's parameters in order,
        /// through the SQL-standard INFORMATION_SCHEMA.PARAMETERS view (SQL Server, MySQL and
        /// MariaDB have it; MySql.Data's own DeriveParameters cannot read MariaDB's metadata), in
        /// the connection's database (MySQL's schema, SQL Server's catalog).
        /// </summary>
        private DbParameter[] DiscoverParameters(string storedProcedureName)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            using (DbConnection connection = CreateConnection())
            {
                // Enterprise Library gets parameters from the provider
                // (SqlCommandBuilder.DeriveParameters for SQL Server), and its GenericDatabase
                // throws NotSupportedException for discovery; this stub queries the server's
                // metadata view instead, whatever the provider.
                DbCommand discovery = CreateCommand(CommandType.Text,
                    "SELECT PARAMETER_NAME, PARAMETER_MODE FROM INFORMATION_SCHEMA.PARAMETERS " +
                    "WHERE SPECIFIC_NAME = @name AND (SPECIFIC_SCHEMA = @database OR SPECIFIC_CATALOG = @database) " +
                    "AND PARAMETER_NAME IS NOT NULL ORDER BY ORDINAL_POSITION");
                discovery.Connection = connection;
                DbParameter name = discovery.CreateParameter();
                name.ParameterName = "@name";
                name.Value = storedProcedureName;
                discovery.Parameters.Add(name);
                connection.Open();
                DbParameter database = discovery.CreateParameter();
                database.ParameterName = "@database";
                database.Value = connection.Database;
                discovery.Parameters.Add(database);
                using (DbDataReader reader = discovery.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Discovered parameters carry only a name and a direction, with no DbType,
                        // size or precision, so the provider infers each type from the value
                        // assigned; Enterprise Library's SQL Server derivation fills these in.
                        DbParameter parameter = dbProviderFactory.CreateParameter();
                        string parameterName = reader.GetString(0);
                        parameter.ParameterName = parameterName.StartsWith("@") ? parameterName : "@" + parameterName;
                        string mode = reader.GetString(1);
                        parameter.Direction = mode == "OUT" ? ParameterDirection.Output
                            : mode == "INOUT" ? ParameterDirection.InputOutput : ParameterDirection.Input;
                        parameters.Add(parameter);
                    }
                }
            }
            return parameters.ToArray();
        }
    }
}
