/*
 * Forces the user to choose a new PIN, typed twice, in a modal dialog that cannot be closed until
 * the PIN is saved. OK checks the pair through User.PasswordError with a minimum of 4. On any
 * error it shows one fixed resource message; otherwise it stores the PIN with SetPin. SetPin's
 * result becomes the close flag, which OnClosing uses to allow closing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WellaVio.Business.Users;
using WellaVio.Forms.Msgboxs;
using WellaVio.Strings;
using WellaVio.Forms.Containers;
using WellaVio.Forms.Common;
using WellaVio.Forms.NewForms.CommonControls;

namespace WellaVio.Norlezo.Manager.Users.PIN
{
    public partial class frmPinExpired : Form
    {
        User _us=null;
        public frmPinExpired(User ut)
        {
            InitializeComponent();
            _us = ut;
            btnOk.Text = "Ok";
            
        }
        bool close = false;
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!close)
                e.Cancel = true;


            base.OnClosing(e);
        }
        public static void  Run(User ut)
        {
            frmPinExpired f = new frmPinExpired(ut);
            f.ShowDialog();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The specific error text is discarded here; only whether an error exists matters.
            if (User.PasswordError(tPinDepois.Text, tPinRepeticao.Text, 4) != null)
            {
                MsgBox.Go(MsgType.Error, bgResources.YourPINWasntChanged, MsgBots.Ok);
                return;
            }
            // If SetPin returns false, the dialog stays open without any message.
            close = _us.SetPin(tPinDepois.Text);
            if (close) Close();
        }

        private void btnApagar_Click(object sender, EventArgs e)
        {
            
        }

        private void cLabel3_Click(object sender, EventArgs e)
        {

        }

       
    }
}
