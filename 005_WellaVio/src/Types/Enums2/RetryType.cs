namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// The first member is zero, so an unset retry reason reads as the open failure.
    /// </summary>
    public enum RetryType {
        OldServerTask = 0,

        ServerUpdating = 1,
        SQLServerOff = 2,
        PingTimeOut = 3,
    }
}
