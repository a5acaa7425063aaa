using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WellaVio;

namespace Core.Comunications
{
    /// <summary>
    /// TCP client that reads its own connection on a background thread and raises each block read
    /// through OnDataRecived. A client built on another one's Client shares that connection and
    /// reads nothing itself.
    /// </summary>
    public class CTcpClient
    {
        private readonly string _host;
        private readonly int _port;

        public event Sub<byte[]> OnDataRecived;

        public TcpClient Client { get; private set; }

        public CTcpClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        public CTcpClient(TcpClient client)
        {
            Client = client;
        }

        /// <summary>
        /// Opens a new connection to the host and starts reading it; false when it cannot connect.
        /// </summary>
        public virtual bool Connect()
        {
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                client.Connect(_host, _port);
            }
            catch (SocketException ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                client.Close();
                return false;
            }
            Client = client;
            new Thread(() => Read(client)) { IsBackground = true }.Start();
            return true;
        }

        private void Read(TcpClient client)
        {
            byte[] buffer = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[read];
                    Array.Copy(buffer, data, read);
                    OnDataRecived?.Invoke(data);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            client.Close();
        }

        public void Disconnect()
        {
            if (Client != null)
                Client.Close();
        }

        /// <summary>
        /// Writes the text as ASCII; false when there is no connection or the write fails.
        /// </summary>
        public bool Send(string message)
        {
            try
            {
                if (Client == null || !Client.Connected)
                    return false;
                byte[] data = Encoding.ASCII.GetBytes(message);
                Client.GetStream().Write(data, 0, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
