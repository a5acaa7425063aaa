using System.Drawing;
using System.Windows.Forms;
using WellaVio.Forms.NewForms;
using WellaVio.Strings;

namespace WellaVio.Forms.Norlezo
{
    /// <summary>
    /// Asks whether to try the connection again after it failed.
    /// </summary>
    public class frmDBReconnect : Dialog
    {
        public frmDBReconnect(string msg)
        {
            Text = bgResources.ConnectionError;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 140);
            Controls.Add(new Label { Name = "lblMsg", Text = msg, Location = new Point(12, 12), Size = new Size(396, 80) });
            Button retry = new Button { Name = "btnRetry", Text = bgResources.Retry, DialogResult = DialogResult.Retry, Location = new Point(252, 105) };
            Button cancel = new Button { Name = "btnCancel", Text = bgResources.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(333, 105) };
            Controls.Add(retry);
            Controls.Add(cancel);
            AcceptButton = retry;
            CancelButton = cancel;
        }

        /// <summary>
        /// The database connection failed: true to try again.
        /// </summary>
        public static bool Run()
        {
            return Run(bgResources.VerifyConnection);
        }

        /// <summary>
        /// Shows msg: true to try again.
        /// </summary>
        public static bool Run(string msg)
        {
            using (frmDBReconnect f = new frmDBReconnect(msg))
                return f.ShowDialog() == DialogResult.Retry;
        }
    }
}
