/*
 * Describes one column of a mapped table: its name, its .NET type, whether it is the key or
 * auto-increment, and a TypeMapItem looked up lazily from the type map passed in as tipo.
 */
using WellaVio.Data.Access.Database;
using WellaVio.Strings;
using System;

namespace WellaVio.Data.Access
{
    public class DBField
    {

        public DBField(String Name, Type t, object tipo)
        {
            _Name = Name;
            _FieldType = t;
            _tipo = tipo;
        }

        private object _tipo;

        public object TipoMap
        {
            get { return _tipo; }
        }

        private String _Name;
        private Type _FieldType;
        private bool _IsKey;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Type FieldType
        {
            get { return _FieldType; }
            set { _FieldType = value; }
        }

        public bool IsKey
        {
            get { return _IsKey; }
            set { _IsKey = value; }
        }

        private bool _IsAutoIncrement = false;

        public bool IsAutoIncrement
        {
            get { return _IsAutoIncrement; }
            set { _IsAutoIncrement = value; }
        }
        private TypeMapItem _TypeInfo;

        public TypeMapItem TypeInfo
        {
            get {
                // A cached item, or a missing map, is returned as is; TipoMap must be a TypeMap or
                // the cast throws. An unmapped type caches null, so the lookup runs again on the
                // next read.
                if (_TypeInfo != null || TipoMap == null)
                    return _TypeInfo;
                _TypeInfo = ((TypeMap)TipoMap).Get(_FieldType);
                return _TypeInfo;

            }
            set {_TypeInfo = value; }
        }

    }
}
