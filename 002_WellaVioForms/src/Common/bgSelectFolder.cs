/*
 * Lets the user pick a folder path through a text box and a browse button. The text box holds the
 * only copy of the path. The button opens a FolderBrowserDialog, starting at the current folder
 * when it exists, and writes the chosen folder back on OK. Every text change reaches
 * OnFolderChange. Resizing stretches the text box by its anchors while the height stays fixed and
 * the button keeps its gap to the right.
 */
namespace WellaVio.Forms.Common
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class bgSelectFolder : UserControl
    {
        public delegate void FolderChange(string f);
        public event FolderChange OnFolderChange;
        private IContainer components = null;
        private int margin = 0;
        private bgButton btnSelectFolder;
        private int Altura = 0;
        private bgTextBox txtFolder;

        public bgSelectFolder()
        {
            this.InitializeComponent();
            this.Altura = base.Height;
            // Gap measured from the designer layout: 517 − (3 + 508) = 6 pixels, kept by the
            // resize handler.
            this.margin = this.btnSelectFolder.Left - (this.txtFolder.Width + this.txtFolder.Left);
            this.btnSelectFolder.Anchor = AnchorStyles.Right;
            base.Resize += new EventHandler(this.bgSelectFolder_Resize);
            this.btnSelectFolder.Click += new EventHandler(this.btnSelectFolder_Click);
            this.txtFolder.TextChanged += new EventHandler(this.txtFolder_TextChanged);
        }

        private void txtFolder_TextChanged(object sender, EventArgs e)
        {
            if (this.OnFolderChange != null)
            {
                this.OnFolderChange(this.txtFolder.Text);
            }
        }

        public string Folder
        {
            get
            {
                return this.txtFolder.Text;
            }
        }

        public bool FolderExists
        {
            get
            {
                return Directory.Exists(this.txtFolder.Text);
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (this.FolderExists)
            {
                dialog.SelectedPath = this.txtFolder.Text;
            }
            // Cancel leaves the text as it was; OK sets it, which raises TextChanged and so
            // OnFolderChange.
            if (dialog.ShowDialog() == DialogResult.OK)
                this.txtFolder.Text = dialog.SelectedPath;
        }

        private void bgSelectFolder_Resize(object sender, EventArgs e)
        {
            // The height captured in the constructor is restored, so only the width can change.
            base.Height = this.Altura;
            this.btnSelectFolder.Left = this.txtFolder.Left + this.txtFolder.Width + this.margin;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnSelectFolder = new bgButton();
            this.txtFolder = new bgTextBox();
            base.SuspendLayout();
            this.btnSelectFolder.CommandKey = "";
            this.btnSelectFolder.DefaultButton = false;
            this.btnSelectFolder.Enabled2 = true;
            this.btnSelectFolder.Formato = bgButton.Formatos.Standard;
            this.btnSelectFolder.Icone = null;
            this.btnSelectFolder.IconKey = null;
            this.btnSelectFolder.Image = null;
            this.btnSelectFolder.IsTranslated = false;
            this.btnSelectFolder.Location = new Point(0x205, 3);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.ShortcutText = "";
            this.btnSelectFolder.ShowShortcut = false;
            this.btnSelectFolder.Size = new Size(30, 20);
            this.btnSelectFolder.TabIndex = 1;
            this.btnSelectFolder.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSelectFolder.Tipo = bgButton.Tipos.none;
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.txtFolder.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtFolder.DataType = bgTextBox.DataTypes._string;
            this.txtFolder.HasSearchDelay = false;
            this.txtFolder.HourFormat = "HH:MM";
            this.txtFolder.Location = new Point(3, 3);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(0x1fc, 20);
            this.txtFolder.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.btnSelectFolder);
            base.Controls.Add(this.txtFolder);
            base.Name = "bgSelectFolder";
            base.Size = new Size(552, 0x1c);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
