/*
 * Keeps a list of user-chosen columns on a searchable grid and lets the user toggle any column in
 * or out of it from a right-click header menu. A right click on a header stores the clicked column
 * index in `coluna` and shows a one-item menu labelled "Select" or "Deselect", depending on
 * whether the list already holds that column. The menu handler reads that stored index, flips the
 * column's membership in the shared list and invalidates the grid. On every paint the selected
 * columns are walked again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace WellaVio.Forms.Data
{
    public class bgDataGridSearchSelectableCols : bgDataGridSearch
    {
        /// <summary>
        /// Created lazily by GetSelectedColumns, so callers reading SelectedColumns always get a
        /// list.
        /// </summary>
        private List<DataGridViewColumn> _selectedColumns;

        public List<DataGridViewColumn> SelectedColumns
        {
            get { return GetSelectedColumns(); }
            set { SetSelectedColumns(value); }
        }

        private void SetSelectedColumns(List<DataGridViewColumn> value)
        {
            // A null assignment is ignored, which keeps the list non-null once it exists; a
            // non-null list is stored by reference, so later edits by the caller show up here.
            if (value == null) return;
            _selectedColumns = value;
        }

        private List<DataGridViewColumn> GetSelectedColumns()
        {
            if (_selectedColumns == null) _selectedColumns =
                new List<DataGridViewColumn>();
            return _selectedColumns;
        }


        /// <summary>
        /// Crae selecao de colunas
        /// </summary>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);

            // Only the right button opens the menu; other clicks stop after the base handling.
            if (e.Button != MouseButtons.Right) return;

            SetColumnContextMenu(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            SelectColumns(e.Graphics);
        }

        private void SelectColumns(Graphics gr)
        {
            foreach (DataGridViewColumn d in SelectedColumns)
            {
                // Places a 16x16 box 20 pixels in from the column's right edge; a column starting
                // at x 100 with width 80 gives x 160.
                Rectangle rect = new Rectangle(GetColumnLocation(d).X + d.Width - 20,
                    GetColumnLocation(d).Y, 16, 16);
            }
        }

        private void SetColumnContextMenu(DataGridViewCellMouseEventArgs e)
        {
            Point p0 = GetColumnLocation(this.Columns[e.ColumnIndex]);

            // The mouse offset from the event is added to the column's left edge, so an edge at
            // 100 and e.X of 15 puts the menu at x 115.
            Point p1 = new Point(p0.X + e.X, p0.Y + e.Y);

            EventHandler handler = new EventHandler(onHeaderColumnMouseRightButtonClick);
            string selectDeselect = this.SelectedColumns.Contains(Columns[e.ColumnIndex])
                ? "Deselect" : "Select";
            // The menu handler receives only sender and args, so the clicked index must be stored
            // before the menu is shown.
            coluna = e.ColumnIndex;
            ContextMenu = new ContextMenu(new MenuItem[]{
                    new MenuItem(selectDeselect, handler)});
            ContextMenu.Show(this, p1, LeftRightAlignment.Right);
        }

        private Point GetColumnLocation(DataGridViewColumn column)
        {
            int x = 0, y = 0;
            // Sums the widths of visible columns that come before the target in collection order,
            // and y stays 0; for widths 100 (visible), 50 (hidden) and 80, the third column gets x
            // 100.
            foreach (DataGridViewColumn c in Columns)
                if (!c.Equals(column))
                {
                    if (c.Visible) x += c.Width;
                }
                else break;
            return new Point(x, y);
        }

        private void onHeaderColumnMouseRightButtonClick(object sender, EventArgs args)
        {
            if (this.SelectedColumns.Contains(Columns[coluna]))
                SelectedColumns.Remove(Columns[coluna]);
            else
                this.SelectedColumns.Add(Columns[coluna]);
            // Repainting runs OnPaint again, so SelectColumns sees the updated list.
            this.Invalidate();
        }
    }
}
