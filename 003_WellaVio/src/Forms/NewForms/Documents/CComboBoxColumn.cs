/*
 * A grid combo-box column that adds nothing to its base column.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms.Documents
{
    internal class CComboBoxColumn : DataGridViewComboBoxColumn
    {
        public CComboBoxColumn()
        {
        }
    }
}
