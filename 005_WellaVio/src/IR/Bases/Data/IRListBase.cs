using System;
using System.Data;
using System.Collections.Generic;
using WellaVio.Data.Access;
namespace IR.Bases.Data
{
    /// <summary>
    /// Base for all collections of data objects.
    /// </summary>
    public class IRListBase<T> : List<T> where T : IRItemBase, new()
    {
        /// <summary>
        /// Creates a temporary object of type T for the list.
        /// </summary>
        public IRListBase()
        {
            // Constructing T runs IRItemBase's constructor, which registers T's table through
            // CDB.AddTable before any query is built.
            new T();
        }

        #region Public Helper
        /// <summary>
        /// Gets the type of T, used by classes inheriting this class.
        /// </summary>
        public Type ItemType
        {
            get { return typeof(T); }
        }
        #endregion

        #region CDBCommand Helpers
        /// <summary>
        /// Simple wrapper for filling objects from a CDB command.
        /// </summary>
        public void FillFromCommand(IDbCommand cmd)
        {
            // The list is cleared first, so each fill replaces earlier contents. If the command
            // throws, the list is left empty.
            this.Clear();
            IDataReader dr = cmd.ExecuteReader();

            // One new T is created per row, in reader order.
            while (dr.Read())
            {
                T newObj = new T();
                // The row is added whether InitFromReader returns true or false.
                newObj.InitFromReader(dr);
                this.Add(newObj);
            }

            dr.Close();
        }
        #endregion

        #region DB Access
        /// <summary>
        /// Executes the stored procedure by the same name in all caps in the database and stores all
        /// the records in this list corresponding with the stored procedure.
        /// </summary>
        public void ExecuteProcedure()
        {
            FillFromCommand(CDB.Instance.GetStoredAll<T>());
        }

        /// <summary>
        /// Same as ExecuteProcedure but filters based on parameters, maybe set in the Parameters property
        /// of this object.
        /// </summary>
        /// <param name="parameters"></param>
        public void ExecuteProcedure(string[] parameters)
        {
            FillFromCommand(CDB.Instance.GetStored<T>(parameters));
        }

        /// <summary>
        /// Selects all from the sql table by the same name as the object is in all caps.
        /// </summary>
        public void SelectAll()
        {
            FillFromCommand(CDB.Instance.GetSelectAll<T>());
        }

        /// <summary>
        /// WHERE style clausing for queries.
        /// </summary>
        public void FilterQuery(string Condition)
        {
            FillFromCommand(CDB.Instance.GetFilterQuery<T>(Condition));
        }

        public void FilterQueryMulti(string Condition)
        {
            FillFromCommand(CDB.Instance.GetFilterQueryMulti<T>(Condition));
        }

        public void FilterQueryWithTemp(string Condition, string order)
        {
            FillFromCommand(CDB.Instance.GetFilterQueryWithTemp<T>(Condition, order));
        }

        public void FilterQueryOrder(string Condition, string order)
        {
            FillFromCommand(CDB.Instance.GetFilterQueryOrder<T>(Condition, order, -1));
        }

        public void FilterOrder(string order, int top = 1)
        {
            FillFromCommand(CDB.Instance.GetFilterOrder<T>(order, top));
        }
        #endregion

        #region Statics 
        /// <summary>
        /// Returns an object of type T connected to the provided ID, should be an exact match.
        /// </summary>
        public static T GetByID(Object ID)
        {
            // Returns null, not a partly filled item, when LoadByKey reports no match.
            T item = new T();
            if (!CDB.Instance.LoadByKey(ID, item))
                return null;
            return item;
        }
        #endregion
    }
}
