/*
 * Carries an update server's host and port as "UpdateServerConnection|1|host|port", built and read
 * by hand with Frm; FrameAppConnection nests it in its own frame.
 */
namespace WellaVio.Net.Frames
{
    public class FrameUpdateServerConnection : Frame
    {
        public static string Name = "UpdateServerConnection";
        private static string Version = "1";
        string _host = "127.0.0.1";
        int _port = 1502;

        public FrameUpdateServerConnection()
        {
        }
        public FrameUpdateServerConnection(string host, int port)
        {
            _host = host;
            _port = port;
        }
        public FrameUpdateServerConnection(string frame)
            : this()
        {
            // The returned clone is discarded; on a name or version mismatch the defaults stay.
            HandleFrame(frame);
        }
        public string Host { get { return _host; } }
        public int Port { get { return _port; } }
        public override object HandleFrame(string frame)
        {
            if (Frm.Extract(ref frame) != Name)
                return null;
            // The version must match exactly; older versions are rejected too.
            if (Frm.Extract(ref frame) != Version)
                return null;
            _host = Frm.ToStr(ref frame);
            _port = Frm.ToInt(ref frame);
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Field order must match HandleFrame: host, then port.
        /// </summary>
        public override string ToFrame()
        {
            return
                Name +
                '|' + Version +
                '|' + Frm.FromStr(_host) +
                '|' + Frm.FromInt(_port);
        }
    }
}
