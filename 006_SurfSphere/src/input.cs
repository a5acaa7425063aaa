/*
 * A borderless TextBox that shows the gray hint "Pesquisar..." while empty, clears it on focus and
 * restores it on losing focus. It paints a light gray border after each system repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SurfSphere
{
    public class input : TextBox
    {
        public input()
        {
            // Removing the native border leaves only the drawn one visible.
            this.BorderStyle = BorderStyle.None;
            this.Font = new Font("Segoe UI", 12);
            this.ForeColor = Color.Gray;
            this.Text = "Pesquisar...";
            this.GotFocus += new EventHandler(TextBox_GotFocus);
            this.LostFocus += new EventHandler(TextBox_LostFocus);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Color.LightGray, 1))
            {
                // DrawRectangle covers width + 1 pixels, so Width - 1 keeps the right and bottom
                // edges inside the control.
                e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // A TextBox paints itself and never raises OnPaint: raise it after each WM_PAINT.
            if (m.Msg == 0x000F)
                using (Graphics g = CreateGraphics())
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            // Typed text that equals the hint is also treated as the hint and cleared.
            if (this.Text == "Pesquisar...")
            {
                this.Text = "";
                this.ForeColor = Color.Black;
            }
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty and is replaced by the hint.
            if (string.IsNullOrWhiteSpace(this.Text))
            {
                this.Text = "Pesquisar...";
                this.ForeColor = Color.Gray;
            }
        }
    }
}
