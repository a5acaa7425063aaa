using System.Windows.Forms;

namespace WellaVio.Forms.NewForms
{
    /// <summary>
    /// Base of the small modal dialogs: fixed border, no minimize or maximize, centred on the
    /// form that opens it, not in the task bar.
    /// </summary>
    public class Dialog : Form
    {
        public Dialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
