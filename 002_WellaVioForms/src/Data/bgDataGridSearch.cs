using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WellaVio.Forms.Data.SearchGrid1;

namespace WellaVio.Forms.Data
{
    /// <summary>
    /// Grid with type-to-find: the keys typed on a column build SearchBuffer, Searches looks it up
    /// in that column in the background, and the first matching row becomes the current row.
    /// Escape, or a pause of more than a second, starts a new buffer.
    /// </summary>
    public class bgDataGridSearch : bgDataGridView
    {
        /// <summary>
        /// The grid whose search is running; Searches raises its results to every grid.
        /// </summary>
        private static bgDataGridSearch _searchOwner;
        protected int coluna;
        private DateTime _lastKey;

        public string SearchBuffer { get; private set; } = "";

        public bgDataGridSearch()
        {
            Searches.OnSearchItemFound += Searches_OnSearchItemFound;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || CurrentCell == null) return;
            if (e.KeyChar == (char)27)
            {
                SearchBuffer = "";
                Searches.CancelSearch();
                return;
            }
            if (DateTime.Now - _lastKey > TimeSpan.FromSeconds(1)) SearchBuffer = "";
            _lastKey = DateTime.Now;
            if (e.KeyChar == (char)8)
            {
                if (SearchBuffer.Length > 0) SearchBuffer = SearchBuffer.Substring(0, SearchBuffer.Length - 1);
            }
            else if (!char.IsControl(e.KeyChar))
                SearchBuffer += e.KeyChar;
            else return;
            e.Handled = true;
            if (SearchBuffer.Length == 0) return;
            coluna = CurrentCell.ColumnIndex;
            _searchOwner = this;
            Searches.Search(this, coluna, BoundList());
        }

        /// <summary>
        /// The records behind the rows when the grid is bound to a list, else null (cell text is
        /// searched then).
        /// </summary>
        private List<object> BoundList()
        {
            IList list = (DataSource as BindingSource)?.List ?? DataSource as IList;
            return list == null ? null : list.Cast<object>().ToList();
        }

        private void Searches_OnSearchItemFound(int index, List<int> indexList, List<object> recordsFoundList, bool done)
        {
            if (_searchOwner != this || !done || indexList == null || indexList.Count == 0 || !IsHandleCreated) return;
            // On completion index is the best row for number columns; otherwise the lowest match.
            int row = indexList.Contains(index) ? index : indexList[0];
            BeginInvoke((MethodInvoker)(() => SelectFound(row)));
        }

        private void SelectFound(int row)
        {
            if (row >= Rows.Count || coluna >= Columns.Count) return;
            ClearSelection();
            CurrentCell = Rows[row].Cells[coluna];
            Rows[row].Selected = true;
        }

        protected override void Dispose(bool disposing)
        {
            Searches.OnSearchItemFound -= Searches_OnSearchItemFound;
            base.Dispose(disposing);
        }
    }
}
