/*
 * Adapts Database to PostgreSQL through Npgsql, building the connection string from the base
 * properties and supplying catalog queries and the server date.
 */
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
		/// Returning the factory instance directly skips the base class's DbProviderFactories
		/// lookup, so Npgsql need not be registered under ProviderName.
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
			// PostgreSQL's catalog: the tables of the public schema, by oid.
			return "select oid::int as ID,relname as Name from pg_class where relkind = 'r' and relnamespace = 'public'::regnamespace";
		}

		protected internal override string GetAllColumnFromTable(int id)
		{
			// attnum > 0 skips system columns, and dropped columns are excluded; the column
			// aliases match those in the SQL Server version.
			return @"select a.attname as name,
	                        format_type(a.atttypid, a.atttypmod) as ColumnTypeDescription,
	                        not a.attnotnull as IsNullable,
	                        a.attlen as Lenght,
	                        a.attidentity <> '' as IsIdentity,
                    	    a.attgenerated <> '' as IsCalculated
                    from pg_attribute a
                    where a.attnum > 0 and not a.attisdropped
                    and a.attrelid=" + id.ToString();
		}

		public override DateTime GetDateTime()
		{
			// CURRENT_DATE has no time part, so the result is at midnight; Value throws if the
			// query returns null.
			return ExecuteScalar<DateTime>("SELECT CURRENT_DATE").Value;
		}
	}
}
