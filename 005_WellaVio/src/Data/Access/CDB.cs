/*
 * Keeps one process-wide bgCustomDataBase behind static methods. One of the Init overloads must
 * run first, and each call replaces the previous instance. Every later use goes through Instance,
 * which throws while nothing is set.
 */
using WellaVio.Data.Access;
using WellaVio.Strings;
using ICSharpCode.SharpZipLib.Zip.Compression;
using IR.Bases.Data;
using System;

namespace WellaVio.Data.Access
{
    public static class CDB
    {
        private static bgCustomDataBase _Instance;

        /// <summary>
        /// Throws instead of returning null, so code that reaches the database before any Init call
        /// fails at once with a message naming Init.
        /// </summary>
        public static bgCustomDataBase Instance
        {
            get
            {
                if (_Instance == null)
                    throw new Exception("Tem de Chamar CDB.Init Primeiro");

                return _Instance;
            }
        }

        public static bool IsNullInstance()
        {
            return _Instance == null;
        }

        public static void InitAccess(string MdbFileName)
        {
            _Instance = new bgCustomDataBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + MdbFileName, true);
        }

        public static void Init(String Nome)
        {
            _Instance = new bgCustomDataBase(Nome);
        }

        public static void InitWithConectionstr(String Nome, String ConnectionString)
        {
            _Instance = new bgCustomDataBase(Nome, ConnectionString, true, true);
        }

        public static void Init(String Provider, string ConnectionString)
        {
            _Instance = new bgCustomDataBase(Provider, ConnectionString, true);
        }

        public static void Init(String Provider, string ConnectionString, bool checkconfig)
        {
            _Instance = new bgCustomDataBase(Provider, ConnectionString, checkconfig);
        }

        /// <summary>
        /// A null slot yields the type map's default for T, for example 0 for int or null for
        /// string; T must be a mapped type or Get&lt;T&gt; throws.
        /// </summary>
        public static T ReadField<T>(Object[] array, int index)
        {
            if (array[index] == null)
                return (T)Instance.TypeMap.Get<T>().DefaultValue;
            return (T)array[index];
        }

        #region MyRegion

        internal static DBTable AddTable(IRItemBase iRItemBase)
        {
            return Instance.AddTable(iRItemBase);
        }

        #endregion

    }

}
