namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// The first member is zero, so an unset retry reason reads as the open failure.
    /// </summary>
    public enum RetryType {
        NORLEZO_Server_Open_Fail = 0,

        Server_updating = 1,
        SQLServerOff = 2,
    }
}
