/*
 * Runs the networking code end to end over the loopback address. Frame text is encoded and fed
 * back through FramesServer, and bgTcpServer and Tcp endpoints exchange text and bytes. AppClient
 * and ConnectionRouterClient talk to servers started inside the test, TCPClient2 reconnects, and
 * FtpClient works against a pyftpdlib process. Shared helpers pick a free port, build frames by
 * reflection and poll a condition with a timeout, because most callbacks fire on other threads.
 * Most tests open their own servers on a fresh port and stop them when done, and two tests start
 * mono or python3 processes that they kill if those are still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using bgTcp;
using WellaVio.bgTcp.Tcp;
using WellaVio.Net;
using WellaVio.Net.Frames;
using WellaVio.Net.NorlezoServer;
using WellaVio.Network.Ftp;
using WellaVio.Stubs;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// Networking jobs over 127.0.0.1: frame codec (L15), bgTcp server console (P2), TCP endpoint
    /// (L17), AppClient with the application-server stand-in (L16), router client with the router
    /// stand-in (L18), TCPClient2 (L19) and FtpClient with pyftpdlib (L21).
    /// </summary>
    public class NetTests
    {
        /// <summary>
        /// Holds the characters the wire text uses as markers ($ opens a frame, % closes it, |
        /// splits fields, and # appears inside values). A field that comes back equal to this
        /// string shows the codec kept them inside one field.
        /// </summary>
        private const string Special = "a|b$c%d#e!f";

        /// <summary>
        /// Binding to port 0 lets the OS choose an unused port, which is read back and released.
        /// The port is only likely, not certain, to still be free when the caller binds it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // FarmeHardware is internal to 005: built through its own static creators.
        private static Frame Hardware(string creator)
        {
            // Finds the type by full name in the assembly that defines Frame and invokes the
            // public static parameterless method named creator. An unknown type or method name
            // yields null there and the call throws NullReferenceException.
            return (Frame)typeof(Frame).Assembly.GetType("WellaVio.Net.Frames.FarmeHardware").GetMethod(creator).Invoke(null, null);
        }

        private static void WaitFor(Func<bool> ok, int ms = 10000)
        {
            Stopwatch w = Stopwatch.StartNew();
            // Polls every 20 ms until ok holds or ms elapse. The final assert evaluates ok once
            // more, so a timeout shows up as a failed assertion rather than as an exception.
            while (!ok() && w.ElapsedMilliseconds < ms)
                Thread.Sleep(20);
            Assert.True(ok());
        }

        private static void WaitForPort(int port)
        {
            WaitFor(() =>
            {
                // A successful connect means the listener is up, and the probe connection is
                // closed at once. Only SocketException counts as "not yet"; any other exception
                // ends the wait.
                try { new TcpClient("127.0.0.1", port).Close(); return true; }
                catch (SocketException) { return false; }
            });
        }

        // L15: every frame written, framed, fed in small pieces and read back by its own type.
        [Fact]
        public void FramesRoundTripThroughFramesServer()
        {
            // Raw FrameDBConnection text handed straight to its constructor rather than built from
            // fields; its Password is checked after the round trip.
            const string dbText = "DBConnection|1|N|P|127.0.0.1|db|u|p#1#w#0##2#|-1";
            // Order matters: the asserts below read received by index, so frame 0 must stay the
            // ConnectConnectionRequest, frame 10 the FrameConnection answer, and so on.
            Frame[] sent =
            {
                new ConnectConnectionRequest(Special, 3, 7, -9),
                new ConnectConnectionResponse(true),
                new DBConnectionStringRequest(Special, "1.2"),
                new DBConnectionStringResponse("n", Special, "db", "u", "p|w"),
                (Frame)new FrameCan().HandleFrame("Can|3|1|2|3|4|5|s#1#x|1|9"),
                new FrameCloseConnection(Special),
                FrameSystem.Shutdown((FrameSystemEventos)2, 30),
                new FrameAppConnection(),
                Hardware("CardReadersRequestClose"),
                FrameDatabaseConnection.Create(Special, "db", "u", "p"),
                FrameConnection.Answer(FrameDatabaseConnection.Create("dbsrv", "db", "u", Special)),
                new FrameDBConnection(dbText),
                new FramePing(),
                FrameUpdateServer.Create(Special, 99),
                new FrameUpdateServerConnection(Special, 98),
                new FrameUpdateServerConnection2("http://h/?a=1|2", "UID#1"),
                Hardware("CardReadersAnswerOpen"),
            };
            // One prototype per frame type, 16 in all, for 17 sent frames. Both hardware frames (a
            // close request and an open answer) are read through the single Hardware prototype,
            // yet each comes back with its own text.
            Frame[] parsers =
            {
                new ConnectConnectionRequest("", 0, 0, 0), new ConnectConnectionResponse(),
                new DBConnectionStringRequest("", ""), new DBConnectionStringResponse("", "", "", "", ""), new FrameCan(),
                new FrameCloseConnection(), new FrameSystem(), new FrameAppConnection(),
                Hardware("CardReadersRequestOpen"), FrameDatabaseConnection.Create("", "", "", ""),
                FrameConnection.Request(), new FrameDBConnection(), new FramePing(), new FrameUpdateServer(),
                new FrameUpdateServerConnection(), new FrameUpdateServerConnection2(),
            };
            // KnowFrame adds each parsed frame here. The asserts read the list straight after the
            // feeding loop with no wait, so parsing must finish inside BufferReceived.
            List<Frame> received = new List<Frame>();
            FramesServer server = new FramesServer();
            foreach (Frame p in parsers)
                server.AddFrameType(new KnowFrame(p, received.Add));

            // FrameToSend wraps each frame's text for the wire, in the form
            // "$Name|version|fields%" seen in the next test. Joining the results gives one stream
            // with all 17 frames back to back.
            string wire = string.Concat(sent.Select(f => server.FrameToSend(f.ToFrame())));
            // Feeding 7 characters at a time cuts markers and fields across calls, so the server
            // has to buffer partial frames. The last piece is shorter: a 100-character stream
            // gives 14 pieces of 7 and one of 2.
            for (int i = 0; i < wire.Length; i += 7)
                server.BufferReceived(wire.Substring(i, Math.Min(7, wire.Length - i)));

            // Compares type name and re-encoded text in order, so a missing, extra, reordered or
            // wrongly typed frame fails here before the field checks.
            Assert.Equal(sent.Select(f => f.GetType().Name + ":" + f.ToFrame()), received.Select(f => f.GetType().Name + ":" + f.ToFrame()));
            Assert.Equal(Special, ((ConnectConnectionRequest)received[0]).MaquinaNome);
            Assert.Equal(-9, ((ConnectConnectionRequest)received[0]).EntidadeID);
            Assert.Equal("p|w", ((DBConnectionStringResponse)received[3]).Password);
            Assert.Equal("s|x", ((FrameCan)received[4]).Serial);
            Assert.Equal(FrameSystem.Types.Shutdown, ((FrameSystem)received[6]).Tipo);
            Assert.Equal(30, ((FrameSystem)received[6]).ShutdownTime);
            // The test never set this port, so this checks that a value the frame supplies itself
            // survives the trip. The same holds for UpdateServer.Port below.
            Assert.Equal(1502, ((FrameAppConnection)received[7]).UpdateServerConnection.Port);
            Assert.Equal("p|w#$", ((FrameDBConnection)received[11]).Password);
            Assert.Equal(FrameConnection.Tipos.Answer, ((FrameConnection)received[10]).Tipo);
            Assert.Equal(1510, ((FrameConnection)received[10]).UpdateServer.Port);
            Assert.Equal("dbsrv", ((FrameConnection)received[10]).Server);
            Assert.Equal(Special, ((FrameConnection)received[10]).Password);
            Assert.Equal(Special, ((FrameUpdateServer)received[13]).Host);
            Assert.Equal("UID#1", ((FrameUpdateServerConnection2)received[15]).EstablishmentUpdateUID);
            Assert.StartsWith("Hardware|8|2|", received[16].ToFrame()); // an answer
        }

        // L15: a frame of a newer version is refused without stopping the frames after it.
        [Fact]
        public void NewerVersionFrameIsDroppedAndReadingGoesOn()
        {
            List<Frame> received = new List<Frame>();
            FramesServer server = new FramesServer();
            // Only ConnectConnectionResponse is registered.
            server.AddFrameType(new KnowFrame(new ConnectConnectionResponse(), received.Add));

            // Two frames arrive in one buffer: the first states version 9, the second version 1
            // with field 1. Single plus Resposta true shows the first was dropped and the second
            // still parsed.
            server.BufferReceived("$ConnectConnectionResponse|9|0%$ConnectConnectionResponse|1|1%");

            Assert.True(((ConnectConnectionResponse)Assert.Single(received)).Resposta);
        }

        // P2: mono bgTcpServer.exe listens on port 33 and reads a client until a key is read; what
        // it reads it writes with Debug.WriteLine, which Mono's trace listener puts on its output.
        [Fact]
        public void BgTcpServerConsoleListensOnPort33UntilAKey()
        {
            // Starts bgTcpServer.exe from the test output folder under mono. Stdin is redirected
            // so the test can send the key that stops it, and stdout so its debug output can be
            // read.
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bgTcpServer.exe"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // MONO_IOMAP=all makes Mono resolve file paths case-insensitively and accept
            // backslashes.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Sends Trace and Debug listener output to standard output, where OutputDataReceived
            // picks it up.
            psi.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            StringBuilder output = new StringBuilder();
            using (Process p = Process.Start(psi))
            {
                // This handler runs on a pool thread, so the builder is locked here and wherever
                // it is read. At end of stream e.Data is null, which AppendLine writes as an empty
                // line.
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                try
                {
                    WaitForPort(33);
                    using (TcpClient c = new TcpClient("127.0.0.1", 33))
                    {
                        c.GetStream().Write(Encoding.ASCII.GetBytes("hello P2"), 0, 8);
                        // Allows up to 30 s, longer than the 10 s default, for the written text to
                        // show up in the output.
                        WaitFor(() => { lock (output) return output.ToString().Contains("hello P2"); }, 30000);
                        // Reading data alone must not end the program; only the key on stdin does,
                        // and it must exit within 10 s.
                        Assert.False(p.HasExited);
                        p.StandardInput.Write("k");
                        p.StandardInput.Flush();
                        Assert.True(p.WaitForExit(10000));
                    }
                }
                finally
                {
                    // Runs when an assert failed first, so no mono process is left holding port
                    // 33.
                    if (!p.HasExited) p.Kill();
                }
            }
        }

        // L17: server and clients through bgTcp.Tcp and bgTcpServer.
        [Fact]
        public void TcpEndpointListensConnectsSendsBroadcastsAndFindsClients()
        {
            int port = FreePort();
            bgTcpServer server = new bgTcpServer(port);
            List<string> atServer = new List<string>();
            // The server raises its callbacks on its own threads, hence Interlocked for the
            // counters and a lock on atServer.
            int joined = 0, left = 0;
            server.OnNewClient = c => Interlocked.Increment(ref joined);
            server.OnClientDisconnect = c => Interlocked.Increment(ref left);
            server.OnDataReceived = (c, m) => { lock (atServer) atServer.Add(c.RemoteAddress + ">" + m); };
            server.StartListening();

            string a = "", b = "";
            bool connected = false;
            Tcp ta = new Tcp { OnDataReceived = (c, m) => a += m, OnConnectionSuccess = () => connected = true };
            Tcp tb = new Tcp { OnDataReceived = (c, m) => b += m };
            ta.Connect("127.0.0.1", port);
            tb.Connect("127.0.0.1", port);
            // Checked right after Connect with no wait, so OnConnectionSuccess must fire before
            // Connect returns.
            Assert.True(connected);
            WaitFor(() => joined == 2);

            ta.Send("hello");
            // The server reports each message as its client's RemoteAddress, then ">", then the
            // text.
            WaitFor(() => { lock (atServer) return atServer.Contains("127.0.0.1>hello"); });
            Assert.Equal(2, server.FindClientes("127.0.0.1").Count);
            Assert.NotNull(server.FindClient("127.0.0.1"));
            // Send with no target goes to every client. Each client's text must be exactly "all",
            // so each got it once.
            Assert.True(server.Send("all"));
            WaitFor(() => a == "all" && b == "all");

            tb.Stop();
            // Stopping tb must raise OnClientDisconnect once and remove it from Clientes.
            WaitFor(() => left == 1 && server.Clientes.Count == 1);
            server.Stop();
        }

        // L17: failure callbacks: nobody listening, server gone, write after stop.
        [Fact]
        public void TcpEndpointFailureCallbacks()
        {
            bool connectFail = false, serverDown = false, writeFail = false;
            Tcp nobody = new Tcp { OnConnectFail = () => connectFail = true };
            // The port has just been released, so nothing listens there. OnConnectFail must fire
            // before Connect returns.
            nobody.Connect("127.0.0.1", FreePort());
            Assert.True(connectFail);

            int port = FreePort();
            bgTcpServer server = new bgTcpServer(port);
            server.StartListening();
            Tcp t = new Tcp { OnServerDown = () => serverDown = true, OnWriteFail = () => writeFail = true };
            t.Connect("127.0.0.1", port);
            WaitFor(() => server.Clientes.Count == 1);
            server.Stop();
            // OnServerDown is raised asynchronously once the server closes the connection.
            WaitFor(() => serverDown);

            t.Stop();
            // A send after Stop must report through OnWriteFail before returning.
            t.Send("x");
            Assert.True(writeFail);
        }

        // L17: a start on a port in use throws and can be retried; a new-client handler that throws
        // does not stop the accepting; a client that closes is closed by the server too.
        [Fact]
        public void TcpServerStartAcceptAndClose()
        {
            int port = FreePort();
            bgTcpServer first = new bgTcpServer(port);
            first.StartListening();
            int joined = 0;
            // The handler throws on the first client only. joined reaching 2 shows the second
            // client was still accepted.
            bgTcpServer server = new bgTcpServer(port) { OnNewClient = c => { if (Interlocked.Increment(ref joined) == 1) throw new InvalidOperationException(); } };
            // The port is held by first, so this start throws. The same object then starts again
            // once first has stopped.
            Assert.ThrowsAny<SocketException>(() => server.StartListening());
            first.Stop();
            server.StartListening();
            using (TcpClient a = new TcpClient("127.0.0.1", port))
            using (TcpClient b = new TcpClient("127.0.0.1", port))
            {
                WaitFor(() => joined == 2);
                // b closes its sending side. The server sees end of stream and closes its end, so
                // Read returns 0; otherwise it would time out after 5 s with an IOException.
                b.Client.Shutdown(SocketShutdown.Send);
                b.ReceiveTimeout = 5000;
                Assert.Equal(0, b.GetStream().Read(new byte[1], 0, 1));
            }
            server.Stop();
        }

        // L17: clients joining while the server broadcasts.
        [Fact]
        public void TcpServerBroadcastsWhileClientsJoin()
        {
            int port = FreePort();
            bgTcpServer server = new bgTcpServer(port);
            server.StartListening();
            List<TcpClient> clients = new List<TcpClient>();
            // Opens 40 connections on another thread while this thread keeps broadcasting, so
            // Clientes changes while Send walks it. The loop ends only when the joiner is done and
            // all 40 are counted.
            Thread joiner = new Thread(() => { for (int i = 0; i < 40; i++) lock (clients) clients.Add(new TcpClient("127.0.0.1", port)); });
            joiner.Start();
            while (joiner.IsAlive || server.Clientes.Count < 40)
                server.Send("x");
            Assert.Equal(40, server.Clientes.Count);
            server.Stop();
            // No lock is needed here because the joiner thread has finished.
            foreach (TcpClient c in clients)
                c.Close();
        }

        // L17: encodings: the server reads UTF-8 text, or raw bytes in HEX mode.
        [Fact]
        public void TcpServerReadsUtf8AndRawBytes()
        {
            int port = FreePort();
            bgTcpServer server = new bgTcpServer(port) { TCPEncodingTipo = TCPEncodingTypes.UTF8 };
            // sent is 1023 'a' plus é (2 UTF-8 bytes) and € (3 bytes), 1028 bytes in all. The
            // first 1024 bytes hold the a's and é's first byte, so text equals sent only if the
            // server carries the split character into the next read.
            string text = "", sent = new string('a', 1023) + "\u00e9\u20ac";
            byte[] bytes = null;
            server.OnDataReceived = (c, m) => text += m;
            server.OnDataByteReceived = (c, m) => bytes = m;
            server.StartListening();
            using (TcpClient c = new TcpClient("127.0.0.1", port))
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(sent); // the 1024-byte read ends inside the é
                c.GetStream().Write(utf8, 0, utf8.Length);
                WaitFor(() => text == sent);
                // Switching to HEX on a running server makes later data arrive as raw bytes
                // through OnDataByteReceived. 200 is not valid UTF-8 on its own, so this shows
                // bytes pass through unchanged.
                server.TCPEncodingTipo = TCPEncodingTypes.HEX;
                c.GetStream().Write(new byte[] { 0, 200 }, 0, 2);
                WaitFor(() => bytes != null && bytes.Length == 2 && bytes[1] == 200);
            }
            server.Stop();
        }

        // L16: AppClient against the application-server stand-in.
        [Fact]
        public void AppClientAsksTheApplicationServer()
        {
            int port = FreePort();
            AppServerStandIn stand = new AppServerStandIn(port, "127.0.0.1", "WELLAVIO", "wellavio", "pw");
            stand.Start();
            AppClient client = new AppClient("127.0.0.1", port);
            try
            {
                Assert.True(client.Start());
                Assert.True(client.TesteServer());
                // The server refuses connection permission for these arguments.
                Assert.False(client.GetConnectPermission("PC1", 3, 1, 1).Resposta);
                DBConnectionStringResponse db = client.GetDBConnectionString("App", "1");
                // The first field is the application name passed to GetDBConnectionString, and the
                // rest are the values given to the server's constructor.
                Assert.Equal("App|127.0.0.1|WELLAVIO|wellavio|pw", db.ToString());
                Assert.True(client.CloseConnection("PC1"));
                // CloseConnection returns before the server records the close, hence the wait.
                WaitFor(() => { lock (stand.ClosedConnections) return stand.ClosedConnections.Contains("PC1"); });
            }
            finally
            {
                // In finally so the client and the server's port are released even when an assert
                // fails.
                client.Stop();
                stand.Stop();
            }
        }

        // L16: with the server gone a request asks OnConnectionError; "retry" reconnects and sends again.
        [Fact]
        public void AppClientReportsTheServerDownAndRetries()
        {
            int port = FreePort();
            AppServerStandIn stand = new AppServerStandIn(port, "", "", "", "");
            stand.Start();
            AppClient client = new AppClient("127.0.0.1", port);
            Assert.True(client.Start());
            Assert.True(client.TesteServer()); // the server has taken the client in before it stops
            stand.Stop();

            List<string> errors = new List<string>();
            // Returning false means give up: TesteServer returns false and the handler runs
            // exactly once.
            client.OnConnectionError = m => { errors.Add(m); return false; };
            Assert.False(client.TesteServer());
            Assert.Single(errors);

            // Starts a new server on the same port and returns true, so the client reconnects and
            // resends. stand is reassigned so the Stop below reaches the new server.
            client.OnConnectionError = m => { errors.Add(m); (stand = new AppServerStandIn(port, "", "", "", "")).Start(); return true; };
            Assert.True(client.TesteServer());
            Assert.Equal(2, errors.Count);
            client.Stop();
            stand.Stop();
        }

        // L18: routing through the router stand-in: unknown destination, delivery and ack, and a
        // client that lost the router reconnects through its Pinger.
        [Fact]
        public void RouterClientSendsAcksAndReconnects()
        {
            int port = FreePort();
            RouterStandIn router = new RouterStandIn(port);
            router.Start();
            List<string> atA = new List<string>(), atB = new List<string>();
            ConnectionRouterClient a = new ConnectionRouterClient("A", "127.0.0.1", port);
            ConnectionRouterClient b = new ConnectionRouterClient("B", "127.0.0.1", port);
            // A records each frame as "source>frame", adding " ack" for responses and " err " plus
            // the code for error frames. B acknowledges every frame it gets.
            a.OnFrameRecived = f => { lock (atA) atA.Add(f.SourceAddress + ">" + f.Frame + (f.IsReponse ? " ack" : "") + (f is ErrorFrame ? " err " + ((ErrorFrame)f).Error : "")); };
            b.OnFrameRecived = f => { lock (atB) atB.Add(f.SourceAddress + ">" + f.Frame); b.SendAck(f); };
            try
            {
                Assert.True(a.Connect());
                Assert.True(b.Connect());

                // Z never connected, so the router answers A with an error frame that has an empty
                // source and is marked as a response.
                Assert.True(a.Send(new ConnectionFrame("Z") { Frame = "$FramePing|1%" }));
                WaitFor(() => { lock (atA) return atA.Contains(">CNC ack err CNC"); });

                b.Send(new ConnectionFrame("A") { Frame = "hello" });
                WaitFor(() => { lock (atA) return atA.Contains("B>hello"); });
                // B receives the ping, and B's SendAck returns it to A marked as a response.
                a.Send(new ConnectionFrame("B") { Frame = "$FramePing|1%" });
                WaitFor(() => { lock (atB) return atB.Contains("A>$FramePing|1%"); });
                WaitFor(() => { lock (atA) return atA.Contains("B>$FramePing|1% ack"); });

                // Replacing the router on the same port drops every existing connection.
                router.Stop();
                router = new RouterStandIn(port);
                router.Start();
                // Cleared so the earlier error frame cannot satisfy the wait below.
                lock (atA) atA.Clear();
                WaitFor(() =>
                {
                    // Sends to Z on every pass and waits 500 ms. The error frame returns only
                    // after A's Pinger has reconnected, which may take up to 30 s.
                    a.SendNotification(new ConnectionFrame("Z"));
                    Thread.Sleep(500);
                    lock (atA) return atA.Contains(">CNC ack err CNC");
                }, 30000);
            }
            finally
            {
                a.Stop();
                b.Stop();
                router.Stop();
            }
        }

        // L18: a normal frame and an error frame read in one piece are each read by their own type.
        [Fact]
        public void RouterClientReadsEachFrameByItsType()
        {
            int port = FreePort();
            bgTcpServer peer = new bgTcpServer(port);
            peer.StartListening();
            List<string> got = new List<string>();
            ConnectionRouterClient a = new ConnectionRouterClient("A", "127.0.0.1", port);
            a.OnFrameRecived = f => { lock (got) got.Add(f.Frame + (f is ErrorFrame ? " err " + ((ErrorFrame)f).Error : "")); };
            try
            {
                Assert.True(a.Connect());
                WaitFor(() => peer.Clientes.Count == 1);
                // A plain bgTcpServer takes the router's place and sends both frames in one write.
                // The client must split the stream and pick ErrorFrame for the second.
                peer.Send(new ConnectionFrame("A") { Frame = "hello" }.ToStr() + ErrorFrame.GetClientNotConnected("A").ToStr());
                WaitFor(() => { lock (got) return got.Count == 2; });
                Assert.Equal(new[] { "hello", "CNC err CNC" }, got);
            }
            finally
            {
                a.Stop();
                peer.Stop();
            }
        }

        // L19: TCPClient2 opens, writes, receives (also through a second client on the same
        // connection) and reconnects after the server comes back.
        [Fact]
        public void TcpClient2OpensWritesReceivesAndReconnects()
        {
            int port = FreePort();
            string atServer = "";
            bgTcpServer server = new bgTcpServer(port) { OnDataReceived = (c, m) => atServer += m };
            server.StartListening();
            string got = "", got2 = "";
            TCPClient2 client = new TCPClient2("127.0.0.1", port);
            client.OnBufferReceived += (s, m) => got += m;
            Assert.True(client.Open());
            // Built from client, so it shares that connection: both writes go over one socket in
            // order ("onetwo"), and one server send reaches both handlers.
            TCPClient2 shared = new TCPClient2(client);
            shared.OnBufferReceived += (s, m) => got2 += m;

            client.Write("one");
            shared.Write("two");
            WaitFor(() => atServer == "onetwo");
            server.Send("back");
            WaitFor(() => got == "back" && got2 == "back");

            server.Stop();
            server = new bgTcpServer(port) { OnDataReceived = (c, m) => atServer += m };
            server.StartListening();
            // Disconnect, then Open, connects to the new server on the same port.
            client.Disconnect();
            Assert.True(client.Open());
            client.Write("three");
            WaitFor(() => atServer == "onetwothree");
            client.Disconnect();
            server.Stop();
        }

        // L21: FtpClient against pyftpdlib: Check, Zip, Upload, UnZip.
        [Fact]
        public void FtpClientChecksZipsUploadsAndUnzips()
        {
            // A fresh folder and file name per run keep runs from colliding and let finally remove
            // everything.
            string root = Path.Combine(Path.GetTempPath(), "NetTestsFtp" + Guid.NewGuid().ToString("N"));
            string srv = Directory.CreateDirectory(Path.Combine(root, "srv")).FullName;
            string name = "ftp" + Guid.NewGuid().ToString("N");
            string file = Path.Combine(root, name + ".txt");
            File.WriteAllText(file, "contents");
            int port = FreePort();
            // Serves srv on loopback with write permission (-w), which anonymous login uses for
            // the upload.
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + srv)
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // UnZip extracts into the working directory, not root, so finally deletes this file
            // separately.
            string extracted = Path.Combine(Directory.GetCurrentDirectory(), name + ".txt");
            try
            {
                WaitForPort(port);
                FtpClient client = new FtpClient("127.0.0.1:" + port, "anonymous", "test@");
                Assert.True(client.Check().Ok);
                // Zip writes name.zip next to the file in root, the file the size check below
                // compares against.
                Assert.True(client.Zip(file).Ok);
                Assert.True(client.Upload(file).Ok);
                string uploaded = Path.Combine(srv, name + ".zip");
                // Upload can return while the server is still writing, so the wait compares file
                // sizes.
                WaitFor(() => File.Exists(uploaded) && new FileInfo(uploaded).Length == new FileInfo(Path.Combine(root, name + ".zip")).Length);

                // UnZip returns the extracted entry's name.
                Assert.Equal(name + ".txt", client.UnZip(uploaded));
                Assert.Equal("contents", File.ReadAllText(extracted));
                // With nothing listening on the port, Check reports not Ok instead of throwing.
                Assert.False(new FtpClient("127.0.0.1:" + FreePort(), "anonymous", "x").Check().Ok);
            }
            finally
            {
                if (!ftp.HasExited) ftp.Kill();
                // File.Delete does nothing if the file is missing, and the recursive Delete
                // removes root with srv and the zip.
                File.Delete(extracted);
                Directory.Delete(root, true);
            }
        }
    }
}
