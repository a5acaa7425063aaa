using System.Configuration;
using System.Data;
using System.Data.Common;

namespace WellaVio.ApplicationUpdate
{

    public enum ConnectionState
    {
        KeepOpen,
        CloseOnExit
    }

    public enum Providers
    {
        SqlServer,
        OleDb,
        Oracle,
        ODBC,
        ConfigDefined
    }

    /// <summary>
    /// Runs plain queries through the ADO.NET provider of the given kind. The provider is looked up
    /// by its invariant name in DbProviderFactories; the SqlServer kind's is the app config's
    /// appSettings SqlServerProvider, System.Data.SqlClient where it is absent. ConfigDefined takes
    /// the connection string and provider from the connectionStrings entry of that name.
    /// </summary>
    public class DatabaseHelper
    {
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        public DatabaseHelper(string connectionString) : this(connectionString, Providers.SqlServer)
        {
        }

        public DatabaseHelper(string connectionString, Providers provider)
        {
            string invariant;
            this.connectionString = connectionString;
            switch (provider)
            {
                case Providers.OleDb: invariant = "System.Data.OleDb"; break;
                case Providers.Oracle: invariant = "System.Data.OracleClient"; break;
                case Providers.ODBC: invariant = "System.Data.Odbc"; break;
                case Providers.ConfigDefined:
                    // The argument is the entry's name. A name that is not in the config leaves
                    // settings null, so the next line throws.
                    ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionString];
                    invariant = settings.ProviderName;
                    this.connectionString = settings.ConnectionString;
                    break;
                default: invariant = ConfigurationManager.AppSettings["SqlServerProvider"] ?? "System.Data.SqlClient"; break;
            }
            // Throws when no provider is registered under the invariant name.
            factory = DbProviderFactories.GetFactory(invariant);
        }

        private DbCommand CreateCommand(string text)
        {
            // The connection is opened here and belongs to the caller, which must close it through
            // the reader or the command.
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            DbCommand command = connection.CreateCommand();
            command.CommandText = text;
            // A lone name is a stored procedure, as the server would run it.
            if (text.Trim().IndexOfAny(new[] { ' ', '\r', '\n', '\t' }) < 0)
                command.CommandType = CommandType.StoredProcedure;
            connection.Open();
            return command;
        }

        /// <summary>The reader closes its connection when it is closed.</summary>
        public DbDataReader ExecuteReader(string text)
        {
            DbCommand command = CreateCommand(text);
            try
            {
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // No reader owns the connection yet, so it is closed here before rethrowing.
                command.Connection.Close();
                throw;
            }
        }

        /// <summary>
        /// SchemaOnly returns column details without rows. The connection is disposed on return.
        /// </summary>
        public DataTable ExecuteSchema(string text)
        {
            DbCommand command = CreateCommand(text);
            using (command.Connection)
            using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                return reader.GetSchemaTable();
        }
    }

}
