/*
 * An owner-drawn tab strip that paints each tab's text, an icon and a close glyph, and closes the
 * tab whose glyph is clicked. Drawing a tab stores its glyph rectangle in the page's Tag, and
 * mouse-down hit-tests those Tags. A tab therefore has to be painted before it can be closed this
 * way. A "+" button is placed on the parent and raises NewTabRequested. Removing the last tab
 * exits the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Image = System.Drawing.Image;



namespace SurfSphere
{
    public class BrowserTabControl : TabControl
    {
        public Image DefaultIcon { get; set; }

        public event EventHandler NewTabRequested;

        public BrowserTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;

            Button newTabButton = new Button();
            newTabButton.Text = "+";
            newTabButton.FlatStyle = FlatStyle.Flat;
            newTabButton.FlatAppearance.BorderSize = 0;
            newTabButton.Click += (sender, e) =>
            {
                NewTabRequested?.Invoke(this, EventArgs.Empty);
            };
            // A TabControl holds only TabPages: the button stands beside it, over the tab strip's end.
            newTabButton.Size = new Size(24, 20);
            // The button joins whichever parent the control gets and is brought to the front so it
            // sits over the tab strip.
            ParentChanged += (sender, e) => { Parent?.Controls.Add(newTabButton); newTabButton.BringToFront(); };
            // Right and Top are in the parent's coordinates, the same ones the button uses, so it
            // stays pinned to this control's top-right corner.
            Layout += (sender, e) => newTabButton.Location = new Point(Right - newTabButton.Width, Top);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            if (e.Index < 0 || e.Index >= TabCount)
                return;

            e.Graphics.DrawString(TabPages[e.Index].Text, Font, Brushes.Black, e.Bounds.Left + 3, e.Bounds.Top + 3);

            // Draw icon
            Image icon = GetTabIcon(e.Index);
            if (icon != null)
            {
                // The icon sits left of the close glyph. For a tab whose right edge is 100 and a
                // 16-pixel icon, the icon starts at x = 66, and the glyph starts at x = 85.
                e.Graphics.DrawImage(icon, new Point(e.Bounds.Right - icon.Width - 18, e.Bounds.Top + 3));
            }

            // Draw close button
            Rectangle closeButtonBounds = new Rectangle(e.Bounds.Right - 15, e.Bounds.Top + 3, 12, 12);
            ControlPaint.DrawCaptionButton(e.Graphics, closeButtonBounds, CaptionButton.Close, ButtonState.Flat);
            // This overwrites any other use of the page's Tag.
            TabPages[e.Index].Tag = closeButtonBounds;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            for (int i = 0; i < TabCount; i++)
            {
                if (TabPages[i].Tag is Rectangle rect && rect.Contains(e.Location))
                {
                    // Only the first hit is removed, and the loop stops because removal shifts the
                    // later indices.
                    TabPages.RemoveAt(i);
                    break;
                }
            }

            // Close the application if there are no more tabs
            if (TabCount == 0)
            {
                Application.Exit();
            }
        }

        private Image GetTabIcon(int index)
        {
            // Every tab gets the same DefaultIcon, and when it is null no icon is drawn.
            return DefaultIcon;
        }
    }
}
