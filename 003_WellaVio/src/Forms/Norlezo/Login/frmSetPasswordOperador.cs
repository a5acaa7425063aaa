/*
 * Lets a user change their own password in a modal dialog. The constructor stores the User, builds
 * the controls and disables Ok until all three boxes hold text, and each TextChanged repeats that
 * check. On Ok the old password is verified first, then the new pair goes through
 * User.PasswordError. Any error is shown and the dialog stays open. Otherwise the new password is
 * set.
 */
using System;
using System.Windows.Forms;
using WellaVio.Forms.Common;
using WellaVio;
using WellaVio.Strings;
using WellaVio.Forms;
using WellaVio.Forms.NewForms.CommonControls;
using WellaVio.Business.Users;
using WellaVio.Business.Config.Operators;
using System.Runtime.CompilerServices;
using WellaVio.Forms.Msgboxs;

namespace WellaVio.Forms.Norlezo.Login {
	public partial class frmSetPasswordOperador :FormBase {

        public WellaVio.Business.Users.User User { get; set; }
        private CTextBox txtPassAntiga;
		private CTextBox txtPassNova;
		private CTextBox txtPassNova2;
		private CLabel lblPassAnt;
		private CLabel lblPassNova;
		private CLabel lblPassNova2;
		private CGroupBox cGroupBox1;
		private FlowLayoutPanel flowLayoutPanel1;
		private bgButton btnCancel;
		private bgButton btnOk;
		/// <summary>
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        public frmSetPasswordOperador(WellaVio.Business.Config.Operators.Operator ut) : this(ut.User)
        {

        }
        public frmSetPasswordOperador(WellaVio.Business.Users.User ut) {
            if (ut == null) { throw new NullReferenceException("ut"); }
            User = ut;
			
			// CheckButtonValidity must run after InitializeComponent, since btnOk exists only
			// then; with empty boxes it starts Ok disabled.
			InitializeComponent();
			CheckButtonValidity();
			InitTranslation();
        }

		private void InitTranslation() {
			Text = "Password Change";
		}



		private void btnOk_Click(object sender, EventArgs e) {
			if (CanFinishDialog()) 
			{
				// PasswordError is reached only when the old password matches; a null result from
				// either branch means no error.
				string error = !User.CheckPassword(txtPassAntiga.Text) ? "The old password is not correct"
					: User.PasswordError(txtPassNova.Text, txtPassNova2.Text, 9);
				if (error != null)
				{
					MsgBox.Go(MsgType.Error, error, MsgBots.Ok);
					return;
				}
				// If SetPassword returns false, the dialog stays open and no message is shown.
				if (User.SetPassword(txtPassNova.Text)) DialogResult = DialogResult.OK;
            }
		}

		private void TextBoxes_CheckButton(object sender, EventArgs e) {
			CheckButtonValidity();
		}

		private void CheckButtonValidity() {
			btnOk.Enabled = CanFinishDialog();
		}

		/// <summary>
		/// Checks only that the boxes are not empty; matching and the password rules are left to
		/// btnOk_Click.
		/// </summary>
		private bool CanFinishDialog() {
			return !String.IsNullOrEmpty(txtPassAntiga.Text) &&
				!String.IsNullOrEmpty(txtPassNova.Text) &&
				!String.IsNullOrEmpty(txtPassNova2.Text);
		}
		
		#region === Métodos Static ===
		public static DialogResult Run(WellaVio.Business.Users.User us) {
			frmSetPasswordOperador frm = new frmSetPasswordOperador(us);
			return frm.ShowDialog();
		}
		#endregion
	}
}
