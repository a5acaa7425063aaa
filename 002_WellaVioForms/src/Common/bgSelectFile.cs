/*
 * Lets the user pick a file path through a text box and a browse button. The path lives only in
 * the text box. The button opens an OpenFileDialog filtered by Filtros and, on OK, writes the
 * chosen file back into the text box. Each text change, typed or chosen, is passed to
 * OnFileChange. On resize the text box stretches by its anchors, the height stays fixed and the
 * button keeps its gap to the right.
 */
namespace WellaVio.Forms.Common
{
    using WellaVio.Strings;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class bgSelectFile : UserControl
    {
        public delegate void FileChange(string f);
        public event FileChange OnFileChange;
        private IContainer components = null;
        private int margin = 0;
        private bgButton btnSelectFolder;
        private int Altura = 0;
        private string _Filters = "";
        private bgTextBox txtFolder;

        public bgSelectFile()
        {
            this.InitializeComponent();
            this.Altura = base.Height;
            // Gap measured from the designer layout: 516 − (2 + 508) = 6 pixels between the text
            // box's right edge and the button, which the resize handler keeps.
            this.margin = this.btnSelectFolder.Left - (this.txtFolder.Width + this.txtFolder.Left);
            this.btnSelectFolder.Anchor = AnchorStyles.Right;
            base.Resize += new EventHandler(this.bgSelectFolder_Resize);
            this.btnSelectFolder.Click += new EventHandler(this.btnSelectFolder_Click);
            this.txtFolder.TextChanged += new EventHandler(this.txtFolder_TextChanged);
        }

        private void txtFolder_TextChanged(object sender, EventArgs e)
        {
            if (this.OnFileChange != null)
            {
                this.OnFileChange(this.txtFolder.Text);
            }
        }

        /// <summary>
        /// Passed unchanged to OpenFileDialog.Filter on each click, so a non-empty value must use
        /// that property's Description|pattern pairs.
        /// </summary>
        public string Filtros
        {
            get
            {
                return this._Filters;
            }
            set
            {
                this._Filters = value;
            }
        }

        public string FicheiroSeleccionado
        {
            get
            {
                return this.txtFolder.Text;
            }
        }

        public bool FileExists
        {
            get
            {
                return File.Exists(this.txtFolder.Text);
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = this.Filtros;
            // Presets the dialog only for an existing file; File.Exists is false for empty or
            // malformed text, so the first browse opens without a name.
            if (this.FileExists)
            {
                dialog.FileName = this.txtFolder.Text;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
                this.txtFolder.Text = dialog.FileName;
        }

        private void bgSelectFolder_Resize(object sender, EventArgs e)
        {
            // Restores the height captured in the constructor, so only the width of the control
            // can change.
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
            this.btnSelectFolder = new bgButton();
            this.txtFolder = new bgTextBox();
            base.SuspendLayout();
            this.btnSelectFolder.CheckPermission = true;
            this.btnSelectFolder.CommandID = 0L;
            this.btnSelectFolder.CommandKey = "";
            this.btnSelectFolder.DefaultButton = false;
            this.btnSelectFolder.Enabled2 = true;
            this.btnSelectFolder.Formato = bgButton.Formatos.Standard;
            this.btnSelectFolder.Hash = null;
            this.btnSelectFolder.Icone = null;
            this.btnSelectFolder.IconKey = null;
            this.btnSelectFolder.Image = null;
            this.btnSelectFolder.IsTranslated = false;
            this.btnSelectFolder.Location = new Point(0x204, 5);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.ShortcutText = "";
            this.btnSelectFolder.ShowShortcut = false;
            this.btnSelectFolder.Size = new Size(30, 20);
            this.btnSelectFolder.TabIndex = 5;
            this.btnSelectFolder.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSelectFolder.Tipo = bgButton.Tipos.none;
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.txtFolder.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtFolder.DataType = bgTextBox.DataTypes._string;
            this.txtFolder.DecimalPlaces = 2;
            this.txtFolder.HasSearchDelay = false;
            this.txtFolder.HourFormat = "HH:MM";
            this.txtFolder.Location = new Point(2, 5);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(0x1fc, 20);
            this.txtFolder.TabIndex = 4;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.btnSelectFolder);
            base.Controls.Add(this.txtFolder);
            base.Name = "bgSelectFile";
            base.Size = new Size(0x224, 0x1f);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
