namespace WellaVio.Net.Frames
{
    /// <summary>
    /// Event carried by a FrameSystem; the values come from the wire.
    /// </summary>
    public enum FrameSystemEventos { }

    /// <summary>
    /// Server mode carried by a FrameSystem.
    /// </summary>
    public enum ServerModes { Null }
}
