/*
 * A generic list of database entities that loads itself from stored procedures and writes itself
 * back in bulk. The constructor derives a name prefix from the direct base type's name and builds
 * every procedure name from it. SelectAll, SelectAllIncludingDeleteds and GetUpdates all go
 * through LoadFromSP, which runs the procedure, passes the reader to LoadFromReader and asks the
 * database object whether to retry on failure. InsertAll copies items into a DataTable and sends
 * it in batches of up to 1000 rows. The other members search, filter, sort and link the items
 * already loaded.
 */
using System;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.Common;
using Core.Utils;
#pragma warning disable 0162

using WellaVio.Strings;
using WellaVio.Applications;
using WellaVio.Business;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace WellaVio.Data
{
    [Serializable]
    public abstract class DBEntityListBase<T, DB>
        : List<T>, IDBEntityListBase, IWebList
        where T : DBEntityBase<DB>
        where DB : IDBBase
    {
        /// <summary>
        /// This prefix is shared by every procedure name and by the DataTable name in InsertAll. It
        /// is set only when the constructor receives a non-null database.
        /// </summary>
        private string _temp;
        private string InsertSPList;
        private string SelectAllSP;
        private string GetUpdatesSP;
        private string SelectAllIncludingDeletesSP;
        /// <summary>
        /// This executor comes from _Database. LoadFromSP and InsertAll replace it after a
        /// connection reset, so it can change during the list's lifetime.
        /// </summary>
        [NonSerialized]
        internal IbgDatabase db;

        [NonSerialized]
        protected DB _Database;
        
        protected abstract T CreateItem(DB database);

        private int _Pages = 0;


        public DBEntityListBase(DB Database)
            : base()
        {
            // With a null database the constructor returns here, which leaves db, the prefix and
            // all procedure names null.
            if (Database == null) return;
            _Database = Database;
            if (_Database != null)
            {
                db = _Database.bgDatabase;

            }
            else
            {
                if (bgApplicationBase.Instance == null)
                    return;
                db = ((bgApplicationBase.Instance as IbgAppDatabase).MyDatabase);
            }
            // For example, if the base type is named OrderList`1, pos is 5 and the prefix becomes
            // Order, giving Order_SelectAll. A name without List`1, or one that begins with it, is
            // kept whole.
            _temp = this.GetType().BaseType.Name;
            int pos = _temp.LastIndexOf("List`1");
            if (pos > 0)
                _temp = _temp.Remove(pos);
           
            SelectAllSP = _temp + "_SelectAll";

            GetUpdatesSP = _temp + "_GetUpdates";

            SelectAllIncludingDeletesSP = _temp + "_SelectAllIncludingDeleteds";

            #region SP INSERT LIST
            InsertSPList = _temp + "_InsertTable";
            #endregion
        }

       

        #region propriedades

        [XmlIgnore, JsonIgnore]
        public virtual DB Database
        {
            get
            {
                return _Database;
            }
        }

        [XmlIgnore, JsonIgnore]
        public Type ItemType { get { return typeof(T); } }

        /// <summary>
        /// For each item, the entry of list whose ID equals getter's value is passed to setter.
        /// When nothing matches, the default of T2 is passed. Each item costs a linear search of
        /// list.
        /// </summary>
        public void Fill<T2>(List<T2> list, Func<T, long> getter, Sub<T, T2> setter)
                where  T2 : IDBEntityBase
        {
            ForEach(
                delegate(T p)
                {
                    setter(p, list.Find(
                        delegate(T2 j) { return j.ID == getter(p); }));
                });
        }

        public string ItemTypeName { get { return ItemType.Name; } }

        #endregion

        /// <summary>
        /// The loop walks backwards, so removing an item never shifts the index of one not yet
        /// tested.
        /// </summary>
        public void Remove(Func<T, bool> filter)
        {

            for (int i = Count - 1; i >= 0; i--)
            {
                if (filter(this[i]))
                    Remove(this[i]);
            }
        }

        /// <summary>
        /// This brings the database in line with list: each of list's items is updated or inserted,
        /// then items here whose ID is absent from list are deleted. Nothing is removed from this
        /// list in memory.
        /// </summary>
        public void Merge(DBEntityListBase<T, DB> list)
        {
            list.ForEach(d => d.UpdateOrInsert());
            this.FindAll(p => !list.Exists(j => j.ID == p.ID)).ForEach(t => t.Delete());
        }

        /// <summary>
        /// The list is cleared and filled with one item per row. The reader is closed in finally,
        /// so if a row throws, the list keeps only the rows read before it.
        /// </summary>
        protected internal void LoadFromReader(IbgDataReader dr)
        {
            Clear();
            try
            {
            if (dr != null)
            {
                while (dr.Read())
                {
                    T item = CreateItem(Database);
                    item.InitFromReader(dr);
                    // When VerificaBloqueados is set, an ISecTables item whose stored HASH differs
                    // from its recomputed hash aborts the whole load.
                    if (item is ISecTables && bgApplicationBase.Instance.VerificaBloqueados)
                    { 
                        var table = (ISecTables)item;
                        if (item.CalculateHash() != table.HASH)
                          throw new Exception("Erro 0x007");
                    }
                    base.Add(item);
                }
            }
            }
            finally
            {
                db.Close(dr);
            }
        }

        /// <summary>
        /// Este método não é específico.
        /// </summary>
        protected internal void LoadFromSP(string SPName, params object[] Parameters)
        {
            // ask carries the retry decision into the next pass. retrysuccessed is set only when a
            // pass begins after a retry, so RaiseRetrySuccess fires only if a retried run
            // completes.
            bool ask = false;
            int NumberOfRetrys = 0;
            bool retrysuccessed = false;
            do
            {
                try
                {
                    if (ask)
                        retrysuccessed = true;
                    ask = false;
                    LoadFromReader(db.ExecuteReader(SPName, Parameters));
                }
                catch (Exception ex)
                {
                    bgApplicationBase.Log(ex.ToString(), EventLogEntryType.Error);
                    // Inside a transaction the exception is rethrown at once, with no retry
                    // offered and no reset.
                    if (Database.IsInTransaction)
                    {
                        throw;
                    }
                    ask = _Database.AskForRetry();
                    // After three retries, a further yes rethrows, so the procedure runs at most
                    // four times.
                    if (ask && NumberOfRetrys >= 3)
                    {
                        bgApplicationBase.Log(SPName + ":" + ex.ToString(), EventLogEntryType.Error);
                        throw ex;
                    }
                    
                    _Database.Reset();
                    db = (_Database.bgDatabase);
                    // If the user declines while the application is closing, the exception is
                    // swallowed and the method returns. The list keeps whatever the failed attempt
                    // left in it.
                    if (!ask && !bgApplicationBase.Closing)
                        throw;
                    NumberOfRetrys++;
                }
            } while (ask);
            if (retrysuccessed)
                _Database.RaiseRetrySuccess();
        }

        /// <summary>
        /// Retorna uma lista genérica.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public List<object> AsGeneric
        {
            get { return ConvertAll(this.ToObject); }
        }

        public object ToObject(T Item)
        {
            return Item;
        }
        
        
        public int IndexOfID(long ID)
        {
            for (int i = 0; i < Count; i++)
            {
                if(this[i].ID == ID)
                    return i;
            }
            return -1;
        }

        
        /// <summary>
        /// No caso de haverem mais de 1000 registos serão chamados até a um número máximo de 3 vezes.
        /// </summary>
        /// 
        public bool InsertAll() 
        {
            // The result compares the summed row counts the procedure reports against Count. Count
            // includes items that CanUpdate rejected.
            int insertCount = 0;
            int NumberOfTryies = 0;
            bool nextCall = false;
            bool retryOk = false;
            int ix = 0;
            DataTable dt = new DataTable(_temp + "Type");

            if (Count == 0) return true;

            //criar o Type
            {
                // Column names and types come from the first item alone, so each item's
                // GetParametersInsert has to yield values in that same order.
                var OItem = this[0];
                string[] sql_names = OItem.GetProperties();
                var sql_types = OItem.GetTypes();
                for (int i = 0; i < sql_names.Length; i++)
                    dt.Columns.Add(sql_names[i], sql_types[i]);
            }

            // ix advances past every item, whether it is sent or skipped, and a batch ends when ix
            // reaches a multiple of 1000. With 2500 items, the batches hold items 0–999, 1000–1999
            // and 2000–2499.
            while (ix < Count)
            {
                dt.Rows.Clear();
                // This local holds the typed database and shadows the executor field, which is why
                // the calls below use this.db.
                DB db;
                //preenche tantos registos consigo enviar ao mesmo tempo.
                for (int i = ix; i < Count; i++)
                {
                    if (this[i].CanUpdate())
                        dt.Rows.Add(this[i].GetParametersInsert());
                    ix++;
                    if (ix % 1000 == 0)
                    {
                        break;
                    }
                }
                do
                {
                    try
                    {
                        if (nextCall)
                            retryOk = true;
                        nextCall = false;
                        // Estamos dentro de uma transação se o Database em questão está marcado para tal.

                        db = Database;
                        // The code waits on any pending transaction first. If one is open, the
                        // batch is sent on LocalTransaction so the insert joins it.
                        db.WaitTransaction();
                        if (db.IsInTransaction)
                            insertCount = insertCount + this.db.ExecuteNonQuery(db.LocalTransaction, InsertSPList, dt);
                        else
                            insertCount = insertCount + this.db.ExecuteNonQuery(InsertSPList, dt);
                    }
                    catch (Exception ex)
                    {
                        bgApplicationBase.Log(ex.ToString(), EventLogEntryType.Error);
                        if (Database.IsInTransaction)
                        {
                            throw;
                        }

                        nextCall = _Database.AskForRetry();
                        // The retry counter is not reset between batches, so the three-retry cap
                        // covers the whole call.
                        if (nextCall && NumberOfTryies >= 3)
                        {
                            throw;
                        }
                        _Database.Reset();
                        this.db = (_Database.bgDatabase);
                        // A batch the user does not retry ends the call as failed; later batches
                        // are not sent.
                        if (!nextCall)
                            return false;
                        NumberOfTryies++; ;
                    }
                } while (nextCall);
                if (retryOk)
                    _Database.RaiseRetrySuccess();
            } // while (ix < Count)
            // se o número de registo inseridos for igual a todos os registos então ok.
            return Count == insertCount;
        }

        /// <summary>
        /// The item is queried from the database, unlike LocalGetByID, which only searches loaded
        /// items. The default of T is returned when Select finds no row.
        /// </summary>
        public T GetByID(long ID)
        {
            T item = CreateItem(Database);
            return item.Select(ID) ? item : default(T);
        }

        public T LocalGetByID(long ID)
        {
            int ix = IndexOfID(ID);
            return ix >= 0 ? this[ix] : default(T);
        }


        public void SelectAll()
        {
            LoadFromSP(SelectAllSP);
        }

        public void SelectAllIncludingDeleteds()
        {
            LoadFromSP(SelectAllIncludingDeletesSP);
        }

        /// <summary>
        /// Só retorna a parte que mudou através do Get_DB_Updates
        /// </summary>
        public void GetUpdates(DateTime date)
        {
            LoadFromSP(GetUpdatesSP, date);
        }

        public bool Contains(long ID)
        {
            return IndexOfID(ID) >= 0;
        }

        public virtual int Pages { get { return _Pages; }
            set { _Pages = value; } }

        public T FirstOrDefault()
        {
            return Count > 0 ? this[0] : default(T);
        }

        public void AddRange(IEnumerable<T> col)
        {
            var it = col.GetEnumerator();
            while (it.MoveNext())
                base.Add(it.Current);
        }


        public void RemoveRange(IEnumerable<T> col)
        {
            var it = col.GetEnumerator();
            while (it.MoveNext())
                base.Remove(it.Current);
        }


        /// <summary>
        /// Unlike the other Fill, this one skips items whose reference ID is 0 and leaves their
        /// current value untouched.
        /// </summary>
        public void Fill<J>(Sub<T, J> setter, Func<T, long> referenceGetter, List<J> values)
                where J : IDBEntityBase
        {
            foreach (var t in this)
            {
                long id = referenceGetter(t);
                if (id != 0)
                    setter(t, values.Find(p => p.ID == id));
            }
        }

        public void Filter(Func<T, bool> filter)
        {
            RemoveAll(p => !filter(p));
        }

        /// <summary>
        /// Strings are compared with the default culture-sensitive comparer. The comparison returns
        /// -1 whenever either element is null.
        /// </summary>
        public void Sort(Func<T, string> propertyGetter)
        {
            Sort((p, j) =>
               p == null || j == null
            ?
                  -1
            :
                  Comparer<string>.Default.Compare(propertyGetter(p), propertyGetter(j)));
        }

        /// <summary>
        /// An unknown property name leaves the order unchanged. Values are compared by their
        /// ToString text, with null read as empty, so 10 sorts before 9.
        /// </summary>
        public void Sort(string propertyName)
        {
            PropertyInfo pi = ReflectionUtils.GetProperty(ItemType, propertyName);
            if (pi == null)
                return;
            Func<T, string> propertyGetter = p =>
            {
                object o = pi.GetValue(p, null);
                return o == null ? "" : o.ToString();
            };
            Sort((p, j) =>
               p == null || j == null
            ?
                  -1
            :
                  Comparer<string>.Default.Compare(propertyGetter(p), propertyGetter(j)));
        }

        /// <summary>
        /// Items that are not of type J reach the getter as null.
        /// </summary>
        public void Sort<J>(Func<J, string> propertyGetter)
            where J : class, IDBEntityBase
        {
            this.Sort(p => propertyGetter(p as J));
        }
      
    }
    

}
