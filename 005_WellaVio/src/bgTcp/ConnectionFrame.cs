namespace bgTcp
{
    /// <summary>
    /// Addressed frame of the router protocol: STX source, destination, error, response, payload
    /// ETX, fields split by US. Control characters are used because the payload carries BaseFrame
    /// text, which holds $ % | and #.
    /// </summary>
    public class ConnectionFrame
    {
        public const string Ping = "\x05";
        private const char SOF = '\x02';
        private const char EOF = '\x03';
        private const char SEP = '\x1F';

        public ConnectionFrame() { }

        public ConnectionFrame(string destinationAddress)
        {
            DestinationAddress = destinationAddress;
        }

        public string SourceAddress { get; set; } = "";
        public string DestinationAddress { get; private set; } = "";
        public bool IsError { get; protected set; }
        public bool IsReponse { get; protected set; }
        public string Frame { get; set; } = "";

        public string ToStr()
        {
            return SOF + string.Join(SEP.ToString(), SourceAddress, DestinationAddress,
                IsError ? "1" : "0", IsReponse ? "1" : "0", Frame) + EOF;
        }

        public virtual bool FromStr(string frame)
        {
            if (!Check(4, frame))
                return false;
            SourceAddress = Get(0, frame);
            DestinationAddress = Get(1, frame);
            IsError = Get(2, frame) == "1";
            IsReponse = Get(3, frame) == "1";
            Frame = Get(4, frame);
            return true;
        }

        /// <summary>
        /// The response to this frame: back to its source, same payload.
        /// </summary>
        public ConnectionFrame GetAck() => new ConnectionFrame(SourceAddress) { IsReponse = true, Frame = Frame };

        /// <summary>
        /// Fields of the first frame in the text (the text from its STX to its ETX).
        /// </summary>
        private static string[] Fields(string frame)
        {
            int s = frame.IndexOf(SOF);
            if (s >= 0)
                frame = frame.Substring(s + 1);
            int e = frame.IndexOf(EOF);
            if (e >= 0)
                frame = frame.Substring(0, e);
            return frame.Split(SEP);
        }

        public static bool Check(int field, string frame) => Fields(frame).Length > field;

        public static string Get(int field, string frame)
        {
            string[] f = Fields(frame);
            return f.Length > field ? f[field] : "";
        }

        /// <summary>
        /// True when the buffer holds a complete frame.
        /// </summary>
        public static bool CheckConnectionFrame(string data)
        {
            int s = data.IndexOf(SOF);
            return s >= 0 && data.IndexOf(EOF, s) > s;
        }

        public static bool CheckIfIsError(string data) => Get(2, data) == "1";

        /// <summary>
        /// Removes the first complete frame from data and returns it; "" when there is none.
        /// </summary>
        public static string GetNextFrame(ref string data)
        {
            int s = data.IndexOf(SOF);
            if (s < 0)
                return "";
            int e = data.IndexOf(EOF, s);
            if (e < 0)
                return "";
            string f = data.Substring(s, e - s + 1);
            data = data.Substring(e + 1);
            return f;
        }
    }
}
