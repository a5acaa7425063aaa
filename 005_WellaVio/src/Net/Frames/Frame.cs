namespace WellaVio.Net.Frames
{
    //Default Base Class to all Frames
    public abstract class Frame
    {
        /// <summary>
        /// Returns the parsed frame, or null when the text is not this frame type.
        /// </summary>
        public abstract object HandleFrame(string frame);
        public abstract string ToFrame();
    }
}
