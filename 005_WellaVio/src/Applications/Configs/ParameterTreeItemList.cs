/*
 * Holds parameter tree items for IWebList. It adds a page count, an untyped copy of the items,
 * lookups by key, and a sort that puts items that are not groups ahead of groups.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using WellaVio.Data;
using WellaVio.Types;
using WellaVio.Applications;
using WellaVio.Applications.Infos;
using WellaVio.Applications.Configs;


namespace WellaVio.Applications.Configs
{
    public class ParameterTreeItemList : List<ParameterTreeItem>, IWebList
    {
        private int _Pages;

        public Type ItemType
        {
            get { return typeof(ParameterTreeItem); }
        }

        public List<Object> AsGeneric
        {
            // Builds a new List<Object> on each read, so adding to the returned list leaves this
            // list unchanged.
            get { return ConvertAll<Object>(delegate (ParameterTreeItem i) { return i; }); }
        }

        public int Pages
        {
            get { return _Pages; }
            set { _Pages = value; }
        }

        public bool Contains(string p)
        {
            foreach (ParameterTreeItem pi in this)
            {
                if (pi.Key == p)
                    return true;
            }
            return false;
        }

        public void SortByGroup()
        {
            Sort(this.CompareGroup);
        }
        /// <summary>
        /// Comparer for SortByGroup. It returns -1 when only the first item is not a group, 1 when
        /// only the first is a group, and 0 otherwise. List.Sort is unstable, so items of the same
        /// kind may change their relative order.
        /// </summary>
        int CompareGroup(ParameterTreeItem item1, ParameterTreeItem item2)
        {
            if (!item1.IsGroup && item2.IsGroup)
                return -1;
            if (item1.IsGroup && !item2.IsGroup)
                return 1;
            return 0;
        }

        public bool keyExists(StandartParameterClass p, ObjectTreeItem<PropertyInfo> pi)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Key == p.GetKeyName(pi.Me))
                    return true;
            }
            return false;
        }
    }
}
