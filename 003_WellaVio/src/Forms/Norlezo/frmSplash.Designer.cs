namespace WellaVio.Forms.Norlezo {
    partial class frmSplash {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lLicense = new WellaVio.Forms.Common.bgLabel();
            this.lVersion = new WellaVio.Forms.Common.bgLabel();
            this.SuspendLayout();
            // 
            // lLicense
            // 
            this.lLicense.AutoEllipsis = true;
            this.lLicense.BackColor = System.Drawing.Color.Transparent;
            this.lLicense.DoNotTranslate = false;
            this.lLicense.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lLicense.IsTranslated = false;
            this.lLicense.Location = new System.Drawing.Point(5, 250);
            this.lLicense.Name = "lLicense";
            this.lLicense.Size = new System.Drawing.Size(343, 18);
            this.lLicense.TabIndex = 2;
            this.lLicense.Text = "NAME OF THE PC HERE";
            this.lLicense.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lVersion
            // 
            this.lVersion.AutoEllipsis = true;
            this.lVersion.DoNotTranslate = false;
            this.lVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lVersion.IsTranslated = false;
            this.lVersion.Location = new System.Drawing.Point(354, 250);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(128, 18);
            this.lVersion.TabIndex = 2;
            this.lVersion.Text = "VERSION";
            this.lVersion.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // frmSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(494, 269);
            this.ControlBox = false;
            this.Controls.Add(this.lVersion);
            this.Controls.Add(this.lLicense);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSplash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSplash_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private WellaVio.Forms.Common.bgLabel lLicense;
        private WellaVio.Forms.Common.bgLabel lVersion;
    }
}
