/*
 * End-to-end tests of the automatic update: each test builds a temporary app/ folder with the test
 * binaries and a freshly compiled App.exe, and an srv/ folder that python3's http.server serves on
 * a free loopback port as the update server. App.exe runs UpdatingApp.Main, which appends lines to
 * a record file; each test writes App.exe.config, starts App.exe, waits for an expected line in
 * that record and compares the whole record. The App.xml in each folder drives the outcome, and in
 * the poll test so do rows inserted into the MariaDB tables corVersao and tblUpdatesDisponiveis,
 * which Dispose deletes along with the folder and the server process.
 */
using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.CSharp;
using MySql.Data.MySqlClient;
using WellaVio.Applications;
using WellaVio.ApplicationUpdate;
using WellaVio.Data;
using WellaVio.Net.Frames;
using WellaVio.Tests.DataJobs;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// The application App.exe runs: a console database application whose update server is the
    /// app config's UpdateURL.
    /// </summary>
    public class UpdatingApp : ConsoleApp, IbgAppDatabase
    {
        public IDBBase CreateDatabase() => new TestDb();
        /// <summary>
        /// The update server's address comes from UpdateURL, which StartApp writes with the
        /// http.server port.
        /// </summary>
        public FrameUpdateServerConnection2 GetUpdateConnectionString2() => new FrameUpdateServerConnection2(ConfigurationManager.AppSettings["UpdateURL"], "EUID");
        public IDBBase MyDb => Database;
        public IbgDatabase MyDatabase => Database.bgDatabase;

        /// <summary>
        /// App.exe's Main: runs the application as the program does, whose start checks for updates,
        /// and records whether it stopped; with the app config's Poll, lets the update poll run
        /// every second instead of every minute until the application is closed. Started again by
        /// Updater.exe (with arguments), it only records them.
        /// </summary>
        public static void Main(string[] args)
        {
            // When Updater.exe starts App.exe again, it passes arguments; this branch only records
            // them and returns without running the application, which gives the "started False"
            // line the update tests expect.
            if (args.Length > 0) { Record("started " + string.Join(" ", args)); return; }
            UpdatingApp app = new UpdatingApp();
            ManualResetEvent closed = new ManualResetEvent(false);
            app.OnCloseApplication += () => { Record("closed"); closed.Set(); };
            Run(app);
            // The tests expect "stopped False" when the start-up check finds nothing newer and
            // "stopped True" after Updater.exe was launched.
            Record("stopped " + Closing);
            // Only the presence of the Poll key counts, not its value; without it the process
            // exits right after the start-up check.
            if (ConfigurationManager.AppSettings["Poll"] == null) return;
            // Both fields are private and reached by name through reflection, so renaming either
            // one makes GetField return null and this line fails with a NullReferenceException at
            // run time rather than at compile time.
            Updater updater = (Updater)typeof(bgApplicationBase).GetField("updater", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
            ((System.Timers.Timer)typeof(Updater).GetField("timerCheckUpdateAvialable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(updater)).Interval = 1000;
            // Waits at most 60 s for OnCloseApplication, so the process exits even if the poll
            // never triggers an update.
            closed.WaitOne(60000);
        }

        /// <summary>
        /// The record is appended beside App.exe in app/, where the test's own Record method reads
        /// it.
        /// </summary>
        private static void Record(string line) => File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "record"), line + "\n");
    }

    /// <summary>
    /// L20: Updater.AutoUpdate in App.exe (UpdatingApp.Main) against an update server (python3 -m
    /// http.server on 127.0.0.1) over srv/; the database is the MariaDB of .ci/databases.sh.
    /// </summary>
    public class AutoUpdateTests : IDisposable
    {
        private const string AppSource = @"[assembly: System.Reflection.AssemblyVersion(""1.2.3.4"")]
class App { static void Main(string[] a) { WellaVio.Tests.UpdatingApp.Main(a); } }";

        private static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, port and
        /// server.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "AutoUpdateTests" + Guid.NewGuid().ToString("N"));
        private readonly string app;
        private readonly string srv;
        private readonly int port;
        private readonly Process server;
        // The rows this test made.
        private long versionRow, updateRow;

        public AutoUpdateTests()
        {
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            srv = Directory.CreateDirectory(Path.Combine(root, "srv")).FullName;
            // Port 0 lets the system choose a free loopback port, and the listener is stopped at
            // once so http.server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // This copies every DLL from the test output, including WellaVio.Tests.dll and
            // WellaVio.dll, which the compiled App.exe references.
            foreach (string dll in Directory.GetFiles(bin, "*.dll")) File.Copy(dll, Path.Combine(app, Path.GetFileName(dll)));
            // Updater.exe's app config, as the desktop program's build holds it beside the program.
            File.Copy(Path.Combine(bin, "Updater.exe.config"), Path.Combine(app, "Updater.exe.config"));
            // srv/ holds what the update server hands out: ApplicationUpdate.dll, Updater.exe,
            // App.exe, a.dll and App.xml.
            File.Copy(Path.Combine(bin, "ApplicationUpdate.dll"), Path.Combine(srv, "ApplicationUpdate.dll"));
            File.Copy(Path.Combine(bin, "Updater.exe"), Path.Combine(srv, "Updater.exe"));
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { Path.Combine(app, "WellaVio.Tests.dll"), Path.Combine(app, "WellaVio.dll") }, Path.Combine(app, "App.exe")) { GenerateExecutable = true }, AppSource);
            Assert.False(results.Errors.HasErrors);
            File.Copy(Path.Combine(app, "App.exe"), Path.Combine(srv, "App.exe"));
            // The text contents let the update test tell which copy of a.dll reached UPDATE/.
            File.WriteAllText(Path.Combine(app, "a.dll"), "old");
            File.WriteAllText(Path.Combine(srv, "a.dll"), "new");
            // Both descriptions start at major version 1, so versions match unless a test rewrites
            // srv/App.xml with 2.
            WriteXml(Path.Combine(app, "App.xml"), 1);
            WriteXml(Path.Combine(srv, "App.xml"), 1);

            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port)
            { WorkingDirectory = srv, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Waits up to 100 × 100 ms = 10 s for http.server to accept connections; if it never
            // does, the loop ends without error and later steps fail instead.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            // Each cleanup step runs in its own try, so one failure does not skip the rest; in
            // tests that inserted no rows, the IDs stay 0 and the DELETEs run with 0.
            try { server.Kill(); } catch { }
            try { Directory.Delete(root, true); } catch { }
            Execute("DELETE FROM tblUpdatesDisponiveis WHERE ID = @p0", updateRow);
            Execute("DELETE FROM corVersao WHERE ID = @p0", versionRow);
        }

        private static void WriteXml(string path, int version)
        {
            // Only MajorVersion is set; the other version parts keep their defaults.
            UpdateApplication update = new UpdateApplication { Name = "App", Aplication = new ApplicationFile { Name = "App.exe", MajorVersion = version } };
            update.Files.Add(new ApplicationFile { Name = "a.dll", MajorVersion = version });
            using (StreamWriter writer = File.CreateText(path)) new XmlSerializer(typeof(UpdateApplication)).Serialize(writer, update);
        }

        /// <summary>The ID of the row that it inserts.</summary>
        private static long Execute(string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                // Values bind in argument order as @p0, @p1 and so on.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                command.ExecuteNonQuery();
                // This is the auto-increment ID of an inserted row; the DELETE calls ignore it.
                return command.LastInsertedId;
            }
        }

        /// <summary>Starts App.exe with its app config (update server, database, poll).</summary>
        private Process StartApp(bool poll)
        {
            // The config is rewritten on every start. Removing and then adding the MySql.Data
            // provider registers it for DbProviderFactories even if the machine config already
            // lists that invariant name, which would otherwise be a duplicate entry.
            File.WriteAllText(Path.Combine(app, "App.exe.config"), @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""UpdateURL"" value=""http://127.0.0.1:" + port + @"/"" />
    <add key=""SqlServerProvider"" value=""MySql.Data.MySqlClient"" />" + (poll ? @"
    <add key=""Poll"" value=""1"" />" : "") + @"
  </appSettings>
  <connectionStrings>
    <add name=""WellaVioData"" providerName=""MySql.Data.MySqlClient"" connectionString=""" + ConnectionString + @""" />
  </connectionStrings>
  <system.data>
    <DbProviderFactories>
      <remove invariant=""MySql.Data.MySqlClient"" />
      <add name=""MySQL Data Provider"" invariant=""MySql.Data.MySqlClient"" description=""MySql.Data""
           type=""MySql.Data.MySqlClient.MySqlClientFactory, MySql.Data"" />
    </DbProviderFactories>
  </system.data>
</configuration>");
            // The process is not waited for here; the poll test leaves it running.
            return Process.Start(new ProcessStartInfo(Path.Combine(app, "App.exe")) { WorkingDirectory = app });
        }

        /// <summary>What App.exe recorded, once it holds the given text (or after 60 s).</summary>
        private string Record(string until)
        {
            string file = Path.Combine(app, "record");
            // Polls up to 600 × 100 ms = 60 s; the extra 300 ms lets lines written just after the
            // awaited one land. If the file never appears, ReadAllText throws
            // FileNotFoundException.
            for (int i = 0; i < 600 && !(File.Exists(file) && File.ReadAllText(file).Contains(until)); i++) Thread.Sleep(100);
            Thread.Sleep(300);
            return File.ReadAllText(file);
        }

        [Fact]
        public void NoUpdateWhenTheServerHasTheSameVersions()
        {
            StartApp(false).WaitForExit();

            // Exactly one line: no "closed", because the application was never closed for an
            // update.
            Assert.Equal("stopped False\n", Record("stopped"));
            Assert.False(Directory.Exists(Path.Combine(app, "UPDATE")));
        }

        [Fact]
        public void NewerFilesOnTheServer_UpdaterExeIsLaunchedAndTheApplicationStops()
        {
            // Major version 2 on the server makes the start-up check find newer files.
            WriteXml(Path.Combine(srv, "App.xml"), 2);
            StartApp(false).WaitForExit();

            // Updater.exe, downloaded by UpdateClient, takes the newer files to UPDATE/ and starts App.exe again;
            // the first App.exe's start stops.
            Assert.Equal("closed\nstopped True\nstarted False\n", Record("started"));
            // UPDATE/a.dll holds "new", so it was taken from srv/.
            Assert.Equal("new", File.ReadAllText(Path.Combine(app, "UPDATE", "a.dll")));
        }

        [Fact]
        public void ANewerVersionInTblUpdatesDisponiveisMakesThePollUpdate_TheDBVersionIsRead()
        {
            // Versao 7 and Revisao 45 are expected to appear in the log as "GetDBVersion 7.45".
            versionRow = Execute("INSERT INTO corVersao (Revisao, Versao) VALUES (@p0, @p1)", "45", "7");
            StartApp(true);
            // With Poll set, the first start finds nothing newer and the process keeps running for
            // the poll.
            Assert.Equal("stopped False\n", Record("stopped"));

            WriteXml(Path.Combine(srv, "App.xml"), 2);
            updateRow = Execute("INSERT INTO tblUpdatesDisponiveis (AppID, Versao) VALUES (@p0, @p1)", "<update-application-id>", "1.2.4.0");

            // "stopped False" comes from the first start, "closed" from the close that the poll
            // triggered, and "started False" from the App.exe that Updater.exe started again.
            Assert.Equal("stopped False\nclosed\nstarted False\n", Record("started"));
            // Read by App.exe's poll and by the Updater.exe that it started, through their app configs.
            string log = File.ReadAllText(Path.Combine(app, "Update.log"));
            Assert.Contains("GetDBVersion 7.45", log);
            Assert.DoesNotContain("GetDBVersion Fail", log);
        }
    }
}
