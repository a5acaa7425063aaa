// Stand-in for the application server that the desktop program reaches through AppClient
// (005 Net/AppClient.cs). That server is not in the code; this one answers its frames over the
// project's own bgTcpServer and FramesServer: ping, database connection string, close connection,
// and the connect permission (the seat licence), which it always refuses.
using System;
using System.Collections.Generic;
using System.Threading;
using bgTcp;
using WellaVio.Net.Frames;

namespace WellaVio.Stubs
{
    public class AppServerStandIn
    {
        private readonly bgTcpServer _server;
        private readonly string[] _db;

        /// <summary>Machine names whose FrameCloseConnection arrived.</summary>
        public List<string> ClosedConnections { get; } = new List<string>();

        /// <param name="db">server, database, user and password given in DBConnectionStringResponse.</param>
        public AppServerStandIn(int port, string server, string database, string user, string password)
        {
            _server = new bgTcpServer(port);
            _db = new string[] { server, database, user, password };
        }

        public void Start()
        {
            _server.OnNewClient = Attach;
            _server.StartListening();
        }

        public void Stop() => _server.Stop();

        private void Attach(bgTcpClient client)
        {
            FramesServer frames = new FramesServer();
            Sub<Frame> answer = f => client.Send(frames.FrameToSend(f.ToFrame()));
            frames.AddFrameType(new KnowFrame(new FramePing(), f => answer(new FramePing())));
            frames.AddFrameType(new KnowFrame(new ConnectConnectionRequest("", 0, 0, 0), f => answer(new ConnectConnectionResponse(false))));
            frames.AddFrameType(new KnowFrame(new DBConnectionStringRequest("", ""),
                f => answer(new DBConnectionStringResponse(((DBConnectionStringRequest)f).Nome, _db[0], _db[1], _db[2], _db[3]))));
            frames.AddFrameType(new KnowFrame(new FrameCloseConnection(), f =>
            {
                lock (ClosedConnections) ClosedConnections.Add(((FrameCloseConnection)f).MaquinaNome);
            }));
            client.OnDataReceived = (c, m) => frames.BufferReceived(m);
        }

        /// <summary>
        /// AppServer.exe [port [dbserver database user password]]; runs until a key is read (or,
        /// with no console input, until it is stopped).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1500;
            string[] db = args.Length > 4 ? new string[] { args[1], args[2], args[3], args[4] } : new string[] { "127.0.0.1", "WELLAVIO", "wellavio", "" };
            AppServerStandIn server = new AppServerStandIn(port, db[0], db[1], db[2], db[3]);
            server.Start();
            Console.WriteLine("Application server stand-in listening on port " + port);
            if (Console.Read() < 0)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
        }
    }
}
