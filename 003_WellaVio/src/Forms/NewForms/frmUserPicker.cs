using WellaVio.Forms.NewForms;
using System.Windows.Forms;
using WellaVio.Business.Users;
using WellaVio.Forms.Norlezo;

namespace WellaVio.Forms.NewForms
{
    /// <summary>
    /// User-selection dialog built on Dialog: a double click chooses the user.
    /// </summary>
    public class frmUserPicker : Dialog
    {
        private readonly UserSelector _selector = new UserSelector { Dock = DockStyle.Fill };

        public frmUserPicker()
        {
            ClientSize = new System.Drawing.Size(400, 300);
            Controls.Add(_selector);
            _selector.Controls["usersGrid1"].DoubleClick += (s, e) => { if (_selector.SelectedUser != null) DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// The user chosen, or null when the dialog is closed.
        /// </summary>
        public static User Pick()
        {
            using (frmUserPicker f = new frmUserPicker())
                return f.ShowDialog() == DialogResult.OK ? f._selector.SelectedUser : null;
        }
    }
}
