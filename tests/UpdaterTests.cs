/*
 * Runs the real Updater.exe end to end in a fresh temp root. The root has an app folder holding an
 * old build, and an srv folder served by a python3 http.server process on a free loopback port.
 * The constructor compiles two App.exe builds that differ only in the tag they record, and seeds
 * old and new a.dll files and a version-1 App.xml. It then waits for the server to listen. Each
 * test writes a newer App.xml into srv, triggers an update, and then reads the "started" file the
 * relaunched App writes, along with the resulting files. Dispose kills the server and deletes the
 * root.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.CSharp;
using WellaVio.ApplicationUpdate;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// P3: Updater.exe against an update server (python3 -m http.server on 127.0.0.1) over srv/,
    /// updating a small application "App" in app/.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        // Checks for updates when started plainly (UpdateClient starts Updater.exe and the app ends);
        // otherwise records its tag and arguments.
        private const string AppSource = @"using System.IO; using WellaVio.ApplicationUpdate;
class App { static void Main(string[] a) {
  if (a.Length == 0 && new UpdateClient(""http://127.0.0.1:PORT/"", ""EUID"", UpdateClient.GetLocalApplicationInfo(),
      ""Data Source=127.0.0.1,1;Connect Timeout=1"").GetUpdates(Mode.Quiet, false)) return;
  File.AppendAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, ""started""), ""TAG "" + string.Join("" "", a) + ""\n"");
} }";

        /// <summary>
        /// A GUID suffix gives every test instance its own folders.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "UpdaterTests" + Guid.NewGuid().ToString("N"));
        private readonly string app;
        private readonly string srv;
        private readonly int port;
        private readonly Process server;

        public UpdaterTests()
        {
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            srv = Directory.CreateDirectory(Path.Combine(root, "srv")).FullName;
            // Binding to port 0 lets the OS choose a free port, which is released at once so the
            // python server can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Output redirection requires UseShellExecute to be false. The server serves srv
            // because srv is its working directory.
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port)
            { WorkingDirectory = srv, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });

            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // App.exe is compiled against the app copy of the library. The srv copies of the
            // library and of Updater.exe are what is offered for download.
            File.Copy(Path.Combine(bin, "ApplicationUpdate.dll"), Path.Combine(app, "ApplicationUpdate.dll"));
            File.Copy(Path.Combine(bin, "ApplicationUpdate.dll"), Path.Combine(srv, "ApplicationUpdate.dll"));
            File.Copy(Path.Combine(bin, "Updater.exe"), Path.Combine(srv, "Updater.exe"));
            // The two builds differ only in the tag they write to "started", which is how the
            // assertions tell which build ran.
            BuildApp(Path.Combine(app, "App.exe"), "old");
            BuildApp(Path.Combine(srv, "App.exe"), "new");
            File.WriteAllText(Path.Combine(app, "a.dll"), "old");
            File.WriteAllText(Path.Combine(srv, "a.dll"), "new");
            // The local App.xml lists version 1, so a version-2 App.xml in srv is newer.
            WriteXml(Path.Combine(app, "App.xml"), 1, "a.dll");

            // Polls up to 100 times at 100 ms, about 10 seconds, until the server accepts a TCP
            // connection, so no test starts before it listens.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            // Each step is wrapped so that a server that already exited, or a file still held
            // open, does not fail teardown.
            try { server.Kill(); } catch { }
            try { Directory.Delete(root, true); } catch { }
        }

        private void BuildApp(string path, string tag)
        {
            CompilerParameters parameters = new CompilerParameters(new[] { Path.Combine(app, "ApplicationUpdate.dll") }, path) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                AppSource.Replace("PORT", port.ToString()).Replace("TAG", tag));
            Assert.False(results.Errors.HasErrors);
        }

        private static void WriteXml(string path, int version, params string[] files)
        {
            // The main executable and every listed file get the same major version.
            UpdateApplication update = new UpdateApplication { Name = "App", Aplication = new ApplicationFile { Name = "App.exe", MajorVersion = version } };
            foreach (string file in files) update.Files.Add(new ApplicationFile { Name = file, MajorVersion = version });
            using (StreamWriter writer = File.CreateText(path)) new XmlSerializer(typeof(UpdateApplication)).Serialize(writer, update);
        }

        /// <summary>What the application recorded when it was started again.</summary>
        private string Started()
        {
            string file = Path.Combine(app, "started");
            // Waits up to 600 × 100 ms, about a minute, for the relaunched App to create the file.
            // The extra 300 ms lets its write finish before the file is read.
            for (int i = 0; i < 600 && !File.Exists(file); i++) Thread.Sleep(100);
            Thread.Sleep(300);
            return File.ReadAllText(file);
        }

        private string Read(params string[] path)
        {
            return File.ReadAllText(Path.Combine(path));
        }

        [Fact]
        public void UpdateClientStartsUpdaterWhichReplacesTheFilesAndStartsTheNewApplication()
        {
            // No local Updater.exe yet: UpdateClient downloads it. A new ForceUpdate asks for all files;
            // started from another folder, it is taken to the application's folder all the same.
            WriteXml(Path.Combine(srv, "App.xml"), 2, "a.dll");
            File.WriteAllText(Path.Combine(srv, "ForceUpdate"), "1");
            // Started from root rather than from its own folder. The wait covers only this first
            // instance; the relaunched one is observed through Started.
            Process.Start(new ProcessStartInfo(Path.Combine(app, "App.exe")) { WorkingDirectory = root }).WaitForExit();

            // The new build ran and recorded one argument, False.
            Assert.Equal("new False\n", Started());
            Assert.Equal("new", Read(app, "a.dll"));
            // The replaced a.dll is kept under BACKUP, ForceUpdate is copied into the app folder,
            // and no UpdateStart file is left behind.
            Assert.Equal("old", Read(app, "BACKUP", "a.dll"));
            Assert.Equal(Read(srv, "App.xml"), Read(app, "App.xml"));
            Assert.Equal("1", Read(app, "ForceUpdate"));
            Assert.False(File.Exists(Path.Combine(app, "UpdateStart")));
        }

        [Fact]
        public void AFailedCopyIsRolledBackAndTheOldApplicationStarts()
        {
            // "x" is a file in app/, so copying "x/lib" from the cache fails after App.exe and a.dll.
            WriteXml(Path.Combine(srv, "App.xml"), 2, "a.dll", "x/lib");
            Directory.CreateDirectory(Path.Combine(srv, "x"));
            File.WriteAllText(Path.Combine(srv, "x", "lib"), "new");
            Directory.CreateDirectory(Path.Combine(app, "UPDATE", "x"));
            File.WriteAllText(Path.Combine(app, "x"), "old");
            // Updater.exe is placed locally and run directly with positional arguments, without
            // going through UpdateClient.
            File.Copy(Path.Combine(srv, "Updater.exe"), Path.Combine(app, "Updater.exe"));
            // ArgsPosition7, the older layout: NewerFiles App Server Port Quiet "connString" isService Path
            Process.Start(Path.Combine(app, "Updater.exe"),
                "1 App 127.0.0.1 " + port + " 1 \"Data Source=127.0.0.1,1;Connect Timeout=1\" 0 " + app).WaitForExit();

            // After the rollback the old build is relaunched and a.dll is restored, while the
            // downloaded copy stays in UPDATE and App.xml keeps its local content.
            Assert.Equal("old False\n", Started());
            Assert.Equal("old", Read(app, "a.dll"));
            Assert.Equal("new", Read(app, "UPDATE", "a.dll"));
            Assert.NotEqual(Read(srv, "App.xml"), Read(app, "App.xml"));
        }
    }
}
