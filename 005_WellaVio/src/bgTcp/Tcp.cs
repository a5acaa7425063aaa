namespace bgTcp
{
    /// <summary>
    /// Classe que efetua a comunicação do tipo Cliente ou Servidor
    /// </summary>
    public class Tcp
    {
        ITcpComunicator comunicator;

        public DataReceived OnDataReceived;
        public CoonectFail OnConnectFail;
        public WriteFail OnWriteFail;
        public ReadFail OnReadFail;
        public NewClient OnNewClient;
        public ClientDisconnect OnClientDisconnected;
        public SocketClosed OnSocketClosed;
        public ConnectionSuccess OnConnectionSuccess;
        public Error OnClientError;
        public ServerDown OnServerDown;

        
        bool _Started = false;

        /// <summary>
        /// Inicia a comunicação como servidor
        /// </summary>
        /// <param name="Port">Porta que o servidor deve escutar</param>
        public void StartListen(int Port)
        {
            // Starting again tears down the previous communicator first, so one Tcp object runs
            // only one server or client at a time.
            if (_Started)
                Stop();
            bgTcpServer server = new bgTcpServer(Port);
            comunicator = server;
            // Handlers are copied by value at start time; assigning OnNewClient or the other
            // delegates afterwards does not reach a running communicator.
            server.OnNewClient = this.OnNewClient;
            server.OnClientDisconnect = this.OnClientDisconnected;
            // Common handlers are registered before listening begins, so no early event is lost.
            this.RegisterCommon(this.comunicator);
            server.StartListening();

            _Started = true;
        }
        /// <summary>
        /// Efetua a conexão como cliente
        /// </summary>
        /// <param name="Address">Endereço do servidor</param>
        /// <param name="Port">porta que o servidor deve escutar</param>
        public void Connect(string Address, int Port)
        {
            if (_Started)
                Stop();
            bgTcpClient client = new bgTcpClient(Address,Port,false);
            comunicator = client;
            // Registration happens before Connect so a connection result raised inside Connect
            // reaches these handlers.
            this.RegisterCommon(comunicator);
            client.OnConnectFail = this.OnConnectFail;
            client.OnConnectionSuccess = this.OnConnectionSuccess;
            client.OnError = this.OnClientError;
            client.OnServerDown = this.OnServerDown;
            client.Connect();
            _Started = true;
        }
        /// <summary>
        /// Registra os eventos que são compartilhados do dois tipos de comunicação
        /// </summary>
        /// <param name="client"></param>
        void RegisterCommon(ITcpComunicator client)
        {
            client.OnDataReceived = OnDataReceived;
            client.OnWriteFail = OnWriteFail;
            client.OnSocketClosed = OnSocketClosed;
            client.OnReadFail = OnReadFail;
            // This also overwrites the server's OnClientDisconnect set in StartListen, with the
            // same delegate.
            client.OnClientDisconnect = OnClientDisconnected;
        }
        /// <summary>
        /// Envia uma string pelo cliente ou servidor
        /// </summary>
        /// <param name="Message">Mensagem a ser enviada</param>
        public void Send(string Message)
        {
            // Sending before StartListen or Connect silently does nothing.
            if (comunicator == null)
                return;
            comunicator.Send(Message);
            
        }
        public void Stop()
        {
            if (comunicator != null)
                comunicator.Stop();
            // Stop keeps the communicator, so Send after Stop still hands the message to the
            // stopped communicator.
            _Started = false;
        }
        /// <summary>
        /// Retorna se o objeto é do tipo servidor
        /// </summary>
        public bool IsServer { get => comunicator is bgTcpServer; }
        /// <summary>
        /// Inidica se o objeto está em inicializado.
        /// </summary>
        public bool Started { get => _Started; set => _Started = value; }
    }
}
