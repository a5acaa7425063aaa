/*
 * Binds a list to grids with column sorting, text filtering against a snapshot, and file save and
 * load. Sorting builds a DynamicComparer from a property name and direction, then reorders the
 * wrapped list in place. The first sort of a column is ascending, repeating it toggles the
 * direction, and the Sort overloads keep a given or stored direction instead. Find and Reset
 * rebuild the wrapped list from the snapshot taken at construction. Save and Load use
 * DataContractSerializer on the item list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace WellaVio.Forms.Data
{
    /// <summary>
    /// Class that can be bound to a datagridview and also be sorted
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Holds the property of the last sort; comparing against it decides whether a sort toggles
        /// direction.
        /// </summary>
        PropertyDescriptor _lastProperty;
        /// <summary>
        /// Set only inside the Sort methods so that applying keeps the direction instead of flipping
        /// it.
        /// </summary>
        bool _sortRefresh;

        /// <summary>
        /// Wraps the given list itself, so actualList, Items and the caller's list are one object,
        /// while originalList is a separate copy of its elements. actualItemType comes from the
        /// first item's runtime type and stays null for an empty list.
        /// </summary>
        public SortableBindingList(IList<T> list)
            : base(list)
        {
            InitOriginalList(list);
            actualList = list;
            _actualSortableBindingList = this;

            items = this.Items as List<T>;
            if (items.Count > 0)
                actualItemType = items[0].GetType();
        }

        /// <summary>
        /// Copies the list's elements into a new snapshot. It skips this when a non-empty snapshot
        /// exists and the new list is empty or starts with an item of the same runtime type.
        /// </summary>
        void InitOriginalList(IList<T> list)
        {
            if (originalList != null && originalList.Count > 0)
                if (list.Count == 0 || list[0].GetType().Equals(originalList[0].GetType())) return;  // already initialized

            originalList = new List<T>();
            for (int i = 0; i < list.Count; i++)
                originalList.Add(list[i]);
        }

        // SORT
        List<T> items;
        /// <summary>
        /// This list's snapshot; Reset and Find read from it.
        /// </summary>
        List<T> originalList;
        IList<T> actualList;
        SortableBindingList<T> _actualSortableBindingList;

        Type actualItemType;

        protected override bool SupportsSortingCore
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Refills the wrapped list from the snapshot, undoing a Find. It edits the list directly,
        /// so no ListChanged event is raised here.
        /// </summary>
        internal void Reset()
        {
            actualList.Clear();
            for (int i = 0; i < originalList.Count; i++)
                actualList.Add(originalList[i]);
            _actualSortableBindingList = new SortableBindingList<T>(originalList);
        }

        /// <summary>
        /// These are static so the static predicate can read them; as a result, every instance with
        /// the same T shares them.
        /// </summary>
        static object findObject;
        static string findProperty;

        /// <summary>
        /// Replaces the wrapped list's contents with the snapshot items for which bgString.InStr
        /// accepts the value's text and the named property's text. It filters the snapshot rather
        /// than the current contents, so successive calls do not narrow each other. No ListChanged
        /// event is raised.
        /// </summary>
        public void Find(string property, object value)
        {
            findObject = value;
            findProperty = property;
            items = originalList.FindAll(FindAllItems);
            for (int i = actualList.Count, n = 0; n < i; n++)
                actualList.RemoveAt(0);
            for (int i = 0; i < items.Count; i++)
                actualList.Add(items[i]);
            _actualSortableBindingList = new SortableBindingList<T>(actualList);
        }

        static bool FindAllItems(T item)
        {
            if (findProperty == null)
                return false;

            //dynamically get property
            PropertyDescriptor props = TypeDescriptor.GetProperties(item).Find(findProperty, true);
            // Property names match ignoring case. A missing property or a null property value
            // excludes the item, and value must not be null because ToString is called on it.
            if (props != null)
            {
                object objValue = props.GetValue(item);
                if (objValue != null && WellaVio.Strings.bgString.InStr(findObject.ToString(), objValue.ToString()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sorts in the given direction; the refresh flag stops ApplySortCore from resetting or
        /// toggling it.
        /// </summary>
        public void Sort(PropertyDescriptor property, ListSortDirection direction)
        {
            // Sorts in the direction asked, as a refresh does with its stored one.
            sortDirection = direction;
            _sortRefresh = true;
            ApplySortCore(property, direction);
            _sortRefresh = false;
        }

        ListSortDirection sortDirection;
        DynamicComparer<T> comparer;

        /// <summary>
        /// Reapplies the last property and direction and does nothing before any sort.
        /// </summary>
        public void Sort()
        {
            if (_lastProperty == null) return;
            _sortRefresh = true;
            ApplySortCore(_lastProperty, sortDirection);
            _sortRefresh = false;
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // A column whose name ends in AsStr sorts by the property without that suffix, looked
            // up case-sensitively on the first item. For example, PriceAsStr sorts by Price, and
            // if no such property exists the original is kept.
            if (property.Name.EndsWith("AsStr") && items.Count > 0)
            {
                // get real property
                PropertyDescriptor props = TypeDescriptor.GetProperties(items[0]).Find(property.Name.Substring(0,property.Name.Length-5), false);

                if (props != null)
                    property = props;
            }

            items = this.Items as List<T>;
            if (items != null)
            {
                string sortDir;
                // A different column always starts ascending, unless a direction was asked.
                if (_lastProperty != property && !_sortRefresh)
                {
                    sortDirection = ListSortDirection.Ascending;
                    sortDir = "ASC";
                }
                else
                {
                    if (!_sortRefresh)
                        if (sortDirection == ListSortDirection.Ascending)
                        {
                            sortDirection = ListSortDirection.Descending;
                            sortDir = "DESC";
                        }
                        else
                        {
                            sortDirection = ListSortDirection.Ascending;
                            sortDir = "ASC";
                        }
                    else
                        sortDir = sortDirection == ListSortDirection.Ascending ? "ASC" : "DESC";
                }
                _lastProperty = property;

                // Only value-type and string properties are reordered. For other properties the
                // direction still changes and the list is reported sorted, but the order stays.
                // The comparer receives a text such as "Name DESC" and the first item's runtime
                // type.
                if (property.PropertyType.IsValueType || property.PropertyType == typeof(string))
                {
                    comparer = new DynamicComparer<T>(property.Name + " " + sortDir, actualItemType);
                    items.Sort(comparer);
                }
                isSorted = true;
            }
            else
                isSorted = false;

            // Raised in every case so bound grids redraw from the reordered list.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        bool isSorted;

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        /// <summary>
        /// Only clears the flag; the current order is kept.
        /// </summary>
        protected override void RemoveSortCore()
        {
            isSorted = false;
        }

        /// <summary>
        /// Writes the current items, not the snapshot. FileMode.Create overwrites an existing file,
        /// and the cast requires the wrapped list to be a List&lt;T&gt;.
        /// </summary>
        public void Save(string filename)
        {
            using (var stream = new FileStream(filename, FileMode.Create))
            {
                var serializer = new DataContractSerializer(typeof(List<T>));
                serializer.WriteObject(stream, (List<T>)this.Items);
            }
        }

        /// <summary>
        /// A missing file leaves the list empty. Loaded items go straight into the wrapped list,
        /// hence the closing Reset event. The snapshot used by Find and Reset is not updated.
        /// </summary>
        public void Load(string filename)
        {
            this.ClearItems();        // clear current list
            if (File.Exists(filename))
            {
                using (var stream = new FileStream(filename, FileMode.Open))
                {
                    var serializer = new DataContractSerializer(typeof(List<T>));
                    var loaded = serializer.ReadObject(stream) as List<T>;
                    if (loaded != null)
                        ((List<T>)this.Items).AddRange(loaded);
                }
            }

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }

}
