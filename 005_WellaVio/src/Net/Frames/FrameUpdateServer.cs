/*
 * Carries an update server's host and port as "UpdateServer|8|host|port", defaulting to the
 * loopback address and a fixed port.
 */
namespace WellaVio.Net.Frames
{
    public class FrameUpdateServer : BaseFrame
    {
        string _host;
        int _port;
        public FrameUpdateServer()
        {
            _host="127.0.0.1";
            _port=1510;
        }
        public string Host { get { return _host; } }
        public int Port { get { return _port; } }

        public static FrameUpdateServer Create(string host, int port) {
            // The object initializer can set the private fields directly because it runs inside
            // the class.
            return new FrameUpdateServer() { _host = host, _port = port };
        }
        protected override bool HandleFramePart(string[] p)
        {
            // Only the first two parts are read, which lets FrameConnection pass its whole
            // remaining frame here.
            if (p.Length < 2)
                return false;
            _host = ToStr(p[0]);
            _port = ToInt(p[1]);
            return true;
        }

        protected override string GetPartString()
        {
            return Append(new string[] { 
                FromStr(_host),  
                FromInt(_port)
            });
        }

        public override string Name
        {
            get { return "UpdateServer"; }
        }

        public override string Version
        {
            get { return "8"; }
        }

        /// <summary>
        /// Returns null when the text is not an "UpdateServer" frame; a newer version throws
        /// through BaseFrame.
        /// </summary>
        internal static FrameUpdateServer FromString(string p)
        {
            return (FrameUpdateServer)new FrameUpdateServer().HandleFrame(p);
        }
    }
}
