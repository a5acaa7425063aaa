/*
 * Holds one process-wide bgMysqlCustomDataBase, created by Init and reached through Instance,
 * which throws until Init has run. Every item and list class goes through it, so Init must be
 * called before any item is constructed. ReadField returns the type map's default for T when a
 * slot is null.
 */
using WellaVio.Data.Access.Database;
using System;


namespace WellaVio.DataAcess.Database
{
    public static class CDBMysql
    {

        private static bgMysqlCustomDataBase _Instance;

        public static void Init(string ConnectionString) => _Instance = new bgMysqlCustomDataBase(ConnectionString);

        public static T ReadField<T>(object[] array, int index) => (array[index] == null) ? (T)Instance.TypeMap.Get<T>().DefaultValue : (T)array[index];

        public static bool IsNullInstance() => _Instance == null;

        static public bgMysqlCustomDataBase Instance
        {
            get
            {
                if (_Instance == null) throw new Exception("Must Call CDB.Init First");
                return _Instance;
            }
        }

        internal static MyDBTable AddTable(MyIRItemBase iRItemBase)
        {
            return CDBMysql.Instance.AddTable(iRItemBase);
        }
    }


}
