/*
 * Shows a modal dialog where a user selector fills the window above a bottom strip with Ok and
 * Cancel buttons, and returns the chosen user. Ok starts disabled and is turned on by the
 * selector's change event whenever a user is selected. Run shows the form and returns SelectedUser
 * only when the dialog ends with OK.
 */
using System.Windows.Forms;
using WellaVio.Business.Users;

namespace WellaVio.Forms.Norlezo
{
    public class UsersForm : FormBGBase
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private Common.bgButton bgButton2;
        private Common.bgButton bgButton1;
        private UserSelector userSelector1;
        private System.ComponentModel.IContainer components = null;

        public UsersForm()
        {
            InitializeComponent();
            this.bgButton2.Text = "Cancel";
            this.bgButton1.Text = "Ok";
            // The designer sets Ok's Enabled to false, so without this handler Ok could never be
            // pressed.
            userSelector1.OnSelectionChange += () => bgButton1.Enabled = SelectedUser != null;
        }

        public User SelectedUser => userSelector1.SelectedUser;

        /// <summary>
        /// The user chosen, or null on Cancel.
        /// </summary>
        public static User Run()
        {
            // SelectedUser is read inside the using block, before the form is disposed.
            using (UsersForm f = new UsersForm())
                return f.ShowDialog() == DialogResult.OK ? f.SelectedUser : null;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bgButton2 = new Common.bgButton();
            this.bgButton1 = new Common.bgButton();
            this.userSelector1 = new WellaVio.Forms.Norlezo.UserSelector();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bgButton2);
            this.groupBox1.Controls.Add(this.bgButton1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 429);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(787, 52);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // bgButton2
            // 
            this.bgButton2.CommandKey = "";
            this.bgButton2.DefaultButton = false;
            this.bgButton2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bgButton2.Enabled2 = true;
            this.bgButton2.Formato = Common.bgButton.Formatos.Normal;
            this.bgButton2.Icone = null;
            this.bgButton2.IconKey = null;
            this.bgButton2.Image = null;
            this.bgButton2.IsTranslated = false;
            this.bgButton2.Location = new System.Drawing.Point(696, 15);
            this.bgButton2.Name = "bgButton2";
            this.bgButton2.ShortcutText = "";
            this.bgButton2.ShowShortcut = false;
            this.bgButton2.Size = new System.Drawing.Size(79, 25);
            this.bgButton2.TabIndex = 1;
            this.bgButton2.Text = "Cancel";
            this.bgButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bgButton2.Tipo = Common.bgButton.Tipos.Cancel;
            this.bgButton2.UseVisualStyleBackColor = true;
            // 
            // bgButton1
            // 
            this.bgButton1.CommandKey = "";
            this.bgButton1.DefaultButton = true;
            this.bgButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bgButton1.Enabled = false;
            this.bgButton1.Enabled2 = true;
            this.bgButton1.Formato = Common.bgButton.Formatos.Normal;
            this.bgButton1.Icone = null;
            this.bgButton1.IconKey = null;
            this.bgButton1.Image = null;
            this.bgButton1.IsTranslated = false;
            this.bgButton1.Location = new System.Drawing.Point(599, 14);
            this.bgButton1.Name = "bgButton1";
            this.bgButton1.ShortcutText = "";
            this.bgButton1.ShowShortcut = false;
            this.bgButton1.Size = new System.Drawing.Size(91, 26);
            this.bgButton1.TabIndex = 0;
            this.bgButton1.Text = "Ok";
            this.bgButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bgButton1.Tipo = Common.bgButton.Tipos.Ok;
            this.bgButton1.UseVisualStyleBackColor = true;
            // 
            // userSelector1
            // 
            this.userSelector1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userSelector1.Location = new System.Drawing.Point(0, 0);
            this.userSelector1.Name = "userSelector1";
            this.userSelector1.Size = new System.Drawing.Size(787, 429);
            this.userSelector1.TabIndex = 2;
            // 
            // UsersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(787, 481);
            this.Controls.Add(this.userSelector1);
            this.Controls.Add(this.groupBox1);
            this.Name = "UsersForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UsersForm";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
