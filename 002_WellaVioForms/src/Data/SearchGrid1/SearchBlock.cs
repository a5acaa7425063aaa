/*
 * Runs a stepwise text search over a range of item indexes, testing one index per call to Search
 * and moving the range inward from one end. Each item's text comes from a list when it holds that
 * index, otherwise from a delegate or an event that supplies text by index. The criteria is tested
 * with wildcard matching when it contains a %, and with plain matching otherwise. For integer
 * columns, ref parameters let a caller keep the smallest matching value and its index across
 * calls. SearchBlockList just groups several blocks.
 */
using System;
using System.Collections.Generic;

namespace WellaVio.Forms.Data.SearchGrid1
{
    /// <summary>
    /// Search block class
    /// </summary>
    public class SearchBlock
    {
        /// <summary>
        /// Receives an item index and returns the text to test at that index; it is used when the
        /// list has no entry there.
        /// </summary>
        public delegate string _OnSearchItemNeeded(int index);

        event _OnSearchItemNeeded _onSearchItemNeeded;
        _OnSearchItemNeeded _dSearchItemNeeded;

        private List<String> _list;
        private String _searchCriteria;
        private SearchDirections _searchDirection;
        /// <summary>
        /// These are the inclusive bounds of the items still to examine. Each Search call narrows
        /// them by one, and the block is exhausted once the lower bound passes the upper.
        /// </summary>
        private int _upperLimit, _lowerLimit;
        public enum SearchDirections { Up = 0, Down = 1 }

        public SearchBlock(_OnSearchItemNeeded dSearchItemNeeded, SearchDirections searchDirection, String searchCriteria,
            int lowerLimit, int upperLimit, List<String> list)
        {
            _dSearchItemNeeded = dSearchItemNeeded;
            _searchCriteria = searchCriteria;
            _upperLimit = upperLimit;
            _lowerLimit = lowerLimit;
            _searchDirection = searchDirection;
            _list = list;
        }

        /// <summary>
        /// The event is consulted only when no delegate was given to the constructor. If no handler
        /// is attached either, the value tested is null.
        /// </summary>
        public event _OnSearchItemNeeded OnSearchItemNeeded
        {
            add { _onSearchItemNeeded += value; }
            remove { _onSearchItemNeeded -= value; }
        }

        private String RaiseSearchItemNeeded(int index)
        {
            if (_onSearchItemNeeded != null)
                return _onSearchItemNeeded(index);
            else return null;
        }

        protected SearchDirections SearchDirection
        {
            get { return _searchDirection; }
            set { _searchDirection = value; }
        }

        public int UpperLimit
        {
            get { return _upperLimit; }
            set { _upperLimit = value; }
        }

        public int LowerLimit
        {
            get { return _lowerLimit; }
            set { _lowerLimit = value; }
        }

        #region Search

        /// <summary>
        /// Examines exactly one index and returns it if it matches, or -1 if it does not match or
        /// nothing is left.
        /// </summary>
        public int Search(out string actualValueFound, out bool done, out int currentIndex, bool _ColunIsInt,
            ref int _firstindex, ref long _lastvalue)
        {
            actualValueFound = null;

            bool found = false;
            done = false;
            currentIndex = -1;

            // done is set only here, so after the last item is examined the caller needs one more
            // call to see done true. Example: Down with limits 0 and 2 examines 0, 1 and 2, and
            // the fourth call returns -1 with done set.
            if (_lowerLimit > _upperLimit)
            {
                // all items verified ?
                done = true;
                return -1;
            }
            else
            {
                int index = _searchDirection == SearchDirections.Down ? _lowerLimit : _upperLimit;
                currentIndex = index;

                // List entries come first. A null list, or an index at or past its Count, falls
                // back to the constructor delegate and then to the event.
                String value = _list != null && _list.Count > index ? _list[index] : 
                    _dSearchItemNeeded == null ? RaiseSearchItemNeeded(index) : _dSearchItemNeeded(index);

                // A % anywhere in the criteria selects wildcard matching. The criteria must not be
                // null, because IndexOf is called on it.
                if (_searchCriteria.IndexOf("%") == -1)
                {
                    if (WellaVio.Strings.bgString.InStr(_searchCriteria, value))
                    {
                        actualValueFound = value;
                        found = true;
                    }
                }
                else
                {
                    if (WellaVio.Strings.bgString.InStrWildCard(_searchCriteria, value))
                    {
                        actualValueFound = value;
                        found = true;
                    }
                }

                if (_searchDirection == SearchDirections.Down)
                    _lowerLimit++;
                else
                    _upperLimit--;

                // For integer columns this keeps the smallest matching value across calls; -1 in
                // _lastvalue means none is held yet, and unparsable text counts as 0. Example:
                // "42" matching at 5 and then "7" at 9 leave 7 and 9, and a later "50" changes
                // nothing.
                if (_ColunIsInt & found)
                {
                    long lvalue = 0;
                    Int64.TryParse(actualValueFound, out lvalue);

                    if (_lastvalue == -1 || _lastvalue > lvalue)
                    {
                        _lastvalue = lvalue;
                        _firstindex = index;
                    }
                }

                return found ? index : -1;
            }
        }

        #endregion

    }

    /// <summary>
    /// Inherited class of List, to manage the search blocks
    /// </summary>
    public class SearchBlockList : List<SearchBlock>
    {
        public SearchBlockList() : base() { }
    }
}
