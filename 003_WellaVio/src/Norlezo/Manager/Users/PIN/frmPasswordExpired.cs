/*
 * Shows a modal dialog that makes the user replace their password: the old one is checked, the new
 * pair is validated, and the window refuses to close until the new password has been stored.
 */
using System;
using System.Windows.Forms;
using WellaVio.Forms.Common;
using WellaVio.Business.Users;
using WellaVio.Forms.Msgboxs;

namespace WellaVio.Norlezo.Manager.Users.PIN
{
    public partial class frmPasswordExpired : Form
    {
        private User _us;
        private bool PasswordChanged = false;

        public frmPasswordExpired(User ut)
        {
            this.InitializeComponent();
            _us = ut;
            btnOk.Text = "Ok";
            this.Text = "Password Change";
        }

        public static DialogResult Run(User ut)
        {
            var form = new frmPasswordExpired(ut);
            return form.ShowDialog();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The old password is checked first; only if it matches are the two new entries passed
            // to PasswordError, whose non-null result is the message shown.
            string error = !_us.CheckPassword(txtPasswordAntiga.Text) ? "The old password is not correct"
                : User.PasswordError(tPinDepois.Text, tPinRepeticao.Text, 9);
            if (error != null)
            {
                MsgBox.Go(MsgType.Error, error, MsgBots.Ok);
                return;
            }
            PasswordChanged = _us.SetPassword(tPinDepois.Text);
            if (PasswordChanged) Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancels every close, including the title bar close button, until SetPassword has
            // returned true.
            e.Cancel = !PasswordChanged;
            base.OnClosing(e);
        }

        private void frmPasswordExpired_Load(object sender, EventArgs e)
        {
        }
    }
}
