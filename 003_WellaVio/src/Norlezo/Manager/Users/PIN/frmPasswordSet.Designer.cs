namespace WellaVio.Norlezo.Manager.Users.PIN
{
    partial class frmPasswordSet
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mioGroupBox1 = new WellaVio.Forms.Containers.bgGroupBox();
            this.btnOk = new WellaVio.Forms.Common.bgButton();
            this.tPinDepois = new WellaVio.Forms.NewForms.CommonControls.CTextBox(this.components);
            this.cLabel1 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.tPinRepeticao = new WellaVio.Forms.NewForms.CommonControls.CTextBox(this.components);
            this.cLabel2 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.cLabel4 = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.mioGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mioGroupBox1
            // 
            this.mioGroupBox1.Controls.Add(this.btnOk);
            this.mioGroupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mioGroupBox1.DoNotTranslate = false;
            this.mioGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mioGroupBox1.Location = new System.Drawing.Point(0, 234);
            this.mioGroupBox1.Name = "mioGroupBox1";
            this.mioGroupBox1.Size = new System.Drawing.Size(451, 46);
            this.mioGroupBox1.TabIndex = 2;
            this.mioGroupBox1.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.CheckPermission = true;
            this.btnOk.CommandID = 0L;
            this.btnOk.CommandKey = "";
            this.btnOk.DefaultButton = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled2 = true;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Formato = WellaVio.Forms.Common.bgButton.Formatos.Normal;
            this.btnOk.Hash = "Ok";
            this.btnOk.Icone = null;
            this.btnOk.IconKey = null;
            this.btnOk.Image = null;
            this.btnOk.IsTranslated = false;
            this.btnOk.Location = new System.Drawing.Point(351, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.ShortcutText = "";
            this.btnOk.ShowShortcut = false;
            this.btnOk.Size = new System.Drawing.Size(75, 28);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Ok;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tPinDepois
            // 
            this.tPinDepois.Location = new System.Drawing.Point(235, 177);
            this.tPinDepois.Name = "tPinDepois";
            this.tPinDepois.OnlyNumbers = false;
            this.tPinDepois.PasswordChar = '*';
            this.tPinDepois.Size = new System.Drawing.Size(191, 20);
            this.tPinDepois.TabIndex = 4;
            // 
            // cLabel1
            // 
            this.cLabel1.AutoSize = true;
            this.cLabel1.Location = new System.Drawing.Point(12, 180);
            this.cLabel1.Name = "cLabel1";
            this.cLabel1.Size = new System.Drawing.Size(77, 13);
            this.cLabel1.TabIndex = 3;
            this.cLabel1.Text = "New password";
            // 
            // tPinRepeticao
            // 
            this.tPinRepeticao.Location = new System.Drawing.Point(235, 213);
            this.tPinRepeticao.Name = "tPinRepeticao";
            this.tPinRepeticao.OnlyNumbers = false;
            this.tPinRepeticao.PasswordChar = '*';
            this.tPinRepeticao.Size = new System.Drawing.Size(191, 20);
            this.tPinRepeticao.TabIndex = 6;
            // 
            // cLabel2
            // 
            this.cLabel2.AutoSize = true;
            this.cLabel2.Location = new System.Drawing.Point(12, 216);
            this.cLabel2.Name = "cLabel2";
            this.cLabel2.Size = new System.Drawing.Size(113, 13);
            this.cLabel2.TabIndex = 5;
            this.cLabel2.Text = "Repeat new password";
            // 
            // cLabel4
            // 
            this.cLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cLabel4.Location = new System.Drawing.Point(12, 9);
            this.cLabel4.Name = "cLabel4";
            this.cLabel4.Size = new System.Drawing.Size(427, 150);
            this.cLabel4.TabIndex = 9;
            this.cLabel4.Text = "A password introduzida não satisfaz os requisitos de segurança do sistema (mínimo {X} caracteres), por favor insira uma nova password.";
            // 
            // frmPasswordSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 280);
            this.Controls.Add(this.cLabel4);
            this.Controls.Add(this.tPinRepeticao);
            this.Controls.Add(this.cLabel2);
            this.Controls.Add(this.tPinDepois);
            this.Controls.Add(this.cLabel1);
            this.Controls.Add(this.mioGroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPasswordSet";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Expired password";
            this.Load += new System.EventHandler(this.frmPasswordSet_Load);
            this.mioGroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private WellaVio.Forms.Containers.bgGroupBox mioGroupBox1;
        private WellaVio.Forms.Common.bgButton btnOk;
        private WellaVio.Forms.NewForms.CommonControls.CTextBox tPinDepois;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel1;
        private WellaVio.Forms.NewForms.CommonControls.CTextBox tPinRepeticao;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel2;
        private WellaVio.Forms.NewForms.CommonControls.CLabel cLabel4;
    }
}
