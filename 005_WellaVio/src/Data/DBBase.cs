/*
 * Base class for a named database. It resolves its connection settings and creates its database
 * wrapper and properties provider only when first needed, and it runs one local transaction
 * guarded by a mutex. Init asks the subclass for a connection string once and caches it.
 * StartTransaction takes the mutex, opens a connection and begins a ReadUncommitted transaction.
 * Commit or Rollback then ends the transaction, closes the connection and releases the mutex. The
 * transaction-state getters spin in 2 ms sleeps while the mutex reports HaveToWait. Entities and
 * entity lists are built by reflection and receive this database when they have a matching
 * constructor.
 */
using WellaVio.Strings;
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace WellaVio.Data
{
    [Serializable]
    public abstract class DBBase<DB> : IDBBase where DB : IDBBase
    {
        /// <summary>
        /// Taken in StartTransaction and released by Commit, Rollback or a failed start;
        /// IsInTransaction, WaitTransaction and Commit poll HaveToWait on it.
        /// </summary>
        private bgMutex TransactionMutex;

        public DBBase(string name)
        {
            TransactionMutex = new bgMutex("TransactionMutex");
            _Name = name;
        }
        public DBBase(string name, string ConfigFile)
        {
            _Name = name;
            _ConfigFile = ConfigFile;
            TransactionMutex = new bgMutex("TransactionMutex");
        }

        private string _ConfigFile;

        public string Name { get => _Name; }
        /// <summary>
        /// Overwritten by both constructors; ProviderName also uses Name as the key for its config
        /// connection-string lookup.
        /// </summary>
        private string _Name = "NORLEZODB";

        public bool Inited { get => _inited; set => _inited = false; }
        private bool _inited = false;

        /// <summary>
        /// Connection string 
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Reading the connection string runs Init first; if the subclass returns no
                // response, the value stays empty and the next read tries again.
                Init();
                return _ConnectionString;
            }
        }
        private string _ConnectionString = "";

        public IDBVersion Version
        {
            get
            {
                // Built once through the overridable GetDBVersion and cached for later reads.
                if (_version == null) _version = GetDBVersion();
                return _version;
            }
        }
        private IDBVersion _version;

        protected virtual IDBVersion GetDBVersion()
        {
            return new DBVersion();
        }

        /// <summary>
        /// Number of connection failed exception
        /// </summary>
        public int ConnectionFailedExeceptionNumber
        {
            get
            {
                Init();
                return _connectionFailedExeceptionNumber;
            }
        }
        private int _connectionFailedExeceptionNumber = 0;

        /// <summary>
        /// DB provider name: the providerName of the config file's connection string of this name,
        /// else SQL Server's.
        /// </summary>
        public string ProviderName { get => string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings[Name]?.ProviderName) ? _providerName : ConfigurationManager.ConnectionStrings[Name].ProviderName; }
        /// <summary>
        /// Used when the config file has no connection string under Name, or that entry's
        /// providerName is empty.
        /// </summary>
        private string _providerName = "System.Data.SqlClient";

        private IbgDatabase _bgDatabase;
        protected virtual IbgDatabase CreateDatabase()
        {
            return new bgDatabase(this);
        }

        /// <summary>
        /// Data base
        /// </summary>
        public IbgDatabase bgDatabase
        {
            get
            {
                // Created on first use through the overridable CreateDatabase; Reset clears it so
                // the next read builds a new one.
                if (_bgDatabase == null) _bgDatabase = CreateDatabase();
                return _bgDatabase;
            }
        }

        private DBPropertiesProvider<DB> _PropertiesProvider;
        protected abstract DBPropertiesProvider<DB> GetPropertiesProvider(DBBase<DB> db);

        public DBPropertiesProvider<DB> PropertiesProvider
        {
            get
            {
                if (_PropertiesProvider == null) _PropertiesProvider = GetPropertiesProvider(this);
                return _PropertiesProvider;
            }
        }

        /// <summary>
        /// Init server comunication
        /// </summary>
        public void Init()
        {
            // Runs only once it succeeds; a null response leaves _inited false so a later call
            // retries.
            if (_inited) return;
            var CS = GetConnectionString();
            if (CS == null) return;
            _ConnectionString = CS.ConnectionString();
            _connectionFailedExeceptionNumber = GetConnectionFailedExceptionNumber();
            _inited = true;
        }
        /// <summary>
        /// Reset database
        /// </summary>
        public virtual void Reset()
        {
            // Leaves the cached connection string and _inited alone, so only the wrapper and
            // provider are rebuilt on next access.
            _bgDatabase = null;
            _PropertiesProvider = null;
        }

        protected virtual int GetConnectionFailedExceptionNumber()
        {
            // Default value that subclasses may override; Init caches whatever this returns.
            return -2146232060;
        }

        protected abstract WellaVio.Net.Frames.DBConnectionStringResponse GetConnectionString();

        public DbTransaction LocalTransaction { get { WaitTransaction(); return _LocalTransaction; } }

        public bool IsInTransaction
        {
            get
            {
                DebugTransaction("IsInTransaction");
                while (TransactionMutex.HaveToWait) System.Threading.Thread.Sleep(2);
                // Answers only after the mutex stops reporting HaveToWait.
                return _LocalTransaction != null;
            }
        }

        public void WaitTransaction()
        {
            DebugTransaction("WaitTransaction");
            while (IsInTransaction && TransactionMutex.HaveToWait) System.Threading.Thread.Sleep(2);
        }

        public abstract bool AskForRetry();
        public abstract bool TestDBConnection();
        public abstract void RaiseRetrySuccess();
        public abstract DateTime GetNow();
        public abstract long GetPC();
        public abstract long GetUSR();

        public void Commit()
        {
            // The counter is static, so it is shared by every instance, and it only feeds the
            // debug log; it drops even when no transaction exists.
            transactionCount--;
            DebugTransaction("Commit");
            try {
                D("Commit");
                while (TransactionMutex.HaveToWait) System.Threading.Thread.Sleep(2);
                // This early return still passes through finally, so the mutex is released.
                if (_LocalTransaction == null) return;
                _LocalTransaction.Commit();
                // Closes the connection that StartTransaction opened for this transaction.
                if (Connection != null && Connection.State != ConnectionState.Closed) Connection.Close();
                _LocalTransaction = null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                // A failed commit also ends the transaction, and the caller is told.
                if (Connection != null && Connection.State != ConnectionState.Closed) Connection.Close();
                _LocalTransaction = null;
                throw;
            }
            finally
            {
                // Releasing in finally covers the success path, the early return and the rethrow
                // alike.
                TransactionMutex.ReleaseMutex("Commit");
            }
        }

        public void Rollback()
        {
            transactionCount--;
            DebugTransaction("Rollback");
            try
            {
                D("Rollback");
                // Unlike Commit, errors here are written to debug output and swallowed; finally
                // closes the connection and releases the mutex only while IsInTransaction still
                // sees a transaction, then clears it.
                if (_LocalTransaction == null) return;
                _LocalTransaction.Rollback();
            }
            catch (Exception ex) { System.Diagnostics.Debug.WriteLine(ex.ToString()); }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed) Connection.Close();
                if (IsInTransaction) TransactionMutex.ReleaseMutex("Rollback");
                _LocalTransaction = null;
            }
        }

        /// <summary>
        /// TransStart tells whether the caller owns the transaction; e.g. an outer caller passes
        /// true and starts it, inner code passes false and its commit or rollback does nothing, and
        /// the outer commit ends it.
        /// </summary>
        public void RollbackIfStartedByMe(bool TransStart)
        {
            if (!IsInTransaction || !TransStart)
                return;

            Rollback();
        }

        public void StartTransactionIfStartedByMe(bool TransStart)
        {
            if (IsInTransaction || !TransStart)
                return;
            StartTransaction();
        }

        public void CommitIfStartedByMe(bool TransStart)
        {
            if (!IsInTransaction || !TransStart)
                return;

            Commit();
        }

        public static void D(string m)
        {
        }

        private void DebugTransaction(string action)
        {
            // Each line records the action, the managed thread id and the shared counter.
            StoredProcedureExecutionLog.Instance.Debug("Transaction " + action + ". | ThreadID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " | Transaction count = " + transactionCount.ToString());
        }

        private static int transactionCount;

        public void StartTransaction()
        {
            transactionCount++;
            DebugTransaction("Start");

            // Waited on before the try, so the catch below only runs once the start attempt is
            // underway.
            TransactionMutex.WaitOne("StartTransaction");
            try
            {
                D("StartTransaction");
                // A second start while one is held is rejected here and handled by the catch like
                // any other failure.
                if (_LocalTransaction != null) throw new Exception("Trasaction aleady starded");
                Connection = bgDatabase.CreateConnection();
                Connection.Open();
                // The connection stays open for the life of the transaction and is closed by
                // Commit or Rollback.
                _LocalTransaction = Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                // Frees the mutex when IsWating reports it, drops the cached wrapper and provider
                // through Reset, waits 1.5 s, then rethrows to the caller.
                if (TransactionMutex.IsWating) TransactionMutex.ReleaseMutex("StartTransaction");

                Reset();
                System.Threading.Thread.Sleep(1500);

                throw;
            }
        }

        /// <summary>
        /// Connection owned by the current local transaction; it is replaced on each
        /// StartTransaction.
        /// </summary>
        DbConnection Connection = null;

        DbTransaction _LocalTransaction = null;

        public IDBEntityBase CreateInstance(Type type)
        {
            // Returns null for a null type or one lacking IDBEntityBase, which is looked up by
            // interface name.
            if (type == null || type.GetInterface(nameof(IDBEntityBase)) == null) return null;
            // A constructor that takes this database is preferred, so the entity is bound to it;
            // otherwise the parameterless one is used.
            if (type.GetConstructor(new Type[] { GetType() }) != null) return Activator.CreateInstance(type, new object[] { this }) as IDBEntityBase;
            return Activator.CreateInstance(type) as IDBEntityBase;
        }

        public IDBEntityListBase CreateListInstance(Type type)
        {
            // Returns null when the entity cannot be created; otherwise the entity supplies its
            // own list object.
            return CreateInstance(type)?.GetListInstance();
        }

        public IDBEntityListBase CreateListInstanceFromListType(Type type)
        {
            
            // Applies the same constructor preference as CreateInstance, but to types implementing
            // IDBEntityListBase.
            if (type.GetInterface(nameof(IDBEntityListBase)) == null) return null;
            if (type.GetConstructor(new Type[] { GetType() }) != null) return Activator.CreateInstance(type, new object[] { this }) as IDBEntityListBase;
            return Activator.CreateInstance(type) as IDBEntityListBase;
        }
    }

}
