namespace WellaVio.bgTcp.Tcp {
    /// <summary>
    /// ASCII is zero and therefore the default encoding.
    /// </summary>
    public enum TCPEncodingTypes {
        ASCII,
        UTF8,
        HEX,
    }
}
