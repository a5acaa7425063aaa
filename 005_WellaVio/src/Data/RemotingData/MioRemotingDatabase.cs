/*
 * Runs stored procedures, text queries, scalar and non-query commands against an Enterprise
 * Library Database built from an IDBBase's settings. The ExecuteReader, ExecuteScalar and
 * ExecuteNonQuery overloads without a transaction first call _db.WaitTransaction, and pass to
 * their transactional overload with _db.LocalTransaction while a transaction is active. Otherwise
 * they loop, asking Retry after each failure and rethrowing the last error once a retry is
 * declined. A failed command clears _database, so the _Database property builds a fresh one on
 * next use. ExecuteReader copies rows into a DataList while the mutex is held.
 */
namespace WellaVio.Data.RemotingData;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Diagnostics;
using WellaVio.Data.Reports;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Instrumentation;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Threading;
using System.Runtime.ExceptionServices;
using WellaVio.Applications;

public class MioRemotingDatabase : MarshalByRefObject, IbgDatabase {
	private string _ConfigFile;
	private IDBBase _db;
	/// <summary>
	/// One mutex shared by the reader, non-query and select calls and the transactional scalar call
	/// on this instance.
	/// </summary>
	private bgMutex mutex = new bgMutex("ReadMutex");
	/// <summary>
	/// Null until built, and set back to null after a failed command; other members read it through
	/// _Database so it is rebuilt.
	/// </summary>
	private Database _database = null;
	private DataInstrumentationProvider _Notifier = null;

	public MioRemotingDatabase(IDBBase db) {
		_db = db;
		InitDB();
	}

	public MioRemotingDatabase(IDBBase db, string ConfigFile) {
		_db = db;
		_ConfigFile = ConfigFile;
		InitDB(ConfigFile);
	}

	/// <summary>
	/// Pauses two seconds unless the application instance is an IbgAppForms, then returns
	/// _db.AskForRetry's answer; true makes the calling loop run the command again.
	/// </summary>
	private bool Retry() {
		if (!(bgApplicationBase.Instance is IbgAppForms)) Thread.Sleep(2000);
		return _db.AskForRetry();
	}

	public void Close(IDataReader dbOut) {
		if (dbOut == null || dbOut.IsClosed) return;
		dbOut.Close();
	}

	[XmlIgnore]
	[JsonIgnore]
	private Database _Database {
		get {
			if (_database == null) {
				if (!string.IsNullOrEmpty(_ConfigFile)) InitDB(_ConfigFile);
				else InitDB();
			}
			return _database;
		}
	}

	/// <summary>
	/// _db.Reset runs before the factory builds the Database named _db.Name from a configuration
	/// source over _db.
	/// </summary>
	private void InitDB() {
		_db.Reset();
		_database = new DatabaseProviderFactory(new bgConfigurationSource(_db)).Create(_db.Name);
		_Notifier = (DataInstrumentationProvider)_database.GetInstrumentationEventProvider();
	}

	private void InitDB(string ConfigFile) {
		_db.Reset();
		_database = new DatabaseProviderFactory(new bgConfigurationSource(_db, ConfigFile)).Create(_db.Name);
		_Notifier = (DataInstrumentationProvider)_database.GetInstrumentationEventProvider();
	}

	public DataInstrumentationProvider DataBaseEventNotifier {
		get { return _Notifier; }
	}

	/// <summary>
	/// Always false here, so the early returns guarded by it in the command methods never run.
	/// </summary>
	public bool InDesignMode {
		get { return false; }
	}

	/// <summary>
	/// The call is written to the debug output first; parameters go through Convert.ToString, so
	/// {5, null} is logged as "5," followed by the time.
	/// </summary>
	public IbgDataReader ExecuteReader(string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return null;
		string[] parameterTexts = new string[parameterValues.Length];
		for (int i = 0; i < parameterValues.Length; i++) parameterTexts[i] = Convert.ToString(parameterValues[i]);
		Debug.Write(storedProcedureName + ": " + string.Join(",", parameterTexts) + " " + DateTime.Now.ToString() + "-");
		_db.WaitTransaction();
		// During a transaction the retry loop is skipped, and errors from the transactional
		// overload reach the caller at once.
		if (_db.IsInTransaction) return ExecuteReader(_db.LocalTransaction, storedProcedureName, parameterValues);
		IbgDataReader result = null;
		bool failed = false;
		Exception error = null;
		do {
			try {
				Debug.WriteLine(storedProcedureName);
				mutex.WaitOne("ExecuteReader");
				failed = false;
				// DataList reads every row and closes the database reader before the mutex is
				// released, so the returned reader works without database access.
				result = new bgRemotingDataReader(new DataList(_Database.ExecuteReader(storedProcedureName, parameterValues)));
			} catch (Exception e) {
				_database = null;
				if (mutex.IsWating) mutex.ReleaseMutex("ExecuteReader");
				failed = true;
				error = e;
			} finally {
				if (mutex.IsWating) mutex.ReleaseMutex("ExecuteReader");
			}
		} while (failed && Retry());
		// A failure the user declined to retry reaches the caller.
		if (failed) ExceptionDispatchInfo.Capture(error).Throw();
		Debug.WriteLine(DateTime.Now.ToString());
		return result;
	}

	/// <summary>
	/// Called directly and by the overload above during a transaction; there is no retry, and an
	/// error clears _database and is rethrown.
	/// </summary>
	public IbgDataReader ExecuteReader(DbTransaction transaction, string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return null;
		IbgDataReader result = null;
		try {
			mutex.WaitOne("ExecuteReader");
			result = new bgRemotingDataReader(new DataList(_Database.ExecuteReader(transaction, storedProcedureName, parameterValues)));
		} catch (Exception) {
			_database = null;
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteReader");
			throw;
		} finally {
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteReader");
		}
		return result;
	}

	/// <summary>
	/// Same wait, transaction hand-off and retry loop as ExecuteReader, returning whatever
	/// Database.ExecuteScalar returns.
	/// </summary>
	public object ExecuteScalar(string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return null;
		_db.WaitTransaction();
		if (_db.IsInTransaction) return ExecuteScalar(_db.LocalTransaction, storedProcedureName, parameterValues);
		object result = null;
		bool failed;
		Exception error = null;
		do {
			try {
				failed = false;
				result = _Database.ExecuteScalar(storedProcedureName, parameterValues);
			} catch (Exception e) {
				_database = null;
				failed = true;
				error = e;
			}
		} while (failed && Retry());
		if (failed) ExceptionDispatchInfo.Capture(error).Throw();
		return result;
	}

	public object ExecuteScalar(DbTransaction transaction, string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return null;
		object result = null;
		try {
			mutex.WaitOne("ExecuteScalar");
			result = _Database.ExecuteScalar(transaction, storedProcedureName, parameterValues);
		} catch (Exception e) {
			WellaVio.Debugs.D.W(e.ToString());
			_database = null;
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteScalar");
			throw;
		} finally {
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteScalar");
		}
		return result;
	}

	public int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return 0;
		int result = 0;
		try {
			mutex.WaitOne("ExecuteNonQuery");
			result = _Database.ExecuteNonQuery(transaction, storedProcedureName, parameterValues);
		} catch (Exception) {
			_database = null;
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteNonQuery");
			throw;
		} finally {
			if (mutex.IsWating) mutex.ReleaseMutex("ExecuteNonQuery");
		}
		return result;
	}

	/// <summary>
	/// Returns the count from Database.ExecuteNonQuery, with the same wait, transaction hand-off
	/// and retry loop as ExecuteReader.
	/// </summary>
	public int ExecuteNonQuery(string storedProcedureName, object[] parameterValues) {
		if (InDesignMode) return 0;
		_db.WaitTransaction();
		if (_db.IsInTransaction) return ExecuteNonQuery(_db.LocalTransaction, storedProcedureName, parameterValues);
		int result = 0;
		bool failed = false;
		Exception error = null;
		do {
			try {
				mutex.WaitOne("ExecuteNonQuery");
				failed = false;
				result = _Database.ExecuteNonQuery(storedProcedureName, parameterValues);
			} catch (Exception e) {
				_database = null;
				failed = true;
				error = e;
			} finally {
				mutex.ReleaseMutex("ExecuteNonQuery");
			}
		} while (failed && Retry());
		if (failed) ExceptionDispatchInfo.Capture(error).Throw();
		return result;
	}

	/// <summary>
	/// Returns the connection as the Database creates it; GetSelectFields, for one, opens and
	/// disposes its own.
	/// </summary>
	public DbConnection CreateConnection() {
		if (InDesignMode) return null;
		DbConnection connection = null;
		bool failed;
		do {
			failed = false;
			try {
				connection = _Database.CreateConnection();
			} catch (Exception e) {
				// Only a DbException whose ErrorCode equals ConnectionFailedExeceptionNumber
				// causes a retry. Any other failure, or a declined retry, reaches the caller.
				if (e is DbException dbException) {
					// Any DbException drops the cached Database, even when its code doesn't match
					// and it is rethrown.
					_database = null;
					if (dbException.ErrorCode == _db.ConnectionFailedExeceptionNumber) failed = true;
				}
				if (!failed || !Retry()) throw;
			}
		} while (failed);
		return connection;
	}

	public ReportList ExecuteSelect(string SelectQuery) {
		if (InDesignMode) return null;
		bgDataReader reader = null;
		bool failed = false;
		Exception error = null;
		do {
			try {
				mutex.WaitOne("ExecuteSelect");
				failed = false;
				reader = !_db.IsInTransaction
					? new bgDataReader(_Database.ExecuteReader(CommandType.Text, SelectQuery))
					: new bgDataReader(_Database.ExecuteReader(_db.LocalTransaction, CommandType.Text, SelectQuery));
			} catch (Exception e) {
				_database = null;
				failed = true;
				error = e;
			} finally {
				mutex.ReleaseMutex("ExecuteSelect");
			}
		} while (failed && Retry());
		if (failed) ExceptionDispatchInfo.Capture(error).Throw();
		Debug.WriteLine(DateTime.Now.ToString());
		// The reader is read into a ReportList only after the mutex is released; a failure the
		// user declined to retry is thrown above.
		return reader != null ? new ReportList(reader) : null;
	}

	/// <summary>
	/// Executes SelectQuery with CommandBehavior.SchemaOnly, so only column names and types come
	/// back, each as a ReportField with a null value. Any exception is swallowed, and the result is
	/// then the fields gathered so far, possibly an empty list.
	/// </summary>
	public List<ReportField> GetSelectFields(string SelectQuery) {
		List<ReportField> fields = null;
		if (InDesignMode) return null;
		try {
			fields = new List<ReportField>();
			using (DbConnection connection = _Database.CreateConnection()) {
				connection.Open();
				DbCommand command = _Database.GetSqlStringCommand(SelectQuery);
				command.Connection = connection;
				using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly)) {
					for (int i = 0; i < reader.FieldCount; i++) fields.Add(new ReportField(reader.GetName(i), i, reader.GetFieldType(i), null));
				}
			}
		} catch (Exception) {
		}
		return fields;
	}

	public void StartLogger(string nome) {
	}

	public void StartLogger(string pasta, string nome) {
	}

	/// <summary>
	/// Returning null gives this remoted object an unlimited lease, so it isn't collected while
	/// clients hold references.
	/// </summary>
	public override object InitializeLifetimeService() {
		return null;
	}
}
