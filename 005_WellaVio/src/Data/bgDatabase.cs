/*
 * Runs stored procedures and SQL text through an Enterprise Library Database, which is built
 * lazily from the IDBBase configuration and rebuilt after a database failure. Each call first
 * waits on the IDBBase transaction state. When a local transaction is open, the call runs once
 * inside it with no retries. Otherwise, in most calls, a failure is logged, the cached Database is
 * dropped, and IDBBase decides whether the call runs again; RaiseRetrySuccess reports a retried
 * call that then succeeds. Most reader, scalar and select calls are serialized through one
 * bgMutex, and a reader keeps that mutex held until it is passed to Close. Timings and failures
 * are recorded through a StoredProcedureExecutionLog.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Data.Common;
using WellaVio.Data.Reports;
using WellaVio.Applications;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data.Instrumentation;
using System.Diagnostics;
using System.Xml.Serialization;

using System.Collections.Generic;
using System.Data;

namespace WellaVio.Data
{
    /// <summary>
    /// Deriving from MarshalByRefObject means that callers in another application domain hold a
    /// proxy, while the calls run in the domain that created the object.
    /// </summary>
    public class bgDatabase : MarshalByRefObject, IbgDatabase
    {
        #region Class Variables
        const string logFile = "c:\\Log.log";
        /// <summary>
        /// Taken from StoredProcedureExecutionLog.Instance in both constructors, after InitDB, and
        /// closed by the finalizer.
        /// </summary>
        StoredProcedureExecutionLog SpLogger;
        public void StartLogger(string nome)
        {
        bgApplicationBase.Log("StartLogger " + nome);
        SpLogger.Start(nome);
        }
        public void StartLogger(string pasta, string nome)
        {
        SpLogger.Start(pasta, nome);
        }
        string _ConfigFile;
        /// <summary>
        /// Whether a failed call runs again is left entirely to IDBBase.AskForRetry. A false answer
        /// makes the calling loop rethrow, except in CreateConnection, which then returns null.
        /// </summary>
        bool Retry()
        {
            return _db.AskForRetry();
        }
        /// <summary>
        /// Supplies the connection configuration, the transaction state and the retry decision.
        /// Each InitDB starts by resetting it.
        /// </summary>
        IDBBase _db;
        #endregion

        #region Constructor
        bool IsRetry = false;
        /// <summary>
        /// Initializes a WellaVio.Data.bgDatabase with a default configuration file.
        /// </summary>
        public bgDatabase(IDBBase db)
        {
            _db = db;
            InitDB();
            SpLogger = StoredProcedureExecutionLog.Instance;
        }


        /// <summary>
        /// Initializes a WellaVio.Data.bgDatabase with a custom configuration file.
        /// </summary>
        /// <param name="ConfigFile">configuration file that contains the connection string info</param>
        public bgDatabase(IDBBase db, string ConfigFile)
        {
            _db = db; ;
            _ConfigFile = ConfigFile;
            InitDB(ConfigFile);
            SpLogger = StoredProcedureExecutionLog.Instance;
        }
        #endregion

        #region Class methods

        /// <summary>
        /// One mutex per instance, shared by ExecuteReader, ExecuteScalar and ExecuteSelect. The
        /// ExecuteNonQuery overloads, GetSelectFields and CreateConnection never take it.
        /// </summary>
        bgMutex mutex = new bgMutex("Query Mutex");

        /// <summary>
        /// //use this to close datareader after you have opened connection
        /// </summary>
        /// <param name="dbOut">Markerowner DataReader Instance</param>
        public virtual void Close(IDataReader dbOut)
        {
            // Ends a read started by ExecuteReader or ExecuteSelect: the reader is closed if there
            // is one, and the mutex is always released. Call this once per returned reader, from
            // the thread that ran the query, because System.Threading.Mutex throws
            // ApplicationException when a thread that does not own it releases it.
            if (dbOut == null)
            {
            }
            else
                dbOut.Close();

            mutex.ReleaseMutex("Close");
        }

        Database _database = null;
        /// <summary>
        /// Built on first use, and again after a failure sets _database to null. It reuses the
        /// constructor's config file when one was given. It is kept out of XML and JSON
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        Database _Database
        {
            get
            {
                if (_database == null)
                    if (!String.IsNullOrEmpty(_ConfigFile)) InitDB(_ConfigFile); else InitDB();
                return _database;
            }
        }



        /// <summary>
        /// The null check covers a constructor that threw before SpLogger was assigned, since the
        /// finalizer still runs for such an object.
        /// </summary>
        ~bgDatabase()
        {
            if (SpLogger == null) return;
            SpLogger.Close();
        }

        /// <summary>
        /// Resets IDBBase, then asks the provider factory for the database registered under
        /// IDBBase.Name in a configuration source built from IDBBase. Its instrumentation provider
        /// is cached for DataBaseEventNotifier.
        /// </summary>
        void InitDB()
        {
            _db.Reset();
            // 'bgConfigurationSource' is a custom class which encapsulates the process of connection database and basics properties below
            _database = new DatabaseProviderFactory(new bgConfigurationSource(_db)).Create(_db.Name);//It uses _db's name property for connect
            _Notifier = (DataInstrumentationProvider)_database.GetInstrumentationEventProvider();
        }
        /// <summary>
        /// Same as the other InitDB, except that the configuration source also receives the config
        /// file.
        /// </summary>
        void InitDB(string ConfigFile)
        {
            _db.Reset();
            _database = new DatabaseProviderFactory(new bgConfigurationSource(_db, ConfigFile)).Create(_db.Name);
            _Notifier = (DataInstrumentationProvider)_database.GetInstrumentationEventProvider();
        }
        #endregion

        /// <summary>
        /// Replaced on every InitDB, so handlers attached to an earlier provider object stop
        /// receiving that instance's events after a rebuild.
        /// </summary>
        DataInstrumentationProvider _Notifier = null;
        public DataInstrumentationProvider DataBaseEventNotifier
        {
            get
            {
                return _Notifier;
            }
        }

        /// <summary>
        /// Always false, so none of the InDesignMode guards below ever returns early.
        /// </summary>
        public bool InDesignMode
        {
            get
            {
                return false;
            }
        }

        #region ExecuteReader implementations

        /// <summary>
        /// Records a failed call by passing the full exception text and the parameters to
        /// SpLogger.EndProcedure.
        /// </summary>
        public void ShowError(string procedure, Exception ex, params object[] parameterValues)
        {
            SpLogger.EndProcedure(procedure, ex.ToString(), parameterValues);
        }

        /// <summary>
        /// Tells IDBBase that a call which failed at least once has now succeeded.
        /// </summary>
        public void RaiseRetrySuccess()
        {
            if (_db == null) return;
            _db.RaiseRetrySuccess();
        }

        /// <summary>
        /// Runs a stored procedure and returns its rows wrapped in a bgDataReader. parameterValues
        /// must not be null, because its Length is read first. On success the mutex stays held, so
        /// the caller must read the rows and then pass the reader to Close.
        /// </summary>
        public IbgDataReader ExecuteReader(string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return null;
            string[] s = new string[parameterValues.Length];
            _db.WaitTransaction();
            if (_db.IsInTransaction)
            {
                // Inside an open transaction there is no retry loop: the transaction overload runs
                // the procedure once.
                return ExecuteReader(_db.LocalTransaction, storedProcedureName, parameterValues);
            }
            bgDataReader Reader = null;
            bool ret = false;
            bool IsRetry = false;
            int ExeptionCount = 0;
            do
                try
                {
                    Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    // Taken anew on each attempt. The catch releases it before asking about a
                    // retry, so the mutex is not held while Retry runs.
                    mutex.WaitOne("ExecuteReader");
                    ret = false;
                    SpLogger.StartProcedure();
                    // After a failed attempt, _Database rebuilds the Database here, so each retry
                    // starts from a fresh InitDB.
                    Reader = new bgDataReader(_Database.ExecuteReader(storedProcedureName, parameterValues));
                    SpLogger.EndProcedure(storedProcedureName, parameterValues);
                }
                catch (Exception err)
                {
                    bgApplicationBase.Log(err.ToString(), EventLogEntryType.Error);
                    mutex.ReleaseMutex("ExecuteReader");
                    ShowError(storedProcedureName, err, parameterValues);
                    // Drops the cached Database so that the next attempt or call rebuilds it.
                    _database = null;
                    ret = true;
                    IsRetry = true;
                    bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);
                    // The user is asked once for each failure. The counter is checked only after the
                    // user says yes, so a call runs at most five times: one first attempt and four
                    // retries (ExeptionCount 0 to 3) before this throws.
                    bool retry = Retry();
                    if (retry && ExeptionCount >= 3)
                    {
                        ret = false;
                        throw;
                    }
                    if (!retry)
                    {
                        ret = false;
                        throw;
                    }
                    ExeptionCount++;
                }
            while (ret);
            // IsRetry is true only when an earlier attempt failed before the one that succeeded.
            if (IsRetry)
                RaiseRetrySuccess();
            return Reader;
        }
        /// <summary>
        /// Runs the procedure once inside the given transaction. Like the other overload, it leaves
        /// the mutex held on success for Close to release.
        /// </summary>
        public IbgDataReader ExecuteReader(DbTransaction transaction, string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return null;
            bgDataReader Reader = null;
            bool ret = false;
            try
            {
                _db.WaitTransaction();
                Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                mutex.WaitOne("ExecuteReader");
                ret = false;
                SpLogger.StartProcedure();
                Reader = new bgDataReader(_Database.ExecuteReader(transaction, storedProcedureName, parameterValues));
                SpLogger.EndProcedure(storedProcedureName, parameterValues);
            }
            catch (DbException err)
            {
                ShowError(storedProcedureName, err, parameterValues);
                // IsWating is false when the failure came before the mutex was taken, for example
                // in WaitTransaction, so only a held mutex is released.
                if (mutex.IsWating)
                    mutex.ReleaseMutex("ExecuteReader");
                bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);
                _database = null;
                // While the application is closing, the error is swallowed and null is returned
                // instead of a reader.
                if (!bgApplicationBase.Closing)
                    throw;
            }
            catch (Exception)
            {
                // Any other failure also lets the mutex go, so later queries do not wait forever.
                if (mutex.IsWating)
                    mutex.ReleaseMutex("ExecuteReader");
                throw;
            }


            return Reader;
        }


        #endregion

        #region ExecuteScalar implementations
        /// <summary>
        /// Runs SQL text and returns the first column of the first row. Unlike ExecuteReader, it
        /// releases the mutex itself on success.
        /// </summary>
        public object ExecuteScalar(string query)
        {
            if (InDesignMode) return null;
            _db.WaitTransaction();
            // Numbered progress markers in the application log. Marker 2 means the transaction
            // branch was taken; markers 4 and 5 bracket the database call.
            bgApplicationBase.Log("1");
            if (_db.IsInTransaction)
            {
                bgApplicationBase.Log("2");
                // In a transaction the text runs directly, with no mutex, no SpLogger timing and
                // no retry.
                return _Database.ExecuteScalar(_db.LocalTransaction, System.Data.CommandType.Text, query);
            }
            object ret = null;
            bool Aborted = false;
            bool IsRetry = false;
            int RetryCount = 0;
            bool RetyQuery;
            do
            {
                bgApplicationBase.Log("3");
                try
                {
                    RetyQuery = false;
                    Debug.WriteLine(query + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    mutex.WaitOne("ExecuteScalar");
                    bgApplicationBase.Log("4");
                    SpLogger.StartProcedure();
                    ret = _Database.ExecuteScalar(System.Data.CommandType.Text, query);
                    bgApplicationBase.Log("5");
                    SpLogger.EndProcedure(query);
                    mutex.ReleaseMutex("ExecuteScalar");
                }
                catch (DbException err)
                {
                    // Only a DbException leads to a retry. Any other exception falls to the next
                    // catch and is rethrown at once.
                    bgApplicationBase.Log(err.ToString(), EventLogEntryType.Error);
                    ShowError(query, err);
                    if (mutex.IsWating)
                        mutex.ReleaseMutex("ExecuteScalar");
                    _database = null;
                    bgApplicationBase.Log(SpLogger.GetDetails(query), err);


                    RetyQuery = true;
                    IsRetry = true;


                    bool retry = Retry();
                    // The bound is the same as in ExecuteReader: with RetryCount going from 0 to
                    // 3, the query runs at most five times.
                    if (retry && RetryCount >= 3)
                    {
                        Aborted = false;
                        throw;
                    }
                    if (!retry)
                    {
                        Aborted = false;
                        throw;
                    }
                    RetryCount++;
                }
                catch (Exception)
                {
                    // Any other failure also lets the mutex go, so later queries do not wait forever.
                    if (mutex.IsWating)
                        mutex.ReleaseMutex("ExecuteScalar");
                    throw;
                }
            } while (RetyQuery);
            if (IsRetry)
                RaiseRetrySuccess();
            return ret;
        }
        /// <summary>
        /// The stored-procedure form of the scalar loop above, with the same mutex handling and the
        /// same limit of five runs.
        /// </summary>
        public object ExecuteScalar(string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return null;
            _db.WaitTransaction();

            if (_db.IsInTransaction)
            {
                return ExecuteScalar(_db.LocalTransaction, storedProcedureName, parameterValues);
            }
            object ret = null;
            bool Aborted = false;
            bool IsRetry = false;
            int ExecuteCount = 0;
            bool RetryExecute;
            do
            {
                try
                {
                    RetryExecute = false;
                    Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    mutex.WaitOne("ExecuteScalar"); SpLogger.StartProcedure();
                    ret = _Database.ExecuteScalar(storedProcedureName, parameterValues);
                    SpLogger.EndProcedure(storedProcedureName, parameterValues);
                    mutex.ReleaseMutex("ExecuteScalar");
                }
                catch (DbException err)
                {
                    bgApplicationBase.Log(err.ToString(), System.Diagnostics.EventLogEntryType.Error);
                    ShowError(storedProcedureName, err, parameterValues);
                    if (mutex.IsWating)
                        mutex.ReleaseMutex("ExecuteScalar");
                    _database = null;
                    bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);

                    RetryExecute = true;
                    IsRetry = true;

                    bool retry = Retry();
                    if (retry && ExecuteCount >= 3)
                    {
                        Aborted = false;
                        throw;
                    }
                    if (!retry)
                    {
                        Aborted = false;
                        throw;
                    }
                    ExecuteCount++;
                }
                catch (Exception)
                {
                    // Any other failure also lets the mutex go, so later queries do not wait forever.
                    if (mutex.IsWating)
                        mutex.ReleaseMutex("ExecuteScalar");
                    throw;
                }
            } while (RetryExecute);
            if (IsRetry)
                RaiseRetrySuccess();
            return ret;
        }
        /// <summary>
        /// A single attempt inside the given transaction. On any failure a held mutex is released
        /// and the exception is rethrown.
        /// </summary>
        public object ExecuteScalar(DbTransaction transaction, string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return null;
            object ret;
            try
            {

                _db.WaitTransaction();
                Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                mutex.WaitOne("ExecuteScalar"); SpLogger.StartProcedure();
                ret = _Database.ExecuteScalar(transaction, storedProcedureName, parameterValues);
                SpLogger.EndProcedure(storedProcedureName, parameterValues);
                mutex.ReleaseMutex("ExecuteScalar");
            }
            catch (DbException err)
            {
                ShowError(storedProcedureName, err, parameterValues);
                if (mutex.IsWating)
                    mutex.ReleaseMutex("ExecuteScalar");
                bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);
                _database = null;
                throw;
            }
            catch (Exception)
            {
                // Any other failure also lets the mutex go, so later queries do not wait forever.
                if (mutex.IsWating)
                    mutex.ReleaseMutex("ExecuteScalar");
                throw;
            }
            return ret;
        }
        #endregion
        #region ExecuteNonQuery implementations

        /// <summary>
        /// Runs the procedure once in the transaction and returns the provider's affected-row
        /// count. The non-query overloads never take the mutex, so they can run while a reader from
        /// this instance still holds it.
        /// </summary>
        public int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return 0;
            int ret;
            try
            {
                _db.WaitTransaction();
                Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                SpLogger.StartProcedure();
                ret = _Database.ExecuteNonQuery(transaction, storedProcedureName, parameterValues);
                SpLogger.EndProcedure(storedProcedureName, parameterValues);
            }
            catch (DbException err)
            {
                ShowError(storedProcedureName, err, parameterValues);
                bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);
                _database = null;
                throw;
            }
            return ret;
        }
        /// <summary>
        /// The whole table is wrapped as the one parameter value, so the procedure receives it as a
        /// single argument.
        /// </summary>
        public int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, DataTable parameterValues)
        {
            if (InDesignMode) return 0;
            int ret;
            try
            {
                _db.WaitTransaction();
                Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                SpLogger.StartProcedure();
                ret = _Database.ExecuteNonQuery(transaction, storedProcedureName, new object[] { parameterValues });
                SpLogger.EndProcedure(storedProcedureName, new object[] { parameterValues });
            }
            catch (DbException err)
            {
                ShowError(storedProcedureName, err, new object[] { parameterValues });
                bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, new object[] { parameterValues }), err);
                _database = null;
                throw;
            }
            return ret;
        }
        /// <summary>
        /// The same retry loop as the scalar calls, at most five runs, but without the mutex. The
        /// table again becomes the single parameter value.
        /// </summary>
        public int ExecuteNonQuery(string storedProcedureName, DataTable parameterValues)
        {
            if (InDesignMode) return 0;
            if (_db.IsInTransaction)
            {
                return ExecuteNonQuery(_db.LocalTransaction, storedProcedureName, parameterValues);
            }
            int ret = 0;
            bool Aborted = false;
            bool IsRetry = false;
            int ExecuteCount = 0;
            bool RetryExecute;
            do
            {
                try
                {
                    RetryExecute = false;
                    SpLogger.StartProcedure();
                    Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    ret = _Database.ExecuteNonQuery(storedProcedureName, new object[] { parameterValues });
                    SpLogger.EndProcedure(storedProcedureName, new object[] { parameterValues });
                }
                catch (DbException err)
                {
                    bgApplicationBase.Log(err.ToString(), System.Diagnostics.EventLogEntryType.Error);
                    ShowError(storedProcedureName, err, new object[] { parameterValues });

                    _database = null;

                    RetryExecute = true;
                    IsRetry = true;


                    bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, new object[] { parameterValues }), err);

                    bool retry = Retry();
                    if (retry && ExecuteCount >= 3)
                    {
                        Aborted = false;
                        throw;
                    }
                    if (!retry)
                    {
                        Aborted = false;
                        throw;
                    }
                    ExecuteCount++;
                }
            } while (RetryExecute);
            if (IsRetry)
                RaiseRetrySuccess();

            return ret;
        }
        /// <summary>
        /// The same retry loop as the table overload, for an ordinary parameter array.
        /// </summary>
        public int ExecuteNonQuery(string storedProcedureName, object[] parameterValues)
        {
            if (InDesignMode) return 0;
            if (_db.IsInTransaction)
            {
                return ExecuteNonQuery(_db.LocalTransaction, storedProcedureName, parameterValues);
            }
            int ret = 0;
            bool Aborted = false;
            bool IsRetry = false;
            int ExecuteCount = 0;
            bool RetryExecute;
            do
            {
                try
                {
                    RetryExecute = false;
                    SpLogger.StartProcedure();
                    Debug.WriteLine(storedProcedureName + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    ret = _Database.ExecuteNonQuery(storedProcedureName, parameterValues);
                    SpLogger.EndProcedure(storedProcedureName, parameterValues);
                }
                catch (DbException err)
                {
                    bgApplicationBase.Log(err.ToString(), System.Diagnostics.EventLogEntryType.Error);
                    ShowError(storedProcedureName, err, parameterValues);
                    _database = null;

                    RetryExecute = true;
                    IsRetry = true;


                    bgApplicationBase.Log(SpLogger.GetDetails(storedProcedureName, parameterValues), err);

                    bool retry = Retry();
                    if (retry && ExecuteCount >= 3)
                    {
                        Aborted = false;
                        throw;
                    }
                    if (!retry)
                    {
                        Aborted = false;
                        throw;
                    }
                    ExecuteCount++;
                }
            } while (RetryExecute);
            if (IsRetry)
                RaiseRetrySuccess();

            return ret;
        }

        #endregion

        #region CreateConnection
        /// <summary>
        /// Keeps trying with no attempt limit for as long as Retry agrees after each DbException.
        /// If Retry declines, the failure is not rethrown and null is returned. Other exception
        /// types escape at once.
        /// </summary>
        public DbConnection CreateConnection()
        {
            if (InDesignMode) return null;
            bool Aborted = false;
            DbConnection ret = null;
            do
            {
                try
                {
                    Aborted = false;
                    ret = _Database.CreateConnection();

                }
                catch (DbException err)
                {
                    ShowError("CreateConnection", err);
                    _database = null;
                    Aborted = true;
                }
            } while (Aborted && Retry());

            return ret;
        }
        #endregion
        /// <summary>
        /// Cria uma lista de dados a partir do resultado da query da Sql
        /// </summary>
        /// <param name="SelectQuery">Esta Função so funciona com uma escrita sql simples, sem transações.
        /// No select devem vir os campos que vão ser exibidos no relatório.
        /// Todos os campos que comecem por "ID" e terminem por qualquer coisa que não seja "_ID" são 
        /// considerados Ids e não serão exibidos, neste caso pode-se utilizar um alias para substituir
        /// este comportamento</param>
        /// <returns>O Retorno da função é do tipo "ReportList", adequada para ser ligada directamente 
        /// aocomponent de relatórios</returns>
        public ReportList ExecuteSelect(string SelectQuery)
        {
            bgApplicationBase.Log("Connection " + SelectQuery);
            if (InDesignMode) return null;
            bgDataReader dataReader = null;
            bool ret = false;

            do
            {
                try
                {
                    ret = false;
                    _db.WaitTransaction();

                    Debug.WriteLine(SelectQuery + "|" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                    mutex.WaitOne("ExecuteSelect"); SpLogger.StartProcedure();
                    // When a local transaction is open, the select runs inside it, so it reads
                    // through the same transaction as the caller's earlier changes.
                    if (_db.IsInTransaction)
                        dataReader = new bgDataReader(_Database.ExecuteReader(_db.LocalTransaction, System.Data.CommandType.Text, SelectQuery, 60000));
                    else
                        dataReader = new bgDataReader(_Database.ExecuteReader(System.Data.CommandType.Text, SelectQuery, 60000));
                    SpLogger.EndProcedure(SelectQuery);
                }
                catch (Exception err)
                {
                    bgApplicationBase.Log(err.ToString(), System.Diagnostics.EventLogEntryType.Error);
                    ShowError(SelectQuery, err);
                    mutex.ReleaseMutex("ExecuteSelect");
                    _database = null;
                    // ret is set to false here as well, so the loop never repeats, and
                    // RaiseRetrySuccess below is never reached. A failure is rethrown to the caller.
                    ret = false;
                    throw;
                }
            } while (ret && Retry());
            if (ret)
                RaiseRetrySuccess();
            Debug.WriteLine(DateTime.Now.ToString());
            if (dataReader == null)
                return null;

            // The whole result is read into the list before Close, which closes the reader and
            // releases the mutex taken above, also when reading fails.
            ReportList lis;
            try { lis = new ReportList(dataReader); }
            finally { Close(dataReader); }

            return lis;
        }

        /// <summary>
        /// Reads only column names, positions and types. It runs the text with
        /// CommandBehavior.SingleRow on a separate connection, which the using block disposes,
        /// outside the mutex and any local transaction. Any error is logged and swallowed, and the
        /// list built so far, possibly empty, is returned. For SELECT Code, Name FROM T, the result
        /// holds Code at position 0 and Name at position 1.
        /// </summary>
        public List<ReportField> GetSelectFields(string SelectQuery)
        {
            List<ReportField> fields = null;
            if (InDesignMode) return null;
            try
            {
                fields = new List<ReportField>();
                DbCommand command = _Database.GetSqlStringCommand(SelectQuery);
                DbConnection connection = _Database.CreateConnection();
                using (connection)
                {
                    command.Connection = connection;
                    command.Connection.Open();
                    DbDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        fields.Add(new ReportField
                            (reader.GetName(i), i, reader.GetFieldType(i), null)
                            );
                    }
                }
            }
            catch (Exception err)
            {
                ShowError(SelectQuery, err);
                bgApplicationBase.Log(SelectQuery, err);
            }
            return fields;
        }
        /// <summary>
        /// Drops the cached Database and resets IDBBase. The next database access rebuilds through
        /// InitDB, which resets IDBBase once more.
        /// </summary>
        public void Reset()
        {
            _database = null;
            _db.Reset();
        }
    }
}
