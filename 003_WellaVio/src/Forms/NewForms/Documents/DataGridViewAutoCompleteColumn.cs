/*
 * A text column whose cells use DataGridViewCellAutoComplete as their template. The column holds
 * the suggestion list that each cell reads when editing begins.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms.Documents
{
    public class DataGridViewAutoCompleteColumn : DataGridViewTextBoxColumn
    {
        private AutoCompleteStringCollection _AutoCompleteList;

        /// <summary>
        /// Keeps the given list so editing cells can offer it. A null list turns suggestions off
        /// for the cells.
        /// </summary>
        public DataGridViewAutoCompleteColumn(AutoCompleteStringCollection AutoCompleteList)
        {
            this._AutoCompleteList = AutoCompleteList;

            this.CellTemplate = new DataGridViewCellAutoComplete();
        }

        /// <summary>
        /// With this constructor the list stays null until AutoCompleteList is set.
        /// </summary>
        public DataGridViewAutoCompleteColumn()
        {
            this.CellTemplate = new DataGridViewCellAutoComplete();
        }

        public AutoCompleteStringCollection AutoCompleteList { get => _AutoCompleteList; set => _AutoCompleteList = value; }
    }
}
