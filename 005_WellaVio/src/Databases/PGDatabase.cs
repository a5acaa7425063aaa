using System;
using System.Data.Common;
using System.Linq;

namespace WellaVio.Databases
{
	public class PGDatabase : Database
	{
		public PGDatabase(string serverName, string database, string userName, string password) :
			base(serverName, database, userName, password)
		{
		}

		public override string ProviderName { get => "Npgsql"; }
		/// <summary>
		/// This uses the Npgsql factory instance directly instead of looking it up by ProviderName.
		/// </summary>
		protected override DbProviderFactory Provider => Npgsql.NpgsqlFactory.Instance;

		protected override string GetConnectionString()
		{
			var csb = Provider.CreateConnectionStringBuilder() as Npgsql.NpgsqlConnectionStringBuilder;
			csb.Host = ServerName;
			csb.Database = Name;
			csb.Username = UserName;
			// Password is added as a raw connection-string key.
			csb.Add("Password", Password);
			return csb.ConnectionString;
		}

		protected internal override string GetAllTablesQuery()
		{
			return "select object_id as ID,Name from sys.tables";
		}

		protected internal override string GetAllColumnFromTable(int id)
		{
			// id is an int, so only digits and a sign are added to the SQL text.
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

		public override DateTime GetDateTime()
		{
			// CURRENT_DATE has no time of day, so the result is at midnight. .Value throws if the
			// query returns NULL.
			return ExecuteScalar<DateTime>("SELECT CURRENT_DATE").Value;
		}
	}
}
