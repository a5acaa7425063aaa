/*
 * Adapts Database to SQL Server: the connection string is built from the base properties, sys
 * catalog views list tables and columns, and GetDate gives the server time.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace WellaVio.Databases
{
	public class SQLDatabase : Database
	{
		public SQLDatabase(string serverName, string database, string userName, string password) :
			base(serverName, database, userName, password)
		{
		}

		/// <summary>
		/// The base class resolves the factory by this name through DbProviderFactories.GetFactory,
		/// so it must be registered under it.
		/// </summary>
		public override string ProviderName { get => "System.Data.SqlClient"; }

		protected override string GetConnectionString()
		{
			var csb = Provider.CreateConnectionStringBuilder() as SqlConnectionStringBuilder;
			csb.DataSource = ServerName;
			csb.InitialCatalog = Name;
			csb.UserID = UserName;
			csb.Password = Password;
			return csb.ConnectionString;
		}

		protected internal override string GetAllTablesQuery()
		{
			return "select object_id as ID,Name from sys.tables";
		}

		protected internal override string GetAllColumnFromTable(int id)
		{
			// The join on xusertype maps each column's type id to a type name; the aliases match
			// those in the PostgreSQL version.
			return @"select sys.columns.name,
	                        sys.systypes.Name as ColumnTypeDescription,
	                        sys.columns.is_nullable as  IsNullable,
	                        sys.columns.max_length as Lenght,
	                        sys.columns.is_identity as IsIdentity,
                    	    sys.columns.is_computed as IsCalculated
                    from sys.columns
                    inner join sys.systypes on 
                    sys.systypes.xusertype = system_type_id
                    where sys.columns.object_id=" + id.ToString();
		}

		public override System.DateTime GetDateTime()
		{
			// GetDate includes the time of day, unlike the PostgreSQL CURRENT_DATE.
			return ExecuteScalar<System.DateTime>("SELECT GetDate()").Value;
		}
	}
}
