/*
 * These xUnit tests drive the application's WinForms controls the way a user does and check the
 * text, values and events that result. Each test builds a small form with `Show` and feeds it
 * input in one of three ways: reflected `WndProc` calls for keys, protected `On...` handlers via
 * `Raise` for mouse and focus, and `PerformClick` on buttons. `Pump` runs the message loop so
 * timers and background searches can finish before an assertion. For calls that block on a modal
 * window, `OnNextDialog` must be armed first; its UI-thread timer then acts on the new window from
 * inside that window's own message loop. Small model types at the top supply the properties, lists
 * and entity stubs that the grids, combos and commands bind to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WellaVio.Forms.Common;
using WellaVio.Forms.Data;
using WellaVio.Forms.GLOBAL;
using WellaVio.Forms.GridCilumns;
using WellaVio.Forms.Keyboards;
using WellaVio.Forms.Msgboxs;
using WellaVio.Forms.NewForms;
using WellaVio.Forms.NewForms.CommonControls;
using WellaVio.Forms.NewForms.CommonForms;
using WellaVio.Data;
using WellaVio.Types.Enums;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// Underscored member names; the combo test expects them shown as spaced, capitalised words.
    /// </summary>
    public enum Colour { Light_blue, Dark_red, Green }

    /// <summary>
    /// Binding target for the combo test; its default value decides the item the combo first shows
    /// as selected.
    /// </summary>
    public class Paint
    {
        public Colour Colour { get; set; } = Colour.Dark_red;
    }

    /// <summary>
    /// Row type shared by grids, sortable lists, commands and list helpers; its public properties
    /// are what those components read through reflection or descriptors.
    /// </summary>
    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public decimal Balance { get; set; }
        public Color Tint { get; set; }
        public long ClientID { get; set; }
        public Person() { }
        public Person(string name, int age) { Name = name; Age = age; }
        /// <summary>
        /// Fixed text that the delete-errors test expects after each name it lists.
        /// </summary>
        public string ErrorMsg() => "in use";
    }

    public class Client : IDBEntityBase
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public Client() { }
        public Client(long id, string name) { ID = id; Name = name; }
        public string DisplayName => Name;
        public string ErrorMsg() => "";
        public bool Select(long id) => id == ID;
        public long Insert() => ID;
        public bool Update() => true;
        public IDBEntityListBase GetListInstance() => new ClientList();
        /// <summary>
        /// Parsing gives a new client with ID 0 and the given text as its name.
        /// </summary>
        public object Parse(string value) => new Client(0, value);
        public string GetString() => Name;
    }

    /// <summary>
    /// List whose `SelectAll` loads nothing, so it only ever holds items added in code.
    /// </summary>
    public class ClientList : List<Client>, IDBEntityListBase
    {
        public Type ItemType => typeof(Client);
        public void SelectAll() { }
        /// <summary>
        /// The property name is ignored: the lambda binds to `List&lt;Client&gt;.Sort(Comparison)`,
        /// so the order is always by `Name`, using culture-aware `string.Compare`.
        /// </summary>
        public void Sort(string propertyName) => Sort((a, b) => string.Compare(a.Name, b.Name));
    }

    /// <summary>
    /// The default of 2 means a bound combo starts on the client whose ID is 2; tests also wait for
    /// a change from 2 to detect unwanted writes.
    /// </summary>
    public class Sale
    {
        public long ClientID { get; set; } = 2;
    }

    /// <summary>An application whose security refuses the keys in Denied.</summary>
    public class SecuredApp : TestApp
    {
        /// <summary>
        /// Matched with `List.Contains`, so keys must match exactly, including case.
        /// </summary>
        public readonly List<string> Denied = new List<string>();
        /// <summary>
        /// The action type is not consulted; any name not in `Denied` passes.
        /// </summary>
        public override SecurityResult CheckSecurity(ActionType actionType, string ActionName) =>
            Denied.Contains(ActionName) ? SecurityResult.ErrorDisable("denied") : SecurityResult.NewOk();
    }

    /// <summary>
    /// Wrapper that commands receive instead of a `Person`; `Convert` hands back the wrapped object
    /// so the command runs on it.
    /// </summary>
    public class Row : ICanBeConverted
    {
        public Person Person;
        public object Convert() => Person;
    }

    /// <summary>
    /// Placed in a named xUnit collection, so it never runs in parallel with the other tests of
    /// that collection.
    /// </summary>
    [Collection("bgApplicationBase")]
    public class ControlsAppTests
    {
        [Fact]
        public void C9_CommandsAndButtonsObeyTheApplicationsSecurity()
        {
            var app = new SecuredApp();
            // Only the delete key is denied; the edit key passes security, so `rename` is limited
            // only by its `CanRun`.
            app.Denied.Add("Clients.Delete");
            var delete = new Command<Person> { KEY = "Clients.Delete", Name = "Delete", Method = p => true };
            // The assignment expression yields the uppercased name, so `Method` reports success
            // whenever that name is non-empty.
            var rename = new Command<Person> { KEY = "Clients.Edit", Name = "Rename", CanRun = p => p.Age >= 18, Method = p => (p.Name = p.Name.ToUpper()) != "" };
            var ana = new Person("Ana", 40);
            Assert.False(delete.CheckCanRun(ana));
            Assert.False(delete.CheckVisivel(ana));
            Assert.False(delete.Available);
            // Passed a wrapper: the test expects it converted to the 40-year-old person, for whom
            // `CanRun` holds.
            Assert.True(rename.CheckCanRun(new Row { Person = ana }));
            Assert.False(rename.CheckCanRun(new Person("Zé", 7)));
            // With null, the `CanRun` lambda could not read `Age`; the test expects false rather
            // than an exception.
            Assert.False(rename.CheckCanRun(null));
            Assert.True(rename.Execute(new Row { Person = ana }).Ok);
            Assert.Equal("ANA", ana.Name);
            var fails = new Command<Person> { Name = "Print", Method = p => false };
            // The expected failure text is the resource prefix, a space, the command `Name` and a
            // full stop; no `KEY` is set, so only the method's false result causes it.
            Assert.Equal(WellaVio.Strings.bgResources.Error_to + " Print.", fails.Execute(null).Message);

            var denied = new bgButton { CheckPermission = true, CommandKey = "Clients.Delete" };
            // Command ID 0 is not denied; `Top` 40 keeps it from overlapping the first button on
            // the test form.
            var login = new bgButton { CheckPermission = true, CommandID = 0, Top = 40 };
            using (ControlsTests.Show(denied, login))
            {
                Assert.False(denied.Enabled);
                // Forcing `Enabled` back on is expected to be overridden by the denied permission.
                denied.Enabled = true;
                Assert.False(denied.Enabled);
                Assert.True(login.Enabled);
            }
        }
    }

    /// <summary>Drives the 002 controls the way a user does: window key messages, clicks, mouse events.</summary>
    public class ControlsTests
    {
        /// <summary>
        /// Standard Win32 message codes for a key press and for a typed character.
        /// </summary>
        const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102;
        /// <summary>
        /// `WndProc` is protected, so it is reached through reflection; `MethodInfo.Invoke` on this
        /// virtual method runs the most derived override, i.e. the control's own handling.
        /// </summary>
        static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Sends the characters as a keyboard does (WM_CHAR).</summary>
        internal static void Type(Control c, string text)
        {
            // Each character goes as `wParam` with a zero `lParam`. Reading `c.Handle` creates the
            // handle if needed, and the direct call is synchronous, so the text is in place when
            // `Type` returns. Characters go in at the caret, so repeated calls append.
            foreach (char ch in text)
                WndProc.Invoke(c, new object[] { Message.Create(c.Handle, WM_CHAR, (IntPtr)ch, IntPtr.Zero) });
        }

        /// <summary>
        /// Sends only the key-down, with the key code as `wParam`; no key-up or character message
        /// follows.
        /// </summary>
        static void Press(Control c, Keys key) =>
            WndProc.Invoke(c, new object[] { Message.Create(c.Handle, WM_KEYDOWN, (IntPtr)(int)key, IntPtr.Zero) });

        /// <summary>
        /// The handler is looked up by name on the runtime type, with a single event-args argument,
        /// e.g. `"OnMouseClick"`.
        /// </summary>
        static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });

        /// <summary>
        /// Runs queued messages in 10 ms steps until `ms` have passed or `until` returns true. A
        /// timeout returns silently, so the assertion that follows reports it. With no condition
        /// the full time always elapses; e.g. `Pump(1500)` lets a delayed-search timer fire.
        /// </summary>
        internal static void Pump(int ms, Func<bool> until = null)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end && (until == null || !until()))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Controls keep their own `Top` offsets on a 520×460 client area. `DoEvents` lets handles
        /// and layout settle. Callers wrap the result in `using`, so disposal closes the form after
        /// the test.
        /// </summary>
        internal static Form Show(params Control[] controls)
        {
            var f = new Form { ClientSize = new Size(520, 460) };
            f.Controls.AddRange(controls);
            f.Show();
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// Depth-first, parent-before-children list of every descendant, without `c` itself.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// `Single` throws when zero or several matches exist; requiring a visible parent keeps
        /// buttons on hidden panels out of the match.
        /// </summary>
        static Button Key(Control pad, string text) => All(pad).OfType<Button>().Single(b => b.Text == text && b.Parent.Visible);

        /// <summary>True when something darker than the background was painted.</summary>
        static bool Drawn(Control c)
        {
            // Renders the control off-screen and scans pixels column by column, returning at the
            // first one with brightness under 0.3.
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.3f) return true;
            }
            return false;
        }

        /// <summary>Acts on the next modal window the call under test opens, as a user would.</summary>
        internal static void OnNextDialog(Action<Form> act)
        {
            // A WinForms timer ticks on the UI thread, so it still fires while the modal call
            // under test runs its own message loop.
            var t = new System.Windows.Forms.Timer { Interval = 100 };
            // Forms open before scheduling are excluded, so only a window opened afterwards is
            // acted on.
            var before = Application.OpenForms.Cast<Form>().ToList();
            t.Tick += (s, e) =>
            {
                // Takes the most recently opened visible new form; ticks before it appears simply
                // return.
                var dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => !before.Contains(f) && f.Visible);
                if (dlg == null) return;
                // Stopped and disposed before `act` runs, because `act` may pump messages and
                // would otherwise re-enter on the next tick.
                t.Stop();
                t.Dispose();
                // Closing in `finally` makes the modal call return even if `act` fails or leaves
                // the window open.
                try { act(dlg); }
                finally { if (dlg.Visible) dlg.Close(); }
            };
            t.Start();
        }

        [Fact]
        public void C1_TextBoxesKeepTypedValuesOfTheirType()
        {
            // The expected texts use a comma for decimals and a dot for thousands, following the
            // formatting these boxes apply.
            var dec = new bgTextBox { DataType = bgTextBox.DataTypes._decimal };
            var num = new bgTextBox { DataType = bgTextBox.DataTypes._int, Top = 30 };
            var big = new bgTextBox { DataType = bgTextBox.DataTypes._long, Top = 60 };
            var hour = new bgTextBox { DataType = bgTextBox.DataTypes._dateTime, Top = 90 };
            var txt = new bgTextBox { Top = 120 };
            var pin = new CTextBox { OnlyNumbers = true, Top = 150 };
            var dbl = new bgTextBox { DataType = bgTextBox.DataTypes._double, Top = 180 };
            using (Show(dec, num, big, hour, txt, pin, dbl))
            {
                dec.Focus();
                Type(dec, "12,5");
                // The decimal box pads to two places: 12,5 becomes 12,50.
                Assert.Equal("12,50", dec.Text);
                Type(num, "007");
                // Leading zeros are dropped: 007 becomes 7.
                Assert.Equal("7", num.Text);
                Type(big, "12345678901");
                // Eleven digits are beyond the `int` range but must be accepted by the long box.
                Assert.Equal("12345678901", big.Text);
                hour.Focus();
                Type(hour, "09");
                // After the two hour digits, Right moves the caret to the minutes part, which 30
                // then fills.
                Press(hour, Keys.Right);
                Type(hour, "30");
                Assert.Equal("09:30", hour.Text);
                int fired = 0;
                txt.OnSearchDelay += () => fired++;
                Type(txt, "abc");
                Assert.Equal("abc", txt.Text);
                Pump(1500);
                // The delayed search fires once after typing stops, not once per character.
                Assert.Equal(1, fired);
                Type(pin, "1a2");
                // Only digits are accepted, so the letter between 1 and 2 is discarded.
                Assert.Equal("12", pin.Text);
                dbl.Focus();
                Type(dbl, "1234,5");
                // Double boxes add a thousands separator and two decimals: 1234,5 becomes
                // 1.234,50.
                Assert.Equal("1.234,50", dbl.Text);
            }
        }

        [Fact]
        public void TypedBoxesRaiseTheSearchDelayAndDeleteOnlyTheirDecimals()
        {
            var num = new bgTextBox { DataType = bgTextBox.DataTypes._int };
            var one = new bgTextBox { DecimalPlaces = 1, DataType = bgTextBox.DataTypes._decimal, Top = 30 };
            using (Show(num, one))
            {
                int fired = 0;
                num.OnSearchDelay += () => fired++;
                num.Focus();
                Type(num, "12");
                Pump(1500);
                Assert.Equal(1, fired);
                one.Focus();
                Type(one, "12,3");
                Assert.Equal("12,3", one.Text);
                // With one decimal place, Delete is expected to remove only the decimal part,
                // leaving the whole number.
                Press(one, Keys.Delete);
                Assert.Equal("12", one.Text);
            }
        }

        [Fact]
        public void DecimalBoxKeepsALeadingZeroDecimalAndKeepsDecimalsWhenTheWholePartChanges()
        {
            var box = new bgTextBox { DataType = bgTextBox.DataTypes._decimal };
            using (Show(box))
            {
                box.Focus();
                Type(box, "1,05");
                // The zero after the comma is kept, so 1,05 does not collapse to 1,5.
                Assert.Equal("1,05", box.Text);
                Press(box, Keys.Left);
                Type(box, "2");
                // Left moves the caret into the whole part; the 2 goes before the 1 and the
                // decimals survive.
                Assert.Equal("12,05", box.Text);
            }
        }

        [Fact]
        public void C2_PinKeyboardTakesFourDigitsShowsStarsAndAnswers()
        {
            var pad = new PinKeyboard();
            using (Show(pad))
            {
                int ok = 0, cancel = 0;
                pad.OnOk += s => ok++;
                pad.OnCancel += s => cancel++;
                // Five digits are pressed, but only four are kept.
                foreach (char d in "12345") Key(pad, d.ToString()).PerformClick();
                Assert.Equal("1234", pad.Valor);
                Label display = All(pad).OfType<Label>().Single();
                // The display masks each kept digit with a star, separated by spaces.
                Assert.Equal("* * * *", display.Text);
                Assert.True(Drawn(display));
                Key(pad, "C").PerformClick();
                Assert.Equal("", pad.Valor);
                // OK and Esc each raise their event exactly once, even though C has emptied the
                // value.
                Key(pad, "OK").PerformClick();
                Key(pad, "Esc").PerformClick();
                Assert.Equal(new[] { 1, 1 }, new[] { ok, cancel });
            }
        }

        [Fact]
        public void C3_MoneyKeyboardTypesAmountsAddsCoinsAndAnswers()
        {
            var pad = new MoneyKeyboard();
            using (Show(pad))
            {
                int ok = 0, cancel = 0;
                pad.OnOk += s => ok++;
                pad.OnCancel += s => cancel++;
                Label display = All(pad).OfType<Label>().Single();
                // Keys build the amount as typed: 1, 2, point, 5 gives 12.5.
                foreach (string k in new[] { "1", "2", ".", "5" }) Key(pad, k).PerformClick();
                Assert.Equal(12.5m, pad.Valor);
                Assert.Equal(bgConv.ToStr(12.5m), display.Text);
                Assert.True(Drawn(display));
                // Backspace removes the last decimal digit: 12.5 becomes 12.
                Key(pad, "<").PerformClick();
                Assert.Equal(12m, pad.Valor);
                // Typed on a key that has the focus; backspace left the decimal part active.
                Type(Key(pad, "9"), "3");
                Assert.Equal(12.3m, pad.Valor);
                Key(pad, "C").PerformClick();
                Assert.Equal(0m, pad.Valor);

                Key(pad, "€").PerformClick();
                Key(pad, "20").PerformClick();
                Key(pad, "0.50").PerformClick();
                Key(pad, "0.50").PerformClick();
                // Starting from 0 after C: 20 + 0.50 + 0.50 = 21.
                Assert.Equal(21m, pad.Valor);
                // A coin that would take the amount past 999.99 leaves it as it was.
                Key(pad, "C").PerformClick();
                // 19×50 = 950, +20+20 = 990, +5 = 995, +2+2 = 999, +0.50 = 999.50; the last 0.50
                // would make 1000.00, so 999.5 is expected.
                foreach (string k in Enumerable.Repeat("50", 19).Concat(new[] { "20", "20", "5", "2", "2", "0.50", "0.50" })) Key(pad, k).PerformClick();
                Assert.Equal(999.5m, pad.Valor);
                Key(pad, "OK").PerformClick();
                Key(pad, "Esc").PerformClick();
                Key(pad, "123").PerformClick();
                // After OK and Esc, the value is expected back at 0 once the 123 key is clicked.
                Assert.Equal(0m, pad.Valor);
                Assert.Equal(new[] { 1, 1 }, new[] { ok, cancel });
            }
        }

        [Fact]
        public void C4_MonthCalendarSelectsADayAShiftRangeAndTurnsMonths()
        {
            var cal = new bgMonthCalendar();
            using (Show(cal))
            {
                int changed = 0;
                cal.DateChanged += (s, e) => changed++;
                cal.SetDate(new DateTime(2024, 3, 15));
                cal.Refresh();
                // March 2024 starts on a Friday: the grid opens on Monday 26 February.
                Action<int, int> click = (col, row) => Raise(cal, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 27 * col + 10, 17 * row + 60, 0));
                click(2, 3);
                Assert.Equal(new DateTime(2024, 3, 20), cal.DateStart);
                // Shift is sent both as the key and as a modifier, so the next click extends the
                // range; the key-up afterwards ends it.
                Raise(cal, "OnKeyDown", new KeyEventArgs(Keys.ShiftKey | Keys.Shift));
                // Cell 4×7+0 = 28 is the range end; the earlier click stays the start.
                click(0, 4);
                Raise(cal, "OnKeyUp", new KeyEventArgs(Keys.ShiftKey));
                Assert.Equal(new[] { new DateTime(2024, 3, 20), new DateTime(2024, 3, 25) }, new[] { cal.DateStart, cal.DateEnd });
                // A click in the header area is expected to turn to the next month, as the later
                // dates show.
                Raise(cal, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 170, 12, 0));
                cal.Refresh();
                // Cell 1×7+2 = 9 of the new month's grid; a plain click is expected to collapse
                // the range to one day.
                click(2, 1);
                Assert.Equal(new[] { new DateTime(2024, 4, 3), new DateTime(2024, 4, 3) }, new[] { cal.DateStart, cal.DateEnd });
                // Exactly four date changes are expected across the whole sequence.
                Assert.Equal(4, changed);
            }
        }

        [Fact]
        public void C5_SelectFileAndFolderKeepThePathWhenTheDialogIsCancelled()
        {
            var file = new bgSelectFile();
            var folder = new bgSelectFolder { Top = 40 };
            using (Show(file, folder))
            {
                string seen = null;
                file.OnFileChange += f => seen = f;
                // Typing into the inner text box raises `OnFileChange` with the text typed.
                Type(All(file).OfType<bgTextBox>().Single(), "/tmp/a.txt");
                Assert.Equal("/tmp/a.txt", seen);
                // Armed before the click because the browse dialog is modal and the click blocks
                // until it closes.
                OnNextDialog(d => d.DialogResult = DialogResult.Cancel);
                All(file).OfType<bgButton>().Single().PerformClick();
                Assert.Equal("/tmp/a.txt", file.FicheiroSeleccionado);

                Type(All(folder).OfType<bgTextBox>().Single(), "/tmp");
                // The test assumes `/tmp` exists on the machine running it.
                Assert.True(folder.FolderExists);
                OnNextDialog(d => d.DialogResult = DialogResult.Cancel);
                All(folder).OfType<bgButton>().Single().PerformClick();
                Assert.Equal("/tmp", folder.Folder);
                // `Type` appends at the caret, so the box now holds `/tmp` followed by this text,
                // a folder that does not exist.
                Type(All(folder).OfType<bgTextBox>().Single(), "/wellavio-new");
                Assert.False(folder.FolderExists);
                OnNextDialog(d => d.DialogResult = DialogResult.Cancel);
                All(folder).OfType<bgButton>().Single().PerformClick();
                // A cancelled dialog keeps the typed path even when the folder does not exist.
                Assert.Equal("/tmp/wellavio-new", folder.Folder);
            }
        }

        [Fact]
        public void C6_GridsFormatValuesFindTypedTextAndMarkColumns()
        {
            var people = new List<Person> { new Person("Ana", 40), new Person("Bruno", 7), new Person("Zé", 12), new Person("Mário", 33), new Person("Maria", 3) };
            people[0].Balance = 12.5m;
            people[0].Tint = Color.Red;
            var grid = new bgDataGridSearchSelectableCols { Dock = DockStyle.Fill, ReadOnly = true, DataSource = people };
            using (Show(grid))
            {
                int name = grid.Columns["Name"].Index;
                // Decimal cells are expected to use the shared `bgConv` formatting.
                Assert.Equal(bgConv.ToStr(12.5m), grid[grid.Columns["Balance"].Index, 0].FormattedValue);
                var tint = grid[grid.Columns["Tint"].Index, 0];
                // Colour cells show no text; the colour is painted as the cell background instead.
                Assert.Equal("", tint.FormattedValue);
                Assert.Equal(Color.Red, tint.Style.BackColor);

                grid.CurrentCell = grid[name, 0];
                // Typing with the Name column current starts a search on that column; the typed
                // text collects in `SearchBuffer`.
                Type(grid, "mar");
                Assert.Equal("mar", grid.SearchBuffer);
                // The search finishes asynchronously, so the loop waits for the current row to
                // reach index 3, the first expected match.
                Pump(3000, () => grid.CurrentCell.RowIndex == 3);
                Assert.Equal(3, grid.CurrentCell.RowIndex);
                grid.CurrentCell = grid[grid.Columns["Age"].Index, 0];
                // Escape clears the buffer before 3 starts a new search on the Age column, where
                // only the last row, aged 3, matches.
                Type(grid, "\u001b3");
                Pump(3000, () => grid.CurrentCell.RowIndex == 4);
                Assert.Equal(4, grid.CurrentCell.RowIndex);

                // Mono shows the header menu modally: the user's pick is made while it is open.
                string offered = null;
                // Queued with `BeginInvoke` so it runs once the header menu's loop is pumping. It
                // reads and clicks the first item, then hides the menu through its non-public
                // `Hide` so the raised header click can return.
                grid.BeginInvoke((MethodInvoker)(() =>
                {
                    offered = grid.ContextMenu.MenuItems[0].Text;
                    grid.ContextMenu.MenuItems[0].PerformClick();
                    typeof(ContextMenu).GetMethod("Hide", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.ContextMenu, null);
                }));
                Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(name, -1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)));
                Assert.Equal("Select", offered);
                // Choosing Select is expected to select exactly the clicked column.
                Assert.Equal(new[] { grid.Columns[name] }, grid.SelectedColumns);
            }
        }

        [Fact]
        public void GridSearchStopsTheEarlierSearchWhenANewOneStarts()
        {
            // 400 rows give the first search enough work to still be running when the second
            // starts.
            var grid = new bgDataGridSearch { Dock = DockStyle.Fill, ReadOnly = true, DataSource = Enumerable.Range(0, 400).Select(i => new Person("Ana" + i, i)).ToList() };
            var threads = new List<int>();
            var done = new List<int>();
            var second = new ManualResetEventSlim();
            // Each search reports from its own thread: a search's number is the order in which its
            // thread first reported, and `done` collects the numbers of searches that finished.
            WellaVio.Forms.Data.SearchGrid1.Searches._OnSearchItemFound seen = (index, found, records, finished) =>
            {
                int search;
                lock (threads)
                {
                    if (!threads.Contains(Thread.CurrentThread.ManagedThreadId)) threads.Add(Thread.CurrentThread.ManagedThreadId);
                    search = threads.IndexOf(Thread.CurrentThread.ManagedThreadId);
                    if (finished) done.Add(search);
                }
                // The first search holds its first find until the second search reports one.
                if (search > 0) second.Set();
                else if (!finished && found.Count == 1) second.Wait(2000);
            };
            // The event is static, so the handler is removed in `finally` to keep it from seeing
            // searches in other tests.
            WellaVio.Forms.Data.SearchGrid1.Searches.OnSearchItemFound += seen;
            try
            {
                using (Show(grid))
                {
                    grid.CurrentCell = grid[grid.Columns["Name"].Index, 0];
                    Type(grid, "a");
                    // Waits until the first search has reported at least once, so it is still
                    // running when the next input arrives.
                    Pump(3000, () => threads.Count > 0);
                    // Escape clears the buffer and the next letter starts a second search.
                    Type(grid, "\u001bn");
                    Pump(4000, () => done.Count == 2);
                    // Only search 1 is expected to finish; search 0, held on its first find, must
                    // have been stopped.
                    Assert.Equal(new[] { 1 }, done);
                }
            }
            finally { WellaVio.Forms.Data.SearchGrid1.Searches.OnSearchItemFound -= seen; }
        }

        [Fact]
        public void C7_SortableListSortsBothWaysFindsResetsSavesAndLoads()
        {
            var a = new SortableBindingList<Person>(new List<Person> { new Person("Bruno", 7), new Person("Ana", 40), new Person("Carla", 12) });
            var b = new SortableBindingList<Person>(new List<Person> { new Person("Zé", 1) });
            IBindingList list = a;
            PropertyDescriptor age = TypeDescriptor.GetProperties(typeof(Person))["Age"];
            // The first ascending sort on a property orders by age; repeating it on the same
            // property flips the order.
            list.ApplySort(age, ListSortDirection.Ascending);
            Assert.Equal(new[] { 7, 12, 40 }, a.Select(p => p.Age));
            list.ApplySort(age, ListSortDirection.Ascending);
            Assert.Equal(new[] { 40, 12, 7 }, a.Select(p => p.Age));
            // `Sort` with an explicit direction applies it as given, without toggling.
            a.Sort(TypeDescriptor.GetProperties(typeof(Person))["Name"], ListSortDirection.Descending);
            Assert.Equal(new[] { "Carla", "Bruno", "Ana" }, a.Select(p => p.Name));
            a.Sort(age, ListSortDirection.Descending);
            Assert.Equal(new[] { 40, 12, 7 }, a.Select(p => p.Age));

            // The property name is given in lower case and the value in upper case; the test
            // expects one match by case-insensitive text, with the list filtered down to it.
            a.Find("name", "AN");
            Assert.Equal(new[] { "Ana" }, a.Select(p => p.Name));
            MethodInfo reset = typeof(SortableBindingList<Person>).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Instance);
            // `Reset` is non-public; on the filtered list it restores all three rows, and on the
            // unfiltered one it keeps the content unchanged.
            reset.Invoke(a, null);
            Assert.Equal(3, a.Count);
            reset.Invoke(b, null);
            Assert.Equal(new[] { "Zé" }, b.Select(p => p.Name));

            // A fresh GUID in the name keeps parallel runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), "wellavio-sbl-" + Guid.NewGuid() + ".xml");
            a.Save(file);
            // Loading replaces the list's content with what was saved.
            b.Load(file);
            File.Delete(file);
            Assert.Equal(a.Select(p => p.Name), b.Select(p => p.Name));
            // The file is already deleted; loading a missing file is expected to leave the list
            // empty rather than throw.
            b.Load(file);
            Assert.Empty(b);
        }

        [Fact]
        public void C8_ComboShowsEnumNamesReadsAndWritesItsPropertyAndFindsTypedText()
        {
            var combo = new CComboBox(new Container());
            using (Show(combo))
            {
                var paint = new Paint();
                // Binding to an enum property fills the items from the enum and selects the
                // property's current value.
                combo.Bind<Colour>(paint, "Colour");
                Assert.Equal(new[] { "Light Blue", "Dark Red", "Green" }, combo.Items.Cast<object>().Select(combo.GetItemText));
                Assert.Equal("Dark Red", combo.GetItemText(combo.SelectedItem));
                // Changing the selection writes the chosen member back to the bound property.
                combo.SelectedIndex = 2;
                Assert.Equal(Colour.Green, paint.Colour);
                Type(combo, "li");
                // The typed-text search runs later, so the loop waits for the bound value to
                // change.
                Pump(2000, () => paint.Colour == Colour.Light_blue);
                Assert.Equal(Colour.Light_blue, paint.Colour);
                Assert.Equal(Colour.Light_blue, combo.GetSelected<Colour>());

                var sale = new Sale();
                // Binds to a list of clients using `ID` as the value and `Name` as the text.
                combo.Bind(sale, "ClientID", new List<Client> { new Client(1, "Bruno"), new Client(2, "Ana"), new Client(3, "Andre") }, "ID", "Name");
                // Two names start with these letters; the earlier one in list order has ID 2.
                Type(combo, "an");
                Pump(2000, () => sale.ClientID != 2);
                // Waiting for a change from 2 times out, confirming the first match was chosen and
                // the later one was not.
                Assert.Equal(2, sale.ClientID);
            }
        }

        [Fact]
        public void ComboNullEntryWritesAnEmptyValueAndSpeedButtonReloadsItsList()
        {
            var combo = new CComboBox(new Container()) { CanHaveNull = true, ConstrutorVazio = true };
            var speed = new CComboBoxSpeed { Top = 40 };
            using (Show(combo, speed))
            {
                var sale = new Sale();
                combo.Bind(sale, "ClientID", "Name", new ClientList { new Client(1, "Ana"), new Client(2, "Bruno") });
                // Allowing null adds one empty entry ahead of the two clients.
                Assert.Equal(3, combo.Items.Count);
                // The sale's default `ClientID` of 2 selects the matching client.
                Assert.Equal("Bruno", combo.Text);
                combo.SelectedIndex = 0;
                // The empty entry writes 0 to the bound `long` property.
                Assert.Equal(0, sale.ClientID);

                int loads = 0, clicks = 0;
                var other = new Sale();
                // The loader runs once at bind time, and the button runs it again plus the extra
                // action.
                speed.Bind(other, "ClientID", "Name", () => { loads++; return new ClientList { new Client(2, "Bruno"), new Client(3, "Carla") }; }, () => clicks++);
                Assert.Equal("Bruno", speed.ComboBox.Text);
                All(speed).OfType<CButton>().Single().PerformClick();
                Assert.Equal(new[] { 2, 1 }, new[] { loads, clicks });
                speed.ComboBox.SelectedIndex = 1;
                // Index 1 of the reloaded list is the client with ID 3; this list has no empty
                // entry.
                Assert.Equal(3, other.ClientID);
            }
        }

        [Fact]
        public void ComboMadeByTheDesignerFollowsItsParentsEnabledState()
        {
            var panel = new Panel();
            var combo = new CComboBox(new Container());
            panel.Controls.Add(combo);
            using (Show(panel))
            {
                // Disabling and then re-enabling the parent must leave the combo enabled again.
                panel.Enabled = false;
                panel.Enabled = true;
                Assert.True(combo.Enabled);
            }
        }

        [Fact]
        public void C10_AskSerialPortReturnsTheChosenPortOrNullOnCancel()
        {
            string chosen = null, question = null;
            // Armed before `ShowSerialPort`, which is modal and blocks until the window closes.
            OnNextDialog(d =>
            {
                question = All(d).OfType<CLabel>().Single().Text;
                var combo = All(d).OfType<CComboBox>().Single();
                // Typing and pumping past the combo's delay exercises its search; the pick is then
                // set directly to the last item.
                Type(combo, "x");
                Pump(1300);
                combo.SelectedIndex = combo.Items.Count - 1;
                chosen = (string)combo.SelectedItem;
                All(d).OfType<bgButton>().Single(b => b.Text == "Ok").PerformClick();
            });
            string port = AskSerialPort.ShowSerialPort("Which port?");
            Assert.Equal(chosen, port);
            Assert.Equal("Which port?", question);
            OnNextDialog(d => All(d).OfType<bgButton>().Single(b => b.Text == "Cancel").PerformClick());
            // Cancel is expected to return null.
            Assert.Null(AskSerialPort.ShowSerialPort("Which port?"));
            // OK as offered gives the first port there is.
            OnNextDialog(d => All(d).OfType<bgButton>().Single(b => b.Text == "Ok").PerformClick());
            // Ordinal ordering matches how the expected first port is computed here; with no ports
            // present both sides are null.
            Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().OrderBy(p => p, StringComparer.Ordinal).FirstOrDefault(), AskSerialPort.ShowSerialPort("Which port?"));
        }

        [Fact]
        public void C11_MessageBoxesAnswerWithTheButtonClickedAndDeleteErrorsListWhatStayed()
        {
            OnNextDialog(d => All(d).OfType<Button>().Single(b => b.Text == "No").PerformClick());
            // The modal box returns the `DialogResult` of the button clicked.
            Assert.Equal(DialogResult.No, MsgBox.Go(MsgType.Warning, "Delete?", MsgBots.Yes | MsgBots.No));

            // The non-modal wait box returns its open form at once and has no buttons, so the test
            // closes it itself.
            Form wait = MsgBox.GoNoModal(MsgType.Wait, "Please wait", 0);
            Assert.True(wait.Visible);
            Assert.Empty(All(wait).OfType<Button>());
            wait.Close();

            var a = new Person("Ana", 1);
            var b = new Person("Bruno", 2);
            var c = new Person("Carla", 3);
            string[] listed = null;
            OnNextDialog(d =>
            {
                listed = All(d).OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                All(d).OfType<Button>().Single().PerformClick();
            });
            // Rows in the second list are left out; each remaining one is shown as its name, a
            // dash, and its `ErrorMsg`.
            DeleteErrors.CheckErrors("Not deleted", "Name", new List<Person> { a, b, c }, new List<Person> { b });
            Assert.Equal(new[] { "Ana - in use", "Carla - in use" }, listed);

            string text = null;
            OnNextDialog(d =>
            {
                text = All(d).OfType<Label>().Single().Text;
                All(d).OfType<Button>().Single().PerformClick();
            });
            // With a single remaining row, the text appears in a label instead of a list box.
            DeleteErrors.CheckErrors("Not deleted", "Name", new List<Person> { a, b }, new List<Person> { b });
            Assert.Equal("Ana - in use", text);
        }

        [Fact]
        public void C12_SmallControlsDoTheirPart()
        {
            // `iconeSize` 16 is expected to scale the icon into a 16×16 button image.
            var auto = new CButton { AutoDisable = true, Icone = SystemIcons.Warning, iconeSize = 16 };
            bool enabledInClick = true;
            // Records whether the button was disabled while its own click ran.
            auto.Click += (s, e) => enabledInClick = auto.Enabled;
            var square = new bgButton { Formato = bgButton.Formatos.Quadrado_75 };
            var label = new CLabel(new Container()) { Text = "a long text that does not fit", Width = 40, Top = 100 };
            var tree = new bgTreeView { UseDefaultTreeSorter = true, Top = 130 };
            tree.Nodes.AddRange(new[] { new TreeNode("pear"), new TreeNode("apple") });
            var updown = new bgNumericUpDown { Maximum = 10, Top = 250 };
            using (Show(auto, square, label, tree, updown))
            {
                auto.PerformClick();
                Assert.False(enabledInClick);
                // `AutoDisable` turns the button off during the click and back on afterwards.
                Assert.True(auto.Enabled);
                Assert.Equal(new Size(16, 16), auto.Image.Size);
                Assert.Equal(new Size(75, 75), square.Size);
                // Text wider than the 40 px label is expected to be offered in full as its
                // tooltip.
                Assert.Equal(label.Text, label.LabelToolTip.GetToolTip(label));
                tree.Sort();
                Assert.Equal("apple", tree.Nodes[0].Text);
                updown.Text = "25";
                // Raising lost focus commits the typed 25, which is clamped to the maximum of 10.
                Raise(updown, "OnLostFocus", EventArgs.Empty);
                Assert.Equal(10, updown.Value);

                var item = new ListItem(new Person("Ana", 40), "Name", "Age");
                // `Display` reads the second argument's property and `Value` the third's.
                Assert.Equal(new object[] { "Ana", 40 }, new[] { item.Display, item.Value });
                var props = ListProperties.GetPropertiesFromListItem(new List<Person>()).Select(p => p.Name);
                // Properties come from the element type even for an empty list; the expected list
                // leaves out `Tint` and `ClientID`.
                Assert.Equal(new[] { "Name", "Age", "Balance" }, props);
                Assert.Equal(new[] { "Key", "Value" }, ListProperties.GetPropertiesFromListItem(new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>("a", 1) }).Select(p => p.Name));
                // An untyped `ArrayList` is expected to give the same properties, taken from its
                // element.
                Assert.Equal(props, ListProperties.GetPropertiesFromListItem(new System.Collections.ArrayList { new Person("Ana", 40) }).Select(p => p.Name));
                var column = new DataGridColumn("Age", "Years");
                Assert.Equal(new[] { "Age", "Years" }, new[] { column.PropertyName, column.Name });

                // A failed icon leaves the bitmaps that buttons already show intact.
                var broken = new Icon(SystemIcons.Question, 16, 16);
                broken.Dispose();
                // Using a disposed icon throws while building the button's image.
                Assert.ThrowsAny<Exception>(() => new CButton { Icone = broken });
                // The first button's already built image is still 16 pixels wide.
                Assert.Equal(16, auto.Image.Width);
            }
        }
    }
}
