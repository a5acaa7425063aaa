/*
 * Runs one process-wide application object as a Windows Forms program, a Windows service or a
 * console program, chosen by which marker interface the concrete subclass implements. The
 * constructor builds config, info and hardware through overridable factory methods, and adds a
 * database and a server client when the matching interfaces are present. Run stores the instance
 * and DoRun dispatches on its kind. DoStart connects to the server, tests the database, may
 * auto-update, checks the terminal configuration, loads parameters and starts hardware, and DoStop
 * tears these down again. The static Log helpers share one lock and write to the Windows event
 * log, custom event logs and dated text files, while Instance, Config, Info and Hardware all read
 * static state tied to the registered application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using WellaVio.Applications.Hard;
using WellaVio.Applications.Infos;
using WellaVio.Data;
using WellaVio.Debugs;
using WellaVio.FrameComunications;
using WellaVio.Hardware;
using WellaVio.Net.NorlezoServer;
using WellaVio.Net.Frames;
using WellaVio.Strings;
using WellaVio.Types.Enums2;

namespace WellaVio.Applications
{
    /// <summary>
    /// Subclasses pick their runtime kind by implementing IbgAppForms, IbgService or IbgConsole,
    /// and add features with IbgAppConfig, IbgAppDatabase, IAppbgSrvClient or IbgConnectionDB;
    /// every dispatch below tests these with type checks.
    /// </summary>
    public abstract class bgApplicationBase
    {
        #region Variaveis

        public const string S_altpass = "ALT_PASSWORD_PLACEHOLDER";

        public enum ApplicationStatus
        {
            none,
            Starting,
            Started,
            Stoping,
            Stoped,
            Restarting,
            Restarted
        }

        public delegate void DlgComOpenError(string Message);

        /// <summary>
        /// Assigned to CommError by DoStart for forms applications, so COM port open failures are
        /// reported to the user with the port name.
        /// </summary>
        public SerialPortOpenError OnComOpenError;

        /// <summary>
        /// Set by the first constructor that runs and overwritten unconditionally by Run, so the
        /// instance passed to Run is the one that all static members use.
        /// </summary>
        protected static bgApplicationBase _app;

        public bgConfigBase _config;
        /// <summary>
        /// Static and reused by CreateHardware, so a second application object gets the same
        /// Perifericos as the first.
        /// </summary>
        private static Perifericos _hardware;

        protected internal bgAplicationInfo _info = null;
        protected internal IDBBase _database = null;
        protected AppClient _server = null;

        private static string _Name = null;
        private static string _ID = null;

        private bool _logInFile = true;
        private bool _debugActive = false;
        /// <summary>
        /// Default of 1048576 bytes, which is 1024 * 1024.
        /// </summary>
        private long _maxLogFileSize = 1048576;
        /// <summary>
        /// Set to true by DoStart's caller paths through DoStop, and polled by DoStart,
        /// TestDatabase and the database retry loop so they return early once shutdown has begun.
        /// </summary>
        private static bool _Closing = false;
        private ApplicationStatus _status = ApplicationStatus.none;
        private static EventLog _Log;
        private static List<EventLog> _CustomLogs;

        public static bool ForceClosing = false;

        private IfrmSplash _formSplash = null;
        private Form _mainForm = null;
        private Form _FormLogin=null;
        private System.Windows.Forms.Timer timerSplash;
        private static List<Form> _forms = null;

        private Updater updater = null;
        /// <summary>
        /// Cleared by the splash timer after 2000 ms; together with started it bounds how long the
        /// splash waits in _formSplash_Shown.
        /// </summary>
        private bool splashwait = true;
        /// <summary>
        /// Becomes true in DoStart only after the server connection succeeds; DoStop uses it to
        /// decide whether hardware and connections need closing.
        /// </summary>
        private bool started = false;

        private static bool _LogDatabase = false;
        private static bool _LocalTest = true;
        private static bool _debugInFile = false;

        #endregion

        #region Construtores

        /// <summary>
        /// Order matters: config must exist before TestAppConfig runs, and the server client
        /// receives this object, so it is created last, after the database.
        /// </summary>
        protected internal bgApplicationBase()
        {
            DoUpdate = true;
            if (_app == null) _app = this;
            _config = CreateConfig();
            _info = CreateInfo();
            _hardware = CreateHardware();

            if (this is IbgAppConfig) _config.TestAppConfig();
            if (this is IbgAppDatabase) _database = ((IbgAppDatabase)this).CreateDatabase();
            if (this is IAppbgSrvClient)
            {
                _server = ((IAppbgSrvClient)this).CreateServer(this);
                // Only forms applications get a connection error callback; other kinds never see
                // server errors through this route.
                if (Instance is IbgAppForms) _server.OnConnectionError = ShowServerError;
            }
        }

        /// <summary>
        /// Returns true for non-forms applications, so callers treat it as "keep trying"; for forms
        /// it returns the user's answer to an error dialog, with the message prefixed by "3|".
        /// </summary>
        public bool ShowServerError(string Message) 
        { 
            return !(this is IbgAppForms) || ((this as IbgAppForms).ShowError("3|" +  Message, false));
        }

        public static bgApplicationBase Instance
        {
            get
            {
                return _app;
            }
        }

        private bgApplicationBase(bool dummy)
        {

        }
        #endregion

        #region Config

        public static bgConfigBase Config
        {
            get
            {
                // Returns null when no application has been registered, instead of throwing.
                return (Instance == null) ? null : Instance._config;
            }
        }

        protected virtual bgConfigBase CreateConfig()
        {
            return new bgConfigBase(this);
        }

        #endregion

        #region Info

        public static bgAplicationInfo Info
        {
            get 
            { 
                // The catch turns the NullReferenceException raised when Instance is null into a
                // null result.
                try
                {
                    return Instance._info;
                }
                catch { return null; }
            }
        }

        protected virtual bgAplicationInfo CreateInfo()
        {
            return new bgAplicationInfo(this);
        }

        #endregion

        #region Propriedades do Log

        /// <summary>
        /// Indica se escreve os logs apenas em Registo do Windows ou tambem em um ficheiro de texto.
        /// </summary>
        public bool LogInFile
        {
            get
            {
                return _logInFile;
            }
            set
            {
                _logInFile = value;
            }
        }

        /// <summary>
        /// Para activar o DEbug Active
        /// </summary>
        public bool DebugActive
        {
            get
            {
                return _debugActive;
            }
            set
            {
                _debugActive = value;
            }
        }

        public static bool DebugInFile
        {
            get { return _debugInFile; }
            set { _debugInFile = value; }
        }

        public static bool LogDatabase
        {
            get
            {
                return _LogDatabase;
            }
        }

        /// <summary>
        /// indica o tamanho maximo o ficheiro de log.
        /// </summary>
        public long MaxLogFileSize
        {
            get
            {
                return _maxLogFileSize;
            }
            set
            {
                _maxLogFileSize = value;
            }
        }

        #endregion

        public ApplicationStatus Status
        {
            get{return _status;}
        }

        public static bool Closing { get => _Closing; set => _Closing = value; }

        public static bool LocalTest
        {
            get
            {
                return _LocalTest;
            }
        }

        /// <summary>
        /// Goes through Instance, so it needs a registered application; with a database feature the
        /// time comes from the database, otherwise from the local clock.
        /// </summary>
        public static DateTime Now { get => Instance.GetNow(); }

        public virtual decimal MaxValorDevolucao()
        {
            // Default of 5 that subclasses can override.
            return (decimal)5;
        }


        #region Hardware

        public static Perifericos Hardware
        {
            get
            {
                return _hardware;
            }
        }

        protected virtual Perifericos CreateHardware()
        {
            // Returns the existing static object if one exists, so hardware is built only once per
            // process.
            if (_hardware != null) return _hardware;
            _hardware = new Perifericos(this);
            return _hardware;
        }

        public virtual void HardwareInitList()
        {
        }

        public void AddHardware(Periferico p)
        {
            Hardware.Add(p);
        }

        #endregion

        #region Database

        public IDBBase Database
        {
            get
            {
                return _database;
            }
        }

        protected virtual DateTime GetNow()
        {
            // Uses the database clock only when the subclass implements IbgAppDatabase; _database
            // is null otherwise.
            return (this is IbgAppDatabase) ? _database.GetNow() : DateTime.Now;
        }

        #endregion

        #region Eventos

        public delegate void EventProgress(string msg);

        public delegate void EventCloseApplication();

        public delegate bool EventRetry(string msg);

        public delegate void EventError(Exception ex);

        public delegate void EventDebug(string msg);

        public delegate void bgEventLog(string msg, EventLogEntryType type);

        public event EventCloseApplication OnCloseApplication;
        
        /// <summary>
        /// A registered handler replaces the default behaviour: Stop runs only when nobody
        /// subscribes to OnCloseApplication.
        /// </summary>
        public void RaiseCloseApplication()
        {
            if (OnCloseApplication != null) OnCloseApplication();
            else Stop();
        }

        public static event EventProgress OnProgress;

        public static void RaiseProgress(string msg)
        {
            // Progress is ignored for services and console programs, which have no splash to
            // update.
            if (!(Instance is IbgAppForms)) return;

            if (OnProgress != null) OnProgress(msg);
            // Pumps the message queue 20000 times after the handlers run, so the UI can process
            // pending messages such as repainting the new progress text before startup continues.
            for (int i = 0; i < 20000; i++) DoEvents();
        }

        public event EventRetry OnRetry;

        public bool RaiseRetry(string msg)
        {
            // Without a subscriber the answer is false, meaning no retry.
            bool res = false;
            if (OnRetry != null)
            {
                res = OnRetry(msg);
            }

            return res;
        }

        public event EventError OnError;

        public void RaiseError(Exception ex)
        {
            if (OnError != null) OnError(ex);

            // Handlers run before logging; a failure while logging is swallowed, so RaiseError
            // itself does not throw from the log step.
            try { Log(ex.ToString()); }
            catch { } //sem forma de tratar o erro.
        }

        public static event bgEventLog OnLog;

        public static void Log(Exception ex)
        {
            Log(ex.ToString(), EventLogEntryType.Error);
        }

        public static void Log(string msg)
        {
            Log(msg, EventLogEntryType.Information);
        }


        /// <summary>
        /// All writes are serialized on KeyLog and every exception is swallowed, so a logging
        /// failure never reaches the caller. With Aplicacao 3 and Name "Caixa" the entry text is
        /// "Aplication ID:3-&gt;Caixa", a line break, a blank line, then "Message: " and the
        /// message.
        /// </summary>
        public static void Log(string msg, EventLogEntryType type)
        {
            lock (KeyLog)
            {
                try
                {
                    string appName = "";
                    if (Instance != null) appName = "Aplication ID:" + Instance.Aplicacao.ToString() + "->" + Instance.Name + "\r\n";
                    string info = appName + "\r\nMessage: " + msg;

                    // MyLog is null when the event log could not be opened or created; the entry
                    // is then only passed to OnLog and Debug.
                    if (MyLog != null) MyLog.WriteEntry(info, type);

                    if (OnLog != null) OnLog(info, type);
                    // Debug receives the bare message without the application header; Monitor
                    // locks are reentrant, so calling it inside the lock does not deadlock.
                    Debug("LOG: " + msg);
                }
                catch
                { }
            }
        }

        public static void LogCustom(string source, Exception ex)
        {
            LogCustom(source, ex.ToString(), EventLogEntryType.Error);
        }

        public static void LogCustom(string source, string msg)
        {
            LogCustom(source, msg, EventLogEntryType.Information);
        }


        /// <summary>
        /// Same lock and error swallowing as Log, but the entry goes to an event log named after
        /// source and carries no application header.
        /// </summary>
        public static void LogCustom(string source, string msg, EventLogEntryType type)
        {
            lock (KeyLog)
            {
                try
                {

                    string info = "\r\nMessage: " + msg;
                    EventLog log = GetCustomLog(source);
                    if (log != null)
                    {
                        // Source is set again before each write because GetCustomLog returns
                        // cached EventLog objects.
                        log.Source = source;
                        log.WriteEntry(info, type);
                    }
                    if (OnLog != null) OnLog(info, type);
                    Debug("LOG: " + msg);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Writes to a "Logs" folder under the base directory, one file per source per day named
        /// source_yyyyMMdd.log; unlike Debug it writes regardless of DebugInFile.
        /// </summary>
        public static void LogCustomInFile(string source, string msg)
        {
            lock (KeyLog)
            {
                try
                {

                    string info = "\r\nMessage: " + msg;
                    string path = AppDomain.CurrentDomain.BaseDirectory + "Logs";
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                    string fileName = path + "\\" + source + "_" + DateTime.Now.Date.ToString("yyyyMMdd") + ".log";

                    if (!File.Exists(fileName))
                    {
                        // Creates an empty file and disposes the stream at once, so the append
                        // below starts on a closed file.
                        using (File.Create(fileName))
                        { }
                    }
                    LogInTextFile(true, fileName, msg);
                }
                catch
                { }
            }
        }

        public static event EventDebug OnDebug;

        internal static void Debug(String msg)
        {
            // The file goes to the logs folder beside the executing assembly. Nothing is written
            // unless DebugInFile is true.
            LogInTextFile(_debugInFile, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/logs/Debug_" + DateTime.Now.Date.ToString("yyyyMMdd") + ".log", msg);
            // OnDebug subscribers are notified whether or not DebugInFile is true.
            if (OnDebug == null) return;
            OnDebug(msg);
        }


        /// <summary>
        /// Each call appends one line in the form "HH:mm:ss|message". AppendAllText creates the
        /// file but not its folder, and any IO error is swallowed.
        /// </summary>
        private static void LogInTextFile(bool inFile, string file, string msg)
        {
            if (!inFile) return;
            try
            {
                FileInfo f = new FileInfo(file);

                File.AppendAllText(file, DateTime.Now.ToString("HH:mm:ss") + "|" + msg + Environment.NewLine);
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Requires a subclass that implements IbgAppConfig, otherwise the cast throws; the writer
        /// is disposed when CreateAppConfig returns.
        /// </summary>
        internal void DoCreateAppConfig(string fileName)
        {
            using (StreamWriter w = new StreamWriter(fileName))
            {
                ((IbgAppConfig)this).CreateAppConfig(w);
            }
        }

        /// <summary>
        /// Entry point for every kind of application; it registers app as the singleton before
        /// running it.
        /// </summary>
        public static void Run(bgApplicationBase app)
        {
            _app = app;
            Instance.DoRun();
        }

        protected void DoRun()
        {
            try
            {
                // The optional "Language" setting is read from the app config; an empty value
                // keeps the current UI culture and an invalid culture name is ignored.
                string ls = null;
                try
                {
                    ls = Config.GetValueFromAppConfig<string>("Language");
                    if (!string.IsNullOrEmpty(ls)) 
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(ls);
                } 
                catch { }

                // Cases are tested in order, so a class that implements both IbgAppForms and
                // IbgService runs as a forms application; a class with none of the kind interfaces
                // only runs DoStart.
                switch (this)
                {
                    case IbgAppForms _:
                        DoRun_Forms();
                        break;
                    case IbgService _:
                        DoRun_Service();
                        break;
                    case IbgConsole _:
                        DoRun_Console();
                        break;
                    default:
                        DoStart();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
                // Non-forms applications only log the failure; forms applications also show the
                // full exception text in a message box.
                if (!(this is IbgAppForms)) return;
                MessageBox.Show(ex.ToString());
            }
        }

        public static void Start()
        {
            Instance.DoStart();
        }

        public virtual bool DoUpdate { get; set; }

        public virtual void AfterUpdate() { }
        

        public virtual void AfterUpdate(string nome) { }

        public virtual void BeforeUpdate() { }

        /// <summary>
        /// Startup sequence shared by all kinds: hooks, config test, server connection, database
        /// test, optional update, terminal check, parameter and security loading, hardware start
        /// and StartAfter. Each stage checks Closing so a stop requested during startup ends it
        /// early.
        /// </summary>
        private void DoStart()
        {
            try
            {
                started = false;
                // Routes progress messages to the splash form, if one exists.
                OnProgress += bgApplicationBase_OnProgress;

                StartBefore();
                if (this is IbgAppConfig) Config.TestAppConfig();

                Log("Do Start");
                if (Closing)
                {
                    DoStop();
                    return;
                }
                
                if (this is IAppbgSrvClient)
                {
                    // A forms user can stop the retries when ShowServerError returns false, and
                    // the application then stops with started still false. Non-forms applications
                    // retry at once, with no pause, until Start succeeds.
                    while (!_server.Start())
                        if (this is IbgAppForms && !ShowServerError("Unable to connect to the server")) { DoStop(); return; }
                }

                // Set only after the server connection succeeds, so a stop during the retry loop
                // skips hardware and connection cleanup in DoStop.
                started = true;
                // IbgConnectionDB applications wait until the database answers; plain
                // IbgAppDatabase applications test it once, and for non-forms a failure throws
                // into the catch below.
                if (this is IbgConnectionDB && !Closing) TestDatabaseWhileNotConnected();
                else if (this is IbgAppDatabase && !Closing) TestDatabase();
                Log("Do Start com ligação");

                // Raised after the database test even when a forms user was only shown a
                // connection error.
                if (DatabaseStarted != null) DatabaseStarted();
                Log("Do Start BD iniciada");
                BeforeUpdate();
                // When Update returns true, the application stops: no hardware start, no
                // StartAfter and no "Concluded" progress.
                if (DoUpdate && Update()) { DoStop(); return; }
                // Only reached when no update ran or Update returned false.
                AfterUpdate("");

                #region Start do Hardware e END para terminais

                if (Instance is IbgAppForms && !Closing)
                {
                    RaiseProgress("Start Configuracions");
                    // A forms terminal stops here when it is neither a service nor a tester, lacks
                    // a computer or application record, has no first gestor and is not
                    // multi-entity.
                    if (!(this is IbgService) && !(this is IbgTester)
                        && (Info.Computer == null || Info.Application == null)
                        && GetFirstGestor() == null
                        && !MultiEntidade())
                    {
                        Log("Posto não configurado");
                        string tit = "";
                        if (_info.Application != null)
                            tit = _info.Application.Name;

                        // A missing application record is reported as a missing license; otherwise
                        // the computer record is the one missing.
                        if (Info.Application == null)
                            MessageBox.Show("Application without license.", tit, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                            MessageBox.Show("str Terminal No Access", tit, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        DoStop();
                        return;
                    }


                    Instance.OnComOpenError = CommError;
                }

                #endregion

                Log("Do Start Antes config");

                // Returns without DoStop because Closing is only true once a stop is already in
                // progress.
                if (Closing) return;

                Log("Load Config");
                if (Config.Params != null) Config.Params.Load();
                if (Config.Security != null) Config.Security.Load();
                Log("End LoadCOnfig");

                if (Info.Application != null) { }
                if (Info.Computer != null) { }//Carrega dados do posto e da aplicação

                // When StartOnlyWhenNeeded returns true hardware is not started here, and DoStop
                // does not stop it either.
                if (!Closing && !StartOnlyWhenNeeded())
                    Hardware.Start(); //Inicio Hardware

                StartAfter();
                // Services skip the final progress message because RaiseProgress only acts for
                // forms anyway.
                if (!(Instance is IbgService))
                    RaiseProgress("Concluded");
                Log("Starting");
            }
            catch (Exception ex)
            {
                // Startup failures go straight to the "WellaVio" event log and are not rethrown.
                // The caller cannot tell that startup failed, except through Status or started.
                EventLog.WriteEntry("WellaVio", ex.ToString());
            }

        }
        /// <summary>
        /// True only when the value equals the DataServer application type.
        /// </summary>
        bool IsDataServer(int valor)
        {
            return valor == (int)ApplicationTypes.DataServer;
        }

        public virtual bool MultiEntidade()
        {
            return false;
        }

        public virtual IComputerBase GetFirstGestor()
        {
            return null;
        }
        
        /// <summary>
        /// Runs the automatic updater; an exception counts as "no update", so startup carries on.
        /// </summary>
        public virtual bool Update()
        {
            try
            {
                updater = new Updater(this);
                return updater.AutoUpdate();
            }
            catch (Exception)
            {
                return false;
            }

            
        }

        /// <summary>
        /// Target of OnComOpenError: non-forms applications report false, forms applications show
        /// the port name and return the user's answer.
        /// </summary>
        private bool CommError(string ComName, Exception ex)
        {
            if (!(Instance is IbgAppForms)) return false;
            return ((Instance as IbgAppForms).ShowError("Hardware Error COM ports:" + ComName, true));
        }

        /// <summary>
        /// Always false for non-forms applications; for forms it returns the answer of the error
        /// dialog.
        /// </summary>
        public bool ShowError(string mensagem)
        {
            return ((Instance is IbgAppForms) && (Instance as IbgAppForms).ShowError(mensagem, false));
        }

        public bool IsForms
        {
            get
            {
                return this is IbgAppForms;
            }
        }
        
        public IbgAppForms AsForms
        {
            get
            {
                return this as IbgAppForms;
            }
        }

        protected virtual void StartBefore() { }
        protected virtual void StartAfter() { }


        /// <summary>
        /// Resets the database object before testing the connection. A failure throws "DATABASE
        /// OFF" for non-forms applications and only shows an error for forms applications, which
        /// then continue starting.
        /// </summary>
        protected virtual void TestDatabase()
        {
            if (Closing) return;
            if (Instance is IbgAppForms) RaiseProgress(Strings.bgResources.strConnectingToDataBase);
            _database.Reset();

            if (!_database.TestDBConnection())
            {
                if (!IsForms) throw new Exception("DATABASE OFF");
                AsForms.ShowError("1|Error connecting the Database", true);
            }
            else Log("Database started");
        }

        /// <summary>
        /// Retries until the connection test succeeds or Closing becomes true. For non-forms
        /// applications the thrown error is caught, logged and followed by a 100 ms pause; for
        /// forms the error dialog is shown and the loop retries without a pause. The attempt
        /// counter in the log starts at 1.
        /// </summary>
        protected virtual void TestDatabaseWhileNotConnected()
        {
            long count = 0;
            if (Closing) return;

            bool finish = false;
            while (!Closing && !finish)
            {
                try
                {
                    count++;
                    Log(" A tentar ligar à BD tentativa: " + count.ToString());
                    if (Instance is IbgAppForms) RaiseProgress(Strings.bgResources.strConnectingToDataBase);
                    _database.Reset();

                    if (!_database.TestDBConnection())
                    {
                        if (!IsForms) throw new Exception("DATABASE OFF");
                        AsForms.ShowError("1|Error connecting the Database", true);
                    }
                    else
                    {
                        finish = true;
                        Log("Database started");
                    }
                }
                catch (Exception ex)
                {
                    Log("A tentar ligar à BD erro: " + ex.Message);
                    Thread.Sleep(100);
                }
            }
        }

        #region Eventos - Log

        /// <summary>
        /// Opens the "WellaVio" event log once and caches it: it reuses an existing log with that
        /// name, otherwise it registers the source and creates it with OverwriteAsNeeded so a full
        /// log drops old entries. An exception before the new EventLog is assigned leaves _Log
        /// null, so the next access tries again.
        /// </summary>
        static private EventLog MyLog
        {
            get
            {
                try
                {

                    if (_Log != null) return _Log;

                    EventLog[] eventsLogs = EventLog.GetEventLogs();
                    const string LOGNAME = "WellaVio";

                    if (_Log == null)
                    {
                        foreach (EventLog ev in eventsLogs)
                        {
                            if (ev.Log != LOGNAME) continue;

                            _Log = ev;
                            _Log.Source = LOGNAME;
                            return _Log;
                        }
                    }

                    if (!EventLog.SourceExists(LOGNAME)) EventLog.CreateEventSource(LOGNAME, LOGNAME);
                    _Log = new EventLog();
                    _Log.Log = LOGNAME;
                    _Log.Source = LOGNAME;
                    if (_Log.OverflowAction != OverflowAction.OverwriteAsNeeded) _Log.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
                }
                catch { }

                return _Log;
            }
        }

        /// <summary>
        /// Regista no LOG para uma source 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        static public EventLog GetCustomLog(string source)
        {
            // The cache list is created lazily on first use.
            if (_CustomLogs == null) _CustomLogs = new List<EventLog>();
            EventLog res = GetFromCustomLog(source);

            // When the log cannot be found or created, nothing is cached and the next call tries
            // again.
            if (res == null)
            {
                res = CreateLog(source);
                if (res != null) _CustomLogs.Add(res);
            }
            else res.Source = source;

            return res;
        }

        /// <summary>
        /// tenta obter LOG da lista
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        static private EventLog GetFromCustomLog(string source)
        {
            foreach (EventLog l in _CustomLogs)
            {
                // Logs are matched by log name, which CreateLog makes equal to the source name.
                if (l.Log == source) return l;
            }
            return null;
        }

        /// <summary>
        /// Cria um novo logo para uma source inexistente
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        static private EventLog CreateLog(string source)
        {
            EventLog log = null;
            try
            {
                // An existing log with the same name is returned as is, without changing its
                // overflow policy.
                foreach (EventLog ev in EventLog.GetEventLogs())
                {
                    if (ev.Log != source) continue;

                    return ev;
                }


                // The source and the log get the same name, so one source maps to one dedicated
                // log.
                if (!EventLog.SourceExists(source)) EventLog.CreateEventSource(source, source);
                log = new EventLog();
                log.Log = source;
                log.Source = source;
                if (log.OverflowAction != OverflowAction.OverwriteAsNeeded) log.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
            }
            catch { }

            return log;
        }

        /// <summary>
        /// Shared lock for Log, LogCustom and LogCustomInFile, so entries from different threads
        /// are written one at a time.
        /// </summary>
        static private object KeyLog = new object();

        public static void WriteEventLog(string Message)
        {
            try
            {
                Log(Message);
            }
            catch { }
        }

        #endregion

        public static void Stop()
        {
            Instance.DoStop();
        }

        /// <summary>
        /// Sets Closing first so startup stages and retry loops still running see it. Hardware and
        /// the connection record are closed only if startup got past the server connection; the
        /// server client is stopped in every case.
        /// </summary>
        private void DoStop()
        {
            _Closing = true;
            if (started)
            {
                string pc="";
                // An empty computer name is passed when no computer record is loaded.
                if (Info != null && Info.Computer != null)
                    pc = Info.ComputerName;

                GetCloseConnection(pc);

                StopBefore();
                if (!StartOnlyWhenNeeded()) 
                Hardware.Stop();
            }

            if (this is IAppbgSrvClient)
                _server.Stop();

            // Forms applications exit the message loop and services stop the ServiceBase; console
            // programs do nothing here, and any other kind throws, so StopAfter is not reached for
            // it.
            if (this is IbgAppForms) DoStop_Forms();
            else
                if (this is IbgService) DoStop_Service();
                else
                    if (!(this is IbgConsole))
                        ErrorAppTypeUnknown();


            StopAfter();
            D.W("App Stop");
        }

        public abstract void GetCloseConnection(string nome);

        protected virtual void StopBefore() { }
        protected virtual void StopAfter() { }

        /// <summary>
        /// Reinicial a aplicação
        /// </summary>
        public static void Restart()
        {
            Instance.DoRestart();
        }

        /// <summary>
        /// Console programs have no restart action; unknown kinds log and throw.
        /// </summary>
        internal void DoRestart()
        {

            switch (this)
            {
                case IbgAppForms _:
                    DoRestart_Forms();
                    break;
                case IbgService _:
                    DoRestart_Service();
                    break;
                case IbgConsole _:
                    break;
                default:
                    ErrorAppTypeUnknown();
                    break;
            }
        }

        /// <summary>
        /// Console programs pump messages the same way as forms; services only sleep for 1 ms.
        /// </summary>
        protected virtual void DoDoEvents()
        {
            switch (this)
            {
                case IbgAppForms _:
                    DoDoEvents_Forms();
                    break;
                case IbgService _:
                    DoDoEvents_Service();
                    break;
                case IbgConsole _:
                    DoDoEvents_Forms();
                    break;
                default:
                    ErrorAppTypeUnknown();
                    break;
            }
        }

        /// <summary>
        /// Faz um refresh ao form principal da aplicação.
        /// </summary>
        public static void DoEvents()
        {
            Instance.DoDoEvents();
        }

        /// <summary>
        /// Invoca um método no form
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool Invoke(Delegate method, params object[] args)
        {
            return Instance.DoInvoke(method, args);
        }

        /// <summary>
        /// Non-forms applications report true without running the delegate; forms applications use
        /// DoInvoke_Forms, which returns false after invoking.
        /// </summary>
        private bool DoInvoke(Delegate method, params object[] args)
        {
            if (!(this is IbgAppForms)) return true;

            return DoInvoke_Forms(method, args);
        }

        #region Console

        private void DoRun_Console()
        {
            DoStart();
        }

        #endregion

        #region Forms

        /// <summary>
        /// Enables visual styles before any form is created, then starts with the splash when the
        /// subclass supplies one, otherwise with the main form.
        /// </summary>
        protected virtual void DoRun_Forms()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            _formSplash=(IfrmSplash)appForms.GetFormSplash();

            if (_formSplash == null) RunMainForm();
            else RunSplash();
        }

        public Form MainForm { get => _mainForm; }

        public Form SplashForm { get => _formSplash as Form; }

        public string SecurityName
        {
            get
            {
                return (appForms == null) ? "" : appForms.SecurityName;
            }
        }

        /// <summary>
        /// Direct cast, so it throws for applications that do not implement IbgAppForms.
        /// </summary>
        private IbgAppForms appForms
        {
            get
            {
                return (IbgAppForms)this;
            }
        }

        public bool IsInSplash
        {
            get
            {
                return ((_formSplash != null) && ((Control)_formSplash).Visible);
            }
        }

        public bool IsInMain
        {
            get
            {
                return ((_mainForm != null) && _mainForm.Visible);
            }
        }

        /// <summary>
        /// The splash form owns the message loop; the whole startup runs from its Shown handler,
        /// and closing the splash ends Application.Run.
        /// </summary>
        private void RunSplash()
        {
            _formSplash.Shown += _formSplash_Shown;
            System.Windows.Forms.Application.Run((Form)_formSplash);
        }

        /// <summary>
        /// Without a splash, DoStart runs synchronously before the main form exists, and DoStop
        /// runs once the main form's message loop ends.
        /// </summary>
        private void RunMainForm()
        {
            D.W("RunMainForm");
            DoStart();
            if (Closing) return;

            _mainForm = appForms.GetFormMain();
            System.Windows.Forms.Application.Run(_mainForm);

            DoStop();
        }

        private void bgApplicationBase_OnProgress(string msg)
        {
            if (_formSplash == null) return;

            // Shows the latest progress text on the splash, if one is in use.
            _formSplash.Info = msg;
        }

        /// <summary>
        /// Default true; when a subclass returns false the computer and connection permission
        /// checks after startup are skipped.
        /// </summary>
        protected virtual bool CheckPC()
        {
            return true;
        }

        /// <summary>
        /// Performs startup while the splash is visible, checks the terminal configuration and
        /// connection permission, then shows either the main form or the login form modally. The
        /// splash is closed after the dialog returns or when a check fails, which ends the splash
        /// message loop.
        /// </summary>
        private void _formSplash_Shown(object sender, EventArgs e)
        {
            splashwait = true;
            // One-shot timer that caps the wait below at about 2000 ms when DoStart returned
            // without setting started.
            timerSplash = new System.Windows.Forms.Timer();
            timerSplash.Tick += timerSplash_Tick;
            timerSplash.Interval = 2000;
            timerSplash.Enabled = true;
            D.W("_formSplash_Shown");

            DoStart();
            if (Closing) return;

            if (this is IbgAppForms && CheckPC())
            {
                D.W("CheckPC");
                // Outside multi-entity mode a missing computer record or a failed TestAppConfig
                // denies access and shuts down.
                if (!MultiEntidade() && ( _info.Computer == null || !TestAppConfig())) //Erro de configuração
                {
                    D.W("Computer is null");
                    MessageBox.Show("str Terminal No Access", _info.Application == null ? "" : _info.Application.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DoStop();                        
                    _formSplash.Close();
                    return;
                }
                else
                {
                    if (!MultiEntidade() && (Info.Application.Type != (int)AplicationTypes.TestCenter))
                    {
                        D.W("GetConnectPermission");
                        // The operator id defaults to 0 when no operator is known yet.
                        long opid = 0;
                        if (Info.Operator != null) opid = Info.Operator.ID;
                        // The permission is asked from the server with computer name, application
                        // type, operator and base entity; a refusal stops the application.
                        if (!GetConnectPermission(Info.ComputerName, Info.Application.Type, opid, Info.EntityBase.ID).Resposta)
                        {
                            D.W("Connect permition false");
                            Log("Aplicação não configurada");
                            MessageBox.Show("The application is not configured", _info.Application.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            DoStop();
                            _formSplash.Close();
                            return;
                        }

                        GetCloseConnection(Info.ComputerName);
                        D.W("Connect permition true");
                    }
                }
            }

            D.W("Before DuringSplash");
            ((IbgAppForms)this).DuringSplash();
            D.W("After DuringSplash");
            _FormLogin = appForms.GetFormLogin();

            // Ends as soon as started is true or the splash timer has fired, pumping messages
            // meanwhile so the splash stays responsive.
            while (splashwait && !started)
            {
                D.W("Wating");
                DoEvents();
            }

            _formSplash.Hide();

            // No login form means the main form opens directly as a modal dialog inside the
            // splash's message loop.
            if (_FormLogin == null)//Avança para a janela principal
            {
                _mainForm = appForms.GetFormMain();
                _mainForm.ShowDialog();
            }
            else //Abre login
            {
                _mainForm = _FormLogin;
                // Any result other than OK skips the main form and goes straight to shutdown.
                if (_FormLogin.ShowDialog() == DialogResult.OK)
                {
                    // In multi-entity mode the configuration and connection permission checks run
                    // only after login, when the operator is known.
                    if (MultiEntidade())
                    {
                        if (GetFirstGestor() == null && Info.Computer == null)
                        {
                            Log("Application is not configured");
                            MessageBox.Show("The application is not configured");
                            MessageBox.Show("The application is not configured");
                            DoStop();
                            return;
                        }
                        else
                        {
                            if (Info.Application.Type != (int)AplicationTypes.TestCenter)
                            {
                                D.W("GetConnectPermission");
                            if (!GetConnectPermission(Info.ComputerName, Info.Application.Type,Info.Operator.ID, Info.EntityBase.ID).Resposta)
                            {
                                D.W("Connect permition false");
                                MessageBox.Show(Strings.bgResources.strTerminalNoAccess,
                                    _info.Application.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                DoStop();
                                _formSplash.Close();
                                return;

                            }
                                GetCloseConnection(Info.ComputerName);
                                D.W("Connect permition true");
                            }
                        }
                    }

                    _mainForm = appForms.GetFormMain();
                        D.W("Show Main");
                        _mainForm.ShowDialog();
                    
                }
            }

            // Reached after the main form closes or the login is cancelled; closing the splash
            // ends its Application.Run loop.
            DoStop();
            _formSplash.Close();
        }

        private void timerSplash_Tick(object sender, EventArgs e)
        {
            // Disabled on the first tick so it fires once.
            timerSplash.Enabled = false;
            splashwait = false;
        }

        private void DoStart_Forms()
        {

        }

        private void DoStop_Forms()
        {

            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Launches a new copy of the executable and kills the current process, so DoStop,
        /// StopBefore and StopAfter do not run on this path.
        /// </summary>
        protected virtual void DoRestart_Forms()
        {
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        protected virtual void DoDoEvents_Forms()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Before the main form exists the delegate runs on the login form's thread and the main
        /// form is then requested from the subclass; later calls marshal onto the main form.
        /// </summary>
        protected virtual bool DoInvoke_Forms(Delegate method, params object[] args)
        {
            if (this is IbgAppForms)
            {
                if (_mainForm == null)
                {
                    _FormLogin.Invoke(method, args);
                    _mainForm = (this as IbgAppForms).GetFormMain();
                }
                else
                    _mainForm.Invoke(method, args);

            }
            return false;
        }

        #endregion

        #region FormsManager

        /// <summary>
        /// Stack of open forms: AddForm pushes and RemoveForm pops the last one added.
        /// </summary>
        private static List<Form> Forms
        {
            get
            {
                if (_forms == null) _forms = new List<Form>();
                return _forms;
            }
        }

        public static void AddForm(Form form)
        {
            Forms.Add(form);
        }

        public static void RemoveForm()
        {
            // Removing from an empty stack does nothing.
            if (Forms.Count <= 0) return;

            Forms.RemoveAt(Forms.Count - 1);
        }

        #endregion

        #region Service
        
        ServiceBase _service = null;

        /// <summary>
        /// Created lazily by the subclass through IbgService, so only service applications build
        /// it.
        /// </summary>
        private ServiceBase service
        {
            get
            {
                if (_service == null) _service = ((IbgService)this).CreateServiceBase();
                return _service;
            }
        }

        protected virtual void DoRun_Service()
        {
            // Blocks while the service runs, as ServiceBase.Run does.
            ServiceBase.Run(new ServiceBase[] { service });
        }

        private void DoStart_Service()
        {
        
        }

        private void DoStop_Service()
        {
            // Does nothing when the service object was never created, so stopping does not create
            // one.
            if (_service == null) return;
            service.Stop();
        }

        /// <summary>
        /// Stops the running service and runs the same object again; it does nothing when no
        /// service exists yet.
        /// </summary>
        protected virtual void DoRestart_Service()
        {
            if (_service == null) return;
            service.Stop();
            ServiceBase.Run(service);
        }

        protected virtual void DoDoEvents_Service()
        {
            Thread.Sleep(1);
        }
        #endregion

        /// <summary>
        /// Logs the error and throws, so callers stop at the point of the unknown kind.
        /// </summary>
        private void ErrorAppTypeUnknown()
        {
            bgApplicationBase.Log("Application Type Unknown.", EventLogEntryType.Error);
            throw new Exception("Application Type Unknown.");
        }


        #region Server

        public bool TesteServer()
        {
            return _server.TesteServer();
        }

        #endregion

        #region Database

        public bool TesteDB()
        {
            return _database.TestDBConnection();
        }

        #endregion

        /// <summary>
        /// Prefixes the entry with "SP:" and the stored procedure name, followed by the full
        /// exception text.
        /// </summary>
        internal static void Log(string storedProcedureName, Exception ex)
        {
            Log("SP:" + storedProcedureName + "\r\n" + ex.ToString());
        }

        #region Permissões Normais

        public virtual bool DoPermiteTransferencia()
        {
            return false;
        }
        #region Métodos

        public virtual SecurityResult CheckSecurity(WellaVio.Types.Enums.ActionType actionType, string ActionName)
        {
            return SecurityResult.NewOk();
        }


        #endregion

        #region Virtuais
        /// <summary>
        /// CAlculor das senhas
        /// </summary>
        public abstract string Ppass { get; }
        /// <summary>
        /// Nome da aplicação
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Nome do sistema ao qual a aplicação pertence, este nome é Registado na base de dados.
        /// </summary>
        public abstract WellaVio.Licences.SystemTypes Sistema { get; }
        /// <summary>
        /// identificador numerico da aplicação.
        /// </summary>
        public abstract int Aplicacao { get; }
        /// <summary>
        /// verifica se pode ligar ou não
        /// </summary>
        /// <param name="NomeMaquina"></param>
        /// <param name="aplicacaotipo"></param>
        /// <param name="operador"></param>
        /// <param name="EntidadeID"></param>
        /// <returns></returns>
        public abstract ConnectConnectionResponse GetConnectPermission(string NomeMaquina, int aplicacaotipo, long operador, long EntidadeID);
        protected abstract bool TestAppConfig();
        public virtual bool VerificaBloqueados { get { return false; } }
        #endregion

        /// <summary>
        /// Returns true for the listed application types whatever the device is; otherwise only
        /// devices whose access type is undefined get true.
        /// </summary>
        internal static bool GetClearBuffer(Periferico p)
        {
            if (Config != null && Config.App != null)
            {

                switch (bgApplicationBase.Config.App.Aplicacao)
                {
                    case ((int)AplicationTypes.COT):
                    case ((int)AplicationTypes.Accounting):
                    case ((int)AplicationTypes.Backoffice):
                    case ((int)AplicationTypes.Moneys):
                    case ((int)AplicationTypes.ConfigTool):
                        return true;
                }
            }

            return ((p.io == AccessTypes.undefined) ? true : false);
        }


        public static bool PermiteTransferencia
        {
            get
            {
                return Instance.DoPermiteTransferencia();
            }
        }
        #endregion

        #region Empresa - Entidade

        public abstract string getComputerName(long id);
        public abstract string getAplicationName(long id);
        public abstract string getOperatorName(long id);


        #endregion


        #region HARDWARE

       


        /// <summary>
        /// Default: no hardware validation is required, and IsValidoHardware accepts any key.
        /// </summary>
        public virtual bool PrecisaValidacaoHardware
        {
            get { return false; }
        }

        public virtual bool IsValidoHardware(string chave)
        {
            return true;
        }

        #endregion

        #region Soft

        public abstract string SysID { get; }
        public abstract int TempoDuplaPassagem { get; }
        public abstract string NomeRegisto { get; }

        #endregion

        /// <summary>
        /// When true, DoStart and DoStop leave hardware start and stop to other code.
        /// </summary>
        public virtual bool StartOnlyWhenNeeded()
        {
            return false;
        }

        /// <summary>
        /// Returns 0 when no info or operator is loaded.
        /// </summary>
        public static long GetOperadorID()
        {
            return (Info!=null && Info.Operator!=null)? Info.Operator.ID : 0;
        }

        public static long AnoLectivoReports { get; set; }
            
        /// <summary>
        /// Called by DoStart after the database stage, when it is set.
        /// </summary>
        public Sub DatabaseStarted { get; set; }
        
    }
}
