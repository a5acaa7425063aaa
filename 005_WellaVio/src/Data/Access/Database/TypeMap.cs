/*
 * Maps the .NET types that field values may have to a DbType and to a default used when a column
 * reads as null. The constructor fills in thirteen types. Get<T> throws for any other type, while
 * Get(Type) returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace WellaVio.Data.Access.Database
{
    public class TypeMap : Dictionary<Type, TypeMapItem>
    {
        public TypeMap()
        {
            Add<Int32>(DbType.Int32);
            Add<Int64>(DbType.Int64);
            Add<String>(DbType.String);
            Add<DateTime>(DbType.DateTime);
            Add<Byte[]>(DbType.Binary);
            Add<Byte>(DbType.Byte);
            Add<Int16>(DbType.Int16);
            Add<Single>(DbType.Single);
            Add<Boolean>(DbType.Boolean);
            Add<Decimal>(DbType.Decimal);
            Add<Double>(DbType.Double);
            Add<SByte>(DbType.SByte);
            Add<Char>(DbType.AnsiString);
        }

        private void Add<T>(DbType dbtype)
        {
            // default(T) gives 0, false or DateTime.MinValue for value types and null for string
            // and byte[], stored boxed in DefaultValue.
            base.Add(typeof(T), new TypeMapItem(dbtype) { DefaultValue = default(T) });
        }

        public TypeMapItem Get<T>()
        {
            TypeMapItem ret;
            if (!TryGetValue(typeof(T), out ret))
                throw new Exception(String.Format("Tem de Adicionar o tipo {0} ao Mapa de Tipos", typeof(T)));
            return ret;
        }

        /// <summary>
        /// Unlike Get&lt;T&gt;, a missing type yields null, so callers must check the result or be
        /// sure the type is mapped.
        /// </summary>
        public TypeMapItem Get(Type type)
        {
            TypeMapItem ret;
            TryGetValue(type, out ret);
            return ret;
        }
    }

    public class TypeMapItem
    {
        private DbType _DBType;
        private Object _DefaultValue;

        public TypeMapItem(DbType dbType)
        {
            _DBType = dbType;
        }

        public DbType DBType
        {
            get { return _DBType; }
            set { _DBType = value; }
        }

        public Object DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }

    }

}
