/*
 * Maps a database entity to a set of stored procedures whose names come from the entity's type
 * name, and runs loads, inserts, updates, soft deletes and purges through them. The lists of
 * parameters come from the abstract fill methods that each entity implements. Every database call
 * waits for any running transaction, enlists in it when one is open, and otherwise retries after a
 * reset of the connection when the user agrees, up to a fixed limit. Entities implementing
 * ISecTables carry an MD5 hash of their BlockProp properties, which is checked on load and stamped
 * on writes. InsertWithBase and UpdateWithBase write a base row and this row together inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using WellaVio.Applications;
using WellaVio.Business;
using WellaVio.Strings;
using WellaVio.Types;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace WellaVio.Data
{
    /// <summary>
    /// Base class for entities stored through procedures named after the type; subclasses supply
    /// the ID, the parameter lists and the CanUpdate and CanDelete rules, and may rename procedures
    /// by overriding SpNames.
    /// </summary>
    [Serializable]
    public abstract class DBEntityBase<DB> : DBEBase<DB>, IDBEntityBase, IParsable, IWebObject, IDBList where DB : IDBBase
    {
        #region HashVerification

        /// <summary>
        /// Builds the integrity hash from every public property marked BlockProp, in name order, so
        /// the same values always give the same hash whatever order reflection returns them in. For
        /// example, properties A = true and B = 5 give the text "15", which is then wrapped as
        /// SysID + "15" + NomeRegisto before hashing.
        /// </summary>
        public string CalculateHash()
        {
            var str = "";
            var aProps = new List<PropertyInfo>();

            foreach (var pi in GetType().GetProperties())
                if (Attribute.IsDefined(pi, typeof(BlockProp)))
                    aProps.Add(pi);

            aProps.Sort(Compname);
            for (var i = 0; i < aProps.Count; i++)
            {
                var obj = aProps[i].GetValue(this, null);
                switch (obj)
                {
                    // Dates are written only to the second, so differences below one second do not
                    // change the hash.
                    case DateTime x:
                        str = str + $"{x.Year}-{x.Month:00}-{x.Day:00} {x.Hour:00}:{x.Minute:00}:{x.Second:00}";
                        break;
                    case bool x:
                        str += x ? "1" : "0";
                        break;
                    default:
                        // A null property adds nothing to the text, so a null and an empty string
                        // give the same result.
                        str += obj?.ToString();
                        break;
                }
            }

            // When no marked property produced any text, SysID and NomeRegisto are not added and
            // the hash is that of the empty input.
            if (!string.IsNullOrEmpty(str))
                str = bgApplicationBase.Instance.SysID + str + bgApplicationBase.Instance.NomeRegisto;
            return CalculateMd5Hash(str);
        }

        private string CalculateMd5Hash(string input)
        {
            // Hex is written upper case with two digits per byte, so the result is always 32
            // characters; characters outside ASCII are reduced by Encoding.ASCII before hashing.
            var hash = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(input));
            var sb = new StringBuilder();
            for (var i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Orders properties by name through bgCompare.String; CalculateHash relies on this to keep
        /// its order fixed.
        /// </summary>
        private int Compname(PropertyInfo si1, PropertyInfo si2) => bgCompare.String(si1.Name, si2.Name);

        #endregion

        #region particular methods

        /// <summary>
        /// Entity Error Message
        /// </summary>
        /// <returns>string</returns>
        public abstract string ErrorMsg();

        /// <summary>
        /// ID property
        /// </summary>
        /// <value>long</value>
        public abstract long ID { get; set; }

        #endregion

        #region abstract methods to be implemented for undetermined entities and filled parameters

        /// <summary>
        /// Fills the Parameters prior to Insert
        /// </summary>
        /// <param name="Parameters"></param>
        protected internal abstract void FillParametersInsert(List<object> Parameters);

        /// <summary>
        /// Fills Parameters prior to Update.
        /// </summary>
        /// <param name="Parameters"></param>
        protected internal abstract void FillParametersUpdate(List<object> Parameters);

        /// <summary>
        /// Update pre-requisites verification.
        /// </summary>
        /// <returns>false - if entity is not allowed to update, true - if entity is allowed to be updated</returns>
        public abstract bool CanUpdate();

        /// <summary>
        /// delete pre-requisites verification.
        /// </summary>
        /// <returns>true - if entity is removable, false - if entity should not be deleted</returns>
        public abstract bool CanDelete();

        /// <summary>
        /// Names of the stored procedures used by each operation, filled by SpNames in the
        /// constructor and left protected so a subclass can change them after construction.
        /// </summary>
        protected string InsertSP;
        protected string DeleteSP;
        protected string PurgeSP;
        protected string UpdateSP;
        protected string LoadSP;
        protected string LoadIncludingDeletesSP;

        /// <summary>
        /// A single list reused by GetParameters and GetParametersInsert; each call clears it first
        /// and hands out a copied array.
        /// </summary>
        private List<object> Parameters;

        /// <summary>
        /// Every instance names its procedures from the immediate base type of its runtime type,
        /// not from the runtime type itself.
        /// </summary>
        protected internal DBEntityBase()
        {
            // The generic arity suffix is cut at the backtick, so a base type named Client`1 gives
            // procedures such as Client_Insert and Client_Select.
            SpNames(GetType().BaseType.Name.Split('`')[0]);
            Parameters = new List<object>();
            Properties = new List<string>();
            Types = new List<Type>();
        }

        /// <summary>
        /// Builds the six procedure names from one prefix; override it to use another naming
        /// scheme.
        /// </summary>
        protected virtual void SpNames(string TypeName)
        {
            InsertSP = TypeName + "_Insert";
            UpdateSP = TypeName + "_Update";
            DeleteSP = TypeName + "_Delete";
            PurgeSP = TypeName + "_Purge";
            LoadSP = TypeName + "_Select";
            LoadIncludingDeletesSP = TypeName + "_SelectIncludingDeleteds";
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the procedure names and lists exist
        /// before the connection is set; db is the handle that runs the procedures and is replaced
        /// after every reset during retries.
        /// </summary>
        protected internal DBEntityBase(DB dbs) : this()
        {
            _Database = dbs;
            if (_Database != null)
            {
                db = _Database.bgDatabase;
                return;
            }

            // With no database given, the application instance must implement IbgAppDatabase, and
            // its MyDb must be of type DB.
            _Database = (DB) (bgApplicationBase.Instance as IbgAppDatabase).MyDb;
            db = _Database.bgDatabase;
        }

        /// <summary>
        /// Clears pointers for same instance reselects.
        /// </summary>
        protected virtual void ClearPointers()
        {
        }

        /// <summary>
        /// Loads a non deleted entity from database with a stored procedure
        /// </summary>
        /// <param name="ID">key to selected entity</param>
        /// <returns>true - true if select succeeds, false - otherwise</returns>
        public virtual bool Select(long ID)
        {
            // Shared retry pattern: hadErrors records that at least one attempt failed, so a later
            // success can be reported through RaiseRetrySuccess.
            var retries = 0;
            var retry = false;
            var hadErrors = false;
            var success = false;
            do
            {
                try
                {
                    // An ID of zero is treated as "no entity" and returns false without touching
                    // the database.
                    if (ID == 0) return false;
                    if (retry) hadErrors = true;
                    retry = false;
                    // Cached references from an earlier load are dropped before each attempt, so a
                    // reselect of the same instance does not keep stale links.
                    ClearPointers();
                    // Waiting first means the transaction check below sees a settled state; when a
                    // transaction is open, the read runs on LocalTransaction so that it sees rows
                    // not yet committed.
                    Database.WaitTransaction();
                    var dr = !Database.IsInTransaction
                        ? db.ExecuteReader(LoadSP, ID)
                        : db.ExecuteReader(Database.LocalTransaction, LoadSP, ID);
                    try
                    {
                        // Only the first row is read; no row, or an InitFromReader that fails,
                        // gives false.
                        success = dr.Read() && InitFromReader(dr);
                        if (success && this is ISecTables && bgApplicationBase.Instance.VerificaBloqueados)
                        {
                            var Sec = (ISecTables) this;
                            // A stored HASH that no longer matches the loaded values makes the
                            // load fail, and only when the application turns on
                            // VerificaBloqueados; the exception thrown here goes to the catch
                            // below like any database error.
                            if (CalculateHash() != Sec.HASH)
                            {
                                success = false;
                                ClearPointers();
                                throw new Exception("Error 0x007");
                            }
                        }
                    }
                    finally
                    {
                        // The reader is closed even when the hash check throws.
                        db.Close(dr);
                    }
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    // Inside a transaction no retry is offered, because a reset would lose the
                    // transaction; the caller must handle the error.
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    // Attempts are counted as follows: failures with retries at 0, 1 and 2 each
                    // lead to a reset and one more try, so at most four attempts are made before
                    // the fourth failure is thrown.
                    if (retry && retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            // The database object is told only when an attempt after a failure succeeded.
            if (hadErrors) _Database.RaiseRetrySuccess();
            return success;
        }

        /// <summary>
        /// Loads an entity, including one marked as deleted.
        /// </summary>
        /// <param name="ID">a key to selected entity</param>
        /// <returns>true - if selection succeeds, false - otherwise</returns>
        public virtual bool SelectIncludingDeleteds(long ID)
        {
            // Same flow as Select, through LoadIncludingDeletesSP and with no guard for an ID of
            // zero, so zero reaches the procedure.
            var retry = false;
            var hadErrors = false;
            var success = false;
            var retries = 0;
            do
            {
                try
                {
                    if (retry) hadErrors = true;
                    retry = false;
                    ClearPointers();
                    Database.WaitTransaction();
                    var dr = !Database.IsInTransaction
                        ? db.ExecuteReader(LoadIncludingDeletesSP, ID)
                        : db.ExecuteReader(Database.LocalTransaction, LoadIncludingDeletesSP, ID);
                    try
                    {
                        success = dr.Read() && InitFromReader(dr);
                        if (success && this is ISecTables && bgApplicationBase.Instance.VerificaBloqueados)
                        {
                            var Sec = (ISecTables) this;
                            if (CalculateHash() != Sec.HASH)
                            {
                                success = false;
                                ClearPointers();
                                throw new Exception("Erro 0x007");
                            }
                        }
                    }
                    finally
                    {
                        db.Close(dr);
                    }
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retry && retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            return success;
        }

        /// <summary>
        /// Update parameters come from FillParametersUpdate; insert parameters come from
        /// GetParametersInsert, which uses the same shared list.
        /// </summary>
        internal object[] GetParameters()
        {
            Parameters.Clear();
            FillParametersUpdate(Parameters);
            return Parameters.ToArray();
        }

        List<string> Properties;
        List<Type> Types;

        /// <summary>
        /// The names and types come from FillProperties and FillTypes, each into its own reused
        /// list, cleared before each call.
        /// </summary>
        internal string[] GetProperties()
        {
            Properties.Clear();
            FillProperties(Properties);
            return Properties.ToArray();
        }

        internal Type[] GetTypes()
        {
            Types.Clear();
            FillTypes(Types);
            return Types.ToArray();
        }
        internal object[] GetParametersInsert()
        {
            Parameters.Clear();

            FillParametersInsert(Parameters);
            return Parameters.ToArray();
        }

        /// <summary>
        /// Insert USES transactions
        /// </summary>
        /// <returns>returns the inserted ID if succeeds, 0 if fails</returns>
        public virtual long Insert()
        {
            // CanUpdate guards inserts as well; a refused entity gets 0 and no database call is
            // made.
            if (!CanUpdate()) return 0;
            var retries = 0;
            object ret = null;
            var retry = false;
            bool hadErrors = false;
            do
            {
                try
                {
                    if (retry) hadErrors = true;
                    retry = false;
                    // Hash stamping happens only when the subclass turns it on through
                    // CalcularHash.
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        // Unless UpdateHash is set, the stored HASH must already match the current
                        // values, so changed BlockProp values cannot be written without it; when
                        // it passes, the fresh hash is stored before the parameters are built, so
                        // it goes into the insert.
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    Database.WaitTransaction();
                    // GetParametersInsert is called inside each attempt, so a retry sends the
                    // current values again.
                    ret = !Database.IsInTransaction
                        ? db.ExecuteScalar(InsertSP, GetParametersInsert())
                        : db.ExecuteScalar(Database.LocalTransaction, InsertSP, GetParametersInsert());
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            // The procedure's scalar becomes the new ID: a long is used as is, any other non-null
            // value is unboxed as decimal, so 42m gives 42; null gives 0, and a boxed type of any
            // other kind throws InvalidCastException.
            ID = ret == null ? 0 : (ret is long i ? i : (long) (decimal) ret);
            return ID;
        }

        /// <summary>
        /// Never calls EnsureTransaction();
        /// </summary>
        public virtual long InsertRow()
        {
            // Unlike Insert, it does not check CanUpdate first; otherwise the steps are the same.
            object ret = null;
            bool retry = false, hadErrors = false;
            var retries = 0;
            do
            {
                try
                {
                    if (retry) hadErrors = true;
                    retry = false;
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    Database.WaitTransaction();
                    ret = !Database.IsInTransaction
                        ? db.ExecuteScalar(InsertSP, GetParametersInsert())
                        : db.ExecuteScalar(Database.LocalTransaction, InsertSP, GetParametersInsert());
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retry && retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            ID = ret == null ? 0 : (ret is long i ? i : (long) (decimal) ret);
            return ID;
        }

        /// <summary>
        /// Insert outside of the current transaction
        /// </summary>
        /// <returns>returns the inserted ID if succeeds, 0 if fails</returns>
        public virtual long InsertNoTransaction()
        {
            // Runs the insert on the plain connection without waiting for or joining
            // LocalTransaction, so the row is written independently of any open transaction.
            if (!CanUpdate()) return 0;
            var retries = 0;
            object ret = null;
            bool retry = false, hadErrors = false;
            do
            {
                try
                {
                    if (retry) hadErrors = true;
                    retry = false;
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    ret = db.ExecuteScalar(InsertSP, GetParametersInsert());
                }
                catch (Exception e)
                {
                    // This catch does not check IsInTransaction, so the retry prompt and reset can
                    // happen even while a transaction is open.
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retry && retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            ID = ret == null ? 0 : (ret is long i ? i : (long) (decimal) ret);
            return ID;
        }

        public virtual long InsertTemp()
        {
            // The row is written already marked as Deleted, with no CanUpdate check and no hash
            // stamping.
            deleted = Deleteds.Deleted;
            object ret = null;
            bool retry = false, hadErrors = false;
            var retries = 0;
            do
            {
                try
                {
                    if (retry) hadErrors = true;
                    retry = false;
                    Database.WaitTransaction();
                    ret = !Database.IsInTransaction
                        ? db.ExecuteScalar(InsertSP, GetParametersInsert())
                        : db.ExecuteScalar(Database.LocalTransaction, InsertSP, GetParametersInsert());
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            ID = ret == null ? 0 : (ret is long i ? i : (long) (decimal) ret);
            return ID;
        }

        /// <summary>
        /// UpdateRow is run only when CanUpdate allows it; calling UpdateRow directly skips the
        /// check.
        /// </summary>
        public virtual bool Update()
            => CanUpdate() && UpdateRow();

        /// <summary>
        /// Inserts the entity when it has no ID, otherwise updates it
        /// </summary>
        /// <returns>the entity ID</returns>
        public long UpdateOrInsert()
        {
            // The deleted flag is always reset to Ok before the insert or update, so a row written
            // by InsertTemp becomes visible again on this path.
            deleted = Deleteds.Ok;
            if (ID == 0) return Insert();

            // The result of Update is ignored; the current ID is returned whether or not a row
            // changed.
            Update();
            return ID;
        }

        /// <summary>
        /// Off by default, so writes stamp no hash unless a subclass returns true.
        /// </summary>
        public virtual bool CalcularHash() => false;

        /// <summary>
        /// Sends the update parameters to UpdateSP and reports success only when the procedure
        /// reports at least one row affected.
        /// </summary>
        public virtual bool UpdateRow()
        {
            var res = 0;
            bool retry = false, hadErrors = false;
            var retries = 0;
            do
            {
                if (retry) hadErrors = true;
                retry = false;
                try
                {
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    Database.WaitTransaction();
                    res = !Database.IsInTransaction
                        ? db.ExecuteNonQuery(UpdateSP, GetParameters())
                        : db.ExecuteNonQuery(Database.LocalTransaction, UpdateSP, GetParameters());
                    // The counter is cleared after a successful attempt.
                    retries = 0;
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retry && retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            return res > 0;
        }

        /// <summary>
        /// Checks CanUpdate, then updates on the plain connection outside any LocalTransaction; an
        /// error while a transaction is open is still thrown without a retry.
        /// </summary>
        public bool UpdateNoTransaction()
        {
            if (!CanUpdate()) return false;
            var res = 0;
            bool retry = false, hadErrors = false;
            var retries = 0;
            do
            {
                if (retry) hadErrors = true;
                retry = false;
                try
                {
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    res = db.ExecuteNonQuery(UpdateSP, GetParameters());
                    retries = 0;
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            return res > 0;
        }

        /// <summary>
        /// Turns a zero reference into null, so an unset foreign key can be passed to a procedure
        /// as null rather than 0.
        /// </summary>
        protected object SetReference(long refe) => refe == 0 ? null : (object) refe;

        /// <summary>
        /// Called by the user to mark as Deleted
        /// </summary>
        /// <returns></returns>
        public virtual bool Delete()
        {
            if (!CanDelete()) return false;
            var res = 0;
            bool retry = false, hadErrors = false;
            var retries = 0;
            // With no logged-in operator, 0 is sent as the operator ID.
            long OpID = 0;
            if (bgApplicationBase.Info.Operator != null)
                OpID = bgApplicationBase.Info.Operator.ID;
            do
            {
                if (retry) hadErrors = true;
                retry = false;
                try
                {
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    Database.WaitTransaction();
                    // The soft delete sends the computer ID, the operator ID and the entity ID, in
                    // that order.
                    res = Database.IsInTransaction
                        ? db.ExecuteNonQuery(Database.LocalTransaction, DeleteSP,
                            bgApplicationBase.Info.Computer.ID, OpID, ID)
                        : db.ExecuteNonQuery(DeleteSP, bgApplicationBase.Info.Computer.ID, OpID, ID);
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            return res > 0;
        }

        /// <summary>
        /// PURGES the entity from the database - does not mark as Deleted
        /// </summary>
        /// <returns></returns>
        public virtual bool Purge()
        {
            // Removes the row through PurgeSP with the ID alone, after the same CanDelete and hash
            // steps as Delete.
            if (!CanDelete()) return false;
            var res = 0;
            bool retry = false, hadErrors = false;
            var retries = 0;
            do
            {
                if (retry) hadErrors = true;
                retry = false;
                try
                {
                    if (this is ISecTables && CalcularHash())
                    {
                        var Sec = (ISecTables) this;
                        if (!Sec.UpdateHash && Sec.HASH != CalculateHash())
                            throw new Exception("0x008");
                        Sec.HASH = CalculateHash();
                    }

                    Database.WaitTransaction();
                    res = !Database.IsInTransaction
                        ? db.ExecuteNonQuery(PurgeSP, ID)
                        : db.ExecuteNonQuery(Database.LocalTransaction, PurgeSP, ID);
                }
                catch (Exception e)
                {
                    bgApplicationBase.Log(e.ToString(), EventLogEntryType.Error);
                    if (Database.IsInTransaction)
                        throw;
                    retry = _Database.AskForRetry();
                    if (!retry) throw;
                    if (retries >= 3) throw e;
                    _Database.Reset();
                    db = _Database.bgDatabase;
                    retries++;
                }
            } while (retry);

            if (hadErrors) _Database.RaiseRetrySuccess();
            return res > 0;
        }

        /// <summary>
        /// Metodo para comparar registos
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two entities are equal when their runtime types match and their IDs match, so two
            // unsaved instances of one type, both with ID 0, are equal.
            if (obj == null || obj.GetType() != GetType()) return false;
            return ID == ((DBEntityBase<DB>) obj).ID;
        }

        public object Parse(string Value)
        {
            // Text that is not a number gives null; a number loads this same instance and returns
            // it, or null when the load fails (for example "0").
            if (!long.TryParse(Value, out var id))
                return null;
            return Select(id) ? this : null;
        }

        public string GetString() => ID.ToString();

        /// <summary>
        /// Inserts the base row first and gives this entity its ID, so both rows share one key, all
        /// in one transaction. A transaction is opened only when none is running, and is committed
        /// only when this method opened it.
        /// </summary>
        public long InsertWithBase(IDBEntityBase MyBase)
        {
            EnsureInternalTransaction();
            try
            {
                var Code = MyBase.Insert();
                if (Code == 0)
                {
                    var Msg = "Fail to Insert:" + MyBase.GetString();
                    if (MyBase is IEntityWithErrors)
                        Msg += "Erro:" + (MyBase as IEntityWithErrors).ErrorMsg();
                    // Inside a transaction opened by the caller this throws with Msg instead of
                    // returning 0; with no transaction open it returns quietly and 0 is returned.
                    EnsureRolbackTransaction(Msg);
                    return 0;
                }

                // The base row's new ID is set before Insert, so FillParametersInsert can send it
                // as this row's key.
                ID = Code;
                Code = Insert();
                if (Code == 0)
                {
                    var Msg = "Fail to Insert:" + MyBase.GetString();
                    if (this is IEntityWithErrors) Msg = "Error:" + (this as IEntityWithErrors).ErrorMsg();
                    EnsureRolbackTransaction(Msg);
                    return 0;
                }

                ID = Code;
            }
            catch (Exception e)
            {
                EnsureRolbackTransaction(e.ToString());
                throw;
            }

            // Commits only a transaction this entity opened.
            EnsureCommitTransaction();
            return ID;
        }

        /// <summary>
        /// Updates the base row and then this row in one transaction; either failure rolls back a
        /// transaction this method opened, or throws when the transaction belongs to the caller.
        /// </summary>
        public bool UpdateWithBase(IDBEntityBase MyBase)
        {
            EnsureInternalTransaction();
            try
            {
                if (!MyBase.Update())
                {
                    var Msg = "Fail to Update:" + MyBase.GetString();
                    if (MyBase is IEntityWithErrors)
                        Msg += "Erro:" + (MyBase as IEntityWithErrors).ErrorMsg();
                    EnsureRolbackTransaction(Msg);
                    return false;
                }

                if (!Update())
                {
                    var Msg = "Fail to Insert:" + GetString();
                    if (this is IEntityWithErrors) Msg = Msg + "Erro:" + (this as IEntityWithErrors).ErrorMsg();
                    EnsureRolbackTransaction(Msg);
                    return false;
                }
            }
            catch (Exception e)
            {
                bgApplicationBase.Log(e.ToString());
                EnsureRolbackTransaction(e.ToString());
                throw;
            }

            EnsureCommitTransaction();
            return true;
        }

        /// <summary>
        /// IsInternalTransaction records that this entity owns the transaction, so that only this
        /// entity later commits or rolls it back.
        /// </summary>
        void EnsureInternalTransaction()
        {
            if (_Database.IsInTransaction) return;
            _Database.StartTransaction();
            IsInternalTransaction = true;
        }

        /// <summary>
        /// Returns without action when no transaction is open.
        /// </summary>
        void EnsureRolbackTransaction(string Message)
        {
            if (!_Database.IsInTransaction) return;
            // The caller's own transaction is left for the caller to end: it is told by the exception.
            if (!IsInternalTransaction) throw new Exception(Message);
            _Database.Rollback();
            IsInternalTransaction = false;
        }

        void EnsureCommitTransaction()
        {
            if (!IsInternalTransaction || !_Database.IsInTransaction) return;
            _Database.Commit();
            IsInternalTransaction = false;
        }

        /// <summary>
        /// True only between EnsureInternalTransaction and the matching commit or rollback by this
        /// entity.
        /// </summary>
        bool IsInternalTransaction = false;

        /// <summary>
        /// The default always reports that an update is needed.
        /// </summary>
        public virtual bool UpdateNeeded(object obj) => true;

        public abstract IDBEntityListBase GetListInstance();

        public abstract string DisplayName { get; }
        public abstract bool NoError { get; }
        /// <summary>
        /// Written by InsertTemp and UpdateOrInsert to mark a row as deleted or Ok; subclasses
        /// store the value.
        /// </summary>
        public abstract Deleteds deleted { get; set; }

        #endregion
    }
}
