/*
 * A list of mapped items filled from SELECT commands that the shared database builds for T. Each
 * fill clears the list and then adds one new T per row. InitFromReader copies that row's columns
 * into the item by position.
 */
using IR.Bases.Data;
using System;
using System.Collections.Generic;
using System.Data;



namespace WellaVio.DataAcess.Database
{
    public class MyIRListBase<T> : List<T> where T : MyIRItemBase, new()
    {
        public Type ItemType { get => typeof(T); }

        public MyIRListBase()
        {
            // Constructing one T registers T's table. Without it, the shared database's select and
            // filter builders return null for a type that was never constructed.
            new T(); 
        }

        public void FillFromCommand(IDbCommand cmd)
        {
            Clear();
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                T t = new T();
                t.InitFromReader(dr);
                base.Add(t);
            }
            dr.Close();
        }

        public void SelectAll()
        {
            FillFromCommand(CDBMysql.Instance.GetSelectAll<T>());
        }

        public void FilterQuery(string Condition)
        {
            FillFromCommand(CDBMysql.Instance.GetFilterQuery<T>(Condition));
        }

        public void FilterQueryMulti(string Condition)
        {
            FillFromCommand(CDBMysql.Instance.GetFilterQueryMulti<T>(Condition));
        }

        public void FilterQueryOrder(string Condition, string order)
        {
            FillFromCommand(CDBMysql.Instance.GetFilterQueryOrder<T>(Condition, order));
        }

        public void FilterOrder(string order)
        {
            FillFromCommand(CDBMysql.Instance.GetFilterOrder<T>(order));
        }


        /// <summary>
        /// Returns null when no row has this key.
        /// </summary>
        public static T GetByID(object ID)
        {
            T item = new T();

            return CDBMysql.Instance.LoadByKey(ID, item) ? item : null;
        }

    }
}
