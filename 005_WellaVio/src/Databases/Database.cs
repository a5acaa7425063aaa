/*
 * Gives one lazily built ADO.NET connection per instance, drawn from a provider factory and
 * connection string that subclasses supply, and hands out commands, parameters and readers on it.
 * The connection opens on demand when a command is created or a transaction begins. CloseReader
 * closes it again unless a transaction is active, and commands created while one is active are
 * bound to it. Entity reads go through a TypeCacheItem per entity type, built on first use and
 * kept in MetaCache. DBEntity holds each row's values by position, in the property order of that
 * cache item.
 */
using WellaVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace WellaVio.Databases
{
	public abstract class Database
	{
		public Database(string serverName, string database, string userName, string password)
		{
			ServerName = serverName;
			Name = database;
			UserName = userName;
			Password = password;
			MetaCache = new Dictionary<Type, ITypeCacheItem>();
		}

		#region Properties

		public string ServerName { get; private set; }
		public string Name { get; private set; }
		public string UserName { get; private set; }
		public string Password { get; private set; }
		/// <summary>
		/// True from BeginTransaction until Commit or Rollback; TryClose and CreateCommand depend
		/// on it.
		/// </summary>
		public bool IsInTransaction { get => activeTransaction != null; }

		public abstract string ProviderName { get; }

		#endregion



		#region General SQL

		/// <summary>
		/// This closes the connection as well as the reader, unless a transaction is pending. The
		/// next CreateCommand reopens it.
		/// </summary>
		public void CloseReader()
		{
			// The reader is null if none was executed, or may already be closed by its caller.
			if (activeReader != null && !activeReader.IsClosed)
				activeReader.Close();
			TryClose();
			activeReader = null;
		}
		public void BeginTransaction()
		{
			// Going through the Connection property creates the connection if needed, so the field
			// used two lines down is set. A second call while a transaction is active returns here
			// without nesting, and the first Commit ends it.
			if (Connection.State == ConnectionState.Closed) Connection.Open();
			if (activeTransaction != null)
				return;
			activeTransaction = connection.BeginTransaction();
		}
		public void Commit()
		{
			if (activeTransaction != null)
				activeTransaction.Commit();
			// Clearing the field even with no transaction keeps Commit a no-op in that case. The
			// connection stays open until the next TryClose.
			activeTransaction = null;
		}

		public void Rollback()
		{
			if (activeTransaction == null)
				return;
			activeTransaction.Rollback();
			activeTransaction = null;
		}

		public void TryClose()
		{
			if (IsInTransaction)
				return;
			// Uses the field directly, so the connection must already have been created by
			// CreateCommand or BeginTransaction.
			connection.Close();
		}





		public DbCommand CreateCommand(string query)
		{
			// Reopens a connection that CloseReader closed after the previous read.
			if (Connection.State == ConnectionState.Closed)
				Connection.Open();
			DbCommand cmd = Provider.CreateCommand();
			cmd.CommandText = query;
			cmd.CommandType = CommandType.Text;
			cmd.Connection = connection;
			// A command on a connection with a pending transaction has to carry that transaction.
			if (IsInTransaction) cmd.Transaction = activeTransaction;
			return cmd;
		}

		public DbParameter CreateParameter(string name, object value)
		{
			DbParameter p = Provider.CreateParameter();
			p.ParameterName = name;
			p.Value = value;
			return p;
		}

		public DbDataReader ExecuteReader(DbCommand command)
		{
			Debug.WriteLine("Execute" + command.CommandText);
			// Only the latest reader is tracked; a second call replaces the one CloseReader will
			// close.
			activeReader = command.ExecuteReader();
			return activeReader;
		}

		public DbDataReader ExecuteReader(string command)
		{
			return ExecuteReader(CreateCommand(command));
		}
		public Nullable<T> ExecuteScalar<T>(DbCommand command) where T : struct
		{
			object res = command.ExecuteScalar();
			// Both null and DBNull give null; the cast unboxes, so the stored type must be exactly
			// T, e.g. a bigint count read as int throws.
			if (res != null && res != DBNull.Value)
				return (T)res;
			else return null;
		}

		public int ExecuteNonQuery(DbCommand command)
		{
			return command.ExecuteNonQuery();
		}

		protected virtual DbProviderFactory Provider
		{
			get
			{
				// Resolved once through the registry by ProviderName and reused afterwards.
				if (provider == null)
					provider = DbProviderFactories.GetFactory(ProviderName);
				return provider;
			}
		}
		private DbConnection Connection
		{
			get
			{
				if (connection == null)
				{
					connection = Provider.CreateConnection();
					connection.ConnectionString = GetConnectionString();
				}
				return connection;
			}
		}


		#endregion

		#region FormulaOne



		public Nullable<T> ExecuteScalar<T>(string query) where T : struct
		{
			return ExecuteScalar<T>(CreateCommand(query));
		}

		public void AddParameter(DbCommand command, string name, object value)
		{
			command.Parameters.Add(CreateParameter(name, value));
		}

		#endregion

		#region Entity Framework
		public List<T> Query<T>(string query) where T : DBEntity,new()
		{
			return GetTypeCache<T>().Query(query);
		}

		public List<T> GetAll<T>(string append = "") where T : DBEntity, new()
		{
			return GetTypeCache<T>().ReadAll(append);
		}

		/// <summary>
		/// The finally closes the reader and connection even when Read throws on a column-count
		/// mismatch.
		/// </summary>
		public List<T> GetFromCommand<T>(DbCommand cmd) where T : DBEntity, new()
		{
			try { return GetTypeCache<T>().Read(ExecuteReader(cmd)); }
			finally { CloseReader(); }
		}
		private TypeCacheItem<T> GetTypeCache<T>() where T : DBEntity, new()
		{
			ITypeCacheItem _cacheItem = null;
			MetaCache.TryGetValue(typeof(T), out _cacheItem);
			// On the first call for T, the TypeCacheItem reflects the properties, builds the
			// default query and the readers; later calls reuse it.
			if (_cacheItem == null)
			{
				_cacheItem = new TypeCacheItem<T>(this);
				MetaCache.Add(typeof(T), _cacheItem);
			}
			return _cacheItem as TypeCacheItem<T>;
		}
		#endregion

		#region Abstract members

		public abstract System.DateTime GetDateTime();

		protected abstract string GetConnectionString();

		protected internal abstract string GetAllTablesQuery();

		protected internal abstract string GetAllColumnFromTable(int id);
		#endregion

		private DbConnection connection;
		private DbProviderFactory provider;
		private DbTransaction activeTransaction;
		private DbDataReader activeReader;
		private Dictionary<System.Type, ITypeCacheItem> MetaCache;
		
	}

	public class DBEntity
	{
		public ITypeCacheItem TypeCache { get; protected internal set; }
		internal List<object> Values { get; set; }
		public DBEntity()
		{
			Values = new List<object>();
		}
		public T GetField<T>(string name)
		{

			// Names match case-insensitively; an unknown name gives default(T). The cast unboxes,
			// and Boolean columns are stored as int 1 or 0, so read them with GetField<int>.
			int i = TypeCache.GetFieldIndex(name);
			if (i >= 0)
			{
				return (T)Values[i];
			}
			return default(T);
		}
	}
}
