using System;

namespace WellaVio.FrameComunications
{
    /// <summary>A serial port failed to open; true means try again.</summary>
    public delegate bool SerialPortOpenError(string ComName, Exception ex);
}
