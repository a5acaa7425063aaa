using System;
using System.Data;
using System.Collections.Generic;
using WellaVio.Data.Access;

namespace IR.Bases.Data
{
    /// <summary>
    /// Base for all DB objects in the application.
    /// </summary>
    public abstract class IRItemBase : DBObject
    {
        #region Properties

        private object[] _FieldValues;

        /// <summary>
        /// Sized on first read to TableInfo.Fields.Count, with one slot per field. The setter
        /// replaces the array without checking its length.
        /// </summary>
        protected internal object[] FieldValues
        {
            get
            {
                if (_FieldValues == null)
                    _FieldValues = new object[TableInfo.Fields.Count];
                return _FieldValues;
            }
            set
            {
                _FieldValues = value;
            }
        }

        /// <summary>
        /// Contains a list of all of the DBFields, used for filling _FieldValues.
        /// </summary>
        private List<DBField> _DBFields;
        internal List<DBField> DBFields
        {
            get { return _DBFields; }
            set { _DBFields = value; }
        }

        #endregion

        #region Field Operations

        /// <summary>
        /// Appends in call order. DBFields must be assigned first, because nothing shown creates
        /// the list.
        /// </summary>
        protected void AddField<T>(string Name)
        {
            _DBFields.Add(new DBField(Name, typeof(T), CDB.Instance.TypeMap));
        }

        /// <summary>
        /// Keys added through this overload are auto-increment.
        /// </summary>
        protected void AddKey<T>(string Name)
        {
            AddKey<T>(Name, true);
        }

        public T GetField<T>(int index)
        {
            return CDB.ReadField<T>(this.FieldValues, index);
        }

        protected void AddKey<T>(string Name, bool AutoIncrement)
        {
            _DBFields.Add(new DBField(Name, typeof(T), CDB.Instance.TypeMap) { IsKey = true, IsAutoIncrement = AutoIncrement });
        }
        #endregion

        #region Construction

        /// <summary>
        /// Every construction calls CDB.AddTable. FieldValues, KeyValue and ID all depend on the
        /// table info it returns.
        /// </summary>
        public IRItemBase()
        {
            TableInfo = CDB.AddTable(this);
        }

        protected internal abstract void InitFields();
        #endregion

        #region Verification

        public virtual bool IsValid()
        {
            return true;
        }

        public virtual bool CanDelete()
        {
            return true;
        }

        #endregion

        #region CRUD

        public virtual bool Select(Object ID)
        {
            return CDB.Instance.LoadByKey(ID, this);
        }

        public virtual bool Update()
        {
            return CDB.Instance.Update(this);
        }

        /// <summary>
        /// With no key or an auto-increment key, CDB supplies the value. Otherwise the value
        /// already in KeyValue is inserted. Either way, the result is written back to KeyValue,
        /// which a table with no key does not keep, so its Insert returns 0.
        /// </summary>
        public virtual long Insert()
        {
            if (ID == null || ID.IsAutoIncrement)
                KeyValue = ID == null ? CDB.Instance.Insert(this) : Convert.ChangeType(CDB.Instance.Insert(this), ID.FieldType);
            else
                KeyValue = CDB.Instance.InsertNoAuto(this);

            // Null or DBNull gives 0, and long or int is returned as is. A DateTime key gives 1.
            // Any other type is unboxed as decimal, so 42m gives 42, and a non-decimal type throws
            // InvalidCastException.
            if (KeyValue == null || KeyValue == DBNull.Value)
                return 0;
            else if (KeyValue.GetType() == typeof(long))
                return (long)KeyValue;
            else if (KeyValue.GetType() == typeof(int))
                return (long)(int)KeyValue;
            else if (KeyValue.GetType() == typeof(DateTime))
                return 1;
            else
                return (long)(decimal)KeyValue;
        }

        public virtual bool Delete()
        {
            return CDB.Instance.Delete(this);
        }

        public virtual bool DeleteAll()
        {
            return CDB.Instance.DeleteAll(this);
        }
        #endregion

        #region Equality

        /// <summary>
        /// Compares only the key values with object.Equals. Two items with null keys are equal, and
        /// a boxed int 5 does not equal a boxed long 5.
        /// </summary>
        public bool EqualsByKey(IRItemBase ib)
        {
            if (ib == null)
                return false;
            return Equals(ib.KeyValue, KeyValue);
        }
        #endregion

        #region Special Properties

        private DBField ID
        {
            get
            {
                return TableInfo.Key;
            }
        }

        #endregion

        #region Implementation

        protected internal bool InitFromReader(IDataReader dr)
        {
            return CDB.Instance.InitFromReader(dr, this);
        }

        /// <summary>
        /// Null when the table has no key, that is, when KeyIndex is -1; a value set then is not
        /// kept.
        /// </summary>
        protected internal object KeyValue
        {
            get
            {
                if (TableInfo.KeyIndex == -1)
                    return null;
                return FieldValues[TableInfo.KeyIndex];
            }
            set
            {
                if (TableInfo.KeyIndex != -1)
                    FieldValues[TableInfo.KeyIndex] = value;
            }
        }

        private WellaVio.Data.Access.DBTable TableInfo;
        #endregion


    }
}
