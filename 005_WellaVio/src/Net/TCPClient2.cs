/*
 * Subclasses CTcpClient so that received bytes reach listeners as text through OnBufferReceived,
 * and adds short names for connecting, sending and blocking reconnection. Bytes raised by the base
 * OnDataRecived event go to TCPClient2_OnDataRecived, which decodes them and forwards them only
 * when a listener is attached.
 */
using Core.Comunications;
using System.Text;
using System.Threading;

namespace WellaVio.Net
{
    public class TCPClient2 : CTcpClient
    {
        public delegate void EventBufferReaded(TCPClient2 sender, string Message);
        public event EventBufferReaded OnBufferReceived;

        bool CloseRequest = false;

        public TCPClient2(string host, int port) : base(host, port)
        {
            OnDataRecived += new Sub<byte[]>(TCPClient2_OnDataRecived);
        }

        private void TCPClient2_OnDataRecived(byte[] data)
        {
            // ASCII decoding turns every byte above 127 into '?', so non-ASCII payloads reach
            // listeners altered.
            string retorno = System.Text.Encoding.ASCII.GetString(data);
            if (OnBufferReceived == null) return;
            OnBufferReceived(this, retorno);
        }

        public TCPClient2(CTcpClient client) : this(client, true)
        {
        }

        /// <summary>
        /// Builds on the given client's underlying socket. With registaevento true, the handler is
        /// attached both to this instance's event and to the source client's, so data raised by
        /// either one reaches OnBufferReceived.
        /// </summary>
        public TCPClient2(CTcpClient client, bool registaevento) : base(client.Client)
        {
            if (!registaevento) return;
            OnDataRecived += new Sub<byte[]>(TCPClient2_OnDataRecived);
            client.OnDataRecived += new Sub<byte[]>(TCPClient2_OnDataRecived);
        }

        public bool Open() => Connect();

        public void Write(string message) => Send(message);

        internal void Error(string message) => System.Diagnostics.Debug.WriteLine(message);

        /// <summary>
        /// Blocks the calling thread. It waits 500 ms before every Connect attempt, the first one
        /// included, and returns true only after a connection succeeds.
        /// </summary>
        internal bool Reconnect()
        {
            do
            {
                Thread.Sleep(500);
            } while (!Connect());
            return true;
        }
    }
}
