/*
 * Runs the generated statements against MySQL and keeps the table metadata for each type. AddTable
 * caches one MyDBTable per item class. The Get*Query methods look that table up, have it build the
 * SQL text and wrap the text in a command from GetCommand, which uses a shared connection opened
 * on demand. Update, Insert, Delete and DeleteAll run either on their own or, while a transaction
 * is active, enlisted on the transaction's connection. StartTransaction takes TransactionMutex and
 * opens a separate connection. Commit releases the mutex, and Rollback does so while a transaction
 * is still set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using WellaVio.Data.Access;
using WellaVio.Data.Access.Database;
using MySql.Data.MySqlClient;
 using System.Diagnostics;
using WellaVio.Data.Reports;

namespace WellaVio.DataAcess.Database
{
   
    public class bgMysqlCustomDataBase
    {

        public static event RetryDelegate Retry;

        public delegate bool RetryDelegate();

        string strConnectionString;


        /// <summary>
        /// objConnection is opened and closed around ExecuteNonQuery and ExecuteScalar, and after
        /// StartTransaction it is the connection that holds the transaction. Commands from
        /// GetCommand run on _connection instead.
        /// </summary>
        private IDbConnection objConnection;
        private IDbCommand objCommand;
        private WellaVio.Data.Access.Database.TypeMap _TypeMap;
        private Dictionary<Type, MyDBTable> _Tables;
        private DbConnection _connection;
        private WellaVio.Data.bgMutex TransactionMutex;

        public WellaVio.Data.Access.Database.TypeMap TypeMap => _TypeMap;


        public bgMysqlCustomDataBase(string ConnectionString)
        {

            TransactionMutex = new WellaVio.Data.bgMutex("TransactionMutex");

            _Tables = new Dictionary<Type, MyDBTable>();
            _TypeMap = new WellaVio.Data.Access.Database.TypeMap();

            bgCustomDataBase.HeaderStartField = "";
            bgCustomDataBase.FooterStartField = "";

            strConnectionString = ConnectionString;

            #region Provider
            // Every connection and command in the class comes from this factory.
            DB = MySqlClientFactory.Instance;
            #endregion

            objConnection = DB.CreateConnection();
            objCommand = DB.CreateCommand();
            objConnection.ConnectionString=strConnectionString;
            objCommand.Connection=objConnection;

        }

        DbProviderFactory DB = null;

        public bool InDesignMode => false;

        /// <summary>
        /// Executes the query with SingleRow and reports each column's name, ordinal and type, with
        /// no values. The using block closes the shared _connection when it ends.
        /// </summary>
        public List<ReportField> GetSelectFields(string SelectQuery)
        {
            if (InDesignMode) return null;
            try
            {
                List<ReportField> fields = new List<ReportField>();
                DbCommand cmd = GetCommand(SelectQuery);
                using (cmd.Connection)
                {
                    DbDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleRow);

                    for (int i = 0; i < dr.FieldCount; i++)
                        fields.Add(new ReportField(dr.GetName(i), i, dr.GetFieldType(i), null));
                }
                return fields;
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// The cache key is the item's concrete type. Only the first call for a type gives the item
        /// a fresh DBFields list, runs InitFields and takes the table name from item.TableName.
        /// </summary>
        public MyDBTable AddTable(MyIRItemBase item)
        {
            MyDBTable t;
            if (!_Tables.TryGetValue(item.GetType(), out t))
            {
                item.DBFields = new List<DBField>();
                item.InitFields(); t = new MyDBTable { Fields = item.DBFields, Name = item.TableName };
                // Key is the first field marked IsKey, or null when there is none.
                t.Key = GetKey(t);
                _Tables.Add(item.GetType(), t);
            }
            return t;
        }

        private DBField GetKey(MyDBTable table)
        {
            for (int i = 0; i < table.Fields.Count; i++)
            {
                if (table.Fields[i].IsKey) return table.Fields[i];
            }
            return null;
        }

        internal DbCommand GetUpdateQuery(MyIRItemBase MyIRItemBase, object[] values)
        {

            MyDBTable t;
            // Each Get*Query method returns null when AddTable has never registered the item's
            // type.
            _Tables.TryGetValue(MyIRItemBase.GetType(), out t);
            if (t == null) return null;
            return GetCommand(t.UpdateQuery(values));
            
        }
        internal DbCommand GetInsertQuery(MyIRItemBase MyIRItemBase, object[] values)
        {

            MyDBTable t;
            _Tables.TryGetValue(MyIRItemBase.GetType(), out t);
            if (t == null) return null;
            return GetCommand(t.InsertQuery(values));
        }

        internal object GetLastInsertedID()
        {
            // Runs on a fresh command from GetCommand with no transaction.
            return ExecuteScalar(GetCommand("SELECT @@IDENTITY"), null);
        }
        internal DbCommand GetDeleteQuery(MyIRItemBase MyIRItemBase)
        {
            MyDBTable t;
            _Tables.TryGetValue(MyIRItemBase.GetType(), out t);
            if (t == null) return null;
            return GetCommand(t.DeleteQuery());
        }

        internal DbCommand GetDeleteAllQuery(MyIRItemBase MyIRItemBase)
        {
            MyDBTable t;
            _Tables.TryGetValue(MyIRItemBase.GetType(), out t);
            if (t == null) return null;
            return GetCommand(t.DeleteAllQuery());
        }

        internal DbCommand GetSelectByKeyQuery(MyIRItemBase MyIRItemBase, object key)
        {
            MyDBTable t;
            _Tables.TryGetValue(MyIRItemBase.GetType(), out t);
            if (t == null) return null;
            // The key is passed as text, so the query compares it as a quoted string.
            return GetCommand(t.SelectByKeyQuery(key.ToString()));
        }

        internal DbCommand GetFilterQuery<T>(string Where) where T:MyIRItemBase, new()
        {
            MyDBTable t;
            _Tables.TryGetValue(typeof(T), out t);
            if (t == null) return null;
            return GetCommand( t.FilterQuery(Where, ""));
        }




        internal DbCommand GetFilterQueryMulti<T>(string query) where T : MyIRItemBase, new()
        {
            MyDBTable t;
            _Tables.TryGetValue(typeof(T), out t);
            if (t == null) return null;
            return GetCommand(t.FilterQueryMulti(query));
        }

        internal DbCommand GetFilterQueryOrder<T>(string Where, string order) where T : MyIRItemBase, new()
        {
            MyDBTable t;
            _Tables.TryGetValue(typeof(T), out t);
            if (t == null) return null;
            return GetCommand(t.FilterQuery(Where, order));
        }

        internal DbCommand GetFilterOrder<T>(string order) where T : MyIRItemBase, new()
        {
            MyDBTable t;
            _Tables.TryGetValue(typeof(T), out t);
            if (t == null) return null;
            return GetCommand(t.FilterOrder(order));
        }

 
        internal DbCommand GetSelectAll<T>() where T : MyIRItemBase, new()
        {

            MyDBTable t;
            _Tables.TryGetValue(typeof(T), out t);
            if (t == null) return null;
            return GetCommand(t.SelectAllQuery());
        }

        private DbCommand GetCommand(string query)
        {

            // One connection is created on the first call and shared by every later command. It is
            // reopened whenever it is found closed, so each returned command is ready to execute.
            if (_connection == null)
            {
                _connection = DB.CreateConnection();
                _connection.ConnectionString = this.strConnectionString;
            }
            DbCommand c = 
            DB.CreateCommand();

         c.Connection=_connection;
            
            c.CommandText=query;
            c.CommandType=System.Data.CommandType.Text;
            if (_connection.State==System.Data.ConnectionState.Closed) c.Connection.Open();

            return c;
        }

        public virtual bool Update(MyIRItemBase item)
        {
            // Returns false without touching the database when the item has no key value or
            // IsValid fails. Otherwise it returns true only when at least one row was reported
            // affected.
            if (item.KeyValue == null || !item.IsValid()) return false;
            AddTable(item);
            DbCommand cmd = GetUpdateQuery(item, item.FieldValues);
            if (IsInTransaction) return (ExecuteNonQuery(cmd, LocalTransaction) > 0);
            else return ExecuteNonQuery(cmd, null) > 0;
        }


        private int ExecuteNonQuery(DbCommand cmd, IDbTransaction LocalTransaction)
        {
            int ret = -1;

            try
            {
                // Inside a transaction, the command is moved onto the transaction's connection and
                // enlisted in the transaction.
                if (LocalTransaction != null)
                {
                    cmd.Connection = (DbConnection)LocalTransaction.Connection;
                    cmd.Transaction = LocalTransaction as DbTransaction;
                }
                if (objConnection.State == ConnectionState.Closed) objConnection.Open();
                ret = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {



                throw e;
            }
            finally
            {
                cmd.Parameters.Clear();
                // Parameters are cleared after every run. objConnection stays open only when the
                // command is part of a transaction, so later statements in that transaction can
                // use it.
                if (cmd.Transaction == null) objConnection.Close();

            }
            return ret;
        }

        public virtual object Insert(MyIRItemBase item)
        {
            // Returns 0 when IsValid fails, -1 when execution throws, and otherwise the value of
            // the trailing SELECT @@IDENTITY. MyIRItemBase.Insert stores whichever of these comes
            // back as the key.
            if (!item.IsValid()) return 0;
            AddTable(item);
            DbCommand cmd = GetInsertQuery(item, item.FieldValues);

            try
            {
                if (IsInTransaction) return ExecuteScalar(cmd, LocalTransaction);
                else return ExecuteScalar(cmd, null);

            }
            catch (Exception)
            {
                // Any execution error becomes -1 instead of reaching the caller.
                return -1;
            }
        }

        private object ExecuteScalar(DbCommand cmd, IDbTransaction LocalTransaction)
        {
            object ret = null;


            try
            {
                if (LocalTransaction != null)
                {
                    cmd.Connection = (DbConnection)LocalTransaction.Connection;
                    cmd.Transaction = LocalTransaction as DbTransaction;
                }
                if (objConnection.State == ConnectionState.Closed) objConnection.Open();
                ret = cmd.ExecuteScalar();


            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
                cmd.Parameters.Clear();
                if (cmd.Transaction == null) objConnection.Close();

            }

            return ret;
        }

  

        public virtual bool Delete(MyIRItemBase item)
        {
            if(!item.CanDelete()) return false;
            DbCommand cmd = GetDeleteQuery(item);
            DbParameter idParameter = cmd.CreateParameter();
            // The name "id" becomes "@id" for the @ID placeholder in DeleteQuery. A null key is
            // sent as DBNull.
            idParameter.ParameterName = BuildParameterName("id");
            cmd.Parameters.Add(idParameter);
            cmd.Parameters[BuildParameterName("id")].Value = item.KeyValue== null ? DBNull.Value : item.KeyValue;
            if (IsInTransaction) return ExecuteNonQuery(cmd, LocalTransaction) > 0;
            else
                return ExecuteNonQuery(cmd, null) > 0;
        }



        protected char ParameterToken => '@';

        private string BuildParameterName(string name)
        {
            return name[0] == ParameterToken
              ? name
              : name.Insert(0, new string(ParameterToken, 1));
        }


        public virtual bool DeleteAll(MyIRItemBase item)
        {
            // Does not consult CanDelete. It removes every row of the table and returns true when
            // at least one row was removed.
            DbCommand cmd = GetDeleteAllQuery(item);
           
            if (IsInTransaction) return ExecuteNonQuery(cmd, LocalTransaction) > 0;
            else
                return ExecuteNonQuery(cmd, null) > 0;
        }

        public virtual bool LoadByKey(object Key, MyIRItemBase item)
        {
            // Only the first returned row is used, and false means no row matched. The reader is
            // closed on both paths.
            IDataReader dr = ExecuteReader(GetSelectByKeyQuery(item, Key.ToString()));

            if (!dr.Read()) { dr.Close(); return false; }
            bool ret = InitFromReader(dr, item);
            dr.Close();

            return ret;

        }

        private IDataReader ExecuteReader(DbCommand cmd)
        {
            IDataReader dr = null;

            try
            {
                if (objConnection.State == ConnectionState.Closed) objConnection.Open();
                // Commands from GetCommand carry no transaction, so this branch is the usual one.
                // Closing the reader then closes the shared _connection, which GetCommand reopens
                // on its next call.
                if (cmd.Transaction == null)
                {
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                }
                else
                {
                    dr = cmd.ExecuteReader();
                }


            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            return dr;
        }

    


        /// <summary>
        /// Runs outside any transaction. Null or DBNull gives default(JJ). Otherwise the result is
        /// unboxed directly, so JJ must be the exact boxed type: a MySQL COUNT(*) comes back as
        /// long, and reading it as int throws InvalidCastException.
        /// </summary>
        public JJ GetProperty<JJ>(string Query)
        {

            object obj = ExecuteScalar(GetCommand(Query), null);
            if (obj != null && obj != DBNull.Value)
                return (JJ)obj;
            return default(JJ);
        }

        public virtual ListType LoadList<ListType, ItemType>(DbDataReader dr)
            where ListType : MyIRListBase<ItemType>, new()
            where ItemType : MyIRItemBase, new()
        {
            ListType list = new ListType();
            while (dr.Read())
            {
                ItemType item = new ItemType();
                // The return value is ignored. Because creating ItemType registers its table, rows
                // are still copied.
                InitFromReader(dr, item);
                list.Add(item);
            }
            dr.Close();

            return list;
        }







        public virtual bool InitFromReader(IDataReader dr, MyIRItemBase Item)
        {
            MyDBTable t;
            _Tables.TryGetValue(Item.GetType(), out t);
            if (t == null) return false;
            // Columns are copied by ordinal, so the reader's column order must match the field
            // order. SelectAllQuery keeps that order. DBNull is replaced by the field type's
            // default.
            if (Item.FieldValues == null) Item.FieldValues = new Object[t.Fields.Count];

            for (int i = 0; i < t.Fields.Count; i++)
            {
                object o = dr.GetValue(i);
                Item.FieldValues[i] = o == DBNull.Value ? t.Fields[i].TypeInfo.DefaultValue : o;
            }
            return true;
        }

        /// <summary>
        /// Produces one AddField line per column of a sample row. For example, an INT column id
        /// gives AddField&lt;System.Int32&gt;("id"). TableProps produces typed properties over
        /// FieldValues by ordinal, and ClassCode combines both into the source of a MyIRItemBase
        /// subclass.
        /// </summary>
        public string TableInfo(string TableName)
        {

            string s = "";
            DbCommand c = GetCommand(string.Format("SELECT * FROM {0} LIMIT 1", TableName));
            DbDataReader dr = c.ExecuteReader();

            for (int i = 0; i < dr.FieldCount; i++)
                s = s + string.Format("AddField<{0}>(\"{1}\");\r\n", dr.GetFieldType(i), dr.GetName(i));
            dr.Close();
            return s;
        }

        public string TableProps(string TableName)
        {
            string s = "";
            DbCommand c = GetCommand(string.Format("SELECT * FROM {0} LIMIT 1", TableName));
            DbDataReader dr = c.ExecuteReader();

            for (int i = 0; i < dr.FieldCount; i++)
                s = s + string.Format("public {0} {1}\r\n        {{\r\n            get {{ return ({0})FieldValues[{2}]; }}\r\n            set {{ FieldValues[{2}] = value;}}\r\n        }}" + Environment.NewLine, dr.GetFieldType(i), dr.GetName(i), i);
            dr.Close();
            return s;
        }

        public string ClassCode(string TableName)
        {
            // Braces are doubled because string.Format treats single braces as placeholders.
            return string.Format("public class {0}:MyIRItemBase" +
    "\r\n    {{" +
    "\r\n       " +
    "\r\n        protected override string TableName" +
    "\r\n        {{" +
    "\r\n            get {{ return \"{0}\"; }}" +
    "\r\n        }}" +
    "\r\n" +
    "\r\n        protected override void InitFields()" +
    "\r\n        {{" +
    "\r\n            {1}" +
    "\r\n        }}" +
    "\r\n" +
    "\r\n            {2}" +
    "\r\n    }}", TableName, TableInfo(TableName), TableProps(TableName));


        }

        public IDbTransaction LocalTransaction
        {
            get
            {
                // Waits while TransactionMutex asks callers to wait before handing out the
                // transaction.
                WaitTransaction();
                return _LocalTransaction;
            }
        }


        public bool IsInTransaction
        {
            get
            {
                // Sleeps in 2 ms steps while TransactionMutex.HaveToWait is true, then reports
                // whether a transaction object exists.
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
        public void Commit()
        {
            try
            {
                while (TransactionMutex.HaveToWait)
                    Thread.Sleep(2);
                // This return still passes through finally, so the mutex is released even when no
                // transaction existed.
                if (_LocalTransaction == null) return;

                _LocalTransaction.Commit();
                // Closes the connection that StartTransaction opened for the transaction.
                if (objConnection != null && objConnection.State != ConnectionState.Closed)
                    objConnection.Close();
                _LocalTransaction = null;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                // The failed transaction is dropped and its failure reaches the caller.
                _LocalTransaction = null;
                throw;
            }
            finally
            {

                TransactionMutex.ReleaseMutex("Commit");
            }
        }

        IDbTransaction _LocalTransaction = null;

        public void Rollback()
        {
            try
            {
                // Errors from Rollback are only written to debug output. The finally block still
                // closes the connection and clears the transaction.
                if (_LocalTransaction == null) return; _LocalTransaction.Rollback();
            }
            catch (Exception e)
            {

                Debug.WriteLine(e.ToString());
            }
            finally
            {
                if (objConnection != null && objConnection.State != ConnectionState.Closed)
                    objConnection.Close();

                // Checked before the transaction is cleared, so the mutex is released only when a
                // transaction was set.
                if (IsInTransaction)
                    TransactionMutex.ReleaseMutex("Rollback");
                _LocalTransaction = null;
            }
        }

        public void RollbackIfStartedByMe(bool TransStart)
        {
            // Together with the two helpers below: Start skips when a transaction already exists,
            // Commit and Rollback skip when none exists, and all three do nothing when TransStart
            // is false.
            if (!IsInTransaction || !TransStart) return;
            Rollback();
        }

        public void StartTransactionIfStartedByMe(bool TransStart)
        {
            if (IsInTransaction || !TransStart) return;
            StartTransaction();
        }
        public void CommitIfStartedByMe(bool TransStart)
        {
            if (!IsInTransaction || !TransStart) return;
            Commit();
        }

        public void StartTransaction()
        {
                        // The mutex is taken before the check. Commit or Rollback releases it, or
                        // the catch below does if starting fails.
                        TransactionMutex.WaitOne("StartTransaction");
            try
            {

                if (_LocalTransaction != null) throw new Exception("Trasaçao já iniciada");
                objConnection = DB.CreateConnection();
                objConnection.ConnectionString = strConnectionString;
                objConnection.Open();
                // objConnection is replaced by a new open connection that carries the transaction.
                // ExecuteNonQuery and ExecuteScalar move commands onto it.
                _LocalTransaction = objConnection.BeginTransaction(IsolationLevel.ReadUncommitted);


            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());

                // On failure, releases the mutex when IsWating is true, then pauses 1.5 seconds
                // before rethrowing.
                if (TransactionMutex.IsWating)
                    TransactionMutex.ReleaseMutex("StartTransaction");

                Thread.Sleep(1500);
                throw;
            }
        }

        public List<ReportField> GetByQuery(string SelectQuery)
        {
            if (InDesignMode) return null;

            try
            {
                List<ReportField> fields = new List<ReportField>();
                DbCommand cmd = GetCommand(SelectQuery);
                using (cmd.Connection)
                {


                    // Like GetSelectFields but also returns values. SingleRow limits the result to
                    // at most one row, so each column appears once.
                    DbDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleRow);
                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            fields.Add(new ReportField(dr.GetName(i), i, dr.GetFieldType(i), dr.GetValue(i)));
                    }
                }
                return fields;




            }
            catch (Exception e) { throw e; }
        }



    }
}
