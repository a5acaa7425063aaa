namespace WellaVio.Norlezo.Manager.Users.PIN
{
    partial class frmPasswordExpired
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bgGroupBox1 = new WellaVio.Forms.Containers.bgGroupBox();
            this.btnOk = new WellaVio.Forms.Common.bgButton();
            this.tPinDepois = new WellaVio.Forms.NewForms.CommonControls.CTextBox(this.components);
            this.cLabel1 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.tPinRepeticao = new WellaVio.Forms.NewForms.CommonControls.CTextBox(this.components);
            this.cLabel2 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.txtPasswordAntiga = new WellaVio.Forms.NewForms.CommonControls.CTextBox(this.components);
            this.cLabel3 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.cLabel4 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.bgGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bgGroupBox1
            // 
            this.bgGroupBox1.Controls.Add(this.btnOk);
            this.bgGroupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bgGroupBox1.DoNotTranslate = false;
            this.bgGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bgGroupBox1.Location = new System.Drawing.Point(0, 165);
            this.bgGroupBox1.Name = "bgGroupBox1";
            this.bgGroupBox1.Size = new System.Drawing.Size(350, 46);
            this.bgGroupBox1.TabIndex = 2;
            this.bgGroupBox1.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.CheckPermission = true;
            this.btnOk.CommandID = 0;
            this.btnOk.CommandKey = "";
            this.btnOk.DefaultButton = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled2 = true;
            this.btnOk.Formato = WellaVio.Forms.Common.bgButton.Formatos.Padrão;
            this.btnOk.Hash = "Ok";
            this.btnOk.Icone = null;
            this.btnOk.IconKey = null;
            this.btnOk.Image = null;
            this.btnOk.IsTranslated = false;
            this.btnOk.Location = new System.Drawing.Point(263, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.ShortcutText = "";
            this.btnOk.ShowShortcut = false;
            this.btnOk.Size = new System.Drawing.Size(75, 28);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Confirmar;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tPinDepois
            // 
            this.tPinDepois.Location = new System.Drawing.Point(147, 92);
            this.tPinDepois.Name = "tPinDepois";
            this.tPinDepois.OnlyNumbers = false;
            this.tPinDepois.PasswordChar = '*';
            this.tPinDepois.Size = new System.Drawing.Size(191, 20);
            this.tPinDepois.TabIndex = 1;
            // 
            // cLabel1
            // 
            this.cLabel1.AutoSize = true;
            this.cLabel1.Location = new System.Drawing.Point(12, 95);
            this.cLabel1.Name = "cLabel1";
            this.cLabel1.Size = new System.Drawing.Size(81, 13);
            this.cLabel1.TabIndex = 3;
            this.cLabel1.Text = "New password";
            // 
            // tPinRepeticao
            // 
            this.tPinRepeticao.Location = new System.Drawing.Point(147, 128);
            this.tPinRepeticao.Name = "tPinRepeticao";
            this.tPinRepeticao.OnlyNumbers = false;
            this.tPinRepeticao.PasswordChar = '*';
            this.tPinRepeticao.Size = new System.Drawing.Size(191, 20);
            this.tPinRepeticao.TabIndex = 2;
            // 
            // cLabel2
            // 
            this.cLabel2.AutoSize = true;
            this.cLabel2.Location = new System.Drawing.Point(12, 131);
            this.cLabel2.Name = "cLabel2";
            this.cLabel2.Size = new System.Drawing.Size(116, 13);
            this.cLabel2.TabIndex = 5;
            this.cLabel2.Text = "Repeat new password";
            // 
            // txtPasswordAntiga
            // 
            this.txtPasswordAntiga.Location = new System.Drawing.Point(147, 57);
            this.txtPasswordAntiga.Name = "txtPasswordAntiga";
            this.txtPasswordAntiga.OnlyNumbers = false;
            this.txtPasswordAntiga.PasswordChar = '*';
            this.txtPasswordAntiga.Size = new System.Drawing.Size(191, 20);
            this.txtPasswordAntiga.TabIndex = 0;
            // 
            // cLabel3
            // 
            this.cLabel3.AutoSize = true;
            this.cLabel3.Location = new System.Drawing.Point(12, 60);
            this.cLabel3.Name = "cLabel3";
            this.cLabel3.Size = new System.Drawing.Size(85, 13);
            this.cLabel3.TabIndex = 7;
            this.cLabel3.Text = "Old password";
            // 
            // cLabel4
            // 
            this.cLabel4.AutoSize = true;
            this.cLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cLabel4.Location = new System.Drawing.Point(12, 9);
            this.cLabel4.Name = "cLabel4";
            this.cLabel4.Size = new System.Drawing.Size(303, 32);
            this.cLabel4.TabIndex = 9;
            this.cLabel4.Text = "Your password has not been changed for over 180 days, \r\nChange your password now" +
    ".";
            // 
            // frmPasswordExpired
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 211);
            this.Controls.Add(this.cLabel4);
            this.Controls.Add(this.txtPasswordAntiga);
            this.Controls.Add(this.cLabel3);
            this.Controls.Add(this.tPinRepeticao);
            this.Controls.Add(this.cLabel2);
            this.Controls.Add(this.tPinDepois);
            this.Controls.Add(this.cLabel1);
            this.Controls.Add(this.bgGroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPasswordExpired";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Password expired";
            this.Load += new System.EventHandler(this.frmPasswordExpired_Load);
            this.bgGroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private WellaVio.Forms.Containers.bgGroupBox bgGroupBox1;
        private WellaVio.Forms.Common.bgButton btnOk;
        private WellaVio.Forms.NewForms.CommonControls.CTextBox tPinDepois;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel1;
        private WellaVio.Forms.NewForms.CommonControls.CTextBox tPinRepeticao;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel2;
        private WellaVio.Forms.NewForms.CommonControls.CTextBox txtPasswordAntiga;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel3;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel4;
    }
}
