/*
 * Drives two WinForms controls on real, shown forms. The first test clicks a tab's close box and
 * its "+" button, counting NewTabRequested. The second moves focus in and out of a search box and
 * checks its placeholder text, its colours and its painted border. Each form is shown, and
 * messages are pumped with Application.DoEvents before each check, so handle creation, painting
 * and focus changes have taken effect.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SurfSphere;
using Xunit;

namespace WellaVio.Tests
{
    public class SurfSphereTests
    {
        [Fact]
        public void CloseBoxRemovesItsTabAndPlusAsksForANewTab()
        {
            using (Form form = new Form { Size = new Size(400, 300) })
            {
                BrowserTabControl tabs = new BrowserTabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add("first");
                tabs.TabPages.Add("second");
                form.Controls.Add(tabs);
                int requests = 0;
                tabs.NewTabRequested += (s, e) => requests++;
                form.Show();
                tabs.Refresh();
                Application.DoEvents();

                // The close-box rectangle is read from the first tab's Tag, which is why the form
                // is shown, refreshed and its messages pumped beforehand.
                Rectangle close = (Rectangle)tabs.TabPages[0].Tag;
                // OnMouseDown is protected on Control, so reflection raises it directly. The point
                // lies 2 pixels inside the box: a box at (100,4) is clicked at (102,6).
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, close.X + 2, close.Y + 2, 0) });
                Assert.Equal(new[] { "second" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));

                // The plus button is searched among the form's direct children, not inside the tab
                // control, and is picked out by its text.
                Button plus = form.Controls.OfType<Button>().Single(b => b.Text == "+");
                plus.PerformClick();
                Assert.Equal(1, requests);
            }
        }

        [Fact]
        public void SearchBoxShowsPlaceholderUntilFocusedAndRestoresItWhenLeftEmpty()
        {
            using (Form form = new Form())
            {
                input search = new input();
                TextBox other = new TextBox { Top = 40 };
                form.Controls.Add(other);
                form.Controls.Add(search);
                form.Show();
                Application.DoEvents();
                Assert.Equal("Pesquisar...", search.Text);

                // Focus changes are processed only once DoEvents pumps the messages. Gaining focus
                // clears the placeholder and turns the text black.
                search.Focus();
                Application.DoEvents();
                Assert.Equal("", search.Text);
                Assert.Equal(Color.Black, search.ForeColor);

                // Moving focus to the other text box leaves search empty, so the placeholder and
                // the gray colour come back.
                other.Focus();
                Application.DoEvents();
                Assert.Equal("Pesquisar...", search.Text);
                Assert.Equal(Color.Gray, search.ForeColor);

                // The gray border stands on the control's edge once it has painted.
                search.Refresh();
                Application.DoEvents();
                using (Bitmap screen = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(screen))
                {
                    // CopyFromScreen reads what is actually drawn at the middle of the top edge,
                    // so the form must be on screen and uncovered for this pixel to match.
                    Point corner = search.PointToScreen(new Point(search.Width / 2, 0));
                    g.CopyFromScreen(corner, Point.Empty, new Size(1, 1));
                    Assert.Equal(Color.LightGray.ToArgb(), screen.GetPixel(0, 0).ToArgb());
                }
            }
        }
    }
}
