using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WellaVio.Forms.Msgboxs
{
    public enum MsgType { Information, Question, Warning, Error, Critical, Wait }

    /// <summary>
    /// The application's message box: an icon for the type, the text and the buttons named by
    /// the MsgBots flags (Ok | Cancel ...). The first button is the default unless NoDef is set.
    /// </summary>
    public class MsgBox : Form
    {
        private readonly FlowLayoutPanel bots = new FlowLayoutPanel();

        private MsgBox(MsgType type, string text, int buttons)
        {
            Text = type == MsgType.Wait ? "" : type.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 150);
            Controls.Add(new PictureBox { Image = GetIcon(type).ToBitmap(), Location = new Point(14, 20), Size = new Size(32, 32) });
            Controls.Add(new Label { Name = "lblText", Text = text, Location = new Point(60, 14), Size = new Size(346, 80) });
            bots.FlowDirection = FlowDirection.RightToLeft;
            bots.Dock = DockStyle.Bottom;
            bots.Height = 40;
            Controls.Add(bots);
            AddButtons(buttons);
        }

        static Icon GetIcon(MsgType type)
        {
            switch (type)
            {
                case MsgType.Error:
                case MsgType.Critical: return SystemIcons.Error;
                case MsgType.Warning: return SystemIcons.Warning;
                case MsgType.Question: return SystemIcons.Question;
                default: return SystemIcons.Information;
            }
        }

        void AddButtons(int buttons)
        {
            var all = new[] {
                new KeyValuePair<int, DialogResult>(MsgBots.Ok, DialogResult.OK),
                new KeyValuePair<int, DialogResult>(MsgBots.Yes, DialogResult.Yes),
                new KeyValuePair<int, DialogResult>(MsgBots.No, DialogResult.No),
                new KeyValuePair<int, DialogResult>(MsgBots.Abort, DialogResult.Abort),
                new KeyValuePair<int, DialogResult>(MsgBots.Retry, DialogResult.Retry),
                new KeyValuePair<int, DialogResult>(MsgBots.Ignore, DialogResult.Ignore),
                new KeyValuePair<int, DialogResult>(MsgBots.Cancel, DialogResult.Cancel),
                new KeyValuePair<int, DialogResult>(MsgBots.Help, DialogResult.None) };
            var added = new List<Button>();
            foreach (var b in all)
            {
                if ((buttons & b.Key) == 0) continue;
                var bot = new Button { Text = b.Key == MsgBots.Help ? "Help" : b.Value.ToString(), DialogResult = b.Value };
                if (b.Key == MsgBots.Help)
                    bot.Click += (s, e) => OnHelpRequested(new HelpEventArgs(MousePosition));
                added.Add(bot);
            }
            // RightToLeft flow: add in reverse so the buttons read left to right in table order.
            for (int i = added.Count - 1; i >= 0; i--)
                bots.Controls.Add(added[i]);
            if (added.Count > 0 && (buttons & MsgBots.NoDef) == 0)
                AcceptButton = added[0];
            if (added.Exists(b => b.DialogResult == DialogResult.Cancel))
                CancelButton = added.Find(b => b.DialogResult == DialogResult.Cancel);
        }

        /// <summary>
        /// Shows the message modally and returns the button chosen.
        /// </summary>
        public static DialogResult Go(MsgType type, string text, int buttons)
        {
            using (var f = new MsgBox(type, text, buttons))
                return f.ShowDialog();
        }

        /// <summary>
        /// Shows the message and returns at once; the caller closes the form it gets back
        /// (buttons 0 gives a box with no buttons, e.g. a "please wait").
        /// </summary>
        public static Form GoNoModal(MsgType type, string text, int buttons)
        {
            var f = new MsgBox(type, text, buttons) { TopMost = true };
            f.Show();
            f.Refresh();
            return f;
        }
    }

    /// <summary>
    /// Lists several errors under one title.
    /// </summary>
    public class MsgBoxError : Form
    {
        private MsgBoxError(string title, List<string> errors)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 260);
            var list = new ListBox { Name = "lstErrors", Dock = DockStyle.Fill, HorizontalScrollbar = true };
            list.Items.AddRange(errors.ToArray());
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static DialogResult Go(string title, List<string> errors)
        {
            using (var f = new MsgBoxError(title, errors))
                return f.ShowDialog();
        }
    }
}
