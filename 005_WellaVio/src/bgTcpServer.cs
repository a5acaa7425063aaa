using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Diagnostics;
using bgTcp;
using WellaVio.bgTcp.Tcp;

/// <summary>
/// Accepts TCP clients on one port and keeps them in ConnectedClients. Raises callbacks for new
/// clients, received data, disconnects, and read, write or accept failures.
/// </summary>
public class bgTcpServer : bgTcp.ITcpComunicator
{
    private bgTcp.DataReceived _OnDataReceived;
    private bgTcp.BytesReceived _OnDataByteReceived;
    private bgTcp.WriteFail _OnWriteFail;
    private ClientDisconnect _OnClientDisconnect;
    private bgTcp.ReadFail _OnReadFail;
    private NewClient _OnNewClient;
    private bgTcp.SocketClosed _OnSocketClosed;

    List<bgTcp.bgTcpClient> ConnectedClients;

    private int _Port;

    public bgTcp.DataReceived OnDataReceived { get => _OnDataReceived; set => _OnDataReceived = value; }
    public bgTcp.BytesReceived OnDataByteReceived { get => _OnDataByteReceived; set => _OnDataByteReceived = value; }
    public bgTcp.WriteFail OnWriteFail { get => _OnWriteFail; set => _OnWriteFail = value; }
    public ClientDisconnect OnClientDisconnect { get => _OnClientDisconnect; set => _OnClientDisconnect = value; }
    public bgTcp.ReadFail OnReadFail { get => _OnReadFail; set => _OnReadFail = value; }
    public NewClient OnNewClient { get => _OnNewClient; set => _OnNewClient = value; }
    public bgTcp.SocketClosed OnSocketClosed { get => _OnSocketClosed; set => _OnSocketClosed = value; }

    /// <summary>
    /// Returns a read-only wrapper over the live list, so callers see later adds and removes but
    /// cannot change the list.
    /// </summary>
    public ReadOnlyCollection<bgTcp.bgTcpClient> Clientes { get => ConnectedClients.AsReadOnly(); }

    private bool Started = false;
    private WellaVio.bgTcp.Tcp.TCPEncodingTypes _TCPEncodingTipos = WellaVio.bgTcp.Tcp.TCPEncodingTypes.ASCII;

    public bgTcpServer(int Port)
    {
        _Port = Port;
        ConnectedClients = new List<bgTcp.bgTcpClient>();
    }
    Socket listener;
    IPAddress ipAddress;
    public IPAddress Address { get => ipAddress; }

    public  void StartListening()
    {
        // A second call returns at once. Started is set only once the socket listens: when Bind
        // or Listen throws, the socket is closed and the error goes to the caller, who may retry.
        if (Started)
            return;
        // Data buffer for incoming data.  
        byte[] bytes = new Byte[1024];

        // Establish the local endpoint for the socket.  
        IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, _Port);
        // Create a TCP/IP socket.  
        // Only IPv4 clients are accepted. Address holds the first address the host name resolves
        // to, while the socket binds to every interface.
        listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // Bind the socket to the local endpoint and listen for incoming connections.  
        try
        {
            listener.Bind(localEndPoint);
            // Up to 1000 pending connections may queue before they are accepted.
            listener.Listen(1000);

            // Start an asynchronous socket to listen for connections.  
            listener.BeginAccept(
                new AsyncCallback(AcceptCallback),
                listener);
            Started = true;
            ipAddress = Dns.GetHostAddresses(Dns.GetHostName())[0];
        }
        catch (Exception ex)
        {
            if (Started)
                return;
            listener.Close();
            throw;
        }
    }

    /// <summary>
    /// Broadcasts to every connected client. The &amp;= means every client is tried even after one
    /// fails. Returns true only if every Send returned true, and also returns true when no client
    /// is connected. Clients join and leave on pool threads, so the list is read under its lock.
    /// </summary>
    public bool Send(string Message)
    {
        bool response = true;
        bgTcpClient[] clients;
        lock (ConnectedClients)
            clients = ConnectedClients.ToArray();
        foreach (var item in clients)
        {
            response &= item.Send(Message);
        }
        return response;
    }

    public void Send(bgTcp.bgTcpClient client, string Message)
    {
        client.Send(Message);
    }

    /// <summary>
    /// The listener is closed first, so no new client joins while the list empties. The reverse
    /// loop keeps indexes valid as RemoveClient shrinks the list. Each removal raises
    /// OnClientDisconnect.
    /// </summary>
    public void Stop()
    {
        listener.Close();
        lock (ConnectedClients)
            for (int i = ConnectedClients.Count - 1; i >= 0; i--)
            {
                bgTcpClient client = ConnectedClients[i];
                RemoveClient(client);
                client.Stop();
            }
    }

    private void AcceptCallback(IAsyncResult ar)
    {
        try
        {
            // Get the socket that handles the client request.  
            Socket listener = (Socket)ar.AsyncState;
            Socket handler = listener.EndAccept(ar);
            // A socket that is already disconnected is never added, and no further accept is
            // posted.
            if (!handler.Connected)
                return;
            // Create the state object.  
            StateObject state = new StateObject();
            state.workSocket = handler;
            // The client is registered, and OnNewClient raised, before the first receive is
            // posted, so data never arrives from an unknown client.
            AddClient(handler);

            handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
           new AsyncCallback(ReadCallback), state);

            listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);

        }
        catch (Exception ex)
        {
            // A failed accept or a throwing OnNewClient loses only this client: the next accept
            // is posted. Once Stop has closed the listener (ObjectDisposedException), or the
            // accept cannot be posted again, accepting stops and OnSocketClosed is raised.
            if (!(ex is ObjectDisposedException))
                try
                {
                    ((Socket)ar.AsyncState).BeginAccept(new AsyncCallback(AcceptCallback), ar.AsyncState);
                    return;
                }
                catch (Exception) { }
            RaiseSocketClosed();
        }
    }
    public WellaVio.bgTcp.Tcp.TCPEncodingTypes TCPEncodingTipo { get => _TCPEncodingTipos; set => _TCPEncodingTipos = value; }

    /// <summary>
    /// Handles one completed receive of up to BufferSize bytes and then posts the next receive on
    /// the same buffer. TCP keeps no message boundaries, so one callback may hold part of a message
    /// or several messages.
    /// </summary>
    private void ReadCallback(IAsyncResult ar)
    {
        try
        {
            String content = String.Empty;
            string data = null;
            // Retrieve the state object and the handler socket  
            // from the asynchronous state object.  
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;
            if (handler == null)
                return;
            // Read data from the client socket.
            SocketError se;
            // With the out SocketError overload, socket errors arrive in se rather than as
            // exceptions.
            int bytesRead = handler.EndReceive(ar, out se);
            // On a socket error, OnReadFail is raised, then the client is dropped from the list,
            // OnClientDisconnect fires and the socket is closed.
            if (se != SocketError.Success)
            {
                bgTcp.Logger.Error("Read Fail:" + se.ToString());
                RaiseReadFail();
                if (handler != null)
                    RemoveClient(handler);
                handler.Close();
                return;
            }
            // Zero bytes means the peer closed the connection. The client is removed, its socket
            // closed, and no further receive is posted.
            if (bytesRead > 0)
            {
                // HEX matches neither case, so content stays empty and the raw bytes are reported
                // instead.
                switch (TCPEncodingTipo)
                {
                    case WellaVio.bgTcp.Tcp.TCPEncodingTypes.ASCII:
                        content = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                        break;
                    case WellaVio.bgTcp.Tcp.TCPEncodingTypes.UTF8:
                        // The connection's decoder keeps a character split between two reads.
                        char[] chars = new char[state.decoder.GetCharCount(state.buffer, 0, bytesRead)];
                        content = new string(chars, 0, state.decoder.GetChars(state.buffer, 0, bytesRead, chars, 0));
                        break;
                }
                bgTcpClient client = FindClient(handler);
                // Only the bytesRead bytes are copied out, because the next receive reuses the
                // buffer. For example, a 5-byte read yields a 5-byte array, not 1024 bytes.
                if(TCPEncodingTipo == WellaVio.bgTcp.Tcp.TCPEncodingTypes.HEX)
                    RaiseDataByteReceived(client, GetArray(state.buffer, bytesRead));
                else
                    RaiseDataReceived(client, content);
                // Get the rest of the data.  
                handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
                   new AsyncCallback(ReadCallback), state);

                Debug.WriteLine(content);
            }
            else
            {
                RemoveClient(handler);
                handler.Close();
            }
        }
        catch (Exception ex)
        {
            // Any other exception ends reading for this socket: no receive is posted again, and
            // the client is not removed here.
            bgTcp.Logger.Error(ex);
            RaiseReadFail();
        }
    }
    /// <summary>
    /// bytes to bytes[]
    /// </summary>
    private byte[] GetArray(byte[] data, int tamanho)
    {
        // tamanho must not exceed data.Length.
        byte[] result = new byte[tamanho];
        for (int i = 0; i < tamanho; i++)
            result[i] = data[i];
        return result;
    }
    /// <summary>
    /// bytes[] to comma separated hex string
    /// </summary>
    private string GetFromArray(byte[] data, int tamanho)
    {
        string result = "";
        for (int i = 0; i < tamanho; i++)
        {
            if (!string.IsNullOrEmpty(result))
                result +=",";
            string r = data[i].ToString("X");
            result += r;
        }
        return result;
    }

    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            // Retrieve the socket from the state object.  
            Socket handler = (Socket)ar.AsyncState;

            // Complete sending the data to the remote device.  
            int bytesSent = handler.EndSend(ar);

        }
        catch (Exception e)
        {
            Debug.WriteLine(e.ToString());
        }
    }

    private void Send(Socket handler, string data)
    {
        // Convert the string data to byte data using ASCII encoding.  
        byte[] byteData = Encoding.ASCII.GetBytes(data);

        // Begin sending the data to the remote device.  
        handler.BeginSend(byteData, 0, byteData.Length, 0,
            new AsyncCallback(SendCallback), handler);
    }

    #region Client Control

    /// <summary>
    /// The client's write failures are forwarded to this server's OnWriteFail.
    /// </summary>
    private void AddClient(Socket handler)
    {
        bgTcp.bgTcpClient c = new bgTcp.bgTcpClient(handler);
        lock (ConnectedClients)
            ConnectedClients.Add(c);
        c.OnWriteFail += RaiseWriteFail;

        if (OnNewClient != null)
            OnNewClient(c);
    }

    /// <summary>
    /// Unknown sockets are ignored, so removing the same socket a second time raises nothing.
    /// </summary>
    private void RemoveClient(Socket handler)
    {
        bgTcpClient ItemToRemove = FindClient(handler);
        if (ItemToRemove == null)
            return;
        lock (ConnectedClients)
            ConnectedClients.Remove(ItemToRemove);
        if (OnClientDisconnect != null)
            OnClientDisconnect(ItemToRemove);
    }

    /// <summary>
    /// OnClientDisconnect fires whenever handler is non-null, whether or not it was in the list.
    /// </summary>
    private void RemoveClient(bgTcpClient handler)
    {
        if (handler == null)
            return;
        lock (ConnectedClients)
            ConnectedClients.Remove(handler);
        if (OnClientDisconnect != null)
            OnClientDisconnect(handler);
    }

    /// <summary>
    /// Linear search. Returns null when no client wraps this socket.
    /// </summary>
    private bgTcpClient FindClient(Socket socket)
    {
        lock (ConnectedClients)
            for (int i = 0; i < ConnectedClients.Count; i++)
            {
                if (ConnectedClients[i].IsMe(socket))
                    return ConnectedClients[i];
            }

        return null;
    }

    /// <summary>
    /// Returns the first client whose remote address string matches exactly. FindClientes returns
    /// every match, since one host may hold several connections.
    /// </summary>
    public bgTcpClient FindClient(string Address)
    {
        lock (ConnectedClients)
            for (int i = 0; i < ConnectedClients.Count; i++)
            {
                if (ConnectedClients[i].RemoteAddress == Address)
                    return ConnectedClients[i];
            }

        return null;
    }

    public List<bgTcpClient> FindClientes(string Address)
    {
        List<bgTcpClient> result = new List<bgTcpClient>();
        lock (ConnectedClients)
            for (int i = 0; i < ConnectedClients.Count; i++)
            {
                if (ConnectedClients[i].RemoteAddress == Address)
                    result.Add(ConnectedClients[i]);
            }

        return result;
    }

    /// <summary>
    /// Removes every entry wrapping socket from the given list in place and returns that same list.
    /// ConnectedClients is untouched. The reverse loop keeps indexes valid as RemoveAt shifts
    /// items.
    /// </summary>
    public List<bgTcpClient> RemoveCliente(List<bgTcpClient> DestinationClientes, Socket socket)
    {
        for (int i = DestinationClientes.Count - 1; i >= 0; i--)
        {
            if (DestinationClientes[i].IsMe(socket))
                DestinationClientes.RemoveAt(i);
        }

        return DestinationClientes;
    }

    #endregion

    #region Events

    private void RaiseSocketClosed()
    {
        if (OnSocketClosed != null)
            OnSocketClosed();
    }

    /// <summary>
    /// The client's own handler runs before the server-wide one.
    /// </summary>
    private void RaiseDataByteReceived(bgTcpClient client, byte[] data)
    {
        client.RaiseDataReceived(data);
        if (OnDataByteReceived != null)
            OnDataByteReceived(client, data);
    }
    private void RaiseDataReceived(bgTcpClient client, string data)
    {
        client.RaiseDataReceived(data);
        if (OnDataReceived != null)
            OnDataReceived(client, data);
    }

    private void RaiseReadFail()
    {
        if (OnReadFail != null)
            OnReadFail();
    }

    private void RaiseWriteFail()
    {
        if (OnWriteFail != null)
            OnWriteFail();
    }

    #endregion
}
/// <summary>
/// Per-connection receive state passed through BeginReceive. One buffer is reused for every read on
/// that socket.
/// </summary>
public class StateObject
{
    /// <summary>
    /// Size of receive buffer.  
    /// </summary>
    public const int BufferSize = 1024;

    // Client socket.  
    public Socket workSocket = null;

    // Receive buffer.  
    public byte[] buffer = new byte[BufferSize];

    // Received data string.  
    public StringBuilder sb = new StringBuilder();

    // Decoder of the UTF8 text read on this socket.
    public Decoder decoder = Encoding.UTF8.GetDecoder();

}
