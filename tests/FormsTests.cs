/*
 * Exercises the program's login, password, PIN, splash, user-picker, photo-card and grid forms
 * against the live database. Ui.Drive runs the code that shows a form on an STA thread of its own.
 * Each queued step goes, in order, to the next visible form it matches; message-box steps check
 * the box's text and close it. Tests create users with NewUser, which inserts a User and its
 * Operator, then reload the stored row or read the RegisterLogin records to check what the forms
 * wrote. Each test gets a new FormsApp, which becomes the running application whose form factories
 * and handlers are called.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using WellaVio.Applications;
using WellaVio.Business;
using WellaVio.Business.Config.Operators;
using WellaVio.Business.Users;
using WellaVio.Forms.Msgboxs;
using WellaVio.Forms.NewForms.Documents;
using WellaVio.Forms.Norlezo;
using WellaVio.Forms.Norlezo.Login;
using WellaVio.Norlezo.Business;
using WellaVio.Norlezo.Manager.Users.PIN;
using WellaVio.Strings;
using WellaVio.Types.Enums2;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// The desktop program (NorlezoAppBase) made the running application, as bgApplicationBase.Run
    /// makes it; its database is NORLEZODB of the App.config (MariaDB, 003_WellaVio/sql).
    /// </summary>
    public class FormsApp : NorlezoAppBase
    {
        /// <summary>
        /// Storing itself in _app makes this instance the application the forms and statics use;
        /// xUnit builds a new test class instance, and so a new FormsApp, for each test.
        /// </summary>
        public FormsApp() : base(ApplicationTypes.Gestor) { _app = this; }
    }

    /// <summary>
    /// Drives modal forms as a user would: each step waits for its form to be on screen (and free of
    /// a step still running on it), then acts on it. After 30 s whatever is open is closed and the
    /// test fails.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Searches every nested control by name; First throws when nothing matches, so a renamed
        /// control fails the test at once instead of acting on nothing.
        /// </summary>
        public static T Find<T>(this Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).First();

        /// <summary>
        /// Setting Text raises TextChanged as typing would, and that is what enables or disables
        /// the buttons the tests below check.
        /// </summary>
        public static void Type(this Control parent, string name, string text) => parent.Find<TextBox>(name).Text = text;

        public static void Press(this Control parent, string name) => parent.Find<Button>(name).PerformClick();

        /// <summary>
        /// A MsgBox is matched by its type, a standard MessageBox by the name of its form type.
        /// </summary>
        private static bool IsMessage(Form f) => f is MsgBox || f.GetType().Name == "MessageBoxForm";

        /// <summary>The text of a message box (MsgBox or MessageBox).</summary>
        public static string MessageText(Form box) => box is MsgBox ? box.Find<Label>("lblText").Text
            : (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);

        /// <summary>
        /// Pairs a type test with an action that casts to that type, so a step written for frmLogin
        /// fires only on a frmLogin and sees its controls typed.
        /// </summary>
        public static (Func<Form, bool>, Action<Form>) On<T>(Action<T> act) where T : Form => (f => f is T, f => act((T)f));

        /// <summary>A message box: its text is checked, then it is closed.</summary>
        public static (Func<Form, bool>, Action<Form>) Message(string text) => (IsMessage, f =>
        {
            // If this throws, the box is not closed: the failure is recorded, the forms stay open
            // until the 30 s timeout closes them, and then the test fails with "UI step failed".
            Assert.Equal(text, MessageText(f));
            f.Close();
        });

        /// <summary>
        /// On a thread of its own: an Application.Exit of an earlier test may have left a quit
        /// message for another thread's next message loop.
        /// </summary>
        public static R Drive<R>(Func<R> show, params (Func<Form, bool> match, Action<Form> act)[] steps)
        {
            // Written on the UI thread and read after Join, which makes those writes visible here.
            R result = default(R);
            Exception error = null;
            var ui = new System.Threading.Thread(() =>
            {
                try { result = DriveHere(show, steps); }
                catch (Exception ex) { error = ex; }
            });
            // Windows Forms dialogs need a single-threaded apartment.
            ui.SetApartmentState(System.Threading.ApartmentState.STA);
            ui.Start();
            // Blocks until show returns, after every step has run or the timeout has closed the
            // forms.
            ui.Join();
            // Rethrows on the test thread with the UI thread's original stack trace, so a failed
            // assertion points at its own line.
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        private static R DriveHere<R>(Func<R> show, (Func<Form, bool> match, Action<Form> act)[] steps)
        {
            // Only the head of the queue is matched against open forms, so steps run strictly in
            // the given order.
            var pending = new Queue<(Func<Form, bool> match, Action<Form> act)>(steps);
            // Forms whose step is still running. Without this set, the next tick could hand the
            // same form to the following step while the first one is still acting on it. The form
            // is removed when its step ends, so a later step can match it again, as the second
            // frmPasswordExpired step does.
            var handled = new HashSet<Form>();
            Exception failure = null;
            // One deadline for the whole drive, not one per step.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            // A Windows Forms Timer ticks on the thread's message loop, so it keeps ticking inside
            // the modal loop of any dialog that show opens.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (DateTime.Now > deadline)
                {
                    timer.Stop();
                    // Keeps the first step failure if there is one; otherwise it reports how many
                    // steps never ran, for example "2 steps left".
                    failure = failure ?? new TimeoutException(pending.Count + " steps left");
                    // Closes the newest forms first, so inner modal dialogs end before the forms
                    // that opened them. ToList copies OpenForms, which changes as forms close.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList()) f.Close();
                    return;
                }
                // Once every step is used, the timer idles until show returns.
                if (pending.Count == 0) return;
                // LastOrDefault takes the most recently opened match, which is the top dialog when
                // dialogs are stacked.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !handled.Contains(f) && pending.Peek().match(f));
                if (form == null) return;
                // The step runs from the message loop, not from the tick: a modal form it opens
                // leaves the timer free to drive that form.
                Action<Form> act = pending.Dequeue().act;
                // Marked before BeginInvoke, so ticks that come before the step runs skip this
                // form.
                handled.Add(form);
                form.BeginInvoke((Action)(() =>
                {
                    // An exception is stored, not thrown, so the message loop and the dialog keep
                    // running; only the first one is kept.
                    try { act(form); }
                    catch (Exception ex) { failure = failure ?? ex; }
                    finally { handled.Remove(form); }
                }));
            };
            // Started before show, because show blocks in the dialog's loop and from then on only
            // the timer can act.
            timer.Start();
            R result;
            // Returns the dialog's result once its forms are closed, either by the steps or by the
            // timeout.
            try { result = show(); }
            finally { timer.Stop(); timer.Dispose(); }
            // A step failure or a timeout counts before the result.
            if (failure != null) throw new Exception("UI step failed", failure);
            // Steps left over mean the flow ended early, for example a dialog that closed before
            // its expected message box appeared.
            Assert.Empty(pending);
            return result;
        }
    }

    /// <summary>
    /// Joins the one-test-at-a-time collection, as these forms share the application's statics and
    /// the database.
    /// </summary>
    [Collection("bgApplicationBase")]
    public class FormsTests
    {
        /// <summary>
        /// One tick count per test run, appended to logins and names so that each run inserts users
        /// that don't clash with rows earlier runs left in the database.
        /// </summary>
        private static readonly string Stamp = DateTime.Now.Ticks.ToString();
        private readonly FormsApp app = new FormsApp();

        /// <summary>
        /// The password is stored encoded, as the application encodes it. The change date is set
        /// back daysSinceChange days so that expiry can be forced; for example, 181 passes the
        /// 180-day limit. The Operator row links to the user, and postoFilter turns on its terminal
        /// filter.
        /// </summary>
        internal static User NewUser(string login, string password, int daysSinceChange = 0, bool postoFilter = false)
        {
            var user = new User(NorlezoAppBase.Database)
            {
                Login = login + Stamp, Name = "Name " + login + Stamp,
                Password = bgConv.EncodePasswords(password), DataAlteracaoPassword = NorlezoAppBase.Now.AddDays(-daysSinceChange),
            };
            // Inserted first, so the user has the ID that the Operator row refers to.
            user.Insert();
            new Operator(NorlezoAppBase.Database) { User = user, PostoFilterActive = postoFilter }.Insert();
            return user;
        }

        /// <summary>
        /// Selects a fresh copy by ID, so assertions see what the forms stored rather than the
        /// test's own object.
        /// </summary>
        private static User Reload(User user)
        {
            var u = new User(NorlezoAppBase.Database);
            Assert.True(u.Select(user.ID));
            return u;
        }

        /// <summary>The access records of a login, oldest first: kind and valid.</summary>
        private static List<string> AccessRecords(string login)
        {
            var rows = new List<string>();
            // Opens its own connection from the WellaVioData connection string instead of going
            // through the application's Database object.
            using (var c = new MySqlConnection(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString))
            {
                c.Open();
                var cmd = new MySqlCommand("SELECT Kind, Valid FROM RegisterLogin WHERE Login = @l ORDER BY ID", c);
                cmd.Parameters.AddWithValue("@l", login);
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) rows.Add(r.GetString(0) + " " + r.GetBoolean(1));
            }
            return rows;
        }

        /// <summary>
        /// Builds a frmLogin step that fills both fields and presses Access, for use with Ui.On.
        /// </summary>
        internal static Action<frmLogin> LogIn(string login, string password) => f =>
        {
            f.Type("tbOperator", login);
            f.Type("tbPassword", password);
            f.Press("btnAccess");
        };

        // F1: the login the application shows (IbgAppForms.GetFormLogin), behind the licence check.
        [Fact]
        public void Login_StoredUserWithTheRightPasswordGetsIn()
        {
            User user = NewUser("ana", "segredo123");
            // The Access button's state after each action: before typing, after the login, after
            // the password, and after the failed attempt.
            var enabled = new List<bool>();
            bool cleared = false;
            DialogResult result = Ui.Drive(() => app.GetFormLogin().ShowDialog(), Ui.On<frmLogin>(f =>
            {
                Button access = f.Find<Button>("btnAccess");
                enabled.Add(access.Enabled);
                f.Type("tbOperator", user.Login);
                enabled.Add(access.Enabled);
                f.Type("tbPassword", "wrong-one");
                enabled.Add(access.Enabled);
                access.PerformClick();
                // Read right after the failed click, before the second login fills the fields
                // again.
                cleared = f.Find<TextBox>("tbOperator").Text == "" && f.Find<TextBox>("tbPassword").Text == "";
                enabled.Add(access.Enabled);
                LogIn(user.Login, "segredo123")(f);
            }));

            // Access is enabled only when both fields have text; the failed attempt clears them,
            // which disables it again.
            Assert.Equal(new[] { false, false, true, false }, enabled);
            Assert.True(cleared);
            Assert.Equal(DialogResult.OK, result);
            // A successful login sets the static operator to the stored user, and Info holds the
            // same object.
            Assert.Equal(user.ID, bgApplication.Operator.User.ID);
            Assert.Same(bgApplication.Operator, bgApplicationBase.Info.Operator);
            // One refused and then one accepted USR record, in that order.
            Assert.Equal(new[] { "USR False", "USR True" }, AccessRecords(user.Login));
        }

        [Fact]
        public void Login_PasswordOlderThan180DaysMustBeChanged()
        {
            // 181 days puts the last change past the 180-day limit, so frmPasswordExpired follows
            // the login.
            User user = NewUser("rui", "segredo123", daysSinceChange: 181);
            DialogResult result = Ui.Drive(() => app.GetFormLogin().ShowDialog(),
                Ui.On<frmLogin>(LogIn(user.Login, "segredo123")),
                Ui.On<frmPasswordExpired>(f =>
                {
                    // A wrong old password with a matching new pair, so only the old-password
                    // check can fail.
                    f.Type("txtPasswordAntiga", "not-the-old");
                    f.Type("tPinDepois", "novasenha99");
                    f.Type("tPinRepeticao", "novasenha99");
                    f.Press("btnOk");
                }),
                Ui.Message("The old password is not correct"),
                Ui.On<frmPasswordExpired>(f =>
                {
                    // The new-password fields keep what the first attempt typed; only the old
                    // password is corrected.
                    f.Type("txtPasswordAntiga", "segredo123");
                    f.Press("btnOk");
                }));

            Assert.Equal(DialogResult.OK, result);
            User stored = Reload(user);
            Assert.Equal(bgConv.EncodePasswords("novasenha99"), stored.Password);
            // Only the date is compared, because the stored time differs from Now by however long
            // the test takes.
            Assert.Equal(NorlezoAppBase.Now.Date, stored.DataAlteracaoPassword.Date);
        }

        [Fact]
        public void Login_AdminModeWithTheBuiltInLoginIsRecorded()
        {
            // A static text, which the admin label is expected to show.
            frmLogin.AdminText = "WellaVio - Admin";
            bool labelShown = false;
            // The true argument asks for the admin mode of frmLogin.Run, which is called directly
            // rather than through the application's login factory.
            DialogResult result = Ui.Drive(() => frmLogin.Run(ApplicationTypes.Gestor, true), Ui.On<frmLogin>(f =>
            {
                Label admin = f.Find<Label>("lAdministracao");
                labelShown = admin.Visible && admin.Text == "WellaVio - Admin";
                // The password is the code's own, a placeholder for its secret.
                LogIn("Admin", bgApplicationBase.S_altpass)(f);
            }));

            Assert.True(labelShown);
            Assert.Equal(DialogResult.OK, result);
            // The admin login leaves no operator set.
            Assert.Null(bgApplication.Operator);
            // Last, because earlier runs leave admin records too.
            Assert.Equal("ADM True", AccessRecords("admin").Last());
        }

        [Fact]
        public void Login_OperatorWithTerminalFilterIsDenied()
        {
            // With postoFilter on, the operator's terminal filter denies this terminal.
            User user = NewUser("eva", "segredo123", postoFilter: true);
            DialogResult result = Ui.Drive(() => app.GetFormLogin().ShowDialog(),
                Ui.On<frmLogin>(LogIn(user.Login, "segredo123")),
                Ui.Message("Access denied"));

            // After its message, the denied login ends the dialog with Cancel.
            Assert.Equal(DialogResult.Cancel, result);
        }

        [Fact]
        public void Login_ForgotPasswordOpensAgainAfterItWasClosed()
        {
            // The using block disposes the login form even if an assertion fails.
            using (Form login = app.GetFormLogin())
            {
                // Shown and closed as the program does, so it leaves the static OnSetPassword again.
                login.Show();
                LinkLabel link = login.Find<LinkLabel>("linkLabel3");
                // OnLinkClicked is the protected method a real click ends in; invoking it raises
                // LinkClicked without a mouse.
                MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
                // Twice: the second opening shows the form comes back after the first one was
                // closed.
                for (int i = 0; i < 2; i++)
                {
                    click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                    // Single also checks that only one such form is open.
                    Form forgot = Application.OpenForms.OfType<forgot>().Single();
                    Assert.True(forgot.Visible);
                    forgot.Close();
                }
                login.Close();
            }
        }

        // F1 set-password event and F2: a password under 9 characters asks for a new one.
        [Fact]
        public void Login_ShortPasswordIsReplacedThroughPasswordSet()
        {
            // "curta1" has 6 characters, under the 9-character minimum, so the login moves on to
            // frmPasswordSet.
            User user = NewUser("bia", "curta1");
            DialogResult result = Ui.Drive(() => app.GetFormLogin().ShowDialog(),
                Ui.On<frmLogin>(LogIn(user.Login, "curta1")),
                Ui.On<frmPasswordSet>(f =>
                {
                    // The label states the 9-character minimum.
                    Assert.Contains("9", f.Find<Label>("cLabel4").Text);
                    f.Type("tPinDepois", "umanova123");
                    // The repetition differs, so the mismatch message comes first.
                    f.Type("tPinRepeticao", "outra1234");
                    f.Press("btnOk");
                }),
                Ui.Message(bgResources.ThePasswordAndTheRepetitionDoNotMatch),
                Ui.On<frmPasswordSet>(f =>
                {
                    // These match but are only 6 characters long, so the length check fails next.
                    f.Type("tPinDepois", "curta2");
                    f.Type("tPinRepeticao", "curta2");
                    f.Press("btnOk");
                }),
                Ui.Message("The password must have at least 9 characters"),
                Ui.On<frmPasswordSet>(f =>
                {
                    f.Type("tPinDepois", "umanova123");
                    f.Type("tPinRepeticao", "umanova123");
                    f.Press("btnOk");
                }));

            Assert.Equal(DialogResult.OK, result);
            // Only the third pair, 10 characters and matching, is stored.
            Assert.Equal(bgConv.EncodePasswords("umanova123"), Reload(user).Password);
        }

        [Fact]
        public void PinExpired_RefusesAMismatchAndStoresTheNewPin()
        {
            User user = NewUser("pin", "segredo123");
            // Run shows the form modally; the lambda wraps it to give Drive a result.
            Ui.Drive(() => { frmPinExpired.Run(user); return true; },
                Ui.On<frmPinExpired>(f =>
                {
                    f.Type("tPinDepois", "4321");
                    // 4321 against 4322 leaves the PIN unchanged.
                    f.Type("tPinRepeticao", "4322");
                    f.Press("btnOk");
                }),
                Ui.Message(bgResources.YourPINWasntChanged),
                Ui.On<frmPinExpired>(f =>
                {
                    // tPinDepois still holds 4321 from the first attempt, so only the repetition
                    // is retyped.
                    f.Type("tPinRepeticao", "4321");
                    f.Press("btnOk");
                }));

            // The PIN is encoded the same way as passwords.
            Assert.Equal(bgConv.EncodePasswords("4321"), Reload(user).Pin);
        }

        [Fact]
        public void SetPasswordOperador_FromTheOperatorChecksTheOldPassword()
        {
            User user = NewUser("op", "segredo123");
            var op = new Operator(NorlezoAppBase.Database);
            // Loads the Operator row that NewUser inserted for this user.
            Assert.True(op.SelectByUser(user));
            DialogResult result = Ui.Drive(() => new frmSetPasswordOperador(op).ShowDialog(),
                Ui.On<frmSetPasswordOperador>(f =>
                {
                    // OK starts disabled, before any field has text.
                    Assert.False(f.Find<Button>("btnOk").Enabled);
                    // A wrong old password with a valid new pair, so only the old-password check
                    // can fail.
                    f.Type("txtPassAntiga", "segredo000");
                    f.Type("txtPassNova", "novasenha11");
                    f.Type("txtPassNova2", "novasenha11");
                    f.Press("btnOk");
                }),
                Ui.Message("The old password is not correct"),
                Ui.On<frmSetPasswordOperador>(f =>
                {
                    // The new-password fields keep their text; only the old password is corrected.
                    f.Type("txtPassAntiga", "segredo123");
                    f.Press("btnOk");
                }));

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(bgConv.EncodePasswords("novasenha11"), Reload(user).Password);
        }

        // F3: the splash the application shows (IbgAppForms.GetFormSplash).
        [Fact]
        public void Splash_ShowsImageVersionPcNameAndProgressTexts()
        {
            using (Form splash = app.GetFormSplash())
            {
                Assert.NotNull(splash.BackgroundImage);
                // The product version (of the running program; under the test host, of the forms).
                Assert.Matches(@"^\d+(\.\d+)+$", splash.Find<Label>("lVersion").Text);
                Label info = splash.Find<Label>("lLicense");
                // Before any progress, the label shows the computer name.
                Assert.Equal(bgApplicationBase.Info.ComputerName, info.Text);

                splash.Show();
                // The raised text appears as the resource text for loading settings, not as the
                // raw message.
                bgApplicationBase.RaiseProgress("Loading settings ...");
                Assert.Equal(bgResources.strLoadingConfig, info.Text);
                // The application's own progress handler writes IfrmSplash.Info.
                ((IfrmSplash)splash).Info = bgResources.strConnectingToDataBase;
                Assert.Equal(bgResources.strConnectingToDataBase, info.Text);
                ((IfrmSplash)splash).Info = "Concluded";
                Assert.Equal("Concluded", info.Text);
            }
        }

        [Fact]
        public void Splash_AsksToRetryAndReconnect()
        {
            // The splash is created around these calls, as it is when the application raises them
            // at start.
            using (app.GetFormSplash())
            {
                // The retry reason is passed by its enum name, and the dialog shows the matching
                // resource text; Retry gives true.
                bool retry = Ui.Drive(() => app.RaiseRetry(RetryType.ServerUpdating.ToString()), Ui.On<frmDBReconnect>(f =>
                {
                    Assert.Equal(bgResources.strWellaVioServerUpdating, f.Find<Label>("lblMsg").Text);
                    f.Press("btnRetry");
                }));
                Assert.True(retry);

                // A connection error with retry allowed opens the same dialog with the
                // verify-connection text; Cancel gives false.
                bool reconnect = Ui.Drive(() => app.ShowError("1|Error connecting the Database", true), Ui.On<frmDBReconnect>(f =>
                {
                    Assert.Equal(bgResources.VerifyConnection, f.Find<Label>("lblMsg").Text);
                    f.Press("btnCancel");
                }));
                Assert.False(reconnect);
            }
        }

        [Fact]
        public void Splash_ShowsServerUpdatingAndErrors()
        {
            using (app.GetFormSplash())
            {
                // BeforeUpdate leaves a MsgBox open without blocking, so it is found among the
                // open forms rather than driven.
                app.BeforeUpdate();
                Form wait = Application.OpenForms.Cast<Form>().Last(f => f is MsgBox);
                Assert.Equal("Server Updating Please Wait", Ui.MessageText(wait));
                app.AfterUpdate("");
                // After AfterUpdate, the box may be either disposed or hidden.
                Assert.True(wait.IsDisposed || !wait.Visible);

                // An exception whose message is IncorrectBDVersion is shown as the
                // version-incompatible text.
                Ui.Drive(() => { app.RaiseError(new Exception(bgResources.IncorrectBDVersion)); return true; },
                    Ui.Message(bgResources.strBDVersionIncompatible));
                // Any other exception shows the default error text followed by "UnknownError".
                Ui.Drive(() => { app.RaiseError(new InvalidOperationException("x")); return true; },
                    Ui.Message(bgResources.strDefaultError + "UnknownError"));
            }
        }

        [Fact]
        public void Splash_CreatesTheAppConfig()
        {
            // Stamp keeps this file apart from those of other runs.
            string file = Path.Combine(Path.GetTempPath(), "forms-" + Stamp + ".config");
            using (app.GetFormSplash())
                Ui.Drive(() => { app.CreateAppConfig(new StreamWriter(file)); return true; }, Ui.On<frmCreateAppConfig>(f =>
                {
                    f.Type("DBserver", "127.0.0.1");
                    f.Type("DBdatabase", "wellavio_test");
                    f.Type("DBUserID", "wellavio");
                    f.Type("DBPassword", "wellavio");
                    // Index 1 is the provider written out below as MySql.Data.MySqlClient.
                    f.Find<ComboBox>("Provider").SelectedIndex = 1;
                    f.Type("UpdateURL", "http://127.0.0.1:8000/");
                    f.Press("btnOk");
                }));

            // Opens the written file as a configuration of its own, separate from the test host's
            // App.config.
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
            Assert.Equal("127.0.0.1", config.AppSettings.Settings["DBserver"].Value);
            Assert.Equal("wellavio_test", config.AppSettings.Settings["DBdatabase"].Value);
            Assert.Equal("wellavio", config.AppSettings.Settings["DBPassword"].Value);
            // The provider is written on the NORLEZODB connection string.
            Assert.Equal("MySql.Data.MySqlClient", config.ConnectionStrings.ConnectionStrings["NORLEZODB"].ProviderName);
            // The update check's keys: its server, and the provider of its database-version query.
            Assert.Equal("http://127.0.0.1:8000/", config.AppSettings.Settings["UpdateURL"].Value);
            Assert.Equal("MySql.Data.MySqlClient", config.AppSettings.Settings["SqlServerProvider"].Value);
        }

        // F4
        [Fact]
        public void UsersForm_ReturnsTheUserChosen()
        {
            User user = NewUser("zeca", "segredo123");
            bool okBefore = true, okAfter = false;
            List<User> selection = null;
            // UsersForm.Run shows the picker and returns the user chosen in it.
            User chosen = Ui.Drive(UsersForm.Run, Ui.On<UsersForm>(f =>
            {
                UsersGrid grid = f.Find<UsersGrid>("usersGrid1");
                // Cleared first, so OK's state is read with nothing selected.
                grid.ClearSelection();
                okBefore = f.Find<Button>("bgButton1").Enabled;
                // Single also fails if the new user is listed twice or not at all.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((User)r.DataBoundItem).ID == user.ID);
                // Both the current cell and the selection are set, as a click on the row would set
                // them.
                grid.CurrentCell = row.Cells[0];
                row.Selected = true;
                okAfter = f.Find<Button>("bgButton1").Enabled;
                // Fills the given list with the bound users of the selected rows.
                selection = grid.GetSelectionAs(new List<User>());
                f.Press("bgButton1");
            }));

            // OK stays disabled until a row is selected.
            Assert.False(okBefore);
            Assert.True(okAfter);
            Assert.Equal(user.ID, selection.Single().ID);
            Assert.Equal(user.ID, chosen.ID);
            Assert.Equal(user.Name, chosen.Name);
        }

        // F5: with no photo the cards paint the placeholder photo.
        [Fact]
        public void PhotoCards_PaintThePlaceholderPhoto()
        {
            // The placeholder's top-left pixel is the colour each card is expected to show inside
            // its photo area.
            Color placeholder = WellaVio.Resources.Resources1.GetBitmap("photo_default").GetPixel(0, 0);
            var card = new photos { mensagens = true, multa = true, nome_pessoa = "Ana Maria Silva" };
            var small = new photo_small { texto = "Ana" };
            var photo = new photography { text = "Ana", Location = new Point(0, 320) };
            using (var form = new Form { ClientSize = new Size(500, 450) })
            {
                small.Location = new Point(0, 160);
                form.Controls.AddRange(new Control[] { card, small, photo });
                form.Show();
                // Each point is sampled inside that control's photo area.
                Assert.Equal(placeholder, PixelAt(card, card.Width / 2, (card.Height - 64) / 2));
                Assert.Equal(placeholder, PixelAt(small, 50, 60));
                Assert.Equal(placeholder, PixelAt(photo, photo.Width / 3, photo.Height / 3));
                // For this three-word name, the card keeps only the first and last words.
                Assert.Equal("Ana Silva", card.nome_pessoa);
            }
        }

        // F5: the birthday candle as the first icon, the user's details in the panel under the
        // photo, a background colour set before the card is placed, and details shown and hidden.
        [Fact]
        public void PhotoCards_PaintTheirIconsAndDetailsAndKeepTheirSize()
        {
            // The candle icon's top-left pixel, expected at the first icon's place.
            Color placeholder = WellaVio.Resources.Resources1.GetBitmap("vela").GetPixel(0, 0);
            var plain = new photos();
            var birthday = new photos { aniversario = true, Location = new Point(140, 0) };
            var photo = new photography { text = "Ana", BackColor = Color.White, Location = new Point(0, 160) };
            var details = new photography { text = "Ana", posicao_detalhe = photography.posicao_detalhes.fundo, Location = new Point(0, 280) };
            using (var form = new Form { ClientSize = new Size(500, 460) })
            {
                form.Controls.AddRange(new Control[] { plain, birthday, photo, details });
                form.Show();
                // The card without a birthday has no candle at that point; the one with a birthday
                // has it.
                Assert.NotEqual(placeholder, PixelAt(plain, 80, plain.Height - 25));
                Assert.Equal(placeholder, PixelAt(birthday, 80, birthday.Height - 25));
                // Compared as ARGB, because Color equality also compares how the colour was named.
                Assert.Equal(Color.White.ToArgb(), photo.BackColor.ToArgb());

                Size size = photo.Size;
                // Painted once before the toggles, so a size change caused by painting would show
                // up in the comparison.
                PixelAt(photo, 0, 0);
                photo.show_details = true;
                photo.show_details = false;
                // Showing and then hiding the details returns the card to its size.
                Assert.Equal(size, photo.Size);

                // An empty User gives the details panel something to fill its lines from.
                details.user = new User(NorlezoAppBase.Database);
                details.show_details = true;
                // The panel is under the 115 px photo; its lines are dark text.
                using (Bitmap bmp = Snapshot(details))
                    Assert.Contains(Enumerable.Range(117, details.Height - 117), y => Enumerable.Range(0, details.Width).Any(x => bmp.GetPixel(x, y).R < 100));
            }
        }

        /// <summary>
        /// Renders the control into a new bitmap of its size; the caller disposes it.
        /// </summary>
        private static Bitmap Snapshot(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        /// <summary>
        /// Disposes the snapshot after reading one pixel, so repeated calls don't keep bitmaps
        /// alive.
        /// </summary>
        private static Color PixelAt(Control c, int x, int y)
        {
            using (Bitmap bmp = Snapshot(c))
                return bmp.GetPixel(x, y);
        }

        // F6
        [Fact]
        public void AutoCompleteColumn_OffersTheListAndReportsEdits()
        {
            var list = new AutoCompleteStringCollection { "Lisboa", "Porto" };
            // The column takes the list that its editing boxes offer as suggestions.
            var column = new DataGridViewAutoCompleteColumn(list);
            var grid = new DataGridView { Dock = DockStyle.Fill };
            grid.Columns.Add(column);
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                form.Show();
                // Row 0 is the grid's row for new entries, which exists without any data.
                var cell = (DataGridViewCellAutoComplete)grid.Rows[0].Cells[0];
                DataGridViewCell edited = null;
                // Records the cell that the event reports.
                cell.CellEditedValueChange += c => edited = c;
                grid.CurrentCell = cell;
                // Needs the current cell set just before; false leaves the text unselected.
                Assert.True(grid.BeginEdit(false));
                var box = (TextBox)grid.EditingControl;
                Assert.Equal(AutoCompleteMode.SuggestAppend, box.AutoCompleteMode);
                // The box uses the same collection instance, not a copy.
                Assert.Same(list, box.AutoCompleteCustomSource);
                // Changing the editing box's text reports the cell at once, before the edit is
                // committed.
                box.Text = "Lis";
                Assert.Same(cell, edited);
            }
        }
    }
}
