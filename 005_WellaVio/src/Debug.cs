/*
 * Routes diagnostic messages from three channels (frames, TCP and server communications) to
 * subscribers of the static OnWrite event. Each channel has a static switch, on by default. A
 * message on a switched-off channel is dropped before Write, and with no subscriber RaiseOnWrite
 * does nothing. WriteLine instead goes straight to System.Diagnostics.Debug, ignoring the switches
 * and the event.
 */
using System.Diagnostics;

namespace WellaVio
{
    public class Debug
    {
        // singleton
        private static Debug instance;

        public Debug()
        {
            instance = this;
        }

        #region Frames

        private static bool _frames = true;
        public static bool Frames { get => _frames; set => _frames = value; }

        public static void WriteFrames(string msg)
        {
            if (!_frames)
                return;
            Write(msg);
        }

        #endregion Frames

        #region TcpCommunications

        private static bool _tcpCommunications = true;
        public static bool TcpCommunications { get => _tcpCommunications; set => _tcpCommunications = value; }

        public static void WriteTcpCommunications(string msg)
        {
            if (!TcpCommunications)
                return;
            Write(msg);
        }

        #endregion TcpCommunications

        private static bool _serverCommunications = true;
        public static bool ServerCommunications { get => _serverCommunications; set => _serverCommunications = value; }
        public static void WriteServerCommunications(string msg)
        {
            if (!ServerCommunications)
                return;
            Write(msg);
        }


        static void Write(string msg)
        {
           RaiseOnWrite(msg);
        }

        public delegate void EventOnWrite(string msg);

        public static event EventOnWrite OnWrite;

        private static void RaiseOnWrite(string msg)
        {
            // Without this check, invoking an event that has no subscribers would throw
            // NullReferenceException.
            if (OnWrite == null) return;
            OnWrite(msg);
        }

        public static void WriteLine(string p)
        {
            System.Diagnostics.Debug.WriteLine(p);
        }

    }
}
