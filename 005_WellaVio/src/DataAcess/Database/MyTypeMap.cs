/*
 * Maps SQL type names to entries that hold a native type, a reader method name and a null value.
 * Lookups by SQL name throw when the name is missing. Lookups by native Type scan the entries and
 * return the first match, or null. GetNull and GetNullString turn an entry's null value into a
 * CodeDOM expression or C# source text for code generation.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;

namespace WellaVio.DataAcess.Database
{
    public class MyTypeMap : Dictionary<string, TypeAddReaderMethodName>
    {
        public Type GetNativeType(string SQLType)
        {
            TypeAddReaderMethodName v;
            // Only this lookup lowercases the name and cuts off any size, so "VARCHAR(45)" finds
            // "varchar". The other lookups need the exact key.
            if (!TryGetValue(SQLType.ToLower().Split('(')[0], out v)) throw new Exception("Tipos Não está no Mapa de Tipos:" + SQLType);

            return v.NativeType;
        }

        public object GetDefaultValue(string SQLType)
        {
            TypeAddReaderMethodName v;
            if (!TryGetValue(SQLType, out v)) throw new Exception("Tipos Não está no Mapa de Tipos:" + SQLType);

            return v.MyNull;
        }


        public CodeExpression GetNull(string SQLType)
        {
            TypeAddReaderMethodName v;
            if (!TryGetValue(SQLType, out v)) throw new Exception("Tipos Não está no Mapa de Tipos:" + SQLType);

            // A null value gives a null literal. A primitive or string type gives a literal of the
            // value, another non-array type gives new T(), and an array type gives a zero-length
            // array.
            if (v.MyNull == null) return new CodePrimitiveExpression(null);

            if (v.NativeType.IsPrimitive || v.NativeType.ToString() == typeof(string).ToString())
                return new CodePrimitiveExpression(v.MyNull);

            if (!v.NativeType.IsArray)
                return new CodeObjectCreateExpression(v.NativeType);

            return new CodeArrayCreateExpression(v.NativeType, new CodePrimitiveExpression(0));
        }

        public string GetNullString(string SQLType)
        {
            TypeAddReaderMethodName v;
            if (!TryGetValue(SQLType, out v)) throw new Exception("Tipos Não está no Mapa de Tipos:" + SQLType);

            if (v.MyNull == null) return "null";

            // The string value is wrapped in quotes without escaping. DateTime always becomes new
            // System.DateTime() whatever value is stored, and booleans are lowercased so True
            // becomes true. Other values use ToString, so 0 becomes "0".
            switch (v.NativeType.ToString())
            {
                case "System.String": return "\"" + v.MyNull.ToString() + "\"";
                case "System.DateTime": return "new System.DateTime()";
                case "System.Boolean": return v.MyNull.ToString().ToLower();

                default:
                    return v.MyNull.ToString();
            }

        }

        public string GetNullString(Type NativeType)
        {

            TypeAddReaderMethodName tr = FindType(NativeType);

            if (tr.MyNull == null) return "null";

            // Unlike the SQL-name overload, DateTime becomes new System.DateTime(1800,1,1) here.
            switch (NativeType.ToString())
            {
                case "System.String": return "\"" + tr.MyNull.ToString() + "\"";
                case "System.DateTime": return "new System.DateTime(1800,1,1)";
                case "System.Boolean": return tr.MyNull.ToString().ToLower();

                default:
                    return tr.MyNull.ToString();
            }

        }

        /// <summary>
        /// A linear scan in dictionary order. When several SQL names map to the same native type,
        /// whichever entry comes first wins.
        /// </summary>
        private TypeAddReaderMethodName FindType(Type tp)
        {
            var entries = GetEnumerator();
            while (entries.MoveNext())
            {
                if (entries.Current.Value.NativeType == tp)
                {
                    return entries.Current.Value;
                }
            }
            return null;

        }

        public string GetMethodName(string SQLType)
        {

            TypeAddReaderMethodName v;
            if (!TryGetValue(SQLType, out v)) throw new Exception("Tipos Não está no Mapa de Tipos:" + SQLType);

            return v.ReaderMethodName;
        }

        public string GetMethodName(Type type)
        {

            foreach (KeyValuePair<string, TypeAddReaderMethodName> v in this)
            {
                if (v.Value.NativeType == type)
                    return v.Value.ReaderMethodName;
            }

            return null;
        }

        public void Add(string SQLType, Type NativeType, string ReaderMethodName, object MyNull)
        {
            // Dictionary.Add throws ArgumentException for a SQL type that is already present.
            Add(SQLType, new TypeAddReaderMethodName(NativeType, ReaderMethodName, MyNull));
        }

    }

}
