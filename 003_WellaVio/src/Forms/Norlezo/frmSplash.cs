/*
 * Starts the application behind a borderless splash form and reports its startup in two labels:
 * the lower-left label shows the computer name, then progress text, and the lower-right label
 * shows the product version. The constructor builds the application object and subscribes handlers
 * to its events. Known progress messages are swapped for pt-PT resource strings, errors become
 * critical message boxes, and retry and reconnect requests open `frmDBReconnect`. When the splash
 * is dismissed by the timer or the Ctrl key, the form hides and raises the static `OnSplash`
 * event. The same form is also exposed to the application through `IfrmSplash`.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using WellaVio.Forms.Msgboxs;
using WellaVio.Norlezo.Application;
using WellaVio.Norlezo.Business;
using WellaVio.Business;
using WellaVio.Forms.Common;
using WellaVio.Licences;
using WellaVio.Strings;
using WellaVio.Types.Enums2;
using System.Globalization;

namespace WellaVio.Forms.Norlezo {
    public partial class frmSplash : Form, Applications.IfrmSplash {
        /// <summary>
        /// Every resource lookup uses this fixed pt-PT culture, whatever the thread's UI culture
        /// is.
        /// </summary>
        private CultureInfo _culture;
        private System.Resources.ResourceManager _resourceManager;
        /// <summary>
        /// These strings are read once in `InitLanguageCulture`. A key missing from the resources
        /// leaves its field null.
        /// </summary>
        private string _strConnectingToDataBase;
        private string _strAutomaticUpdate;
        private string _strCriticalError;
        private string _strLoadingConfig;
        private string _strConnectingToServer;
        private string _strSIGEServerOpenFail;
        private string _strSIGEServerUpdating;
        private string _strTerminalNoAccess;
        private string _strBDVersionIncompatible;
        private string _strDefaultError;

        /// <summary>
        /// Created in `AppInit`. `RunApp` raises nothing while this is still null.
        /// </summary>
        private WellaVio.Norlezo.Application.Application app;
        /// <summary>
        /// Holds the wait box opened by `OnServerUpdating(true)` so that a later false call can
        /// close it. Null means no box is open.
        /// </summary>
        private Form frmNoModal;

        private bool Update = true;
        /// <summary>
        /// `InitializeComponent` must run before any label is touched. The strings are loaded
        /// before `AppInit` subscribes the handlers that read them. `FormInit` clears `lLicense`,
        /// so the computer name set afterwards is what shows until the first progress message.
        /// </summary>
        public frmSplash(ApplicationTypes type, bool Update) {
            this.Update = Update;

            bgApplication.MainForm = this;

            InitializeComponent();
            InitLanguageCulture();
            FormInit(Icon, GetImage(type));
            lLicense.Text = NorlezoAppBase.Info.ComputerName;
            AppInit(type);
        }

        /// <summary>
        /// An application type with no case here returns null, and the form then has no background
        /// image.
        /// </summary>
        private Image GetImage(ApplicationTypes type) {
            switch (type) {
                case ApplicationTypes.Gestor:
                    // IsNorlezo selects the UNI_ bitmap set. Application types not listed fall
                    // through to null, leaving no background image.
                    return NorlezoAppBase.Instance.IsNorlezo ? Resources.Resources.GetBitmap("UNI_ges") : Resources.Resources.GetBitmap("SPLASHGESTOR");
                case ApplicationTypes.NorlezoPorteiro:
                    return NorlezoAppBase.Instance.IsNorlezo ? Resources.Resources.GetBitmap("UNI_Por") : Resources.Resources.GetBitmap("SPLASHPORTEIRO");
                case ApplicationTypes.NorlezoRefeitorio:
                    return  NorlezoAppBase.Instance.IsNorlezo ? Resources.Resources.GetBitmap("UNI_Ref") : Resources.Resources.GetBitmap("SPLASHREFEITORIO");
                case ApplicationTypes.Pos:
                    return NorlezoAppBase.Instance.IsNorlezo ? Resources.Resources.GetBitmap("UNI_POS") : Resources.Resources.GetBitmap("SPLASHPOS");

            }
            return null;
        }

        private void frmSplash_FormClosing(object sender, FormClosingEventArgs e) {
        }

        /// <summary>
        /// `ResourceManager.GetString` returns null for an absent key. In the default branch of
        /// `OnError`, such a null just drops out of the concatenation.
        /// </summary>
        private void InitLanguageCulture() {
            _culture = CultureInfo.CreateSpecificCulture("pt-PT");
            _resourceManager = bgResources.ResourceManager;

            _strConnectingToDataBase = _resourceManager.GetString("strConnectingToDataBase", _culture);
            _strAutomaticUpdate = _resourceManager.GetString("strAutomaticUpdate", _culture);
            _strCriticalError = _resourceManager.GetString("strCriticalError", _culture);
            _strLoadingConfig = _resourceManager.GetString("strLoadingConfig", _culture);
            _strConnectingToServer = _resourceManager.GetString("strConnectingToServer", _culture);

            _strSIGEServerOpenFail = _resourceManager.GetString("strWellaVioServerOpenFail", _culture);
            _strSIGEServerUpdating = _resourceManager.GetString("strWellaVioServerUpdating", _culture);
            _strTerminalNoAccess = _resourceManager.GetString("strTerminalNoAccess", _culture);
            _strBDVersionIncompatible = _resourceManager.GetString("strBDVersionIncompatible", _culture);
            _strDefaultError = _resourceManager.GetString("strDefaultError", _culture);
        }

        /// <summary>
        /// The version label shows `Application.ProductVersion`, which comes from the entry
        /// assembly's version attributes.
        /// </summary>
        private void FormInit(Icon icon, Image splashImage) {
            lLicense.Text = "";

            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = icon;
            this.BackgroundImage = splashImage;
            this.lVersion.Text = System.Windows.Forms.Application.ProductVersion;
        }

        /// <summary>
        /// `OnShowMsgboxTime` is a static event. Its subscription is tied to the class rather than
        /// to `app`, and every constructed splash adds one more handler.
        /// </summary>
        private void AppInit(ApplicationTypes type) {
            WellaVio.Norlezo.Application.Application.OnShowMsgboxTime += Application_OnShowMsgboxTime;
            app = new WellaVio.Norlezo.Application.Application(type);
            app.OnCloseApplication += OnCloseApplication;
            app.OnDatabaseConnectionError += OnDatabaseConnectionError;
            app.OnError += OnError;
            app.OnProgress += OnProgress;
            app.OnServerUpdating += OnServerUpdating;
            app.OnCreateAppConfig += app_OnCreateAppConfig;
            app.OnRetry += app_OnRetry;
        }

        /// <summary>
        /// For the three listed reasons, the result of `frmDBReconnect.Run` is returned. Any other
        /// reason returns true without showing a dialog.
        /// </summary>
        private bool app_OnRetry(RetryType motivo) {
            switch (motivo) {
                case RetryType.OldServerTask:
                    return frmDBReconnect.Run(this._strSIGEServerOpenFail);

                case RetryType.ServerUpdating:
                    return frmDBReconnect.Run(this._strSIGEServerUpdating);

                case RetryType.PingTimeOut:
                    return frmDBReconnect.Run();
            }

            return true;
        }

        /// <summary>
        /// Passes the title, message and time straight to `FormMBTime` and returns its result to
        /// the application.
        /// </summary>
        private bool Application_OnShowMsgboxTime(string title, string msg, int time) {
            return FormMBTime.Run(title, msg, time);
        }

        private void app_OnCreateAppConfig(string fileName) {
            // The chosen file is overwritten through the StreamWriter. The application
            // (bgConfigBase.TestAppConfig) then relaunches the process once the dialog returns.
            frmCreateAppConfig.Run(new System.IO.StreamWriter(fileName), SystemTypes.NorlezoGestor, false, Types.Enums.Services.SmartAddons);
        }

        private void OnCloseApplication() {
            Close();
        }

        /// <summary>
        /// Returns whatever the reconnect dialog returns, so the application decides what happens
        /// next.
        /// </summary>
        private bool OnDatabaseConnectionError() {
            return frmDBReconnect.Run();
        }

        delegate void OnShowMsg(string msg);
        /// <summary>
        /// Called off the UI thread, it re-invokes itself through `Invoke` on the form's thread.
        /// That second call finds `InvokeRequired` false and shows the box.
        /// </summary>
        private void ShowMsg(string msg) {
            if (!InvokeRequired) {
                MsgBox.Go(MsgType.Critical, msg, MsgBots.Ok);
            } else {
                this.Invoke(new OnShowMsg(ShowMsg), msg);
            }
        }

        /// <summary>
        /// `NoErrors` shows nothing. An unlisted error shows the default string followed by the
        /// enum member name from `ToString()`.
        /// </summary>
        private void OnError(WellaVio.Norlezo.Application.Application.Errors error) {
            switch (error) {
                case WellaVio.Norlezo.Application.Application.Errors.SIGEVersionNotCompatible:
                    MsgBox.Go(MsgType.Critical, _strBDVersionIncompatible, MsgBots.Ok);
                    break;
                case WellaVio.Norlezo.Application.Application.Errors.NotAuthorized:
                    MsgBox.Go(MsgType.Critical, _strTerminalNoAccess, MsgBots.Ok);
                    break;
                case WellaVio.Norlezo.Application.Application.Errors.NoErrors:
                    break;
                default:
                    MsgBox.Go(MsgType.Critical, _strDefaultError + error.ToString(), MsgBots.Ok);
                    break;
            }
        }

        /// <summary>
        /// After the label changes, `bgApplication.DoEvents` is called, so the new text can be
        /// painted before the application continues its startup work.
        /// </summary>
        private void OnProgress(string msg) {
            msg = GetTranslatedMessage(msg);

            lLicense.Text = msg;
            WellaVio.Business.bgApplication.DoEvents();
        }

        /// <summary>
        /// Matching is case-sensitive by prefix. "Connecting Server 1" fails the "Connecting to"
        /// test and reaches the fourth check. "Updated" also matches "Update". Unmatched text is
        /// returned unchanged, and a null message throws.
        /// </summary>
        private string GetTranslatedMessage(string msg) {
            if (msg.StartsWith("Connecting to"))
                return _strConnectingToDataBase;

            if (msg.StartsWith("Update"))
                return _strAutomaticUpdate;

            if (msg.StartsWith("Loading"))
                return _strLoadingConfig;

            if (msg.StartsWith("Connecting Server"))
                return _strConnectingToServer;

            return msg;
        }

        /// <summary>
        /// A second true call replaces the stored reference, so only the most recent wait box can
        /// be closed by the false call.
        /// </summary>
        private void OnServerUpdating(bool showDialog) {
            if (showDialog) {
                frmNoModal = MsgBox.GoNoModal(MsgType.Wait, "Server Updating Please Wait", 0);
                frmNoModal.Show();
            } else {
                if (frmNoModal == null)
                    return;

                frmNoModal.Close();
                frmNoModal = null;
            }
        }

        public delegate void DOnDuringSplash();
        private static DOnDuringSplash _onDuringSplash;
        /// <summary>
        /// Backed by a static field, so handlers persist across splash instances and can be
        /// registered before any splash exists.
        /// </summary>
        public static event DOnDuringSplash OnDuringSplash {
            add {
                _onDuringSplash += value;
            }
            remove {
                _onDuringSplash -= value;
            }
        }

        /// <summary>
        /// When the `VisualStudio` param is true, exceptions from handlers propagate unchanged.
        /// Otherwise the raw exception text is shown, logged with a critical box, and the process
        /// is restarted.
        /// </summary>
        internal void RaiseDuringSplash() {
            if (_onDuringSplash == null)
                return;

            if (bgApplication.Params.VisualStudio == true) {
                _onDuringSplash();
            } else {
                try {
                    _onDuringSplash();
                } catch (Exception ex) {
                    MessageBox.Show(ex.ToString());

                    LogError("", ex);

                    System.Windows.Forms.Application.Restart();
                }
            }
        }

        public delegate void DOnSplash();
        private static DOnSplash _onSplash;
        public static event DOnSplash OnSplash {
            add {
                _onSplash += value;
            }
            remove {
                _onSplash -= value;
            }
        }

        /// <summary>
        /// Same pattern as `RaiseDuringSplash`, but without the raw `MessageBox`. `LogError` still
        /// shows the critical box before the restart.
        /// </summary>
        private void RaiseOnSplash() {
            if (_onSplash == null)
                return;

            if (bgApplication.Params.VisualStudio == true) {
                _onSplash();
            } else {

                try {
                    _onSplash();
                } catch (Exception ex) {
                    LogError("", ex);

                    System.Windows.Forms.Application.Restart();
                }
            }
        }

        private static string _title;
        public static string Title {
            get { return _title; }
            set { _title = value; }
        }

        private bool _timerFadeOut = false;
        public bool TimerFadeOut {
            get { return _timerFadeOut; }
            set { _timerFadeOut = value; }
        }

        private Timer _timer;
        public Timer Timer {
            get { return _timer; }
            set { _timer = value; }
        }

        /// <summary>
        /// The log entry is `erro` followed by the full exception text. Any exception from showing
        /// the box is swallowed, so a failing display cannot interrupt the restart that follows in
        /// both raise methods.
        /// </summary>
        private void LogError(string erro, Exception e) {
            WellaVio.Applications.bgApplicationBase.Log(erro + e.ToString(), System.Diagnostics.EventLogEntryType.Error);
            try {
                MsgBox.Go(MsgType.Critical, _strCriticalError, MsgBots.Ok);
            } catch {
            }
        }

        /// <summary>
        /// Sets up a 2000 ms splash delay. `Timer_Tick` disables the timer first, so it fires only
        /// once.
        /// </summary>
        private void InitTimer() {
            Timer = new Timer();
            Timer.Tick += Timer_Tick;
            Timer.Interval = 2000;
            Timer.Enabled = true;
        }

        private void Timer_Tick(object sender, EventArgs e) {
            Timer.Enabled = false;

            RunApp();
        }

        /// <summary>
        /// Only the Ctrl key skips the delay. It stops the timer, if one exists, so that `RunApp`
        /// is not run again by a later tick.
        /// </summary>
        private void frmSplash_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.ControlKey)
                return;

            if (Timer != null) Timer.Enabled = false;
            RunApp();
        }

        /// <summary>
        /// The form is hidden even when `app` is null. In that case the splash disappears and no
        /// `OnSplash` handler runs.
        /// </summary>
        private void RunApp() {
            this.Visible = false;

            if (app == null)
                return;

            RaiseOnSplash();
        }

        private static void Wait() {
            System.Windows.Forms.Application.DoEvents();
        }

        private static void frmSplash_OnShowMessage(string message) {

        }

        /// <summary>
        /// Shows the given text directly, with no translation.
        /// </summary>
        private static void frmSplash_OnError(string message) {
            MsgBox.Go(MsgType.Critical, message, MsgBots.Ok);
        }

        /// <summary>
        /// The setter translates like `OnProgress` does, but does not call `DoEvents` afterwards.
        /// </summary>
        public string Info {
            get { return lLicense.Text; }
            set { lLicense.Text = GetTranslatedMessage(value); }
        }

        /// <summary>
        /// The explicit interface members forward to the `Form` members, so code holding only
        /// `IfrmSplash` drives this form.
        /// </summary>
        DialogResult Applications.IfrmSplash.ShowDialog() {
            return this.ShowDialog();
        }

        void Applications.IfrmSplash.Close() {
            this.Close();
        }

        void Applications.IfrmSplash.Hide() {
            this.Hide();
        }

        /// <summary>
        /// Handlers added through the interface are attached to the form's own `Shown` event.
        /// </summary>
        event EventHandler Applications.IfrmSplash.Shown {
            add {
                Shown += value;
            }
            remove {
                Shown -= value;
            }
        }
    }
}
