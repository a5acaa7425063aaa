using System;
using System.Threading;
using WellaVio.Net.Frames;

namespace WellaVio.Net.NorlezoServer
{
    /// <summary>
    /// Client of the application server: frames ($...%) over a TCPClient2, answers read by a
    /// FramesServer. A request waits for its answer; when none comes, OnConnectionError is asked
    /// whether to retry (true: reconnect, waiting for the server, and send again).
    /// </summary>
    public class AppClient
    {
        private const int AnswerTimeout = 5000;
        private readonly TCPClient2 _client;
        private readonly FramesServer _frames = new FramesServer();
        private readonly AutoResetEvent _answered = new AutoResetEvent(false);
        private readonly object _key = new object();
        private Frame _answer;

        public Func<string, bool> OnConnectionError;

        public AppClient(string host, int port)
        {
            _client = new TCPClient2(host, port);
            _client.OnBufferReceived += (sender, message) => _frames.BufferReceived(message);
            _frames.AddFrameType(new KnowFrame(new FramePing(), Answered));
            _frames.AddFrameType(new KnowFrame(new ConnectConnectionResponse(), Answered));
            _frames.AddFrameType(new KnowFrame(new DBConnectionStringResponse(), Answered));
        }

        private void Answered(Frame frame)
        {
            _answer = frame;
            _answered.Set();
        }

        public bool Start() => _client.Open();

        public void Stop() => _client.Disconnect();

        /// <summary>
        /// Pings the server: true when it answers.
        /// </summary>
        public bool TesteServer() => Request<FramePing>(new FramePing()) != null;

        /// <summary>
        /// Asks the server whether this terminal may work; no answer counts as a refusal.
        /// </summary>
        public ConnectConnectionResponse GetConnectPermission(string NomeMaquina, int aplicacaotipo, long operador, long EntidadeID)
        {
            return Request<ConnectConnectionResponse>(new ConnectConnectionRequest(NomeMaquina, aplicacaotipo, operador, EntidadeID))
                ?? new ConnectConnectionResponse(false);
        }

        /// <summary>
        /// Tells the server this terminal closes; the server sends no answer.
        /// </summary>
        public bool CloseConnection(string MaquinaNome) => _client.Send(_frames.FrameToSend(new FrameCloseConnection(MaquinaNome).ToFrame()));

        /// <summary>
        /// The database connection the server gives this application; null without an answer.
        /// </summary>
        public DBConnectionStringResponse GetDBConnectionString(string nome, string updateVersion)
        {
            return Request<DBConnectionStringResponse>(new DBConnectionStringRequest(nome, updateVersion));
        }

        private T Request<T>(Frame request) where T : Frame
        {
            lock (_key)
            {
                while (true)
                {
                    _answered.Reset();
                    if (_client.Send(_frames.FrameToSend(request.ToFrame())) && _answered.WaitOne(AnswerTimeout) && _answer is T)
                        return (T)_answer;
                    if (OnConnectionError == null || !OnConnectionError("No answer from the server"))
                        return null;
                    _client.Disconnect();
                    _client.Reconnect();
                }
            }
        }
    }
}
