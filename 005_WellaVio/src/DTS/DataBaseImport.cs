/*
 * Maps database rows onto objects by attribute: a class's FileAttribute names its table, and its
 * public properties carrying FieldAttribute name the columns. DataBaseImportClass builds a SELECT
 * from those attributes, and DataBaseImport runs it through DatabaseHelper and copies each row, by
 * column position, into a new instance while reporting progress through ImportEvents. Column i
 * goes to the property of the i-th field attribute, because both the query and the accessors are
 * built from GetFieldList. VariableFieldNameAttribute resolves a column name when it is read,
 * through a static event that each DataBaseImport forwards to its own OnFieldNameRequired.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using WellaVio.ApplicationUpdate;
using FastDynamicPropertyAccessor;
using System.Data.Common;


namespace WellaVio.DTS
{
    public class DataBaseImport
    {
        private DatabaseHelper db;

        public DatabaseHelper Db
        {
            get { return db; }
        }

        public DataBaseImport(Providers provider, string ConnString)
        {
            db = new DatabaseHelper(ConnString, provider);
            // Each instance adds its own handler to the static event, and none is removed here;
            // when several are attached, the attribute receives the value returned by the last one
            // invoked.
            VariableFieldNameAttribute.OnFieldNameRequired+=new VariableFieldNameAttribute.OnFieldNameRequiredDelegate(VariableFieldNameAttribute_OnFieldNameRequired);
        }

        /// <summary>
        /// With no subscriber, the key itself is used as the column name.
        /// </summary>
        string VariableFieldNameAttribute_OnFieldNameRequired(string TableName, string KeyName)
        {
            if (OnFieldNameRequired == null) return KeyName;
            return OnFieldNameRequired(TableName, KeyName);
        }


        /// <summary>
        /// When a field's name is null or empty, the select list contains an empty bracket pair,
        /// and an empty list is returned without querying. This happens with the column-index
        /// constructors of FieldAttribute, which leave Name unset.
        /// </summary>
        public virtual List<T> GetList<T>() where T : DataBaseImportClass, new()
        {
            string.Format("A importar {0}", DataBaseImportClass.GetTableName(typeof(T)));
            string s = DataBaseImportClass.GetQuery(typeof(T));
            if (s.IndexOf("[]") != -1)
                return new List<T>();
            DbDataReader dt = db.ExecuteReader(s);
            List<T> ret = GetList<T>(dt);
			dt.Close();
			return ret;
        }

        /// <summary>
        /// Filter is appended verbatim after WHERE, so "Code &gt; 10" gives "... FROM Clients WHERE
        /// Code &gt; 10". The empty-name check of GetList() is not made here.
        /// </summary>
        public virtual List<T> GetList<T>(string Filter) where T : DataBaseImportClass, new()
        {
            string.Format("A importar {0}", DataBaseImportClass.GetTableName(typeof(T)));
            DbDataReader dt = db.ExecuteReader(DataBaseImportClass.GetQuery(typeof(T), Filter));
			List<T> ret = GetList<T>(dt);
			dt.Close();
			return ret;
        }

        /// <summary>
        /// The caller owns the reader and closes it afterwards. The reader's columns must be in the
        /// order of T's field attributes.
        /// </summary>
        public virtual List<T> GetList<T>(DbDataReader dt) where T : DataBaseImportClass, new()
        {
            List<PropertyAccessor> pa = GetPa(typeof(T));
            FieldAttribute[] fields = DataBaseImportClass.GetFieldList(typeof(T));
            List<T> ret = new List<T>();
            string Title = string.Format("A importar {0}", DataBaseImportClass.GetTableName(typeof(T)));
            int counter = 0;
			try
			{
				// The rows are read first, so that each one reports its share of them all.
				List<object[]> rows = new List<object[]>();
				while (dt.Read())
				{
					// Only the first pa.Count columns are read, and a column that cannot be read
					// stays null in the array.
					object[] row = new object[pa.Count];
					for (int i = 0; i < pa.Count; i++)
						try { row[i] = dt.GetValue(i); } catch { }
					rows.Add(row);
				}
				foreach (object[] row in rows)
				{
					counter++;
					// With three rows, progress is reported for 1, 2 and 3 of 3, once for each
					// object built.
					ImportEvents.ReportProgress(Title, counter, rows.Count);
					T t = new T();
					for (int i = 0; i < pa.Count; i++)
					{
						try
						{
							// A value that fails to convert or set leaves that property as new T()
							// made it, and the remaining properties are still filled.
							pa[i].Set(t, HandleNulls(row[i], pa[i].PropertyType));
						}
						catch { }
					}
					ret.Add(t);
				}
			}
			// A failure of the reader reaches the caller instead of a part of the rows.
			catch { throw; }
	    	return ret;
		}

		/// <summary>
		/// DBNull becomes 1800-01-01 for DateTime, the default for other value types (0 for int)
		/// and null for reference types. A DateTime before 1800-01-01 or after 9999-12-31 00:00 is
		/// also replaced by 1800-01-01, so 1753-01-01 comes back as 1800-01-01.
		/// </summary>
		private object HandleNulls(object t, Type type)
		{
			DateTime minDate=new DateTime(1800,1,1);
			DateTime maxDate=new DateTime(9999,12,31);

			if (t != DBNull.Value)
			{
				if (type==typeof(DateTime))
				{
					DateTime d=(DateTime) Convert.ChangeType(t,type);
					if (d<minDate || d>maxDate)
						return new DateTime(1800,1,1);
				}
				return Convert.ChangeType(t, type);
			}
			else
				if (type==typeof(DateTime))
					return new DateTime(1800,1,1);
				else
					return type.IsValueType?Activator.CreateInstance(type):null;
		}

		/// <summary>
		/// Index i here matches column i of the query, since both follow GetFieldList.
		/// </summary>
		private List<PropertyAccessor> GetPa(Type type)
		{
			FieldAttribute[] Fields = DataBaseImportClass.GetFieldList(type);
			List<PropertyAccessor> ret = new List<PropertyAccessor>();
			for (int i = 0; i < Fields.Length; i++)
			{
				ret.Add(new PropertyAccessor(type, Fields[i].PropertyName));
			}
			return ret;
		}

		public DataTable GetShcema(string TableName)
		{
			return db.ExecuteSchema(string.Format("SELECT * FROM {0}",TableName));
		}

        public event VariableFieldNameAttribute.OnFieldNameRequiredDelegate OnFieldNameRequired;
    }

    public class DataBaseImportClass
    {
        List<PropertyAccessor> paList = null;
        FieldAttribute[] Fields = null;
        string _TableName;


        /// <summary>
        /// For each public property with at least one FieldAttribute, inherited ones included,
        /// takes the first such attribute and stores the property's name in it so that the accessor
        /// can find the property.
        /// </summary>
        public static FieldAttribute[] GetFieldList(Type type)
        {
            List<FieldAttribute> ret = new List<FieldAttribute>();
            PropertyInfo[] infos = type.GetProperties();
            for (int i = 0; i < infos.Length; i++)
            {
                Attribute[] atts = Attribute.GetCustomAttributes(infos[i], typeof(FieldAttribute), true);
                if (atts.Length == 0)
                    continue;
                FieldAttribute att = atts[0] as FieldAttribute;
                att.PropertyName = infos[i].Name;
                ret.Add(att);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Only attributes declared on the type itself are searched. An empty string is returned
        /// when there is no FileAttribute.
        /// </summary>
        public static string GetTableName(Type type)
        {
            object[] atts = type.GetCustomAttributes(false);
            for (int i = 0; i < atts.Length; i++)
            {
                if (atts[i] is FileAttribute)
                    return (atts[i] as FileAttribute).Name;
            }
            return "";
        }

        public static string GetQuery(Type type, string Filter)
        {
            return GetQuery(type) + " WHERE " + Filter;
        }

        /// <summary>
        /// A type marked FileAttribute("Clients") with fields Code and Name yields "SELECT
        /// [Code],[Name] FROM Clients"; the comma after the last field is removed.
        /// </summary>
        public static string GetQuery(Type type)
        {
            string s="SELECT ";

            FieldAttribute[] Fields=GetFieldList(type);
            foreach (FieldAttribute f in Fields)
                s += "[" + f.Name + "],";
            if (s.EndsWith(","))
                s = s.Remove(s.Length - 1);
            return s + " FROM " + GetTableName(type);
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

    }

    public class Field
    {
        private PropertyInfo _Property;

        public PropertyInfo Property
        {
            get { return _Property; }
        }

        public FieldAttribute Attribute
        {
            get { return _Attribute; }
        }
        private FieldAttribute _Attribute;

        public Field(PropertyInfo prop, FieldAttribute att)
        {
            this._Property = prop;
            this._Attribute = att;
        }
    }

    /// <summary>
    /// PropertyName is filled in by GetFieldList, not by the constructors. The length overloads fix
    /// DataType to string.
    /// </summary>
    public class FieldAttribute : Attribute
    {
        private Type _DataType;
        private string _Name;
        private int _MaxLenght;
        private int _ColIndex;
        private string _PropertyName;


        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }

        public int ColIndex
        {
            get
            {
                return _ColIndex;
            }
            set
            {
                _ColIndex = value;
            }
        }

        public Type DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                _DataType = value;
            }
        }

        public int MaxLenght
        {
            get
            {
                return _MaxLenght;
            }
            set
            {
                _MaxLenght = value;
            }
        }

        public virtual string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public FieldAttribute(int ColIndex, Type DataType)
        {
            this._ColIndex = ColIndex;
            this._DataType = DataType;
        }

        public FieldAttribute(int ColIndex, int MaxLenght)
        {
            this._ColIndex = ColIndex;
            this._DataType = typeof(string);
            this._MaxLenght = MaxLenght;
        }
        public FieldAttribute(string Name, Type DataType)
        {
            this._Name = Name;
            this._DataType = DataType;
        }

        public FieldAttribute(string Name, int MaxLenght)
        {
            this._Name = Name;
            this._DataType = typeof(string);
            this._MaxLenght = MaxLenght;
        }

    }

    public class FileAttribute : Attribute
    {
        string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }
        }

        public FileAttribute(string Name)
        {
            this._Name = Name;
        }

    }

    public static class ImportEvents
    {
        public static void ReportProgress(string Message, int Percentagem)
        {
            if (ProgressEvent == null) return;
            ProgressEvent(Message, Percentagem);
        }

        /// <summary>
        /// Without a subscriber, nothing is computed.
        /// </summary>
        public static void ReportProgress(string Message, int Current, int Max)
        {
            if (ProgressEvent == null) return;
            ProgressEvent(Message, MathUtils.Percentage(Current, Max));
        }

        public static event UpdateClient.ProgressDelegate ProgressEvent;
    }

    public class VariableFieldNameAttribute : FieldAttribute
    {
        /// <summary>
        /// Because this field is static, every instance shares the table name passed to the most
        /// recently run constructor.
        /// </summary>
        static string _TableName;
        public VariableFieldNameAttribute(string TableName, string Key, int MaxLenght)
            : base(Key, MaxLenght)
        {
            _TableName = TableName;
        }
        public VariableFieldNameAttribute(string TableName, string Key, Type DataType)
            : base(Key, DataType)
        {
            _TableName = TableName;
        }

        static string GetFieldName(string TableName, string Key)
        {
            if (OnFieldNameRequired == null) return Key;
            return OnFieldNameRequired(TableName, Key);
        }
        /// <summary>
        /// The name is looked up on every read by passing the key and the shared table name to the
        /// event. When nobody subscribes, the key is used unchanged.
        /// </summary>
        public override string Name
        {
            get
            {
                return GetFieldName(_TableName,base.Name);
            }
        }

        public static event OnFieldNameRequiredDelegate OnFieldNameRequired;
        public delegate string OnFieldNameRequiredDelegate(string TableName, string KeyName);
    }
}
