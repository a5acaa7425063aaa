/*
 * Wraps a TCP socket with callback properties for data, failures and state changes, and tracks the
 * connection in a ConnectionStatus. Client-side Connect opens the socket synchronously, then reads
 * through a BeginReceive/ReadCallback chain in which each completed read starts the next one;
 * failures change the status and may queue AutoReconnect. Stop sets DisconnectedByUser first, and
 * both the read callback and a queued reconnect check for it, so a user close ends quietly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WellaVio.bgTcp;

namespace bgTcp
{
    /// <summary>
    /// One TCP connection. Built on an accepted socket (server side: bgTcpServer reads it and
    /// raises the data through RaiseDataReceived) or on an address and port (client side: Connect
    /// opens the socket and reads it itself).
    /// </summary>
    public class bgTcpClient : ITcpComunicator
    {
        private Socket _socket;
        private readonly string _address;
        private readonly int _port;
        private readonly bool _autoReconnect;
        private string _remoteAddress;
        /// <summary>
        /// Only the address constructor leaves this at NeverConnected; the socket constructor sets
        /// Connected at once.
        /// </summary>
        private ConnectionStatus _status = ConnectionStatus.NeverConnected;

        public DataReceived OnDataReceived { get; set; }
        public BytesReceived OnDataByteReceived { get; set; }
        public WriteFail OnWriteFail { get; set; }
        public ReadFail OnReadFail { get; set; }
        public SocketClosed OnSocketClosed { get; set; }
        public ClientDisconnect OnClientDisconnect { get; set; }
        public CoonectFail OnConnectFail { get; set; }
        public ConnectionSuccess OnConnectionSuccess { get; set; }
        public Error OnError { get; set; }
        public ServerDown OnServerDown { get; set; }

        public bgTcpClient(Socket socket)
        {
            _socket = socket;
            // No read is started here; data from an accepted socket reaches listeners only through
            // the public RaiseDataReceived overloads.
            _remoteAddress = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
            _status = ConnectionStatus.Connected;
        }

        public bgTcpClient(string address, int port, bool autoReconnect)
        {
            _address = address;
            _port = port;
            _autoReconnect = autoReconnect;
        }

        public ConnectionStatus Status { get => _status; }
        public string RemoteAddress { get => _remoteAddress; }
        /// <summary>
        /// Compares references, so this is true only for the very socket this instance holds.
        /// </summary>
        public bool IsMe(Socket socket) => _socket == socket;

        /// <summary>
        /// Opens the connection and starts reading; raises OnConnectionSuccess or OnConnectFail
        /// (then tries again every second when autoReconnect is set).
        /// </summary>
        public void Connect()
        {
            _status = ConnectionStatus.Connecting;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(_address, _port);
            }
            catch (SocketException ex)
            {
                socket.Close();
                // A timeout is told apart from other socket errors; in both cases the fail
                // callback runs before a reconnect is queued.
                _status = ex.SocketErrorCode == SocketError.TimedOut ? ConnectionStatus.ConnectFail_Timeout : ConnectionStatus.Error;
                OnConnectFail?.Invoke();
                AutoReconnect();
                return;
            }
            _socket = socket;
            _remoteAddress = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
            _status = ConnectionStatus.Connected;
            OnConnectionSuccess?.Invoke();
            StateObject state = new StateObject() { workSocket = socket };
            socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ReadCallback, state);
        }

        private void AutoReconnect()
        {
            if (!_autoReconnect)
                return;
            _status = ConnectionStatus.AutoReconnecting;
            // The status is read again after the one-second wait, so a Stop in the meantime, which
            // sets DisconnectedByUser, cancels the retry.
            ThreadPool.QueueUserWorkItem(o => { Thread.Sleep(1000); if (_status == ConnectionStatus.AutoReconnecting) Connect(); });
        }

        private void ReadCallback(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            Socket socket = state.workSocket;
            try
            {
                SocketError se;
                int read = socket.EndReceive(ar, out se);
                // A zero-byte read means the peer closed the connection; a socket error means the
                // read failed.
                if (se != SocketError.Success || read == 0)
                {
                    // Stop has already closed the socket, so no events or reconnect follow.
                    if (_status == ConnectionStatus.DisconnectedByUser)
                        return;
                    socket.Close();
                    if (se != SocketError.Success)
                    {
                        _status = ConnectionStatus.Error;
                        OnReadFail?.Invoke();
                    }
                    else
                    {
                        _status = ConnectionStatus.DisconnectedByHost;
                        OnServerDown?.Invoke();
                    }
                    OnSocketClosed?.Invoke();
                    AutoReconnect();
                    return;
                }
                // The next receive reuses the buffer, so each block is copied into an array
                // holding exactly the bytes read, then raised both as bytes and as ASCII text.
                byte[] data = new byte[read];
                Array.Copy(state.buffer, data, read);
                RaiseDataReceived(data);
                RaiseDataReceived(Encoding.ASCII.GetString(data));
                socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ReadCallback, state);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                // A socket disposed during a read is ignored above; any other error is logged and
                // ends the read chain, with no new receive and no reconnect.
                Logger.Error(ex);
                _status = ConnectionStatus.Error;
                OnError?.Invoke();
            }
        }

        public void RaiseDataReceived(string data) => OnDataReceived?.Invoke(this, data);

        public void RaiseDataReceived(byte[] data) => OnDataByteReceived?.Invoke(this, data);

        /// <summary>
        /// Sends the text as ASCII; on failure raises OnWriteFail and returns false.
        /// </summary>
        public bool Send(string Message)
        {
            try
            {
                // Before a client-side Connect succeeds, _socket is null, so the call throws and
                // ends in the catch as a false return.
                _socket.Send(Encoding.ASCII.GetBytes(Message));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _status = ConnectionStatus.SendFail_NotConnected;
                OnWriteFail?.Invoke();
                return false;
            }
        }

        /// <summary>
        /// Closes the connection and raises OnClientDisconnect.
        /// </summary>
        public void Stop()
        {
            _status = ConnectionStatus.DisconnectedByUser;
            // A client that never connected has no socket, so only the status changes and no
            // disconnect event is raised.
            if (_socket == null)
                return;
            // Shutdown throws on a socket that is already closed or reset; those errors are
            // ignored so that Close and OnClientDisconnect still run.
            try { _socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { } catch (ObjectDisposedException) { }
            _socket.Close();
            OnClientDisconnect?.Invoke(this);
        }
    }
}
