/*
 * Pings with a one-letter frame that has no name or version: "P" for Hello and "p" for ImAlive.
 * HandleFrame recognizes only the exact text "P" and returns a new Hello instance for it, or null
 * for anything else.
 */
namespace WellaVio.Net.Frames
{
    public class FramePing : Frame
    {
        public enum Msgs { Hello = 1, ImAlive };
        private Msgs _msg;

        public FramePing() : this(Msgs.Hello) { }
        public FramePing(Msgs msg) { _msg = msg; }

        internal static FramePing Hello() { return new FramePing(Msgs.Hello); }

        public Msgs Msg { get { return _msg; } }

        public override object HandleFrame(string frame)
        {
            if (frame == "P")
                return new FramePing();
            return null;
        }
        public override string ToFrame()
        {
            switch (Msg)
            {
                case Msgs.Hello:
                    return "P";
                case Msgs.ImAlive:
                    return "p";
                default:
                    return "";
            }
        }
    }
}
