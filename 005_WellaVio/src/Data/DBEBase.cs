/*
 * Base for entities tied to a database of type DB. Subclasses fill themselves from a data reader
 * and report their property names and types. GetFromReader builds an entity from the reader's
 * first row. CreateDatabase also sets a static wrapper that every entity with the same DB shares.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using WellaVio.Strings;

namespace WellaVio.Data
{
    [Serializable]
    public abstract class DBEBase<DB> where DB : IDBBase
    {
        [NonSerialized]
        protected internal DB _Database;
        /// <summary>
        /// Static, so the last CreateDatabase call for a given DB sets it for every such entity.
        /// </summary>
        [NonSerialized]
        protected static IbgDatabase db;

        protected internal abstract bool InitFromReader(IbgDataReader dr);
        protected internal abstract void FillProperties(List<string> propriedades);

        protected internal DBEBase()
        {
        }
        public DBEBase(DB database):this()
        {
            _Database = database;
        }

        [JsonIgnore]
        [XmlIgnore]
        public DB Database
        {
            get { return _Database; }
        }

		public void CreateDatabase(DB Database)
		{
			_Database = Database;
			db = _Database.bgDatabase;
		}
		
        protected internal virtual void FillTypes(List<Type> tipos)
        {
        }

        /// <summary>
        /// Binds the database before InitFromReader runs; returns null if there is no row or the
        /// init fails, and closes the reader either way.
        /// </summary>
        protected internal static DBEntityBase<DB> GetFromReader<T1>(bgDataReader dr, DB database) where T1 : DBEntityBase<DB>, new()
        {
            var result = new T1();
            result._Database = database;
            if (!dr.Read())
                result = null;
            else if (!result.InitFromReader(dr))
                result = null;
            // Closed through the given database's wrapper, not the shared static one.
            database.bgDatabase.Close(dr);

            return result;
        }

        public object GetValidDateTime(DateTime data)
        {
            // Years outside 1753–9999 yield null; any other date is returned boxed.
            return (data.Year < 1753 || data.Year > 9999) ? null : (object)data;
        }
    }
}
