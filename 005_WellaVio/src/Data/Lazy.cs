/*
 * Caches one entity by ID. GetValue selects from the database only when asked for a different ID
 * than last time, and SetValue stores a value and its ID without a query.
 */
using System;
using System.Linq;

namespace WellaVio.Data
{
    [Serializable]
    public class Lazy<T>
        where T : IDBEntityBase
    {
        T Item;
        bool Loaded = false;
        long _ID;
        bool isnull;
        public Lazy()
        {
        }
        public Lazy(T item)
        {
            Item = item;
        }
        public long ID
        {
            get { return _ID; }
        }

        public T GetValue(long id)
        {
            if (Loaded && id == _ID)
            {
                return isnull ? default(T) : Item;
            }
            else
            {
                _ID = id;
                Loaded = true;
                // IDs of 0 or below skip the query. A miss is cached as null for that ID, so
                // repeating that ID does not query again.
                if (id > 0 && Item.Select(id))
                {
                    isnull = false;
                    return Item;
                }
                else
                {
                    isnull = true;
                    return default(T);
                }
            }
        }

        public void SetValue(T value)
        {
            Loaded = true;
            isnull = value == null;
            // A null value sets the ID to 0 but keeps the previous Item for later lookups.
            if (value == null)
            {
                _ID = 0;
                return;
            }
            Item = value;
            _ID = Item.ID;
        }
    }
}
