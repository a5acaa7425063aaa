/*
 * TCP client that buffers ASCII data from the server, strips ping markers, and splits the buffer
 * into frames. Each frame becomes a ConnectionFrame or an ErrorFrame, which is raised through
 * OnFrameRecived. A Pinger watches the link; when it reports a failure, the client reconnects in a
 * loop. Outgoing frames are stamped with the local address as their source. ErrorFrame carries an
 * error code, either set in Frame when built or read from the received text.
 */
using WellaVio;
using WellaVio.Applications;
using WellaVio.bgTcp;
using System;
using System.Linq;
using System.Text;

namespace bgTcp
{
    public class ConnectionRouterClient : Core.Comunications.CTcpClient
    {
        public event Sub<string> OnLog;
        private string LocalAddress = "";
        private FrameRecived _OnFrameRecived;
        object Key = new object();

        public FrameRecived OnFrameRecived { get => _OnFrameRecived; set => _OnFrameRecived = value; }

        
        public ConnectionRouterClient(string ClientAddress,string ServerAddress, int Port):base(ServerAddress,Port)
        {
            this.OnDataRecived += ConnectionRouterClient_OnDataRecived;
            // The pinger exists before any connection; Connect starts it only after a successful
            // connect, and Reconnect and Stop stop it.
            ping = new Pinger(this, 5, 2);
            ping.OnPingFail += ping_OnPingFail;
            this.LocalAddress = ClientAddress;
        }

        /// <summary>
        /// Receive buffer kept across calls: data waits here until it forms frames, and
        /// GetNextFrame takes it by ref as frames are extracted.
        /// </summary>
        string data = "";


        object lockObj = new object();
        public void Log(string m)
        {
            if (OnLog == null)
                return;   
                OnLog(m);
        }



        private void ConnectionRouterClient_OnDataRecived(byte[] bytes)
        {
            // Serializes data handling so appends to the buffer and frame extraction from
            // concurrent callbacks don't interleave.
            lock (this.Key)
            {
                string m = Encoding.ASCII.GetString(bytes);
                if (m.Contains(ConnectionFrame.Ping))
                    m = m.Replace(ConnectionFrame.Ping, "");
                // Any incoming data, ping or not, counts as proof the link is alive and resets the
                // pinger.
                ping.Reset();
                data += m;
                Log("RC>data:" + data);
                // When the buffer doesn't yet pass the frame check, it is kept as is and completed
                // by later data.
                if (!ConnectionFrame.CheckConnectionFrame(data))
                    return;
                ConnectionFrame Conn;
                string f = "";
                // Extracts frames until GetNextFrame returns an empty string.
                while ((f = ConnectionFrame.GetNextFrame(ref data)) != "")
                {
                    Log("RC>frame:" + f);
                    // The frame type is chosen from each frame, and each frame gets its own
                    // instance.
                    if (!ConnectionFrame.CheckIfIsError(f))
                    {
                        Conn = new ConnectionFrame();
                    }
                    else
                    {
                        Conn = new ErrorFrame();
                    }
                    // The result of FromStr is not checked; the frame is raised either way.
                    Conn.FromStr(f);
                    this.RaiseFrameRecived(Conn);

                }
            }

        }
        Pinger ping;

        private void ping_OnPingFail()
        {
            Reconnect();
            System.Diagnostics.Debug.WriteLine("Ping Fail");
        }
        /// <summary>
        /// Stops the pinger so it can't fire again while reconnecting, then retries every 100 ms
        /// until base.Connect succeeds, blocking the calling thread until then.
        /// </summary>
        private void Reconnect()
        {
            ping.Stop();
            do
            {
                Log("RC>Reconnect");
                this.Disconnect();
                System.Threading.Thread.Sleep(100);
            } while (!base.Connect());
            ping.Start();
        }
        public bool Send(ConnectionFrame frame)
        {
            Log("RC>Send:" + frame.ToStr());
            frame.SourceAddress = LocalAddress;
            bgApplicationBase.Log("RC>Send:" + frame.ToStr());

            // On a failed send this reconnects but still returns false; the frame is not resent.
            bool sent= this.Send(frame.ToStr());
            if(!sent)
            this.Reconnect();
            return sent;
        }
        /// <summary>
        /// Unlike Send(ConnectionFrame), a failed send here does not trigger a reconnect.
        /// </summary>
        public bool SendNotification(object r)
        {
            ConnectionFrame Ack = r as ConnectionFrame;
            Ack.SourceAddress = LocalAddress;
            Log("RC>Send Ack:" + Ack.ToStr());
            System.Diagnostics.Debug.WriteLine("Client Send Notification" + Ack.ToStr());
            return this.Send(Ack.ToStr());
        }
        public void SendAck(ConnectionFrame requestFrame)=> this.SendNotification(requestFrame.GetAck());
        public override bool Connect()
        {
            bool connected =base.Connect();
            if(connected)
            ping.Start();
            return connected;
        }
        private void RaiseFrameRecived(ConnectionFrame frame)
        {
            if (_OnFrameRecived == null)
                return;
            _OnFrameRecived(frame);
        }
        /// <summary>
        /// The pinger is stopped first so that a ping failure after Disconnect cannot start a
        /// reconnect.
        /// </summary>
        public void Stop()
        {
            this.ping.Stop();
            Disconnect();
        }
    }

    public class ErrorFrame : ConnectionFrame
    {
        public const string ClientNotConnected = "CNC";
        public const string ClientSendError = "CSE";
        private string _Error;

        protected internal ErrorFrame()
        {
            IsError = true;
            IsReponse = true;
        }
        public ErrorFrame(string destinationAddress,string Error ):base(destinationAddress)
        {
            IsError = true;
            IsReponse = true;
            Frame = Error;
        }

        public static ErrorFrame GetClientNotConnected(string destination)
            => new ErrorFrame(destination, ClientNotConnected);
        public static ErrorFrame GetClientSendError(string source,string destination)
        {
            ErrorFrame EF = new ErrorFrame(source,destination);
            EF.Frame = ClientSendError;
            return EF;
        }
        public string Error { get => _Error; }

        /// <summary>
        /// When Check(4, frame) fails, it returns false before anything is parsed. Otherwise the
        /// base fields are read, then the field at index 4 becomes Error.
        /// </summary>
        public override bool FromStr(string frame)
        {
           
            if (!Check(4, frame))
                return false;
            base.FromStr(frame);
            _Error = ConnectionFrame.Get(4, frame);
            return true;
        }
    }
}
