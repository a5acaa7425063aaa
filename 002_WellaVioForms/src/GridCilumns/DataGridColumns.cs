/*
 * Describes the columns of data grids and keeps them in one shared registry. Each DataGridColumn
 * records the bound property name, header text, cell kind, fill weight and whether it is shown.
 * Its constructors differ only in which of these they set and what they leave at the default.
 * Columns are grouped in a DataGridColumnList tagged with a Key, and those lists sit in the single
 * DataGridColumnsList that DataGridColumns creates on first access. Callers find a column list
 * with IndexOfKey and, within it, the column for a reflected property with IndexOfProperty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WellaVio.Forms.GridCilumns
{
    public class DataGridColumn
    {
        /// <summary>
        /// Kinds of cell a column can show. Constructors that take no type leave Boolean, the first
        /// member and so the default, unless they set Text themselves.
        /// </summary>
        public enum ColumnTypes { Boolean, CheckBox, Text, Image }

        private ColumnTypes _columnType;
        public ColumnTypes ColumnType
        {
            get { return _columnType; }
            set { _columnType = value; }
        }

        /// <summary>
        /// No constructor sets ColumnIndex, so it stays 0 until a caller assigns it.
        /// </summary>
        private int _columnIndex;
        public int ColumnIndex
        {
            get { return _columnIndex; }
            set { _columnIndex = value; }
        }

        private Type _itemType;
        public Type ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        /// <summary>
        /// Fill weight stays 0 for every constructor that does not take colFillWeight.
        /// </summary>
        private float _colFillWeight;
        public float ColFillWeight
        {
            get { return _colFillWeight; }
            set { _colFillWeight = value; }
        }
        
        private bool _visible;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _propertyName;
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        /// <summary>
        /// The chained assignment gives Name and PropertyName the same value. This is the only
        /// constructor that sets ItemType and the only one that makes the column hidden. Since
        /// IndexOfProperty compares ItemType, columns built by the other constructors match no
        /// property unless ItemType is set afterwards.
        /// </summary>
        public DataGridColumn(string propertyName, Type itemType)
        {
            this._name =
            this._propertyName = propertyName;
            this._itemType = itemType;
            this._visible = false;
        }

        /// <summary>
        /// Name gets headerText and PropertyName gets propertyName. ColumnType is left as Boolean,
        /// the enum default.
        /// </summary>
        public DataGridColumn(string propertyName, string headerText)
        {
            this._name = headerText;
            this._propertyName = propertyName;
            this._visible = true;
        }

        /// <summary>
        /// The header text is the property name, the type stays Boolean and the fill weight stays
        /// 0.
        /// </summary>
        public DataGridColumn(string propertyName)
        {
            this._name = propertyName;
            this._propertyName = propertyName;
            this._visible = true;
        }

        public DataGridColumn(string propertyName, string headerText, ColumnTypes columnType)
        {
            this._name = propertyName;
            this._propertyName = propertyName;
            this._columnType = columnType;
            this._visible = true;
        }
        
        public DataGridColumn(string propertyName, string headerText, ColumnTypes columnType, float colFillWeight)
        {
            this._name = headerText;
            this._propertyName = propertyName;
            this._columnType = columnType;
            this._visible = true;
            this._colFillWeight = colFillWeight;
        }
        
        public DataGridColumn(string propertyName, ColumnTypes columnType, float colFillWeight)
        {
            this._name = propertyName;
            this._propertyName = propertyName;
            this._columnType = columnType;
            this._visible = true;
            this._colFillWeight = colFillWeight;
        }

        /// <summary>
        /// With no type argument, these weighted constructors pick Text rather than the enum
        /// default.
        /// </summary>
        public DataGridColumn(string propertyName, float colFillWeight)
        {
            this._name = propertyName;
            this._propertyName = propertyName;
            this._columnType = ColumnTypes.Text;
            this._visible = true;
            this._colFillWeight = colFillWeight;
        }

        public DataGridColumn(string propertyName, string headerText, float colFillWeight)
        {
            this._name = headerText;
            this._propertyName = propertyName;
            this._columnType = ColumnTypes.Text;
            this._visible = true;
            this._colFillWeight = colFillWeight;
        }
    }

    public class DataGridColumnList : List<DataGridColumn>
    {
        private string _key;
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Each read builds a new List&lt;object&gt; holding the same column objects, so adding to
        /// or removing from it leaves this list unchanged.
        /// </summary>
        public List<object> AsGeneric { get { return this.GetAsGeneric(); } }

        private List<object> GetAsGeneric()
        {
            List<object> ret = new List<object>();
            for (int i = 0; i < this.Count; i++)
            {
                ret.Add(this[i]);
            }
            return ret;
        }

        /// <summary>
        /// Returns the index of the first column whose ItemType equals the property's type and
        /// whose PropertyName equals its name, compared case-sensitively, or -1 if none does. For
        /// example, a string property Name matches a column made with ("Name", typeof(string)) but
        /// not one made with ("name", typeof(string)).
        /// </summary>
        internal int IndexOfProperty(PropertyInfo pInfo)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ItemType == pInfo.PropertyType && this[i].PropertyName == pInfo.Name)
                    return i;
            }
            return -1;
        }
    }

    public class DataGridColumns
    {
        /// <summary>
        /// Created on the first read of DataGridColumnsList; after that, the same instance is
        /// returned to every caller.
        /// </summary>
        private static DataGridColumnsList _dataGridColumnsList;
        public static DataGridColumnsList DataGridColumnsList { get { return GetDataGridColumnsList(); } }

        private static DataGridColumnsList GetDataGridColumnsList()
        {
            if (_dataGridColumnsList == null)
                _dataGridColumnsList = new DataGridColumnsList();
            return _dataGridColumnsList;
        }
    }

    public class DataGridColumnsList : List<DataGridColumnList>
    {
        /// <summary>
        /// Returns the index of the first list whose Key equals key exactly, or -1 if none does.
        /// </summary>
        public int IndexOfKey(string key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Key.Equals(key))
                    return i;
            }
            return -1;
        }
    }
}
