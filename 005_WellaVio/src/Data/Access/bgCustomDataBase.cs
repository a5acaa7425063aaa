/*
 * Runs create, read, update and delete work for IRItemBase objects against an Enterprise Library
 * Database. AddTable registers each item type once as a DBTable, and the Get...Query methods turn
 * that table's SQL into commands. Update, Insert, Delete and LoadByKey bind the item's FieldValues
 * as parameters in field order. Dialect settings (quote strings, parameter prefix, Oracle flag)
 * are static and reset by every constructor, so the most recently built instance decides them for
 * all. The write methods use the single local transaction, guarded by a named bgMutex, whenever
 * one is open.
 */
using WellaVio.Applications;
using WellaVio.Data.Access.Database;
using WellaVio.Strings;
using IR.Bases.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Linq;
using WellaVio.Databases;

namespace WellaVio.Data.Access
{
    public class bgCustomDataBase
    {
        #region Public and statics

        /// <summary>
        /// Read by DBTable when it builds SQL; it is '@' unless the provider is Oracle, in which
        /// case it is ':'.
        /// </summary>
        public static string CustomSyntaxParameter
        {
            get { return _CustomSyntaxParameter; }
        }
        private static bool _IsOracle = false;
        public TypeMap TypeMap
        {
            get
            {
                return _TypeMap;
            }
        }
        public static bool IsOracle
        {
            get { return _IsOracle; }
            set { _IsOracle = value; }
        }

        private static string _CustomSyntaxParameter = "@";
        public delegate bool RetryDelegate();
        public static event RetryDelegate Retry;

        #endregion

        private Database.TypeMap _TypeMap;
        /// <summary>
        /// Instanciasão de base de dados própria
        /// </summary>
        private Microsoft.Practices.EnterpriseLibrary.Data.Database DB;
        /// <summary>
        /// Holds one DBTable per item type, filled by AddTable; every Get...Query lookup returns
        /// null for a type not yet added.
        /// </summary>
        private Dictionary<Type, DBTable> _Tables;

        /// <summary>
        /// _connection is shared by every command from GetCommand. Connection is the separate
        /// connection owned by the current transaction.
        /// </summary>
        private DbConnection _connection;
        private DbConnection Connection = null;
        private DbTransaction _LocalTransaction = null;
        private bgMutex TransactionMutex;

        #region Codificação

        /// <summary>
        /// Passes an empty connection string, so the config source hands back the exe config's
        /// connectionStrings section and Name picks an entry from it.
        /// </summary>
        public bgCustomDataBase(String Name)
        {
            SqlServerSyntax();
            TransactionMutex = new bgMutex("TransactionMutex");
            DB = new DatabaseProviderFactory(new bgCustomDataBaseConfigurationSource("System.Data.SqlClient", "")).Create(Name);
            _Tables = new Dictionary<Type, DBTable>();
            _TypeMap = new TypeMap();
        }

        /// <summary>
        /// Registers ConnectionString under CDB with the SqlClient provider; checkconfig false
        /// skips opening the exe config.
        /// </summary>
        public bgCustomDataBase(String Name, String ConnectionString, bool sql, bool checkconfig)
        {
            SqlServerSyntax();
            TransactionMutex = new bgMutex("TransactionMutex");
            DB = new DatabaseProviderFactory(new bgCustomDataBaseConfigurationSource("System.Data.SqlClient", ConnectionString, checkconfig)).Create("CDB");
            _Tables = new Dictionary<Type, DBTable>();
            _TypeMap = new TypeMap();
        }

        /// <summary>
        /// The provider name picks the dialect. MySQL drops the bracket quoting; Oracle also
        /// switches parameters to ':' and sets IsOracle. Any other provider keeps SQL Server
        /// syntax.
        /// </summary>
        public bgCustomDataBase(String ProviderName, String ConnectionString, bool checkconfig)
        {
            SqlServerSyntax();
            if (ProviderName == "MySql.Data.MySqlClient")
            {
                _HeaderStartField = "";
                _FooterStartField = "";
            }
            else if (ProviderName == "Oracle.DataAccess.Client")
            {
                _HeaderStartField = "";
                _FooterStartField = "";
                _CustomSyntaxParameter = ":";
                IsOracle = true;
            }
            TransactionMutex = new bgMutex("TransactionMutex");
            DB = new DatabaseProviderFactory(new bgCustomDataBaseConfigurationSource(ProviderName, ConnectionString, checkconfig)).Create("CDB");
            _Tables = new Dictionary<Type, DBTable>();
            _TypeMap = new TypeMap();
        }

        /// <summary>
        /// Reads the CDB entry straight from the exe config through DatabaseFactory.
        /// </summary>
        public bgCustomDataBase()
        {
            SqlServerSyntax();
            TransactionMutex = new bgMutex("TransactionMutex");
            DB = DatabaseFactory.CreateDatabase("CDB");
            _Tables = new Dictionary<Type, DBTable>();
            _TypeMap = new TypeMap();
        }

        /// <summary>
        /// The syntax settings are static: each new instance sets them back to SQL Server's, so an
        /// earlier Oracle or MySQL instance does not leave them behind.
        /// </summary>
        private static void SqlServerSyntax()
        {
            _HeaderStartField = "[";
            _FooterStartField = "]";
            _CustomSyntaxParameter = "@";
            IsOracle = false;
        }

        #region Metodos Privados

        /// <summary>
        /// The first call for a type builds its table. DBFields is reset, InitFields fills it, and
        /// that same list object becomes table.Fields, so the item and the table share it. Later
        /// calls return the cached table and leave the item's DBFields alone.
        /// </summary>
        public DBTable AddTable(IRItemBase item)
        {
            DBTable dbtable;
            if (!_Tables.TryGetValue(item.GetType(), out dbtable))
            {
                item.DBFields = new List<DBField>();
                item.InitFields();
                dbtable = new DBTable()
                {
                    Fields = item.DBFields,
                    Name = item.TableName,
                };
                // The first field flagged IsKey, or null if there is none; the key-based
                // statements need it.
                dbtable.Key = GetKey(dbtable);
                _Tables.Add(item.GetType(), dbtable);
            }
            return dbtable;
        }

        private DBField GetKey(DBTable table)
        {
            for (int i = 0; i < table.Fields.Count; i++)
            {
                if (table.Fields[i].IsKey)
                    return table.Fields[i];
            }
            return null;
        }

        public static String HeaderStartField
        {
            get { return _HeaderStartField; }
            set { _HeaderStartField = value; }
        }
        public static String FooterStartField
        {
            get { return _FooterStartField; }
            set { _FooterStartField = value; }
        }

        private static string _HeaderStartField = "[";
        private static string _FooterStartField = "]";

        /// <summary>
        /// Returns null when AddTable has not run for this item's type; Update calls AddTable
        /// first, so it finds one.
        /// </summary>
        internal DbCommand GetUpdateQuery(IRItemBase iRItemBase)
        {
            DBTable table;
            _Tables.TryGetValue(iRItemBase.GetType(), out table);
            if (table == null)
                return null;
            else return GetCommand(table.UpdateQuery());
        }

        internal DbCommand GetInsertQuery(IRItemBase iRItemBase)
        {
            DBTable table;
            _Tables.TryGetValue(iRItemBase.GetType(), out table);
            if (table == null)
                return null;
            else return GetCommand(table.InsertQuery());
        }

        /// <summary>
        /// Runs inside the open transaction when there is one, so it reads from that transaction's
        /// connection.
        /// </summary>
        internal object GetLastInsertedID()
        {
            DbCommand cmd = DB.GetSqlStringCommand("SELECT @@IDENTITY");
            return IsInTransaction ? DB.ExecuteScalar(cmd, LocalTransaction) : DB.ExecuteScalar(cmd);
        }

        internal DbCommand GetDeleteQuery(IRItemBase iRItemBase)
        {
            DBTable table;
            _Tables.TryGetValue(iRItemBase.GetType(), out table);
            if (table == null)
                return null;
            else return GetCommand(table.DeleteQuery());
        }

        internal DbCommand GetDeleteAllQuery(IRItemBase iRItemBase)
        {
            DBTable table;
            _Tables.TryGetValue(iRItemBase.GetType(), out table);
            if (table == null)
                return null;
            else return GetCommand(table.DeleteAllQuery());
        }

        internal DbCommand GetSelectByKeyQuery(IRItemBase iRItemBase)
        {
            DBTable table;
            _Tables.TryGetValue(iRItemBase.GetType(), out table);
            if (table == null)
                return null;
            else return GetCommand(table.SelectByKeyQuery());
        }

        internal DbCommand GetFilterQuery<T>(string Where) where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.FilterQuery(Where, ""));
        }

        internal DbCommand GetFilterQueryMulti<T>(string query) where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.FilterQueryMulti(query));
        }

        internal DbCommand GetFilterQueryWithTemp<T>(string query, string order) where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.FilterQueryWithTemp(query, order));
        }

        internal DbCommand GetFilterQueryOrder<T>(string Where, string order, int top = -1) where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.FilterQuery(Where, order, top));
        }

        internal DbCommand GetFilterOrder<T>(string order, int top = -1) where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.FilterOrder(order, top));
        }

        internal DbCommand GetSelectAll<T>() where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.SelectAllQuery());
        }

        internal IDbCommand GetStored<T>(string[] parameters)
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table != null)
            {
                return GetCommand(table.SelectStored(parameters));
            }
            else
                return null;
        }

        internal DbCommand GetStoredAll<T>() where T : IRItemBase, new()
        {
            DBTable table;
            _Tables.TryGetValue(typeof(T), out table);
            if (table == null)
                return null;
            else return GetCommand(table.SelectAllStored());
        }

        /// <summary>
        /// Commands from this method share one lazily created _connection, which is opened here on
        /// first use and left open.
        /// </summary>
        private DbCommand GetCommand(string query)
        {
            DbCommand cmd;
            if (IsOracle)
            {
                // Oracle commands are built by hand so that BindByName can be set, which matches
                // parameters by name instead of position, with a 60-second timeout.
                OracleCommand oracleCommand = (OracleCommand)DB.DbProviderFactory.CreateCommand();

                oracleCommand.BindByName = true;
                oracleCommand.CommandType = CommandType.Text;

                oracleCommand.CommandText = query;
                oracleCommand.CommandTimeout = 60;
                if (_connection == null)
                    _connection = DB.CreateConnection();

                cmd = oracleCommand;
                cmd.Connection = _connection;
                if (_connection.State == ConnectionState.Closed)
                    cmd.Connection.Open();
            }
            else
            {
                cmd = DB.GetSqlStringCommand(query);
                if (_connection == null)
                    _connection = DB.CreateConnection();

                cmd.Connection = _connection;
                if (_connection.State == ConnectionState.Closed)
                    cmd.Connection.Open();
            }
            return cmd;
        }

        #region Métodos Públicos

        /// <summary>
        /// Returns false without touching the database for a null key or an item that fails
        /// IsValid. Each non-auto-increment field is bound by name, then the key as ID. Success
        /// means at least one row changed.
        /// </summary>
        public virtual bool Update(IRItemBase item)
        {
            if (item.KeyValue == null || !item.IsValid())
                return false;

            DBTable table = AddTable(item);
            DbCommand cmd = GetUpdateQuery(item);

            AddParameterRange(cmd, table.Fields.ToArray(), item.FieldValues);
            AddParameter(cmd, item.KeyValue.GetType(), "ID", item.KeyValue);
            return IsInTransaction ? DB.ExecuteNonQuery(cmd, LocalTransaction) > 0 : DB.ExecuteNonQuery(cmd) > 0;
        }

        /// <summary>
        /// For keys supplied by the caller. Returns the item's own KeyValue when a row was written,
        /// 0 for an invalid item, and -1 when nothing was written or the command threw.
        /// </summary>
        public virtual object InsertNoAuto(IRItemBase item)
        {
            if (!item.IsValid())
                return 0;
            DBTable table = AddTable(item);
            DbCommand cmd = GetInsertQuery(item);

            AddParameterRange(cmd, table.Fields.ToArray(), item.FieldValues);
            try
            {
                if (IsInTransaction)
                {
                    if (DB.ExecuteNonQuery(cmd, LocalTransaction) > 0)
                        return item.KeyValue;
                }
                else if (DB.ExecuteNonQuery(cmd) > 0)
                    return item.KeyValue;
            }
            catch (Exception)
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row. With an auto-increment key,
        /// that is the identity from the extra SELECT that InsertQuery appends. The method returns
        /// 0 for an invalid item and -1 on any exception.
        /// </summary>
        public virtual object Insert(IRItemBase item)
        {
            if (!item.IsValid())
                return 0;
            DBTable table = AddTable(item);
            DbCommand cmd = GetInsertQuery(item);

            AddParameterRange(cmd, table.Fields.ToArray(), item.FieldValues);
            try
            {
                return IsInTransaction ? DB.ExecuteScalar(cmd, LocalTransaction) : DB.ExecuteScalar(cmd);
            }
            catch
            {
                return -1;
            }
        }

        private void AddParameter(DbCommand cmd, Type type, string Name, object Value)
        {
            // Deleteds values are unboxed to int before binding.
            if (Value != null && Value.GetType() == typeof(Deleteds))
                Value = (int)Value;
            // The DbType comes from the declared field type, not the value's runtime type. An
            // unmapped type makes Get return null.
            DB.AddInParameter(cmd, Name, TypeMap.Get(type).DBType, Value);
        }

        /// <summary>
        /// values must follow the order of Fields with at least as many entries; auto-increment
        /// fields are skipped to match the INSERT and UPDATE text.
        /// </summary>
        private void AddParameterRange(DbCommand cmd, DBField[] Fields, object[] values)
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                if (!Fields[i].IsAutoIncrement)
                {
                    AddParameter(cmd, Fields[i].FieldType, Fields[i].Name, values[i]);
                }
            }
        }

        /// <summary>
        /// CanDelete gates the call, and the key is bound as ID. No AddTable runs here, so the type
        /// must already be registered.
        /// </summary>
        public virtual bool Delete(IRItemBase item)
        {
            if (!item.CanDelete())
                return false;
            DbCommand cmd = GetDeleteQuery(item);
            AddParameter(cmd, item.KeyValue.GetType(), "ID", item.KeyValue);
            return IsInTransaction ? DB.ExecuteNonQuery(cmd, LocalTransaction) > 0 : DB.ExecuteNonQuery(cmd) > 0;
        }

        public virtual bool DeleteAll(IRItemBase item)
        {
            DbCommand cmd = GetDeleteAllQuery(item);
            return IsInTransaction ? DB.ExecuteNonQuery(cmd, LocalTransaction) > 0 : DB.ExecuteNonQuery(cmd) > 0;
        }

        /// <summary>
        /// No transaction is passed to ExecuteReader. Only the first row is used, and false means
        /// no row matched.
        /// </summary>
        public virtual bool LoadByKey(Object Key, IRItemBase item)
        {
            DbCommand cmd = GetSelectByKeyQuery(item);

            AddParameter(cmd, Key.GetType(), "ID", Key);
            IDataReader dr = DB.ExecuteReader(cmd);

            if (!dr.Read())
            {
                dr.Close();
                return false;
            }

            bool ret = InitFromReader(dr, item);
            dr.Close();
            return ret;

        }

        /// <summary>
        /// A null or DBNull result gives default(JJ). Otherwise the value is unboxed directly, so
        /// JJ must be its exact type, for example int for an int column and not long.
        /// </summary>
        public JJ GetProperty<JJ>(string Query)
        {
            object res = DB.ExecuteScalar(CommandType.Text, Query);
            if (res != null && res != DBNull.Value)
                return (JJ)res;
            else
            {
                return default(JJ);
            }
        }

        /// <summary>
        /// Each row becomes a new item filled by position; the reader is closed once the rows run
        /// out.
        /// </summary>
        public virtual ListType LoadList<ListType, ItemType>(DbDataReader dr)
            where ListType : IRListBase<ItemType>, new()
            where ItemType : IRItemBase, new()
        {
            ListType List = new ListType();
            while (dr.Read())
            {
                ItemType Item = new ItemType();
                InitFromReader(dr, Item);
                List.Add(Item);
            }
            dr.Close();
            return List;
        }

        /// <summary>
        /// Columns are read by position, so the reader's column order must match table.Fields, as
        /// SelectAllQuery produces. DBNull becomes the field type's default, for example 0 for an
        /// Int32 field. An existing FieldValues array is reused and must be at least Fields.Count
        /// long.
        /// </summary>
        public virtual bool InitFromReader(IDataReader dr, IRItemBase Item)
        {
            DBTable table;
            _Tables.TryGetValue(Item.GetType(), out table);

            if (table == null)
                return false;

            if (Item.FieldValues == null)
                Item.FieldValues = new object[table.Fields.Count];

            for (int i = 0; i < table.Fields.Count; i++)
            {
                object value = dr.GetValue(i);
                Item.FieldValues[i] = value == DBNull.Value ? table.Fields[i].TypeInfo.DefaultValue : value;
            }
            return true;
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Builds AddField lines for a class body from the column types and names of the query's
        /// first row, using the shared connection.
        /// </summary>
        public string TableInfo(String TableName)
        {
            String Tosave = "";
            var read = GetCommand(string.Format("SELECT TOP 1 * FROM {0}", TableName)).ExecuteReader();

            for (int i = 0; i < read.FieldCount; i++)
            {
                Tosave += String.Format("AddField<{0}>(\"{1}\");\r\n", read.GetFieldType(i), read.GetName(i));
            }
            read.Close();
            return Tosave;
        }

        public string TableProps(String TableName)
        {
            String Tosave = "";
            var read = GetCommand(string.Format("SELECT TOP 1 * FROM {0}", TableName)).ExecuteReader();

            for (int i = 0; i < read.FieldCount; i++)
            {
                // Each property casts FieldValues at the column's position; for example, column 2
                // of type System.Int32 gives get { return (System.Int32)FieldValues[2]; }.
                Tosave += String.Format("public {0} {1}\r\n        {{\r\n            get {{ return ({0})FieldValues[{2}]; }}\r\n            set {{ FieldValues[{2}] = value;}}\r\n        }}" + Environment.NewLine, read.GetFieldType(i), read.GetName(i), i);
            }
            read.Close();
            return Tosave;
        }

        /// <summary>
        /// Assembles source text for an IRItemBase subclass named after the table; each call
        /// queries the table twice, once in TableInfo and once in TableProps.
        /// </summary>
        public String ClassCode(String TableName)
        {
            return String.Format("public class {0}:IRItemBase\r\n    {{\r\n       \r\n        protected override string TableName\r\n        {{\r\n            get {{ return \"{0}\"; }}\r\n        }}\r\n\r\n        protected override void InitFields()\r\n        {{\r\n            {1}\r\n        }}\r\n\r\n            {2}\r\n    }}", TableName, TableInfo(TableName), TableProps(TableName));
        }

        #region Transactions
        /// <summary>
        /// Waits while the mutex signals, then returns the current transaction, which may be null.
        /// </summary>
        public DbTransaction LocalTransaction
        {
            get
            {
                WaitTransaction();
                return _LocalTransaction;
            }
        }
        /// <summary>
        /// Sleeps in 2 ms steps while TransactionMutex.HaveToWait is true, then reports whether a
        /// transaction is open.
        /// </summary>
        public bool IsInTransaction
        {
            get
            {
                while (TransactionMutex.HaveToWait)
                    Thread.Sleep(2);
                return _LocalTransaction != null;
            }
        }

        public void WaitTransaction()
        {
            while (IsInTransaction && TransactionMutex.HaveToWait)
                Thread.Sleep(2);
        }

        /// <summary>
        /// Commits and closes the transaction's connection. The finally block releases the mutex on
        /// every path, including an early return when no transaction was open.
        /// </summary>
        public void Commit()
        {
            try
            {
                while (TransactionMutex.HaveToWait)
                    Thread.Sleep(2);
                if (_LocalTransaction == null)
                    return;
                _LocalTransaction.Commit();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();

                _LocalTransaction = null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                // A failed commit also ends the transaction, and the caller is told.
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
                _LocalTransaction = null;
                throw;
            }
            finally
            {
                TransactionMutex.ReleaseMutex("Commit");
            }
        }

        /// <summary>
        /// Errors from the database rollback are only written to debug output; the connection is
        /// still closed and the transaction cleared. The mutex is released when IsInTransaction
        /// still reads true, which holds if a transaction existed, because _LocalTransaction is
        /// cleared after that check.
        /// </summary>
        public void Rollback()
        {
            try
            {
                if (_LocalTransaction == null)
                    return;
                _LocalTransaction.Rollback();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
                if (IsInTransaction)
                    TransactionMutex.ReleaseMutex("Rollback");
                _LocalTransaction = null;
            }
        }

        /// <summary>
        /// The IfStartedByMe helpers take a flag saying whether the caller owns the transaction.
        /// Only the owner's call starts, commits or rolls back, and each call is skipped when the
        /// current transaction state makes it pointless.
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

        public void StartTransactionIfStartedByMe(bool TransStart, System.Data.IsolationLevel level)
        {
            if (IsInTransaction || !TransStart)
                return;
            StartTransaction(level);
        }

        public void CommitIfStartedByMe(bool TransStart)
        {
            if (!IsInTransaction || !TransStart)
                return;
            Commit();
        }

        /// <summary>
        /// ReadUncommitted lets reads inside the transaction see other transactions' uncommitted
        /// changes.
        /// </summary>
        public void StartTransaction()
        {
            StartTransaction(IsolationLevel.ReadUncommitted);
        }

        /// <summary>
        /// Takes the mutex, then opens a dedicated connection and begins the transaction; Commit or
        /// Rollback release the mutex later. Starting a second transaction throws. On any failure
        /// the mutex is released if held, the thread sleeps 1.5 seconds, and the exception is
        /// rethrown.
        /// </summary>
        public void StartTransaction(System.Data.IsolationLevel level)
        {
            TransactionMutex.WaitOne("StartTransaction");
            try
            {
                if (_LocalTransaction != null)
                    throw new Exception("Trasaçao já iniciada");
                Connection = DB.CreateConnection();
                Connection.Open();
                _LocalTransaction = Connection.BeginTransaction(level);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());

                if (TransactionMutex.IsWating)
                    TransactionMutex.ReleaseMutex("StartTransaction");
                Thread.Sleep(1500);
                throw;
            }
        }

        #endregion


    }
}
