using System.ComponentModel;
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms.CommonControls
{
    public class CTextBox : TextBox
    {
        public CTextBox() { }

        public CTextBox(IContainer container) => container.Add(this);

        /// <summary>
        /// When true, typed characters other than digits are refused (editing keys still work).
        /// </summary>
        public bool OnlyNumbers { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (OnlyNumbers && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
