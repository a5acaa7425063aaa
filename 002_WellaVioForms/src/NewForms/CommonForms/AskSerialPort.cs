/*
 * Shows a modal dialog that lists this machine's serial ports in sorted order under a blank first
 * entry, and returns the port the user picks. ShowSerialPort creates the dialog, puts the question
 * in the label, shows it modally, then returns null on Cancel or else the selected entry. The
 * buttons' DialogResult values, set in InitializeComponent, decide which of the two happens.
 */
#region Using directives

using System.IO.Ports;
using System.Windows.Forms;

#endregion

namespace WellaVio.Forms.NewForms.CommonForms
{
    /// <summary>
    /// Dialog asking the user to choose a serial port.
    /// </summary>
    public class AskSerialPort : Dialog
    {
        private Common.bgButton mioBotao1;
        private NewForms.CommonControls.CLabel lblQuestion;
        private Common.bgButton mioBotao2;
        private NewForms.CommonControls.CComboBox cbSerialPorts;
        private System.ComponentModel.IContainer components = null;

        /* ----------------------------------------------------------------------------
		 * Classe gestendo un dialog per scegliere una porta seriale.
		 * Quando si vuole visualizzare il dialog, si invoca il metodo statico
		 * ShowSerialPort che riceve la domanda come parametro e
		 * restituisce il nome della porta oppure null se l'utente ha premuto Cancel
         * 
        */

        #region Constructor

        // --- COSTRUTTORE ---
        public AskSerialPort()
        {
            //
            // Required for Win Form Designer support
            //
            InitializeComponent();

            // Must run after InitializeComponent, because cbSerialPorts is created there.
            PopulateCombo();

            mioBotao1.Text = "Ok";
            mioBotao2.Text = "Cancel";
        }

        /// <summary>
        /// Yields "" when the blank entry is chosen and null when nothing is selected.
        /// </summary>
        public string PortName { get { return (string)cbSerialPorts.SelectedItem; } }

        void PopulateCombo()
        {
            string[] ports = SerialPort.GetPortNames();

            // ordinamento lessicografico
            System.Array.Sort(ports);

            // The blank entry takes index 0, so the real ports start at index 1.
            cbSerialPorts.Items.Add("");
            cbSerialPorts.Items.AddRange(ports);

            // With no ports, only the blank entry is listed and nothing is selected; else the first
            // real port is.
            if (ports.Length == 0) return;

            // Index 1 is the first port after sorting: for COM3 and COM1 this selects COM1.
            cbSerialPorts.SelectedIndex = 1;
        }

        #endregion

        #region Metodi STATIC

        // --- METODI STATIC ---
        static public string ShowSerialPort(string question)
        {
            AskSerialPort box = new AskSerialPort();

            // This replaces the designer's default label text.
            box.lblQuestion.Text = question;

            DialogResult result = box.ShowDialog();
            // Only Cancel maps to null; any other result returns PortName, which can still be ""
            // or null.
            if (result == DialogResult.Cancel)
                return null;
            else
                return box.PortName;
        }

        #endregion

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // Runs after the owned components are released, whether or not disposing is true.
            base.Dispose (disposing);
        }
        #endregion

        #region Designer
        /// <summary>
        /// This method is required for Windows Form Designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mioBotao1 = new WellaVio.Forms.Common.bgButton();
            this.lblQuestion = new WellaVio.Forms.NewForms.CommonControls.CLabel(this.components);
            this.mioBotao2 = new WellaVio.Forms.Common.bgButton();
            this.cbSerialPorts = new WellaVio.Forms.NewForms.CommonControls.CComboBox(this.components);
            this.SuspendLayout();
            // 
            // mioBotao1
            // 
            this.mioBotao1.CommandKey = "";
            this.mioBotao1.DefaultButton = true;
            this.mioBotao1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mioBotao1.Enabled2 = true;
            this.mioBotao1.Formato = WellaVio.Forms.Common.bgButton.Formatos.Standard;
            this.mioBotao1.Icone = null;
            this.mioBotao1.IconKey = null;
            this.mioBotao1.Image = null;
            this.mioBotao1.IsTranslated = false;
            this.mioBotao1.Location = new System.Drawing.Point(53, 85);
            this.mioBotao1.Name = "mioBotao1";
            this.mioBotao1.ShortcutText = "";
            this.mioBotao1.ShowShortcut = false;
            this.mioBotao1.Size = new System.Drawing.Size(84, 28);
            this.mioBotao1.TabIndex = 1;
            this.mioBotao1.Text = "Ok";
            this.mioBotao1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mioBotao1.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Ok;
            this.mioBotao1.UseVisualStyleBackColor = true;
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new System.Drawing.Point(24, 20);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(55, 13);
            this.lblQuestion.TabIndex = 2;
            this.lblQuestion.Text = "Serial Port";
            // 
            // mioBotao2
            // 
            this.mioBotao2.CommandKey = "";
            this.mioBotao2.DefaultButton = false;
            this.mioBotao2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mioBotao2.Enabled2 = true;
            this.mioBotao2.Formato = WellaVio.Forms.Common.bgButton.Formatos.Standard;
            this.mioBotao2.Icone = null;
            this.mioBotao2.IconKey = null;
            this.mioBotao2.Image = null;
            this.mioBotao2.IsTranslated = false;
            this.mioBotao2.Location = new System.Drawing.Point(146, 85);
            this.mioBotao2.Name = "mioBotao2";
            this.mioBotao2.ShortcutText = "";
            this.mioBotao2.ShowShortcut = false;
            this.mioBotao2.Size = new System.Drawing.Size(84, 28);
            this.mioBotao2.TabIndex = 3;
            this.mioBotao2.Text = "Cancel";
            this.mioBotao2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mioBotao2.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Cancel;
            this.mioBotao2.UseVisualStyleBackColor = true;
            // 
            // cbSerialPorts
            // 
            this.cbSerialPorts.CanHaveNull = true;
            this.cbSerialPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSerialPorts.FormattingEnabled = true;
            this.cbSerialPorts.Location = new System.Drawing.Point(27, 46);
            this.cbSerialPorts.Name = "cbSerialPorts";
            this.cbSerialPorts.Size = new System.Drawing.Size(203, 21);
            this.cbSerialPorts.TabIndex = 5;
            // 
            // AskSerialPort
            // 
            this.AcceptButton = this.mioBotao1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mioBotao2;
            this.ClientSize = new System.Drawing.Size(245, 125);
            this.Controls.Add(this.cbSerialPorts);
            this.Controls.Add(this.mioBotao2);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.mioBotao1);
            this.Name = "AskSerialPort";
            this.Text = "";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
