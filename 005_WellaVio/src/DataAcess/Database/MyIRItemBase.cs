/*
 * Base class for mapped row objects. Each instance keeps its row as an object array ordered like
 * its table's fields. The constructor registers the concrete type with the shared database, which
 * calls InitFields once per type to collect the AddField and AddKey declarations. Every slot then
 * gets the type map's default. Select, Insert, Update and Delete pass the instance to the shared
 * database, which reads and writes FieldValues by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WellaVio.Data.Access;
using WellaVio.Data.Access.Database;
using IR.Bases.Data;

namespace WellaVio.DataAcess.Database
{
    public abstract class MyIRItemBase : DBObject
    {
        /// <summary>
        /// Subclasses declare columns here in column order. _DBFields is set only by AddTable, just
        /// before it calls this method, so AddField and AddKey work only inside InitFields.
        /// </summary>
        protected internal abstract void InitFields();

        protected internal Object[] FieldValues
        {
            get
            {
                // The array is created on first access with one slot per table field.
                if (_FieldValues == null)
                    _FieldValues = new Object[TableInfo.Fields.Count];
                return _FieldValues;
            }
            set
            {
                _FieldValues = value;
            }
        }


        private object[] _FieldValues;
        private List<DBField> _DBFields;
        private MyDBTable TableInfo;

        internal List<DBField> DBFields { get => _DBFields; set => _DBFields = value; }

        protected void AddField<T>(string Name)
        {
            _DBFields.Add(new DBField(Name, typeof(T), CDBMysql.Instance.TypeMap));

        }

        /// <summary>
        /// A key declared with only a name counts as auto-increment, so it is left out of INSERT
        /// and UPDATE column lists.
        /// </summary>
        protected void AddKey<T>(string Name) => AddKey<T>(Name, true);


        public T GetField<T>(int index) => CDBMysql.ReadField<T>(FieldValues, index);

        protected void AddKey<T>(string Name, bool AutoIncrement)
        {
            _DBFields.Add(new DBField(Name, typeof(T), CDBMysql.Instance.TypeMap) { IsKey = true, IsAutoIncrement = AutoIncrement });
        }

        public MyIRItemBase()
        {

            // After the first instance of a type, AddTable returns the cached table without
            // calling InitFields again.
            TableInfo = CDBMysql.AddTable(this);

            SetDefaults();

        }

        public void SetDefaults()
        {
            if (TableInfo == null) return;
            for (int i = 0; i < TableInfo.Fields.Count; i++)
            {
                FieldValues[i] = CDBMysql.Instance.TypeMap.Get(TableInfo.Fields[i].FieldType).DefaultValue;
            }
        }



        public virtual bool IsValid() => true;
        public virtual bool CanDelete() => true;

        public virtual bool Select(object ID) => CDBMysql.Instance.LoadByKey(ID, this);

        public virtual bool Update() => CDBMysql.Instance.Update(this);

        public virtual long Insert()
        {
            // The result of the INSERT's SELECT @@IDENTITY is converted to the key field's type
            // and stored as the key. The 0 and -1 that the database's Insert returns for an
            // invalid item or a failed insert are stored the same way.
            KeyValue = ID == null ? CDBMysql.Instance.Insert(this) : Convert.ChangeType(CDBMysql.Instance.Insert(this), ID.FieldType);
            // Widens the key to long. int, long and ulong are cast directly. Any other type is
            // unboxed as decimal, which throws InvalidCastException unless the value is a boxed
            // decimal. A null key gives 0.
            return KeyValue != null ? (KeyValue.GetType() == typeof(int) ? (int)KeyValue : (KeyValue.GetType() != typeof(long) ? (KeyValue.GetType() != typeof(ulong) ? (long)(decimal)KeyValue : (long)(ulong)KeyValue) : (long)KeyValue)) : 0;
        }


        public virtual bool Delete() => CDBMysql.Instance.Delete(this);

        public virtual bool DeleteAll() => CDBMysql.Instance.DeleteAll(this);


        private DBField ID => TableInfo.Key;

        public bool EqualsByKey(MyIRItemBase ib)
        {
            // object.Equals needs the boxed types to match, so an int 5 and a long 5 are not
            // equal.
            return ib != null && Equals(ib.KeyValue, KeyValue);
        }


        protected internal object KeyValue
        {
            // Tables without a key field read null here and ignore writes.
            get => TableInfo.KeyIndex == -1 ? null : FieldValues[TableInfo.KeyIndex];
            set { if (TableInfo.KeyIndex != -1) FieldValues[TableInfo.KeyIndex] = value; }
        }

        protected internal bool InitFromReader(IDataReader dr)
        {
            return CDBMysql.Instance.InitFromReader(dr, this);
        }
    }
}
