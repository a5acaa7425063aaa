/*
 * A generic list filled from a stored procedure. LoadFromSP runs the procedure, passes the reader
 * to LoadFromReader and asks the database object whether to retry on failure. Each row becomes one
 * item from CreateItem, bound to the same database. Fill links the loaded items to entries of
 * another list by ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WellaVio.Applications;
using Newtonsoft.Json;

namespace WellaVio.Data
{
    [Serializable]
    public abstract class DBViewBase<T, DB>
        : List<T>, IWebList,  IDBList
    where T : DBEBase<DB>
    where DB : IDBBase
    {
        protected IbgDatabase db;
       
        public DB _Database;
        
        protected abstract T CreateItem(DB database);

        public DBViewBase(DB Database)
            : base()
        {
            _Database = Database;
            db = _Database.bgDatabase;
        }


        public virtual DB Database
        {
            get
            {
                return _Database;
            }
        }


        protected internal void LoadFromReader(IbgDataReader dr)
        {
            // Clearing first means the list holds only the current query's rows.
            this.Clear();
            while (dr.Read())
            {
                T item = CreateItem(Database);

                item.InitFromReader(dr);
                this.Add(item);
            }
            db.Close(dr);
        }

        public void Fill<T2>(List<T2> list, Func<T, long> getter, Sub<T, T2> setter)
                  where T2 : IDBEntityBase
        {
            ForEach(
                delegate(T p)
                {
                    setter(p, list.Find(
                        delegate(T2 j) { return j.ID == getter(p); }));
                });
        }



        protected internal void LoadFromSP(string SPName, params object[] Parameters)
        {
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
                catch(Exception ex)
                {
                    bgApplicationBase.Log(ex.ToString(), EventLogEntryType.Error);
                   
                    // Here the connection is reset and the user is asked before the transaction
                    // check. Inside a transaction the question is still shown, but the exception
                    // is rethrown whatever the answer.
                    _Database.Reset();
                    ask = _Database.AskForRetry();
                    // After three retries, a further yes rethrows, so the procedure runs at most
                    // four times.
                    if (ask && NumberOfRetrys >= 3)
                    {
                        bgApplicationBase.Log(SPName + ":"+ex.ToString(), EventLogEntryType.Error);
                        throw ex;
                    }
                     db = (_Database.bgDatabase);
                     if (Database.IsInTransaction)
                     {
                         throw;
                     }
                    NumberOfRetrys++;
                    // If the user declines while the application is closing, the method returns
                    // normally with whatever the failed attempt left in the list.
                    if (!ask && !bgApplicationBase.Closing)
                        throw;
                   
                }
            } while (ask);
            if (retrysuccessed)
                _Database.RaiseRetrySuccess();
        }

        public T FirstOrDefault()
        {
            return Count > 0 ? this[0] : default(T);
        }

        

        public Type ItemType { get { return typeof(T); } }

        int _Pages;
        public int Pages
        {
            get
            {
                return _Pages;
            }
            set
            {
                _Pages = value;
            }
        }

        public List<object> AsGeneric
        {
            // This builds a new list, so changes to the result do not affect this one.
            get { return ConvertAll(p => (object)p); }
        }
    }
}
