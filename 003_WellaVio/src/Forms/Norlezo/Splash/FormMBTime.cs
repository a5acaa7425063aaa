using System;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Forms.NewForms;

namespace WellaVio.Forms.Norlezo
{
    /// <summary>
    /// A message that closes itself after a number of seconds.
    /// </summary>
    public class FormMBTime : Dialog
    {
        private readonly Timer _timer = new Timer();

        public FormMBTime(string title, string msg, int time)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 130);
            Controls.Add(new Label { Name = "lblMsg", Text = msg, Location = new Point(12, 12), Size = new Size(356, 70) });
            Button ok = new Button { Name = "btnOk", Text = "Ok", DialogResult = DialogResult.OK, Location = new Point(293, 95) };
            Controls.Add(ok);
            AcceptButton = ok;
            _timer.Interval = Math.Max(time, 1) * 1000;
            _timer.Tick += (s, e) => { _timer.Stop(); DialogResult = DialogResult.Cancel; };
            Shown += (s, e) => _timer.Start();
            FormClosed += (s, e) => _timer.Dispose();
        }

        /// <summary>
        /// Shows the message for time seconds: true when the user closed it with Ok, false when it
        /// closed itself.
        /// </summary>
        public static bool Run(string title, string msg, int time)
        {
            using (FormMBTime f = new FormMBTime(title, msg, time))
                return f.ShowDialog() == DialogResult.OK;
        }
    }
}
