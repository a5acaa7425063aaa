using System.Net.Sockets;

namespace bgTcp
{
    /// <summary>
    /// Abstract base that holds the callback slots a TCP endpoint raises. Each public property
    /// reads or replaces its backing delegate, so assigning a property replaces any earlier
    /// handler.
    /// </summary>
    public abstract class ITcpComunicator
    {
        protected DataReceived _OnDataReceived;
        protected BytesReceived _OnDataByteReceived;
        protected WriteFail _OnWriteFail;
        protected ClientDisconnect _OnClientDisconnect;
        protected ReadFail _OnReadFail;
        protected NewClient _OnNewClient;
        protected SocketClosed _OnSocketClosed;

        public DataReceived OnDataReceived { get => _OnDataReceived; set => _OnDataReceived = value; }
        public BytesReceived OnDataByteReceived { get => _OnDataByteReceived; set => _OnDataByteReceived = value; }
        public WriteFail OnWriteFail { get => _OnWriteFail; set => _OnWriteFail = value; }
        public  ClientDisconnect OnClientDisconnect { get => _OnClientDisconnect; set => _OnClientDisconnect = value; }
        public ReadFail OnReadFail { get => _OnReadFail; set => _OnReadFail = value; }
        public NewClient OnNewClient { get => _OnNewClient; set => _OnNewClient = value; }
        public SocketClosed OnSocketClosed { get => _OnSocketClosed; set => _OnSocketClosed = value; }

    }
}
