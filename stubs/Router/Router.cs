// Stand-in for the router server that ConnectionRouterClient (005 bgTcp/ConnectionRouter.cs) talks
// to. That server is not in the code; this one, on the project's own bgTcpServer, learns each
// client's address from the SourceAddress of its frames, forwards frames to their destination,
// answers ClientNotConnected / ClientSendError with an ErrorFrame, and answers every ping.
using System;
using System.Collections.Generic;
using System.Threading;
using bgTcp;

namespace WellaVio.Stubs
{
    public class RouterStandIn
    {
        private readonly bgTcpServer _server;
        private readonly Dictionary<string, bgTcpClient> _addresses = new Dictionary<string, bgTcpClient>();
        private readonly Dictionary<bgTcpClient, string> _buffers = new Dictionary<bgTcpClient, string>();
        private readonly object _key = new object();

        public RouterStandIn(int port)
        {
            _server = new bgTcpServer(port);
        }

        public void Start()
        {
            _server.OnNewClient = c => { lock (_key) _buffers[c] = ""; c.OnDataReceived = Received; };
            _server.OnClientDisconnect = Forget;
            _server.StartListening();
        }

        public void Stop() => _server.Stop();

        private void Forget(bgTcpClient client)
        {
            lock (_key)
            {
                _buffers.Remove(client);
                foreach (string address in new List<string>(_addresses.Keys))
                    if (_addresses[address] == client)
                        _addresses.Remove(address);
            }
        }

        private void Received(bgTcpClient client, string message)
        {
            lock (_key)
            {
                if (message.Contains(ConnectionFrame.Ping))
                {
                    message = message.Replace(ConnectionFrame.Ping, "");
                    client.Send(ConnectionFrame.Ping);
                }
                string data;
                _buffers.TryGetValue(client, out data);
                data += message;
                string frame;
                while ((frame = ConnectionFrame.GetNextFrame(ref data)) != "")
                    Route(client, frame);
                _buffers[client] = data;
            }
        }

        private void Route(bgTcpClient from, string text)
        {
            ConnectionFrame frame = new ConnectionFrame();
            if (!frame.FromStr(text))
                return;
            _addresses[frame.SourceAddress] = from;
            bgTcpClient to;
            if (!_addresses.TryGetValue(frame.DestinationAddress, out to))
                from.Send(ErrorFrame.GetClientNotConnected(frame.SourceAddress).ToStr());
            else if (!to.Send(text))
                from.Send(ErrorFrame.GetClientSendError(frame.SourceAddress, frame.DestinationAddress).ToStr());
        }

        /// <summary>
        /// Router.exe [port]; runs until a key is read (or, with no console input, until stopped).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1600;
            RouterStandIn router = new RouterStandIn(port);
            router.Start();
            Console.WriteLine("Router stand-in listening on port " + port);
            if (Console.Read() < 0)
                Thread.Sleep(Timeout.Infinite);
            router.Stop();
        }
    }
}
