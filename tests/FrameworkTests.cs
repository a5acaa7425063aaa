/*
 * Tests bgApplicationBase's start and stop across console, service, forms and plain applications,
 * as well as its logs, configuration file, parameter and permission scopes, printing and
 * peripherals. Each TestApp subclass becomes the running application when constructed and records
 * its hook calls in Calls, so a test can check the order in which Run and Stop call them.
 * TestConfig hands StoredParams and StoredSecurity to the loader as the stored entries. TestInfo
 * fixes this terminal as computer 5 running application 3, the scopes those entries name.
 * Process-wide statics mean tests run one at a time, some in a fresh AppDomain or on a thread of
 * their own.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Applications.Configs;
using WellaVio.Applications.Hard;
using WellaVio.Applications.Infos;
using WellaVio.Licences;
using WellaVio.Net.Frames;
using WellaVio.Print;
using WellaVio.Types.Enums2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WellaVio.Tests
{
    /// <summary>An application of the tests' own; each one becomes bgApplicationBase.Instance.</summary>
    public class TestApp : bgApplicationBase
    {
        /// <summary>
        /// Hook names in the order they ran, plus "close &lt;computer&gt;" for each
        /// GetCloseConnection.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Entries the loader receives; tests add them before calling Run.
        /// </summary>
        public List<bgAppParam> StoredParams = new List<bgAppParam>();
        public List<bgAppSecurity> StoredSecurity = new List<bgAppSecurity>();

        /// <summary>
        /// Also clears the static Closing flag that an earlier Stop leaves set.
        /// </summary>
        public TestApp() { _app = this; Closing = false; }

        public override string Ppass => "test-pass";
        public override string Name => "TestApp";
        public override SystemTypes Sistema => SystemTypes.NorlezoGestor;
        /// <summary>
        /// Appears in the log text as "Aplication ID:7-&gt;TestApp".
        /// </summary>
        public override int Aplicacao => 7;
        public override string SysID => "SYS";
        public override int TempoDuplaPassagem => 0;
        public override string NomeRegisto => "Reg";
        /// <summary>
        /// Answers every request with a response built from false.
        /// </summary>
        public override ConnectConnectionResponse GetConnectPermission(string n, int t, long o, long e) => new ConnectConnectionResponse(false);
        protected override bool TestAppConfig() => true;
        public override void GetCloseConnection(string nome) => Calls.Add("close " + nome);
        /// <summary>
        /// These names feed the editor rows; for example, operator 4 becomes "Op4" and computer 9
        /// becomes "PC9".
        /// </summary>
        public override string getComputerName(long id) => "PC" + id;
        public override string getAplicationName(long id) => "App" + id;
        public override string getOperatorName(long id) => "Op" + id;
        protected override void StartBefore() => Calls.Add("StartBefore");
        protected override void StartAfter() => Calls.Add("StartAfter");
        protected override void StopAfter() => Calls.Add("StopAfter");
        /// <summary>
        /// Peripheral 1 is the one the start adds.
        /// </summary>
        public override void HardwareInitList() => AddHardware(new Periferico(true, 1, AccessTypes.undefined));
        protected override bgConfigBase CreateConfig() => new TestConfig(this);
        protected override bgAplicationInfo CreateInfo() => new TestInfo(this);
    }

    /// <summary>
    /// Implementing IbgConsole selects the console path of Run and Stop.
    /// </summary>
    public class ConsoleApp : TestApp, IbgConsole { }

    public class ServiceApp : TestApp, IbgService
    {
        public ServiceBase CreateServiceBase() => new ServiceBase { ServiceName = "WellaVioTest" };
        /// <summary>
        /// Records that the service path ran and then starts, so Calls begins with "service run".
        /// </summary>
        protected override void DoRun_Service() { Calls.Add("service run"); Start(); }
    }

    /// <summary>
    /// With a null splash and login, the start goes straight to the main form.
    /// </summary>
    public class MainFormApp : TestApp, IbgAppForms
    {
        public Form GetFormSplash() => null;
        public Form GetFormLogin() => null;
        public Form GetFormMain()
        {
            Form main = new Form();
            // Closing the main form as soon as it is shown lets the run go on to its stop steps,
            // as the expected Calls show.
            main.Shown += (s, e) => { Calls.Add("main shown"); main.Close(); };
            return main;
        }
        public void DuringSplash() => Calls.Add("DuringSplash");
        /// <summary>
        /// Records the message and declines any retry.
        /// </summary>
        public bool ShowError(string msg, bool retry) { Calls.Add(msg); return false; }
        public string SecurityName => "Tests";
    }

    /// <summary>
    /// Implementing IbgAppConfig gives the start a way to create a configuration file that is
    /// missing.
    /// </summary>
    public class ConfigApp : ServiceApp, IbgAppConfig
    {
        public void CreateAppConfig(StreamWriter w) => Calls.Add("CreateAppConfig");
    }

    /// <summary>A forms application whose application server is not there.</summary>
    public class NoServerApp : MainFormApp, WellaVio.Applications.IAppbgSrvClient
    {
        public Net.NorlezoServer.AppClient CreateServer(bgApplicationBase app)
        {
            // Binding to port 0 lets the system pick a free port; stopping the listener leaves
            // nothing listening there, so the client cannot connect.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return new Net.NorlezoServer.AppClient("127.0.0.1", port);
        }
    }

    /// <summary>A forms application with a splash, on a terminal without computer and application data.</summary>
    public class NoPcApp : MainFormApp, IbgAppForms
    {
        /// <summary>
        /// Info collects whatever progress text the start writes.
        /// </summary>
        public class Splash : Form, IfrmSplash { public string Info { get; set; } }
        /// <summary>
        /// The new method hides MainFormApp's, and listing IbgAppForms again maps the interface to
        /// this one, so this application gets a splash.
        /// </summary>
        public new Form GetFormSplash() => new Splash();
        /// <summary>
        /// Gives the start a first manager computer, with ID 1.
        /// </summary>
        public override IComputerBase GetFirstGestor() => new ComputerBase { ID = 1 };
        protected override bgAplicationInfo CreateInfo() => new NoPcInfo(this);
    }

    public class NoPcInfo : bgAplicationInfo
    {
        public NoPcInfo(bgApplicationBase app) : base(app) { }
        /// <summary>
        /// No computer and no application for this terminal.
        /// </summary>
        protected override IComputerBase GetComputer() => null;
        protected override IApplicationBase GetApplication() => null;
    }

    public class TestInfo : bgAplicationInfo
    {
        public TestInfo(bgApplicationBase app) : base(app) { }
        /// <summary>
        /// Computer 5 and application 3 are the scopes the parameter tests store entries for.
        /// </summary>
        protected override IComputerBase GetComputer() => new ComputerBase { ID = 5, Name = "PC5" };
        protected override IApplicationBase GetApplication() => new ApplicationBase { ID = 3, Name = "Test", Type = (int)ApplicationTypes.Gestor };
    }

    public class TestConfig : bgConfigBase
    {
        public TestConfig(bgApplicationBase app) : base(app) { }
        /// <summary>
        /// Makes the start require a configuration file.
        /// </summary>
        public override bool NeedAppConfig => true;
        public override ParameterClass CreateParameters() => new TestParams();
        protected override StandartSecurityClass.bgSecurityClass CreateSecurity() => new TestSecurity();
        /// <summary>
        /// Hands the test's stored entries to the loader.
        /// </summary>
        protected override void LoadParameterList(List<bgAppParam> list) => list.AddRange(((TestApp)App).StoredParams);
        protected override void LoadSecurityList(List<bgAppSecurity> list) => list.AddRange(((TestApp)App).StoredSecurity);
    }

    public class TestParams : ParameterClass
    {
        /// <summary>
        /// The initializers are the defaults; for example, GetDefaultValue("Copies") gives 1.
        /// </summary>
        public int Copies { get; set; } = 1;
        public string Title { get; set; } = "none";
        public bool Beep { get; set; }
        public string Footer { get; set; }
        /// <summary>
        /// Loaded from the day's name, for example "Friday".
        /// </summary>
        public DaysWeek Day { get; set; }
        /// <summary>
        /// A ParameterClass property forms a group whose members are keyed by dotted names such as
        /// "Print.Margin".
        /// </summary>
        public PrintGroup Print { get; set; }
    }

    public class PrintGroup : ParameterClass
    {
        public int Margin { get; set; } = 4;
    }

    /// <summary>Parameters whose group is set before Load, as a constructor would set it.</summary>
    public class PresetParams : ParameterClass
    {
        /// <summary>
        /// Created here, so Load must fill this instance instead of replacing it.
        /// </summary>
        public PrintGroup Print { get; set; } = new PrintGroup();
        public Code Code { get; set; }
    }

    public class Code : Types.IParsable
    {
        private string text;
        /// <summary>
        /// Keeps the text and returns itself as the parsed value.
        /// </summary>
        public object Parse(string value) { text = value; return this; }
        public string GetString() => text;
    }

    public class TestSecurity : StandartSecurityClass.bgSecurityClass
    {
        /// <summary>
        /// Holds permissions keyed like "Clients.Edit".
        /// </summary>
        public ListSecurity Clients { get; set; }
    }

    // Forms, printing and the application's statics are shared by the whole process: one test at a time.
    [CollectionDefinition("bgApplicationBase", DisableParallelization = true)]
    public class AppCollection { }

    /// <summary>
    /// Joins the same one-at-a-time collection as FormsTests.
    /// </summary>
    [Collection("bgApplicationBase")]
    public class FrameworkTests
    {
        /// <summary>
        /// Initialised when the class is first used, before any test logs, so the variable is set
        /// before the event log is read.
        /// </summary>
        private static readonly string EventLogFolder = UseLocalEventLog();

        /// <summary>
        /// An explicit static constructor removes beforefieldinit, so the field initialiser runs
        /// exactly when the class is first touched.
        /// </summary>
        static FrameworkTests() { }

        /// <summary>Mono drops event log entries unless MONO_EVENTLOG_TYPE names a store.</summary>
        private static string UseLocalEventLog()
        {
            string type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            // An existing local store is kept; otherwise a new folder under the temp path is used
            // for this process.
            if (type == null || !type.StartsWith("local:"))
            {
                type = "local:" + Path.Combine(Path.GetTempPath(), "wellavio-eventlog-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", type);
            }
            // Returns the folder after "local:"; for example, "local:/tmp/x" gives "/tmp/x".
            return type.Substring("local:".Length);
        }

        /// <summary>
        /// Each entry is one file in the log's subfolder; with no folder yet, there are no entries.
        /// </summary>
        private static string[] EventLogEntries(string log) =>
            Directory.Exists(Path.Combine(EventLogFolder, log))
                ? Directory.GetFiles(Path.Combine(EventLogFolder, log)).Select(File.ReadAllText).ToArray()
                : new string[0];

        [Fact]
        public void ConsoleApplicationRunsItsStartAndStops()
        {
            ConsoleApp app = new ConsoleApp();
            Exception error = null;
            app.OnError += ex => error = ex;
            bool closed = false;
            app.OnCloseApplication += () => closed = true;

            // For a console application, Run calls StartBefore and then StartAfter and returns.
            bgApplicationBase.Run(app);
            Assert.Same(app, bgApplicationBase.Instance);
            Assert.Equal(new[] { "StartBefore", "StartAfter" }, app.Calls);

            // Outside forms there is nothing to invoke on, and restart does nothing for a console.
            Assert.True(bgApplicationBase.Invoke(new Action(() => app.Calls.Add("invoked"))));
            bgApplicationBase.Restart();
            bgApplicationBase.DoEvents();
            app.RaiseError(new InvalidOperationException("boom"));
            Assert.IsType<InvalidOperationException>(error);
            app.RaiseCloseApplication();
            Assert.True(closed);
            // With no OnRetry handler, the answer is false.
            Assert.False(app.RaiseRetry("retry?"));
            app.OnRetry += msg => msg == "retry?";
            // With a handler, its answer is returned.
            Assert.True(app.RaiseRetry("retry?"));

            bgApplicationBase.Stop();
            // Stop sets the static Closing flag, which TestApp's constructor clears again.
            Assert.True(bgApplicationBase.Closing);
            // Stop closes this computer's connection before calling StopAfter.
            Assert.Equal(new[] { "StartBefore", "StartAfter", "close " + bgApplicationBase.Info.ComputerName, "StopAfter" }, app.Calls);
        }

        [Fact]
        public void ServiceAndPlainApplicationsTakeTheirOwnPaths()
        {
            ServiceApp service = new ServiceApp();
            bgApplicationBase.Run(service);
            // The service path calls DoRun_Service before the start hooks.
            Assert.Equal(new[] { "service run", "StartBefore", "StartAfter" }, service.Calls);
            bgApplicationBase.Restart();
            bgApplicationBase.Stop();
            Assert.Contains("StopAfter", service.Calls);

            // A class that is neither forms, service nor console only starts: stopping it is an error.
            TestApp plain = new TestApp();
            bgApplicationBase.Run(plain);
            Assert.Equal(new[] { "StartBefore", "StartAfter" }, plain.Calls);
            // For a plain application, Stop throws an Exception with this message.
            Assert.Equal("Application Type Unknown.", Assert.Throws<Exception>(() => bgApplicationBase.Stop()).Message);
        }

        [Fact]
        public void FormsApplicationWithoutSplashStartsShowsItsMainFormAndStops()
        {
            MainFormApp app = new MainFormApp();
            List<string> progress = new List<string>();
            // Kept in a variable so it can be removed from the static event; a handler left on it
            // would also see later tests' progress.
            bgApplicationBase.EventProgress onProgress = msg => progress.Add(msg);
            bgApplicationBase.OnProgress += onProgress;
            // On a thread of its own: the Application.Exit of the stop ends only that thread's loops.
            System.Threading.Thread ui = new System.Threading.Thread(() => bgApplicationBase.Run(app));
            ui.Start();
            // Waits at most 60 s, so a hang fails the test instead of blocking the run.
            try { Assert.True(ui.Join(60000)); }
            finally { bgApplicationBase.OnProgress -= onProgress; }

            Assert.Equal(new[] { "StartBefore", "StartAfter", "main shown", "close " + bgApplicationBase.Info.ComputerName, "StopAfter" }, app.Calls);
            // Without a splash, only these two progress texts are raised.
            Assert.Equal(new[] { "Start Configuracions", "Concluded" }, progress);
            Assert.Equal("Tests", app.SecurityName);
            // MainFormApp declines the retry for this error text.
            Assert.False(app.ShowError("1|Error connecting the Database"));
        }

        [Fact]
        public void LogGoesToTheEventLogOnLogAndFiles()
        {
            TestApp app = new ConsoleApp();
            List<string> seen = new List<string>();
            bgApplicationBase.bgEventLog onLog = (msg, type) => seen.Add(type + ":" + msg);
            bgApplicationBase.OnLog += onLog;
            string mark = Guid.NewGuid().ToString("N");
            try
            {
                bgApplicationBase.Log("app " + mark);
                bgApplicationBase.LogCustom("CustomSrc", "custom " + mark);
                LogWriter.WriteError("CustomSrc", "writer " + mark);
            }
            finally { bgApplicationBase.OnLog -= onLog; }

            // The application log is prefixed with the application's number and name; the custom
            // log has only a blank line before "Message: ".
            Assert.Equal(new[] { "Information:Aplication ID:7->TestApp\r\n\r\nMessage: app " + mark, "Information:\r\nMessage: custom " + mark },
                seen.Where(x => x.Contains(mark)));
            Assert.Contains(EventLogEntries("WellaVio"), e => e.Contains("Message: app " + mark));
            // EntryType 4 is Information and 1 is Error, as EventLogEntryType numbers them.
            Assert.Contains(EventLogEntries("CustomSrc"), e => e.Contains("custom " + mark) && e.Contains("EntryType: 4"));
            Assert.Contains(EventLogEntries("CustomSrc"), e => e.Contains("writer " + mark) && e.Contains("EntryType: 1"));

            // One file per source and day in the Logs folder of the application's base directory.
            bgApplicationBase.LogCustomInFile("tests", "in file " + mark);
            string day = DateTime.Now.ToString("yyyyMMdd");
            // Files are named <source>_<yyyyMMdd>.log.
            Assert.Contains("|in file " + mark, File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "Logs/tests_" + day + ".log"));

            // Debug files go to the logs folder next to the framework assembly, which is created
            // here first.
            string debugFolder = Path.Combine(Path.GetDirectoryName(typeof(bgApplicationBase).Assembly.Location), "logs");
            Directory.CreateDirectory(debugFolder);
            // DebugInFile is static, so it is reset in finally.
            bgApplicationBase.DebugInFile = true;
            try { bgApplicationBase.Log("debug " + mark); }
            finally { bgApplicationBase.DebugInFile = false; }
            Assert.Contains("|LOG: debug " + mark, File.ReadAllText(Path.Combine(debugFolder, "Debug_" + day + ".log")));
        }

        [Fact]
        public void FileLogKeepsOneDailyFilePerNameAndDropsTheFifteenDaysOld()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            Directory.CreateDirectory(folder);
            // 15 and 14 days back sit on either side of the age limit: WriteFile removes the first
            // file and keeps the second.
            string old = Path.Combine(folder, "flA" + DateTime.Now.AddDays(-15).ToString("yyyyMMdd") + ".log");
            string recent = Path.Combine(folder, "flA" + DateTime.Now.AddDays(-14).ToString("yyyyMMdd") + ".log");
            File.WriteAllText(old, "");
            File.WriteAllText(recent, "");
            string day = DateTime.Now.ToString("yyyyMMdd");
            // Today's files are deleted so they hold only this test's lines.
            File.Delete(Path.Combine(folder, "flA" + day + ".log"));
            File.Delete(Path.Combine(folder, "flB" + day + ".log"));

            FileLog.Instance.WriteFile("flA", "one");
            FileLog.Instance.WriteFile("flB", "two");
            FileLog.Instance.WriteFile("flA", "three");

            string[] a = File.ReadAllLines(Path.Combine(folder, "flA" + day + ".log"));
            // Lines starting with "Date|" are headers; every other line is "<time>|<text>".
            Assert.Equal(new[] { "one", "three" }, a.Where(l => !l.StartsWith("Date|")).Select(l => l.Split('|')[1]));
            Assert.Equal("two", File.ReadAllLines(Path.Combine(folder, "flB" + day + ".log"))[1].Split('|')[1]);
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));

            // Threads logging at once each get every line written whole.
            File.Delete(Path.Combine(folder, "flC" + day + ".log"));
            System.Threading.Tasks.Parallel.For(0, 4000, n => FileLog.Instance.WriteFile("flC", "line " + n));
            // All 4000 lines must be whole: a 10-character date, a space, an 8-character time, a
            // bar and the text.
            Assert.Equal(4000, File.ReadAllLines(Path.Combine(folder, "flC" + day + ".log")).Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^[-0-9]{10} [:0-9]{8}\|line \d+$")));
        }

        [Fact]
        public void ProcedureLogsWriteOneColumnPerHeader()
        {
            // Construction alone makes this the running application whose Info the logs use.
            new ConsoleApp();
            string folder = Path.Combine(Path.GetTempPath(), "wellavio-sp-" + Guid.NewGuid().ToString("N"));
            StoredProcedureExecutionLog sp = StoredProcedureExecutionLog.Instance;
            sp.Start(folder, "sp");
            sp.StartProcedure();
            // Parameters are listed in parentheses, with null written as "null".
            sp.EndProcedure("spGet", 5, "abc", null);
            sp.Close();
            // Single: the Start made one file in the new folder.
            string[] lines = File.ReadAllLines(Directory.GetFiles(folder).Single());
            Assert.Equal("BeginTime|Query|Time(ms)|Parameters", lines[0]);
            // Column 1 holds the procedure name.
            Assert.Contains(lines, l => l.Split('|')[1] == "spGet" && l.EndsWith("|(5,abc,null)"));

            Log.LogFileWriter writer = new Log.LogFileWriter();
            writer.Start();
            writer.StartProcedure();
            writer.EndProcedure("spSet", new int[] { 1, 2 }, "x");
            // The latest file in LogsEthernet under the exe folder.
            string file = Directory.GetFiles(Path.Combine(bgApplicationBase.Info.GetExeFolder(), "LogsEthernet")).OrderBy(f => f).Last();
            // The writer still has this file open.
            string[] w = ReadShared(file);
            // The header and the rows both have four columns.
            Assert.Equal(4, w[0].Split('|').Length);
            Assert.Equal(4, w.Last().Split('|').Length);
            // A nested array is written as its own parenthesised list.
            Assert.EndsWith("|((1,2),x)", w.Last());
        }

        /// <summary>Starts the procedure log as a fresh program does, in a domain of its own.</summary>
        public class ProcedureLogRun : MarshalByRefObject
        {
            public void Run(string folder)
            {
                StoredProcedureExecutionLog sp = StoredProcedureExecutionLog.Instance;
                sp.Start(folder, "sp");
                sp.StartProcedure();
                sp.EndProcedure("spGet");
                sp.Close();
            }
        }

        [Fact]
        public void ProcedureLogsOfFifteenDaysOrMoreAreDropped()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wellavio-sp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Names carry a yyyyMMddHHmmss timestamp. Twenty days back is past the 15-day limit
            // and 14 days is under it, so only the first file should go.
            string old = Path.Combine(folder, "sp" + DateTime.Now.AddDays(-20).ToString("yyyyMMddHHmmss") + ".log");
            string recent = Path.Combine(folder, "sp" + DateTime.Now.AddDays(-14).ToString("yyyyMMddHHmmss") + ".log");
            File.WriteAllText(old, "");
            File.WriteAllText(recent, "");
            // A fresh domain has its own StoredProcedureExecutionLog.Instance, so Start runs as
            // the first start of a program.
            AppDomain domain = AppDomain.CreateDomain("splog", null, AppDomain.CurrentDomain.SetupInformation);
            // ProcedureLogRun is marshalled by reference, so Run executes inside the other domain.
            try { ((ProcedureLogRun)domain.CreateInstanceAndUnwrap(typeof(ProcedureLogRun).Assembly.FullName, typeof(ProcedureLogRun).FullName)).Run(folder); }
            finally { AppDomain.Unload(domain); }
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }

        private static string[] ReadShared(string file)
        {
            // FileShare.ReadWrite lets the read succeed while the writer still has the file open
            // for writing.
            using (StreamReader r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return r.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Runs in an application domain of its own, whose configuration file is the test's.</summary>
        public class AppConfigRun : MarshalByRefObject
        {
            public string[] Run()
            {
                // Constructed inside the domain, so the application's statics read the test's
                // configuration file.
                ConfigApp app = new ConfigApp();
                // Built from the DBserver, DBdatabase, DBUserID and DBPassword keys.
                string first = bgApplicationBase.Config.GetConnectionFromAppConfig("Main").ConnectionString();
                // Read after the first access, so it shows the value written back to the file.
                string stored = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["DBPassword"].Value;
                // "PORT" finds the "Port" key, since appSettings keys are matched without regard
                // to case; a missing key gives "".
                return new[] { app.Calls.Contains("CreateAppConfig").ToString(), bgApplicationBase.Config.GetValueFromAppConfig<int>("PORT").ToString(),
                    AppConfig.GetAppConfig("NoSuchKey"), first, stored, bgApplicationBase.Config.GetConnectionFromAppConfig("Main").Password };
            }
        }

        [Fact]
        public void DatabasePasswordInTheAppConfigIsEncryptedInPlaceAndReadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "wellavio-" + Guid.NewGuid().ToString("N") + ".config");
            // The password starts out in plain text.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"DBserver\" value=\"127.0.0.1\" />"
                + "<add key=\"DBdatabase\" value=\"wellavio\" /><add key=\"DBUserID\" value=\"wv\" /><add key=\"DBPassword\" value=\"db secret\" />"
                + "<add key=\"Port\" value=\"3306\" /></appSettings></configuration>");
            // ConfigurationFile points the domain at the temp file; ApplicationBase lets the
            // domain load the test assembly.
            AppDomain domain = AppDomain.CreateDomain("appconfig", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            string[] r;
            try { r = ((AppConfigRun)domain.CreateInstanceAndUnwrap(typeof(AppConfigRun).Assembly.FullName, typeof(AppConfigRun).FullName)).Run(); }
            finally { AppDomain.Unload(domain); }

            // The configuration file exists, so none is created (and no restart happens).
            Assert.Equal(new[] { "False", "3306", "" }, r.Take(3));
            // The connection string carries the plain password.
            Assert.Equal("server=127.0.0.1;database=wellavio;User ID=wv;Password=db secret", r[3]);
            // The stored value is no longer the plain one.
            Assert.NotEqual("db secret", r[4]);
            // The encrypted value is written back into the file itself.
            Assert.Contains("value=\"" + r[4] + "\"", File.ReadAllText(file));
            // Reading the connection again gives back the plain password.
            Assert.Equal("db secret", r[5]);

            // The application server hands the password over encrypted the same way.
            new ConsoleApp();
            // The encrypted value, passed to a server response, comes out plain in its connection
            // string.
            Assert.EndsWith("Password=db secret", new DBConnectionStringResponse("Main", "h", "d", "u", r[4]).ConnectionString());
        }

        [Fact]
        public void ParametersAndSecurityLoadByScopeAndSave()
        {
            ConsoleApp app = new ConsoleApp();
            ComputerBase other = new ComputerBase { ID = 9 };
            // A general "2" and a "7" for computer 9; this terminal is computer 5, so 2 applies.
            app.StoredParams.Add(new bgAppParam("Copies", null, null, null, "2"));
            app.StoredParams.Add(new bgAppParam("Copies", other, null, null, "7"));
            // This entry applies to this computer only.
            app.StoredParams.Add(new bgAppParam("Title", new ComputerBase { ID = 5 }, null, null, "Caixa 5"));
            // Scoped to application 3, which is this one; "1" loads as true.
            app.StoredParams.Add(new bgAppParam("Beep", null, new ApplicationBase { ID = 3 }, null, "1"));
            app.StoredParams.Add(new bgAppParam("Day", null, null, null, "Friday"));
            // A group member is stored under its dotted key.
            app.StoredParams.Add(new bgAppParam("Print.Margin", null, null, null, "12"));
            // "0" denies the permission.
            app.StoredSecurity.Add(new bgAppSecurity("Clients.Edit", null, null, "0"));

            bgApplicationBase.Run(app);
            TestParams p = (TestParams)bgApplicationBase.Config.Params;
            Assert.Equal(2, p.Copies);
            Assert.Equal("Caixa 5", p.Title);
            Assert.True(p.Beep);
            Assert.Equal(DaysWeek.Friday, p.Day);
            Assert.Equal(12, p.Print.Margin);
            // The initializer's value, not the loaded one.
            Assert.Equal(1, p.GetDefaultValue("Copies"));

            // Keys with nothing stored are stored empty on load; saved values are read back.
            Assert.Contains(bgApplicationBase.Config.Parameters_GetAll(), x => x.Key == "Footer" && x.Value == "");
            p.Copies = 4;
            p.Print.Margin = 20;
            // Save and then Load reads back the saved values.
            p.Save();
            p.Load();
            Assert.Equal(4, p.Copies);
            Assert.Equal(20, p.Print.Margin);
            // A group's property has one key, "Group.Prop", in Save, Load and the editor tree.
            Assert.Equal("20", Assert.Single(p.GetSubParameters("Print")).Valor);

            TestSecurity s = (TestSecurity)bgApplicationBase.Config.Security;
            Assert.False(s.Clients.Edit);
            // A permission with nothing stored is not granted.
            Assert.False(s.Clients.New);
            // AsReadOnly is true here, with Edit denied.
            Assert.True(s.Clients.AsReadOnly);
            s.Clients.Edit = true;
            s.Save();
            Assert.Contains(bgApplicationBase.Config.Security_GetAll(), x => x.Key == "Clients.Edit" && x.Value == "True");
            Assert.Contains(s.GetSecurities4Configuration("Clients"), x => x.Key == "Clients.Edit" && x.Valor == "True");

            // The editor rows name the scope of a stored entry.
            ParameterTreeItem row = new ParameterTreeItem(new bgAppSecurity("Clients.Edit", other, new OperatorBase { ID = 4 }, "1"),
                new Types.ObjectTreeItem<System.Reflection.PropertyInfo>(typeof(TestSecurity).GetProperty("Clients")), "Change", false, false, false, true);
            // The names come from the application's getOperatorName and getComputerName.
            Assert.Equal("Op4", row.OperadorName);
            Assert.Equal("PC9", row.PostoName);
            // The type of the entry's property.
            Assert.Equal("Boolean", row.Type);

            // The grant tree: a key denied to all but its excepted operator; an unknown key is
            // granted and reported.
            List<int> newKeys = new List<int>();
            Security.bgSecurity.EventNewKey onNewKey = (a, k) => newKeys.Add(k);
            Security.bgSecurity.OnNewKey += onNewKey;
            try
            {
                // The grant tree is static; it is cleared before and after so that no other keys
                // interfere.
                Security.bgSecurity.ClearAll();
                // Key 5 under 1 is denied to everyone...
                Security.bgSecurity.AddKey(1, 5, false);
                // ...except operator 42.
                Security.bgSecurity.AddExcept(1, 5, 42);
                Assert.True(Security.bgSecurity.CanRun(1, 5, 42));
                Assert.False(Security.bgSecurity.CanRun(1, 5, 7));
                // Key 6 is unknown, so it is granted and reported through OnNewKey.
                Assert.True(Security.bgSecurity.CanRun(1, 6, 7));
                Assert.True(Security.bgSecurity.CanRun(2, 6, 7));
                // Only one report arrives, although both calls name key 6.
                Assert.Equal(new[] { 6 }, newKeys);
            }
            finally
            {
                Security.bgSecurity.OnNewKey -= onNewKey;
                Security.bgSecurity.ClearAll();
            }
        }

        [Fact]
        public void ParametersAndPermissionsTakeTheMostSpecificEntryOfTheirOwnScope()
        {
            ConsoleApp app = new ConsoleApp();
            // Another application's entry on this computer, and a general entry before this computer's own.
            app.StoredParams.Add(new bgAppParam("Copies", new ComputerBase { ID = 5 }, new ApplicationBase { ID = 9 }, null, "7"));
            app.StoredParams.Add(new bgAppParam("Copies", null, null, null, "2"));
            app.StoredParams.Add(new bgAppParam("Title", null, null, null, "all"));
            // Listed after the general entry, yet chosen because it is more specific.
            app.StoredParams.Add(new bgAppParam("Title", new ComputerBase { ID = 5 }, null, null, "Caixa 5"));
            // Granted to operator 4 only.
            app.StoredSecurity.Add(new bgAppSecurity("Clients.Edit", null, new OperatorBase { ID = 4 }, "1"));
            app.StoredSecurity.Add(new bgAppSecurity("Clients.Delete", null, null, "0"));

            bgApplicationBase.Run(app);
            TestParams p = (TestParams)bgApplicationBase.Config.Params;
            Assert.Equal(2, p.Copies);
            Assert.Equal("Caixa 5", p.Title);

            // Operator 4's permission is not another operator's; nothing stored for New grants nothing.
            TestSecurity s = (TestSecurity)bgApplicationBase.Config.Security;
            // At Run there is no operator (ID 0), so operator 4's grant does not apply.
            Assert.False(s.Clients.Edit);
            Assert.False(s.Clients.New);
            s.Clients.Delete = true;
            s.Save();
            // Switching to operator 4 and reloading picks up that operator's entry.
            bgApplicationBase.Info.Operator = new OperatorBase { ID = 4 };
            s.Load();
            Assert.True(s.Clients.Edit);
            // The Delete value saved above is read back.
            Assert.True(s.Clients.Delete);
        }

        [Fact]
        public void ParameterTreesLoadPresetGroupsSortFindAndSetByKey()
        {
            bgApplicationBase.Run(new ConsoleApp());
            PresetParams preset = new PresetParams();
            // Load fills the preset group in place; nothing is stored, so the default of 4 stays.
            preset.Load();
            Assert.Equal(4, preset.Print.Margin);
            // The value is keyed by its dotted name.
            Assert.Equal("Print.Margin", bgApplicationBase.Config.Params.GetValue("Print.Margin").Key);

            // Lets SetPropertyValue create the Code instance that it parses into; the hook is
            // static, so it is reset in finally.
            StandartParameterClass.OnCreateInstance = t => Activator.CreateInstance(t);
            try { preset.SetPropertyValue("Code", "A1"); }
            finally { StandartParameterClass.OnCreateInstance = null; }
            Assert.Equal("A1", preset.Code.GetString());
            // An unknown key is ignored without throwing.
            preset.SetPropertyValue("NoSuchKey", "1");

            ParameterTreeItemList items = new ParameterTreeItemList();
            // 40 items alternating between group and non-group, starting with a group.
            for (int i = 0; i < 40; i++) items.Add(new ParameterTreeItem("K" + i, i % 2 == 0, ""));
            items.SortByGroup();
            // After sorting, the 20 non-groups come first, then the 20 groups.
            Assert.Equal(Enumerable.Repeat(false, 20).Concat(Enumerable.Repeat(true, 20)), items.Select(i => i.IsGroup));
        }

        [Fact]
        public void FormsStartStopsWhenTheServerIsGivenUpAndNamesNoApplicationForAnUnknownTerminal()
        {
            NoServerApp app = new NoServerApp();
            System.Threading.Thread ui = new System.Threading.Thread(() => bgApplicationBase.Run(app));
            ui.Start();
            try { Assert.True(ui.Join(60000)); }
            finally { bgApplicationBase.Closing = false; }
            // StartAfter never runs: the error text reaches ShowError and the application stops.
            Assert.Equal(new[] { "StartBefore", "3|Unable to connect to the server", "StopAfter" }, app.Calls);

            // A first manager lets the start through; the splash then refuses the terminal.
            NoPcApp noPc = new NoPcApp();
            // Driven through Ui because the refusal is a modal message box.
            try { Ui.Drive(() => { bgApplicationBase.Run(noPc); return 0; }, Ui.Message("str Terminal No Access")); }
            finally { bgApplicationBase.Closing = false; }
            // The close names no computer, because NoPcInfo has none.
            Assert.Equal(new[] { "StartBefore", "StartAfter", "close ", "StopAfter" }, noPc.Calls);
        }

        [Fact]
        public void ApplicationInfoKeepsWhatIsSetAndNamesTheProgram()
        {
            ConsoleApp app = new ConsoleApp();
            bgAplicationInfo info = bgApplicationBase.Info;
            EntityBase entity = new EntityBase { ID = 8, Name = "Shop" };
            info.EntityBase = entity;
            Assert.Same(entity, info.EntityBase);
            // The same object on every read.
            Assert.Same(info.Computer, info.Computer);
            Assert.Equal(5, info.Computer.ID);
            // The operator has ID 0 until one is set.
            Assert.Equal(0, info.Operator.ID);
            info.Operator = new OperatorBase { ID = 2, Name = "admin" };
            Assert.Equal(2, bgApplicationBase.GetOperadorID());
            // The licence's SysID, not the application's "SYS".
            Assert.Equal("WELLAVIO", info.Licenca.SysID);
            Assert.Equal(System.Net.Dns.GetHostName(), info.ComputerName);
            Assert.Equal("Test", info.Application.Name);
            Assert.NotNull(info.GetExeFolder());
        }

        /// <summary>Needs cups with a cups-pdf queue as the default printer; its files land in ~/PDF.</summary>
        [Fact]
        public void ReportsPreviewAndPrintToTheDefaultPrinter()
        {
            int pages = 0;
            string title = null;
            // Counts the pages and draws one line on each.
            PrintPageEventHandler page = (s, e) => { pages++; e.Graphics.DrawString("Total 12,50€", SystemFonts.DefaultFont, Brushes.Black, 10, 10); };
            PrintDocument doc = new PrintDocument();
            doc.PrintPage += page;
            // Reads the preview's title and closes it once printing to the preview ends;
            // BeginInvoke lets EndPrint return first.
            doc.EndPrint += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is PrintPreviewDialog) { title = f.Text; f.BeginInvoke(new Action(f.Close)); }
            };
            // On a thread of its own: an Application.Exit of an earlier test may have left a quit
            // message for this thread's next message loop.
            System.Threading.Thread ui = new System.Threading.Thread(() => PrintPreview.Run(doc, new ReportSettings(new PrinterSettings(), true, "Sales", null)));
            ui.SetApartmentState(System.Threading.ApartmentState.STA);
            ui.Start();
            // Fails if the preview is still open after 60 s.
            Assert.True(ui.Join(60000));
            // The preview drew one page.
            Assert.Equal(1, pages);
            Assert.Equal("Sales", title);

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Counts the PDFs already there, so only a new one counts as output.
            int before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
            // Under Mono the previewed document keeps the preview's controller: print a new one.
            doc = new PrintDocument();
            doc.PrintPage += page;
            // Printed without a preview; the page handler runs a second time.
            PrintPreview.Run(doc, new ReportSettings(null, false));
            Assert.Equal(2, pages);
            DateTime until = DateTime.Now.AddSeconds(30);
            // Polls every 200 ms for up to 30 s.
            while ((!Directory.Exists(folder) || Directory.GetFiles(folder, "*.pdf").Length == before) && DateTime.Now < until)
                System.Threading.Thread.Sleep(200);
            Assert.True(Directory.GetFiles(folder, "*.pdf").Length > before, "no PDF from the cups-pdf queue");

            Norlezo.Reports.ExtensionMethods.StorePdfFile(new byte[] { 1 });
            // The store keeps what was stored until it is cleared.
            Assert.Single(Norlezo.Reports.ExtensionMethods.GetPdfStore());
            Norlezo.Reports.ExtensionMethods.ClearPdfStore();
            Assert.Empty(Norlezo.Reports.ExtensionMethods.GetPdfStore());
        }

        [Fact]
        public void PeripheralsForwardToTheirListAndSplitFingerprintTemplates()
        {
            // One peripheral list per process, filled at the first start.
            ConsoleApp app = new ConsoleApp();
            bgApplicationBase.Run(app);
            Perifericos hardware = bgApplicationBase.Hardware;
            // A peripheral added after Run appears in the same list.
            app.AddHardware(new Periferico(false, 2, AccessTypes.New));
            Assert.Contains(hardware, p => p.refAcessoPonto == 2);
            hardware.MoneyReaders.Connect((sender, valor, sn) => { });
            hardware.Displays.WriteLine1("Total");
            hardware.Displays.ClearScreen();
            // With no display device, the size is 0.
            Assert.Equal(0, hardware.Displays.TamanhoDisplay());
            Assert.True(hardware.MoneyReaders.ProcessarPagamentoCofre(5).Ok);
            Assert.Equal(0, hardware.MoneyReaders.DisponibilizarTroco(5));

            // 1536 zero bytes with two non-zero runs: the values 10 to 19 at offsets 10 to 19, and
            // ten 1s at offsets 100 to 109.
            byte[] template = new byte[1536];
            for (int i = 10; i < 20; i++) template[i] = (byte)i;
            for (int i = 100; i < 110; i++) template[i] = 1;
            FPIList list = new FPIList();
            list.SetNewByteTemplate(template, 3);
            // Each run comes back as a 10-byte template, and the first one ends in 19.
            Assert.Equal(new[] { 10, 10 }, list.Select(f => f.Tamanho));
            Assert.Equal(19, list[0].fpi[9]);
            FPIList wide = new FPIList();
            wide.SetNewByteTemplate2(template, 3);
            // SetNewByteTemplate2 gives the same two templates for this input.
            Assert.Equal(new[] { 10, 10 }, wide.Select(f => f.Tamanho));

            FPIList fromText = new FPIList();
            // Read as hex pairs, the text gives a two-byte and a one-byte template, and the second
            // one holds 0C, which is 12.
            fromText.SetNewStringTemplate("000A0B0000000C", 4);
            Assert.Equal(new[] { 2, 1 }, fromText.Select(f => f.Tamanho));
            Assert.Equal(12, fromText[1].fpi[0]);
            FPIList longText = new FPIList();
            // 400 bytes of 0x11 come back split into templates of 384 and 16 bytes.
            longText.SetNewStringTemplate(string.Concat(Enumerable.Repeat("11", 400)), 5);
            Assert.Equal(new[] { 384, 16 }, longText.Select(f => f.Tamanho));
        }
    }
}
