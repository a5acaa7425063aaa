/*
 * Turns a table's field list into SQL text. Column lists follow field order, so reader positions
 * and parameter names line up with Fields. Most statements are built once and cached, while
 * SelectAllQuery is rebuilt on each call so its top clause can change. Quoting and the parameter
 * prefix come from bgCustomDataBase's static settings at the moment a statement is first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace WellaVio.Data.Access
{
    public class DBTable
    {
        private string _Name;
        private List<DBField> _Fields = null;
        private DBField _Key;
        private string _SelectAllQuery;
        private string _SelectByKeyQuery;
        private string _InsertQuery;
        private string _DeleteQuery;
        private string _DeleteAllQuery;
        private string _UpdateQuery;
        private string fieldsString;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public List<DBField> Fields
        {
            get { return _Fields; }
            set { _Fields = value; }
        }
        public DBField Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Uses the table name as a stored procedure name and passes no arguments.
        /// </summary>
        public string SelectAllStored()
        {
            return string.Format("exec {0} ", _Name);
        }

        /// <summary>
        /// Parameters are joined as raw text, so {"1","'a'"} gives exec Name 1,'a'; any quoting is
        /// left to the caller.
        /// </summary>
        internal string SelectStored(string[] parameters)
        {
            return string.Format("exec {0} {1}", _Name, string.Join(",", parameters));
        }

        /// <summary>
        /// For table T with fields A and B and top 5, this gives SELECT top 5 T.A,T.B FROM T. The
        /// default -1 leaves the top slot empty, which produces a double space.
        /// </summary>
        public string SelectAllQuery(int top = -1)
        {
            _SelectAllQuery = String.Format("SELECT {2} {0} FROM {1}", GetFieldsString(_Name), _Name, top == -1 ? "" : "top " + top.ToString());
            return _SelectAllQuery;
        }

        public string SelectByKeyQuery()
        {
            // Needs Key to be set. The key value is bound through a parameter named ID.
            if (String.IsNullOrEmpty(_SelectByKeyQuery))
                _SelectByKeyQuery = String.Format("{0} WHERE {1}={2}ID", SelectAllQuery(), _Key.Name, bgCustomDataBase.CustomSyntaxParameter);
            return _SelectByKeyQuery;
        }

        public string InsertQuery()
        {
            if (String.IsNullOrEmpty(_InsertQuery))
            {
                // Auto-increment fields are left out of both lists, so the database supplies them.
                // Column names are wrapped in the current header and footer quote strings.
                _InsertQuery = String.Format("INSERT INTO {0} ({1}) VALUES ({2})", _Name, GetInsertFieldsString(), GetFieldsValuesString());
                // With an auto-increment key, a second statement returns the new identity, which
                // Insert reads through ExecuteScalar.
                if (Key != null && Key.IsAutoIncrement)
                    _InsertQuery += "; SELECT " + bgCustomDataBase.CustomSyntaxParameter + bgCustomDataBase.CustomSyntaxParameter + "IDENTITY";
            }
            return _InsertQuery;
        }

        public string DeleteQuery()
        {
            if (String.IsNullOrEmpty(_DeleteQuery))
                _DeleteQuery = String.Format("DELETE FROM {0} WHERE {1}={2}ID", _Name, _Key.Name, bgCustomDataBase.CustomSyntaxParameter);
            return _DeleteQuery;
        }

        public string DeleteAllQuery()
        {
            if (String.IsNullOrEmpty(_DeleteAllQuery))
                _DeleteAllQuery = String.Format("DELETE FROM {0}", _Name);
            return _DeleteAllQuery;
        }

        public string UpdateQuery()
        {
            if (String.IsNullOrEmpty(_UpdateQuery))
            {
                _UpdateQuery = "UPDATE " + _Name + " SET ";
                // Each non-auto-increment field becomes Name=@Name, with a comma after it. The
                // last comma is cut, and the key is matched against the separate ID parameter.
                for (int i = 0; i < _Fields.Count; i++)
                {
                    if (!_Fields[i].IsAutoIncrement)
                        _UpdateQuery += String.Format("{0}={1}{0},", _Fields[i].Name, bgCustomDataBase.CustomSyntaxParameter);
                }
                if (_UpdateQuery.EndsWith(","))
                    _UpdateQuery = _UpdateQuery.Remove(_UpdateQuery.Length - 1);
                _UpdateQuery += String.Format(" WHERE {0}={1}ID", _Key.Name, bgCustomDataBase.CustomSyntaxParameter);
            }
            return _UpdateQuery;
        }

        /// <summary>
        /// Filter is pasted in as a complete condition. An empty order leaves out ORDER BY.
        /// </summary>
        public string FilterQuery(string Filter, string order, int top = -1)
        {
            if (String.IsNullOrEmpty(order))
                return SelectAllQuery(top) + " WHERE " + Filter;
            else
                return SelectAllQuery(top) + " WHERE " + Filter + " ORDER BY " + order;
        }

        /// <summary>
        /// No space is inserted, so query must begin with one.
        /// </summary>
        public string FilterQueryMulti(string query)
        {
            return SelectAllQuery() + query;
        }

        /// <summary>
        /// The query text runs ahead of the select in the same command, separated by one space.
        /// </summary>
        public string FilterQueryWithTemp(string query, string order)
        {
            if (String.IsNullOrEmpty(order))
                return query + " " + SelectAllQuery();
            else
                return query + " " + SelectAllQuery() + " ORDER BY " + order;
        }

        public string FilterOrder(string order, int top = -1)
        {
            // Oracle has no TOP, so the ordered select is wrapped and limited with ROWNUM <= top.
            if (bgCustomDataBase.IsOracle && top != -1)
            {
                return "Select * from (" + SelectAllQuery() + " ORDER BY " + order + ") where ROWNUM <= " + top.ToString();
            }
            else
                return SelectAllQuery(top) + " ORDER BY " + order;
        }

        /// <summary>
        /// Produces T.A,T.B; after the first call the cached string is returned whatever tablename
        /// is.
        /// </summary>
        private string GetFieldsString(string tablename)
        {
            if (!string.IsNullOrEmpty(fieldsString))
                return fieldsString;
            string fields = "";
            for (int i = 0; i < _Fields.Count; i++)
                fields += tablename + "." + _Fields[i].Name + ",";

            if (fields.EndsWith(","))
                fields = fields.Remove(fields.Length - 1);
            fieldsString = fields;
            return fields;
        }

        private string GetInsertFieldsString()
        {
            String fields = "";
            for (int i = 0; i < _Fields.Count; i++)
            {
                if (!_Fields[i].IsAutoIncrement)
                    fields += bgCustomDataBase.HeaderStartField + _Fields[i].Name + bgCustomDataBase.FooterStartField + ",";
            }
            if (fields.EndsWith(","))
                fields = fields.Remove(fields.Length - 1);
            return fields;
        }

        private string GetFieldsValuesString()
        {
            String fields = "";
            for (int i = 0; i < _Fields.Count; i++)
            {
                if (!_Fields[i].IsAutoIncrement)
                    fields += bgCustomDataBase.CustomSyntaxParameter + _Fields[i].Name + ",";
            }
            if (fields.EndsWith(","))
                fields = fields.Remove(fields.Length - 1);
            return fields;
        }

        /// <summary>
        /// -1 means not yet found. A keyless table also yields -1, so the search reruns on every
        /// read.
        /// </summary>
        int _KeyIndex = -1;
        public int KeyIndex
        {
            get
            {
                if (_KeyIndex != -1)
                    return _KeyIndex;
                _KeyIndex = GetKeyIndex(this);
                return _KeyIndex;
            }
            set
            {
                _KeyIndex = value;
            }
        }

        private int GetKeyIndex(DBTable table)
        {
            for (int i = 0; i < table.Fields.Count; i++)
            {
                if (table.Fields[i].IsKey)
                    return i;
            }
            return -1;
        }
    }
}
