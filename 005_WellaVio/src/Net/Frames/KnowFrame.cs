using System;

namespace WellaVio.Net.Frames
{
    /// <summary>
    /// A frame type FramesServer knows: the frame given is the parser (request frames have no
    /// parameterless constructor, so any instance serves) and the handler gets each frame read.
    /// </summary>
    public class KnowFrame
    {
        private readonly Frame _frame;
        private readonly Sub<Frame> _handler;

        public KnowFrame(Frame frame, Sub<Frame> handler)
        {
            _frame = frame;
            _handler = handler;
        }

        /// <summary>
        /// True when the text is this frame type. A frame of this type that cannot be read (a
        /// newer version) is dropped here, so the connection goes on reading.
        /// </summary>
        public bool HandleFrame(string frame)
        {
            object f;
            try
            {
                f = _frame.HandleFrame(frame);
            }
            catch (Exception ex)
            {
                Debug.WriteTcpCommunications("TCP frame refused: " + frame + " " + ex.Message);
                return true;
            }
            if (f == null)
                return false;
            _handler((Frame)f);
            return true;
        }
    }
}
