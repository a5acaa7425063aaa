/*
 * Shows a modal dialog in which a new password is typed twice, and the dialog refuses to close
 * until that password is accepted. Run opens it for a given User with a 9-character minimum.
 * RunAdmin opens it without a User and uses a 13-character minimum. The OK click validates both
 * entries through User.PasswordError and then, in the user case only, stores the password with
 * SetPassword. It also sets the flag that OnClosing checks before it lets the window close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WellaVio.Business.Users;
using WellaVio.Forms.Msgboxs;
using WellaVio.Forms.Containers;
using WellaVio.Forms.Common;
using WellaVio.Forms.NewForms.CommonControls;


namespace WellaVio.Norlezo.Manager.Users.PIN
{
    public partial class frmPasswordSet : Form
    {
        User _us=null;
        bool Admin = false;
        /// <summary>
        /// While this is false, OnClosing cancels every close attempt, including the title-bar
        /// close button.
        /// </summary>
        bool PasswordChanged = false;
        public frmPasswordSet(User us)
        {
            InitializeComponent();
            _us = us;
            btnOk.Text = "Ok";
            this.Text = "Password Change";
            // This 9 must match the minimum passed to PasswordError in btnOk_Click, or the message
            // will state a different length than the one enforced; the same holds for 13 in the
            // admin constructor.
            cLabel4.Text = cLabel4.Text.Replace("{X}", "9");
            Admin = false;

        }
        public frmPasswordSet()
        {
            InitializeComponent();
            btnOk.Text = "Ok";
            this.Text = "Password Change";
            cLabel4.Text = cLabel4.Text.Replace("{X}", "13");
            Admin = true;
        }


        public static DialogResult Run(User us)
        {
            frmPasswordSet f = new frmPasswordSet(us);
            return f.ShowDialog();
        }

        public static DialogResult RunAdmin()
        {
            frmPasswordSet f = new frmPasswordSet();
            return f.ShowDialog();
        }
        /// <summary>
        /// The administrator's password is the code's own (bgApplicationBase.S_altpass): for it
        /// the new one is only checked.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            string error = User.PasswordError(tPinDepois.Text, tPinRepeticao.Text, Admin ? 13 : 9);
            if (error != null)
            {
                MsgBox.Go(MsgType.Error, error, MsgBots.Ok);
                return;
            }
            // The || short-circuits, so in admin mode SetPassword is never called and the null _us
            // is never touched. If SetPassword returns false, the dialog stays open with no
            // message.
            PasswordChanged = Admin || _us.SetPassword(tPinDepois.Text);
            if (PasswordChanged) Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !PasswordChanged;

            base.OnClosing(e);
        }

         

        private void frmPasswordSet_Load(object sender, EventArgs e)
        {

        }
       
    }
}
