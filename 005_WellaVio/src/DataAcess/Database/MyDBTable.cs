/*
 * Builds MySQL statement text for one mapped table from its ordered field list, with values
 * written into the text as escaped literals. A values array is positional: entry i belongs to
 * Fields[i]. Auto-increment fields are skipped in the INSERT column list, the INSERT values and
 * the UPDATE SET list alike, which keeps columns and values aligned. SelectAllQuery is the base
 * that the key, filter and order builders append to. Each builder also stores its text in a
 * matching private field before returning it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WellaVio.Data;
using WellaVio.Data.Access;
using MySql.Data.MySqlClient;


namespace WellaVio.DataAcess.Database
{

    public class MyDBTable
    {

        private int _KeyIndex = -1;
        public int KeyIndex
        {
            // -1 is both "not yet computed" and "no key", so a table without a key field repeats
            // the scan on every read.
            get { if (_KeyIndex == -1) { _KeyIndex = GetKeyIndex(this); return _KeyIndex; } return _KeyIndex; }
            set { _KeyIndex = value; }
        }

        /// <summary>
        /// Returns the position of the first field marked IsKey, or -1 when no field is.
        /// </summary>
        private int GetKeyIndex(MyDBTable table)
        {
            for (int i = 0; i < table.Fields.Count; i++) if (table.Fields[i].IsKey) return i;
            return -1;
        }

        private string _Name;
        private List<DBField> _Fields;
        private DBField _Key;
        private string _SelectAllQuery;
        private string _SelectByKeyQuery;
        private string _InsertQuery;
        private string _DeleteQuery;
        private string _DeleteAllQuery;
        private string _UpdateQuery;

        public string Name { get => _Name; set => _Name = value; }
        public List<DBField> Fields { get => _Fields; set => _Fields = value; }
        public DBField Key { get => _Key; set => _Key = value; }

        public string SelectAllQuery()
        {
            // Columns are qualified with the table name. For example, table client with fields id
            // and name gives SELECT client.id,client.name FROM client.
            _SelectAllQuery = string.Format("SELECT {0} FROM {1}", GetFieldsString(_Name), _Name);
            return _SelectAllQuery;
        }

        public string SelectByKeyQuery(string value)
        {
            // The key is always compared as a quoted, escaped string, and null becomes ''. Key
            // must be set, or reading Key.Name throws a NullReferenceException.
            _SelectByKeyQuery = string.Format("{0} WHERE {1}='{2}'", SelectAllQuery(), Key.Name, MySqlHelper.EscapeString(value ?? ""));
            return _SelectByKeyQuery;
        }

        public string InsertQuery(object[] values)
        {
            _InsertQuery = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", _Name, GetInsertFieldsString(), GetFieldsValuesString(values));
            // The identity select is appended to the same command text, so running the text with
            // ExecuteScalar returns the new row's id.
            _InsertQuery += "; SELECT @@IDENTITY";
            return _InsertQuery;
        }

        public string DeleteQuery()
        {
            // The key is not written into the text. The caller must add a parameter for @ID before
            // executing, as Delete in bgMysqlCustomDataBase does.
            _DeleteQuery = string.Format("DELETE FROM {0} WHERE {1}=@ID", _Name, _Key.Name);
            return _DeleteQuery;
        }
        public string DeleteAllQuery()
        {
            _DeleteAllQuery = string.Format("DELETE FROM {0}", _Name);
            return _DeleteAllQuery;
        }

        public string UpdateQuery(object[] values)
        {
            _UpdateQuery = "UPDATE " + _Name + " SET ";
            // Every non-auto-increment field becomes name=value. This includes the key field when
            // it is not auto-increment.
            for (int i = 0; i < _Fields.Count; i++)
            {
                if (!_Fields[i].IsAutoIncrement)
                {
                    object c = values[i];

                    // Deleteds values are turned into their int before formatting, so the number
                    // is written.
                    if (c != null && c.GetType() == typeof(Deleteds)) c = (int)c;

                    // DateTime values become text in the form yyyy-MM-dd HH:mm:ss. Because they
                    // are now strings, checkConvertions quotes them.
                    if (c != null && (c.GetType() == typeof(DateTime) || c.GetType() == typeof(DateTime)))
                        c = GetDateMysql((DateTime)c);

                    string q = checkConvertions(c);
                    // Null is written as the unquoted word NULL, since checkConvertions returns no
                    // quote for null. Other values are formatted with the invariant culture, so a
                    // decimal 1.5 is written 1.5 and not 1,5, and are then escaped.
                    string v = c == null ? "NULL" : MySqlHelper.EscapeString(Convert.ToString(c, CultureInfo.InvariantCulture));

                    _UpdateQuery += string.Format("{0}={1},", _Fields[i].Name, q + v + q);
                }
            }
            // Drops the trailing comma left by the loop.
            if (_UpdateQuery.EndsWith(",")) _UpdateQuery = _UpdateQuery.Remove(_UpdateQuery.Length - 1);
            // The WHERE clause reads values[KeyIndex], so the array must hold the key at the key
            // field's position. A null there throws on ToString.
            _UpdateQuery += string.Format(" WHERE {0}='{1}'", _Key.Name, MySqlHelper.EscapeString(values[KeyIndex].ToString()));
            return _UpdateQuery;

        }
        public string FilterQuery(string Filter, string order)
        {
            // Filter and order are appended unchanged, so they must already be a valid condition
            // and a valid ORDER BY list.
            if (string.IsNullOrEmpty(order))
                return SelectAllQuery() + " WHERE " + Filter;
            else
                return SelectAllQuery() + " WHERE " + Filter + " ORDER BY " + order;
        }

        public string FilterQueryMulti(string query)
        {
            // The text goes straight after the table name, so it must start with a space, for
            // example " WHERE a=1 ORDER BY b".
            return SelectAllQuery() + query;
        }

        public string FilterOrder(string order)
        {
            return SelectAllQuery() + " ORDER BY " + order;
        }

        // Este método recolhe os nomes dos campos exclusivos à tabela
        // e que serão utilizados na SelectQuery.
        private string GetFieldsString(string tablename)
        {
            string Fields = "";
            for (int i = 0; i < _Fields.Count; i++) Fields += tablename + "."  + _Fields[i].Name + ",";
            if (Fields.EndsWith(",")) Fields = Fields.Remove(Fields.Length - 1);
            return Fields;
        }

        // Este método recolhe os nomes dos campos exclusivos da tabela
        // e que serão utilizados na InsertQuery (ignora os campos
        // autoincrementais).
        private string GetInsertFieldsString()
        {
            string Fields = "";
            for (int i = 0; i < _Fields.Count; i++)
            {
                if (!_Fields[i].IsAutoIncrement) Fields += _Fields[i].Name + ",";
            }
            if (Fields.EndsWith(",")) Fields = Fields.Remove(Fields.Length - 1);
            return Fields;
        }

        /// <summary>
        /// Uses the same auto-increment skip as GetInsertFieldsString, so the value count always
        /// matches the column count.
        /// </summary>
        private string GetFieldsValuesString(object[] values)
        {
            string FieldsValues = "";

            for (int i = 0; i < _Fields.Count; i++)
            {
                if (!_Fields[i].IsAutoIncrement)
                {
                    object c = values[i];


                    if (c != null && c.GetType() == typeof(Deleteds)) c = (int)c;

                    if (c != null && (c.GetType() == typeof(DateTime) || c.GetType() == typeof(DateTime)))
                        c = GetDateMysql((DateTime)c);


                    string q = checkConvertions(c);
                    if (c == null)
                    {
                        FieldsValues += "NULL,";
                        continue;
                    }
                    string v = MySqlHelper.EscapeString(Convert.ToString(c, CultureInfo.InvariantCulture));

                    FieldsValues += q + v + q + ",";
                }
            }
            if (FieldsValues.EndsWith(",")) FieldsValues = FieldsValues.Remove(FieldsValues.Length - 1);
            return FieldsValues;
        }

 
        public static string GetDateMysql(DateTime data)
        {
            // Year, month, day and time are zero-padded; year 7, month 3, day 5 at 9:07:03 gives
            // 0007-03-05 09:07:03. Fractions of a second are dropped.
            return data.Year.ToString("0000") + "-" + data.Month.ToString("00") + "-" + data.Day.ToString("00") + " " + data.Hour.ToString("00") + ":" + data.Minute.ToString("00") + ":" + data.Second.ToString("00");
        }
        private string checkConvertions(object Value)
        {
            // Returns a single quote for string and DateTime values and an empty string for
            // anything else, so numbers are written unquoted.
            if (Value != null  && (Value.GetType() == typeof(string) || Value.GetType() == typeof(string) || Value.GetType() == typeof(DateTime) || Value.GetType() == typeof(DateTime))) return "'";
            else return "";
        }


    }
}
