/*
 * A grid text cell whose editing TextBox offers suggestions from its column's list. When editing
 * starts, the cell gets the grid's editing TextBox and either turns on suggest-append from that
 * list or turns auto-complete off. It then raises CellEditedValueChange on each keystroke until
 * editing ends.
 */
using System;
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms.Documents
{
    public class DataGridViewCellAutoComplete : DataGridViewTextBoxCell
    {
        public delegate void CellEditedValueChangeDelegate(DataGridViewCell cell);

        private bool _ShowAutoComplete = true;

        private TextBox ctl;

        public event CellEditedValueChangeDelegate CellEditedValueChange;

        public bool ShowAutoComplete { get => _ShowAutoComplete; set => _ShowAutoComplete = value; }

        /// <summary>
        /// The owning column must be a DataGridViewAutoCompleteColumn, or the casts throw.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Suggestions are shown only when the column has a list and ShowAutoComplete is true.
            if (((DataGridViewAutoCompleteColumn)this.OwningColumn).AutoCompleteList != null && _ShowAutoComplete)
            {
                ctl = this.DataGridView.EditingControl as TextBox;

                ctl.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                ctl.AutoCompleteSource = AutoCompleteSource.CustomSource;
                ctl.AutoCompleteCustomSource = ((DataGridViewAutoCompleteColumn)this.OwningColumn).AutoCompleteList;
                // This handler is subscribed on each edit start, so DetachEditingControl has to
                // remove it when editing ends.
                ctl.TextChanged += ctl_TextChanged;
            }
            else
            {
                ctl = this.DataGridView.EditingControl as TextBox;

                // Auto-complete is reset here because the editing TextBox may still carry settings
                // from an earlier cell.
                ctl.AutoCompleteMode = AutoCompleteMode.None;
            }
        }

        public override void DetachEditingControl()
        {
            // ctl is set in both branches, so removing the handler also runs when none was added.
            // Removing an absent handler does nothing.
            if (ctl != null)
                ctl.TextChanged -= new EventHandler(ctl_TextChanged);
            base.DetachEditingControl();
        }

        private void ctl_TextChanged(object sender, EventArgs e)
        {
            // The early return avoids invoking the event when it has no subscribers.
            if (CellEditedValueChange == null) return;
            CellEditedValueChange(this);
        }
    }
}
