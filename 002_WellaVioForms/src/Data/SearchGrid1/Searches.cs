/*
 * Runs an incremental text search over one grid column on a background thread and reports each
 * match through a static event. Search reads the search buffer and column details, collects cell
 * texts for unbound grids, and starts FindRecords asynchronously. FindRecords splits the rows into
 * up to four blocks and polls each block in turn until every block reports it is finished, or
 * until a new search sets the shared cancel flag. The static fields are shared by every search, so
 * one search's state is reset by the next.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace WellaVio.Forms.Data.SearchGrid1
{
    public class Searches
    {

        #region " events "

        private static readonly object searchEventLock = new object();
        public static event _OnSearchItemFound OnSearchItemFound
        {
            add
            {
                _onSearchItemFound += value;
            }
            remove
            {
                _onSearchItemFound -= value;
            }
        }

        private static _OnSearchItemFound _onSearchItemFound;
        public delegate void _OnSearchItemFound(int index, List<int> indexList, List<object> recordsFoundList, bool done);
        /// <summary>
        /// Handlers run on the thread that raises the event, which for FindRecords is the
        /// background thread, and they receive the same list instances that later matches keep
        /// growing.
        /// </summary>
        private static void RaiseSearchItemFound(int index, List<int> indexList, List<object> recordsFoundList, bool done)
        {
            if (_onSearchItemFound == null) return;
            _onSearchItemFound(index, indexList, recordsFoundList, done);
        }

        #endregion

        #region " fields and properties "

        /// <summary>
        /// Matches the signature of FindRecords so it can be started with BeginInvoke.
        /// </summary>
        private delegate void RecordsFoundDelegate(
            string dataPropertyName,
            string gridSearchCriteria,
            List<object> list,
            List<string> searchStrList);

        /// <summary>
        /// Passed by ref into every block's Search call, so all blocks read and update one shared
        /// pair of values; FindRecords resets both before each search, and _firstindex is the index
        /// sent with the final event.
        /// </summary>
        private static int _firstindex = 0;
        private static long _lastvalue = -1;
        /// <summary>
        /// True only when the column's ValueType is int or long; a null ValueType counts as not
        /// numeric.
        /// </summary>
        private static bool _ColunIsInt = false;

        private static bool _searchCanceled;

        private static bool _searching;

        #endregion

        #region " methods "

        internal static void CancelSearch() => _searchCanceled = true;

        /// <summary>
        /// For a bound list, LoadItemsToSearch returns null, so the blocks read property values
        /// lazily through the item-needed delegate; for an unbound grid, the formatted cell texts
        /// are copied first on the calling thread. FindRecords then runs on a thread-pool thread,
        /// and SearchCompleted runs when it returns.
        /// </summary>
        internal static void Search(bgDataGridSearch grid, int coluna, List<object> list)
        {
            // This only sets the flag; FindRecords clears it again when the new search begins, which
            // waits for an older loop to see the flag and stop.
            CancelPendingSearch();
            _searching = true;
            string searchCriteria = grid.SearchBuffer;
            string dataPropertyName = grid.Columns[coluna].DataPropertyName;
            _ColunIsInt = grid.Columns[coluna].ValueType != null && (grid.Columns[coluna].ValueType.Equals(typeof(long)) || grid.Columns[coluna].ValueType.Equals(typeof(int)));
            List<string> searchStrList = LoadItemsToSearch(grid, list, coluna);
            RecordsFoundDelegate asyncHandler = FindRecords;
            AsyncCallback callback = SearchCompleted;
            asyncHandler.BeginInvoke(dataPropertyName, searchCriteria, list, searchStrList, callback, null);
        }

        private static void CancelPendingSearch()
        {
            _searchCanceled = true;
            Debug.WriteLine("Search Cancelled at: " + DateTime.Now.ToString());
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void FindRecords(string dataPropertyName, string searchCriteria, List<object> list, List<string> searchItemList)
        {
            Debug.WriteLine("Search Start at: " + DateTime.Now.ToString());
            // Resets the shared state here rather than in Search, because this lock only returns
            // once the older search has left FindRecords.
            _firstindex = 0;
            _lastvalue = -1;
            _searchCanceled = false;
            List<int> indexList = new List<int>();
            List<object> recordsFoundList = new List<object>();
            int itemCount = 0;
            // Precomputed strings take priority. When both sources are null, the search ends right
            // away with a single done event carrying null lists.
            if (searchItemList != null) itemCount = searchItemList.Count;
            else if (list != null)
            {
                itemCount = list.Count;
            }
            else
            {
                RaiseSearchItemFound(0, null, null, true);
                return;
            }
            // Converts the list item at the given index to its property text, and returns null for
            // an index past the end.
            SearchBlock._OnSearchItemNeeded dSearchItemNeeded = delegate (int listIndex) { return (list == null || list.Count <= listIndex) ? null : GetBoundItemToSearch(list[listIndex], dataPropertyName); } ;
            SearchBlockList searchBlockList = CreateSearchBlockList(dSearchItemNeeded, searchCriteria, searchItemList, itemCount, false);
            bool searchItemFinished = false;
            string foundStr = null;
            int recordsFound = 0;
            // Each pass asks every block for one step. A block result above -1 is a row index, and
            // it is reported with the position of that new entry in indexList.
            while (_searchCanceled != true)
            {
                bool searching = false;
                foreach (SearchBlock searchBlock in searchBlockList)
                {
                    int foundItemIndex = searchBlock.Search(out foundStr, out searchItemFinished, out recordsFound, _ColunIsInt, ref _firstindex, ref _lastvalue);
                    if (foundItemIndex > -1)
                    {
                        indexList.Add(foundItemIndex);
                        if (list != null)
                        {
                            recordsFoundList.Add(list[foundItemIndex]);
                        }
                        RaiseSearchItemFound(indexList.Count - 1, indexList, recordsFoundList, false);
                    }
                    if (!searchItemFinished) searching = true;
                }
                // No block is still unfinished, so the indexes are sorted and the final event is
                // raised; returning here skips the _searching reset below.
                if (!searching)
                {
                    indexList.Sort();
                    RaiseSearchItemFound(_firstindex, indexList, recordsFoundList, true);
                    return;
                }
            }
            _searching = false;
        }

        /// <summary>
        /// Splits itemCount into contiguous inclusive ranges. With 10 rows, the halves are 5 and 5,
        /// the sizes are [3,3,2,2], and the blocks become 0-2 Down, 3-5 Up, 6-7 Down and 8-9 Up.
        /// With 1 row, the sizes are [1,0,0,0], so only block 0-0 is kept, and 0 rows yield no
        /// blocks at all.
        /// </summary>
        private static SearchBlockList CreateSearchBlockList(SearchBlock._OnSearchItemNeeded dSearchItemNeeded, string searchCriteria, List<string> list, int itemCount, bool searchFromTop)
        {
            SearchBlockList searchBlocks = new SearchBlockList();
            int totalLines = itemCount;
            int firstHalf = Convert.ToInt32(Math.Ceiling(totalLines / 2.0));
            int secondHalf = Convert.ToInt32(Math.Floor(totalLines / 2.0));
            List<int> blockSizes = new List<int>();
            if (searchFromTop)
            {
                blockSizes.Add(totalLines);
            }
            else
            {
                blockSizes.Add(Convert.ToInt32(Math.Ceiling(firstHalf / 2.0)));
                blockSizes.Add(Convert.ToInt32(Math.Ceiling(secondHalf / 2.0)));
                blockSizes.Add(Convert.ToInt32(Math.Floor(firstHalf / 2.0)));
                blockSizes.Add(Convert.ToInt32(Math.Floor(secondHalf / 2.0)));
            }
            int lowerLimit = 0;
            int upperLimit = 0;
            for (int i = 0; i < blockSizes.Count; i++)
            {
                upperLimit += blockSizes[i];
                if (i > 0) lowerLimit += blockSizes[i - 1];
                else upperLimit--;
                // Empty ranges, where upper is below lower, are dropped.
                if (upperLimit >= lowerLimit)
                {
                    searchBlocks.Add(new SearchBlock(dSearchItemNeeded, (i % 2) == 0 ? SearchBlock.SearchDirections.Down : SearchBlock.SearchDirections.Up, searchCriteria, lowerLimit, upperLimit, list));
                }
            }

            return searchBlocks;
        }

        /// <summary>
        /// Uses the property name directly because no grid is passed.
        /// </summary>
        internal static List<string> LoadItemsToSearch(string propertyName, List<object> list) => LoadItemsToSearch(null, propertyName, 0, list);

        private static List<string> LoadItemsToSearch(bgDataGridSearch grid, List<object> list, int column)
        {
            // Bound data needs no copy here; only an unbound grid's rows are read.
            if (list != null) return null;
            Debug.WriteLine("Search - Loading Unbound Items to Search - Begin " + DateTime.Now.ToString());
            List<string> searchStrList = new List<string>();
            foreach (System.Windows.Forms.DataGridViewRow item in grid.Rows)
            {
                var cell = item.Cells[column].FormattedValue;
                searchStrList.Add(cell == null ? null : cell.ToString());
            }
            Debug.WriteLine("Search - Loading Unbound Items to Search - End " + DateTime.Now.ToString());
            return searchStrList;
        }

        private static string GetBoundItemToSearch(object listItem, string propertyName)
        {
            if (listItem == null) return null;
            // Any missing step, whether the item, the property or its value, gives null instead of
            // throwing.
            return SafeGetProp(listItem.GetType(), propertyName)?.GetValue(listItem, null)?.ToString();
        }

        /// <summary>
        /// Scans the public properties for the first exact, case-sensitive name match. Unlike
        /// Type.GetProperty(name), it does not throw AmbiguousMatchException when several
        /// properties share the name.
        /// </summary>
        public static PropertyInfo SafeGetProp(Type type, string propertyName)
        {
            PropertyInfo[] properties = type.GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].Name == propertyName) return properties[i];
            }
            return null;
        }

        /// <summary>
        /// Produces one entry per list item, with null where the property is missing or its value
        /// is null, so string positions stay aligned with list indexes. A null list gives an empty
        /// list, and a cancel during the loop returns null.
        /// </summary>
        internal static List<string> LoadItemsToSearch(bgDataGridSearch grid, string propertyName, int coluna, List<object> list)
        {
            Debug.WriteLine("Search - Loading Items to Search - Begin " + DateTime.Now.ToString());
            List<string> searchStrList = new List<string>();
            string dataPropertyName = grid == null ? propertyName : grid.Columns[coluna].DataPropertyName;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (_searchCanceled) return null;
                    var item = list[i];
                    
                    PropertyInfo prop = item.GetType().GetProperty(dataPropertyName);
                    if (prop != null)
                    {
                        var boundItemValue = prop.GetValue(item,null);
                        if (boundItemValue != null) searchStrList.Add(boundItemValue.ToString());
                        else searchStrList.Add(null);
                    }
                    else searchStrList.Add(null);
                }
            }
            Debug.WriteLine("Search - Loading Items to Search - End " + DateTime.Now.ToString());
            return searchStrList;
        }

        /// <summary>
        /// Completion callback for BeginInvoke, running after FindRecords returns by either path.
        /// </summary>
        private static void SearchCompleted(IAsyncResult ar)
        {
            _searching = false;
            Debug.WriteLine("Search End at: " + DateTime.Now.ToString());
        }

        #endregion
    }
}
