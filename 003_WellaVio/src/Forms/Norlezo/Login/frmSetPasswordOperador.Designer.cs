using WellaVio.Forms.Common;
using WellaVio.Forms.NewForms.CommonControls;

namespace WellaVio.Forms.Norlezo.Login {
	partial class frmSetPasswordOperador {
		/// <summary>
		/// Limpar os recursos que estão sendo usados.
		/// </summary>
		/// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código gerado pelo Windows Form Designer

		/// <summary>
		/// Método necessário para suporte ao Designer - não modifique 
		/// o conteúdo deste método com o editor de código.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.txtPassAntiga = new CTextBox(this.components);
			this.txtPassNova = new CTextBox(this.components);
			this.txtPassNova2 = new CTextBox(this.components);
			this.lblPassAnt = new CLabel(this.components);
			this.lblPassNova = new CLabel(this.components);
			this.lblPassNova2 = new CLabel(this.components);
			this.cGroupBox1 = new CGroupBox(this.components);
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnCancel = new bgButton();
			this.btnOk = new bgButton();
			this.cGroupBox1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtPassAntiga
			// 
			this.txtPassAntiga.Location = new System.Drawing.Point(140, 17);
			this.txtPassAntiga.Name = "txtPassAntiga";
			this.txtPassAntiga.OnlyNumbers = false;
			this.txtPassAntiga.Size = new System.Drawing.Size(271, 20);
			this.txtPassAntiga.TabIndex = 0;
			this.txtPassAntiga.UseSystemPasswordChar = true;
			this.txtPassAntiga.TextChanged += new System.EventHandler(this.TextBoxes_CheckButton);
			// 
			// txtPassNova
			// 
			this.txtPassNova.Location = new System.Drawing.Point(140, 50);
			this.txtPassNova.Name = "txtPassNova";
			this.txtPassNova.OnlyNumbers = false;
			this.txtPassNova.Size = new System.Drawing.Size(271, 20);
			this.txtPassNova.TabIndex = 1;
			this.txtPassNova.UseSystemPasswordChar = true;
			this.txtPassNova.TextChanged += new System.EventHandler(this.TextBoxes_CheckButton);
			// 
			// txtPassNova2
			// 
			this.txtPassNova2.Location = new System.Drawing.Point(140, 83);
			this.txtPassNova2.Name = "txtPassNova2";
			this.txtPassNova2.OnlyNumbers = false;
			this.txtPassNova2.Size = new System.Drawing.Size(271, 20);
			this.txtPassNova2.TabIndex = 2;
			this.txtPassNova2.UseSystemPasswordChar = true;
			this.txtPassNova2.TextChanged += new System.EventHandler(this.TextBoxes_CheckButton);
			// 
			// lblPassAnt
			// 
			this.lblPassAnt.AutoSize = true;
			this.lblPassAnt.Location = new System.Drawing.Point(18, 20);
			this.lblPassAnt.Name = "lblPassAnt";
			this.lblPassAnt.Size = new System.Drawing.Size(88, 13);
			this.lblPassAnt.TabIndex = 3;
			this.lblPassAnt.Text = "Old password:";
			// 
			// lblPassNova
			// 
			this.lblPassNova.AutoSize = true;
			this.lblPassNova.Location = new System.Drawing.Point(18, 53);
			this.lblPassNova.Name = "lblPassNova";
			this.lblPassNova.Size = new System.Drawing.Size(86, 13);
			this.lblPassNova.TabIndex = 4;
			this.lblPassNova.Text = "Password nova: ";
			// 
			// lblPassNova2
			// 
			this.lblPassNova2.AutoSize = true;
			this.lblPassNova2.Location = new System.Drawing.Point(18, 86);
			this.lblPassNova2.Name = "lblPassNova2";
			this.lblPassNova2.Size = new System.Drawing.Size(116, 13);
			this.lblPassNova2.TabIndex = 5;
			this.lblPassNova2.Text = "Repeat new password:";
			// 
			// cGroupBox1
			// 
			this.cGroupBox1.Controls.Add(this.flowLayoutPanel1);
			this.cGroupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.cGroupBox1.Location = new System.Drawing.Point(0, 109);
			this.cGroupBox1.Name = "cGroupBox1";
			this.cGroupBox1.Size = new System.Drawing.Size(429, 57);
			this.cGroupBox1.TabIndex = 6;
			this.cGroupBox1.TabStop = false;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Controls.Add(this.btnOk);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 16);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(423, 38);
			this.flowLayoutPanel1.TabIndex = 7;
			// 
			// btnCancel
			// 
			this.btnCancel.CheckPermission = false;
			this.btnCancel.CommandID = ((long)(0));
			this.btnCancel.CommandKey = "";
			this.btnCancel.DefaultButton = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Enabled2 = true;
			this.btnCancel.Formato = WellaVio.Forms.Common.bgButton.Formatos.Formato1;
			this.btnCancel.Hash = "Cancel";
			this.btnCancel.Icone = null;
			this.btnCancel.IconKey = null;
			this.btnCancel.Image = null;
			this.btnCancel.IsTranslated = false;
			this.btnCancel.Location = new System.Drawing.Point(345, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.ShortcutText = "";
			this.btnCancel.ShowShortcut = false;
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Empty;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.CheckPermission = true;
			this.btnOk.CommandID = ((long)(0));
			this.btnOk.CommandKey = "";
			this.btnOk.DefaultButton = false;
			this.btnOk.Enabled2 = true;
			this.btnOk.Formato = WellaVio.Forms.Common.bgButton.Formatos.Formato1;
			this.btnOk.Hash = "Ok";
			this.btnOk.Icone = null;
			this.btnOk.IconKey = null;
			this.btnOk.Image = null;
			this.btnOk.IsTranslated = false;
			this.btnOk.Location = new System.Drawing.Point(254, 3);
			this.btnOk.Name = "btnOk";
			this.btnOk.ShortcutText = "";
			this.btnOk.ShowShortcut = false;
			this.btnOk.Size = new System.Drawing.Size(85, 28);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "Ok";
			this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOk.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Base;
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// frmSetPasswordOperador
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(429, 166);
			this.ControlBox = false;
			this.Controls.Add(this.cGroupBox1);
			this.Controls.Add(this.lblPassNova2);
			this.Controls.Add(this.lblPassNova);
			this.Controls.Add(this.lblPassAnt);
			this.Controls.Add(this.txtPassNova2);
			this.Controls.Add(this.txtPassNova);
			this.Controls.Add(this.txtPassAntiga);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MinimizeBox = false;
			this.Name = "frmSetPasswordOperador";
			this.Text = "Password Change";
			this.cGroupBox1.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
